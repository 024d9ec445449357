/*
 * Builds a PIN from digit strings sent by UI buttons and checks it automatically once it reaches
 * the set length, raising the success or failure event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class PinCodeManager : MonoBehaviour
{
    [SerializeField] private UnityEvent onCorrectPinEntered;
    [SerializeField] private UnityEvent onIncorrectPinEntered;

    [SerializeField] private bool appendDigits = true;
    [SerializeField] private string correctPinCode = "1764";
    [SerializeField] private int maxPinLength = 4;
    [SerializeField] private TMP_Text pinDisplayText;

    private string inputPin = "";

    private void Awake()
    {
        UpdatePinDisplayText(inputPin);
    }

    private void UpdatePinDisplayText(string pinDisplayText) {
        if(this.pinDisplayText != null) this.pinDisplayText.text = pinDisplayText;
    }

    public void AppendDigit(string digit)
    {
        if(!appendDigits) return;

        if (inputPin.Length < maxPinLength)
        {
            inputPin += digit;
            UpdatePinDisplayText(inputPin);
            // With a length of 4, the fourth digit triggers the check; shorter entries wait unless
            // SubmitPinCode is called directly.
            if (inputPin.Length == maxPinLength)
            {
                SubmitPinCode();
            }
        }
    }

    public void SubmitPinCode()
    {
        if (inputPin == correctPinCode)
        {
            Debug.Log("Correct Pin Code Entered!");
            onCorrectPinEntered?.Invoke();
        }
        else
        {
            Debug.Log("Incorrect Pin Code. Try Again.");
            onIncorrectPinEntered?.Invoke();
            // A wrong entry is cleared, and the display shows an error until the next digit
            // replaces it.
            inputPin = string.Empty;
            UpdatePinDisplayText("Err!");
            return;
        }
        // A correct entry is kept, so once it is full, later digits are ignored.
        UpdatePinDisplayText(inputPin);
    }
}
