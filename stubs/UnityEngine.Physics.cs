// Stand-in for Unity's 2D physics types: bodies, colliders, joints and queries hold their settings; there is no simulation, so queries hit nothing.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public Vector2 position { get { return transform.position; } }

        /// <summary>No simulated step follows, so a force changes nothing.</summary>
        public void AddForce(Vector2 force) { }
        public void WakeUp() { }
        public void Sleep() { }
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        /// <summary>No physics world here: nothing overlaps.</summary>
        public bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class DistanceJoint2D : Joint2D
    {
        public float distance { get; set; } = 1f;
        public Vector2 connectedAnchor { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider?.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
    }

    public static class Physics2D
    {
        /// <summary>No physics world here: the ray hits nothing.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return default(RaycastHit2D); }
    }
}
