/*
 * Lets a character grab the rigidbody its trigger overlaps and hold it with a ConfigurableJoint
 * added to the parent body, then drop it, throw it or set it upright. Update turns button presses
 * into pick-up, throw and align requests. FixedUpdate reapplies the joint drives from the spec,
 * raises the held item by GripLift and, while aligning, slackens the joint and torques the item
 * upright. Pressing use while carrying starts aligning, and releasing the button drops the item.
 */
using UnityEngine;

public class CharacterPickUp : MonoBehaviour
{
    [SerializeField]
    public Rigidbody CarryingItem; //Not null if we're carrying an item
    [SerializeField]
    private ConfigurableJoint ActiveJoint; //Not null if we're carrying an item
    [SerializeField]
    private Rigidbody otherRB;

    [SerializeField]
    private Rigidbody RB;
    
    private CharacterAudio CharacterAudio;
    
    private CharacterInput input;
    private CharacterId id;

    private float liftAmount;

    private bool isAligning;
    
    // Start is called before the first frame update
    void Start()
    {
        RB = transform.parent.gameObject.GetComponent<Rigidbody>();
        input = GetComponentInParent<CharacterInput>();
        id = GetComponentInParent<CharacterId>();
        CharacterAudio = GetComponentInParent<CharacterAudio>();
    }

    // Update is called once per frame
    void Update()
    {
        if (input.onUse)
        {
            if (CarryingItem == null)
            {
                // Only the rigidbody recorded by the trigger can be picked up; it stays recorded
                // until that body leaves.
                if (otherRB != null)
                {
                    PickUp(otherRB);
                }
            }
            else
            {
                isAligning = true;
            }
        }

        if (input.onThrow && CarryingItem != null)
        {
            DoThrow();
        }

        if (isAligning && !input.align)
        {
            isAligning = false;
            Drop();
        }
    }

    public void PickUp(Rigidbody Item)
    {
        CharacterAudio.PlayAudio(CharacterAudio.PickUp);
        
        CarryingItem = Item;
        CreateJoint();
    }
    
    public void Drop()
    {
        if (!CarryingItem)
            return;
        
        Destroy(ActiveJoint);
        ActiveJoint = null;
        // The item keeps dropVelocityPreserved of the carrier's velocity; with 0.5 and the carrier
        // moving at 4, the item gains 2 along that direction.
        CarryingItem.AddForce(RB.velocity * id.spec.dropVelocityPreserved, ForceMode.VelocityChange);
        CarryingItem = null;
        otherRB = null;
        
        CharacterAudio.PlayAudio(CharacterAudio.Drop);
    }

    public void DoThrow()
    {
        
        // Rotating forward by minus throwAngle about the character's right axis tilts the throw
        // upward, 30° by default, and Drop then releases the item.
        CarryingItem.AddForce(Quaternion.AngleAxis(-id.spec.throwAngle, input.transform.right) * input.transform.forward * id.spec.throwForce, ForceMode.Impulse);
        
        Drop();
    }
    
    void CreateJoint()
    {
        ActiveJoint = transform.parent.gameObject.AddComponent<ConfigurableJoint>();
        ActiveJoint.connectedBody = CarryingItem;
        // The anchor lies in the parent body's space, at this child's local position plus
        // GripOffset.
        ActiveJoint.anchor = transform.localPosition + id.spec.GripOffset;
        ActiveJoint.rotationDriveMode = RotationDriveMode.XYAndZ;
        liftAmount = id.spec.GripLift;
        // Automatic configuration first puts the connected anchor where the item currently is;
        // Lift then turns it off and shifts the anchor.
        ActiveJoint.autoConfigureConnectedAnchor = true;
        ActiveJoint.enableCollision = true;
        UpdateJoint();
    }

    void UpdateJoint()
    {
        if(ActiveJoint == null || CarryingItem == null) return;
        ActiveJoint.xDrive = LinearJointDrive(id.spec.SpringForce, id.spec.Damper, id.spec.maxForce);
        ActiveJoint.yDrive = LinearJointDrive(id.spec.SpringForce, id.spec.Damper, id.spec.maxForce);
        ActiveJoint.zDrive = LinearJointDrive(id.spec.SpringForce, id.spec.Damper, id.spec.maxForce);
        // The angular drives keep their existing maximum force; only their spring and damper come
        // from the spec.
        ActiveJoint.angularYZDrive = AngularJointDrive(ActiveJoint.angularYZDrive, id.spec.AngulargripStrength, id.spec.AngulargripDamper);
        ActiveJoint.angularXDrive = AngularJointDrive(ActiveJoint.angularXDrive, id.spec.AngulargripStrength, id.spec.AngulargripDamper);
    }
    
    void FixedUpdate()
    {
        UpdateJoint();
        Lift();
        // Align runs after UpdateJoint, so its zeroed drives replace the spec drives for this
        // step.
        Align();
    }
    
    void Align()
    {
        if (!isAligning || !CarryingItem) return;
        ActiveJoint.autoConfigureConnectedAnchor = true;
        var rotation = Quaternion.FromToRotation(CarryingItem.transform.up, Vector3.up);
        CarryingItem.AddTorque(new Vector3(rotation.x, rotation.y, rotation.z) * id.spec.alignStrength, ForceMode.Acceleration);
        ActiveJoint.xDrive = LinearJointDrive(0f , 0f, id.spec.maxForce);
        ActiveJoint.yDrive = LinearJointDrive(0f , 0f, id.spec.maxForce);
        ActiveJoint.zDrive = LinearJointDrive(0f , 0f, id.spec.maxForce);
        ActiveJoint.angularYZDrive = AngularJointDrive(ActiveJoint.angularYZDrive, 0f, 0f);
        ActiveJoint.angularXDrive = AngularJointDrive(ActiveJoint.angularXDrive, 0f, 0f);
        isAligning = true;
    }

    void Lift()
    {
        if(ActiveJoint == null || CarryingItem == null) return;
        ActiveJoint.autoConfigureConnectedAnchor = false;
        // Moving the item-side anchor down by a world distance makes the joint pull the item up by
        // that much. For example, GripLift 0.5, liftSpeed 2 and deltaTime 0.02 give 0.04 per step
        // for 12 steps, and a final 0.02 ends the lift.
        var liftMove = Mathf.Min(liftAmount, id.spec.liftSpeed * Time.deltaTime);
        ActiveJoint.connectedAnchor += ActiveJoint.connectedBody.transform.InverseTransformPoint(ActiveJoint.connectedBody.transform.position + Vector3.up * -liftMove);
        liftAmount -= liftMove;
    }
    
    private void OnTriggerStay(Collider other)
    {
        var ORB = other.GetComponentInParent<Rigidbody>();
        // The first overlapping rigidbody is kept until that same body leaves the trigger.
        if (ORB && otherRB == null)
        {
            otherRB = ORB;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var ORB = other.GetComponentInParent<Rigidbody>();
        if (otherRB != null && otherRB == ORB)
        {
            otherRB = null;
        }
    }

    private static JointDrive LinearJointDrive(float strength, float damper, float maxForce)
    {
        return new JointDrive
        {
            positionSpring = strength,
            positionDamper = damper,
            maximumForce = maxForce
        };
    }
    
    private static JointDrive AngularJointDrive(JointDrive baseJointDrive, float strength, float damper)
    {
        // JointDrive is a struct, so this copy keeps the base drive's other settings, such as
        // maximumForce.
        var newDrive = baseJointDrive;
        newDrive.positionSpring = strength;
        newDrive.positionDamper = damper;
        return newDrive;
    }

    private void OnDrawGizmos()
    {
        if (ActiveJoint)
        {
            {
                // Green marks the anchor on the carrier and red marks the connected anchor on the
                // item, both converted to world space.
                var a = RB.transform.position + RB.transform.rotation * ActiveJoint.anchor;
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(a, 0.1f);
            }
            {
                var connectedBody = ActiveJoint.connectedBody;
                var b = connectedBody.transform.position + connectedBody.transform.rotation * ActiveJoint.connectedAnchor;
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(b, 0.1f);
            }
        }
    }
}
