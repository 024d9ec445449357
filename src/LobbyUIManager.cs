/*
 * Drives the lobby HUD: the aim marker takes the highlight color while an interactable object is
 * detected. Leaving the lobby hides the cursor and plays the game UI, and returning plays the
 * lobby UI and then shows the cursor. The Return input action sends the player back to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyUIManager : MonoBehaviour
{
    [SerializeField] private PlayerFPSController player;
    [SerializeField] private LobbyManager lobbyManager;
    [SerializeField] private Image aimImage;
    [SerializeField] private Color32 defaultAimColor;
    [SerializeField] private Color32 highlightedAimColor;

    [SerializeField] private Animator UIAnimator;

    private void Awake()
    {
        aimImage.color = defaultAimColor;

        // These are static events, so they must be removed in OnDestroy or they keep pointing at
        // this destroyed object.
        PlayerInteract.OnObjectDetected += HighlightAim;
        PlayerInteract.OnObjectLost += ResetAim;
    }

    void Start() {
        // Done in Start, after every Awake has run.
        lobbyManager.OnStartedToSwitchingToPlayer += HandleStartedToSwitchingToPlayer;
        lobbyManager.OnSwitchedToLobby += HandleSwitchedToLobby;
        lobbyManager.OnStartedToSwitchingToLobby += HandleStartedToSwitchingToLobby;
    }

    void HandleStartedToSwitchingToLobby() {
        UIAnimator.SetTrigger("Lobby");
    }

    void HandleSwitchedToLobby() {
        // The cursor reappears only once the camera has fully blended back, not when the return
        // starts.
        PlayerFPSController.ShowCursor();
    }

    void HandleStartedToSwitchingToPlayer()
    {
        PlayerFPSController.HideCursor();
        // Removed first so repeated trips keep one handler, which OnDestroy removes.
        InputActionsManager.Instance.GetAction("UI", "Return").performed -= ReturnToLobby;
        InputActionsManager.Instance.GetAction("UI", "Return").performed += ReturnToLobby;
        UIAnimator.SetTrigger("Game");
    }

    private void OnDestroy()
    {
        InputActionsManager.Instance.GetAction("UI", "Return").performed -= ReturnToLobby;

        PlayerInteract.OnObjectDetected -= HighlightAim;
        PlayerInteract.OnObjectLost -= ResetAim;
        lobbyManager.OnStartedToSwitchingToPlayer -= HandleStartedToSwitchingToPlayer;
        lobbyManager.OnSwitchedToLobby -= HandleSwitchedToLobby;
        lobbyManager.OnStartedToSwitchingToLobby -= HandleStartedToSwitchingToLobby;
    }

    /// <summary>
    /// Has no effect while already in the lobby, because SwitchToLobby checks that itself.
    /// </summary>
    private void ReturnToLobby(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
    {
        lobbyManager.SwitchToLobby();
    }

    public void HighlightAim() {
        aimImage.color = highlightedAimColor;
    }

    public void ResetAim() {
        aimImage.color = defaultAimColor;
    }
}
