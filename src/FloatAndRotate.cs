/*
 * Spins an object about its local X and Y axes and eases it up and down on a sine wave around a
 * base local position. _seed shifts the wave so copies bob out of step, and OnEnable and RebaseNow
 * reset the base.
 */
using UnityEngine;

public class FloatAndRotate : MonoBehaviour
{
    [SerializeField] private bool useUnscaledTime = false;

    [Header("Rotation (degrees per second)")]
    [SerializeField] private float rotateSpeedX = 25f;
    [SerializeField] private float rotateSpeedY = 60f;

    [Header("Floating (up/down)")]
    [SerializeField] private float floatAmplitude = 0.25f;
    [SerializeField] private float floatFrequency = 0.8f;

    [Header("Smoothing")]
    [SerializeField] private float positionSmooth = 8f;

    private Vector3 _startPos;
    private float _seed;

    private void Awake()
    {
        _startPos = transform.localPosition;
        _seed = Random.Range(0f, 1000f);
    }

    private void OnEnable()
    {
        _startPos = transform.localPosition;
    }

    private void Update()
    {
        float dt = useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = useUnscaledTime ? Time.unscaledTime : Time.time;

        transform.Rotate(Vector3.right, rotateSpeedX * dt, Space.Self);
        transform.Rotate(Vector3.up, rotateSpeedY * dt, Space.Self);

        // With frequency 0.8 one cycle takes 1.25 seconds, swinging 0.25 above and below the base.
        float floatY = Mathf.Sin((time + _seed) * Mathf.PI * 2f * floatFrequency) * floatAmplitude;
        Vector3 targetPos = _startPos + Vector3.up * floatY;
        // 1 - exp(-k·dt) keeps smoothing frame-rate independent: at 8 and dt 0.016 about 12% of
        // the gap closes per frame.
        transform.localPosition = Vector3.Lerp(
            transform.localPosition,
            targetPos,
            1f - Mathf.Exp(-positionSmooth * dt)
        );
    }

    public void RebaseNow()
    {
        _startPos = transform.localPosition;
    }
}
