/*
 * Subclasses override Interact; callers use BaseInteract, which forwards to it.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class Interactable : MonoBehaviour
{
    public void BaseInteract() => Interact();

    protected virtual void Interact()
    {

    }
}
