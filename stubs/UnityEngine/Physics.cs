// Plain stand-in for Unity's physics: bodies integrate, boxes touch and push out (a static box in its own frame, so
// it may be rotated), collision/trigger messages, raycasts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        const float Touch = 0.01f;

        class Contact
        {
            public GameObject receiver;
            public Collision collision;
        }

        // Pairs keyed by reference, whatever Object.Equals says about destroyed objects.
        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b)
            {
                return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            }

            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
            }
        }

        static readonly PairComparer comparer = new PairComparer();
        static Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>(comparer);
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(comparer);

        internal static void Reset()
        {
            contacts.Clear();
            triggers.Clear();
        }

        // One step: integrate the bodies, resolve contacts against static boxes, then send the messages.
        internal static void Simulate(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody rb in bodies) rb.Integrate(dt);

            List<BoxCollider> boxes = new List<BoxCollider>(Object.FindObjectsOfType<BoxCollider>()).FindAll(c => c.enabled);
            Dictionary<(Collider, Collider), Contact> seen = new Dictionary<(Collider, Collider), Contact>(comparer);
            HashSet<(Collider, Collider)> seenTriggers = new HashSet<(Collider, Collider)>(comparer);
            List<(GameObject, string, object)> messages = new List<(GameObject, string, object)>();

            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic) continue;
                Vector3 impact = rb.velocity;
                List<BoxCollider> own = boxes.FindAll(b => ReferenceEquals(b.body, rb));
                List<WheelCollider> wheels = WheelCollider.Of(rb);
                foreach (BoxCollider a in own)
                {
                    foreach (BoxCollider b in boxes)
                    {
                        if (ReferenceEquals(b.body, rb)) continue;
                        // A pair with a static box is worked in that box's frame, where it spans ±size/2 and the
                        // body's box is the bounds of its corners; a pair of bodies' boxes on the world axes.
                        Transform frame = b.body == null ? b.transform : null;
                        Vector3 amin, amax, bmin, bmax;
                        a.GetBounds(frame, out amin, out amax);
                        if (frame == null) b.GetBounds(null, out bmin, out bmax);
                        else
                        {
                            bmax = b.size * 0.5f;
                            bmin = -bmax;
                        }
                        if (!Touching(amin, amax, bmin, bmax)) continue;
                        if (a.isTrigger || b.isTrigger)
                        {
                            var key = (a as Collider, b as Collider);
                            if (!seenTriggers.Contains(key) && !triggers.Contains(key))
                            {
                                messages.Add((Receiver(a), "OnTriggerEnter", b));
                                messages.Add((Receiver(b), "OnTriggerEnter", a));
                            }
                            seenTriggers.Add(key);
                            seenTriggers.Add((b, a));
                            continue;
                        }
                        Vector3 point = (Vector3.Max(amin, bmin) + Vector3.Min(amax, bmax)) * 0.5f;
                        Vector3 other = b.body != null ? b.body.velocity : Vector3.zero;
                        if (frame == null)
                        {
                            Record(seen, messages, a, b, rb.gameObject, impact - other, point);
                            if (b.body.isKinematic) Record(seen, messages, b, a, b.body.gameObject, other - impact, point);
                            continue;
                        }
                        Vector3 at = frame.TransformPoint(point);
                        Record(seen, messages, a, b, rb.gameObject, impact, at);
                        PushOut(rb, wheels, a, frame, amin, amax, bmin, bmax, at);
                    }
                }
            }

            List<(GameObject, string, object)> exits = new List<(GameObject, string, object)>();
            foreach (KeyValuePair<(Collider, Collider), Contact> pair in contacts)
            {
                if (!seen.ContainsKey(pair.Key)) exits.Add((pair.Value.receiver, "OnCollisionExit", pair.Value.collision));
            }
            contacts = seen;
            triggers = seenTriggers;

            exits.AddRange(messages);
            foreach ((GameObject go, string message, object arg) in exits)
            {
                if (go != null && go.activeInHierarchy) go.Send(message, arg);
            }
        }

        // The object told of a trigger pair: the trigger's own object, or the body's object for a body's collider.
        static GameObject Receiver(Collider c)
        {
            return c.isTrigger || c.body == null ? c.gameObject : c.body.gameObject;
        }

        static void Record(Dictionary<(Collider, Collider), Contact> seen, List<(GameObject, string, object)> messages,
            Collider self, Collider other, GameObject receiver, Vector3 relativeVelocity, Vector3 point)
        {
            var key = (self, other);
            if (seen.ContainsKey(key)) return;
            Collision collision = new Collision
            {
                collider = other,
                relativeVelocity = relativeVelocity,
                contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other, point = point } }
            };
            seen[key] = new Contact { receiver = receiver, collision = collision };
            messages.Add((receiver, contacts.ContainsKey(key) ? "OnCollisionStay" : "OnCollisionEnter", collision));
        }

        static bool Touching(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            for (int i = 0; i < 3; i++)
            {
                if (amin[i] > bmax[i] + Touch || bmin[i] > amax[i] + Touch) return false;
            }
            return true;
        }

        // Moves the body out of the static box, worked in the box's frame, along the axis of least overlap (the
        // shorter way out along each axis, so a thin box deep inside a wide one leaves by the near face). It touches
        // where its box's corners lie in the static box (their mean), or, with none there, at the centre of the
        // overlap. On one corner or edge, unless both its wheels are down, the push there stops that point going in,
        // as a contact without bounce does, and so turns the body about it: a body on a corner tips down onto the
        // face. Otherwise it rests on the face: the motion into it stops and, so that a landed body settles, so
        // does the turning about the axes that lie in the face, but for the turn that the push at an off-centre
        // touching point gives. A body without wheels to roll on also loses as much of its slide along the face
        // as of its motion into it (friction 1): a resting body holds on a face whose normal is more up than
        // sideways, and a wall, which bears no weight, stops only the motion into it.
        static void PushOut(Rigidbody rb, List<WheelCollider> wheels, BoxCollider a, Transform frame, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, Vector3 point)
        {
            int axis = 0;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(bmax[i] - amin[i], amax[i] - bmin[i]);
                if (overlap < least)
                {
                    least = overlap;
                    axis = i;
                }
            }
            float up = bmax[axis] - amin[axis], down = amax[axis] - bmin[axis];
            float sign = up <= down ? 1f : -1f;
            float distance = Mathf.Max(Mathf.Min(up, down), 0f);
            Vector3 dir = frame.rotation * new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            if (distance > 0f) rb.transform.position += dir * distance;
            Vector3 sum = Vector3.zero;
            int count = 0;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = a.Corner(i), local = frame.InverseTransformPoint(corner);
                if (!Touching(local, local, bmin, bmax)) continue;
                sum += corner;
                count++;
            }
            Vector3 r = (count > 0 ? sum / count : point) - rb.position, arm = Vector3.Cross(r, dir), turn;
            bool rolls = wheels.Count > 0;
            if ((count == 1 || count == 2) && !(rolls && wheels.TrueForAll(w => w.isGrounded)))
            {
                float pointInto = Vector3.Dot(rb.velocity + Vector3.Cross(rb.angularVelocity, r), dir);
                if (pointInto >= 0f) return;
                float push = Push(rb, arm, -pointInto, out turn);
                rb.velocity += dir * (push / rb.mass);
                rb.angularVelocity += turn * push;
                return;
            }
            float into = Mathf.Min(Vector3.Dot(rb.velocity, dir), 0f);
            rb.velocity -= dir * into;
            Vector3 slide = rb.velocity - dir * Vector3.Dot(rb.velocity, dir);
            if (!rolls) rb.velocity -= slide.normalized * Mathf.Min(slide.magnitude, -into);
            rb.angularVelocity = dir * Vector3.Dot(rb.angularVelocity, dir);
            if (count == 0 || into == 0f) return;
            float rest = Push(rb, arm, -into, out turn);
            rb.angularVelocity += turn * rest;
        }

        // The push (an impulse) that stops a point of the body, at lever arm (its offset x the face's normal), going
        // into the face at that speed, the mass it meets taking the body's turning in; turn is what a unit of it
        // adds to the angular velocity.
        static float Push(Rigidbody rb, Vector3 arm, float speed, out Vector3 turn)
        {
            turn = rb.Turn(arm);
            return speed / (1f / rb.mass + Vector3.Dot(arm, turn));
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, null);
        }

        // Nearest enabled non-trigger box along the ray, worked in each box's own frame, skipping those of the given body.
        internal static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, Rigidbody skip)
        {
            hitInfo = default(RaycastHit);
            if (ray.direction.sqrMagnitude < 1e-12f) return false;
            bool found = false;
            foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!c.enabled || c.isTrigger || (skip != null && ReferenceEquals(c.body, skip))) continue;
                Transform frame = c.transform;
                Vector3 o = frame.InverseTransformPoint(ray.origin), d = Quaternion.Inverse(frame.rotation) * ray.direction;
                Vector3 max = c.size * 0.5f, min = -max;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-9f)
                    {
                        miss = o[i] < min[i] || o[i] > max[i];
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    if (t1 > t2)
                    {
                        float s = t1;
                        t1 = t2;
                        t2 = s;
                    }
                    if (t1 > tmin)
                    {
                        tmin = t1;
                        axis = i;
                    }
                    if (t2 < tmax) tmax = t2;
                }
                // tmin < 0: the origin is inside the box (or the box is behind it).
                if (miss || axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDistance || (found && tmin >= hitInfo.distance)) continue;
                float n = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit
                {
                    point = ray.origin + ray.direction * tmin,
                    normal = frame.rotation * new Vector3(axis == 0 ? n : 0f, axis == 1 ? n : 0f, axis == 2 ? n : 0f),
                    distance = tmin
                };
                found = true;
            }
            return found;
        }
    }
}
