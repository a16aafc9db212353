// Stand-in for UnityEngine.Camera (Unity can't run here): a pinhole camera at its Transform that projects world <-> viewport <-> screen with a plain perspective or orthographic matrix (or the one set on it); it renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;          // vertical, degrees
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;      // half the viewport height in world units
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);   // normalized viewport rect on the screen

        private bool m_HasCustomProjection;
        private Matrix4x4 m_CustomProjection;

        // Enabled cameras on active objects, in the order they became so.
        private static readonly List<Camera> g_Live = new List<Camera>();

        private void OnEnable()
        {
            if (!g_Live.Contains(this))
                g_Live.Add(this);
        }

        private void OnDisable()
        {
            g_Live.Remove(this);
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                g_Live.RemoveAll(c => c == null);
                foreach (Camera c in g_Live)
                {
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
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

        // Width over height of the camera's part of the screen.
        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        // A matrix set here is used until the camera's own one is back (Unity's ResetProjectionMatrix, not called by the game).
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_HasCustomProjection)
                    return m_CustomProjection;
                if (m_Orthographic)
                {
                    float h = m_OrthographicSize, w = m_OrthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, m_NearClipPlane, m_FarClipPlane);
                }
                return Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);
            }
            set
            {
                m_CustomProjection = value;
                m_HasCustomProjection = true;
            }
        }

        private Rect pixelRect
        {
            get
            {
                float w = Screen.width, h = Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        // World to camera space (OpenGL convention: the camera looks down -z), from position and rotation only.
        private Vector3 ToCameraSpace(Vector3 in_World)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (in_World - transform.position);
            return new Vector3(local.x, local.y, -local.z);
        }

        private Vector3 FromCameraSpace(Vector3 in_Camera)
        {
            return transform.position + transform.rotation * new Vector3(in_Camera.x, in_Camera.y, -in_Camera.z);
        }

        // Viewport (0,0) is bottom-left, (1,1) top-right; z is the distance in front of the camera along its forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToCameraSpace(position);
            Matrix4x4 p = projectionMatrix;
            Vector4 clip = p * new Vector4(v.x, v.y, v.z, 1f);
            float w = clip.w;
            if (Mathf.Abs(w) < 1e-7f)
                w = w < 0f ? -1e-7f : 1e-7f;
            return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        // The world point seen at that viewport position, position.z in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return FromCameraSpace(Unproject(position.x, position.y, -position.z));
        }

        // From the near plane through the viewport point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = FromCameraSpace(Unproject(position.x, position.y, -m_NearClipPlane));
            Vector3 far = FromCameraSpace(Unproject(position.x, position.y, -m_FarClipPlane));
            return new Ray(near, (far - near).normalized);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        // The camera-space point at depth in_Z (negative in front) that the projection maps to viewport (in_X, in_Y):
        // solves the two linear equations of the projective divide for x and y, so any projection matrix works.
        private Vector3 Unproject(float in_X, float in_Y, float in_Z)
        {
            Matrix4x4 p = projectionMatrix;
            float nx = in_X * 2f - 1f, ny = in_Y * 2f - 1f;
            double a11 = p.m00 - nx * p.m30, a12 = p.m01 - nx * p.m31;
            double a21 = p.m10 - ny * p.m30, a22 = p.m11 - ny * p.m31;
            double b1 = nx * (p.m32 * in_Z + p.m33) - (p.m02 * in_Z + p.m03);
            double b2 = ny * (p.m32 * in_Z + p.m33) - (p.m12 * in_Z + p.m13);
            double det = a11 * a22 - a12 * a21;
            if (System.Math.Abs(det) < 1e-12)
                return new Vector3(0f, 0f, in_Z);
            double x = (b1 * a22 - a12 * b2) / det;
            double y = (a11 * b2 - b1 * a21) / det;
            return new Vector3((float)x, (float)y, in_Z);
        }
    }
}
