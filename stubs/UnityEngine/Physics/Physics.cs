// Stand-in for Unity's 3D physics queries and triggers (Unity can't run here): sphere, box and capsule colliders with layers, Raycast, RaycastAll and OverlapSphere, and trigger enter/stay/exit each fixed step when one side has a Rigidbody and the layer collision matrix lets the two layers touch. Boxes are tested by their world-aligned bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    public class Collider : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        [SerializeField] internal bool m_IsTrigger;
        [SerializeField] internal Vector3 m_Center;

        // Triggers are simulated from the first collider on, whether or not anything queries physics.
        public Collider() { Physics.HookTriggers(); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public float contactOffset { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }

        internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }

        public virtual Bounds bounds { get { return new Bounds(WorldCenter, Vector3.zero); } }

        // A sphere around the shape, for shapes that are not boxes.
        internal virtual float WorldRadius { get { return 0f; } }
        internal virtual bool IsBox { get { return false; } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Physics.RaycastCollider(this, ray, maxDistance, out hitInfo);
        }

        public Vector3 ClosestPoint(Vector3 position) { return IsBox ? bounds.ClosestPoint(position) : WorldCenter + Vector3.ClampMagnitude(position - WorldCenter, WorldRadius); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] internal float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override float WorldRadius { get { return m_Radius * MaxAbs(transform.lossyScale); } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] internal float m_Radius = 0.5f;
        [SerializeField] internal float m_Height = 2f;
        [SerializeField] internal int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }
        /// <summary>
        /// Unlike Unity's capsule, which is a cylinder with round ends along direction, this stub
        /// treats the capsule as a sphere of radius max(radius, height / 2) scaled by the largest
        /// axis of lossyScale, so direction is ignored. With the default radius 0.5 and height 2,
        /// that sphere has radius 1, twice the real capsule's 0.5 at its middle.
        /// </summary>
        internal override float WorldRadius { get { return Mathf.Max(m_Radius, m_Height * 0.5f) * MaxAbs(transform.lossyScale); } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] internal Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override bool IsBox { get { return true; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 e = m_Size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(m_Center - e), Vector3.zero);
                for (int i = 1; i < 8; ++i)
                    b.Encapsulate(transform.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    /// <summary>
    /// Unity's MeshCollider takes its shape from sharedMesh, but this stub ignores sharedMesh and
    /// convex and tests it as a box of size, one unit by default.
    /// </summary>
    public class MeshCollider : BoxCollider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public class PhysicMaterial : Object { }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Here isKinematic starts true and useGravity false, while a Rigidbody added in Unity
        /// starts non-kinematic with gravity on.
        /// </summary>
        [SerializeField] private bool m_IsKinematic = true;
        [SerializeField] private bool m_UseGravity;
        [SerializeField] private float m_Mass = 1f;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// This moves the Transform at once, while Unity moves a kinematic body to the target
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// Force and Acceleration both add force times fixedDeltaTime here, so Force ignores mass,
        /// while Unity divides a Force by the mass. For example, force (10,0,0) with mass 2 and a
        /// step of 0.02 adds 0.2 here but 0.1 in Unity. The velocity also changes on a kinematic
        /// body, where Unity's AddForce has no effect.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force / Mathf.Max(0.0001f, mode == ForceMode.Impulse ? m_Mass : 1f) : force * Time.fixedDeltaTime; }
        public void Sleep() { velocity = Vector3.zero; }
        /// <summary>
        /// The body is empty, while Unity wakes a sleeping body here.
        /// </summary>
        public void WakeUp() { }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        // The project's layer collision matrix (its physics settings): per layer, the layers its colliders never touch.
        // Cloaked enemies stay out of the towers' reach (Ignore Raycast) and of the projectiles (Default); TransparentFX,
        // the layer of mines, gas and the towers' support weapons, touches enemies only, cloaked or not.
        private static readonly int[] g_IgnoredLayers = new int[32];

        static Physics()
        {
            IgnoreLayers(LayerMask.NameToLayer("EnemyUnitCloaked"), LayerMask.GetMask("Default", "Ignore Raycast"));
            IgnoreLayers(LayerMask.NameToLayer("TransparentFX"), ~LayerMask.GetMask("EnemyUnit", "EnemyUnitCloaked"));
        }

        private static void IgnoreLayers(int in_Layer, int in_Mask)
        {
            for (int other = 0; other < 32; ++other)
            {
                if ((in_Mask & (1 << other)) != 0)
                {
                    g_IgnoredLayers[in_Layer] |= 1 << other;
                    g_IgnoredLayers[other] |= 1 << in_Layer;
                }
            }
        }

        private static readonly HashSet<(Collider, Collider)> g_Touching = new HashSet<(Collider, Collider)>();
        private static bool g_Hooked;

        internal static IEnumerable<Collider> ActiveColliders(int in_LayerMask)
        {
            HookTriggers();
            foreach (GameObject go in Engine.ActiveGameObjects())
            {
                if ((in_LayerMask & (1 << go.m_Layer)) == 0)
                    continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.m_Enabled && !col.m_Destroyed)
                        yield return col;
                }
            }
        }

        internal static void HookTriggers()
        {
            if (g_Hooked)
                return;
            g_Hooked = true;
            Engine.OnFixedStep += SimulateTriggers;
        }

        internal static void Reset() { g_Touching.Clear(); g_Deactivated.Clear(); }

        // Objects deactivated since the last step: their colliders left the physics scene, so their contacts are gone
        // and they trigger anew once active again (even when that happens within the same frame).
        private static readonly HashSet<GameObject> g_Deactivated = new HashSet<GameObject>();

        internal static void ForgetContacts(GameObject in_GameObject) { g_Deactivated.Add(in_GameObject); }

        internal static bool Overlaps(Collider a, Collider b)
        {
            if (a.IsBox && b.IsBox)
                return a.bounds.Intersects(b.bounds);
            if (a.IsBox || b.IsBox)
            {
                Collider box = a.IsBox ? a : b, sphere = a.IsBox ? b : a;
                Vector3 c = sphere.WorldCenter;
                return (box.bounds.ClosestPoint(c) - c).sqrMagnitude <= sphere.WorldRadius * sphere.WorldRadius;
            }
            float r = a.WorldRadius + b.WorldRadius;
            return (a.WorldCenter - b.WorldCenter).sqrMagnitude <= r * r;
        }

        private static bool OverlapsSphere(Collider c, Vector3 in_Center, float in_Radius)
        {
            if (c.IsBox)
                return (c.bounds.ClosestPoint(in_Center) - in_Center).sqrMagnitude <= in_Radius * in_Radius;
            float r = c.WorldRadius + in_Radius;
            return (c.WorldCenter - in_Center).sqrMagnitude <= r * r;
        }

        // Each fixed step: trigger messages between overlapping colliders when one is a trigger, one side has a Rigidbody and their layers touch.
        private static void SimulateTriggers()
        {
            if (g_Deactivated.Count > 0)
            {
                g_Touching.RemoveWhere(p => g_Deactivated.Any(go => p.Item1.transform.IsChildOf(go.transform) || p.Item2.transform.IsChildOf(go.transform)));
                g_Deactivated.Clear();
            }
            Collider[] all = ActiveColliders(AllLayers).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < all.Length; ++i)
            {
                for (int j = i + 1; j < all.Length; ++j)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.m_IsTrigger && !b.m_IsTrigger)
                        continue;
                    if (bodies[i] == null && bodies[j] == null)
                        continue;
                    if (bodies[i] != null && bodies[i] == bodies[j])
                        continue;
                    if ((g_IgnoredLayers[a.m_GameObject.m_Layer] & (1 << b.m_GameObject.m_Layer)) != 0)
                        continue;
                    if (Overlaps(a, b))
                        now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            }
            foreach ((Collider, Collider) pair in now)
                SendTrigger(pair, g_Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach ((Collider, Collider) pair in g_Touching.ToArray())
            {
                if (!now.Contains(pair) && !Object.IsNull(pair.Item1) && !Object.IsNull(pair.Item2) && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy && pair.Item1.m_Enabled && pair.Item2.m_Enabled)
                    SendTrigger(pair, "OnTriggerExit");
            }
            g_Touching.Clear();
            g_Touching.UnionWith(now);
        }

        private static void SendTrigger((Collider, Collider) in_Pair, string in_Message)
        {
            Deliver(in_Pair.Item1, in_Pair.Item2, in_Message);
            Deliver(in_Pair.Item2, in_Pair.Item1, in_Message);
        }

        // The message goes to the collider's GameObject and, if elsewhere, to its Rigidbody's.
        private static void Deliver(Collider in_Self, Collider in_Other, string in_Message)
        {
            if (Object.IsNull(in_Self) || Object.IsNull(in_Other))
                return;
            List<GameObject> targets = new List<GameObject> { in_Self.gameObject };
            Rigidbody body = in_Self.attachedRigidbody;
            if (body != null && body.gameObject != in_Self.gameObject)
                targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_IsLive && !Object.IsNull(in_Other))
                        Messages.Send(mb, in_Message, in_Other);
                }
            }
        }

        internal static bool RaycastCollider(Collider c, Ray in_Ray, float in_MaxDistance, out RaycastHit out_Hit)
        {
            out_Hit = default(RaycastHit);
            float distance;
            Vector3 normal;
            if (c.IsBox)
            {
                if (!c.bounds.IntersectRay(in_Ray, out distance))
                    return false;
                Vector3 p = in_Ray.GetPoint(distance);
                Vector3 d = p - c.bounds.center;
                Vector3 e = c.bounds.extents;
                Vector3 n = new Vector3(e.x > 0f ? d.x / e.x : 0f, e.y > 0f ? d.y / e.y : 0f, e.z > 0f ? d.z / e.z : 0f);
                normal = Mathf.Abs(n.x) >= Mathf.Abs(n.y) && Mathf.Abs(n.x) >= Mathf.Abs(n.z) ? new Vector3(Mathf.Sign(n.x), 0f, 0f)
                    : Mathf.Abs(n.y) >= Mathf.Abs(n.z) ? new Vector3(0f, Mathf.Sign(n.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(n.z));
            }
            else
            {
                Vector3 oc = in_Ray.origin - c.WorldCenter;
                float r = c.WorldRadius;
                float b = Vector3.Dot(oc, in_Ray.direction);
                float disc = b * b - (oc.sqrMagnitude - r * r);
                if (disc < 0f)
                    return false;
                float s = Mathf.Sqrt(disc);
                distance = -b - s;
                // When the ray starts inside a sphere or capsule, the near root is negative, so
                // the far root makes the shape hit from within. Unity's Raycast does not report
                // colliders that contain the ray's origin.
                if (distance < 0f)
                    distance = -b + s;
                if (distance < 0f)
                    return false;
                normal = (in_Ray.GetPoint(distance) - c.WorldCenter).normalized;
            }
            if (distance > in_MaxDistance)
                return false;
            out_Hit = new RaycastHit { m_Collider = c, distance = distance, point = in_Ray.GetPoint(distance), normal = normal };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in ActiveColliders(layerMask).ToArray())
            {
                RaycastHit hit;
                if ((triggers || !c.m_IsTrigger) && RaycastCollider(c, ray, maxDistance, out hit))
                    hits.Add(hit);
            }
            // Hits are sorted nearest first, while Unity returns RaycastAll's hits in no set
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray) { RaycastHit hit; return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            return ActiveColliders(layerMask).Where(c => (triggers || !c.m_IsTrigger) && OverlapsSphere(c, position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) { return OverlapSphere(position, radius, layerMask).Length > 0; }
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    // The game has no 2D colliders: a 2D cast meets nothing.
    public static class Physics2D
    {
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return default(RaycastHit2D); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return default(RaycastHit2D); }
    }
}
