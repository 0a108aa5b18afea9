// Stand-in for UnityEngine's Camera (plain: values are kept, nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, farClipPlane = 1000, orthographicSize = 5, depth;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Ignores p, so the ray is always the camera's forward, where Unity aims it through the
        /// screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformDirection(p - transform.position);
            float h = (float)System.Math.Tan(fieldOfView * System.Math.PI / 360) * l.z;
            return h == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(0.5f + l.x / (2 * h * aspect), 0.5f + l.y / (2 * h), l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.forward * p.z;
    }
}
