// Plain stand-in for Unity's physics body: forces, torques and gravity integrated into the transform each physics step.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;
        Vector3 force, torque;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddForce(Vector3 force)
        {
            if (!isKinematic) this.force += force;
        }

        public void AddRelativeForce(Vector3 force)
        {
            if (!isKinematic) this.force += transform.rotation * force;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            if (!isKinematic) this.torque += transform.rotation * torque;
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        // One physics step: forces and gravity into velocity, torque into angular velocity, both into the pose.
        internal void Integrate(float dt)
        {
            Vector3 f = force, t = torque;
            force = torque = Vector3.zero;
            if (isKinematic) return;
            velocity += (f / mass + (useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero)) * dt;
            angularVelocity += t / mass * dt;
            RigidbodyConstraints c = constraints;
            angularVelocity = new Vector3((c & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : angularVelocity.x,
                (c & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : angularVelocity.y,
                (c & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : angularVelocity.z);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            Transform tr = transform;
            tr.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) tr.rotation = (Quaternion.AngleAxis(w * dt * 180f / Mathf.PI, angularVelocity) * tr.rotation).normalized;
        }
    }
}
