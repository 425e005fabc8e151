// Engine stand-in: Physics2D and Physics raycasts, answered from the colliders' shapes and transforms in the scene by
// plain geometry (no simulation). Inactive objects, disabled colliders and the Ignore Raycast layer are skipped.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest collider along the ray; one that holds the origin is hit at distance 0, which is how a zero
        /// direction asks what lies under a point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            Collider2D best = null;
            float bestDistance = float.PositiveInfinity;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = contains(c, origin) ? 0f : dir == Vector2.zero ? float.PositiveInfinity : cast(c, origin, dir);
                if (d <= distance && d < bestDistance) { best = c; bestDistance = d; }
            }
            return new RaycastHit2D { collider = best };
        }

        static bool contains(Collider2D c, Vector2 p)
        {
            Transform t = c.transform;
            switch (c)
            {
                case BoxCollider2D box:
                    Vector2 local = (Vector2)t.InverseTransformPoint(p) - box.offset;
                    return Math.Abs(local.x) <= box.size.x / 2f && Math.Abs(local.y) <= box.size.y / 2f;
                case CircleCollider2D circle:
                    return ((Vector2)t.TransformPoint(circle.offset) - p).magnitude <= radius(circle);
                case PolygonCollider2D poly:
                    Vector2[] pts = worldPoints(poly);
                    bool inside = false;
                    for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                    {
                        if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x) inside = !inside;
                    }
                    return inside;
            }
            return false;
        }

        /// <summary>Distance along the unit direction to the shape's outline, or infinity.</summary>
        static float cast(Collider2D c, Vector2 origin, Vector2 dir)
        {
            Transform t = c.transform;
            switch (c)
            {
                case BoxCollider2D box:
                    // An affine map keeps the ray parameter, so the slab test runs in the box's own space.
                    Vector2 o = (Vector2)t.InverseTransformPoint(origin) - box.offset;
                    Vector2 d = (Vector2)t.InverseTransformPoint(origin + dir) - box.offset - o;
                    float near = float.NegativeInfinity, far = float.PositiveInfinity;
                    for (int axis = 0; axis < 2; axis++)
                    {
                        float half = box.size[axis] / 2f;
                        if (Math.Abs(d[axis]) < 1e-9f) { if (Math.Abs(o[axis]) > half) return float.PositiveInfinity; continue; }
                        float t1 = (-half - o[axis]) / d[axis], t2 = (half - o[axis]) / d[axis];
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    return near <= far && near >= 0f ? near : float.PositiveInfinity;
                case CircleCollider2D circle:
                    Vector2 m = origin - (Vector2)t.TransformPoint(circle.offset);
                    float r = radius(circle), b = Vector2.Dot(m, dir), q = m.sqrMagnitude - r * r, disc = b * b - q;
                    if (disc < 0f) return float.PositiveInfinity;
                    float hit = -b - (float)Math.Sqrt(disc);
                    return hit >= 0f ? hit : float.PositiveInfinity;
                case PolygonCollider2D poly:
                    Vector2[] pts = worldPoints(poly);
                    float best = float.PositiveInfinity;
                    for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                    {
                        Vector2 e = pts[i] - pts[j];
                        float den = dir.x * e.y - dir.y * e.x;
                        if (Math.Abs(den) < 1e-9f) continue;
                        Vector2 w = pts[j] - origin;
                        float along = (w.x * e.y - w.y * e.x) / den, at = (w.x * dir.y - w.y * dir.x) / den;
                        if (along >= 0f && at >= 0f && at <= 1f) best = Math.Min(best, along);
                    }
                    return best;
            }
            return float.PositiveInfinity;
        }

        static float radius(CircleCollider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            return c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        static Vector2[] worldPoints(PolygonCollider2D poly)
        {
            return poly.points.Select(p => (Vector2)poly.transform.TransformPoint(p + poly.offset)).ToArray();
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; set; }
        /// <summary>
        /// Unity's Ray normalizes the value in the direction setter. Here only the constructor
        /// normalizes, and a value assigned later is kept as given.
        /// </summary>
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The nearest box collider whose surface the ray enters; as in Unity, a ray that starts inside a collider
        /// does not hit it.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float bestDistance = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                // Colliders other than BoxCollider are skipped and never hit in this stub, while
                // Unity's Physics.Raycast tests every 3D collider shape.
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !(c is BoxCollider box)) continue;
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
                Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float half = box.size[axis] / 2f;
                    if (Math.Abs(d[axis]) < 1e-9f) { miss = Math.Abs(o[axis]) > half; continue; }
                    float t1 = (-half - o[axis]) / d[axis], t2 = (half - o[axis]) / d[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (miss || near > far || near < 0f || near > maxDistance || near >= bestDistance) continue;
                bestDistance = near;
                hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }
    }
}
