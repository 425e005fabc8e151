// Engine stand-in: Camera with Unity's screen/world mapping for an orthographic or perspective camera looking down z.
using System.Linq;

namespace UnityEngine
{

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        float? _aspect;
        /// <summary>The screen's ratio until a value is set.</summary>
        public float aspect { get { return _aspect ?? (float)Screen.width / Screen.height; } set { _aspect = value; } }

        float halfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = halfHeight(p.z);
            float wx = (p.x / Screen.width * 2f - 1f) * h * aspect;
            float wy = (p.y / Screen.height * 2f - 1f) * h;
            Vector3 c = transform.position;
            return new Vector3(c.x + wx, c.y + wy, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float distance = p.z - c.z;
            float h = halfHeight(distance);
            return new Vector3(((p.x - c.x) / (h * aspect) + 1f) * 0.5f * Screen.width, ((p.y - c.y) / h + 1f) * 0.5f * Screen.height, distance);
        }

        /// <summary>From the near plane into the view: straight down z for an orthographic camera, away from the camera
        /// for a perspective one.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(origin, orthographic ? Vector3.forward : origin - transform.position);
        }

    }
}
