// Stand-in for UnityEngine.Camera (Unity engine, not available here): a perspective or orthographic
// projection from the camera's transform onto the fixed-size screen; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        float m_FieldOfView = 60f;
        bool m_Orthographic;
        float m_OrthographicSize = 5f;
        float m_NearClipPlane = 0.3f;

        // The enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            // With no enabled camera tagged MainCamera, this stub falls back to the first enabled
            // camera it finds, unlike Unity, which then returns null.
            get
            {
                Object[] cameras = FindObjectsOfType(typeof(Camera));
                Camera first = null;
                for (int i = 0; i < cameras.Length; i++)
                {
                    Camera cam = cameras[i] as Camera;
                    if (cam == null || !cam.enabled)
                        continue;
                    if (cam.CompareTag("MainCamera"))
                        return cam;
                    if (first == null)
                        first = cam;
                }
                return first;
            }
        }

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

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        internal float nearClipPlane
        {
            get { return m_NearClipPlane; }
            set { m_NearClipPlane = value; }
        }

        internal float aspect
        {
            // Always the whole screen's width over its height and cannot be set, whereas Unity's
            // aspect follows the camera's viewport rect and can be overridden.
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // Half height and half width of the view at the given distance in front of the camera.
        void HalfExtents(float depth, out float halfWidth, out float halfHeight)
        {
            if (m_Orthographic)
                halfHeight = m_OrthographicSize;
            else
                halfHeight = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfWidth, halfHeight;
            HalfExtents(local.z, out halfWidth, out halfHeight);
            if (halfWidth == 0f || halfHeight == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfWidth, halfHeight;
            HalfExtents(position.z, out halfWidth, out halfHeight);
            Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 viewport = ScreenToViewportPoint(pos);
            viewport.z = m_NearClipPlane;
            Vector3 origin = ViewportToWorldPoint(viewport);
            if (m_Orthographic)
                return new Ray(origin, transform.rotation * Vector3.forward);
            return new Ray(origin, origin - transform.position);
        }
    }
}
