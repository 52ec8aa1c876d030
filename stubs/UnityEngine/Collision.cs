// Plain stand-in for Unity's physics collision report: the other collider, the impact velocity and one contact point.
namespace UnityEngine
{
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        public Vector3 point { get; internal set; }
    }
}
