/*
 * Picks a gravity field from whatever the player touches and pushes that field's gravity and stick
 * settings into the player controller on every physics step. The collision callbacks choose the
 * active field. A field only counts if its layer is in the mask, the switch cooldown has passed
 * and the collider carries a GravitySurfaceField. FixedUpdate then reads the active field. When
 * the field has attraction on, gravity is turned toward the closest point on the field's collider.
 * The field is dropped once the player gets too far away or that direction swings too sharply
 * between steps.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerFPSController))]
public class GravityAxisSwitcher : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private PlayerFPSController player;
    [SerializeField] private Transform cameraTransform;

    [Header("Raycast Switch (AxisOnly)")]
    [SerializeField] private LayerMask fieldMask = ~0;
    [SerializeField] private float raycastDistance = 2f;
    /// <summary>
    /// Seconds, compared with Time.time against lastSwitchTime. The -999 start value lets the very
    /// first contact switch at once.
    /// </summary>
    [SerializeField] private float switchCooldown = 0.15f;
    [SerializeField] private bool keepActiveIfNoHit = true;

    /// <summary>
    /// These two fields are always set and cleared together, and the attraction code needs both.
    /// </summary>
    private GravitySurfaceField activeAxisField;
    private Collider activeFieldCollider;

    private float lastSwitchTime = -999f;

    [Header("Attraction To Field")]
    [SerializeField] private float detachDistance = 3f; // distance to field collider to detach
    [SerializeField] private float detachAngleThreshold = 80f; // angle change to detach
    /// <summary>
    /// A zero vector means there is no previous direction yet, which skips the angle test on the
    /// first attracted step after a switch.
    /// </summary>
    private Vector3 lastAttractDirection = Vector3.zero;

    private void Awake()
    {
        if (player == null)
            player = GetComponent<PlayerFPSController>();

        if (cameraTransform == null && Camera.main != null)
            cameraTransform = Camera.main.transform;
    }

    private void FixedUpdate()
    {
        ApplyActiveField();
    }

    private void ApplyActiveField()
    {
        if (player == null)
            return;

        // With no field, only the stick overrides are reset on each step. The player keeps
        // whatever gravity vector was last pushed into it.
        if (activeAxisField == null)
        {
            player.ClearStickForceOverride();
            player.SetStickAlwaysOverride(false);
            return;
        }

        if (activeAxisField.ResetToDefaultGravity)
        {
            // Only the Y part of Physics.gravity is used. For example, (0,-9.81,0) becomes
            // (0,-9.81,0), and auto-enable leaves only the Y axis on.
            Vector3 defaultG = new Vector3(0f, Physics.gravity.y, 0f);
            player.SetGravityVector(defaultG, true);
            // A negative StickForce clears the override, so the player falls back to its own
            // groundedStickForce.
            if (activeAxisField.StickForce >= 0f)
                player.SetStickForceOverride(activeAxisField.StickForce);
            else
                player.ClearStickForceOverride();
            player.SetStickAlwaysOverride(activeAxisField.StickAlways);
            return;
        }

        Vector3 gravity;
        // When the field reports no gravity (a near-zero strength), nothing is pushed and the
        // player keeps its previous settings.
        if (activeAxisField.TryGetGravity(player.transform.position, out gravity))
        {
            if (activeAxisField.AttractionEnabled && activeFieldCollider != null)
            {
                Vector3 playerPos = player.transform.position;
                Vector3 closestPoint = GetClosestPointOnField(activeFieldCollider, playerPos);
                Vector3 toField = closestPoint - playerPos;
                float distToField = toField.magnitude;

                if (distToField > detachDistance)
                {
                    ClearActiveField();
                    return;
                }

                // This is the unit direction toward the field surface. If the player is within
                // 0.001 of the closest point, the field's own axis direction is used instead.
                Vector3 attractDir = distToField > 0.001f ? toField / distToField : gravity.normalized;

                // For example, if the last step pulled straight down and this step pulls sideways,
                // the angle is 90°. That is above the default 80°, so the field is dropped.
                if (lastAttractDirection.sqrMagnitude > 0.0001f &&
                    Vector3.Angle(lastAttractDirection, attractDir) > detachAngleThreshold)
                {
                    ClearActiveField();
                    return;
                }

                lastAttractDirection = attractDir;
                // This keeps the field's strength and only replaces its direction. For example, a
                // strength of 9.81 becomes 9.81 toward the closest point.
                gravity = attractDir * gravity.magnitude;
            }

            player.SetGravityVector(gravity, true);

            if (activeAxisField.StickForce >= 0f)
                player.SetStickForceOverride(activeAxisField.StickForce);
            else
                player.ClearStickForceOverride();
            player.SetStickAlwaysOverride(activeAxisField.StickAlways);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        TrySwitchFromCollision(collision);
    }

    private void OnCollisionStay(Collision collision)
    {
        TrySwitchFromCollision(collision);
    }

    private void OnCollisionExit(Collision collision)
    {
    }

    private void TrySwitchFromCollision(Collision collision)
    {
        if (player == null) return;

        // This turns the layer index into a single bit so it can be tested against the mask.
        int layerBit = 1 << collision.gameObject.layer;
        if ((layerBit & fieldMask.value) == 0)
            return;

        GravitySurfaceField axisField;
        if (!collision.collider.TryGetComponent<GravitySurfaceField>(out axisField))
            return;

        if (Time.time - lastSwitchTime < switchCooldown)
            return;

        // OnCollisionStay calls this on every contact step. Touching the same field again leaves
        // the cooldown and attraction history untouched.
        if (activeAxisField == axisField)
            return;

        activeAxisField = axisField;
        activeFieldCollider = collision.collider;
        // This forgets the previous field's direction so the angle test does not compare across
        // two fields.
        lastAttractDirection = Vector3.zero;
        lastSwitchTime = Time.time;
    }

    /// <summary>
    /// The detach checks in ApplyActiveField also call this. It does not change the player's
    /// gravity vector, which stays as last set.
    /// </summary>
    public void ClearActiveField()
    {
        activeAxisField = null;
        activeFieldCollider = null;
        lastAttractDirection = Vector3.zero;
        player.ClearStickForceOverride();
        player.SetStickAlwaysOverride(false);
    }

    private static Vector3 GetClosestPointOnField(Collider fieldCollider, Vector3 position)
    {
        if (fieldCollider == null)
            return position;

        // Collider.ClosestPoint cannot be used on a non-convex MeshCollider, so an approximation
        // is used there. It takes the nearest point on the bounding box, then casts a ray at this
        // collider alone up to 0.5 beyond it.
        MeshCollider meshCol = fieldCollider as MeshCollider;
        if (meshCol != null && !meshCol.convex)
        {
            Vector3 closest = fieldCollider.bounds.ClosestPoint(position);
            Vector3 delta = closest - position;
            float dist = delta.magnitude;
            // A point inside the bounds comes back unchanged, so a player inside the box gets its
            // own position.
            if (dist <= 0.0001f)
                return closest;

            Ray ray = new Ray(position, delta / dist);
            RaycastHit hit;
            if (fieldCollider.Raycast(ray, out hit, dist + 0.5f))
                return hit.point;

            return closest;
        }

        return fieldCollider.ClosestPoint(position);
    }
}
