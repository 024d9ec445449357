/*
 * Raises the Inspector-assigned UnityEvent whenever this component becomes enabled or disabled,
 * including with its GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActivityEvents : MonoBehaviour
{
    [SerializeField] private UnityEvent OnEnableEvent;
    [SerializeField] private UnityEvent OnDisableEvent;

    private void OnEnable()
    {
        OnEnableEvent?.Invoke();
    }

    private void OnDisable()
    {
        OnDisableEvent?.Invoke();
    }
}
