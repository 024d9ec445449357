/*
 * Interacting invokes the onInteract event set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Level2Part2Activator : Interactable
{
    [SerializeField] private UnityEvent onInteract;

    protected override void Interact() => onInteract?.Invoke();
}
