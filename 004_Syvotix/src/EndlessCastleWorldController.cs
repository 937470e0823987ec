/*
 * Runs an endless vertical climb inside a fixed 32×128 block window by rolling that window upward
 * as heroes rise. The generator derives each 16-row segment's walls, stair planks, enemy spawns
 * and lights from the seed and the absolute segment index. The controller loads the first window
 * in Begin. On each Tick it tracks the highest floor reached and, once every hero is high enough,
 * rebases: terrain, room transforms, enemies and (through a callback) heroes and camera all move
 * down 32 units, and the two newly exposed top segments are built. OriginHeight records how far
 * the window has risen, and it links local coordinates, spawn ids and reward eligibility.
 */
using System;
using System.Collections.Generic;
using Syvotix.Campaign;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class EndlessCastleWorldController : IDisposable
    {
        /// <summary>
        /// Two segments, 32 units: each rebase shifts everything down by this and advances the
        /// window's first segment by 2.
        /// </summary>
        public const int RebaseDistance = EndlessCastleWorldGenerator.SegmentHeight * 2;
        /// <summary>
        /// Local Y the highest hero must reach before a rebase is considered.
        /// </summary>
        public const int RebaseAt = 72;
        public const int MaxLiveEnemies = 24;
        /// <summary>
        /// Live enemies keyed by spawn id, so a spawn is never instantiated twice while its entry
        /// remains.
        /// </summary>
        private readonly Dictionary<long, PrototypeEnemy> enemies = new Dictionary<long, PrototypeEnemy>();
        /// <summary>
        /// Room transforms keyed by absolute segment index, which stays stable across rebases.
        /// </summary>
        private readonly Dictionary<long, Transform> segments = new Dictionary<long, Transform>();
        private readonly Dictionary<long, EndlessCastleRevivePoint> revivePoints = new Dictionary<long, EndlessCastleRevivePoint>();
        /// <summary>
        /// Shared scratch list of keys to drop, reused by RetireDeadObjects and Rebase because a
        /// dictionary cannot be modified while it is being enumerated.
        /// </summary>
        private readonly List<long> dead = new List<long>();
        private BlockWorld world;
        private PrototypeGameSession session;
        private int seed;
        private string runId;
        private bool disposed;
        private Action<float> shiftActorsAndCamera;
        private Action<long, int> enemyDeath;
        private Action<long> floorProgress;
        public Transform OwnedRoot { get; private set; }
        public LevelLayout Layout { get; private set; }
        public Vector2 SafeStartPoint => Layout?.Spawn ?? Vector2.zero;
        /// <summary>
        /// Absolute world height of local y = 0, always a multiple of RebaseDistance.
        /// </summary>
        public long OriginHeight { get; private set; }
        public long MaxReachedFloor { get; private set; }
        /// <summary>
        /// Equals firstSegment * 4 + 1, the lowest spawn id of the window's first segment, since
        /// spawn ids are segment * 4 + slot + 1. For example, OriginHeight 64 gives first segment 4
        /// and threshold 17, so ids 1 to 16 belong to rolled-out segments.
        /// </summary>
        public long RetiredSpawnIdExclusive => OriginHeight / EndlessCastleWorldGenerator.SegmentHeight * (EndlessCastleWorldGenerator.SegmentCount / 2) + 1;
        /// <summary>
        /// Unity's overloaded bool skips destroyed actors as well as dead ones.
        /// </summary>
        public int LiveEnemyCount { get { int count = 0; foreach (var enemy in enemies.Values) if (enemy && enemy.Alive) count++; return count; } }
        public int RetainedSegmentCount => segments.Count;
        public int RetainedReceiptCount => enemies.Count;
        public IReadOnlyCollection<EndlessCastleRevivePoint> RevivePoints => revivePoints.Values;
        /// <summary>
        /// Must be called once before Tick. The reward and floor callbacks may be null, but the
        /// shift callback is required because Rebase invokes it unguarded.
        /// </summary>
        public void Begin(PrototypeGameSession game, BlockWorld terrain, Transform propParent, int runSeed, string stableRunId, Action<float> shiftWorldObjects, Action<long, int> rewardEnemyDeath, Action<long> reportFloor)
        {
            if (session || OwnedRoot) throw new InvalidOperationException("Castle controller is already initialized");
            if (!game || !terrain || string.IsNullOrWhiteSpace(stableRunId) || shiftWorldObjects == null) throw new ArgumentException("Castle needs a session, terrain, run id and origin-shift callback");
            session = game; world = terrain; seed = runSeed; runId = stableRunId; shiftActorsAndCamera = shiftWorldObjects; enemyDeath = rewardEnemyDeath; floorProgress = reportFloor; disposed = false; OriginHeight = 0;
            // Every room, shrine and enemy is parented under this root, so Dispose can destroy the
            // whole world by destroying it.
            OwnedRoot = new GameObject("Endless castle owned world props and enemies").transform; OwnedRoot.SetParent(propParent, false);
            // Layout is the plan's own layout object, so lights added later by BuildSegments land
            // in it.
            var plan = EndlessCastleWorldGenerator.CreateWindow(seed, 0); Layout = plan.Layout;
            world.RestoreSnapshot(EndlessCastleWorldGenerator.InitialSnapshot(plan));
            // Floor 1 is reported up front because Tick only reports floors above MaxReachedFloor.
            BuildSegments(plan); SpawnNewEnemies(plan); MaxReachedFloor = 1; floorProgress?.Invoke(1);
        }
        public void Tick(float highestLocalHeroY, float lowestLocalHeroY)
        {
            if (disposed || !world || !float.IsFinite(highestLocalHeroY) || !float.IsFinite(lowestLocalHeroY) || highestLocalHeroY < lowestLocalHeroY) return;
            // Absolute height is divided by the segment height and then made 1-based. For example,
            // OriginHeight 32 and hero Y 40 gives 72 / 16 = 4.5, which floors to 4, so floor 5.
            var floor = 1L + (long)Math.Floor(Math.Max(0d, (double)OriginHeight + highestLocalHeroY) / EndlessCastleWorldGenerator.SegmentHeight);
            if (floor > MaxReachedFloor) { MaxReachedFloor = floor; floorProgress?.Invoke(floor); }
            RetireDeadObjects();
            // Requiring the lowest hero at 48 or above guarantees that after the 32-unit shift
            // every hero is still at local y 16 or higher, inside the retained rows.
            if (highestLocalHeroY >= RebaseAt && lowestLocalHeroY >= RebaseAt - 24) Rebase();
        }
        /// <summary>
        /// Stair planks sit at absolute Y = step * 3 + 1. The method scans up to 8 steps from the
        /// actor's height and returns the first standing point at least 0.7 above the actor and
        /// below row 122. For example, with origin 0 and y 10, startStep is floor(9 / 3) = 3, whose
        /// plank is at (18, 10), giving (19.5, 11.625).
        /// </summary>
        public Vector2 LocalClimbGoal(Vector2 actorPosition)
        {
            var startStep = Math.Max(0L, (long)Math.Floor(((double)OriginHeight + actorPosition.y - 1d) / 3d));
            for (long step = startStep; step < startStep + 8; step++)
            {
                var support = EndlessCastleWorldGenerator.SupportForStep(step, OriginHeight / EndlessCastleWorldGenerator.SegmentHeight);
                var candidate = new Vector2(support.x + 1.5f, support.y + 1.625f);
                if (candidate.y > actorPosition.y + .7f && candidate.y < EndlessCastleWorldGenerator.Height - 6) return candidate;
            }
            // When no step qualifies, the goal is a point straight above the actor, at most 2
            // units higher and capped at row 121.
            return new Vector2(actorPosition.x, Mathf.Min(actorPosition.y + 2, EndlessCastleWorldGenerator.Height - 7));
        }
        /// <summary>
        /// A reward is paid only for a dead actor whose marker matches this run, whose spawn id is
        /// not retired, and which is still the instance registered for that id. The marker's
        /// TryClaim must also succeed. Failure at any check returns false without invoking the
        /// callback.
        /// </summary>
        public bool TryRewardDeath(PrototypeEnemy actor)
        {
            if (disposed || !actor || actor.Alive) return false;
            var marker = actor.GetComponent<EndlessCastleWorldReward>();
            if (!marker || marker.RunId != runId || marker.SpawnId < RetiredSpawnIdExclusive || !enemies.TryGetValue(marker.SpawnId, out var current) || current != actor || !marker.TryClaim()) return false;
            enemyDeath?.Invoke(marker.SpawnId, marker.Coins);
            return true;
        }
        private void RetireDeadObjects()
        {
            // `!pair.Value` is true for enemies whose GameObject has been destroyed elsewhere, and
            // those entries are pruned here.
            dead.Clear(); foreach (var pair in enemies) if (!pair.Value) dead.Add(pair.Key);
            foreach (var id in dead) enemies.Remove(id);
        }
        private void SpawnNewEnemies(EndlessCastleWorldPlan plan)
        {
            foreach (var spawn in plan.Spawns)
            {
                if (enemies.ContainsKey(spawn.SpawnId)) continue;
                // After a rebase, only the top two segments of the window are new. For example,
                // origin 32 gives first segment 2 and threshold 2 + 8 - 2 = 8, so only segments 8
                // and 9 spawn enemies.
                if (OriginHeight > 0 && spawn.Segment < OriginHeight / EndlessCastleWorldGenerator.SegmentHeight + EndlessCastleWorldGenerator.SegmentCount - 2) continue;
                // Hitting the cap stops the whole pass rather than skipping one spawn. Skipped
                // spawns are not retried for segments that were already passed.
                if (LiveEnemyCount >= MaxLiveEnemies) return;
                if (!EndlessCastleWorldActors.TrySpawn(session, OwnedRoot, spawn, out var actor)) throw new InvalidOperationException("Castle enemy could not spawn: " + spawn.Kind);
                actor.EquipmentUserId = "castle:" + runId + ":" + spawn.SpawnId;
                actor.gameObject.AddComponent<EndlessCastleWorldReward>().Initialize(runId, spawn);
                // Segment / SegmentCount is integer division, so the bonus rises in 0.12 steps
                // every 8 segments and is capped at 2.5×. For example, segment 20 gives 20 / 8 =
                // 2, which yields 1.24×.
                var tierBonus = 1 + Mathf.Min(1.5f, spawn.Segment / EndlessCastleWorldGenerator.SegmentCount * .12f);
                actor.RestoreHealth(actor.Health * tierBonus);
                enemies.Add(spawn.SpawnId, actor);
            }
        }
        /// <summary>
        /// Only segments missing from the dictionary are created, so after a rebase the six
        /// retained rooms are reused and just the two new ones are built.
        /// </summary>
        private void BuildSegments(EndlessCastleWorldPlan plan)
        {
            for (int i = 0; i < EndlessCastleWorldGenerator.SegmentCount; i++)
            {
                var segment = plan.FirstSegment + i;
                if (segments.ContainsKey(segment)) continue;
                var room = new GameObject("Castle floor " + (segment + 1)).transform; room.SetParent(OwnedRoot, false);
                // Window index i maps to local Y i * 16. Retained rooms land on the same slots
                // because Rebase lowers them by exactly two slots.
                room.localPosition = Vector2.up * (i * EndlessCastleWorldGenerator.SegmentHeight);
                EndlessCastleWorldPixels.BuildRoom(room, EndlessCastleWorldGenerator.Variant(seed, segment));
                segments.Add(segment, room);
                // Odd segments get a revive shrine on their first stair step. For example, segment
                // 1 uses step (16 + 1) / 3 = 5, whose plank is column 18 at height 16.
                if ((segment & 1L) == 1)
                {
                    var support = EndlessCastleWorldGenerator.SupportForStep((segment * EndlessCastleWorldGenerator.SegmentHeight + 1) / 3, plan.FirstSegment);
                    var point = new GameObject("Native revive shrine floor " + (segment + 1));
                    point.transform.SetParent(room, false); point.transform.position = new Vector2(support.x + 1.5f, support.y + 1);
                    var revive = point.AddComponent<EndlessCastleRevivePoint>(); revive.Initialize(segment); revivePoints.Add(segment, revive);
                }
            }
            // Lights are re-added for every surviving shrine on each call. This relies on Begin's
            // fresh layout or on CopyLayout clearing Lights just before.
            foreach (var revive in revivePoints.Values) if (revive) Layout.Lights.Add(new LevelLight { Position = revive.StandingPosition, Radius = 3.5f, Intensity = .6f, R = .3f, G = .9f, B = 1 });
        }
        /// <summary>
        /// The order matters here. The snapshot is captured before anything moves. OriginHeight is
        /// updated before SpawnNewEnemies, because its segment filter and RetiredSpawnIdExclusive
        /// read it. CopyLayout runs before BuildSegments, because it clears the lights that
        /// BuildSegments re-adds.
        /// </summary>
        private void Rebase()
        {
            var currentSnapshot = world.CaptureSnapshot();
            // Checked arithmetic throws instead of wrapping when the climb height overflows long.
            var nextOrigin = checked(OriginHeight + RebaseDistance);
            var nextPlan = EndlessCastleWorldGenerator.CreateWindow(seed, nextOrigin / EndlessCastleWorldGenerator.SegmentHeight);
            var nextSnapshot = EndlessCastleWorldGenerator.ShiftSnapshot(currentSnapshot, nextPlan, RebaseDistance);
            var shift = Vector2.down * RebaseDistance;
            var liveStart = nextOrigin / EndlessCastleWorldGenerator.SegmentHeight;
            // Rooms below the new first segment leave the window, and their revive shrines are
            // removed with them.
            dead.Clear(); foreach (var pair in segments) if (pair.Key < liveStart) dead.Add(pair.Key);
            foreach (var id in dead) { Remove(segments[id].gameObject); segments.Remove(id); revivePoints.Remove(id); }
            foreach (var segment in segments.Values) segment.position += (Vector3)shift;
            dead.Clear();
            foreach (var pair in enemies)
            {
                var actor = pair.Value;
                var marker = actor ? actor.GetComponent<EndlessCastleWorldReward>() : null;
                // Enemies are dropped if they are destroyed, unmarked, or from a retired segment.
                // They are also dropped if they are below y 33, which would put them under row 1
                // after the shift. For example, y 40 becomes 8 and is kept, while y 30 is removed.
                if (!actor || !marker || marker.Segment < liveStart || actor.Body.position.y < EndlessCastleWorldGenerator.SegmentHeight * 2 + 1)
                { if (actor) Remove(actor.gameObject); dead.Add(pair.Key); continue; }
                actor.Body.position += shift; actor.transform.position = actor.Body.position; actor.OnFloatingOriginShift(shift);
            }
            foreach (var id in dead) enemies.Remove(id);
            // The callback receives the negative distance, matching the downward shift applied to
            // rooms and enemies here.
            OriginHeight = nextOrigin; shiftActorsAndCamera(-RebaseDistance);
            world.RestoreSnapshot(nextSnapshot); CopyLayout(nextPlan.Layout, nextSnapshot); BuildSegments(nextPlan); SpawnNewEnemies(nextPlan);
            // Transforms were moved directly, so physics is synced before the next simulation
            // step.
            Physics2D.SyncTransforms();
        }
        /// <summary>
        /// The existing Layout object is filled in place rather than replaced. Blocks come from the
        /// shifted snapshot, not from the replacement plan, so terrain damage in retained rows
        /// carries over.
        /// </summary>
        private void CopyLayout(LevelLayout replacement, WorldSnapshot snapshot)
        {
            Layout.Blocks = new BlockMaterial[snapshot.cells.Length]; Layout.RequiresSupport = new bool[snapshot.cells.Length];
            for (int i = 0; i < snapshot.cells.Length; i++) { Layout.Blocks[i] = snapshot.cells[i].material; Layout.RequiresSupport[i] = snapshot.cells[i].requiresSupport; }
            Layout.Spawn = replacement.Spawn; Layout.Exit = replacement.Exit; Layout.Lights.Clear(); Layout.Lights.AddRange(replacement.Lights);
            Layout.RecoveryAnchors.Clear(); Layout.RecoveryAnchors.AddRange(replacement.RecoveryAnchors); Layout.SafeRoute.Clear(); Layout.SafeRoute.AddRange(replacement.SafeRoute);
        }
        /// <summary>
        /// Repeated calls do nothing. Enemies are destroyed individually before the root, and all
        /// references are cleared afterward.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            foreach (var enemy in enemies.Values) if (enemy) Remove(enemy.gameObject);
            if (OwnedRoot) Remove(OwnedRoot.gameObject);
            enemies.Clear(); segments.Clear(); revivePoints.Clear(); OwnedRoot = null; world = null; session = null; Layout = null;
        }
        /// <summary>
        /// Deactivating first hides the object at once, since Destroy is deferred to the end of the
        /// frame. DestroyImmediate is used outside play mode, where Destroy is not allowed.
        /// </summary>
        private static void Remove(GameObject obj) { if (!obj) return; obj.SetActive(false); if (Application.isPlaying) UnityEngine.Object.Destroy(obj); else UnityEngine.Object.DestroyImmediate(obj); }
    }
    public readonly struct EndlessCastleWorldSpawn
    {
        public readonly long SpawnId; public readonly long Segment; public readonly EndlessCastleEnemyKind Kind; public readonly Vector2 Position;
        /// <summary>
        /// Each segment reserves four ids. For example, segment 5 slot 2 gives 5 * 4 + 2 + 1 = 23,
        /// so ids start at 1 and the window's slots 0 to 2 never collide across segments.
        /// </summary>
        public EndlessCastleWorldSpawn(long segment, int slot, EndlessCastleEnemyKind kind, Vector2 position) { Segment = segment; SpawnId = checked(segment * 4 + slot + 1); Kind = kind; Position = position; }
    }
    public sealed class EndlessCastleWorldPlan
    {
        /// <summary>
        /// Supports holds the step planks below the reserved top rows, ReservedSupports holds those
        /// inside them, and FirstSegment is the absolute index of the window's bottom segment.
        /// </summary>
        public readonly LevelLayout Layout; public readonly List<EndlessCastleWorldSpawn> Spawns; public readonly List<Vector2Int> Supports; public readonly List<Vector2Int> ReservedSupports; public readonly long FirstSegment;
        public EndlessCastleWorldPlan(LevelLayout layout, List<EndlessCastleWorldSpawn> spawns, List<Vector2Int> supports, List<Vector2Int> reservedSupports, long firstSegment) { Layout = layout; Spawns = spawns; Supports = supports; ReservedSupports = reservedSupports; FirstSegment = firstSegment; }
    }
    public static class EndlessCastleWorldGenerator
    {
        public const int Width = 32, Height = 128, SegmentHeight = 16, SegmentCount = 8, ReservedTopRows = 6;
        /// <summary>
        /// Columns for consecutive stair steps zigzag right and then back left, repeating every
        /// eight steps.
        /// </summary>
        private static readonly int[] StairX = { 6, 10, 14, 18, 22, 18, 14, 10 };
        /// <summary>
        /// Mixes the absolute segment index with the seed through xor-shift and multiply rounds and
        /// keeps the low two bits, giving a deterministic variant from 0 to 3 for the same seed and
        /// segment.
        /// </summary>
        public static int Variant(int seed, long segment) { unchecked { ulong x = (ulong)segment + (uint)seed * 2654435769UL; x = (x ^ (x >> 30)) * 13787848793156543929UL; x = (x ^ (x >> 27)) * 10723151780598845931UL; return (int)((x ^ (x >> 31)) & 3); } }
        public static Vector2Int SupportForStep(long step, long firstSegment = 0)
        {
            if (step < 0 || firstSegment < 0) throw new ArgumentOutOfRangeException(nameof(step));
            // Absolute height step * 3 + 1 is made window-local by subtracting the window base.
            // For example, step 10 with first segment 2 gives column 14 and local y 31 - 32 = -1,
            // so local results can be negative.
            int column = (int)(step % StairX.Length); long localY = step * 3 + 1 - firstSegment * SegmentHeight;
            if (localY < int.MinValue || localY > int.MaxValue) throw new ArgumentOutOfRangeException(nameof(step));
            return new Vector2Int(StairX[column], (int)localY);
        }
        public static EndlessCastleWorldPlan CreateWindow(int seed, long firstSegment)
        {
            // The upper bound keeps segment * SegmentHeight within long for every segment in the
            // window.
            if (firstSegment < 0 || firstSegment > long.MaxValue / SegmentHeight - SegmentCount) throw new ArgumentOutOfRangeException(nameof(firstSegment));
            var layout = new LevelLayout { LevelId = "ENDLESS_CASTLE", Width = Width, Height = Height, Objective = "Climb the haunted castle", Blocks = new BlockMaterial[Width * Height], RequiresSupport = new bool[Width * Height], Verticality = Height };
            var spawns = new List<EndlessCastleWorldSpawn>(SegmentCount * 3); var supports = new List<Vector2Int>(SegmentCount * 6 - 5); var reserved = new List<Vector2Int>(2);
            for (int replica = 0; replica < SegmentCount; replica++)
            {
                long segment = firstSegment + replica; int localBase = replica * SegmentHeight; int variant = Variant(seed, segment);
                for (int y = localBase; y < localBase + SegmentHeight; y++)
                {
                    Set(0, y, BlockMaterial.StoneMasonry); Set(Width - 1, y, BlockMaterial.StoneMasonry);
                    Set(1, y, BlockMaterial.Stone); Set(Width - 2, y, BlockMaterial.Stone);
                    // Every fourth row leaves the inner wall column empty. Variant 1 makes the
                    // left inner wall wood, and variant 2 makes the right one wood.
                    if (y % 4 != 2) { Set(2, y, variant == 1 ? BlockMaterial.Wood : BlockMaterial.Stone); Set(Width - 3, y, variant == 2 ? BlockMaterial.Wood : BlockMaterial.Stone); }
                }
                // The first step is the lowest whose plank height 3 * step + 1 reaches the segment
                // base, and the loop stops at the next base, so each step belongs to exactly one
                // segment. Segment 0 gets steps 0 to 4 at heights 1, 4, 7, 10 and 13.
                for (long step = Math.Max(0, (segment * SegmentHeight + 1) / 3); step * 3 + 1 < (segment + 1) * SegmentHeight; step++)
                {
                    var support = SupportForStep(step, firstSegment); if (support.y < Height - ReservedTopRows) supports.Add(support); else reserved.Add(support);
                    for (int x = support.x; x < support.x + 3; x++) Set(x, support.y, BlockMaterial.StoneMasonry);
                    // Every fourth step adds wooden side ledges flagged as requiring support.
                    if (step % 4 == 1) { for (int x = 3; x < 6; x++) Set(x, support.y, BlockMaterial.Wood, true); for (int x = 25; x < 29; x++) Set(x, support.y, variant == 3 ? BlockMaterial.Wood : BlockMaterial.Wood, true); }
                }
                // The two skeletons stand on the steps nearest 7 and 12 rows above the segment
                // base. For segment 0 these are steps 2 and 4, at heights 7 and 13.
                var skeleton = SupportForStep((segment * SegmentHeight + 7) / 3, firstSegment); var skeleton2 = SupportForStep((segment * SegmentHeight + 12) / 3, firstSegment);
                spawns.Add(new EndlessCastleWorldSpawn(segment, 0, EndlessCastleEnemyKind.Skeleton, new Vector2(skeleton.x + 1.5f, skeleton.y + 1.65f)));
                spawns.Add(new EndlessCastleWorldSpawn(segment, 1, EndlessCastleEnemyKind.Ghost, new Vector2(25.5f, localBase + 11.5f)));
                spawns.Add(new EndlessCastleWorldSpawn(segment, 2, EndlessCastleEnemyKind.Skeleton, new Vector2(skeleton2.x + 1.5f, skeleton2.y + 1.65f)));
                layout.Lights.Add(new LevelLight { Position = new Vector2(4.4f, localBase + 5), Radius = 7, Intensity = .7f, R = 1, G = .57f, B = .24f });
                layout.Lights.Add(new LevelLight { Position = new Vector2(27.4f, localBase + 12), Radius = 7, Intensity = .65f, R = .45f, G = .7f, B = 1 });
            }
            // Only the very first window gets a solid floor row. Later windows' bottom rows come
            // from the shifted snapshot.
            for (int x = 0; firstSegment == 0 && x < Width; x++) Set(x, 0, BlockMaterial.StoneMasonry);
            layout.LightingZones.Add(new LevelLightingZone { Position = Vector2.zero, Size = new Vector2(Width, Height), Ambient = .27f });
            // The spawn point is above the lowest non-reserved plank, using the same standing
            // offset as LocalClimbGoal.
            var first = supports[0]; layout.Spawn = new Vector2(first.x + 1.5f, first.y + 1.625f); layout.Exit = new Vector2(16, Height - 4);
            for (int x = 0; x < Width; x++) layout.SafeRoute.Add(new Vector2Int(x, first.y + 1));
            foreach (var support in supports) layout.RecoveryAnchors.Add(new Vector2(support.x + 1.5f, support.y + 1.625f));
            layout.SafeRouteLength = supports.Count * 4; layout.EnemiesPer100RouteCells = 9.4f;
            return new EndlessCastleWorldPlan(layout, spawns, supports, reserved, firstSegment);

            // Coordinates outside the window are ignored silently. Cells are stored row-major at y
            // * Width + x.
            void Set(int x, int y, BlockMaterial material, bool supported = false)
            {
                if (x >= 0 && x < Width && y >= 0 && y < Height) { layout.Blocks[y * Width + x] = material; layout.RequiresSupport[y * Width + x] = supported; }
            }
        }
        /// <summary>
        /// Builds a fresh terrain state from the layout, with each cell at full health for its
        /// material. Every masonry cell becomes a foundation, and entity ids, collapses, debris and
        /// barrels start empty.
        /// </summary>
        public static WorldSnapshot InitialSnapshot(EndlessCastleWorldPlan plan)
        {
            var cells = new CellState[Width * Height]; var foundations = new List<int>();
            for (int i = 0; i < cells.Length; i++) { var material = plan.Layout.Blocks[i]; cells[i] = new CellState { material = material, health = BlockMaterials.Health(material), requiresSupport = plan.Layout.RequiresSupport[i] }; if (material == BlockMaterial.StoneMasonry) foundations.Add(i); }
            return new WorldSnapshot { width = Width, height = Height, cells = cells, foundations = foundations.ToArray(), nextEntityId = 1, pendingCollapses = Array.Empty<PendingCollapseState>(), debris = Array.Empty<DebrisState>(), barrels = Array.Empty<BarrelState>() };
        }
        public static WorldSnapshot ShiftSnapshot(WorldSnapshot source, EndlessCastleWorldPlan replacement, int distance)
        {
            // The distance must be a whole number of segments and smaller than the window. A
            // rebase passes 32.
            if (source == null || source.width != Width || source.height != Height || source.cells == null || source.cells.Length != Width * Height || distance <= 0 || distance >= Height || distance % SegmentHeight != 0) throw new ArgumentException("Invalid castle rolling window", nameof(source));
            var target = InitialSnapshot(replacement); int keep = Height - distance;
            // Source rows distance to 127 overwrite target rows 0 to keep - 1. For a distance of
            // 32, rows 32 to 127 become rows 0 to 95, while rows 96 to 127 keep the freshly
            // generated cells from the replacement plan.
            Array.Copy(source.cells, distance * Width, target.cells, 0, keep * Width);
            // Foundations are source indices moved down by distance * Width, dropping those that
            // scroll off, plus every masonry cell in the result. The HashSet removes duplicates,
            // so the array order is unspecified.
            var foundations = new HashSet<int>(); foreach (var f in source.foundations ?? Array.Empty<int>()) if (f >= distance * Width && f < Width * Height) foundations.Add(f - distance * Width); for (int i = 0; i < target.cells.Length; i++) if (target.cells[i].material == BlockMaterial.StoneMasonry) foundations.Add(i);
            target.foundations = new int[foundations.Count]; foundations.CopyTo(target.foundations); target.nextEntityId = source.nextEntityId;
            // Collapse seeds are shifted the same way, and a pending collapse is discarded only
            // when none of its seeds survive.
            var pending = new List<PendingCollapseState>(); foreach (var item in source.pendingCollapses ?? Array.Empty<PendingCollapseState>()) { var seeds = new List<int>(); foreach (var s in item.seeds ?? Array.Empty<int>()) if (s >= distance * Width && s < Width * Height) seeds.Add(s - distance * Width); if (seeds.Count > 0) pending.Add(new PendingCollapseState { seeds = seeds.ToArray(), remaining = item.remaining, impulse = item.impulse, center = item.center + Vector2.down * distance }); } target.pendingCollapses = pending.ToArray();
            // Debris is kept if its Y lies between the shift distance and 8 above the window top,
            // and it is moved down by the distance. Barrels below use the same rule.
            var debris = new List<DebrisState>(); foreach (var d in source.debris ?? Array.Empty<DebrisState>()) if (d.position.y >= distance && d.position.y < Height + SegmentHeight / 2) debris.Add(new DebrisState { id = d.id, aggregate = d.aggregate, position = d.position + Vector2.down * distance, velocity = d.velocity, rotation = d.rotation, angularVelocity = d.angularVelocity, health = d.health, offsets = d.offsets, materials = d.materials }); target.debris = debris.ToArray();
            var barrels = new List<BarrelState>(); foreach (var b in source.barrels ?? Array.Empty<BarrelState>()) if (b.position.y >= distance && b.position.y < Height + SegmentHeight / 2) barrels.Add(new BarrelState { id = b.id, position = b.position + Vector2.down * distance, velocity = b.velocity, rotation = b.rotation, angularVelocity = b.angularVelocity, health = b.health, radius = b.radius, actorRadius = b.actorRadius, damage = b.damage, impulse = b.impulse, fuse = b.fuse, remainingFuse = b.remainingFuse, armed = b.armed }); target.barrels = barrels.ToArray();
            return target;
        }
    }
}
