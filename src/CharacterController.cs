/*
 * Drives a physics character from CharacterInput and from the stats in its CharacterId's spec.
 * Update handles jump requests, since button-down flags last only one frame. FixedUpdate then runs
 * in order: it refreshes mass, turns stick input into camera-relative aim and move vectors,
 * applies capped velocity changes for walking, turns and uprights the body, and respawns it after
 * a fall. Aim must run before Move and Rotate, because both read the vectors it writes, and
 * groundDetector decides between ground and air behaviour.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public float jumpLockDuration = 0.5f;
    public float jumpTimeTolerance = 0.1f;
    public float rotationDirectionChangeThreshold = 15f;

    public CharacterInput input;
    public CharacterId id;
    public CharacterPickUp pickUp;
    public Rigidbody rb;
    [SerializeField]
    private Vector2 _aimDirection;
    [SerializeField]
    private Vector2 _moveDirection;
    [SerializeField]
    private Vector2 _currentVelocity;
    [SerializeField]
    private Vector2 _targetVelocity;
    [SerializeField]
    private float _cappedAdjustAmount;
    [SerializeField]
    private float _angleDelta;
    private Vector3 _startPosition;

    public Detector groundDetector;

    [SerializeField]
    private Animator Anim;

    public float jumpEndTime;
    public float jumpAttemptExpireTime;
    public float rotationDirection;
    public bool walkingBackwards;
    public bool shouldAim;

    // Start is called before the first frame update
    void Start()
    {
        id = GetComponent<CharacterId>();
        input = GetComponent<CharacterInput>();
        rb = GetComponent<Rigidbody>();
        pickUp = GetComponentInChildren<CharacterPickUp>();
        _startPosition = transform.position;

        Anim = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        Jump();
    }

    void FixedUpdate()
    {
        UpdateMass();
        Aim();
        Move();
        Rotate();
        Save();
    }

    void Save()
    {
        // Below y -10 the character drops any carried item, loses its velocity and reappears 10
        // units above the position it started at.
        if (transform.position.y < -10)
        {
            pickUp.Drop();
            rb.velocity = Vector3.zero;
            transform.position = _startPosition + 10 * Vector3.up;
        }
    }

    void Aim()
    {
        var cameraForward = Camera.main.transform.forward;
        cameraForward.y = 0;
        cameraForward.Normalize();
        // Camera forward is flattened to the ground plane and renormalised, and negating forward ×
        // up gives the matching right vector, so stick x maps to right and stick y to forward.
        var cameraRight = -Vector3.Cross(cameraForward, Vector3.up);

        var cameraInputAim = input.aimDirection.x * cameraRight + input.aimDirection.y * cameraForward;
        _aimDirection = new Vector2(cameraInputAim.x, cameraInputAim.z);

        var cameraInputMove = input.moveDirection.x * cameraRight + input.moveDirection.y * cameraForward;
        _moveDirection = new Vector2(cameraInputMove.x, cameraInputMove.z);

        shouldAim = true;
        // With no aim input the body faces its move direction. Turning is switched off while it
        // carries an item heavier than pullMassThreshold, e.g. mass 3 against a threshold of 1.
        if (_aimDirection.magnitude == 0f)
        {
            _aimDirection = _moveDirection;
            shouldAim = !pickUp.CarryingItem || pickUp.CarryingItem.mass <= id.spec.pullMassThreshold;
        }
    }

    void UpdateMass()
    {
        rb.mass = id.spec.mass;
    }

    void Rotate()
    {
        var aimD = new Vector3(_aimDirection.x, 0, _aimDirection.y);
        if (aimD.magnitude == 0)
        {
            aimD = transform.forward;
        }
        var angleDelta = Vector3.Angle(aimD, transform.forward);
        var directionDelta = -Mathf.Sign(Vector3.Cross(aimD, transform.forward).y);
        // Near a full reversal the cross product's sign can flip between steps. Within the
        // threshold, the last turn direction is therefore kept and the angle is measured as 360
        // minus the angle; e.g. 170° with threshold 15 gives 190° in the old direction.
        if (180f - angleDelta < rotationDirectionChangeThreshold)
        {
            directionDelta = rotationDirection;
            angleDelta = 360 - angleDelta;
        }
        _angleDelta = angleDelta;
        rotationDirection = directionDelta;
        // Each step turns at most rotationSpeed × deltaTime, or the remaining angle if that is
        // smaller, signed by the chosen direction.
        var rotationAmount = Mathf.Min(angleDelta, id.spec.rotationSpeed * Time.deltaTime) * directionDelta;
        if (shouldAim)
        {
            rb.angularVelocity = Vector3.up * rotationAmount;
        }
        else
        {
            rb.angularVelocity = Vector3.zero;
        }

        // The x, y and z parts of the rotation from the current up to world up act as a corrective
        // torque that pushes the body back upright.
        var rotation = Quaternion.FromToRotation(transform.up, Vector3.up);
        rb.AddTorque(new Vector3(rotation.x, rotation.y, rotation.z) * id.spec.uprightForce, ForceMode.Acceleration);

        if (groundDetector && !groundDetector.touchesAnything)
        {
            rb.AddForce(Vector3.down * id.spec.addedGravity, ForceMode.Acceleration);
        }
    }

    void Jump()
    {
        // A press is remembered for jumpTimeTolerance seconds. Pressed at 1.00 while airborne with
        // tolerance 0.1, the jump still fires on landing by 1.10, and jumpLockDuration then blocks
        // another jump until 0.5 s later. Without a detector the character always counts as
        // grounded.
        if (input.onJump)
        {
            jumpAttemptExpireTime = Time.time + jumpTimeTolerance;
        }

        if ((!groundDetector || groundDetector.touchesAnything) && Time.time <= jumpAttemptExpireTime && Time.time > jumpEndTime)
        {
            jumpEndTime = Time.time + jumpLockDuration;
            rb.AddForce(Vector3.up * id.spec.jumpImpulse, ForceMode.VelocityChange);
        }
    }

    void Move()
    {
        walkingBackwards = false;

        if(Anim != null) Anim.SetFloat("Direction", 1);
        if (Vector3.Angle(new Vector3(_moveDirection.x, 0, _moveDirection.y), transform.forward) > id.spec.backwardWalkAngleThreshold)
        {
            walkingBackwards = true;
            if (Anim != null) Anim.SetFloat("Direction", 0);
        }
        _currentVelocity = new Vector2(rb.velocity.x, rb.velocity.z);
        _targetVelocity = _moveDirection * (walkingBackwards ? id.spec.backwardsMoveSpeed : id.spec.moveSpeed);
        // acceleration applies while there is a target speed and idleDeceleration while stopping;
        // airAcceleration replaces both while the detector touches nothing.
        var accMultiplier = _targetVelocity.magnitude > 0 ? id.spec.acceleration : id.spec.idleDeceleration;
        if (groundDetector && !groundDetector.touchesAnything)
        {
            accMultiplier = id.spec.airAcceleration;
        }
        var adjustVelocity = _targetVelocity - _currentVelocity;
        // The horizontal velocity change is capped per step: target (5,0), current (0,0),
        // acceleration 15 and deltaTime 0.02 give a change of 0.3 this step.
        _cappedAdjustAmount = Mathf.Min(adjustVelocity.magnitude, accMultiplier * Time.deltaTime);
        var adjustDirection = adjustVelocity.normalized;
        rb.AddForce(new Vector3(adjustDirection.x, 0, adjustDirection.y) * _cappedAdjustAmount, ForceMode.VelocityChange);

        if (Anim != null) Anim.SetFloat("Speed", rb.velocity.magnitude);
    }
}
