/*
 * Builds and runs a moving campaign transport: a set of cell children on one kinematic Rigidbody2D
 * that a CampaignTransportDrive moves along its stops. Create checks each cell's starting grid
 * cell against the world, then Initialize builds the body, the cells and the set of rail guide
 * cells. Each physics step either fails a train whose lowest bearing cells have lost their rails
 * or moves the body to Origin plus the drive's offset. A cell damaged to zero becomes moving world
 * debris, and support is then rebuilt by flood fill from the bearing cells, which breaks off
 * unsupported groups and fails the motor once any bearing cell is gone. Capture, ValidateState and
 * Restore save and reload the body, drive, cell and debris state together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeCampaignTransport : MonoBehaviour, IWorldLiquidObstacle
    {
        /// <summary>
        /// Filled in the same order as definition.Cells, so the state arrays and
        /// definition.Cells[i] in ValidateState line up with cells[i].
        /// </summary>
        readonly List<RuntimeCampaignTransportCell> cells = new List<RuntimeCampaignTransportCell>();
        /// <summary>
        /// Debris spawned from detached cells; Capture saves only the ids the world reports as
        /// positive.
        /// </summary>
        readonly List<WorldDebris> debris = new List<WorldDebris>(); CampaignTransportDefinition definition; CampaignTransportDrive drive;
        /// <summary>
        /// Grid cells that a train's lowest bearing cells must stand over; copied once from the
        /// definition's guide cells.
        /// </summary>
        readonly HashSet<Vector2Int> railGuides = new HashSet<Vector2Int>();
        /// <summary>
        /// lowestBearingRow is the smallest local y among bearing cells, and only cells on that row
        /// are checked against rails.
        /// </summary>
        BlockWorld world; Rigidbody2D body; int lowestBearingRow; PrototypeGameSession session;
        /// <summary>
        /// Receives the id "transportId:cellId", the material, the world position, the health and a
        /// flag that is true when the cell has just been detached.
        /// </summary>
        Action<string, BlockMaterial, Vector2, float, bool> sourceReceipt;
        public string Id => definition.Id; public bool BlocksLiquid => cells.Any(c => c.Attached); public bool Failed => drive.Failed; public CampaignTransportDrive Drive => drive;

        /// <summary>
        /// Validates the definition and requires a receipt callback, then refuses to build if any
        /// cell, placed at Origin plus the initial stop plus its local cell and floored, is outside
        /// the world or solid. E.g. origin (10.4,5), stop (2,0) and cell (1,1) give (13.4,6), which
        /// is checked at grid cell (13,6).
        /// </summary>
        public static RuntimeCampaignTransport Create(BlockWorld owner, Transform parent, CampaignTransportDefinition value, Action<string, BlockMaterial, Vector2, float, bool> resourceReceipt)
        {
            value.Validate();
            if (resourceReceipt == null) throw new ArgumentNullException(nameof(resourceReceipt));
            foreach (CampaignTransportCell c in value.Cells)
            {
                Vector2 uw = value.Origin + value.Stops[value.InitialStop] + c.Cell;
                if (!owner.Contains(Mathf.FloorToInt(uw.x), Mathf.FloorToInt(uw.y)) || owner.IsSolid(Mathf.FloorToInt(uw.x), Mathf.FloorToInt(uw.y))) throw new InvalidOperationException("Finite moving cell overlaps live terrain: " + value.Id + "/" + c.Id);
            }
            // The object is parented without keeping its world position, and Initialize runs on
            // the new component before it is returned.
            var go = new GameObject("Finite " + value.Kind + " " + value.Id); go.transform.SetParent(parent, false);
            var transport = go.AddComponent<RuntimeCampaignTransport>(); transport.Initialize(owner, value, resourceReceipt); return transport;
        }
        void Initialize(BlockWorld owner, CampaignTransportDefinition value, Action<string, BlockMaterial, Vector2, float, bool> receipt)
        {
            world = owner; definition = value; drive = new CampaignTransportDrive(value); sourceReceipt = receipt;
            foreach (Vector2Int bed in value.GuideCells) railGuides.Add(bed);
            // Enumerable.Min throws on an empty sequence, so Initialize needs at least one bearing
            // cell.
            lowestBearingRow = value.Cells.Where(c => c.Bearing).Min(c => c.Cell.y);
            // With no PrototypeGameSession among the parents this is null, and FixedUpdate then
            // runs whatever the play state.
            session = GetComponentInParent<PrototypeGameSession>();
            // Kinematic with frozen rotation while the drive works; FailMotor switches the body to
            // dynamic.
            body = gameObject.AddComponent<Rigidbody2D>(); body.bodyType = RigidbodyType2D.Kinematic; body.freezeRotation = true; body.interpolation = RigidbodyInterpolation2D.Interpolate; body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            // The start position is the same Origin plus offset that FixedUpdate sets, so the
            // first step does not jump.
            body.position = value.Origin + drive.Offset; float mass = 0f;
            foreach (CampaignTransportCell c in value.Cells)
            {
                // Each cell child sits at its local cell under this transform, so moving the body
                // moves every cell.
                var child = new GameObject("Finite transport cell " + c.Id); child.transform.SetParent(transform, false); child.transform.localPosition = c.Cell;
                var cell = child.AddComponent<RuntimeCampaignTransportCell>(); cell.Initialize(this, c); cells.Add(cell); mass += BlockMaterials.Mass(cell.Material);
            }
            // Mass is the sum of the cell materials' masses, never below 0.1.
            body.mass = Mathf.Max(0.1f, mass);
        }
        /// <summary>
        /// Passes a device switch to the drive and returns whatever the drive reports.
        /// </summary>
        public bool ApplyDevice(string id, bool applied) => drive.SetDevice(id, applied);

        void FixedUpdate()
        {
            // Stops while a session exists and is not playing, and after the motor fails, when
            // physics moves the now dynamic body.
            if (session && !session.Playing) return; if (drive.Failed) return;
            // A Train's real wheel/rail contact is a finite support relationship, not a suspended visual.
            if (definition.Kind == "Train")
                foreach (RuntimeCampaignTransportCell cell in cells) if (cell.Bearing && cell.Attached && cell.Cell.y == lowestBearingRow)
                {
                    // Samples 0.55 below the cell centre, just past its half-unit edge, so the
                    // point falls in the grid cell underneath. E.g. a cell at (7.5,3.5) samples
                    // (7.5,2.95), which is rail cell (7,2).
                    Vector2 below = (Vector2)cell.transform.position + Vector2.down * 0.55f;
                    Vector2Int rail = new Vector2Int(Mathf.FloorToInt(below.x), Mathf.FloorToInt(below.y));
                    // A wheel fails if the cell below is not a guide cell, is not solid, is leaves
                    // or has no health. One failing wheel fails the motor and skips this step's
                    // move.
                    if (!railGuides.Contains(rail) || !world.IsSolid(rail.x, rail.y) || world.GetMaterial(rail.x, rail.y) == BlockMaterial.Leaves || world.GetHealth(rail.x, rail.y) <= 0f) { FailMotor(); return; }
                }
            // The drive advances by the fixed step and returns an offset from Origin, and
            // MovePosition carries the kinematic body there.
            Vector2 position = definition.Origin + drive.Step(Time.fixedDeltaTime);
            body.MovePosition(position);
        }
        internal void Damage(RuntimeCampaignTransportCell cell, float damage, Vector2 impulse)
        {
            // Detached cells and non-finite or non-positive damage are ignored. Health is clamped
            // at zero, and the tint is refreshed.
            if (!cell.Attached || !float.IsFinite(damage) || damage <= 0) return; cell.Health = Mathf.Max(0, cell.Health - damage); cell.Refresh();
            // A surviving cell reports its new health. A cell at zero is detached alone with the
            // hit's impulse, and support is then rebuilt.
            if (cell.Health > 0) sourceReceipt?.Invoke(Id + ":" + cell.Id, cell.Material, cell.transform.position, cell.Health, false); else { Detach(new[] { cell }, impulse); RebuildBearingSupport(); }
        }
        /// <summary>
        /// Flood-fills four ways from every attached bearing cell through attached cells, and
        /// anything left unreached is broken off as debris.
        /// </summary>
        void RebuildBearingSupport()
        {
            // Keys are local cell positions, so two cells on one position would make ToDictionary
            // throw.
            var live = cells.Where(c => c.Attached).ToDictionary(c => c.Cell);
            var supported = new HashSet<Vector2Int>(); var todo = new Queue<Vector2Int>();
            foreach (RuntimeCampaignTransportCell cell in live.Values) if (cell.Bearing) { supported.Add(cell.Cell); todo.Enqueue(cell.Cell); }
            // Any detached bearing cell fails the motor, even while other bearing cells still
            // hold.
            foreach (RuntimeCampaignTransportCell cell in cells) if (cell.Bearing && !cell.Attached) FailMotor();
            while (todo.Count > 0)
            {
                var current = todo.Dequeue();
                foreach (Vector2Int next in new[] { current + Vector2Int.up, current + Vector2Int.right, current + Vector2Int.down, current + Vector2Int.left })
                    if (live.ContainsKey(next) && supported.Add(next)) todo.Enqueue(next);
            }
            var separate = live.Where(pair => !supported.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
            while (separate.Count > 0)
            {
                // Each chunk is capped at the world's chunk limit for the remaining count, so a
                // large unsupported group leaves in several chunks over further loop passes.
                int count = world.MovingMatterChunkLimit(separate.Count); var first = separate.First(); var part = new List<RuntimeCampaignTransportCell>();
                todo.Enqueue(first.Key); separate.Remove(first.Key);
                while (todo.Count > 0)
                {
                    Vector2Int current = todo.Dequeue(); part.Add(live[current]);
                    foreach (Vector2Int next in new[] { current + Vector2Int.up, current + Vector2Int.right, current + Vector2Int.down, current + Vector2Int.left })
                        if (part.Count + todo.Count < count && separate.Remove(next)) todo.Enqueue(next);
                }
                // Unsupported chunks get no extra impulse, only the body's velocity at their
                // origin.
                Detach(part, Vector2.zero);
            }
        }
        void FailMotor()
        {
            // Runs once: after the first call the drive is already failed.
            if (drive.Failed) return;
            drive.Fail(); body.bodyType = RigidbodyType2D.Dynamic; body.freezeRotation = false;
            // Sets the scale so that effective gravity is 62.5 whatever Physics2D.gravity is. E.g.
            // gravity -9.81 gives a scale of about 6.37, and the 0.01 floor keeps a zero gravity
            // from dividing by zero.
            body.gravityScale = 62.5f / Mathf.Max(0.01f, Mathf.Abs(Physics2D.gravity.y));
        }
        void Detach(IEnumerable<RuntimeCampaignTransportCell> broken, Vector2 impulse)
        {
            // The first cell's world position is the debris origin, and each offset is taken from
            // the first cell's local position, so the pieces keep their layout.
            var list = broken.ToArray(); Vector2 origin = list[0].transform.position; Vector2[] offsets = new Vector2[list.Length]; BlockMaterial[] materials = new BlockMaterial[list.Length]; float health = 0f;
            // Each piece adds at least 1 health, and each cell reports a zero-health detached
            // receipt before it hides.
            for (int i = 0; i < list.Length; i++) { offsets[i] = list[i].Cell - list[0].Cell; materials[i] = list[i].Material; health += Mathf.Max(1, list[i].Health); sourceReceipt?.Invoke(Id + ":" + list[i].Id, list[i].Material, list[i].transform.position, 0, true); list[i].Detach(); }
            // Debris starts with the body's velocity at its origin plus the impulse, and with the
            // body's rotation. Total health is clamped to 1..10000.
            var state = new DebrisState { position = origin, velocity = body.GetPointVelocity(origin) + impulse, rotation = body.rotation, health = Mathf.Clamp(health, 1, 10000), offsets = offsets, materials = materials }; SpawnDebris(state);
            // Mass is recomputed from the cells still attached, and with none left the body stops
            // simulating.
            body.mass = Mathf.Max(0.1f, cells.Where(c => c.Attached).Sum(c => BlockMaterials.Mass(c.Material)));
            body.simulated = cells.Any(c => c.Attached);
        }
        void SpawnDebris(DebrisState state) { debris.Add(world.SpawnMovingMatter(state)); }
        /// <summary>
        /// CellHealth and CellDetached follow the order of cells.
        /// </summary>
        public CampaignTransportState Capture()
        {
            return new CampaignTransportState
            {
                Id = Id,
                Drive = drive.Capture(),
                CellHealth = cells.Select(c => c.Health).ToArray(),
                CellDetached = cells.Select(c => !c.Attached).ToArray(),
                Position = body.position,
                Velocity = body.linearVelocity,
                Rotation = body.rotation,
                AngularVelocity = body.angularVelocity,
                DebrisIds = debris.Select(d => world.MovingMatterId(d)).Where(id => id > 0).ToArray()
            };
        }
        public void Restore(CampaignTransportState state)
        {
            // Validation throws before anything is changed, so a rejected checkpoint leaves this
            // transport as it was.
            ValidateState(state);
            // The debris list is rebuilt from the saved ids, which ValidateState requires the
            // world to resolve already.
            debris.Clear();
            drive.Restore(state.Drive);
            for (int i = 0; i < cells.Count; i++) cells[i].Restore(state.CellHealth[i], state.CellDetached[i]);
            body.bodyType = drive.Failed ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
            body.freezeRotation = !drive.Failed; body.position = state.Position; body.rotation = state.Rotation;
            body.linearVelocity = state.Velocity; body.angularVelocity = state.AngularVelocity;
            // Matches FailMotor's gravity scale when failed, and is zero while kinematic.
            body.gravityScale = drive.Failed ? 62.5f / Mathf.Max(0.01f, Mathf.Abs(Physics2D.gravity.y)) : 0;
            foreach (int id in state.DebrisIds) debris.Add(world.FindMovingMatter(id));
            body.mass = Mathf.Max(0.1f, cells.Where(c => c.Attached).Sum(c => BlockMaterials.Mass(c.Material)));
            body.simulated = cells.Any(c => c.Attached);
            // Pushes the pose set directly here into physics before the next query.
            Physics2D.SyncTransforms();
        }
        public void ValidateState(CampaignTransportState state)
        {
            // Rejects a mismatched id or array lengths, non-finite pose values, positions more
            // than 512 past the world's width or height, and debris ids that repeat or outnumber
            // the cells.
            if (state == null || state.Id != Id || state.CellHealth == null || state.CellHealth.Length != cells.Count || state.CellDetached == null || state.CellDetached.Length != cells.Count || !Finite(state.Position) || !Finite(state.Velocity) || !float.IsFinite(state.Rotation) || !float.IsFinite(state.AngularVelocity) || Mathf.Abs(state.Position.x) > world.Width + 512 || Mathf.Abs(state.Position.y) > world.Height + 512 || state.DebrisIds == null || state.DebrisIds.Length > cells.Count || state.DebrisIds.Distinct().Count() != state.DebrisIds.Length) throw new ArgumentException("Invalid finite transport checkpoint.");
            drive.ValidateState(state.Drive);
            bool separated = false;
            // Each health must lie between 0 and the authored maximum, and a zero-health cell must
            // be detached. separated records any detached bearing cell.
            for (int i = 0; i < cells.Count; i++) { if (!float.IsFinite(state.CellHealth[i]) || state.CellHealth[i] < 0 || state.CellHealth[i] > definition.Cells[i].Health || (state.CellHealth[i] <= 0 && !state.CellDetached[i])) throw new ArgumentException("Invalid finite transport cell checkpoint."); separated |= definition.Cells[i].Bearing && state.CellDetached[i]; }
            // A detached bearing cell needs a failed drive, and a working drive needs the body
            // within 0.05 of Origin plus its offset, which is where FixedUpdate keeps it.
            if ((separated && !state.Drive.Failed) || (!state.Drive.Failed && Vector2.Distance(state.Position, definition.Origin + state.Drive.Offset) > 0.05f)) throw new ArgumentException("Transport body disagrees with its finite drive/support state.");
            foreach (int id in state.DebrisIds)
            {
                WorldDebris attached = world.FindMovingMatter(id);
                // Every saved debris id must already resolve in the world, and its captured state
                // must pass the moving matter checks.
                if (!attached) throw new ArgumentException("Restore the shared world before its finite transport checkpoint.");
                MovingMatterPolicy.Validate(attached.Capture());
            }
        }
        static bool Finite(Vector2 p) => float.IsFinite(p.x) && float.IsFinite(p.y);
    }

    public sealed class RuntimeCampaignTransportCell : MonoBehaviour, IWorldDamageable
    {
        RuntimeCampaignTransport owner; CampaignTransportCell definition; BoxCollider2D area; SpriteRenderer visual;
        public string Id => definition.Id; public Vector2Int Cell => definition.Cell; public bool Bearing => definition.Bearing; public BlockMaterial Material { get; private set; }
        public float Health { get; internal set; } internal float AuthoredMaximumObserved060 => definition.Health; public bool Attached { get; private set; }
        internal void Initialize(RuntimeCampaignTransport host, CampaignTransportCell value)
        {
            // MaterialId must name a BlockMaterial member, since Enum.Parse throws otherwise.
            owner = host; definition = value; Material = (BlockMaterial)Enum.Parse(typeof(BlockMaterial), value.MaterialId); Health = value.Health; Attached = true;
            // A 0.98 size leaves a small gap between neighbouring cell colliders.
            area = gameObject.AddComponent<BoxCollider2D>(); area.size = Vector2.one * 0.98f; area.sharedMaterial = BlockMaterials.ContactMaterial(Material);
            visual = gameObject.AddComponent<SpriteRenderer>(); visual.sprite = WorldVisuals.Tile(Material, 0, false); visual.sortingOrder = 3; Refresh();
        }
        /// <summary>
        /// Tints the cell once health drops below half its authored value, e.g. under 50 of 100.
        /// </summary>
        internal void Refresh() { visual.color = Health < definition.Health * .5f ? new Color(.76f, .68f, .59f) : Color.white; }
        internal void Detach() { Attached = false; area.enabled = false; visual.enabled = false; }
        /// <summary>
        /// Sets health and visibility directly with no receipts; the owner then recomputes mass and
        /// simulation.
        /// </summary>
        internal void Restore(float hp, bool detached) { Health = hp; Attached = !detached; area.enabled = Attached; visual.enabled = Attached; Refresh(); }
        public void RestoreResourceHealth(float health)
        {
            // Zero health destroys an attached cell through the owner's Damage with at least 1
            // damage, so detachment, receipts and support rules all run. A positive value only
            // updates a cell that is still attached.
            if (!float.IsFinite(health) || health < 0 || health > definition.Health) throw new ArgumentException("Invalid restored finite resource cell health.");
            if (health <= 0)
            {
                if (Attached) owner.Damage(this, Mathf.Max(1, Health), Vector2.zero);
            }
            else if (Attached) { Health = health; Refresh(); }
        }
        /// <summary>
        /// Routed through the owner, which ignores damage to detached cells.
        /// </summary>
        public void ApplyWorldDamage(float damage, Vector2 impulse) => owner.Damage(this, damage, impulse);
    }
}
