/*
 * Asset holding one character's tuning: colour and material, grip placement, throw, movement,
 * turning and joint strengths. The character components read it through CharacterId.spec.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterSpec", menuName = "GoodToBeFirst/CharacterSpec", order = 0)]
public class CharacterSpec : ScriptableObject
{
    public Color color;
    public Material material;
    public Vector3 GripOffset;
    /// <summary>
    /// Total distance that Lift raises a grabbed item after it is picked up.
    /// </summary>
    public float GripLift;

    public float throwAngle = 30f;
    public float throwForce = 10f;
    /// <summary>
    /// Fraction of the carrier's velocity that a dropped item receives.
    /// </summary>
    public float dropVelocityPreserved = 0.5f;
    public float moveSpeed = 5f;
    public float backwardsMoveSpeed = 5f;
    public float jumpImpulse = 4f;
    public float addedGravity = 10f;
    public float acceleration = 15f;
    public float airAcceleration = 2f;
    public float idleDeceleration = 7f;
    public float rotationSpeed = 700f;
    public float mass = 1f;
    public float alignStrength = 100f;
    /// <summary>
    /// Angle in degrees between move direction and facing beyond which backwardsMoveSpeed is used.
    /// </summary>
    public float backwardWalkAngleThreshold = 140f;
    public float pullMassThreshold = 1f;
    public float SpringForce = 500f;
    public float Damper = 500f;
    public float maxForce = 999999f;
    public float AngulargripStrength = 500f;
    public float AngulargripDamper = 500f;
    public float liftSpeed = 2f;
    public float uprightForce = 1000f;
}
