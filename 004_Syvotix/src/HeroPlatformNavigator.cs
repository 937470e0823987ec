/*
 * Plans routes for a hero across block terrain and loose physical props, and fires a demolition
 * rocket. Each frame, Next replans while the hero is grounded if the replan time is due or the
 * goal has moved more than 1.5 units. A plan snapshots nearby colliders, then runs a best-first
 * search over stand cells linked by Walk, Climb, Jump and optional Breach moves. The path is
 * stored as a Step list, and a cursor moves through it as the hero reaches each target. World cell
 * changes and Invalidate only bring the replan time forward. HeroSuperRocket is a self-moving
 * projectile that raycasts its own path and explodes on a hit or when its lifetime runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;

namespace Syvotix {
// Conservative terrain-and-character-space navigation on the block grid.
// The hero's centre is higher than his feet, so every candidate stand cell is
// checked against the full navigation body size rather than a point.
// Dynamic physical obstacles are captured once per plan and treated as
// temporary grid support and blocking volume while they occupy the route.
public sealed class HeroPlatformNavigator : System.IDisposable {
    private readonly BlockWorld world;
    private readonly PrototypeHeroController hero;
    private readonly List<Step> route = new List<Step>();
    /// <summary>
    /// Caches whether each feet cell is standable. The answer depends on the obstacles captured for
    /// the current plan, so Plan clears it every time.
    /// </summary>
    private readonly Dictionary<Vector2Int, bool> standCache = new Dictionary<Vector2Int, bool>();
    /// <summary>
    /// Reused buffer for the OverlapBox query, so capturing obstacles does not allocate a new list
    /// each plan.
    /// </summary>
    private readonly List<Collider2D> physicalCandidates = new List<Collider2D>(128);
    private readonly List<PhysicalObstacle> physicalObstacles = new List<PhysicalObstacle>(32);
    /// <summary>
    /// Index of the step currently being followed. It advances in Next or ReachedStep, and Plan
    /// resets it to 0.
    /// </summary>
    private int cursor;
    private bool goalReached;
    /// <summary>
    /// Time at or after which Next may replan. It starts at 0, so the first grounded Next always
    /// plans.
    /// </summary>
    private float nextPlan;
    /// <summary>
    /// Goal used for the current route. Next compares against it to replan when the target moves.
    /// </summary>
    private Vector2 plannedGoal;
    public int ExpandedNodes { get; private set; }
    public bool HasRoute => cursor < route.Count;
    public string Diagnostics => "expanded=" + ExpandedNodes + ", cursor=" + cursor + "/" + route.Count + (HasRoute ? ", step=" + route[cursor].Action + " " + route[cursor].Target : "");
    public enum ActionKind { Walk, Jump, Climb, Breach }
    /// <summary>
    /// Move holds ±1 for Walk and Breach, dx for Climb, and a signed fraction of run speed for
    /// Jump. Duration is set only for Jump and Climb. Obstacle is set only for Breach.
    /// </summary>
    public struct Step { public ActionKind Action; public Vector2 Start, Target, Obstacle; public float Move; public float Duration; }
    // Obstacle health is read once per capture. World cell callbacks only
    // schedule a fresh plan, so no planning happens inside a world callback.
    private struct PhysicalObstacle { public Collider2D Collider; public Bounds Bounds; public bool Breachable; public float Health; }

    public HeroPlatformNavigator(BlockWorld terrain, PrototypeHeroController controlled) {
        world = terrain;
        hero = controlled;
        world.CellChanged += Changed;
    }

    /// <summary>
    /// Mathf.Min only brings a replan earlier and never delays one already due. For example, with
    /// nextPlan at 5.0 and a change at time 2.0, the next plan happens at 2.1.
    /// </summary>
    private void Changed(int x, int y, BlockMaterial material) { nextPlan = Mathf.Min(nextPlan, Time.time + 0.1f); }
    /// <summary>
    /// The Unity bool check skips unsubscribing when the world object has already been destroyed.
    /// </summary>
    public void Dispose() { if (world) world.CellChanged -= Changed; }
    public void Invalidate() { nextPlan = Mathf.Min(nextPlan, Time.time + 0.05f); }
    public static bool IsTerrainCollider(Collider2D collider, BlockWorld terrain) {
        // && binds tighter than ||, so a collider counts as terrain if it sits on the world's own
        // object, or if it merges into a composite whose parent chain contains this same
        // BlockWorld.
        return collider && terrain && (collider.gameObject == terrain.gameObject || collider.compositeOperation == Collider2D.CompositeOperation.Merge && collider.GetComponentInParent<BlockWorld>() == terrain);
    }

    // Live actors, explosive barrels and equipment occupied by a hero are never
    // breached; story props only while they are intact destroy targets.
    // Anything else is breachable when it accepts world damage.
    public static bool CanBreachCollider(Collider2D collider) {
        // Triggers, actors and barrels are rejected before anything else. A collider on any of
        // these is never breachable, whatever else it carries.
        if (!collider || collider.isTrigger || collider.GetComponentInParent<PrototypeActor>() || collider.GetComponentInParent<ExplosiveBarrel>()) return false;
        AlphaStoryObjectController story = collider.GetComponentInParent<AlphaStoryObjectController>();
        // Story objects are decided here alone; the equipment and damageable checks below never
        // apply to them.
        if (story) return story.Kind == "DestroyProp" && !story.Destroyed;
        RuntimeSharedEquipment shared = collider.GetComponentInParent<RuntimeSharedEquipment>();
        if (shared && shared.Occupant && shared.Occupant.IsHero) return false;
        // Any MonoBehaviour on the collider or its parents that implements IWorldDamageable is
        // enough.
        foreach (MonoBehaviour behaviour in collider.GetComponentsInParent<MonoBehaviour>()) if (behaviour is IWorldDamageable) return true;
        return false;
    }

    /// <summary>
    /// Health is looked up in this order: story object, shared equipment, debris, then a flat 100
    /// for anything else.
    /// </summary>
    private static float PhysicalHealth(Collider2D collider) {
        AlphaStoryObjectController story = collider.GetComponentInParent<AlphaStoryObjectController>();
        if (story) return story.Health;
        RuntimeSharedEquipment shared = collider.GetComponentInParent<RuntimeSharedEquipment>();
        if (shared) return shared.Health;
        WorldDebris debris = collider.GetComponentInParent<WorldDebris>();
        if (debris) return debris.Capture().health;
        return 100f;
    }

    /// <summary>
    /// Collects solid colliders in a 68 by 40 box centred on the hero. It skips the hero's own
    /// rigidbody, actors, terrain, and anything physics is told not to collide with the hero's
    /// BoxCollider2D. Bounds are copied now, but later checks still read Collider.enabled live, so
    /// a collider disabled mid-plan stops counting.
    /// </summary>
    private void CapturePhysicalObstacles(Vector2 position) {
        physicalCandidates.Clear();
        physicalObstacles.Clear();
        Physics2D.OverlapBox(position, new Vector2(68f, 40f), 0f, ContactFilter2D.noFilter, physicalCandidates);
        BoxCollider2D mover = hero.GetComponent<BoxCollider2D>();
        foreach (Collider2D candidate in physicalCandidates) {
            if (!candidate || !candidate.enabled || candidate.isTrigger || candidate.attachedRigidbody == hero.Body || candidate.GetComponentInParent<PrototypeActor>() || IsTerrainCollider(candidate, world)) continue;
            if (mover && (Physics2D.GetIgnoreCollision(mover, candidate) || Physics2D.GetIgnoreLayerCollision(mover.gameObject.layer, candidate.gameObject.layer))) continue;
            physicalObstacles.Add(new PhysicalObstacle { Collider = candidate, Bounds = candidate.bounds, Breachable = CanBreachCollider(candidate), Health = PhysicalHealth(candidate) });
        }
    }

    private static bool IntersectsBody(Bounds obstacle, Vector2 center, Vector2 size) {
        // Axis-aligned overlap test with the body shrunk by 0.04 on every side, so a body merely
        // touching an edge does not count as overlapping.
        return center.x + size.x * 0.5f - 0.04f > obstacle.min.x && center.x - size.x * 0.5f + 0.04f < obstacle.max.x && center.y + size.y * 0.5f - 0.04f > obstacle.min.y && center.y - size.y * 0.5f + 0.04f < obstacle.max.y;
    }

    /// <summary>
    /// A prop supports a feet cell when its top is within 0.1 of the cell's floor line and the
    /// cell's centre column x + 0.5 lies strictly inside its horizontal extent.
    /// </summary>
    private bool PhysicalSupport(in Vector2Int feet) {
        foreach (PhysicalObstacle item in physicalObstacles) {
            PhysicalObstacle support = item;
            if (support.Collider && support.Collider.enabled && Mathf.Abs(support.Bounds.max.y - feet.y) < 0.1f && feet.x + 0.5f > support.Bounds.min.x && feet.x + 0.5f < support.Bounds.max.x) return true;
        }
        return false;
    }

    /// <summary>
    /// A cell counts as solid if the world says so or if its centre point lies strictly inside an
    /// enabled obstacle's bounds.
    /// </summary>
    private bool SolidPoint(in int x, in int y) {
        if (world.IsSolid(x, y)) return true;
        foreach (PhysicalObstacle item in physicalObstacles) {
            PhysicalObstacle solid = item;
            if (solid.Collider && solid.Collider.enabled && x + 0.5f > solid.Bounds.min.x && x + 0.5f < solid.Bounds.max.x && y + 0.5f > solid.Bounds.min.y && y + 0.5f < solid.Bounds.max.y) return true;
        }
        return false;
    }

    private Vector2 Size => hero.NavigationBodySize;
    /// <summary>
    /// Converts a feet cell to a body centre, lifted 0.025 off the floor. For example, with a body
    /// height of 1.8, cell (3,5) maps to (3.5, 5.925).
    /// </summary>
    private Vector2 Center(in Vector2Int p) { return new Vector2(p.x + .5f, p.y + Size.y * .5f + .025f); }

    public bool ClearBody(Vector2 center) {
        Vector2 size = Size;
        // Visits every grid cell the body overlaps after the 0.04 inset. For the example centre y
        // = 5.925 and height 1.8, the rows run from floor(5.065) = 5 to floor(6.785) = 6. Cells
        // outside the world count as blocked.
        for (int y = Mathf.FloorToInt(center.y - size.y * .5f + .04f); y <= Mathf.FloorToInt(center.y + size.y * .5f - .04f); y++)
            for (int x = Mathf.FloorToInt(center.x - size.x * .5f + .04f); x <= Mathf.FloorToInt(center.x + size.x * .5f - .04f); x++)
                if (!world.Contains(x, y) || world.IsSolid(x, y)) return false;
        foreach (PhysicalObstacle item in physicalObstacles) {
            PhysicalObstacle obstacle = item;
            if (obstacle.Collider && obstacle.Collider.enabled && IntersectsBody(obstacle.Bounds, center, size)) return false;
        }
        return true;
    }
    private bool Standing(in Vector2Int p) {
        bool value;
        if (standCache.TryGetValue(p, out value)) return value;
        // A cell is standable if it is above row 0, has a solid block or prop support beneath it,
        // and has room for the whole body above it.
        value = p.y > 0 && (world.IsSolid(p.x, p.y - 1) || PhysicalSupport(p)) && ClearBody(Center(p));
        standCache[p] = value;
        return value;
    }
    private Vector2Int Nearest(Vector2 point) {
        // Feet row is estimated by rounding the centre down by half the body height, and the
        // column by flooring x.
        Vector2Int start = new Vector2Int(Mathf.FloorToInt(point.x), Mathf.RoundToInt(point.y - Size.y * .5f));
        Vector2Int best = start; float score = float.PositiveInfinity;
        // Searches 8 rows by 5 columns around the estimate for the standable cell whose body
        // centre is closest. If none is found it returns the unstandable estimate, and Plan then
        // gives up.
        for (int dy = -4; dy <= 3; dy++)
            for (int dx = -2; dx <= 2; dx++) {
                Vector2Int candidate = start + new Vector2Int(dx, dy);
                if (!Standing(candidate)) continue;
                float distance = (Center(candidate) - point).sqrMagnitude;
                if (distance < score) { score = distance; best = candidate; }
            }
        return best;
    }

    // Walks clear the horizontal move before dropping to the destination;
    // climbs clear the shaft beside the wall; jumps sample the body along the
    // sustained-launch arc and are rejected above the run speed.
    private float JumpY(in float t) {
        // Height above the start after t seconds. During the sustain window the hero rises at
        // launch speed minus one physics step of gravity. After that the motion is ballistic from
        // launch speed.
        float sustained = hero.NavigationJumpSustainSeconds;
        float launch = hero.NavigationJumpSpeed;
        float gravity = Mathf.Max(1f, -Physics2D.gravity.y * hero.Body.gravityScale);
        float rise = (launch - gravity * Time.fixedDeltaTime) * Mathf.Min(t, sustained);
        float falling = Mathf.Max(0f, t - sustained);
        return rise + launch * falling - 0.5f * gravity * falling * falling;
    }
    private bool Jump(in Vector2Int from, in Vector2Int to, out Step step) {
        Vector2 start = Center(from), target = Center(to); step = default;
        int dx = to.x - from.x, dy = to.y - from.y;
        // Only jumps of 1 to 5 columns sideways, at most 3 rows up and at most 8 rows down, are
        // considered.
        if (dx == 0 || Mathf.Abs(dx) > 5 || dy > 3 || dy < -8) return false;
        float gravity = Mathf.Max(1f, -Physics2D.gravity.y * hero.Body.gravityScale);
        float sustained = hero.NavigationJumpSustainSeconds;
        float launch = hero.NavigationJumpSpeed;
        float burstRise = (launch - gravity * Time.fixedDeltaTime) * sustained;
        // Solves launch·τ − ½gτ² = dy − burstRise for the ballistic part and keeps the later,
        // descending root. A negative discriminant means the peak never reaches dy. For example,
        // with launch 10, g 30, sustain 0.1 and a 0.02 step: burstRise = 0.94, and for dy = 2 the
        // duration is 0.1 + (10 + √36.4)/30 ≈ 0.634 s.
        float rootTerm = launch * launch - 2f * gravity * (dy - burstRise);
        if (rootTerm < 0f) return false;
        float duration = sustained + (launch + Mathf.Sqrt(rootTerm)) / gravity;
        // Sideways motion is assumed to start 0.055 s after takeoff. The required speed therefore
        // spreads dx over the remaining time and is rejected if it exceeds run speed.
        float speed = dx / Mathf.Max(.05f, duration - .055f);
        if (Mathf.Abs(speed) > hero.NavigationRunSpeed) return false;
        // Samples the body at every fixed step of the arc. Any blocked sample rejects the jump.
        for (float t = Time.fixedDeltaTime; t < duration; t += Time.fixedDeltaTime) {
            float horizontal = Mathf.Clamp01((t - .055f) / Mathf.Max(.05f, duration - .055f));
            if (!ClearBody(start + new Vector2(dx * horizontal, JumpY(t)))) return false;
        }
        step = new Step { Action = ActionKind.Jump, Start = start, Target = target, Move = speed / hero.NavigationRunSpeed, Duration = duration };
        return true;
    }
    private bool Climb(in Vector2Int from, in Vector2Int to, out Step step) {
        step = default(Step);
        int dx = to.x - from.x, dy = to.y - from.y;
        // A climb goes one column sideways and 2 to 12 rows up onto a standable top.
        if (Mathf.Abs(dx) != 1 || dy < 2 || dy > 12 || !Standing(to)) return false;
        // Each row from the start height up to just below the target must have a solid wall cell
        // in the target column and a free cell in the hero's own column. The body must also fit in
        // the hero's column at that height.
        for (int y = from.y; y < to.y; y++) if (!SolidPoint(to.x,y) || SolidPoint(from.x,y) || !ClearBody(new Vector2(from.x + .5f, y + Size.y * .5f))) return false;
        // Duration allows 0.35 s per row plus 0.6 s to pull up, so a 4-row climb takes 2.0 s.
        step = new Step { Action = ActionKind.Climb, Start = Center(from), Target = Center(to), Move = dx, Duration = dy * .35f + .6f };
        return true;
    }
    private bool Breach(in Vector2Int from, in Vector2Int to, out Step step) {
        step = default(Step);
        // Breach targets only the horizontal neighbour on the same row, and that neighbour must
        // have floor beneath it. Standing(to) is not required, because the cell is expected to be
        // blocked.
        if (Mathf.Abs(to.x - from.x) != 1 || to.y != from.y || (!world.IsSolid(to.x, to.y - 1) && !PhysicalSupport(to))) return false;
        Vector2 target = Center(to), obstacle = default; float nearest = float.PositiveInfinity;
        // Scans the target column from the feet row to the top of the body and aims at the
        // occupied block nearest the start centre.
        for (int y = to.y; y <= Mathf.FloorToInt(target.y + Size.y * .5f - .04f); y++) {
            BlockMaterial material = world.GetMaterial(to.x, y);
            if (material == BlockMaterial.Empty) continue;
            // Blocks with no health cannot be breached, so the whole move is rejected.
            if (BlockMaterials.Health(material) <= 0f) return false;
            Vector2 candidate = new Vector2(to.x + .5f, y + .5f);
            float distance = (candidate - Center(from)).sqrMagnitude;
            if (distance < nearest) { obstacle = candidate; nearest = distance; }
        }
        foreach (PhysicalObstacle item in physicalObstacles) {
            PhysicalObstacle material = item;
            if (!material.Collider || !material.Collider.enabled || !IntersectsBody(material.Bounds, target, Size)) continue;
            // Any prop in the body's way that cannot be breached rejects the whole move.
            if (!material.Breachable) return false;
            Vector2 candidate = material.Collider.ClosestPoint(Center(from));
            float distance = (candidate - Center(from)).sqrMagnitude;
            if (distance < nearest) { obstacle = candidate; nearest = distance; }
        }
        // If nothing blocks the target, this is not a breach, and Walk covers that case instead.
        if (float.IsPositiveInfinity(nearest)) return false;
        step = new Step { Action = ActionKind.Breach, Start = Center(from), Target = target, Obstacle = obstacle, Move = to.x - from.x };
        return true;
    }
    private bool Walk(in Vector2Int from, in Vector2Int to, out Step step) {
        step = default(Step);
        int drop = from.y - to.y;
        if (Mathf.Abs(to.x - from.x) != 1 || drop < 0 || drop > 3 || !Standing(to)) return false;
        Vector2 start = Center(from), target = Center(to), drain = new Vector2(target.x, start.y);
        // First sweeps the body across at the start height in four samples, ending above the
        // target column.
        for (int i = 1; i <= 4; i++) if (!ClearBody(Vector2.Lerp(start, drain, i / 4f))) return false;
        // Then lowers it to the target in four samples per row of drop, with at least one sample.
        // A 2-row drop is checked at 8 points.
        for (int i = 1; i <= Mathf.Max(1, drop * 4); i++) if (!ClearBody(Vector2.Lerp(drain,target,i/(float)Mathf.Max(1,drop*4)))) return false;
        step = new Step { Action = ActionKind.Walk, Start = start, Target = target, Move = to.x - from.x };
        return true;
    }
    private float BreachPrice(in Vector2Int target, in Step approach) {
        HeroInfo hero = HeroCatalog.Get(this.hero.Hero);
        // Native damage per second treats firing as bursts of Capacity shots at NativeCadence
        // each, followed by Recovery. Melee uses the same formula with a fixed 35 damage, 0.35 s
        // cadence and 0.65 s recovery; at capacity 1 that gives 35 per second.
        float capacity = Mathf.Max(1, hero.Capacity), native = Mathf.Max(0f,hero.NativeDamage) * capacity / (Mathf.Max(.01f,hero.NativeCadence) * capacity + Mathf.Max(0f,hero.Recovery));
        float meleeCapacity = Mathf.Max(1,this.hero.MeleeStatus.Capacity), melee = 35f * meleeCapacity / (.35f * meleeCapacity + .65f);
        float seconds = 0f;
        // Walks the target column from the top of the body down to the feet row, converting each
        // solid block's health into seconds to clear.
        for (int y = Mathf.FloorToInt(Center(target).y + Size.y*.5f - .04f); y >= target.y; y--)
            if (world.IsSolid(target.x,y)) {
                // Blocks one or two rows above the feet get melee damage only if the body fits
                // 1.05 units above the approach start, as if it hopped to strike. Rows higher than
                // that get native damage only.
                bool elevated = y > target.y && y <= target.y + 2 && ClearBody(approach.Start + Vector2.up * 1.05f);
                float strike = y==target.y ? native + melee : native + (elevated ? melee : 0f);
                if (strike <= 0f) return float.PositiveInfinity;
                seconds += world.GetHealth(target.x,y) / strike;
            }
        foreach (PhysicalObstacle item in physicalObstacles) {
            PhysicalObstacle obstacle = item;
            if (obstacle.Collider && obstacle.Collider.enabled && IntersectsBody(obstacle.Bounds, Center(target), Size)) {
                if (!obstacle.Breachable || native + melee <= 0f) return float.PositiveInfinity;
                // Props use the health captured with the plan and always receive native plus melee
                // damage.
                seconds += obstacle.Health / (native + melee);
            }
        }
        // Seconds are turned into a distance-like cost using run speed, with a floor of 7. For
        // example, a 110-health block at feet level with native 20 and melee 35 takes 2 s, which
        // costs 12 at run speed 6.
        return Mathf.Max(7f, seconds * this.hero.NavigationRunSpeed);
    }
    private void Plan(in Vector2 position, in Vector2 goal, in bool allowBreach) {
        // Pushing nextPlan 0.8 s ahead stops Next from replanning every frame while a route is
        // being followed.
        route.Clear(); standCache.Clear(); cursor = 0; nextPlan = Time.time + .8f; plannedGoal = goal; goalReached = false;
        CapturePhysicalObstacles(position);
        Vector2Int start = Nearest(position);
        if (!Standing(start)) return;
        List<Vector2Int> open = new List<Vector2Int> { start };
        Dictionary<Vector2Int,float> score = new Dictionary<Vector2Int,float> { [start] = 0f };
        Dictionary<Vector2Int,Vector2Int> parent = new Dictionary<Vector2Int,Vector2Int>();
        Dictionary<Vector2Int,Step> used = new Dictionary<Vector2Int,Step>(); HashSet<Vector2Int> closed = new HashSet<Vector2Int>();
        Vector2Int best = start; float nearest = Vector2.Distance(Center(start),goal); float startDistance = nearest;
        ExpandedNodes = 0;
        // Best-first search with straight-line distance to the goal as the heuristic, capped at
        // 512 expansions. The open list is scanned linearly for its cheapest node.
        while (open.Count > 0 && ExpandedNodes++ < 512) {
            int index = 0; float cost = float.PositiveInfinity;
            for (int i=0;i<open.Count;i++){float value=score[open[i]]+Vector2.Distance(Center(open[i]),goal);if(value<cost){cost=value;index=i;}}
            Vector2Int current=open[index]; open.RemoveAt(index); if(!closed.Add(current)) continue;
            // Any node within 0.7 of the goal ends the search. Otherwise the closest node seen so
            // far is kept as the target.
            float goalDistance=Vector2.Distance(Center(current),goal); if(goalDistance<nearest){nearest=goalDistance;best=current;} if(goalDistance<.7f)break;
            for (int dx=-5;dx<=5;dx++) for(int dy=-8;dy<=12;dy++) {
                // Long horizontal offsets are only tried up to 3 rows up, since only jumps span
                // more than one column.
                if(dx==0||(Mathf.Abs(dx)>1&&dy>3)) continue;
                // Keeps the search within 32 columns and 18 rows of the start cell.
                Vector2Int next=current+new Vector2Int(dx,dy); if(Mathf.Abs(next.x-start.x)>32||Mathf.Abs(next.y-start.y)>18||closed.Contains(next)||!world.Contains(next.x,next.y)) continue;
                // Moves are tried in the order Walk, Climb, Jump, Breach, and only the first
                // feasible one becomes the edge to that neighbour. Breach is tried only when
                // allowed.
                Step action; bool feasible=Walk(current,next,out action); if(!feasible&&Standing(next))feasible=Climb(current,next,out action)||Jump(current,next,out action); if(!feasible&&allowBreach)feasible=Breach(current,next,out action);
                // Each edge costs the straight distance plus a penalty: 0.8 for a jump, 1.5 for a
                // climb, or the breach cost.
                if(!feasible)continue; float edge=Vector2.Distance(action.Start,action.Target)+(action.Action==ActionKind.Jump?.8f:action.Action==ActionKind.Climb?1.5f:action.Action==ActionKind.Breach?BreachPrice(next,action):0f);
                if(float.IsPositiveInfinity(edge))continue; float value=score[current]+edge;
                if(score.TryGetValue(next,out float prior)&&prior<=value)continue; score[next]=value;parent[next]=current;used[next]=action;if(!open.Contains(next))open.Add(next);
            }
        }
        // When the goal was not reached, the route may go to a different explored node. That node
        // must be no more than 4 units farther from the goal than the best one and at least 0.5
        // closer than the start, and it is chosen for the lowest path cost plus remaining
        // distance.
        goalReached = nearest<.7f;
        if(nearest>=.7f&&best!=start){
            float bestCost=float.PositiveInfinity;Vector2Int fallback=best;
            foreach(Vector2Int candidate in closed){
                float d=Vector2.Distance(Center(candidate),goal);if(d>nearest+4f||d>=startDistance-.5f)continue;
                float cost=score[candidate]+d;if(cost<bestCost){bestCost=cost;fallback=candidate;}
            }
            best=fallback;
        }
        // Follows parent links back to the start. When best is the start, the route stays empty
        // and HasRoute is false.
        for (Vector2Int at=best; at!=start; at=parent[at]) route.Add(used[at]);
        route.Reverse();
    }
    public bool Next(Vector2 goal, bool allowBreach, out Step step) {
        step = default(Step);
        // Replans only on the ground, and only when the replan time has passed or the goal has
        // moved more than 1.5 units (2.25 squared).
        if (hero.Grounded && (Time.time >= nextPlan || (goal-plannedGoal).sqrMagnitude>2.25f)) Plan(hero.Body.position, goal, allowBreach);
        while (HasRoute && hero.Grounded && (route[cursor].Target - hero.Body.position).sqrMagnitude < .25f) cursor++;
        if (!HasRoute) return false;
        step = route[cursor]; return true;
    }
    /// <summary>
    /// Runs a plan in a throwaway navigator, so this instance's route, cache and timer stay
    /// untouched. Dispose removes the throwaway's world subscription.
    /// </summary>
    public bool CanReach(Vector2 goal, bool allowBreach = false) { using(HeroPlatformNavigator sandbox = new HeroPlatformNavigator(world, hero)){ sandbox.Plan(hero.Body.position, goal, allowBreach); return sandbox.goalReached; } }
    /// <summary>
    /// Lets the caller move on to the next step before its target is within 0.5 units.
    /// </summary>
    public void ReachedStep() { cursor++; }
}

public sealed class HeroSuperRocket : MonoBehaviour {
    /// <summary>
    /// The rocket lives 1.3 s. sourceScale holds the launcher's castle damage multiplier, captured
    /// at launch.
    /// </summary>
    private BlockWorld world; private PrototypeHeroController owner; private Vector2 velocity; private float life=1.3f;private float sourceScale=1; private bool exploded;
    /// <summary>
    /// An integer facing becomes a purely horizontal direction.
    /// </summary>
    public static void Launch(BlockWorld terrain, PrototypeHeroController source, Vector2 origin, int direction){Launch(terrain,source,origin,new Vector2(direction,0f));}
    public static void Launch(BlockWorld terrain, PrototypeHeroController source, Vector2 origin, Vector2 direction) {
        CombatTeams.RegisterAttack(source);direction=FreeAim.Normalize(direction,source.Facing);
        GameObject rocket = new GameObject("Broomguy demolition rocket"); rocket.transform.SetParent(terrain.transform); rocket.transform.position=origin;
        // At 26 units per second over a 1.3 s lifetime, the rocket travels about 33.8 units before
        // self-detonating.
        HeroSuperRocket instance=rocket.AddComponent<HeroSuperRocket>();instance.world=terrain;instance.owner=source;instance.sourceScale=source.CastleDamageMultiplier;instance.velocity=direction.normalized*26f;
        // The sprite is rotated to match the flight direction.
        SpriteRenderer renderer=rocket.AddComponent<SpriteRenderer>();renderer.sprite=Syvotix.Art.NativeSuperPixels.Get("rocket");renderer.transform.rotation=Quaternion.Euler(0f,0f,Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg);renderer.sortingOrder=12;
    }
    private void Update() {
        float dt = Time.deltaTime;life-=dt;Vector2 origin=transform.position,step=velocity*dt;
        // Casts along this frame's displacement. Triggers, actors the owner cannot damage and dead
        // actors are passed through. Any other collider, or a living enemy, detonates the rocket
        // at the hit point.
        foreach(RaycastHit2D hit in Physics2D.RaycastAll(origin,step.normalized,step.magnitude)){if(hit.collider.isTrigger)continue;PrototypeActor actor=hit.collider.GetComponentInParent<PrototypeActor>();if(actor!=null&&!CombatTeams.CanDamage(owner,actor))continue;if(actor==null||actor.Alive){Detonate(hit.point);return;}}
        // If nothing was hit, the rocket moves and then explodes in place once its lifetime runs
        // out.
        transform.position += (Vector3)step; if(life<=0f)Detonate(transform.position);
    }
    /// <summary>
    /// The exploded flag stops a second explosion, because Destroy only removes the object at the
    /// end of the frame.
    /// </summary>
    private void Detonate(in Vector2 point){if(exploded)return;exploded=true;world.Explode(point,2.8f, 3.8f, 180f, 12f, owner, sourceScale, null);PrototypeCombatVisuals.PixelBurst(point,new Color(1f,.58f,.18f),28,10f);Destroy(gameObject);}
}
}
