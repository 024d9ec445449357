/*
 * Forwards physics contacts to Inspector-assigned UnityEvents, but only when the other collider
 * carries the configured tag; the collision callbacks cover solid contacts and the trigger
 * callbacks cover trigger volumes.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEvents : MonoBehaviour
{
    /// <summary>
    /// Tag the other collider must have; CompareTag matches it exactly.
    /// </summary>
    [SerializeField] private string m_tag;

    [SerializeField] private UnityEvent OnCollisionEnterEvent;
    [SerializeField] private UnityEvent OnCollisionExitEvent;
    [SerializeField] private UnityEvent OnTriggerEnterEvent;
    [SerializeField] private UnityEvent OnTriggerExitEvent;

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.CompareTag(m_tag)) OnCollisionEnterEvent?.Invoke();
    }

    private void OnCollisionExit(Collision collision)
    {
        if(collision.collider.CompareTag(m_tag)) OnCollisionExitEvent?.Invoke();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag(m_tag)) OnTriggerEnterEvent?.Invoke();
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.CompareTag(m_tag)) OnTriggerExitEvent?.Invoke();
    }
}
