// Engine stand-in: colliders and rigidbodies as state. There is no simulation; contacts come from the host's
// Player.Contact.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }


    public sealed class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }
}
