/*
 * Plans the next move for a grounded hero toward a goal at least two cells higher, using a
 * best-first search over standing cells. Edge tests each walk or jump by sweeping the hero's body
 * box along a straight line or a simulated jump arc. It uses Body and Cell, which record breakable
 * blocks in the shared obstructing set. An edge's price adds travel distance, time to break
 * blockers and a climb penalty. TryStep returns only the first edge toward the best cell reached;
 * TryContinue rechecks an earlier step from the current cell. The search collections are reused
 * fields, so one instance runs one search at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;

namespace Syvotix {
// Bounded route search over walk and jump edges. Destructible blockers on an
// edge are priced by the hero's native damage rate instead of ruling it out.
public sealed class CompanionExcavationPlanner {
    /// <summary>
    /// Counts the nodes popped in the last TryStep, capped at 128. TryContinue leaves it unchanged.
    /// </summary>
    public int ExpandedNodes { get; private set; }
    /// <summary>
    /// On each pop, the open list is scanned linearly for the lowest cost plus straight distance.
    /// </summary>
    readonly List<Vector2Int> open = new();
    readonly HashSet<Vector2Int> closed = new();
    readonly Dictionary<Vector2Int, float> costs = new();
    readonly Dictionary<Vector2Int, Vector2Int> parents = new();
    /// <summary>
    /// costs, parents and edges are keyed by the cell reached. edges keeps the step that reached
    /// each cell, so the first move can be read back after the search.
    /// </summary>
    readonly Dictionary<Vector2Int, HeroPlatformNavigator.Step> edges = new();
    /// <summary>
    /// Cleared at the start of each Edge call, so it holds the blockers for one edge only. Being a
    /// set, it counts a cell once even when the sweep touches it many times.
    /// </summary>
    readonly HashSet<Vector2Int> obstructing = new();

    /// <summary>
    /// Returns true when the body may pass through the cell. Empty cells pass. Cells outside the
    /// world, bedrock, blocks with no health, and the floor blocks under the departure and landing
    /// cells fail. Any other block is recorded as obstructing, and the edge fails once more than 24
    /// distinct blocks are recorded.
    /// </summary>
    bool Cell(BlockWorld world, int x, int y, Vector2Int departure, Vector2Int landing) {
        if (!world.Contains(x, y)) return false;
        var material = world.GetMaterial(x, y);
        if (material == BlockMaterial.Empty) return true;
        if (material == BlockMaterial.Bedrock || BlockMaterials.Health(material) <= 0
            || (x == departure.x && y == departure.y - 1)
            || (x == landing.x && y == landing.y - 1)) return false;
        obstructing.Add(new Vector2Int(x, y));
        return obstructing.Count <= 24;
    }

    bool Body(BlockWorld world, Vector2 center, Vector2 size,
              Vector2Int from, Vector2Int to) {
        // The box is shrunk by .06 on each side, so a box touching a cell boundary does not take
        // in the neighbour. For center x 5.5 and width 1, x runs from floor(5.06)=5 to
        // floor(5.94)=5, which is one column.
        for (int x = Mathf.FloorToInt(center.x - size.x * .5f + .06f);
             x <= Mathf.FloorToInt(center.x + size.x * .5f - .06f); x++)
        for (int y = Mathf.FloorToInt(center.y - size.y * .5f + .06f);
             y <= Mathf.FloorToInt(center.y + size.y * .5f - .06f); y++)
            if (!Cell(world, x, y, from, to)) return false;
        return true;
    }

    bool Edge(BlockWorld world, PrototypeHeroController hero, Vector2Int from,
              Vector2Int to, out HeroPlatformNavigator.Step step, out float price) {
        step = default;
        price = 0;
        obstructing.Clear();
        var size = hero.NavigationBodySize;
        // A cell here is where the feet stand, with solid ground at y−1. Body centers sit mid-cell
        // horizontally, with the feet on the cell's bottom edge.
        var start = new Vector2(from.x + .5f, from.y + size.y * .5f);
        var end = new Vector2(to.x + .5f, to.y + size.y * .5f);
        // The world must reach two cells above the landing cell, and the block under the landing
        // cell must be solid.
        if (!world.Contains(to.x, to.y + 2) || !world.IsSolid(to.x, to.y - 1))
            return false;
        int dx = to.x - from.x, dy = to.y - from.y;
        // The landing body is checked before any path sampling.
        if (!Body(world, end, size, from, to)) return false;
        // Level moves keep a .2 duration and full run input in the direction of dx.
        float duration = .2f, move = Mathf.Sign(dx);
        if (dy == 0) {
            // The straight line is sampled in steps of .2 of its length.
            for (float t = 0; t <= 1; t += .2f)
                if (!Body(world, Vector2.Lerp(start, end, t), size, from, to)) return false;
        } else {
            // Gravity is held at 1 or more, so the divisions below stay finite.
            float gravity = Mathf.Max(1, -Physics2D.gravity.y * hero.Body.gravityScale);
            float sustain = hero.NavigationJumpSustainSeconds;
            float initialVelocity = hero.NavigationJumpSpeed;
            // This is the height gained while the jump is held: the jump speed less one physics
            // step of gravity, kept for the whole sustain time.
            float sustainedRise = (initialVelocity - gravity * Time.fixedDeltaTime) * sustain;
            // This is v² − 2g·h for the height h still needed after the sustained rise. A negative
            // value means free flight cannot reach that height.
            float afterApex = initialVelocity * initialVelocity - 2 * gravity * (dy - sustainedRise);
            if (afterApex < 0) return false;
            // Takes the larger root of v·t − ½g·t² = h, so the hero lands on the way down. For v
            // 10, g 20, no sustain and dy 1: 100 − 40 = 60, and (10 + 7.75)/20 ≈ .89 s.
            duration = sustain + (initialVelocity + Mathf.Sqrt(afterApex)) / gravity;
            // This is the run input needed to cover dx after a .055 s delay. For dx 3, a duration
            // of .89 and run speed 6: 3/.835/6 ≈ .60. More than full input makes the edge
            // impossible.
            move = dx / Mathf.Max(.05f, duration - .055f) / hero.NavigationRunSpeed;
            if (Mathf.Abs(move) > 1) return false;
            // The arc is sampled every second physics step. Horizontal progress starts after the
            // same .055 s delay.
            for (float t = Time.fixedDeltaTime; t < duration; t += Time.fixedDeltaTime * 2) {
                float falling = Mathf.Max(0, t - sustain);
                // Height follows the sustained rise up to the sustain time, then free flight that
                // starts again at the jump speed.
                float rise = (initialVelocity - gravity * Time.fixedDeltaTime) * Mathf.Min(t, sustain)
                    + initialVelocity * falling - .5f * gravity * falling * falling;
                float lateral = Mathf.Clamp01((t - .055f) / Mathf.Max(.05f, duration - .055f));
                if (!Body(world, start + new Vector2(dx * lateral, rise), size, from, to))
                    return false;
            }
        }
        // The total health of all blockers sets the breaking time. The blocker nearest the start
        // becomes the step's Obstacle; squared distances are enough for that comparison.
        float health = 0;
        var nearestSurface = default(Vector2);
        float nearestDistance = float.PositiveInfinity;
        foreach (var cell in obstructing) {
            health += world.GetHealth(cell.x, cell.y);
            var center = new Vector2(cell.x + .5f, cell.y + .5f);
            float distance = (center - start).sqrMagnitude;
            if (distance < nearestDistance) {
                nearestDistance = distance;
                nearestSurface = center;
            }
        }
        var hostile = HeroCatalog.Get(hero.Hero);
        // This is damage per second: native damage over cadence, with cadence at least .1 and the
        // result at least 25. Damage 10 every .5 s gives 20, which is raised to 25.
        float damage = Mathf.Max(25, hostile.NativeDamage
                                / Mathf.Max(.1f, hostile.NativeCadence));
        // Breaking time times run speed turns into distance units, and climbs add .8. For distance
        // 3 and 50 health at 25 per second with run speed 6, the price is 3 + 12 + .8 = 15.8.
        price = Vector2.Distance(start, end)
            + health / damage * hero.NavigationRunSpeed + (dy > 0 ? .8f : 0f);
        step = new HeroPlatformNavigator.Step {
            Action = obstructing.Count > 0
                ? HeroPlatformNavigator.ActionKind.Breach
                : dy > 0 ? HeroPlatformNavigator.ActionKind.Jump
                : HeroPlatformNavigator.ActionKind.Walk,
            Start = start, Target = end, Move = move,
            Duration = duration, Obstacle = nearestSurface
        };
        return true;
    }

    public bool TryContinue(BlockWorld world, PrototypeHeroController hero,
                            HeroPlatformNavigator.Step previous,
                            out HeroPlatformNavigator.Step step) {
        step = default;
        if (!world || !hero || !hero.Alive || !hero.Grounded) return false;
        var size = hero.NavigationBodySize;
        // The standing cell floors x and rounds the feet height, the same way TryStep does, so
        // positions map back to the cells Edge built from.
        var start = new Vector2Int(Mathf.FloorToInt(hero.Body.position.x),
            Mathf.RoundToInt(hero.Body.position.y - size.y * .5f));
        var expected = new Vector2Int(Mathf.FloorToInt(previous.Target.x),
            Mathf.RoundToInt(previous.Target.y - size.y * .5f));
        // The earlier target must be a different cell within 5 columns, and 0 to 3 rows higher,
        // with ground still under the hero.
        if (expected == start || Mathf.Abs(expected.x - start.x) > 5
            || expected.y < start.y || expected.y - start.y > 3
            || !world.IsSolid(start.x, start.y - 1)) return false;
        // The price is dropped here; only the refreshed step is returned.
        return Edge(world, hero, start, expected, out step, out _);
    }

    public bool TryStep(BlockWorld world, PrototypeHeroController hero,
                        Vector2 goal, out HeroPlatformNavigator.Step step) {
        step = default;
        ExpandedNodes = 0;
        // Only goals at least two cells above the body are planned here.
        if (!world || !hero || !hero.Alive || !hero.Grounded
            || goal.y < hero.Body.position.y + 2) return false;
        var size = hero.NavigationBodySize;
        var start = new Vector2Int(Mathf.FloorToInt(hero.Body.position.x),
            Mathf.RoundToInt(hero.Body.position.y - size.y * .5f));
        if (!world.IsSolid(start.x, start.y - 1)) return false;
        // Column offsets are mirrored toward the goal's side. Moves go from 1 back to 3 forward,
        // and a backward step must also climb.
        int direction = goal.x >= hero.Body.position.x ? 1 : -1;
        open.Clear(); closed.Clear(); costs.Clear(); parents.Clear(); edges.Clear();
        open.Add(start); costs[start] = 0;
        var best = start;
        float bestDistance = Vector2.Distance(hero.Body.position, goal);
        // The search is bounded by 128 pops, 18 columns and 12 rows from the start.
        while (open.Count > 0 && ExpandedNodes < 128) {
            ExpandedNodes++;
            int index = 0; float estimate = float.PositiveInfinity;
            for (int i = 0; i < open.Count; i++) {
                var candidate = open[i];
                float score = costs[candidate] + Vector2.Distance(
                    new Vector2(candidate.x + .5f, candidate.y + size.y * .5f), goal);
                if (score < estimate) { estimate = score; index = i; }
            }
            var current = open[index]; open.RemoveAt(index);
            if (!closed.Add(current)) continue;
            float distance = Vector2.Distance(new Vector2(current.x + .5f,
                current.y + size.y * .5f), goal);
            // Only cells higher than the start count as progress. If no higher cell is reached,
            // the best cell stays at start and TryStep fails.
            if (current.y > start.y && distance < bestDistance) {
                best = current; bestDistance = distance;
            }
            // Within 2 units of the goal the search stops, keeping the best cell found so far.
            if (distance < 2) break;
            for (int dx = -1; dx <= 3; dx++)
            for (int dy = 0; dy <= 3; dy++) {
                // A backward step is only taken as part of a climb.
                if (dx == 0 || dx < 0 && dy == 0) continue;
                var next = current + new Vector2Int(direction * dx, dy);
                if (closed.Contains(next) || Mathf.Abs(next.x - start.x) > 18
                    || next.y - start.y > 12
                    || !Edge(world, hero, current, next, out var edge, out float price))
                    continue;
                float cost = costs[current] + price;
                // When a cell is reached again, the cheaper route to it is kept.
                if (costs.TryGetValue(next, out float known) && known <= cost) continue;
                costs[next] = cost; parents[next] = current; edges[next] = edge;
                if (!open.Contains(next)) open.Add(next);
            }
        }
        if (best == start) return false;
        // best differs from start here, so it was reached through parents. The walk stops at the
        // cell whose parent is start.
        var cell = best; while (parents[cell] != start) cell = parents[cell];
        // Only the first edge is returned, so the caller plans again after each step.
        step = edges[cell];
        return true;
    }
}
}
