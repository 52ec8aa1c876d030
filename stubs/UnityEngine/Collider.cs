// Plain stand-in for Unity's physics colliders: boxes for contacts and rays, and a wheel that only probes the ground.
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
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // World axis-aligned bounds of the box's 8 corners.
        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 h = size * 0.5f;
            min = max = t.TransformPoint(center - h);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z));
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner);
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
                if (!enabled || this == null || !gameObject.activeInHierarchy) return false;
                RaycastHit hit;
                return Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, radius, body);
            }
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
    }
}
