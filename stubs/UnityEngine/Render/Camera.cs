// Stand-in for UnityEngine's Camera (plain: values are kept, nothing is drawn).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, farClipPlane = 1000, orthographicSize = 5, depth;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.forward * p.z;
    }
}
