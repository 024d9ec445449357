/*
 * Interacting passes this button's string, "?" by default, to PinCodeManager.AppendDigit.
 */
using UnityEngine;

public class PinCodeButton : Interactable
{
    [SerializeField] private PinCodeManager pinCodeManager;
    [SerializeField] private string buttonValue = "?";

    protected override void Interact()
    {
        pinCodeManager.AppendDigit(buttonValue);
    }
}
