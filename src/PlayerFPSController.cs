/*
 * First-person Rigidbody controller whose gravity can point along any mix of world axes. Update
 * reads look and move input and builds a pending body rotation: yaw about gravity-up, eased toward
 * alignment with gravity. It also builds a move direction relative to that rotation. FixedUpdate
 * applies the pending rotation once and then writes the velocity directly, handling the part along
 * gravity separately from the part across it. Gravity comes from three per-axis values and enable
 * flags, which other components overwrite through the public setters. Grounding combines a capsule
 * cast with a short grace window that collision contacts refresh.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider))]
public class PlayerFPSController : MonoBehaviour
{
    [Header("Camera Settings")]
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private bool invertVerticalLook = false;

    [Header("Movement Settings")]
    [SerializeField] private float walkSpeed = 3.5f;
    [SerializeField] private float acceleration = 10f;
    [SerializeField] private float deceleration = 8f;
    [SerializeField] private float backwardSpeedMultiplier = 0.7f;
    [SerializeField] private float strafeSpeedMultiplier = 0.85f;

    [Header("Ground Check")]
    [SerializeField] private LayerMask groundMask = ~0;
    [SerializeField] private float groundCheckExtra = 0.08f;
    /// <summary>
    /// A cosine threshold between the surface normal and gravity-up. 0.55 accepts surfaces tilted
    /// up to about 56.6° from gravity-up as ground.
    /// </summary>
    [SerializeField] private float groundNormalMinDot = 0.55f;
    /// <summary>
    /// Seconds after a ground contact recorded in OnCollisionStay during which the player still
    /// counts as grounded.
    /// </summary>
    [SerializeField] private float contactGroundGraceTime = 0.05f;
    float lastGroundContactTime = -999f;

    private InputAction moveAction;
    private InputAction lookAction;

    public enum GravityAxis
    {
        X,
        Y,
        Z
    }

    [SerializeField] private float mouseSensitivityX = 2f;
    [SerializeField] private float mouseSensitivityY = 2f;
    [SerializeField] private float minVerticalAngle = -85f;
    [SerializeField] private float maxVerticalAngle = 85f;
    [SerializeField] private float cameraSmoothTime = 0.05f;

    [SerializeField] private bool followXRotation = true;
    [SerializeField] private bool followYRotation = true;

    [Header("Gravity Alignment")]
    [SerializeField] private bool alignBodyToGravity = true;
    [SerializeField] private float gravityAlignSmoothTime = 0.25f;

    [Header("Gravity (Simultaneous XYZ)")]
    [SerializeField] private bool enableGravityX = false;
    [SerializeField] private bool enableGravityY = true;
    [SerializeField] private bool enableGravityZ = false;

    [SerializeField] private float gravityX = 9.81f; // + = direita
    [SerializeField] private float gravityY = -9.81f; // + = up
    [SerializeField] private float gravityZ = 9.81f; // + = forwards

    [Tooltip("Extra acceleration towards ground when grounded (helps stick to curved surfaces).")]
    [SerializeField] private float groundedStickForce = 0f;

    [Tooltip("Small constant pull towards ground when grounded (helps sticking).")]
    [SerializeField] private float groundedSnapSpeed = 2f;

    /// <summary>
    /// A negative value means no override, so groundedStickForce is used. Set and cleared from
    /// outside through the stick setters.
    /// </summary>
    [SerializeField] private float stickForceOverride = -1f;
    /// <summary>
    /// When true, the stick force is also applied while airborne.
    /// </summary>
    [SerializeField] private bool stickAlwaysOverride = false;

    private Rigidbody rb;
    private CapsuleCollider capsule;

    private Vector3 desiredMoveDirection;
    private float desiredMoveSpeed;
    private Vector2 moveInput;
    private float verticalRotation;
    private Vector2 lookInput;
    private Vector2 currentMouseDelta;
    private Vector2 targetMouseDelta;
    private Vector2 mouseSmoothVelocity;
    private Quaternion desiredBodyRotation;
    /// <summary>
    /// Set in Update and cleared when FixedUpdate applies the rotation. While it is set, the
    /// pending rotation, not rb.rotation, is the base for yaw and movement.
    /// </summary>
    private bool hasDesiredRotation;

    public Vector3 GravityVector => GetGravityVector();
    /// <summary>
    /// This compares squared length, so gravity counts only when its length exceeds 0.001.
    /// </summary>
    public bool HasGravity => GravityVector.sqrMagnitude > 0.000001f;

    /// <summary>
    /// With zero gravity this falls back to world down, so code that needs a direction still gets a
    /// valid axis.
    /// </summary>
    public Vector3 GravityDown => HasGravity ? GravityVector.normalized : Vector3.down;
    public Vector3 GravityUp => -GravityDown;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
        capsule = GetComponent<CapsuleCollider>();

        // Gravity is added by hand in HandleMovementPhysics along GravityVector, so the built-in
        // gravity must stay off.
        rb.useGravity = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;

        if (cameraTransform == null)
        {
            cameraTransform = Camera.main != null ? Camera.main.transform : null;
            if (cameraTransform == null)
            {
                Debug.LogError("PlayerFPSController: No camera assigned and no main camera found!");
                // Returning here skips SetupInputActions, so both actions stay null and move and
                // look read as zero.
                return;
            }
        }

        SetupInputActions();
    }

    private void Start()
    {
        HideCursor();
    }

    private void Update()
    {
        // Only X is compared, but both axes are set. Values from SetMouseSensitivity are replaced
        // on the next frame whenever X differs from GameData.sensitivity.
        if (mouseSensitivityX != GameData.sensitivity)
        {
            mouseSensitivityX = GameData.sensitivity;
            mouseSensitivityY = GameData.sensitivity;
        }

        HandleMouseLook();
        HandleMovementInput();
    }

    private void FixedUpdate()
    {
        ApplyBodyRotation();
        HandleMovementPhysics();
    }

    private void OnDestroy()
    {
    }

    private void SetupInputActions()
    {
        moveAction = InputActionsManager.Instance.GetAction("Player", "Move");
        lookAction = InputActionsManager.Instance.GetAction("Player", "Look");
    }

    private Vector2 GetMoveInput()
    {
        // A missing action reads as no input.
        return moveAction?.ReadValue<Vector2>() ?? Vector2.zero;
    }

    private Vector2 GetLookInput()
    {
        return lookAction?.ReadValue<Vector2>() ?? Vector2.zero;
    }

    private Vector3 GetGravityVector()
    {
        // A disabled axis contributes zero even though its stored value is kept.
        float gx = enableGravityX ? gravityX : 0f;
        float gy = enableGravityY ? gravityY : 0f;
        float gz = enableGravityZ ? gravityZ : 0f;
        return new Vector3(gx, gy, gz);
    }

    private void HandleMouseLook()
    {
        lookInput = GetLookInput();
        float rawMouseX = lookInput.x * mouseSensitivityX * Time.deltaTime;
        float rawMouseY = lookInput.y * mouseSensitivityY * Time.deltaTime;

        // In the non-inverted case the sign is flipped, so upward mouse motion lowers the pitch
        // angle, and a negative X Euler angle looks up.
        rawMouseY *= invertVerticalLook ? 1f : -1f;

        if (cameraSmoothTime > 0f)
        {
            targetMouseDelta = new Vector2(rawMouseX, rawMouseY);
            // SmoothDamp eases the applied delta toward the raw delta over roughly
            // cameraSmoothTime seconds, carrying its speed in mouseSmoothVelocity between frames.
            currentMouseDelta = Vector2.SmoothDamp(currentMouseDelta, targetMouseDelta, ref mouseSmoothVelocity, cameraSmoothTime);
        }
        else
        {
            currentMouseDelta = new Vector2(rawMouseX, rawMouseY);
        }

        verticalRotation += currentMouseDelta.y;
        verticalRotation = Mathf.Clamp(verticalRotation, minVerticalAngle, maxVerticalAngle);

        // As the code uses them, followYRotation gates camera pitch and followXRotation gates body
        // yaw.
        if (followYRotation && cameraTransform != null)
        {
            cameraTransform.localRotation = Quaternion.Euler(verticalRotation, 0f, 0f);
        }

        UpdateDesiredBodyRotation(currentMouseDelta.x);
    }

    private void UpdateDesiredBodyRotation(float yawDelta)
    {
        // Builds on a rotation not yet applied, so yaw from several frames before one physics step
        // adds up.
        Quaternion baseRot = hasDesiredRotation ? desiredBodyRotation : rb.rotation;

        // 1) Aplica yaw (mouse X) em torno do eixo "up" atual
        if (followXRotation && Mathf.Abs(yawDelta) > 0.0001f)
        {
            // Yaw turns about the current gravity-up, not world up, so turning stays level on
            // walls and ceilings.
            baseRot = Quaternion.AngleAxis(yawDelta, GravityUp) * baseRot;
        }

        // 2) Alinha o "up" do corpo com o "up" da gravidade atual (com suavização opcional)
        if (alignBodyToGravity && HasGravity)
        {
            Vector3 targetUp = GravityUp;

            // This is the shortest rotation that takes the body's current up onto gravity-up,
            // applied on top of the yawed rotation so the heading is kept.
            Quaternion alignRot = Quaternion.FromToRotation(baseRot * Vector3.up, targetUp) * baseRot;

            if (gravityAlignSmoothTime > 0f)
            {
                // This easing factor does not depend on frame rate. For example, dt 0.016 and a
                // smooth time of 0.25 give t = 1 - e^-0.064 ≈ 0.062 of the remaining turn per
                // frame.
                float t = 1f - Mathf.Exp(-Time.deltaTime / Mathf.Max(0.0001f, gravityAlignSmoothTime));
                baseRot = Quaternion.Slerp(baseRot, alignRot, t);
            }
            else
            {
                baseRot = alignRot;
            }
        }

        desiredBodyRotation = baseRot;
        hasDesiredRotation = true;
    }

    private void ApplyBodyRotation()
    {
        // With both follow flags off, the pending rotation is not consumed and hasDesiredRotation
        // stays true.
        if (!hasDesiredRotation || (!followXRotation && !followYRotation))
            return;

        // Aplica de forma fixa (evita tremedeira do MouseLook)
        rb.MoveRotation(desiredBodyRotation);
        // Clearing the flag makes the next Update start again from the rotation the Rigidbody
        // actually has.
        hasDesiredRotation = false;
    }

    private void HandleMovementInput()
    {
        moveInput = GetMoveInput();

        // This uses the pending rotation so the move direction already matches yaw that has not
        // yet been applied.
        Quaternion refRot = hasDesiredRotation ? desiredBodyRotation : rb.rotation;

        Vector3 bodyUp = refRot * Vector3.up;
        // Both axes are flattened onto the body's plane, so looking up or down does not tilt the
        // movement.
        Vector3 camForward = Vector3.ProjectOnPlane(refRot * Vector3.forward, bodyUp).normalized;
        Vector3 camRight = Vector3.ProjectOnPlane(refRot * Vector3.right, bodyUp).normalized;

        desiredMoveDirection = (camRight * moveInput.x) + (camForward * moveInput.y);
        // Normalizing keeps diagonals from being faster. For example, input (1,1) becomes length 1
        // rather than about 1.41.
        if (desiredMoveDirection.sqrMagnitude > 0.000001f)
            desiredMoveDirection.Normalize();

        desiredMoveSpeed = CalculateTargetSpeed();

        if (desiredMoveDirection != Vector3.zero)
        {
            float forwardAmount = Vector3.Dot(desiredMoveDirection, camForward);
            float rightAmount = Vector3.Dot(desiredMoveDirection, camRight);

            // With the default walk speed of 3.5, pure backward input (forward -1) gives 3.5 × 0.7
            // = 2.45. Pure strafe (right 1, forward 0) gives 3.5 × 0.85 = 2.975. A forward
            // diagonal (forward ≈ 0.707) gives no multiplier.
            if (forwardAmount < -0.1f)
            {
                desiredMoveSpeed *= backwardSpeedMultiplier;
            }
            else if (Mathf.Abs(rightAmount) > 0.1f && Mathf.Abs(forwardAmount) < 0.5f)
            {
                desiredMoveSpeed *= strafeSpeedMultiplier;
            }
        }
    }

    private void HandleMovementPhysics()
    {
        Vector3 gDown = GravityDown;

        float dt = Time.fixedDeltaTime;

        Vector3 vel = rb.velocity;
        // A positive value means moving with gravity (falling); a negative value means moving
        // against it.
        float vAlong = Vector3.Dot(vel, gDown);
        // This leaves only the velocity across gravity, which is what steering input controls.
        Vector3 velUp = vel - gDown * vAlong;

        Vector3 targetVelUp = desiredMoveDirection * desiredMoveSpeed;
        // desiredMoveDirection is either zero or unit length here, so this simply picks between
        // accelerating and braking.
        float accelRate = desiredMoveDirection.magnitude > 0.1f ? acceleration : deceleration;
        // Speed changes by at most the rate times dt per step. For example, 10 × 0.02 = 0.2 m/s
        // per fixed step.
        velUp = Vector3.MoveTowards(velUp, targetVelUp, accelRate * dt);

        if (IsGroundedToGravity())
        {
            // no chão: zera a velocidade no sentido da gravidade
            if (vAlong > 0f)
                vAlong = 0f;

            // recombina e aplica snaps/stick
            vel = velUp + gDown * vAlong;

            // Because the next grounded step zeroes any positive vAlong, this nudge does not build
            // up. With the defaults it is 2 × 0.02 = 0.04 m/s per step.
            if (groundedSnapSpeed > 0f)
                vel += dt * groundedSnapSpeed * gDown;

            // stick forçado: usa override se existir; senão usa o "groundedStickForce"
            float activeStick = stickForceOverride >= 0f ? stickForceOverride : groundedStickForce;
            // Zero or negative values add nothing.
            if (activeStick > 0f)
                vel += dt * activeStick * gDown;
        }
        else
        {
            // no ar: respeita gravidade
            vel = velUp + gDown * vAlong;
            // Gravity is applied here by hand, since the Rigidbody's own gravity is off.
            vel += GravityVector * dt;

            // stick forçado no ar (cola à superfície mesmo sem grounded real)
            if (stickAlwaysOverride)
            {
                float activeStick = stickForceOverride >= 0f ? stickForceOverride : groundedStickForce;

                // se está subindo (vAlong negativo), neutraliza isso antes de adicionar stick
                vAlong = Vector3.Dot(vel, gDown);
                if (vAlong < 0f) vAlong = 0f;

                // Only motion toward the surface is kept along gravity, and the steered part
                // across gravity is restored unchanged.
                vel = velUp + gDown * vAlong;

                if (activeStick > 0f)
                    vel += dt * activeStick * gDown;
            }
        }

        // The Rigidbody's velocity is replaced outright every step, so any velocity change from
        // other sources survives only in how it affects the next step's along and across parts.
        rb.velocity = vel;
    }

    private float CalculateTargetSpeed()
    {
        // Always returns walkSpeed; the direction multipliers in HandleMovementInput are the only
        // speed changes.
        return walkSpeed;
    }

    private bool IsGroundedToGravity()
    {
        if (capsule == null)
            return false;

        if (!HasGravity)
            return false;

        Vector3 gDown = GravityDown;

        // Eixos locais do player (para evitar tortoring mesmo se estiver rotacionado)
        Vector3 localUp = transform.up;

        // Escalas (não distorce a cápsula)
        float vScale = Mathf.Abs(transform.lossyScale.y);
        float hScale = Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.z));

        // Mundo mais correto
        float radius = capsule.radius * hScale;
        // Height is at least the diameter. For example, radius 0.5, height 2 and scale 1 give a
        // half-height of 1 and a segment of 0.5, so the end spheres sit 0.5 above and below the
        // centre.
        float halfHeight = Mathf.Max(capsule.height * vScale, radius * 2f) * 0.5f;
        float segment = Mathf.Max(0f, halfHeight - radius);

        Vector3 center = transform.TransformPoint(capsule.center);

        // Eixo vertical da cápsula instável, mas sem torção indesejada
        Vector3 top = center + localUp * segment;
        Vector3 bottom = center - localUp * segment;

        float castDist = Mathf.Max(0f, groundCheckExtra);

        // The cast radius is shrunk by 0.01, but never below 0.01, so the swept shape sits just
        // inside the player's own capsule.
        float castRadius = Mathf.Max(0.01f, radius - 0.01f);

        RaycastHit hit;
        // The cast runs along gravity, not along the body's down, and only reaches
        // groundCheckExtra (0.08 by default). Trigger colliders are ignored.
        if (Physics.CapsuleCast(top, bottom, castRadius, gDown, out hit, castDist, groundMask, QueryTriggerInteraction.Ignore))
        {
            if (Vector3.Dot(hit.normal, -gDown) >= groundNormalMinDot)
            {
                if (hit.distance <= groundCheckExtra + 0.001f)
                    return true;
            }
        }

        // Grace helper: mantém grounded por alguns frames após tocar (anti-flutuação)
        if (contactGroundGraceTime > 0f && (Time.time - lastGroundContactTime) <= contactGroundGraceTime)
            return true;

        return false;
    }

    public Vector3 GetGravityVectorValue()
    {
        return GravityVector;
    }

    public Vector3 GetGravityDown()
    {
        return GravityDown;
    }

    public Vector3 GetGravityUp()
    {
        return GravityUp;
    }

    // Setter/Getter para Gravidade XYZ
    public bool IsGravityXEnabled() { return enableGravityX; }
    public bool IsGravityYEnabled() { return enableGravityY; }
    public bool IsGravityZEnabled() { return enableGravityZ; }

    public void SetGravityAxisEnabled(bool x, bool y, bool z)
    {
        enableGravityX = x;
        enableGravityY = y;
        enableGravityZ = z;
    }

    /// <summary>
    /// Only the chosen axis stays enabled. The stored values of the other axes are kept, so turning
    /// them on again later brings those values back.
    /// </summary>
    public void SetGravityExclusiveAxis(GravityAxis axis, float signedMagnitude)
    {
        enableGravityX = (axis == GravityAxis.X);
        enableGravityY = (axis == GravityAxis.Y);
        enableGravityZ = (axis == GravityAxis.Z);

        if (axis == GravityAxis.X) gravityX = signedMagnitude;
        if (axis == GravityAxis.Y) gravityY = signedMagnitude;
        if (axis == GravityAxis.Z) gravityZ = signedMagnitude;
    }

    // ==========================================================
    // HELPERS para rotacionar/mover o player "por fora"
    // ==========================================================

    public bool TryGetCapsuleWorld(out Vector3 top, out Vector3 bottom, out float radius)
    {
        top = bottom = Vector3.zero;
        radius = 0f;

        if (capsule == null)
            return false;

        // MESMA lógica do Ground Check (escala + offset local)
        Vector3 localUp = transform.up;

        float vScale = Mathf.Abs(transform.lossyScale.y);
        float hScale = Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.z));

        radius = capsule.radius * hScale;
        float halfHeight = Mathf.Max(capsule.height * vScale, radius * 2f) * 0.5f;
        float segment = Mathf.Max(0f, halfHeight - radius);

        Vector3 center = transform.TransformPoint(capsule.center); // <- aplica center local
        top = center + localUp * segment;
        bottom = center - localUp * segment;
        return true;
    }

    /// <summary>
    /// Aplica a gravidade "de fora" (ex: quando player gruda em uma parede/rampa ativando GravitySurfaceField),
    /// sem depender de Input.
    /// Se autoEnableAxes = true, habilita X/Y/Z automaticamente conforme magnitude > 0.
    /// </summary>
    public void SetGravityVector(Vector3 gravity, bool autoEnableAxes = true)
    {
        // With auto-enable, near-zero components are turned off. For example, (0,-9.81,0) leaves
        // only Y enabled.
        gravityX = gravity.x;
        gravityY = gravity.y;
        gravityZ = gravity.z;

        if (autoEnableAxes)
        {
            enableGravityX = Mathf.Abs(gravityX) > 0.0001f;
            enableGravityY = Mathf.Abs(gravityY) > 0.0001f;
            enableGravityZ = Mathf.Abs(gravityZ) > 0.0001f;
        }
    }

    /// <summary>
    /// Zera as forças de gravidade (e desabilita todos os eixos).
    /// Útil quando o player encosta em uma área "não gera gravidade".
    /// </summary>
    public void ResetGravityForces()
    {
        // Afterwards HasGravity is false, so grounding returns false, GravityDown falls back to
        // world down and the airborne branch adds no gravity.
        gravityX = 0f;
        gravityY = 0f;
        gravityZ = 0f;
        enableGravityX = false;
        enableGravityY = false;
        enableGravityZ = false;
    }

    public void SetStickForceOverride(float value) => stickForceOverride = value;
    /// <summary>
    /// -1 is the "no override" value that HandleMovementPhysics tests with &gt;= 0.
    /// </summary>
    public void ClearStickForceOverride() => stickForceOverride = -1f;
    public void SetStickAlwaysOverride(bool value) => stickAlwaysOverride = value;

    /// <summary>
    /// Define a gravidade no eixo X (se enable = true, ativa o eixo quando o valor não é zero).
    /// </summary>
    public void SetGravityX(float value, bool enable = true)
    {
        gravityX = value;
        if (enable) enableGravityX = Mathf.Abs(value) > 0.0001f;
    }

    /// <summary>
    /// Define a gravidade no eixo Y (se enable = true, ativa o eixo quando o valor não é zero).
    /// </summary>
    public void SetGravityY(float value, bool enable = true)
    {
        gravityY = value;
        if (enable) enableGravityY = Mathf.Abs(value) > 0.0001f;
    }

    /// <summary>
    /// Define a gravidade no eixo Z (se enable = true, ativa o eixo quando o valor não é zero).
    /// </summary>
    public void SetGravityZ(float value, bool enable = true)
    {
        gravityZ = value;
        if (enable) enableGravityZ = Mathf.Abs(value) > 0.0001f;
    }

    /// <summary>
    /// Remove o componente de velocidade na direção da gravidade (útil para evitar acúmulo).
    /// </summary>
    public void ResetVelocityAlongGravity()
    {
        if (!HasGravity) return;
        Vector3 gDown = GravityDown;
        float vAlong = Vector3.Dot(rb.velocity, gDown);
        rb.velocity -= gDown * vAlong;
    }

    /// <summary>
    /// Reseta toda a velocidade atual do player (linear e angular).
    /// Útil ao trocar entre superfícies com gravidades muito diferentes.
    /// </summary>
    public void ResetMovementVelocity()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }

    public void SetFollowXRotation(bool follow)
    {
        followXRotation = follow;
    }

    public void SetFollowYRotation(bool follow)
    {
        followYRotation = follow;
    }

    public bool GetFollowXRotation()
    {
        return followXRotation;
    }

    public bool GetFollowYRotation()
    {
        return followYRotation;
    }

    /// <summary>
    /// Define a sensibilidade do mouse X e Y.
    /// </summary>
    public void SetMouseSensitivity(float x, float y)
    {
        // Both values are kept at 0.1 or above.
        mouseSensitivityX = Mathf.Max(0.1f, x);
        mouseSensitivityY = Mathf.Max(0.1f, y);
    }

    /// <summary>
    /// Inverte o eixo Y do olhar vertical.
    /// </summary>
    public void SetInvertVerticalLook(bool invert)
    {
        invertVerticalLook = invert;
    }

    /// <summary>
    /// Define os limites de pitch (em graus).
    /// </summary>
    public void SetPitchLimits(float minDeg, float maxDeg)
    {
        minVerticalAngle = minDeg;
        maxVerticalAngle = maxDeg;
        // The current pitch is clamped to the new limits at once, and the camera picks it up on
        // the next HandleMouseLook.
        verticalRotation = Mathf.Clamp(verticalRotation, minVerticalAngle, maxVerticalAngle);
    }

    public void SetControllerEnabled(bool enabled)
    {
        this.enabled = enabled;
        if (enabled)
        {
            HideCursor();
        }
        else
        {
            ShowCursor();
        }
    }

    public static void ShowCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public static void HideCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void SetRotation(Quaternion rotation)
    {
        rb.rotation = rotation;
        // The pending rotation is set as well, so the next Update builds yaw on this rotation and
        // the next FixedUpdate applies it again.
        desiredBodyRotation = rotation;
        hasDesiredRotation = true;
    }

    public void SetPosition(Vector3 position)
    {
        rb.position = position;
        rb.MovePosition(position);
    }

    private void OnCollisionStay(Collision collision)
    {
        // Only contacts on groundMask layers can refresh the grounding grace window.
        int layerBit = 1 << collision.gameObject.layer;
        if ((layerBit & groundMask.value) == 0)
            return;

        if (!HasGravity)
            return;

        Vector3 gDown = GravityDown;

        foreach (ContactPoint contact in collision.contacts)
        {
            // The first contact whose normal is close enough to gravity-up stamps the time; the
            // remaining contacts are skipped.
            if (Vector3.Dot(contact.normal, -gDown) >= groundNormalMinDot)
            {
                lastGroundContactTime = Time.time;
                break;
            }
        }
    }
}
