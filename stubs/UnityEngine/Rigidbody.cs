// Plain stand-in for Unity's physics body: forces, torques (through the inertia of its boxes) and gravity, and the
// grip of its grounded wheels, integrated into the transform each physics step.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;
        Vector3 force, torque;

        public bool freezeRotation
        {
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        public Vector3 position { get { return transform.position; } }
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

        // One physics step: forces and gravity into velocity, torque into angular velocity through the inertia per
        // local axis, both into the pose, then the grip of the wheels still on the ground.
        internal void Integrate(float dt)
        {
            Vector3 f = force, t = torque;
            force = torque = Vector3.zero;
            if (isKinematic) return;
            velocity += (f / mass + new Vector3(0f, -9.81f, 0f)) * dt;
            if (t.sqrMagnitude > 0f) angularVelocity += Turn(t) * dt;
            angularVelocity = Free(angularVelocity);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            Transform tr = transform;
            tr.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) tr.rotation = (Quaternion.AngleAxis(w * dt * 180f / Mathf.PI, angularVelocity) * tr.rotation).normalized;
            WheelCollider.Grip(this, dt);
        }

        // The angular velocity a world torque gives in a second, through the inertia per local axis, about the free axes.
        internal Vector3 Turn(Vector3 torque)
        {
            Quaternion r = transform.rotation;
            Vector3 local = Quaternion.Inverse(r) * torque, inertia = Inertia();
            return Free(r * new Vector3(local.x / inertia.x, local.y / inertia.y, local.z / inertia.z));
        }

        // The angular velocity less its parts about the frozen world axes.
        Vector3 Free(Vector3 w)
        {
            RigidbodyConstraints c = constraints;
            return new Vector3((c & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : w.x,
                (c & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : w.y,
                (c & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : w.z);
        }

        // The inertia per local axis of a solid box of the body's mass as large as the bounds of its own boxes in its
        // local frame: for a x b x c, m(b² + c²)/12, m(a² + c²)/12, m(a² + b²)/12.
        Vector3 Inertia()
        {
            Vector3 min = Vector3.zero, max = Vector3.zero;
            bool first = true;
            foreach (BoxCollider c in FindObjectsOfType<BoxCollider>())
            {
                if (!ReferenceEquals(c.body, this)) continue;
                Vector3 lo, hi;
                c.GetBounds(transform, out lo, out hi);
                min = first ? lo : Vector3.Min(min, lo);
                max = first ? hi : Vector3.Max(max, hi);
                first = false;
            }
            Vector3 s = max - min;
            return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
        }
    }
}
