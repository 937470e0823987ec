/*
 * Checks whether an authored route can be travelled edge by edge, where each edge names its
 * movement kind (walk, jump, lift ride, lift crossing or moving platform) and, for the mechanical
 * kinds, the id of the mechanism it uses. Validate checks the route's shape and then asks CanStep
 * about every edge. CanStep picks the endpoint order from the direction and sends the edge to a
 * kind-specific check. Those checks sample the player's body along the path with
 * CampaignRouteProbe.ClearBody, using the same speed, jump speed and gravity figures as
 * CampaignRouteProbe. A malformed elevator or platform definition throws when validated, and
 * CanStep turns that into a refusal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Syvotix.Campaign
{
    public static class CampaignPrimaryCircuit
    {
        /// <summary>
        /// A route counts as typed as soon as either per-edge array has an entry, even if the other
        /// is null or empty; Validate then rejects such a mismatched shape.
        /// </summary>
        public static bool HasTypedEdges(AuthoredRoute r) =>
            r != null && ((r.TraversalKinds?.Length ?? 0) > 0 || (r.MechanismIds?.Length ?? 0) > 0);
        public static List<string> Validate(LevelLayout l, AuthoredRoute r, bool reverse)
        {
            var failures = new List<string>();
            // A route of n cells needs exactly n-1 kinds and n-1 mechanism ids. Breach routes are
            // refused outright, so every edge must be passable without breaking blocks.
            if (r == null || r.RequiresBreach || r.Cells == null || r.Cells.Count < 2 ||
                r.TraversalKinds == null || r.MechanismIds == null ||
                r.TraversalKinds.Length != r.Cells.Count - 1 || r.MechanismIds.Length != r.Cells.Count - 1)
            {
                failures.Add("Invalid typed primary route shape; no implicit breach is permitted.");
                return failures;
            }
            // One message is added per failing edge, so the list also reports how many edges are
            // broken and which ones.
            for (int edge = 0; edge < r.Cells.Count - 1; edge++)
                if (!CanStep(l, r, edge, reverse))
                    failures.Add("No " + r.TraversalKinds[edge] + " primary " +
                        (reverse ? "reverse" : "forward") + " source edge: " + edge);
            return failures;
        }

        /// <summary>
        /// Repeats the shape checks so it can be called on a single edge on its own, and returns
        /// false instead of throwing on bad input.
        /// </summary>
        public static bool CanStep(LevelLayout l, AuthoredRoute r, int edge, bool reverse)
        {
            if (l == null || r == null || r.Cells == null || r.TraversalKinds == null ||
                r.MechanismIds == null || edge < 0 || edge >= r.Cells.Count - 1 ||
                r.TraversalKinds.Length != r.Cells.Count - 1 ||
                r.MechanismIds.Length != r.Cells.Count - 1 || r.RequiresBreach) return false;
            // Going in reverse swaps the endpoints but keeps the same edge's kind and mechanism.
            // For example, edge 2 in reverse moves from Cells[3] to Cells[2].
            var a = r.Cells[reverse ? edge + 1 : edge];
            var b = r.Cells[reverse ? edge : edge + 1];
            string kind = r.TraversalKinds[edge], id = r.MechanismIds[edge] ?? "";
            try
            {
                switch (kind)
                {
                    // Walk and Jump edges must carry no mechanism id (a null id counts as empty),
                    // while mechanical kinds must carry one. An unknown kind fails.
                    case "Walk": return id == "" && CanWalk(l, a, b);
                    case "Jump": return id == "" && CanJump(l, a, b);
                    case "Lift": return id != "" && Lift(l, id, a, b);
                    case "LiftCross": return id != "" && LiftCross(l, id, a, b);
                    case "Platform": return id != "" && Platform(l, id, a, b);
                    default: return false;
                }
            }
            catch (ArgumentException) { return false; }
            catch (InvalidOperationException) { return false; }
        }

        /// <summary>
        /// A cell is standable when the block below it is solid and the body fits with its feet at
        /// the cell's bottom, centred horizontally.
        /// </summary>
        static bool Standing(LevelLayout l, Vector2Int p) =>
            l.At(p.x, p.y - 1) != World.BlockMaterial.Empty && CampaignRouteProbe.ClearBody(l, p.x + .5, p.y);

        /// <summary>
        /// Only same-row moves qualify. The body is sampled at least 32 times, or 32 times per cell
        /// of distance, and every sample must be clear and have solid ground under floor(x). For a
        /// 3-cell walk that is 97 samples from a.x+.5 to b.x+.5.
        /// </summary>
        public static bool CanWalk(LevelLayout l, Vector2Int a, Vector2Int b)
        {
            if (a.y != b.y || !Standing(l, a) || !Standing(l, b)) return false;
            int steps = Math.Max(32, Math.Abs(b.x - a.x) * 32);
            for (int i = 0; i <= steps; i++)
            {
                double x = a.x + .5 + (double)(b.x - a.x) * i / steps;
                if (!CampaignRouteProbe.ClearBody(l, x, a.y) || l.At((int)Math.Floor(x), a.y - 1) == World.BlockMaterial.Empty) return false;
            }
            return true;
        }

        public static bool CanJump(LevelLayout l, Vector2Int a, Vector2Int b)
        {
            if (!Standing(l, a) || !Standing(l, b)) return false;
            // Tries a plain jump first, then one where upward speed is held for Sustain seconds
            // before gravity applies.
            foreach (double hold in new[] { 0.0, CampaignRouteProbe.Sustain })
            {
                // Solves the height equation for the landing time on the descending root. Example:
                // hold 0 and a rise of 1 give radicand 16.25² - 137.5 = 126.5625, root 11.25, time
                // 27.5/68.75 = 0.4 s. The horizontal distance may then be at most 6.875 × 0.4 =
                // 2.75 cells. A rise of 2 has a negative radicand with hold 0 but succeeds with
                // the Sustain hold.
                double radicand = 16.25 * 16.25 + 2 * 68.75 * (16.25 * hold - (b.y - a.y));
                if (radicand < 0) continue;
                double time = hold + (16.25 + Math.Sqrt(radicand)) / 68.75;
                if (Math.Abs(b.x - a.x) / time > 6.875) continue;
                // The arc is sampled at 240 samples per second of flight (96 for the 0.4 s
                // example), with x interpolated linearly from the start cell centre to the end
                // cell centre.
                bool clear = true; int samples = (int)Math.Ceiling(time * 240);
                for (int sample = 0; sample <= samples; sample++)
                {
                    double instant = time * sample / samples;
                    double y = instant <= hold ? 16.25 * instant :
                        16.25 * hold + 16.25 * (instant - hold) - .5 * 68.75 * (instant - hold) * (instant - hold);
                    if (!CampaignRouteProbe.ClearBody(l, a.x + .5 + (b.x - a.x) * instant / time, a.y + y)) { clear = false; break; }
                }
                if (clear) return true;
            }
            return false;
        }

        /// <summary>
        /// A mechanism cell must hold a destructible block: not Empty, not Bedrock, and with
        /// positive health.
        /// </summary>
        static bool FiniteCell(LevelLayout l, Vector2Int p) =>
            l.At(p.x, p.y) is var m && m != World.BlockMaterial.Empty &&
            m != World.BlockMaterial.Bedrock && World.BlockMaterials.Health(m) > 0;

        /// <summary>
        /// The box must lie inside the level. The 1e-5 insets keep edges that fall exactly on cell
        /// boundaries from including the neighbouring cell, so x from 2 to 4 checks columns 2 and 3
        /// only.
        /// </summary>
        static bool EmptyBox(LevelLayout l, double x0, double x1, double y0, double y1)
        {
            if (x0 < 0 || x1 > l.Width || y0 < 0 || y1 > l.Height) return false;
            for (int x = (int)Math.Floor(x0 + 1e-5); x <= (int)Math.Floor(x1 - 1e-5); x++)
                for (int y = (int)Math.Floor(y0 + 1e-5); y <= (int)Math.Floor(y1 - 1e-5); y++)
                    if (l.At(x, y) != World.BlockMaterial.Empty) return false;
            return true;
        }

        /// <summary>
        /// Checks the walk from the landing cell centre to the deck centre at the given feet
        /// height. The body must stay clear, and where the floor under x is empty, x must lie over
        /// the deck span. Example: landing (5,3), deck centre 8, width 2 allows missing floor only
        /// for x between 7 and 9.
        /// </summary>
        static bool Board(LevelLayout l, Vector2Int landing, double center, double width,
            double feet)
        {
            // The landing row must match the deck's feet height to within .001.
            if (!Standing(l, landing) || Math.Abs(landing.y - feet) > .001) return false;
            for (int part = 0; part <= 128; part++)
            {
                double x = landing.x + .5 + (center - landing.x - .5) * part / 128.0;
                if (!CampaignRouteProbe.ClearBody(l, x, feet)) return false;
                if (l.At((int)Math.Floor(x), (int)Math.Floor(feet) - 1) == World.BlockMaterial.Empty &&
                    (x < center - width * .5 || x > center + width * .5)) return false;
            }
            return true;
        }

        /// <summary>
        /// Moves a deck-sized box along the travel in 257 samples; the box must stay empty. When
        /// positionIsFeet is true the box hangs below the given height (the deck under the rider's
        /// feet); otherwise it is centred on it. At each sample the body is also probed standing on
        /// the deck top at the left edge, the centre and the right edge.
        /// </summary>
        static bool RiderSweep(LevelLayout l, Vector2 start, Vector2 travel,
            double width, double thickness, bool positionIsFeet)
        {
            for (int step = 0; step <= 256; step++)
            {
                double center = start.x + (double)travel.x * step / 256.0;
                double location = start.y + (double)travel.y * step / 256.0;
                double top = positionIsFeet ? location : location + thickness * .5;
                double bottom = positionIsFeet ? location - thickness : location - thickness * .5;
                if (!EmptyBox(l, center - width * .5, center + width * .5, bottom, top)) return false;
                foreach (double x in new[] { center - width * .5 + .3125, center,
                    center + width * .5 - .3125 })
                    if (!CampaignRouteProbe.ClearBody(l, x, top)) return false;
            }
            return true;
        }

        static bool Lift(LevelLayout l, string id, Vector2Int a, Vector2Int b)
        {
            // The lift's column is fixed at d.X, so only edges that change row qualify.
            var d = l.Elevators?.SingleOrDefault(v => v.Id == id);
            if (d == null || a.y == b.y) return false;
            d.Validate();
            // Each endpoint must match exactly one call whose Feet is that cell's centre and row,
            // and the two calls must be for different stops.
            var leave = d.Calls.SingleOrDefault(c => Math.Abs(c.Feet.x - a.x - .5) < .001 && c.Feet.y == a.y);
            var reach = d.Calls.SingleOrDefault(c => Math.Abs(c.Feet.x - b.x - .5) < .001 && c.Feet.y == b.y);
            // Requires destructible power and panel cells, boarding at the start row, an exit at
            // the end row (a board walk, or a vertical jump exit when the arrival call asks for
            // one), and a clear shaft for the deck between the two rows.
            if (leave == null || reach == null || leave.Stop == reach.Stop ||
                !FiniteCell(l, d.PowerCell) || !FiniteCell(l, leave.PanelCell) ||
                !FiniteCell(l, reach.PanelCell) || !Board(l, a, d.X, d.Width, a.y) ||
                (reach.VerticalJumpExit ? !VerticalJumpExit(l, d, reach) : !Board(l, b, d.X, d.Width, b.y)) ||
                !RiderSweep(l, new Vector2(d.X, a.y), new Vector2(0, b.y - a.y),
                    d.Width, d.Thickness, true)) return false;
            return true;
        }

        static bool VerticalJumpExit(LevelLayout l, CampaignElevatorDefinition d,
            CampaignElevatorCall leave)
        {
            // The body size and the movement constants match the figures used by
            // CampaignRouteProbe, with a 1/60 s step.
            var size = new Vector2(.625f, 1.1875f);
            // The clearance callback turns a body centre into a feet height by subtracting half
            // the body height. The floor callback checks that at least one cell under the body
            // footprint, inset by .04, is solid in the row below the call's feet.
            return CampaignLiftEgressPlanner.TryCreate(d.X, d.Width, leave.Feet.y,
                leave.Feet, size, leave.Feet.y + .025f, leave.PanelCell.y,
                6.875f, 16.25f, 68.75f, 0, 0, true, 1f / 60f,
                center => CampaignRouteProbe.ClearBody(l, center.x, center.y - size.y * .5f),
                floor => Enumerable.Range(
                    (int)Math.Floor(floor - size.x * .5 + .04),
                    Math.Max(1, (int)Math.Floor(floor + size.x * .5 - .04) - (int)Math.Floor(floor - size.x * .5 + .04) + 1)).Any(cell => l.At(cell, (int)leave.Feet.y - 1) != World.BlockMaterial.Empty),
                out _);
        }

        /// <summary>
        /// Crossing means stepping over the lift deck without riding it, which is only possible on
        /// a row that has a call position.
        /// </summary>
        static bool LiftCross(LevelLayout l, string id, Vector2Int a, Vector2Int b)
        {
            var d = l.Elevators?.SingleOrDefault(v => v.Id == id);
            if (d == null || a.y != b.y || a.x == b.x) return false;
            d.Validate();
            var call = d.Calls.SingleOrDefault(c => c.Feet.y == a.y);
            if (call == null || !FiniteCell(l, d.PowerCell) || !FiniteCell(l, call.PanelCell)) return false;
            // The two endpoint centres must lie on opposite sides of the shaft line d.X.
            if (!((a.x + .5 < d.X && b.x + .5 > d.X) || (b.x + .5 < d.X && a.x + .5 > d.X))) return false;
            // A zero-length sweep only checks that the deck-sized box at this row is empty and the
            // body fits on it.
            return Board(l, a, d.X, d.Width, a.y) && Board(l, b, d.X, d.Width, b.y) &&
                RiderSweep(l, new Vector2(d.X, a.y), Vector2.zero, d.Width, d.Thickness, true);
        }

        static bool Platform(LevelLayout l, string id, Vector2Int a, Vector2Int b)
        {
            var d = l.Platforms?.SingleOrDefault(v => v.Id == id);
            // Crumble platforms and other kinds never count as routes; only MovingPlatform does.
            if (d == null || d.Kind != "MovingPlatform") return false;
            d.Validate();
            if (!d.SupportCells.All(c => FiniteCell(l, c))) return false;
            // low is the platform's top surface at its start position (centre y plus half the
            // height); high is that surface after full travel. Example: Position.y 2.75 and Size.y
            // .5 give low 3; Travel.y 4 gives high 7.
            double low = d.Position.y + d.Size.y * .5, high = low + d.Travel.y;
            bool aLow = Math.Abs(a.y - low) < .001, aHigh = Math.Abs(a.y - high) < .001;
            bool bLow = Math.Abs(b.y - low) < .001, bHigh = Math.Abs(b.y - high) < .001;
            if (d.Travel.y != 0)
            {
                // A vertically moving platform links one endpoint at each level, in either order.
                // Each endpoint boards at the platform x for its own level.
                if (!(aLow && bHigh) && !(aHigh && bLow)) return false;
                double ac = aLow ? d.Position.x : d.Position.x + d.Travel.x;
                double bc = bLow ? d.Position.x : d.Position.x + d.Travel.x;
                if (!Board(l, a, ac, d.Size.x, a.y) || !Board(l, b, bc, d.Size.x, b.y)) return false;
            }
            else
            {
                // A horizontal-only platform needs both endpoints on its single level. The left
                // endpoint boards at the lower x end of the travel and the right one at the higher
                // end.
                if (!(aLow && bLow) || a.x == b.x) return false;
                double low0 = Math.Min(d.Position.x, d.Position.x + d.Travel.x);
                double low1 = Math.Max(d.Position.x, d.Position.x + d.Travel.x);
                var first = a.x < b.x ? a : b;
                var second = a.x < b.x ? b : a;
                if (!Board(l, first, low0, d.Size.x, first.y) ||
                    !Board(l, second, low1, d.Size.x, second.y)) return false;
            }
            // Finally, the platform box, centred on Position, is swept over its whole travel.
            return RiderSweep(l, d.Position, d.Travel, d.Size.x, d.Size.y, false);
        }
    }
}
