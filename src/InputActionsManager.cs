/*
 * Keeps one persistent owner of the input action asset: the first instance claims the static
 * Instance, survives scene loads and enables every map, while later duplicates destroy themselves.
 * Other scripts look up actions by map and action name through it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputActionsManager : MonoBehaviour
{
    [Header("Input Actions")]
    [Tooltip("Reference to the Input Action Asset")]
    [SerializeField] private InputActionAsset inputActions;

    public static InputActionsManager Instance { get; private set; }

    private void Awake()
    {
        // A copy arriving with a newly loaded scene is removed here, so the asset already enabled
        // stays the one handing out actions.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        SetupInputActions();
    }

    private void SetupInputActions()
    {
        if (inputActions == null)
        {
            Debug.LogError("InputActionsManager: No Input Action Asset assigned!");
            return;
        }
        inputActions.Enable();
    }

    /// <summary>
    /// Returns null and logs which part was missing when either the map or the action name has no
    /// match.
    /// </summary>
    public InputAction GetAction(string actionMap ,string actionName)
    {
        InputActionMap map = inputActions.FindActionMap(actionMap);
        if (map != null)
        {
            InputAction action = map.FindAction(actionName);
            if (action != null)
            {
                return action;
            }
            else
            {
                Debug.LogError($"InputActionsManager: Action '{actionName}' not found in '{actionMap}' action map.");
            }
        }
        else
        {
            Debug.LogError($"InputActionsManager: '{actionMap}' action map not found in Input Action Asset.");
        }
        return null;
    }

    /// <summary>
    /// Like GetAction but returns the whole map, or null with an error when it is absent.
    /// </summary>
    public InputActionMap GetMap(string actionMap)
    {
        InputActionMap map = inputActions.FindActionMap(actionMap);
        if (map != null)
        {
            return map;
        }
        else
        {
            Debug.LogError($"InputActionsManager: Action map '{actionMap}' not found in Input Action Asset.");
        }
        return null;
    }
}
