// Stand-in for the Unity engine, not the engine: bodies that keep a velocity and a spin, and the
// joint and collider types that src/ uses. No gravity, collisions or joint solving: a host reports
// contacts by sending OnTriggerStay / OnTriggerExit.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum RotationDriveMode
    {
        XYAndZ
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Radians per second about each axis.
        /// </summary>
        public Vector3 angularVelocity;
        public float mass = 1;
        bool sleeping;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);

        /// <summary>
        /// Mass stands for the inertia.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            ForceMode.Impulse => f / mass,
            _ => f
        };

        public bool IsSleeping() => sleeping;
        public void Sleep() => sleeping = true;
    }

    public static class Physics
    {
        /// <summary>
        /// Moves each body of an active object by its velocity and turns it by its spin over step seconds.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (var body in Resources.FindObjectsOfTypeAll<Rigidbody>())
            {
                if (!body.gameObject.activeSelf) continue;
                body.transform.position += body.velocity * step;
                var turn = body.angularVelocity.magnitude * step * 180 / MathF.PI;
                body.transform.rotation = Quaternion.AngleAxis(turn, body.angularVelocity) * body.transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
    }

    public struct JointDrive
    {
        public float positionSpring;
        public float positionDamper;
        public float maximumForce;
    }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public bool autoConfigureConnectedAnchor;
        public bool enableCollision;
        public RotationDriveMode rotationDriveMode;
        public JointDrive xDrive, yDrive, zDrive, angularXDrive, angularYZDrive;
    }
}
