// Engine stand-in: the renderers and mesh types the scripts set (SpriteRenderer, LineRenderer, Mesh, MeshFilter,
// ParticleSystem and its renderer). They keep state only; nothing is drawn or emitted.
using System.Linq;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        internal float startWidth = 1f, endWidth = 1f;
        internal Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }
    }

    /// <summary>Arrays in and out are copies, as in Unity.</summary>
    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0];
        int[] _triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }

        /// <summary>Each vertex normal is the normalized sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            _normals = n.Select(v => v.normalized).ToArray();
        }
        public void RecalculateBounds() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    /// <summary>Play and Stop reach the child systems too, as Unity's default withChildren does. A new system plays, as
    /// with Unity's default playOnAwake.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        enum State { Playing, Paused, Stopped }
        State _state = State.Playing;

        public float startSize { get; set; } = 1f;
        public bool isPaused { get { return _state == State.Paused; } }
        public bool isStopped { get { return _state == State.Stopped; } }

        public void Play(bool withChildren = true) { set(State.Playing, withChildren); }
        public void Stop(bool withChildren = true) { set(State.Stopped, withChildren); }

        void set(State state, bool withChildren)
        {
            if (!withChildren) { _state = state; return; }
            foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>(true)) ps._state = state;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
