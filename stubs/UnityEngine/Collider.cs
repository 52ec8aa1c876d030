// Plain stand-in for Unity's physics colliders: boxes for contacts and rays, and wheels that probe the ground and grip it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The Rigidbody on this object or on the nearest parent that has one; null for a static collider.
        internal Rigidbody body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        // The world position of corner i (0..7) of the box.
        internal Vector3 Corner(int i)
        {
            Vector3 h = size * 0.5f;
            return transform.TransformPoint(new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
        }

        // Bounds of the box's 8 corners in the frame's local space, or on the world axes when frame is null.
        internal void GetBounds(Transform frame, out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = Corner(i);
                if (frame != null) corner = frame.InverseTransformPoint(corner);
                min = i == 0 ? corner : Vector3.Min(min, corner);
                max = i == 0 ? corner : Vector3.Max(max, corner);
            }
        }
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float steerAngle { get; set; }
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        // Grounded when a ray straight down from the wheel hits, within its radius, a box not of its own body.
        public bool isGrounded
        {
            get
            {
                RaycastHit hit;
                return Ground(out hit);
            }
        }

        bool Ground(out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (!enabled || this == null || !gameObject.activeInHierarchy) return false;
            return Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, radius, body);
        }

        // Revolutions per minute from the body's forward speed while grounded.
        public float rpm
        {
            get
            {
                Rigidbody rb = body;
                if (rb == null || !isGrounded) return 0f;
                return Vector3.Dot(rb.velocity, rb.transform.forward) / (2f * Mathf.PI * radius) * 60f;
            }
        }

        // The body's wheels.
        internal static List<WheelCollider> Of(Rigidbody rb)
        {
            return new List<WheelCollider>(FindObjectsOfType<WheelCollider>()).FindAll(w => ReferenceEquals(w.body, rb));
        }

        // The body's wheels that stand on the ground: grounded, the body not upside down (its up within 120° of the
        // ground's normal, so a rider on its nose still stands on its front wheel), each with the ground under it.
        internal static List<(WheelCollider wheel, RaycastHit hit)> Down(Rigidbody rb, List<WheelCollider> wheels)
        {
            List<(WheelCollider, RaycastHit)> down = new List<(WheelCollider, RaycastHit)>();
            foreach (WheelCollider w in wheels)
            {
                RaycastHit hit;
                if (w.Ground(out hit) && Vector3.Dot(hit.normal, rb.transform.up) > -0.5f) down.Add((w, hit));
            }
            return down;
        }

        // One physics step of the wheels that stand on the ground, in the plane of the ground under them (up is its
        // mean normal). Each heads along the body's forward turned by steerAngle about that up: the velocity sideways to
        // the wheels' headings goes, the turn about the up axis is the forward speed x tan(steerAngle) / the distance
        // between the body's two wheels, the brakes slow the rolling speed by brakeTorque / radius / mass per s² (at
        // most 9.81), the motors push by motorTorque / radius along the heading, and a roll under 0.05 stops.
        internal static void Grip(Rigidbody rb, List<WheelCollider> wheels, List<(WheelCollider wheel, RaycastHit hit)> down, float dt)
        {
            if (down.Count == 0) return;
            Vector3 up = Vector3.zero, side = Vector3.zero;
            foreach ((WheelCollider _, RaycastHit hit) in down) up += hit.normal;
            Transform t = rb.transform;
            up = up.normalized;
            float speed = Vector3.Dot(rb.velocity, t.forward), yaw = 0f, brake = 0f;
            float wheelbase = Vector3.Distance(wheels[0].transform.position, wheels[1].transform.position);
            foreach ((WheelCollider w, RaycastHit _) in down)
            {
                Vector3 heading = Quaternion.AngleAxis(w.steerAngle, up) * t.forward;
                side += Vector3.Cross(up, heading);
                yaw += speed * (float)Math.Tan(w.steerAngle * Math.PI / 180) / wheelbase;
                brake += w.brakeTorque / w.radius / rb.mass;
                rb.velocity += heading * (w.motorTorque / w.radius / rb.mass * dt);
            }
            side = side.normalized;
            rb.velocity -= side * Vector3.Dot(rb.velocity, side);
            Vector3 rolling = rb.velocity - up * Vector3.Dot(rb.velocity, up);
            rb.velocity -= rolling.normalized * Mathf.Min(rolling.magnitude, Mathf.Min(brake, 9.81f) * dt);
            rolling = rb.velocity - up * Vector3.Dot(rb.velocity, up);
            if (rolling.magnitude < 0.05f) rb.velocity -= rolling;
            rb.angularVelocity += up * (yaw - Vector3.Dot(rb.angularVelocity, up));
        }
    }
}
