/*
 * Toggles a pause menu from the UI Return input action: each press flips the pause flag, freezes
 * or restores game time, shows or hides the cursor, and flips the menu's active state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class StopMenuManager : MonoBehaviour
{
    [SerializeField] GameObject StopMenu;

    bool isOnStop = false;

    private void Awake()
    {
        InputActionsManager.Instance.GetAction("UI", "Return").performed += OnEscapePerformed;
    }

    private void OnDestroy()
    {
        InputActionsManager.Instance.GetAction("UI", "Return").performed -= OnEscapePerformed;
    }

    private void OnEscapePerformed(InputAction.CallbackContext context)
    {
        // The flag is read before it flips, so the first press sets timescale to 0 and the next
        // restores 1.
        Time.timeScale = isOnStop ? 1 : 0;

        if (!isOnStop )
            PlayerFPSController.ShowCursor();
        else
            PlayerFPSController.HideCursor();

        isOnStop = !isOnStop;

        StopMenu.SetActive(!StopMenu.activeSelf);
    }

    private void OnEscapePerformed()
    {
        Time.timeScale = isOnStop ? 1 : 0;

        if (!isOnStop)
            PlayerFPSController.ShowCursor();
        else
            PlayerFPSController.HideCursor();

        isOnStop = !isOnStop;

        StopMenu.SetActive(!StopMenu.activeSelf);
    }

    public void ResumeGame()
    {
        OnEscapePerformed();
    }
}
