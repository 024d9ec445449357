/*
 * Interacting activates the assigned loading object; nothing here turns it off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MaskReward : Interactable
{
    [SerializeField] private GameObject loadingLobbyObject;

    protected override void Interact()
    {
        loadingLobbyObject.SetActive(true);
    }
}
