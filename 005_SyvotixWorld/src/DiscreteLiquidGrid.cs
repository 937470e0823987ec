/*
 * Simulates water on a grid as whole units, at most 16 per cell, and keeps a ledger so that
 * initial plus injected minus drained units equals the total held in cells. The constructor checks
 * every reservoir, source and drain against the budget and the caller's capacity function, and
 * pre-fills reservoir cells. Step then runs drains, sources and a per-cell flow pass, and each of
 * these is charged to a per-step work budget. Only nonempty cells are visited, kept in an
 * ascending set, and a cursor makes each pass resume after the last cell handled, so a tight
 * budget still reaches every cell over time. Capture and Restore round-trip this state, but
 * capacities are not stored and must be supplied again on restore.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.World
{
    /// <summary>
    /// Fills a Width by Height rectangle with UnitsPerCell units in each cell; the constructor
    /// accepts only water, 1 to 16 units, and rectangles lying fully inside the grid.
    /// </summary>
    [Serializable] public sealed class LiquidReservoirDefinition { public string Id; public int X; public int Y; public int Width; public int Height; public int UnitsPerCell = DiscreteLiquidGrid.UnitsPerFullCell; public LiquidKind Liquid = LiquidKind.Water; }
    /// <summary>
    /// ReserveUnits is the finite supply; the grid's own clone is decremented as units are
    /// injected, so Capture records what is left.
    /// </summary>
    [Serializable] public sealed class LiquidSourceDefinition { public string Id; public int X; public int Y; public int UnitsPerStep = 2; public int ReserveUnits = 256; public LiquidKind Liquid = LiquidKind.Water; public LiquidSourceDefinition Clone() => (LiquidSourceDefinition)MemberwiseClone(); }
    [Serializable] public sealed class LiquidDrainDefinition { public string Id; public int X; public int Y; public int UnitsPerStep = 4; public LiquidDrainDefinition Clone() => (LiquidDrainDefinition)MemberwiseClone(); }
    [Serializable] public sealed class LiquidSimulationBudget
    {
        public int MaxTotalUnits = 65536, MaxActiveCells = 4096, MaxReservoirs = 32, MaxSources = 32, MaxDrains = 32, MaxWorkPerStep = 4096;
        public LiquidSimulationBudget Clone() => (LiquidSimulationBudget)MemberwiseClone();
        /// <summary>
        /// Accepts only these ranges: total units 1 to 1048576, active cells 1 to 65536, 0 to 128
        /// of each feature kind, and 64 to 65536 work per step.
        /// </summary>
        public void Validate() { if (MaxTotalUnits < 1 || MaxTotalUnits > 1048576 || MaxActiveCells < 1 || MaxActiveCells > 65536 || MaxReservoirs < 0 || MaxReservoirs > 128 || MaxSources < 0 || MaxSources > 128 || MaxDrains < 0 || MaxDrains > 128 || MaxWorkPerStep < 64 || MaxWorkPerStep > 65536) throw new ArgumentException("Invalid bounded liquid budget."); }
    }

    /// <summary>Serializable checkpoint; cell capacities are supplied again on restore.</summary>
    [Serializable] public sealed class LiquidSnapshot { public int Width, Height, Cursor, Step; public long InitialUnits, InjectedUnits, DrainedUnits; public LiquidSimulationBudget Budget; public LiquidCellState[] Cells; public LiquidSourceDefinition[] Sources; public LiquidDrainDefinition[] Drains; }

    /// <summary>Exact conservation ledger with bounded active-cell work and bitwise checkpoints.</summary>
    public sealed class DiscreteLiquidGrid
    {
        public const int UnitsPerFullCell = 16;
        private readonly int width;
        private readonly int height;
        /// <summary>
        /// Gives a cell's capacity from (x, y); Capacity clamps the result to 0..16, so 0 marks a
        /// cell water can never enter.
        /// </summary>
        private readonly Func<int, int, int> capacity;
        private readonly int[] units;
        /// <summary>
        /// Per-step flow: each transfer adds direction times units moved to both endpoints, so a
        /// cell's value sums every move through it this step.
        /// </summary>
        private readonly int[] flowX;
        private readonly int[] flowY;
        /// <summary>
        /// Indices of every nonempty cell, kept sorted so Step can find the cursor with a binary
        /// search; SetUnits is what keeps it in line with units.
        /// </summary>
        private readonly SortedSet<int> active = new SortedSet<int>();
        /// <summary>
        /// Cells touched by a transfer this step, including ones left empty, so the next Step can
        /// clear their flow.
        /// </summary>
        private readonly List<int> flowed = new List<int>();
        private readonly LiquidSourceDefinition[] sources;
        private readonly LiquidDrainDefinition[] drains;
        private readonly LiquidSimulationBudget budget;
        private int cursor;
        private int step;
        private long initial, injected, drained, total;

        public long TotalUnits => total;
        public long InitialUnits => initial;
        public long InjectedUnits => injected;
        public long DrainedUnits => drained;
        public bool VolumeBalanced => initial + injected - drained == total;
        public int ActiveCells => active.Count;
        public int LastWork { get; private set; }
        public int LastMovedUnits { get; private set; }
        /// <summary>
        /// Incremented on every actual unit change; WorldLiquidSurface rebuilds its mesh only when
        /// this differs from what it last drew.
        /// </summary>
        public int Revision { get; private set; }
        public LiquidSimulationBudget Budget => budget.Clone();

        public DiscreteLiquidGrid(int width, int height, Func<int, int, int> capacity, IEnumerable<LiquidReservoirDefinition> reservoirs = null, IEnumerable<LiquidSourceDefinition> sources = null, IEnumerable<LiquidDrainDefinition> drains = null, LiquidSimulationBudget limits = null)
        {
            // The product is computed in long so large dimensions cannot overflow before the
            // 4194304-cell limit is tested.
            if (width < 1 || height < 1 || (long)width * height > 4194304L || capacity == null) throw new ArgumentException("Invalid liquid grid.");
            // The budget is cloned before validation, so later edits to the caller's object cannot
            // change this grid's limits.
            this.width = width; this.height = height; this.capacity = capacity; budget = (limits ?? new LiquidSimulationBudget()).Clone(); budget.Validate();
            units = new int[width * height]; flowX = new int[units.Length]; flowY = new int[units.Length];
            List<LiquidSourceDefinition> sourceList = new List<LiquidSourceDefinition>(); List<LiquidDrainDefinition> drainList = new List<LiquidDrainDefinition>();
            // One id set serves reservoirs, sources and drains, so an id shared by two features of
            // different kinds is rejected as well.
            HashSet<string> ids = new HashSet<string>(StringComparer.Ordinal);
            int reservoirCount = 0; foreach (LiquidReservoirDefinition reservoir in reservoirs ?? Array.Empty<LiquidReservoirDefinition>())
            {
                if (reservoir == null) throw new ArgumentException("Null reservoir.");
                // Right and bottom edges are summed in long; with X 10, Width 5 and grid width 14,
                // the edge 15 exceeds 14 and the reservoir is rejected.
                Claim(reservoir.Id, ids); if (++reservoirCount > budget.MaxReservoirs || reservoir.Liquid != LiquidKind.Water || reservoir.Width < 1 || reservoir.Height < 1 || reservoir.UnitsPerCell < 1 || reservoir.UnitsPerCell > UnitsPerFullCell || !Contains(reservoir.X, reservoir.Y) || reservoir.X + (long)reservoir.Width > width || reservoir.Y + (long)reservoir.Height > height) throw new ArgumentException("Invalid reservoir volume or bounds.");
                for (int y = reservoir.Y; y < reservoir.Y + reservoir.Height; y++) for (int x = reservoir.X; x < reservoir.X + reservoir.Width; x++)
                {
                    // A cell already holding units means two reservoirs overlap; a capacity below
                    // UnitsPerCell rejects solid or partly blocked cells.
                    int index = y * width + x; if (units[index] != 0 || Capacity(index) < reservoir.UnitsPerCell) throw new ArgumentException("Reservoir overlaps another volume or an impermeable cell.");
                    if (total + reservoir.UnitsPerCell > budget.MaxTotalUnits || active.Count >= budget.MaxActiveCells) throw new ArgumentException("Authored liquid exceeds budget.");
                    units[index] = reservoir.UnitsPerCell; total += reservoir.UnitsPerCell; active.Add(index);
                }
            }
            foreach (LiquidSourceDefinition source in sources ?? Array.Empty<LiquidSourceDefinition>())
            {
                if (source == null) throw new ArgumentException("Null source."); Claim(source.Id, ids); if (sourceList.Count >= budget.MaxSources || !Contains(source.X, source.Y) || source.Liquid != LiquidKind.Water || source.UnitsPerStep < 1 || source.UnitsPerStep > UnitsPerFullCell || source.ReserveUnits < 0 || source.ReserveUnits > budget.MaxTotalUnits) throw new ArgumentException("Invalid finite liquid source.");
                // Sources are cloned, so reserve spent during Step never changes the caller's
                // definitions.
                sourceList.Add(source.Clone());
            }
            foreach (LiquidDrainDefinition drain in drains ?? Array.Empty<LiquidDrainDefinition>())
            {
                if (drain == null) throw new ArgumentException("Null drain."); Claim(drain.Id, ids); if (drainList.Count >= budget.MaxDrains || !Contains(drain.X, drain.Y) || drain.UnitsPerStep < 1 || drain.UnitsPerStep > UnitsPerFullCell) throw new ArgumentException("Invalid bounded liquid drain.");
                drainList.Add(drain.Clone());
            }
            // Each drain and source costs one work unit and a flow cell needs three, so this
            // ensures at least one cell can still flow every step.
            if (sourceList.Count + drainList.Count + 3 > budget.MaxWorkPerStep) throw new ArgumentException("Liquid work budget must leave room for flow after sources and drains.");
            this.sources = sourceList.ToArray(); this.drains = drainList.ToArray(); initial = total;
        }

        private bool Contains(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;
        private int Capacity(int at) => Math.Max(0, Math.Min(UnitsPerFullCell, capacity(at % width, at / width)));
        public int GetUnits(int x, int y) => Contains(x, y) ? units[y * width + x] : 0;
        public int GetFlowX(int x, int y) => Contains(x, y) ? flowX[y * width + x] : 0;
        public int GetFlowY(int x, int y) => Contains(x, y) ? flowY[y * width + x] : 0;
        public int[] OccupiedIndices() => new List<int>(active).ToArray();
        /// <summary>
        /// Keeps total and the active set in line with units; an unchanged value returns before
        /// Revision moves.
        /// </summary>
        private void SetUnits(int at, int value) { int old = units[at]; if (old == value) return; Revision++; units[at] = value; total += value - old; if (value == 0) active.Remove(at); else active.Add(at); }
        /// <summary>
        /// Filling an empty cell would add an active cell, so it is refused when the active cap is
        /// reached; otherwise the result is the free capacity capped at wanted, never negative.
        /// </summary>
        private int Acceptable(int at, int wanted) { if (units[at] == 0 && active.Count >= budget.MaxActiveCells) return 0; return Math.Max(0, Math.Min(wanted, Capacity(at) - units[at])); }
        private void Transfer(int from, int to, int wanted)
        {
            // The move is limited by what from holds, by wanted and by free room in to. Moving
            // into an empty cell at the active cap is allowed only when it empties from, because
            // the active count then stays the same.
            int move = Math.Max(0, Math.Min(Math.Min(units[from], wanted), Capacity(to) - units[to])); if (units[to] == 0 && active.Count >= budget.MaxActiveCells && move != units[from]) return; if (move == 0) return;
            SetUnits(from, units[from] - move); SetUnits(to, units[to] + move);
            // A move of 5 units to the cell below gives vy = -1 and subtracts 5 from flowY of both
            // cells.
            int vx = to % width - from % width, vy = to / width - from / width; flowX[from] += vx * move; flowY[from] += vy * move; flowX[to] += vx * move; flowY[to] += vy * move; LastMovedUnits += move;
            flowed.Add(from); flowed.Add(to);
        }
        /// <summary>One fair bounded step: drains, sources, down, alternating lateral, diagonal-free arrays.</summary>
        public void Step()
        {
            LastWork = 0; LastMovedUnits = 0; step++;
            // Flow is reported per step, so it is cleared for active cells and for every cell
            // that moved water in the previous step. A cell that drains empty keeps its old flow
            // until the next step.
            foreach (int at in active) { flowX[at] = 0; flowY[at] = 0; }
            foreach (int at in flowed) { flowX[at] = 0; flowY[at] = 0; }
            flowed.Clear();
            // Drains run before sources and flow, so water a source adds this step cannot be
            // drained until the next one.
            foreach (LiquidDrainDefinition drain in drains)
            {
                if (LastWork >= budget.MaxWorkPerStep) break; LastWork++;
                // A drain takes at most what its cell holds, so drained can never exceed what
                // entered the grid.
                int at = drain.Y * width + drain.X; int removed = Math.Min(units[at], drain.UnitsPerStep); SetUnits(at, units[at] - removed); this.drained += removed;
            }
            foreach (LiquidSourceDefinition source in sources)
            {
                if (LastWork >= budget.MaxWorkPerStep) break; LastWork++;
                // The request is the smallest of the room left in the total budget, the reserve
                // and the per-step rate; if no room is left, Acceptable returns 0.
                int at = source.Y * width + source.X; int acceptable = Acceptable(at, (int)Math.Min(budget.MaxTotalUnits - total, Math.Min(source.ReserveUnits, source.UnitsPerStep))); if (acceptable <= 0) continue;
                SetUnits(at, units[at] + acceptable); source.ReserveUnits -= acceptable; injected += acceptable;
            }
            // current is a snapshot, so cells first filled during this pass wait for the next
            // step.
            List<int> current = new List<int>(active); if (current.Count == 0) { cursor = 0; return; }
            // Starts at the first active index at or after cursor, wrapping to the front; with
            // active [3, 7, 9] and cursor 8 the search gives ~2, so 9 goes first, then 3 and 7.
            int start = current.BinarySearch(cursor); if (start < 0) start = ~start; if (start >= current.Count) start = 0;
            // Each cell is charged one unit plus one per lateral side, so three units must remain
            // before it is started.
            int processed = 0; while (processed < current.Count && LastWork + 3 <= budget.MaxWorkPerStep)
            {
                // A cell emptied earlier in this pass is skipped but still costs one work unit.
                int at = current[(start + processed) % current.Count]; processed++; LastWork++; if (units[at] == 0) continue; int x = at % width, y = at / width;
                // Falling is tried first with a full cell's worth, so water settles before it
                // spreads.
                if (y > 0) Transfer(at, at - width, UnitsPerFullCell);
                // Even steps try the left neighbour first and odd steps the right, so lateral
                // spread has no fixed bias.
                int order = (step & 1) == 0 ? -1 : 1;
                // Each side is offered half the difference in units, at most 4: 10 against 2
                // offers 4, and 5 against 2 offers 1. Checking x keeps a move from wrapping onto
                // the next row.
                for (int i = 0; i < 2; i++) { LastWork++; int dx = i == 0 ? order : -order; if (x + dx < 0 || x + dx >= width || units[at] == 0) continue; int to = at + dx; int target = Math.Min(4, Math.Max(0, (units[at] - units[to]) / 2)); Transfer(at, to, target); }
            }
            // The next pass resumes just after the last cell handled; in the example above, ending
            // at 7 sets cursor to 8.
            cursor = processed == 0 ? cursor : current[(start + processed - 1) % current.Count] + 1;
        }

        /// <summary>Copies active cells, sources, drains and the volume ledger into a checkpoint.</summary>
        public LiquidSnapshot Capture()
        {
            LiquidSnapshot snapshot = new LiquidSnapshot { Width = width, Height = height, Cursor = cursor, Step = step, InitialUnits = initial, InjectedUnits = injected, DrainedUnits = drained, Budget = budget.Clone(), Cells = new LiquidCellState[active.Count], Sources = new LiquidSourceDefinition[sources.Length], Drains = new LiquidDrainDefinition[drains.Length] };
            int at = 0; foreach (int index in active) snapshot.Cells[at++] = new LiquidCellState { Index = index, Units = units[index], FlowX = flowX[index], FlowY = flowY[index] };
            for (at = 0; at < sources.Length; at++) snapshot.Sources[at] = sources[at].Clone(); for (at = 0; at < drains.Length; at++) snapshot.Drains[at] = drains[at].Clone(); return snapshot;
        }

        public static DiscreteLiquidGrid Restore(LiquidSnapshot snapshot, Func<int, int, int> capacity)
        {
            if (snapshot == null || snapshot.Cells == null || snapshot.Budget == null || snapshot.InitialUnits < 0 || snapshot.InjectedUnits < 0 || snapshot.DrainedUnits < 0) throw new ArgumentException("Invalid liquid snapshot.");
            // The constructor revalidates and clones sources, drains, budget and ids; no
            // reservoirs are passed because cells are restored one by one below.
            DiscreteLiquidGrid grid = new DiscreteLiquidGrid(snapshot.Width, snapshot.Height, capacity, null, snapshot.Sources, snapshot.Drains, snapshot.Budget);
            // Injected may not exceed the total budget times the source limit, and drained may not
            // exceed what ever entered.
            if (snapshot.InitialUnits > grid.budget.MaxTotalUnits || snapshot.InjectedUnits > (long)grid.budget.MaxTotalUnits * grid.budget.MaxSources || snapshot.DrainedUnits > snapshot.InitialUnits + snapshot.InjectedUnits) throw new ArgumentException("Invalid bounded liquid volume ledger.");
            foreach (LiquidCellState cell in snapshot.Cells)
            {
                // Each cell must be in range, hold 1 to 16 units, appear only once, and fit the
                // active and total budgets.
                if (cell.Index < 0 || cell.Index >= grid.units.Length || cell.Units < 1 || cell.Units > UnitsPerFullCell || grid.units[cell.Index] != 0 || grid.active.Count >= grid.budget.MaxActiveCells || grid.total + cell.Units > grid.budget.MaxTotalUnits) throw new ArgumentException("Invalid liquid snapshot cell.");
                grid.SetUnits(cell.Index, cell.Units); grid.flowX[cell.Index] = cell.FlowX; grid.flowY[cell.Index] = cell.FlowY;
            }
            grid.initial = snapshot.InitialUnits; grid.injected = snapshot.InjectedUnits; grid.drained = snapshot.DrainedUnits;
            // Once all cells are loaded, total must equal initial plus injected minus drained, or
            // the snapshot is rejected.
            if (!grid.VolumeBalanced) throw new ArgumentException("Liquid snapshot volume ledger is inconsistent.");
            // A negative cursor becomes 0; any other value works, because Step searches for the
            // next active index at or after it.
            grid.cursor = Math.Max(0, snapshot.Cursor); grid.step = snapshot.Step; return grid;
        }
        /// <summary>
        /// Ids are compared ordinally and must be nonblank and at most 96 characters long.
        /// </summary>
        private static void Claim(string id, HashSet<string> ids) { if (string.IsNullOrWhiteSpace(id) || id.Length > 96 || !ids.Add(id)) throw new ArgumentException("Missing or duplicate LiquidId."); }
    }
}
