// Stand-in for the Unity engine: 2D bodies, colliders and joints. Plain physics: a body moves by its velocity and gravity each fixed
// step and stops against non-trigger colliders, axis-aligned; colliders are boxes in world space (circles as their bounding box for
// contacts); rotation, joints and friction keep their values and do nothing. Written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
        internal readonly List<Collider2D> m_Colliders = new List<Collider2D>();
        internal readonly List<ContactPoint2D> m_Contacts = new List<ContactPoint2D>();
        internal Vector2 m_Force;
        internal Vector2? m_MoveTarget;
        internal float m_StillFor;
        RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        RigidbodyConstraints2D m_Constraints;

        public RigidbodyType2D bodyType { get => m_BodyType; set { if (m_BodyType == value) return; m_BodyType = value; Physics2DWorld.Reclassify(this); } }
        public bool simulated { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public Vector2 linearVelocity { get; set; }
        public float angularVelocity { get; set; }
        public float linearDamping { get; set; }
        public float angularDamping { get; set; } = 0.05f;
        /// <summary>
        /// Only a stored float: the step adds angularVelocity to it, but the transform's rotation
        /// is never read or written. In Unity, rotation follows and drives the transform.
        /// </summary>
        public float rotation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        /// <summary>
        /// Only stored: the transform takes each step's position directly, unlike Unity, which
        /// smooths it between fixed steps when interpolation is set.
        /// </summary>
        public RigidbodyInterpolation2D interpolation { get; set; }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }
        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public Vector2 position
        {
            get => transform.position;
            set { Vector3 p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); }
        }
        /// <summary>
        /// Always the transform position, unlike Unity, which derives the centre of mass from the
        /// attached colliders' shapes and offsets.
        /// </summary>
        public Vector2 worldCenterOfMass => position;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) linearVelocity += force / Mathf.Max(mass, 1e-4f); else m_Force += force;
            m_StillFor = 0f;
        }
        public void MovePosition(Vector2 target) { m_MoveTarget = target; m_StillFor = 0f; }
        /// <summary>
        /// Gives linearVelocity for any point, unlike Unity, which adds the part that
        /// angularVelocity gives a point away from the centre of mass.
        /// </summary>
        public Vector2 GetPointVelocity(Vector2 point) => linearVelocity;
        public bool IsSleeping() => m_BodyType != RigidbodyType2D.Static && m_StillFor >= 0.5f;
        /// <summary>The contacts of this body's colliders found by the last fixed step.</summary>
        public int GetContacts(ContactPoint2D[] contacts) { int n = Math.Min(contacts.Length, m_Contacts.Count); m_Contacts.CopyTo(0, contacts, 0, n); return n; }

        internal override void HostAttached() => Physics2DWorld.Register(this);
        internal override void HostDestroyed() => Physics2DWorld.Unregister(this);
    }

    public partial class Collider2D : Behaviour
    {
        public enum CompositeOperation { None, Merge, Intersect, Difference, Flip }
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal Rigidbody2D m_Body;          // the body found when classified
        internal bool m_Mover;                // attached to a body that is not Static: bounds are read fresh
        internal float m_X0, m_Y0, m_X1, m_Y1; // bounds when last placed in the static grid
        internal int m_Gx0, m_Gy0, m_Gx1 = -1, m_Gy1 = -1; // grid cells it sits in
        internal bool m_InGrid, m_Big;
        internal int m_Stamp;
        bool m_IsTrigger;
        Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set { m_Offset = value; Physics2DWorld.Touch(this); } }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public CompositeOperation compositeOperation { get; set; }
        public Rigidbody2D attachedRigidbody
        {
            get { if (m_Body == null || !transform.IsChildOf(m_Body.transform)) m_Body = GetComponentInParent<Rigidbody2D>(true); return m_Body; }
        }
        public Bounds bounds { get { Box(out float x0, out float y0, out float x1, out float y1); return new Bounds(new Vector3((x0 + x1) * .5f, (y0 + y1) * .5f, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0f)); } }

        /// <summary>The world-space box of this collider; false when it has no shape of its own.</summary>
        internal virtual bool Box(out float x0, out float y0, out float x1, out float y1) { Vector3 p = transform.position; x0 = x1 = p.x; y0 = y1 = p.y; return false; }
        internal virtual bool HasShape => false;
        /// <summary>Exact overlap with a query circle (radius 0: a point); the box by default.</summary>
        internal virtual bool OverlapsCircle(float cx, float cy, float r)
        {
            if (!Box(out float x0, out float y0, out float x1, out float y1)) return false;
            float dx = cx - Mathf.Clamp(cx, x0, x1), dy = cy - Mathf.Clamp(cy, y0, y1);
            return r <= 0f ? cx > x0 && cx < x1 && cy > y0 && cy < y1 : dx * dx + dy * dy < r * r;
        }
        protected Vector2 WorldCenter(out Vector3 scale)
        {
            Transform t = transform; Vector3 p = t.position; scale = t.lossyScale;
            return new Vector2(p.x + m_Offset.x * scale.x, p.y + m_Offset.y * scale.y);
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            if (!Box(out float x0, out float y0, out float x1, out float y1)) return position;
            return new Vector2(Mathf.Clamp(position.x, x0, x1), Mathf.Clamp(position.y, y0, y1));
        }
        public bool OverlapPoint(Vector2 point) => OverlapsCircle(point.x, point.y, 0f);
        /// <summary>The colliders (other than this one) whose bounds overlap this collider's.</summary>
        public int Overlap(ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            if (!Box(out float x0, out float y0, out float x1, out float y1)) return 0;
            foreach (Collider2D c in Physics2DWorld.OverlapBox(new Vector2((x0 + x1) * .5f, (y0 + y1) * .5f), new Vector2(x1 - x0, y1 - y0), contactFilter))
                if (c != this) results.Add(c);
            return results.Count;
        }

        internal override void HostAttached() => Physics2DWorld.Register(this);
        internal override void HostDestroyed() => Physics2DWorld.Unregister(this);
    }

    public partial class BoxCollider2D : Collider2D
    {
        internal override bool HasShape => true;
        Vector2 m_Size = Vector2.one;
        float m_EdgeRadius;
        public Vector2 size { get => m_Size; set { m_Size = value; Physics2DWorld.Touch(this); } }
        public float edgeRadius { get => m_EdgeRadius; set { m_EdgeRadius = value; Physics2DWorld.Touch(this); } }
        /// <summary>
        /// The transform's rotation is not applied, so a rotated box keeps an axis-aligned box of
        /// its scaled size, unlike Unity, which rotates the shape.
        /// </summary>
        internal override bool Box(out float x0, out float y0, out float x1, out float y1)
        {
            Vector2 c = WorldCenter(out Vector3 s);
            float hx = Math.Abs(m_Size.x * s.x) * .5f + m_EdgeRadius, hy = Math.Abs(m_Size.y * s.y) * .5f + m_EdgeRadius;
            x0 = c.x - hx; x1 = c.x + hx; y0 = c.y - hy; y1 = c.y + hy;
            return true;
        }
    }

    public partial class CircleCollider2D : Collider2D
    {
        internal override bool HasShape => true;
        float m_Radius = 0.5f;
        public float radius { get => m_Radius; set { m_Radius = value; Physics2DWorld.Touch(this); } }
        float WorldRadius(Vector3 s) => m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        /// <summary>
        /// The circle's bounding square stands in for it in casts, sweeps and contacts, unlike
        /// Unity, which collides with the true circle. Only OverlapsCircle uses the round shape.
        /// </summary>
        internal override bool Box(out float x0, out float y0, out float x1, out float y1)
        {
            Vector2 c = WorldCenter(out Vector3 s); float r = WorldRadius(s);
            x0 = c.x - r; x1 = c.x + r; y0 = c.y - r; y1 = c.y + r;
            return true;
        }
        internal override bool OverlapsCircle(float cx, float cy, float r)
        {
            Vector2 c = WorldCenter(out Vector3 s); float sum = WorldRadius(s) + Math.Max(r, 0f);
            return (cx - c.x) * (cx - c.x) + (cy - c.y) * (cy - c.y) < sum * sum;
        }
    }

    /// <summary>Merges the box colliders below it that use CompositeOperation.Merge. Those keep answering contacts and queries
    /// themselves; the composite has no shape of its own and its bounds are theirs together.</summary>
    public partial class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines, Polygons }
        public enum GenerationType { Synchronous, Manual }
        public GeometryType geometryType { get; set; }
        public GenerationType generationType { get; set; }
        public float vertexDistance { get; set; } = 0.0005f;
        public float offsetDistance { get; set; } = 0.000025f;
        public void GenerateGeometry() => Physics2DWorld.Refresh(true);
        internal override bool Box(out float x0, out float y0, out float x1, out float y1)
        {
            base.Box(out x0, out y0, out x1, out y1);
            bool any = false;
            foreach (Collider2D c in GetComponentsInChildren<Collider2D>())
            {
                if (c == this || c.compositeOperation != CompositeOperation.Merge || !c.enabled || !c.Box(out float a0, out float b0, out float a1, out float b1)) continue;
                if (!any) { x0 = a0; y0 = b0; x1 = a1; y1 = b1; any = true; continue; }
                x0 = Math.Min(x0, a0); y0 = Math.Min(y0, b0); x1 = Math.Max(x1, a1); y1 = Math.Max(y1, b1);
            }
            return false;
        }
    }

    public partial class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public bool enableCollision { get; set; }
    }
    public partial class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;
    }
    /// <summary>Keeps its settings; the plain physics does not hold bodies together.</summary>
    public partial class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1f;
        public bool autoConfigureDistance { get; set; } = true;
        public bool maxDistanceOnly { get; set; }
    }
}
