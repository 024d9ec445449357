/*
 * Runs the lobby as a scene-local singleton that moves between the lobby camera and the player
 * camera by swapping Cinemachine priorities, enabling the player controller only once the blend to
 * its camera finishes. Each switch raises a start event at once and a finished event after the
 * blend, and the UI listens to these. It also starts a level by creating the game session and
 * triggering a UI animation ahead of the scene load.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour
{
    [SerializeField] private PlayerFPSController player;
    [SerializeField] private CinemachineVirtualCamera LobbyCam;
    [SerializeField] private CinemachineVirtualCamera PlayerCam;
    [SerializeField] private CameraBlendEvents cameraBlendEvents;

    [SerializeField] private Animator UIAnimator;

    [SerializeField] private int activePriority = 10;
    [SerializeField] private int inactivePriority;
    /// <summary>
    /// Starts true, so SwitchToLobby does nothing until SwitchToPlayer has run.
    /// </summary>
    private bool inLobby = true;

    private string lastLoadedSceneName;

    public static LobbyManager Instance { get; private set; }

    // UI
    public event System.Action OnSwitchedToPlayer;
    public event System.Action OnStartedToSwitchingToPlayer;
    public event System.Action OnSwitchedToLobby;
    public event System.Action OnStartedToSwitchingToLobby;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        PlayerFPSController.ShowCursor();
    }

    private void Start()
    {
        // Clears any session left from a finished level when the lobby opens.
        GameData.gameSession = null;
    }

    private void OnDestroy()
    {
        cameraBlendEvents.OnBlendFinished -= OnCameraSwitchedToPlayer;
        cameraBlendEvents.OnBlendFinished -= OnCameraSwitchedToLobby;
    }

    private void OnCameraSwitchedToPlayer()
    {
        player.enabled = true;
        // Handlers remove themselves so each one fires once per switch.
        cameraBlendEvents.OnBlendFinished -= OnCameraSwitchedToPlayer;

        OnSwitchedToPlayer?.Invoke();
    }
    private void OnCameraSwitchedToLobby()
    {
        player.enabled = false;
        cameraBlendEvents.OnBlendFinished -= OnCameraSwitchedToLobby;

        OnSwitchedToLobby?.Invoke();
    }

    public void SwitchToPlayer() {
        inLobby = false;
        // The higher priority camera goes live; with the defaults 10 and 0, the player camera
        // wins.
        LobbyCam.Priority = inactivePriority;
        PlayerCam.Priority = activePriority;

        cameraBlendEvents.SwitchWithNotify();
        cameraBlendEvents.OnBlendFinished += OnCameraSwitchedToPlayer;

        OnStartedToSwitchingToPlayer?.Invoke();
    }

    public void SwitchToLobby() {
        if (inLobby) return;
        inLobby = true;
        PlayerCam.Priority = inactivePriority;
        LobbyCam.Priority = activePriority;
        
        cameraBlendEvents.SwitchWithNotify();
        cameraBlendEvents.OnBlendFinished += OnCameraSwitchedToLobby;

        OnStartedToSwitchingToLobby?.Invoke();
    }

    public void StartLevel(int levelId) {
        GameData.gameSession = new GameData.GameSession(levelId);
        lastLoadedSceneName = GameData.gameSession.data.LevelName;
        UIAnimator.SetTrigger("LoadLevel");
    }

    /// <summary>
    /// Uses the scene name saved by StartLevel, so StartLevel must run first.
    /// </summary>
    public void LoadLevelFromAnimation() {
        SceneManager.LoadScene(lastLoadedSceneName);
    }
}
