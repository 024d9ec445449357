/*
 * On each frame it casts a ray from the centre of the main camera's view and tracks the
 * Interactable it hits, raising static events as that changes. The Interact input action is
 * subscribed in Awake and removed in OnDestroy, and it calls BaseInteract on whatever is tracked
 * at the time of the press.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInteract : MonoBehaviour
{
    [Header("Interaction")]
    [Tooltip("Maximum distance for interaction raycast (in meters)")]
    [SerializeField] private float m_RaycastDistance = 3f;

    public delegate void PlayerInteractEvent();
    /// <summary>
    /// Static, so every instance raises the same events and listeners get no arguments.
    /// </summary>
    public static PlayerInteractEvent OnObjectDetected;
    public static PlayerInteractEvent OnObjectLost;

    /// <summary>
    /// Viewport coordinates, where (0.5, 0.5) is the centre of the screen.
    /// </summary>
    private Vector3 m_ScreenCenter = new Vector3(0.5f, 0.5f, 0f);

    private InputAction interactAction;

    private Interactable m_DetectedObject;

    private void Awake()
    {
        SetupInputActions();
    }

    private void Update()
    {
        DetectInteractable();
    }

    private void OnDestroy()
    {
        if (interactAction != null)
            interactAction.performed -= OnInteractPerformed;
    }

    private void SetupInputActions()
    {
        interactAction = InputActionsManager.Instance.GetAction("Player", "Interact");
        if (interactAction != null)
        {
            interactAction.performed += OnInteractPerformed;
        }
    }

    private void OnInteractPerformed(InputAction.CallbackContext context)
    {
        print(1);
        // Between detections this is null, so a press does nothing.
        if (m_DetectedObject != null)
        {
            m_DetectedObject.BaseInteract();
        }
    }

    void DetectInteractable()
    {
        Ray ray = Camera.main.ViewportPointToRay(m_ScreenCenter);
        Debug.DrawRay(ray.origin, ray.direction * m_RaycastDistance, Color.green);

        // Only the first collider hit is checked, so any non-interactable collider in front blocks
        // detection.
        if (Physics.Raycast(ray, out RaycastHit hit, m_RaycastDistance) && hit.collider.TryGetComponent<Interactable>(out var interactable))
        {
            // The event fires only when the target changes; staying on the same object does not
            // raise it again.
            if (interactable != m_DetectedObject)
            {
                m_DetectedObject = interactable;
                OnObjectDetected?.Invoke();
            }
        }
        else
        {
            // When no Interactable is hit, OnObjectLost fires on every such frame, not only when a
            // detection is lost.
            m_DetectedObject = null;
            OnObjectLost?.Invoke();
        }
    }
}
