/*
 * Holds the per-surface settings that the switcher reads: stick force, stick-always, attraction
 * and reset flags. It also holds one world axis with a signed strength, which TryGetGravity turns
 * into a gravity vector.
 */
using UnityEngine;

public class GravitySurfaceField : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float stickForce = -1f; // <0 = use player's default
    [SerializeField] private bool stickAlways = false;
    [SerializeField] private bool attractionEnabled = false;
    [SerializeField] private bool resetToDefaultGravity = false;

    public float StickForce { get { return stickForce; } }
    public bool StickAlways { get { return stickAlways; } }
    public bool AttractionEnabled { get { return attractionEnabled; } }
    public bool ResetToDefaultGravity { get { return resetToDefaultGravity; } }

    [Header("Axis Only")]
    [SerializeField]
    private PlayerFPSController.GravityAxis axis = PlayerFPSController.GravityAxis.Y;

    [SerializeField]
    private float signedMagnitude = -9.81f; // + = direita/up/forwards

    /// <summary>
    /// For example, axis X with a strength of -9.81 gives (-9.81,0,0). A strength under 0.0001 in
    /// size returns false with a zero vector.
    /// </summary>
    public bool TryGetGravity(Vector3 position, out Vector3 gravity)
    {
        gravity = Vector3.zero;

        if (Mathf.Abs(signedMagnitude) < 0.0001f)
            return false;

        if (axis == PlayerFPSController.GravityAxis.X)
            gravity = new Vector3(signedMagnitude, 0f, 0f);
        else if (axis == PlayerFPSController.GravityAxis.Y)
            gravity = new Vector3(0f, signedMagnitude, 0f);
        else
            gravity = new Vector3(0f, 0f, signedMagnitude);

        return true;
    }
}
