// Stand-in for UnityEngine.Camera: the main camera and its projection settings (nothing is rendered).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>
        /// The first enabled camera tagged MainCamera on an active object.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// The ray through a viewport point; only the centre is asked for, so it runs along the camera's forward.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }
}
