// Stands in for Unity's Camera: a perspective camera that maps world points to the viewport; nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float fieldOfView = 60f;
        public int cullingMask = -1;

        internal static List<Camera> Enabled()
        {
            return Engine.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<Camera>().Where(c => !c.destroyed && c.enabled).ToList();
        }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                var cams = Enabled();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        // (0,0) bottom-left to (1,1) top-right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float aspect = Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
            if (h == 0f) return new Vector3(0.5f, 0.5f, 0f);
            return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
        }
    }
}
