using Cinemachine;
using System;
using System.Collections;
using UnityEngine;

public class CameraBlendEvents : MonoBehaviour
{
    [SerializeField] private CinemachineBrain brain;
    public event Action OnBlendStarted;
    public event Action OnBlendFinished;

    private Coroutine _waitRoutine;

    /// <summary>
    /// Restarting cancels a pending wait, so only the latest switch raises the finished event.
    /// </summary>
    public void SwitchWithNotify()
    {
        if (_waitRoutine != null) StopCoroutine(_waitRoutine);
        _waitRoutine = StartCoroutine(WaitBlend());
    }

    /// <summary>
    /// Started only reports a blend already running one frame after the switch, while Finished
    /// always fires, even with no blend or no brain.
    /// </summary>
    IEnumerator WaitBlend()
    {
        // Let brain and VCams switch in, then poll until blending ends.
        yield return null; // allow VCams to update priorities
        var wasBlending = brain != null && brain.IsBlending;
        if (wasBlending) OnBlendStarted?.Invoke();

        while (brain != null && brain.IsBlending)
            yield return null;

        // Blending ended (or no blending). Either way, fire finished.
        OnBlendFinished?.Invoke();
        _waitRoutine = null;
    }
}
