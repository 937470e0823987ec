/*
 * Plans enemy movement over the block grid as a breadth-first search over cells a body can stand
 * in, linking them by level walks or sampled ballistic arcs. Terrain edits reported through
 * CellChanged mark the route dirty; Next re-plans only while grounded, when dirty or every 0.45 s,
 * and hands out steps that callers acknowledge with ReachedStep. A plan that cannot reach the goal
 * still returns the partial route toward the closest cell found. Dispose must run to drop the
 * event subscription.
 */
using System;
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Pixel/block route for walking, short falls, and short jumps. It never invents free physics.</summary>
    public sealed class GridEnemyNavigator : IDisposable
    {
        public struct Step
        {
            public Vector2 Start;
            public Vector2 Target;
            /// <summary>
            /// Initial velocity for jump steps; stays zero for walks.
            /// </summary>
            public Vector2 Launch;
            public bool Jump;
        }

        readonly List<Step> route = new List<Step>();
        readonly BlockWorld world;
        readonly Vector2 size;
        int cursor;
        /// <summary>
        /// Starts true so the first grounded Next call plans.
        /// </summary>
        bool dirty = true;
        float nextPlan;
        /// <summary>
        /// True only when the last plan found a cell within 1 unit of the goal.
        /// </summary>
        bool complete;
        public GridEnemyNavigator(BlockWorld terrain) : this(terrain, new Vector2(.65f, 1.15f)) { }
        public GridEnemyNavigator(BlockWorld terrain, Vector2 bodySize)
        {
            world = terrain;
            size = bodySize;
            // The world's event keeps this navigator referenced until Dispose removes the handler.
            world.CellChanged += Changed;
        }
        void Changed(int x, int y, BlockMaterial material) => dirty = true;
        public void Dispose() { if (world) world.CellChanged -= Changed; }
        /// <summary>
        /// Resetting nextPlan to 0 makes the next grounded Next re-plan even without dirty.
        /// </summary>
        public void Invalidate() { dirty = true; route.Clear(); cursor = 0; nextPlan = 0; }
        /// <summary>
        /// A cell counts as standable when it is above row 0, the cell below is solid and the body
        /// envelope around its center is clear.
        /// </summary>
        bool Standing(Vector2Int p) => p.y > 0 && world.IsSolid(p.x, p.y - 1) && ClearBody(Center(p));
        /// <summary>
        /// Example: body height 1.15 and cell (3, 5) give center (3.5, 5.575).
        /// </summary>
        Vector2 Center(Vector2Int p) => new Vector2(p.x + .5f, p.y + size.y * .5f);
        Vector2Int Nearest(Vector2 point)
        {
            // Searches x within ±2 and y from -4 to +3 of the guess; if none stand, the guess
            // itself is returned and Plan leaves the route empty.
            Vector2Int guess = new Vector2Int(Mathf.FloorToInt(point.x), Mathf.RoundToInt(point.y - size.y * .5f));
            Vector2Int best = guess;
            float bestCost = float.PositiveInfinity;
            for (int y = guess.y - 4; y <= guess.y + 3; y++)
                for (int x = guess.x - 2; x <= guess.x + 2; x++)
                {
                    Vector2Int p = new Vector2Int(x, y);
                    if (!Standing(p)) continue;
                    float cost = (Center(p) - point).sqrMagnitude;
                    if (cost < bestCost) { bestCost = cost; best = p; }
                }
            return best;
        }
        bool ClearBody(Vector2 center)
        {
            // The 0.02 inset keeps a body that merely touches a cell edge from claiming the
            // neighbour; cells outside the world count as blocked. Center (3.5, 5.575) with size
            // (0.65, 1.15) checks cells (3, 5) and (3, 6).
            for (int y = Mathf.FloorToInt(center.y - size.y * .5f + .02f); y <= Mathf.FloorToInt(center.y + size.y * .5f - .02f); y++)
                for (int x = Mathf.FloorToInt(center.x - size.x * .5f + .02f); x <= Mathf.FloorToInt(center.x + size.x * .5f - .02f); x++)
                    if (!world.Contains(x, y) || world.IsSolid(x, y)) return false;
            return true;
        }
        /// <summary>Adjacent cells are walked; other moves are sampled along a jump arc through the body envelope.</summary>
        bool Transition(Vector2Int from, Vector2Int to, out Step step)
        {
            Vector2 start = Center(from), target = Center(to); step = new Step { Start = start, Target = target };
            int dx = to.x - from.x, dy = to.y - from.y;
            // A level two-cell hop over a standable middle is rejected, leaving that move to two
            // walks through the middle cell.
            if (Mathf.Abs(dx) == 2 && dy == 0 && Standing(from + new Vector2Int(dx / 2, 0))) return false;
            if (Mathf.Abs(dx) == 1 && dy == 0)
            {
                // Level walks are checked at four evenly spaced points.
                for (int i = 1; i <= 4; i++) if (!ClearBody(Vector2.Lerp(start, target, i / 4f))) return false;
                return true;
            }
            // Every other move, falls and vertical moves included, uses a fixed 17.5 upward launch
            // and solves dy = v·t − g·t²/2 for the later, descending root. With g 9.81, dy 2 and
            // dx 2: time is about 3.45 s and vx about 0.58.
            float g = Mathf.Max(1f, -Physics2D.gravity.y), jumpSpeed = 17.5f;
            float discriminant = jumpSpeed * jumpSpeed - 2f * g * dy;
            if (discriminant < 0f) return false;
            float time = (jumpSpeed + Mathf.Sqrt(discriminant)) / g;
            float vx = dx / time;
            // Moves that need more than 5.2 units per second horizontally are refused.
            if (Mathf.Abs(vx) > 5.2f) return false;
            // The arc is sampled every 0.025 s and the body must be clear at each sample.
            for (float t = .025f; t < time; t += .025f)
                if (!ClearBody(start + new Vector2(vx * t, jumpSpeed * t - .5f * g * t * t))) return false;
            step.Jump = true; step.Launch = new Vector2(vx, jumpSpeed); return true;
        }
        void Plan(Vector2 position, Vector2 goal)
        {
            // A failed plan still waits 0.45 s before the timer allows another.
            route.Clear(); cursor = 0; dirty = false; complete = false; nextPlan = Time.time + .45f;
            Vector2Int start = Nearest(position);
            if (!Standing(start)) return;
            Queue<Vector2Int> frontier = new Queue<Vector2Int>(); frontier.Enqueue(start);
            Dictionary<Vector2Int, Vector2Int> parent = new Dictionary<Vector2Int, Vector2Int>();
            Dictionary<Vector2Int, Step> steps = new Dictionary<Vector2Int, Step>();
            parent[start] = start;
            Vector2Int nearest = start; float nearestDistance = (Center(start) - goal).sqrMagnitude;
            // At most 180 cells are expanded, bounding the cost of each plan.
            for (int guard = 0; frontier.Count > 0 && guard++ < 180;)
            {
                Vector2Int current = frontier.Dequeue();
                float distance = (Center(current) - goal).sqrMagnitude;
                if (distance < nearestDistance) { nearestDistance = distance; nearest = current; }
                if (distance < 1f) { complete = true; break; }
                // Each cell tries 34 neighbours: dx from -2 to 2 and dy from -4 to 2.
                for (int dx = -2; dx <= 2; dx++)
                    for (int dy = -4; dy <= 2; dy++)
                    {
                        if (dx == 0 && dy == 0) continue; Vector2Int next = current + new Vector2Int(dx, dy);
                        // The parent map doubles as the visited set; the search stays within 18
                        // columns and 9 rows of the start.
                        if (Mathf.Abs(next.x - start.x) > 18 || Mathf.Abs(next.y - start.y) > 9 || parent.ContainsKey(next) || !Standing(next)) continue;
                        if (!Transition(current, next, out Step step)) continue;
                        parent[next] = current; steps[next] = step; frontier.Enqueue(next);
                    }
            }
            // Walks back from the cell closest to the goal, so an unreached goal yields a partial
            // route, empty when the start itself was closest.
            Vector2Int at = nearest;
            while (at != start) { route.Add(steps[at]); at = parent[at]; }
            route.Reverse();
        }
        public bool CanReach(Vector2 position, Vector2 goal)
        {
            // A separate navigator leaves this one's route and cursor untouched; using disposes it
            // to drop its subscription.
            using (GridEnemyNavigator sandbox = new GridEnemyNavigator(world, size))
            {
                sandbox.Plan(position, goal);
                return sandbox.complete;
            }
        }
        public void ReachedStep() => cursor++;
        /// <summary>
        /// Yields the next route segment; the route is only re-planned while grounded.
        /// Callers should advance after the body reaches <see cref="Step.Target"/>.
        /// </summary>
        public bool Next(Vector2 position, Vector2 goal, bool grounded, out Step step)
        {
            step = default(Step);
            if (grounded && (dirty || Time.time >= nextPlan)) Plan(position, goal);
            while (cursor < route.Count && (route[cursor].Target - position).sqrMagnitude < .18f) cursor++;
            // False both on an exhausted route and on a route that was never built.
            if (cursor >= route.Count) return false;
            step = route[cursor]; return true;
        }
    }
}
