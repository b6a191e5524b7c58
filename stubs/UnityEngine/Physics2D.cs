// Part of the stand-in for the Unity engine: 2D bodies, colliders, OverlapCircle and layers. Contacts come from the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>A 2D body: each fixed step a simulated body moves its transform by its velocity; a dynamic one also gains gravity.</summary>
    public sealed class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        float m_AngularVelocity;
        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        bool m_Simulated = true;
        float m_GravityScale = 1;
        float m_Mass = 1;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic
        {
            get => m_BodyType == RigidbodyType2D.Kinematic;
            set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public float mass { get => m_Mass; set => m_Mass = value; }

        /// <summary>Impulse: velocity += force / mass; Force: over one fixed step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            m_Velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Engine.FixedStep) / m_Mass);
        }

        /// <summary>Plain: the torque is added to angularVelocity (degrees per second) as it is.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { m_AngularVelocity += torque; }

        internal void Step(float dt)
        {
            // Gravity here is a fixed -9.81 times gravityScale, and the transform moves straight
            // along the velocity with no collision response. In Unity, Physics2D.gravity comes
            // from the project settings and bodies are pushed apart on contact.
            if (m_BodyType == RigidbodyType2D.Dynamic) m_Velocity.y += -9.81f * m_GravityScale * dt;
            Transform t = transform;
            t.position += (Vector3)(m_Velocity * dt);
            Vector3 e = t.eulerAngles;
            t.eulerAngles = new Vector3(e.x, e.y, e.z + m_AngularVelocity * dt);
        }
    }

    /// <summary>Base of the 2D colliders: a box of size (1, 1) unless a BoxCollider2D says otherwise.</summary>
    public class Collider2D : Behaviour
    {
        bool m_IsTrigger;
        Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>
        /// Every collider here is tested as an axis-aligned box. Rotation is ignored, and
        /// PolygonCollider2D uses this 1x1 default. Unity tests each collider's real shape.
        /// </summary>
        internal virtual Vector2 Size => Vector2.one;

        /// <summary>Whether the collider's box comes within radius of point.</summary>
        internal bool Near(Vector2 point, float radius)
        {
            Transform t = transform;
            Vector2 c = (Vector2)t.position + m_Offset;
            Vector2 s = Size;
            float hx = s.x / 2 * Math.Abs(t.localScale.x), hy = s.y / 2 * Math.Abs(t.localScale.y);
            float dx = Math.Max(Math.Abs(point.x - c.x) - hx, 0), dy = Math.Max(Math.Abs(point.y - c.y) - hy, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 Size => m_Size;
    }

    /// <summary>Treated as a 1x1 box.</summary>
    public sealed class PolygonCollider2D : Collider2D { }

    /// <summary>What OnCollision*2D receives: the other object.</summary>
    public class Collision2D
    {
        readonly GameObject m_GameObject;
        readonly Collider2D m_Collider;

        internal Collision2D(GameObject other, Collider2D collider)
        {
            m_GameObject = other;
            m_Collider = collider;
        }

        public GameObject gameObject => m_GameObject;
        public Collider2D collider => m_Collider;
        public Transform transform => m_GameObject.transform;
        public Rigidbody2D rigidbody => m_GameObject.GetComponent<Rigidbody2D>();
    }

    /// <summary>2D physics queries; bodies are stepped by the engine.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        /// <summary>
        /// In this stub this value is fixed and has no setter, unlike Unity, where
        /// Physics2D.gravity can be assigned.
        /// </summary>
        public static Vector2 gravity => new Vector2(0, -9.81f);

        /// <summary>The first enabled collider of an active scene object whose box comes within radius of point.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider2D col && col.enabled && col.Near(point, radius)) return col;
                }
            }
            return null;
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D rb && rb.simulated && rb.bodyType != RigidbodyType2D.Static) rb.Step(dt);
                }
            }
        }
    }

    /// <summary>A set of layers; NameToLayer reads ProjectSettings/TagManager.asset.</summary>
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        static List<string> names;

        /// <summary>The layer's index, -1 when unknown.</summary>
        public static int NameToLayer(string layerName)
        {
            int i = Names().IndexOf(layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < Names().Count ? Names()[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = NameToLayer(n);
                if (i >= 0) mask |= 1 << i;
            }
            return mask;
        }

        static List<string> Names()
        {
            if (names != null) return names;
            names = new List<string>();
            string file = FindTagManager(Directory.GetCurrentDirectory()) ?? FindTagManager(AppContext.BaseDirectory);
            // If no TagManager.asset is found above the working or base directory, no layer names
            // exist, so even "Default" gives -1 here. In Unity, the built-in layers always have
            // names.
            if (file == null) return names;
            bool inLayers = false;
            foreach (string line in File.ReadAllLines(file))
            {
                if (inLayers)
                {
                    string l = line.TrimStart();
                    if (!l.StartsWith("-")) break;
                    names.Add(l.Substring(1).Trim());
                }
                else if (line.Trim() == "layers:")
                {
                    inLayers = true;
                }
            }
            return names;
        }

        static string FindTagManager(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string f = Path.Combine(d.FullName, "ProjectSettings", "TagManager.asset");
                if (File.Exists(f)) return f;
            }
            return null;
        }
    }
}
