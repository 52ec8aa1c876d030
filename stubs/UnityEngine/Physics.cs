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
                List<WheelCollider> wheels = WheelCollider.Of(rb);
                List<(WheelCollider wheel, RaycastHit hit)> down = WheelCollider.Down(rb, wheels);
                WheelCollider.Grip(rb, wheels, down, dt);
                Vector3 impact = rb.velocity;
                List<BoxCollider> own = boxes.FindAll(b => ReferenceEquals(b.body, rb));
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
                        PushOut(rb, wheels.Count > 0, down, a, frame, amin, amax, bmin, bmax, at, dt);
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
        // overlap. Then, without bounce:
        // - A body with wheels tips about where it bears: on one wheel, its touching corners, or that wheel's ground
        //   when its centre of mass lies between the two (the corners alone would tip it onto its box's nose or
        //   tail), and a turn that would carry its centre of mass over the wheel (within the wheel's radius of above
        //   it) stops, so that it tips back onto the other whatever brought it there; on both wheels, a touch beyond
        //   them; off its wheels, a single corner. The push there stops that point going in, through the mass it
        //   meets with the body's turning taken in, and so turns the body about it.
        // - Otherwise it rests: the motion into the face stops, and so does the turning about the axes that lie in
        //   it. A body standing on no wheel (or with none) is held there too, but for a wheeled one across an edge (no
        //   corner in, as a board across a rail), which slides; held, it keeps no turn at all.
        static void PushOut(Rigidbody rb, bool rolls, List<(WheelCollider wheel, RaycastHit hit)> down, BoxCollider a, Transform frame, Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, Vector3 point, float dt)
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
            float up = bmax[axis] - amin[axis], below = amax[axis] - bmin[axis];
            float sign = up <= below ? 1f : -1f;
            float distance = Mathf.Max(Mathf.Min(up, below), 0f);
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
            Vector3 at = count > 0 ? sum / count : point;
            bool tips = rolls && count == 1;
            if (down.Count == 1)
            {
                if (Vector3.Dot(Along(at - rb.position, dir), Along(down[0].hit.point - rb.position, dir)) < 0f) at = down[0].hit.point;
                tips = count > 0;
            }
            else if (down.Count == 2 && count > 0)
            {
                Vector3 line = down[1].hit.point - down[0].hit.point;
                float between = Vector3.Dot(at - down[0].hit.point, line) / line.sqrMagnitude;
                tips = between < 0f || between > 1f;
            }
            if (tips)
            {
                Vector3 r = at - rb.position, turn;
                float pointInto = Vector3.Dot(rb.velocity + Vector3.Cross(rb.angularVelocity, r), dir);
                if (pointInto >= 0f) return;
                float push = Push(rb, Vector3.Cross(r, dir), -pointInto, out turn);
                rb.velocity += dir * (push / rb.mass);
                rb.angularVelocity += turn * push;
                if (down.Count == 0) Hold(rb, dir, dt);
                if (down.Count != 1) return;
                Vector3 off = Along(rb.position - down[0].wheel.transform.position, dir), over = Vector3.Cross(off, dir).normalized;
                if (off.magnitude < down[0].wheel.radius) rb.angularVelocity -= over * Mathf.Max(Vector3.Dot(rb.angularVelocity, over), 0f);
                return;
            }
            rb.velocity -= dir * Mathf.Min(Vector3.Dot(rb.velocity, dir), 0f);
            if (down.Count > 0 || (rolls && count == 0))
            {
                rb.angularVelocity = dir * Vector3.Dot(rb.angularVelocity, dir);
                return;
            }
            Hold(rb, dir, dt);
            rb.angularVelocity = Vector3.zero;
        }

        // The part of an offset that lies along the face (its normal's part taken out).
        static Vector3 Along(Vector3 offset, Vector3 normal)
        {
            return offset - normal * Vector3.Dot(offset, normal);
        }

        // A body held on a face loses its slide along it, with this step's move along it, and its spin about the
        // face's normal; a wall (a normal near level) bears no weight and so holds nothing.
        static void Hold(Rigidbody rb, Vector3 dir, float dt)
        {
            if (Mathf.Abs(dir.y) < 0.5f) return;
            Vector3 slide = Along(rb.velocity, dir);
            rb.velocity -= slide;
            rb.transform.position -= slide * dt;
            rb.angularVelocity -= dir * Vector3.Dot(rb.angularVelocity, dir);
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
