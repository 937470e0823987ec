// Stand-in for the Unity engine: the 2D physics world behind Physics2D. Plain physics: each fixed step a dynamic body takes gravity,
// forces and damping into its velocity and moves by it, axis by axis, stopping against non-trigger colliders (axis-aligned boxes);
// a kinematic body moves by its velocity through everything. Contacts come from the boxes that touch after the step and are sent as
// OnCollisionEnter2D/Stay2D/Exit2D and OnTriggerEnter2D/Stay2D/Exit2D. Colliders without a moving body sit in a grid for the queries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The player loop calls Simulate once per fixed step, after FixedUpdate.</summary>
    public static partial class Physics2DHost
    {
        public static void Simulate(float dt) => Physics2DWorld.Step(dt);
        /// <summary>Empties the world (PlayerLoopHost.Reset): bodies, colliders, contacts, ignored pairs and layers, gravity.</summary>
        public static void Reset() => Physics2DWorld.Reset();
    }

    internal static class Physics2DWorld
    {
        const float Skin = 1e-3f, Touching = 0.01f, CellSize = 2f;
        internal static readonly bool[,] s_LayerIgnore = new bool[32, 32];
        static readonly HashSet<long> s_IgnoredPairs = new HashSet<long>();
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> s_Statics = new List<Collider2D>(), s_Movers = new List<Collider2D>(), s_Big = new List<Collider2D>();
        static readonly HashSet<Collider2D> s_Pending = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        static readonly HashSet<Collider2D> s_Listed = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<long, List<Collider2D>> s_Grid = new Dictionary<long, List<Collider2D>>();
        static readonly List<Collider2D> s_SweepBuffer = new List<Collider2D>(), s_ContactBuffer = new List<Collider2D>();
        static readonly List<(Collider2D own, Collider2D other, Vector2 normal, Vector2 velocity)> s_Blocks = new List<(Collider2D, Collider2D, Vector2, Vector2)>();
        static Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>(), s_NextPairs = new Dictionary<long, Pair>();
        static int s_Stamp;

        sealed class Pair { public Collider2D a, b; public bool trigger; public Vector2 normal, point, velocity; }

        internal static void Reset()
        {
            Array.Clear(s_LayerIgnore); s_IgnoredPairs.Clear(); s_Bodies.Clear(); s_Statics.Clear(); s_Movers.Clear(); s_Big.Clear();
            s_Pending.Clear(); s_Listed.Clear(); s_Grid.Clear(); s_Pairs.Clear(); s_NextPairs.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
        }

        // ---- registry ----
        internal static void Register(Collider2D c) => s_Pending.Add(c);
        internal static void Touch(Collider2D c) { if (c.gameObject != null) s_Pending.Add(c); }
        internal static void Unregister(Collider2D c)
        {
            s_Pending.Remove(c); Ungrid(c); s_Movers.Remove(c);
            if (c.m_Body != null) c.m_Body.m_Colliders.Remove(c);
        }
        internal static void Register(Rigidbody2D b) { s_Bodies.Add(b); Reclassify(b); }
        internal static void Unregister(Rigidbody2D b) { s_Bodies.Remove(b); foreach (Collider2D c in b.m_Colliders) s_Pending.Add(c); b.m_Colliders.Clear(); }
        internal static void Reclassify(Rigidbody2D b)
        {
            if (b.gameObject == null) return;
            foreach (Collider2D c in b.gameObject.GetComponentsInChildren<Collider2D>(true)) s_Pending.Add(c);
        }

        static void Classify(Collider2D c)
        {
            if (c.m_Destroyed || c.gameObject == null) return;
            Ungrid(c);
            if (c.m_Mover) s_Movers.Remove(c);
            if (c.m_Body != null) c.m_Body.m_Colliders.Remove(c);
            c.m_Body = c.GetComponentInParent<Rigidbody2D>(true);
            c.m_Mover = c.m_Body != null && c.m_Body.bodyType != RigidbodyType2D.Static;
            if (c.m_Body != null) c.m_Body.m_Colliders.Add(c);
            if (!c.HasShape) return;
            if (c.m_Mover) s_Movers.Add(c);
            else { Grid(c); if (s_Listed.Add(c)) s_Statics.Add(c); }
        }

        /// <summary>Classifies new or changed colliders; with verify, also re-reads every static collider's bounds.</summary>
        internal static void Refresh(bool verify)
        {
            if (s_Pending.Count > 0) { Collider2D[] pending = s_Pending.ToArray(); s_Pending.Clear(); foreach (Collider2D c in pending) Classify(c); }
            if (!verify) return;
            for (int i = s_Statics.Count - 1; i >= 0; i--)
            {
                Collider2D c = s_Statics[i];
                if (c.m_Destroyed || c.m_Mover) { if (c.m_Destroyed) Ungrid(c); s_Listed.Remove(c); s_Statics[i] = s_Statics[s_Statics.Count - 1]; s_Statics.RemoveAt(s_Statics.Count - 1); continue; }
                c.Box(out float x0, out float y0, out float x1, out float y1);
                if (x0 != c.m_X0 || y0 != c.m_Y0 || x1 != c.m_X1 || y1 != c.m_Y1) { Ungrid(c); Grid(c); }
            }
        }

        static long Key(int x, int y) => ((long)x << 32) ^ (uint)y;
        static int Cell(float v) => (int)Math.Floor(v / CellSize);
        static void Grid(Collider2D c)
        {
            c.Box(out c.m_X0, out c.m_Y0, out c.m_X1, out c.m_Y1);
            c.m_Gx0 = Cell(c.m_X0); c.m_Gy0 = Cell(c.m_Y0); c.m_Gx1 = Cell(c.m_X1); c.m_Gy1 = Cell(c.m_Y1);
            c.m_InGrid = true;
            c.m_Big = !float.IsFinite(c.m_X0 + c.m_Y0 + c.m_X1 + c.m_Y1) || (long)(c.m_Gx1 - c.m_Gx0 + 1) * (c.m_Gy1 - c.m_Gy0 + 1) > 256;
            if (c.m_Big) { s_Big.Add(c); return; }
            for (int x = c.m_Gx0; x <= c.m_Gx1; x++)
                for (int y = c.m_Gy0; y <= c.m_Gy1; y++)
                {
                    if (!s_Grid.TryGetValue(Key(x, y), out List<Collider2D> list)) s_Grid[Key(x, y)] = list = new List<Collider2D>(4);
                    list.Add(c);
                }
        }
        static void Ungrid(Collider2D c)
        {
            if (!c.m_InGrid) return;
            c.m_InGrid = false;
            if (c.m_Big) { s_Big.Remove(c); return; }
            for (int x = c.m_Gx0; x <= c.m_Gx1; x++)
                for (int y = c.m_Gy0; y <= c.m_Gy1; y++)
                    if (s_Grid.TryGetValue(Key(x, y), out List<Collider2D> list)) list.Remove(c);
        }

        static bool Live(Collider2D c) => !c.m_Destroyed && c.m_Enabled && c.gameObject.activeInHierarchy && (c.m_Body == null || c.m_Body.m_Destroyed || c.m_Body.simulated);

        /// <summary>The live colliders whose bounds may meet the region (statics from the grid, then every moving one).</summary>
        static void Gather(float x0, float y0, float x1, float y1, List<Collider2D> into)
        {
            Refresh(false);
            into.Clear(); s_Stamp++;
            if (float.IsNaN(x0 + y0 + x1 + y1)) return;
            long cells = (long)(Cell(Math.Min(x1, 1e6f)) - Cell(Math.Max(x0, -1e6f)) + 1) * (Cell(Math.Min(y1, 1e6f)) - Cell(Math.Max(y0, -1e6f)) + 1);
            if (cells > 4096) { foreach (Collider2D c in s_Statics) Take(c, into); }
            else
            {
                for (int x = Cell(x0); x <= Cell(x1); x++)
                    for (int y = Cell(y0); y <= Cell(y1); y++)
                        if (s_Grid.TryGetValue(Key(x, y), out List<Collider2D> list)) foreach (Collider2D c in list) Take(c, into);
                foreach (Collider2D c in s_Big) Take(c, into);
            }
            foreach (Collider2D c in s_Movers) Take(c, into);
        }
        static void Take(Collider2D c, List<Collider2D> into) { if (c.m_Stamp == s_Stamp) return; c.m_Stamp = s_Stamp; if (Live(c)) into.Add(c); }

        // ---- ignoring ----
        static long PairKey(Collider2D a, Collider2D b) => a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
        internal static void IgnorePair(Collider2D a, Collider2D b, bool ignore) { if (a == null || b == null) return; if (ignore) s_IgnoredPairs.Add(PairKey(a, b)); else s_IgnoredPairs.Remove(PairKey(a, b)); }
        internal static bool Ignored(Collider2D a, Collider2D b) => a != null && b != null && s_IgnoredPairs.Contains(PairKey(a, b));
        static bool Apart(Collider2D a, Collider2D b) => Ignored(a, b) || s_LayerIgnore[a.gameObject.layer & 31, b.gameObject.layer & 31];

        // ---- queries ----
        internal static List<RaycastHit2D> Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, ContactFilter2D filter)
        {
            var hits = new List<RaycastHit2D>();
            float hx = Math.Abs(size.x) * .5f, hy = Math.Abs(size.y) * .5f;
            Vector2 dir = direction.sqrMagnitude > 1e-12f ? direction.normalized : Vector2.zero;
            if (dir == Vector2.zero || float.IsNaN(distance) || distance < 0f) distance = 0f;
            // A cast reaches at most 1e5 units, so a collider beyond that is missed even with an
            // infinite distance, which Unity's cast would reach.
            float reach = Math.Min(distance, 1e5f);
            var candidates = new List<Collider2D>();
            Gather(Math.Min(origin.x, origin.x + dir.x * reach) - hx, Math.Min(origin.y, origin.y + dir.y * reach) - hy,
                   Math.Max(origin.x, origin.x + dir.x * reach) + hx, Math.Max(origin.y, origin.y + dir.y * reach) + hy, candidates);
            foreach (Collider2D c in candidates)
            {
                if (!filter.Accepts(c) || !c.Box(out float x0, out float y0, out float x1, out float y1)) continue;
                float ex0 = x0 - hx, ey0 = y0 - hy, ex1 = x1 + hx, ey1 = y1 + hy, t; Vector2 normal;
                if (origin.x > ex0 && origin.x < ex1 && origin.y > ey0 && origin.y < ey1)
                {
                    t = 0f; normal = -dir;
                }
                else
                {
                    float enter = float.NegativeInfinity, exit = float.PositiveInfinity; int axis = -1;
                    if (!Slab(origin.x, dir.x, ex0, ex1, 0, ref enter, ref exit, ref axis) || !Slab(origin.y, dir.y, ey0, ey1, 1, ref enter, ref exit, ref axis)) continue;
                    if (!(enter < exit) || enter < 0f || enter > reach) continue;
                    t = enter; normal = axis == 0 ? new Vector2(-Math.Sign(dir.x), 0f) : new Vector2(0f, -Math.Sign(dir.y));
                }
                Vector2 centroid = origin + dir * t, point;
                if (t == 0f) point = new Vector2(Mathf.Clamp(centroid.x, x0, x1), Mathf.Clamp(centroid.y, y0, y1));
                else if (normal.x != 0f) point = new Vector2(normal.x > 0f ? x1 : x0, Mid(centroid.y - hy, centroid.y + hy, y0, y1));
                else point = new Vector2(Mid(centroid.x - hx, centroid.x + hx, x0, x1), normal.y > 0f ? y1 : y0);
                hits.Add(new RaycastHit2D { m_Collider = c, point = point, normal = normal, distance = t, fraction = distance > 0f && !float.IsInfinity(distance) ? t / distance : 0f });
            }
            hits.Sort((a, b) => a.distance != b.distance ? a.distance.CompareTo(b.distance) : a.m_Collider.m_Id.CompareTo(b.m_Collider.m_Id));
            return hits;
        }
        static float Mid(float a0, float a1, float b0, float b1) => (Math.Max(a0, b0) + Math.Min(a1, b1)) * .5f;
        static bool Slab(float o, float d, float lo, float hi, int axis, ref float enter, ref float exit, ref int enterAxis)
        {
            if (Math.Abs(d) < 1e-12f) return o > lo && o < hi;
            float t0 = (lo - o) / d, t1 = (hi - o) / d;
            if (t0 > t1) (t0, t1) = (t1, t0);
            if (t0 > enter) { enter = t0; enterAxis = axis; }
            if (t1 < exit) exit = t1;
            return true;
        }

        internal static List<Collider2D> OverlapBox(Vector2 point, Vector2 size, ContactFilter2D filter)
        {
            float hx = Math.Abs(size.x) * .5f, hy = Math.Abs(size.y) * .5f, qx0 = point.x - hx, qy0 = point.y - hy, qx1 = point.x + hx, qy1 = point.y + hy;
            var found = new List<Collider2D>();
            Gather(qx0, qy0, qx1, qy1, found);
            found.RemoveAll(c => !filter.Accepts(c) || !c.Box(out float x0, out float y0, out float x1, out float y1) || !(x0 < qx1 && qx0 < x1 && y0 < qy1 && qy0 < y1));
            return found;
        }
        internal static List<Collider2D> OverlapCircle(Vector2 point, float radius, ContactFilter2D filter)
        {
            float r = Math.Max(radius, 0f);
            var found = new List<Collider2D>();
            Gather(point.x - r, point.y - r, point.x + r, point.y + r, found);
            found.RemoveAll(c => !filter.Accepts(c) || !c.OverlapsCircle(point.x, point.y, r));
            return found;
        }

        // ---- the fixed step ----
        internal static void Step(float dt)
        {
            Refresh(true);
            s_Blocks.Clear();
            foreach (Rigidbody2D b in s_Bodies.ToArray())
                if (!b.m_Destroyed && b.simulated && b.bodyType != RigidbodyType2D.Static && b.gameObject.activeInHierarchy) Move(b, dt);
            Contacts();
        }

        static void Move(Rigidbody2D b, float dt)
        {
            Vector2 start = b.position, v = b.linearVelocity;
            RigidbodyConstraints2D frozen = b.constraints;
            if (b.m_MoveTarget is Vector2 target) { b.m_MoveTarget = null; b.position = target; }
            else if (b.bodyType == RigidbodyType2D.Kinematic) b.position = start + Freeze(v, frozen) * dt;
            else
            {
                v += (Physics2D.gravity * b.gravityScale + b.m_Force / Math.Max(b.mass, 1e-4f)) * dt;
                if (b.linearDamping > 0f) v *= 1f / (1f + dt * b.linearDamping);
                v = Freeze(v, frozen);
                // An axis that is blocked loses all its velocity. Neither bounciness nor friction
                // from a PhysicsMaterial2D is applied, unlike Unity, which bounces and slides
                // bodies by their materials.
                if (Sweep(b, 0, v.x * dt, v)) v.x = 0f;
                if (Sweep(b, 1, v.y * dt, v)) v.y = 0f;
                b.linearVelocity = v;
                PushOut(b);
            }
            b.m_Force = Vector2.zero;
            // angularDamping is never applied, so the rotation keeps changing at a constant rate,
            // unlike Unity, which slows the spin by angularDamping.
            if ((frozen & RigidbodyConstraints2D.FreezeRotation) == 0) b.rotation += b.angularVelocity * dt;
            b.m_StillFor = (b.position - start).sqrMagnitude < 1e-8f && b.linearVelocity.sqrMagnitude < 1e-4f ? b.m_StillFor + dt : 0f;
        }
        static Vector2 Freeze(Vector2 v, RigidbodyConstraints2D c) => new Vector2((c & RigidbodyConstraints2D.FreezePositionX) != 0 ? 0f : v.x, (c & RigidbodyConstraints2D.FreezePositionY) != 0 ? 0f : v.y);

        /// <summary>Moves the body by d along one axis up to the first solid collider in the way; true when it was stopped.</summary>
        static bool Sweep(Rigidbody2D b, int axis, float d, Vector2 velocity)
        {
            if (Math.Abs(d) < 1e-9f) return false;
            float allowed = d; Collider2D hitOwn = null, hitOther = null;
            foreach (Collider2D c in b.m_Colliders.ToArray())
            {
                if (c.isTrigger || !Live(c) || !c.Box(out float ax0, out float ay0, out float ax1, out float ay1)) continue;
                float lo = axis == 0 ? ax0 : ay0, hi = axis == 0 ? ax1 : ay1, olo = axis == 0 ? ay0 : ax0, ohi = axis == 0 ? ay1 : ax1;
                if (axis == 0) Gather(d > 0 ? ax0 : ax0 + d, ay0, d > 0 ? ax1 + d : ax1, ay1, s_SweepBuffer);
                else Gather(ax0, d > 0 ? ay0 : ay0 + d, ax1, d > 0 ? ay1 + d : ay1, s_SweepBuffer);
                foreach (Collider2D o in s_SweepBuffer)
                {
                    if (o.isTrigger || (o.m_Body != null && o.m_Body == b) || Apart(c, o) || !o.Box(out float bx0, out float by0, out float bx1, out float by1)) continue;
                    float blo = axis == 0 ? bx0 : by0, bhi = axis == 0 ? bx1 : by1, bolo = axis == 0 ? by0 : bx0, bohi = axis == 0 ? by1 : bx1;
                    if (!(olo < bohi - Skin && bolo < ohi - Skin)) continue;
                    if (d > 0 && blo >= hi - Skin) { float gap = Math.Max(0f, blo - hi); if (gap < allowed) { allowed = gap; hitOwn = c; hitOther = o; } }
                    else if (d < 0 && bhi <= lo + Skin) { float gap = Math.Min(0f, bhi - lo); if (gap > allowed) { allowed = gap; hitOwn = c; hitOther = o; } }
                }
            }
            Vector2 p = b.position;
            b.position = axis == 0 ? new Vector2(p.x + allowed, p.y) : new Vector2(p.x, p.y + allowed);
            if (hitOther == null) return false;
            Vector2 normal = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d));
            Vector2 otherVelocity = hitOther.m_Body != null && hitOther.m_Mover ? hitOther.m_Body.linearVelocity : Vector2.zero;
            s_Blocks.Add((hitOwn, hitOther, normal, velocity - otherVelocity));
            return true;
        }

        /// <summary>A dynamic body left overlapping a solid collider (one moved into it) is pushed out along the shallower axis,
        /// when that is at most MaxPush deep, and loses its velocity towards it.</summary>
        static void PushOut(Rigidbody2D b)
        {
            const float MaxPush = 0.3f;
            foreach (Collider2D c in b.m_Colliders.ToArray())
            {
                if (c.isTrigger || !Live(c) || !c.Box(out float ax0, out float ay0, out float ax1, out float ay1)) continue;
                Gather(ax0, ay0, ax1, ay1, s_SweepBuffer);
                foreach (Collider2D o in s_SweepBuffer)
                {
                    if (o.isTrigger || (o.m_Body != null && o.m_Body == b) || Apart(c, o) || !o.Box(out float bx0, out float by0, out float bx1, out float by1)) continue;
                    if (!c.Box(out ax0, out ay0, out ax1, out ay1)) break;
                    float px = Math.Min(ax1, bx1) - Math.Max(ax0, bx0), py = Math.Min(ay1, by1) - Math.Max(ay0, by0);
                    if (px <= Skin || py <= Skin || Math.Min(px, py) > MaxPush) continue;
                    Vector2 normal = py <= px ? new Vector2(0f, ay0 + ay1 >= by0 + by1 ? 1f : -1f) : new Vector2(ax0 + ax1 >= bx0 + bx1 ? 1f : -1f, 0f);
                    b.position += normal * Math.Min(px, py);
                    Vector2 v = b.linearVelocity;
                    if (Vector2.Dot(v, normal) < 0f) b.linearVelocity = normal.x != 0f ? new Vector2(0f, v.y) : new Vector2(v.x, 0f);
                    s_Blocks.Add((c, o, normal, v - Velocity(o)));
                }
            }
        }

        static void Contacts()
        {
            foreach (Rigidbody2D b in s_Bodies) b.m_Contacts.Clear();
            s_NextPairs.Clear();
            foreach (Collider2D m in s_Movers.ToArray())
            {
                if (!Live(m) || !m.Box(out float ax0, out float ay0, out float ax1, out float ay1)) continue;
                Gather(ax0 - Touching, ay0 - Touching, ax1 + Touching, ay1 + Touching, s_ContactBuffer);
                foreach (Collider2D o in s_ContactBuffer)
                {
                    if (o == m || (o.m_Body != null && o.m_Body == m.m_Body) || (o.m_Mover && o.m_Id < m.m_Id) || Apart(m, o)) continue;
                    if (!o.Box(out float bx0, out float by0, out float bx1, out float by1)) continue;
                    bool trigger = m.isTrigger || o.isTrigger;
                    float px = Math.Min(ax1, bx1) - Math.Max(ax0, bx0), py = Math.Min(ay1, by1) - Math.Max(ay0, by0);
                    // A trigger needs the boxes to overlap; a collision needs them to touch along an edge (not only at a corner).
                    if (trigger ? px <= 0f || py <= 0f : px < -Touching || py < -Touching || (px <= Skin && py <= Skin)) continue;
                    if (!trigger && m.m_Body.bodyType != RigidbodyType2D.Dynamic && (o.m_Body == null || o.m_Body.bodyType != RigidbodyType2D.Dynamic)) continue;
                    // a is the collider with the lower id; the normal points from b towards a.
                    bool mFirst = m.m_Id < o.m_Id;
                    var pair = new Pair { a = mFirst ? m : o, b = mFirst ? o : m, trigger = trigger };
                    Vector2 normal = py <= px ? new Vector2(0f, (ay0 + ay1) >= (by0 + by1) ? 1f : -1f) : new Vector2((ax0 + ax1) >= (bx0 + bx1) ? 1f : -1f, 0f);
                    Vector2 point = normal.x == 0f ? new Vector2(Mid(ax0, ax1, bx0, bx1), normal.y > 0 ? by1 : by0) : new Vector2(normal.x > 0 ? bx1 : bx0, Mid(ay0, ay1, by0, by1));
                    Vector2 velocity = Velocity(m) - Velocity(o);
                    foreach (var block in s_Blocks)
                        if (ReferenceEquals(block.own, m) && ReferenceEquals(block.other, o)) { normal = block.normal; velocity = block.velocity; }
                    pair.normal = mFirst ? normal : -normal; pair.point = point; pair.velocity = mFirst ? velocity : -velocity;
                    s_NextPairs[PairKey(m, o)] = pair;
                }
            }
            var sends = new List<(Collider2D to, string message, object arg)>();
            foreach (KeyValuePair<long, Pair> entry in s_NextPairs)
            {
                Pair p = entry.Value;
                bool stay = s_Pairs.TryGetValue(entry.Key, out Pair before) && before.trigger == p.trigger;
                if (!stay && before != null) Ended(before, sends);
                string phase = stay ? "Stay2D" : "Enter2D";
                if (p.trigger) { sends.Add((p.a, "OnTrigger" + phase, p.b)); sends.Add((p.b, "OnTrigger" + phase, p.a)); continue; }
                Collision2D forA = Side(p, true), forB = Side(p, false);
                p.a.m_Body?.m_Contacts.AddRange(forA.m_Contacts); p.b.m_Body?.m_Contacts.AddRange(forB.m_Contacts);
                sends.Add((p.a, "OnCollision" + phase, forA)); sends.Add((p.b, "OnCollision" + phase, forB));
            }
            foreach (KeyValuePair<long, Pair> entry in s_Pairs) if (!s_NextPairs.ContainsKey(entry.Key)) Ended(entry.Value, sends);
            (s_Pairs, s_NextPairs) = (s_NextPairs, s_Pairs);
            foreach (var (to, message, arg) in sends) Send(to, message, arg);
        }
        static Vector2 Velocity(Collider2D c) => c.m_Mover && c.m_Body != null ? c.m_Body.linearVelocity : Vector2.zero;
        static void Ended(Pair p, List<(Collider2D, string, object)> sends)
        {
            if (p.trigger) { sends.Add((p.a, "OnTriggerExit2D", p.b)); sends.Add((p.b, "OnTriggerExit2D", p.a)); return; }
            Collision2D forA = Side(p, true), forB = Side(p, false);
            forA.m_Contacts = forB.m_Contacts = Array.Empty<ContactPoint2D>();
            sends.Add((p.a, "OnCollisionExit2D", forA)); sends.Add((p.b, "OnCollisionExit2D", forB));
        }
        // The pair as seen from a (own = a) or from b.
        static Collision2D Side(Pair p, bool fromA)
        {
            Collider2D own = fromA ? p.a : p.b, other = fromA ? p.b : p.a;
            Vector2 normal = fromA ? p.normal : -p.normal, velocity = fromA ? p.velocity : -p.velocity;
            var contact = new ContactPoint2D { m_Collider = other, m_OtherCollider = own, point = p.point, normal = normal, relativeVelocity = velocity };
            // Each collision carries exactly one contact point, while Unity can report two for
            // boxes that touch along an edge.
            return new Collision2D { collider = other, otherCollider = own, relativeVelocity = velocity, m_Contacts = new[] { contact } };
        }

        // ---- messages: to the collider's GameObject and to its body's GameObject ----
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static void Send(Collider2D to, string message, object arg)
        {
            if (to.m_Destroyed || to.gameObject == null || !to.gameObject.activeInHierarchy) return;
            Deliver(to.gameObject, message, arg);
            Rigidbody2D body = to.m_Body;
            if (body != null && !body.m_Destroyed && body.gameObject != to.gameObject && body.gameObject.activeInHierarchy) Deliver(body.gameObject, message, arg);
        }
        static void Deliver(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb.m_Destroyed) continue;
                MethodInfo m = Method(mb.GetType(), message);
                if (m == null) continue;
                try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    if (PlayerLoopHost.RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    PlayerLoopHost.Exceptions.Add(e.InnerException); Debug.LogException(e.InnerException);
                }
            }
        }
        static MethodInfo Method(Type type, string message)
        {
            if (s_Methods.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters);
            return s_Methods[(type, message)] = found;
        }
    }
}
