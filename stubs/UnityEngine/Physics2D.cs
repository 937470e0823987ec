// Stand-in for the Unity engine: the 2D physics queries and value types (Physics2D, RaycastHit2D, ContactFilter2D, ContactPoint2D,
// Collision2D, PhysicsMaterial2D and the body enums). Plain physics, written from the project's callers: casts and overlaps answer
// from axis-aligned collider bounds; the bodies and the fixed step live in Physics2DBodies.cs and Physics2DHost.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public partial struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        public Collider2D collider => m_Collider;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public partial struct ContactPoint2D
    {
        internal Collider2D m_Collider, m_OtherCollider;
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider => m_Collider;
        public Collider2D otherCollider => m_OtherCollider;
        public Rigidbody2D rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    /// <summary>What a contact or query keeps: triggers only when useTriggers, layers only in layerMask when useLayerMask.</summary>
    public partial struct ContactFilter2D
    {
        public bool useTriggers, useLayerMask;
        public int layerMask;
        public static ContactFilter2D noFilter => new ContactFilter2D { useTriggers = true };
        public void SetLayerMask(int mask) { layerMask = mask; useLayerMask = true; }
        internal bool Accepts(Collider2D c) => (useTriggers || !c.isTrigger) && (!useLayerMask || (layerMask & (1 << c.gameObject.layer)) != 0);
    }

    /// <summary>One contact pair as seen from otherCollider (this side) against collider (the other side).</summary>
    public partial class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = Array.Empty<ContactPoint2D>();
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector2 relativeVelocity { get; internal set; }
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int index) => m_Contacts[index];
    }

    public sealed partial class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }

    public static partial class Physics2D
    {
        public const int AllLayers = ~0;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        // Queries hit triggers unless a filter leaves them out.
        static ContactFilter2D Mask(int layerMask) => new ContactFilter2D { useTriggers = true, useLayerMask = layerMask != AllLayers, layerMask = layerMask };
        static ContactFilter2D Query(ContactFilter2D filter) => filter;

        // ---- rays and box casts ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        { var hits = Physics2DWorld.Cast(origin, Vector2.zero, direction, distance, Mask(layerMask)); return hits.Count > 0 ? hits[0] : default; }
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
            => Copy(Physics2DWorld.Cast(origin, Vector2.zero, direction, distance, Query(contactFilter)), results);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
            => Physics2DWorld.Cast(origin, Vector2.zero, direction, distance, Mask(layerMask)).ToArray();

        /// <summary>
        /// angle is ignored: the cast box stays axis-aligned, unlike Unity, which rotates the box
        /// by angle degrees. The same holds for every BoxCast and OverlapBox overload here.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
        { var hits = Physics2DWorld.Cast(origin, size, direction, distance, Mask(layerMask)); return hits.Count > 0 ? hits[0] : default; }
        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
            => Copy(Physics2DWorld.Cast(origin, size, direction, distance, Query(contactFilter)), results);
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = AllLayers)
            => Physics2DWorld.Cast(origin, size, direction, distance, Mask(layerMask)).ToArray();

        // ---- overlaps ----
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers)
        { var found = Physics2DWorld.OverlapBox(point, size, Mask(layerMask)); return found.Count > 0 ? found[0] : null; }
        /// <summary>
        /// angle is ignored here as in all the OverlapBox overloads: the query box stays
        /// axis-aligned, where Unity rotates it by angle degrees.
        /// </summary>
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results)
            => Copy(Physics2DWorld.OverlapBox(point, size, Query(contactFilter)), results);
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results)
            => Copy(Physics2DWorld.OverlapBox(point, size, Query(contactFilter)), results);
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers)
            => Physics2DWorld.OverlapBox(point, size, Mask(layerMask)).ToArray();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = AllLayers)
            => Physics2DWorld.OverlapCircle(point, radius, Mask(layerMask)).ToArray();
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, Collider2D[] results)
            => Copy(Physics2DWorld.OverlapCircle(point, 0f, Query(contactFilter)), results);

        // ---- ignoring ----
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) => Physics2DWorld.IgnorePair(collider1, collider2, ignore);
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => Physics2DWorld.Ignored(collider1, collider2);
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => Physics2DWorld.s_LayerIgnore[layer1 & 31, layer2 & 31];

        /// <summary>Takes the transforms' current positions into the query structures now.</summary>
        public static void SyncTransforms() => Physics2DWorld.Refresh(true);

        static int Copy<T>(List<T> found, T[] results) { int n = Math.Min(found.Count, results.Length); found.CopyTo(0, results, 0, n); return n; }
        static int Copy<T>(List<T> found, List<T> results) { results.Clear(); results.AddRange(found); return found.Count; }
    }
}
