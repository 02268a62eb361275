// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A camera as plain linear maps between screen, viewport and world, centred on the camera's
    /// position and looking along +z (its rotation is not applied). The screen is Screen.width by
    /// Screen.height pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                return StandIn.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>Screen width divided by height.</summary>
        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        /// <summary>Screen pixels plus z = distance from the camera, to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            var viewport = new Vector3(w == 0 ? 0.5f : position.x / w, h == 0 ? 0.5f : position.y / h, position.z);
            return ViewportToWorldPoint(viewport);
        }

        /// <summary>Viewport (0..1 each way) plus z = distance from the camera, to a world point.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float height = VisibleHeight(position.z);
            return new Vector3(
                eye.x + (position.x - 0.5f) * height * aspect,
                eye.y + (position.y - 0.5f) * height,
                eye.z + position.z);
        }

        /// <summary>World point to viewport (0..1 across the view) plus z = distance from the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float distance = position.z - eye.z;
            float height = VisibleHeight(distance);
            float width = height * aspect;
            return new Vector3(
                width == 0f ? 0.5f : 0.5f + (position.x - eye.x) / width,
                height == 0f ? 0.5f : 0.5f + (position.y - eye.y) / height,
                distance);
        }

        /// <summary>World point to screen pixels plus z = distance from the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        /// <summary>World height seen at the given distance from the camera.</summary>
        private float VisibleHeight(float distance)
        {
            if (m_Orthographic)
            {
                return 2f * m_OrthographicSize;
            }
            return 2f * Math.Abs(distance) * (float)Math.Tan(m_FieldOfView * 0.5 * Math.PI / 180.0);
        }
    }

    /// <summary>The screen's size in pixels (1920x1080 unless the host sets another).</summary>
    public static class Screen
    {
        private const int DefaultWidth = 1920;
        private const int DefaultHeight = 1080;

        // Stand-in only: the setter, for the host and tests.
        public static int width { get; set; } = DefaultWidth;

        // Stand-in only: the setter, for the host and tests.
        public static int height { get; set; } = DefaultHeight;

        internal static void ResetStandIn()
        {
            width = DefaultWidth;
            height = DefaultHeight;
        }
    }
}
