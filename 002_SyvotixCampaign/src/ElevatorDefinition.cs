/*
 * Holds the authored lift data and the body-clearance checks for the level's opening route.
 * CampaignElevatorDefinition.Validate throws ArgumentException on any out-of-range or inconsistent
 * field, and callers are expected to catch it. CampaignRouteProbe's ClearBody is the body test
 * used throughout, here and by the typed route checks. CanTraverse decides whether an untyped step
 * between two cells is possible by a short drop, a level walk or a jump arc. ValidateInitialMain
 * and ValidateInitialMainPotential look up the level's opening route and send typed routes to
 * CampaignPrimaryCircuit. Untyped routes are walked pair by pair, and when the level has no such
 * route, the level's SafeRoute list is checked instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Syvotix.Campaign
{
    [Serializable]
    public sealed class CampaignElevatorCall
    {
        /// <summary>
        /// An index into the owning definition's Stops array, not the stop value itself.
        /// </summary>
        public int Stop;
        public Vector2 Feet;
        public Vector2Int PanelCell;
        public string ExitAction;

        /// <summary>
        /// An empty or "Walk" ExitAction means the rider leaves by walking off.
        /// </summary>
        public bool VerticalJumpExit => ExitAction == "VerticalJumpThenLeave";
    }

    [Serializable]
    public sealed class CampaignElevatorDefinition
    {
        public string Id;
        public float X;
        public float Width;
        public float Thickness;
        public float Speed;
        public float DwellSeconds;
        public float Health;
        public float CallRadius;
        public int[] Stops;
        public int InitialStop;
        public Vector2Int PowerCell;
        public CampaignElevatorCall[] Calls;
        public bool RuntimeValidated;

        /// <summary>
        /// Does not check PowerCell or the calls' PanelCell, which route checks test separately.
        /// </summary>
        public void Validate()
        {
            if (string.IsNullOrEmpty(Id) || Stops == null || Stops.Length < 2 || Stops.Length > 8 ||
                InitialStop < 0 || InitialStop >= Stops.Length ||
                Width < 1 || Width > 12 || Thickness < .2f || Thickness > 1 ||
                Speed <= 0 || Speed > 10 || DwellSeconds < 0 || DwellSeconds > 20 ||
                Health <= 0 || Health > 10000 || CallRadius <= 0 || CallRadius > 12 ||
                !float.IsFinite(CallRadius) ||
                !float.IsFinite(X) || !float.IsFinite(Width) || !float.IsFinite(Thickness) ||
                !float.IsFinite(Speed) || !float.IsFinite(Health) || !float.IsFinite(DwellSeconds))
                throw new ArgumentException("Invalid authored elevator.");
            // Stops must be strictly ascending, so {0, 6, 12} passes while {0, 6, 6} or {6, 0}
            // throws.
            for (int index = 1; index < Stops.Length; index++)
                if (Stops[index] <= Stops[index - 1])
                    throw new ArgumentException("Elevator stops must be ordered and distinct.");
            // There must be exactly one call per stop. Because the number of calls equals the
            // number of stops and duplicate stop indexes are rejected below, every stop index ends
            // up covered.
            if (Calls == null || Calls.Length != Stops.Length)
                throw new ArgumentException("Every lift stop needs a reachable call position.");
            bool[] covered = new bool[Stops.Length];
            foreach (CampaignElevatorCall call in Calls)
            {
                // Each call's Stop must be in range and not used before, its Feet must be finite,
                // and its ExitAction must be empty, "Walk" or "VerticalJumpThenLeave".
                if (call == null || call.Stop < 0 || call.Stop >= Stops.Length || covered[call.Stop] ||
                    !float.IsFinite(call.Feet.x) || !float.IsFinite(call.Feet.y) ||
                    !string.IsNullOrEmpty(call.ExitAction) && call.ExitAction != "Walk" && call.ExitAction != "VerticalJumpThenLeave")
                    throw new ArgumentException("Invalid lift call position.");
                covered[call.Stop] = true;
            }
        }
    }

    public static class CampaignRouteProbe
    {
        /// <summary>
        /// Half of BodyWidth, .3125, is the horizontal extent used in the literal offsets below.
        /// </summary>
        public const double BodyWidth = .625, BodyHeight = 1.1875, Speed = 6.875,
            JumpSpeed = 16.25, Gravity = 68.75, Sustain = .123;

        /// <summary>
        /// The body is a box centred on x with its bottom at feet, and it must fit inside the level
        /// bounds. Example: x 3.5 and feet 2 cover column 3 and rows 2 and 3. The 1e-5 insets stop
        /// the body from touching cells it only meets on an edge.
        /// </summary>
        public static bool ClearBody(LevelLayout l, double x, double feet,
            bool allowBreach = false)
        {
            if (x - .3125 < 0 || x + .3125 > l.Width || feet < 0 || feet + BodyHeight > l.Height)
                return false;
            for (int cellX = (int)Math.Floor(x - .3125 + 1e-5);
                cellX <= (int)Math.Floor(x + .3125 - 1e-5); cellX++)
                for (int cellY = (int)Math.Floor(feet + 1e-5);
                    cellY <= (int)Math.Floor(feet + BodyHeight - 1e-5); cellY++)
                {
                    var material = l.At(cellX, cellY);
                    // With allowBreach set, any block except Bedrock counts as passable.
                    if (material != World.BlockMaterial.Empty &&
                        (!allowBreach || material == World.BlockMaterial.Bedrock))
                        return false;
                }
            return true;
        }

        /// <summary>
        /// Looks up the two SafeRoute entries by index, with no breach allowed.
        /// </summary>
        public static bool CanTraverse(LevelLayout l, int from, int to)
        { return CanTraverse(l, l.SafeRoute[from], l.SafeRoute[to]); }
        public static bool CanTraverse(LevelLayout l, Vector2Int a, Vector2Int b,
            bool allowBreach = false)
        {
            // Both endpoints must fit the body and stand on solid ground, with or without breach.
            if (!ClearBody(l, a.x + .5, a.y, allowBreach) ||
                !ClearBody(l, b.x + .5, b.y, allowBreach) ||
                l.At(a.x, a.y - 1) == World.BlockMaterial.Empty ||
                l.At(b.x, b.y - 1) == World.BlockMaterial.Empty)
                return false;
            // A drop of 1 to 3 rows into the adjacent column passes if the body can slide sideways
            // at the start row and then fall straight down in the target column, checked in 33
            // samples each.
            if (b.y < a.y && b.y >= a.y - 3 && Math.Abs(b.x - a.x) == 1)
            {
                bool walked = true;
                for (int part = 0; part <= 32; part++)
                    if (!ClearBody(l, a.x + .5 + (b.x - a.x) * part / 32.0,
                            a.y, allowBreach) || !ClearBody(l, b.x + .5, a.y +
                            (b.y - a.y) * part / 32.0, allowBreach)) walked = false;
                if (walked) return true;
            }
            // For a same-row move, this branch only checks body clearance along the line, not the
            // floor under it.
            if (a.y == b.y)
            {
                bool held = true;
                for (int part = 0; part <= 32; part++)
                    if (!ClearBody(l, a.x + .5 + (b.x - a.x) * part / 32.0,
                            a.y, allowBreach)) held = false;
                if (held) return true;
            }
            // The same two-attempt jump model as CampaignPrimaryCircuit.CanJump, using the named
            // constants and honouring allowBreach.
            foreach (double hold in new[] { 0.0, Sustain })
            {
                double discriminant = JumpSpeed * JumpSpeed +
                    2 * Gravity * (JumpSpeed * hold - (b.y - a.y));
                if (discriminant < 0) continue;
                double duration = hold + (JumpSpeed + Math.Sqrt(discriminant)) / Gravity;
                if (Math.Abs(b.x - a.x) / duration > Speed) continue;
                int steps = (int)Math.Ceiling(duration * 240);
                bool clear = true;
                for (int step = 0; step <= steps; step++)
                {
                    double instant = duration * step / steps;
                    double vertical = instant <= hold ? JumpSpeed * instant :
                        JumpSpeed * hold + JumpSpeed * (instant - hold) -
                        .5 * Gravity * (instant - hold) * (instant - hold);
                    if (!ClearBody(l, a.x + .5 + (b.x - a.x) * instant / duration,
                        a.y + vertical, allowBreach))
                    { clear = false; break; }
                }
                if (clear) return true;
            }
            return false;
        }

        public static System.Collections.Generic.List<string> ValidateInitialMainPotential(
            LevelLayout l)
        {
            // The route id is the level id plus ".initial-main".
            var route = l.AuthoredRoutes.Find(r => r.Id == l.LevelId + ".initial-main");
            // With no authored route this defers to ValidateInitialMain, which then checks the
            // SafeRoute list.
            if (route == null) return ValidateInitialMain(l);
            if (CampaignPrimaryCircuit.HasTypedEdges(route))
                return CampaignPrimaryCircuit.Validate(l, route, false);
            var failures = new System.Collections.Generic.List<string>();
            // An untyped route's own RequiresBreach flag is passed as allowBreach, so a breach
            // route may pass through any block except Bedrock.
            for (int index = 1; index < route.Cells.Count; index++)
                if (!CanTraverse(l, route.Cells[index - 1], route.Cells[index],
                    route.RequiresBreach))
                    failures.Add("No finite-breach route potential: " + (index - 1) +
                        " -> " + index);
            return failures;
        }

        public static System.Collections.Generic.List<string> ValidateInitialMain(
            LevelLayout l)
        {
            var failures = new System.Collections.Generic.List<string>();
            var route = l.AuthoredRoutes.Find(r => r.Id == l.LevelId + ".initial-main");
            if (route != null)
            {
                if (CampaignPrimaryCircuit.HasTypedEdges(route))
                    return CampaignPrimaryCircuit.Validate(l, route, false);
                // Here no breach is allowed, even when the route has RequiresBreach set.
                for (int index = 1; index < route.Cells.Count; index++)
                    if (!CanTraverse(l, route.Cells[index - 1], route.Cells[index]))
                        failures.Add("No body-clear route segment: " + (index - 1) +
                            " -> " + index);
                return failures;
            }
            // With no authored route, consecutive SafeRoute entries are checked. A list with fewer
            // than two entries yields no failures.
            for (int stop = 1; stop < l.SafeRoute.Count; stop++)
                if (!CanTraverse(l, stop - 1, stop))
                    failures.Add("No body-clear walk/jump: " + (stop - 1) + " -> " + stop);
            return failures;
        }
    }
}
