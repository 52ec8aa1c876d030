// Plain stand-in for Unity's physics body: forces, torques (through the inertia of its boxes) and gravity, integrated
// into the transform each physics step.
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

        // One physics step: forces and gravity into velocity, torque into angular velocity through the inertia, both
        // into the pose.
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
        }

        // The angular velocity a world torque gives in a second: about the free world axes only, through the body's
        // inertia about them (the inertia per local axis turned into the world axes), so that a push's turn takes as
        // much energy as it gives, whatever axes are frozen. Solves I w = torque on the free axes (Cramer's rule), a
        // frozen axis' row and column set to those of the identity.
        internal Vector3 Turn(Vector3 torque)
        {
            Vector3 inertia = Inertia();
            Vector3[] axes = { transform.right, transform.up, transform.forward }, columns = new Vector3[3];
            for (int j = 0; j < 3; j++)
            {
                Vector3 unit = new Vector3(j == 0 ? 1f : 0f, j == 1 ? 1f : 0f, j == 2 ? 1f : 0f);
                columns[j] = Free(unit).Equals(unit) ? Free(axes[0] * (inertia.x * axes[0][j]) + axes[1] * (inertia.y * axes[1][j]) + axes[2] * (inertia.z * axes[2][j])) : unit;
            }
            Vector3 t = Free(torque), c0 = columns[0], c1 = columns[1], c2 = columns[2];
            return new Vector3(Vector3.Dot(t, Vector3.Cross(c1, c2)), Vector3.Dot(c0, Vector3.Cross(t, c2)), Vector3.Dot(c0, Vector3.Cross(c1, t))) / Vector3.Dot(c0, Vector3.Cross(c1, c2));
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
