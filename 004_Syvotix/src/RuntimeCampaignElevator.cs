/*
 * Runs a callable lift: a cabin floor that moves between fixed stop heights. It serves a first-in
 * first-out queue of up to eight stop requests from riders and wall call panels. FixedUpdate holds
 * the cabin at each stop for a dwell time, then moves it toward the next queued stop and pulls
 * descending riders down with it. If the power cell stops being solid, the motor fails and the
 * cabin falls as a dynamic body. If health reaches zero, the cabin is hidden and a falling debris
 * body takes its place. Capture and Restore exchange CampaignElevatorState snapshots, and Restore
 * needs the world's moving matter restored first so it can find the debris by id.
 */
using System;
using System.Collections.Generic;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Checkpoint state of one callable lift and its waiting calls.</summary>
    [Serializable]
    public sealed class CampaignElevatorState
    {
        public string Id;
        /// <summary>
        /// Y is the cabin body's centre, half a thickness below the floor top.
        /// </summary>
        public float Y, Health, Dwell;
        /// <summary>
        /// FallenDebrisId 0 means no debris; any other value must name moving matter that already
        /// exists in the world.
        /// </summary>
        public int CurrentStop, TargetStop, FallenDebrisId;
        public bool MotorFailed, StoryBreaker;
        public Vector2 Velocity;
        /// <summary>
        /// Queued stop indices in dequeue order, at most eight.
        /// </summary>
        public int[] Queue;
    }

    public sealed class RuntimeCampaignElevator : MonoBehaviour, IWorldDamageable, IWorldLiquidObstacle,
        ICampaignStoryLift
    {
        readonly List<SpriteRenderer> panels = new List<SpriteRenderer>();
        readonly Queue<int> calls = new Queue<int>();
        readonly HashSet<Rigidbody2D> carried = new HashSet<Rigidbody2D>();
        /// <summary>
        /// A default no-op lets damage report without a null check. The arguments are the lift id,
        /// the material, the cabin position, the remaining health and whether the lift was
        /// destroyed.
        /// </summary>
        Action<string, BlockMaterial, Vector2, float, bool> receipt =
            delegate { };
        CampaignElevatorDefinition definition;
        BlockWorld world;
        Rigidbody2D cabin;
        BoxCollider2D floor;
        PrototypeGameSession session;
        WorldDebris fallen;
        /// <summary>
        /// dwell counts down only while the cabin rests at a stop; a queued call is taken once it
        /// reaches zero.
        /// </summary>
        float health, dwell;
        int currentStop, targetStop;
        bool motorFailed, storyBreaker;

        public string Id { get { return definition.Id; } }
        /// <summary>
        /// False after destruction, after motor failure or while the story lock holds; Call and
        /// TryInteract refuse in those cases.
        /// </summary>
        public bool Operational { get { return health > 0f && !motorFailed && !storyBreaker; } }
        public bool BlocksLiquid { get { return health > 0f && floor && floor.enabled; } }
        public float Health { get { return health; } }
        public int CurrentStop { get { return currentStop; } }
        public int TargetStop { get { return targetStop; } }
        public CampaignElevatorDefinition Definition { get { return definition; } }
        public Vector2 CabinPosition { get { return cabin.position; } }
        public float FloorTop { get { return cabin.position.y + definition.Thickness * 0.5f; } }
        public bool HasRider(PrototypeActor actor) { return actor && IsRider(actor.Body); }
        public bool CallPanelAvailable(CampaignElevatorCall call)
        { return call != null && world.GetMaterial(call.PanelCell.x, call.PanelCell.y) == BlockMaterial.TechPanel; }
        public bool Moving
        { get { return health > 0f && !motorFailed && Mathf.Abs(cabin.position.y - (definition.Stops[targetStop] - definition.Thickness * 0.5f)) > .01f; } }

        public static RuntimeCampaignElevator Create(BlockWorld world, Transform parent,
            CampaignElevatorDefinition value, Action<string, BlockMaterial, Vector2, float, bool> resourceReceipt = null)
        {
            value.Validate();
            var go = new GameObject("Callable lift " + value.Id);
            go.transform.SetParent(parent, false);
            var lift = go.AddComponent<RuntimeCampaignElevator>();
            lift.Initialize(world, value);
            if (resourceReceipt != null) lift.receipt = resourceReceipt;
            return lift;
        }

        void Initialize(BlockWorld owner, CampaignElevatorDefinition value)
        {
            definition = value; world = owner; session = GetComponentInParent<PrototypeGameSession>();
            health = value.Health; currentStop = targetStop = value.InitialStop; dwell = value.DwellSeconds;
            cabin = gameObject.AddComponent<Rigidbody2D>();
            // Kinematic, so only MovePosition moves it; FailMotor and Restore switch it to dynamic
            // once the motor is gone.
            cabin.bodyType = RigidbodyType2D.Kinematic;
            cabin.freezeRotation = true;
            cabin.interpolation = RigidbodyInterpolation2D.Interpolate;
            cabin.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            cabin.position = new Vector2(value.X, value.Stops[currentStop] - value.Thickness * 0.5f);
            cabin.mass = BlockMaterials.Mass(BlockMaterial.SheetMetal) * value.Width;
            floor = gameObject.AddComponent<BoxCollider2D>();
            floor.size = new Vector2(value.Width, value.Thickness);
            floor.sharedMaterial = BlockMaterials.ContactMaterial(BlockMaterial.SheetMetal);
            // The width is split into equal whole cells. For example, width 2.5 gives 3 cells
            // 0.833 wide, centred at -0.833, 0 and 0.833.
            int segments = Mathf.CeilToInt(value.Width);
            for (int index = 0; index < segments; index++)
            {
                var panel = new GameObject("Finite lift floor cell");
                panel.transform.SetParent(transform, false);
                panel.transform.localPosition = new Vector2(-value.Width * .5f +
                    (index + .5f) * value.Width / segments, 0f);
                panel.transform.localScale = new Vector3(value.Width / segments, value.Thickness, 1f);
                var renderer = panel.AddComponent<SpriteRenderer>();
                renderer.sprite = WorldVisuals.Tile(BlockMaterial.SheetMetal, 0, false, 0, 0);
                renderer.sortingOrder = 3;
                panels.Add(renderer);
            }
        }

        /// <summary>Mission-bounded break lock: queued calls cannot launch the cabin away.</summary>
        public void ApplyStoryBreaker(bool applied)
        {
            if (storyBreaker == applied) return;
            // Pending calls are dropped whenever the lock changes, so releasing it also starts
            // with an empty queue.
            storyBreaker = applied; calls.Clear();
            if (!applied || motorFailed || health <= 0f) return;
            // The cabin is redirected to the stop whose floor is closest to where it is now, so it
            // halts there instead of finishing its trip.
            int nearest = 0; float best = float.PositiveInfinity;
            for (int stop = 0; stop < definition.Stops.Length; stop++)
            {
                float candidate = Mathf.Abs(cabin.position.y -
                    (definition.Stops[stop] - definition.Thickness * .5f));
                if (candidate < best) { best = candidate; nearest = stop; }
            }
            targetStop = nearest;
        }

        public bool Call(int stop)
        {
            if (!Operational || stop < 0 || stop >= definition.Stops.Length) return false;
            // A repeated request reports success without adding a duplicate entry.
            if (stop == targetStop || calls.Contains(stop)) return true;
            // Eight is the same limit Restore enforces for the checkpoint queue.
            if (calls.Count >= 8) return false;
            calls.Enqueue(stop); return true;
        }

        public bool TryInteract(PrototypeActor actor, bool upward)
        {
            if (!actor || !actor.Alive || !Operational) return false;
            // A rider on a stationary cabin calls the adjacent stop in the chosen direction;
            // riders of a moving cabin fall through to the panel check.
            if (IsRider(actor.Body) && !Moving)
                return Call(NextStop(currentStop, definition.Stops.Length, upward));
            var body = (Vector2)actor.transform.position;
            foreach (var call in definition.Calls)
            {
                // A panel works only while its cell is still TechPanel, and the actor must be
                // within CallRadius of a point 0.6 above the call's feet. The first matching call
                // in definition order is used.
                if (world.GetMaterial(call.PanelCell.x, call.PanelCell.y) == BlockMaterial.TechPanel &&
                    Vector2.Distance(body, call.Feet + Vector2.up * .6f) <= definition.CallRadius)
                    return Call(call.Stop);
            }
            return false;
        }

        public static int NextStop(int current, int count, bool upward)
        {
            if (count < 2 || current < 0 || current >= count)
                throw new ArgumentOutOfRangeException("current");
            int proposed = current + (upward ? 1 : -1);
            // At an end the step reverses: with 3 stops, current 2 upward gives 1, and current 0
            // downward also gives 1.
            return proposed >= 0 && proposed < count ? proposed : current + (upward ? -1 : 1);
        }

        bool IsRider(Rigidbody2D body)
        {
            // The cabin never counts as its own rider, and a body without a Collider2D is never a
            // rider.
            if (!body || body == cabin) return false;
            var collider = body.GetComponent<Collider2D>(); if (!collider) return false;
            float top = cabin.position.y + definition.Thickness * .5f;
            // The collider bottom must lie between 0.16 below and 0.18 above the floor top, with
            // its centre at least 0.05 inside each cabin edge.
            return collider.bounds.min.y >= top - .16f && collider.bounds.min.y <= top + .18f &&
                collider.bounds.center.x >= cabin.position.x - definition.Width * .5f + .05f &&
                collider.bounds.center.x <= cabin.position.x + definition.Width * .5f - .05f;
        }

        void FixedUpdate()
        {
            // This reads as (session present and not playing) or destroyed, so with no session the
            // lift keeps running.
            if (session && !session.Playing || health <= 0f) return;
            // A non-solid power cell fails the motor for good; only Restore can set the flag back
            // to false.
            if (!world.IsSolid(definition.PowerCell.x, definition.PowerCell.y)) FailMotor();
            if (motorFailed) return;
            float delta = Time.fixedDeltaTime;
            if (!Moving)
            {
                // Arrival is recorded here, so CurrentStop changes only once the cabin is at rest.
                currentStop = targetStop;
                // Under the story lock the cabin stays put and the dwell clock is frozen.
                if (storyBreaker) { cabin.linearVelocity = Vector2.zero; return; }
                dwell = Mathf.Max(0f, dwell - delta);
                if (dwell <= 0f && calls.Count > 0)
                {
                    // Dwell is refilled on departure and counts down only at rest, so each stop
                    // holds for the full DwellSeconds.
                    targetStop = calls.Dequeue(); dwell = definition.DwellSeconds;
                }
                else { cabin.linearVelocity = Vector2.zero; return; }
            }
            var target = new Vector2(definition.X, definition.Stops[targetStop] - definition.Thickness * .5f);
            var next = Vector2.MoveTowards(cabin.position, target, definition.Speed * delta);
            var move = next - cabin.position;
            // The probe box spans from 0.015 below to 0.145 above the floor top and is 0.08
            // narrower than the cabin.
            var probe = cabin.position + Vector2.up * (definition.Thickness * .5f + .065f);
            carried.Clear();
            foreach (var hit in Physics2D.OverlapBoxAll(probe, new Vector2(definition.Width - .08f, .16f), 0f))
            {
                var body = hit.attachedRigidbody;
                // Only dynamic non-trigger bodies are adjusted, each one once, and only while the
                // cabin descends; bodies rising faster than 2 are left alone.
                if (hit.isTrigger || !body || body == cabin || body.bodyType != RigidbodyType2D.Dynamic ||
                    !carried.Add(body) || body.linearVelocity.y > 2f || move.y >= 0f) continue;
                var velocity = body.linearVelocity;
                // Caps vertical speed at the cabin's descent. For example, a move of -0.04 over
                // 0.02 s limits riders to -2, so they follow the floor down instead of being left
                // behind.
                velocity.y = Mathf.Min(velocity.y, move.y / delta);
                body.linearVelocity = velocity;
            }
            cabin.MovePosition(next);
        }

        void FailMotor()
        {
            if (motorFailed) return;
            // Queued calls are dropped because a failed motor can no longer serve them, and the
            // cabin becomes a falling dynamic body.
            motorFailed = true; calls.Clear();
            cabin.bodyType = RigidbodyType2D.Dynamic;
            // Sets the gravity scale so the cabin's gravity has a magnitude of 62.5 whatever
            // Physics2D.gravity is; at -9.81 the scale is about 6.37. The .01 floor prevents
            // division by zero.
            cabin.gravityScale = 62.5f / Mathf.Max(.01f, Mathf.Abs(Physics2D.gravity.y));
        }

        public void ApplyWorldDamage(float damage, Vector2 impulse)
        {
            // Ignores hits on a destroyed lift and damage that is zero, negative, NaN or infinite.
            if (health <= 0f || damage <= 0f || !float.IsFinite(damage)) return;
            health = Mathf.Max(0f, health - damage);
            // Every accepted hit is reported, including the one that destroys the lift.
            receipt(Id, BlockMaterial.SheetMetal, cabin.position, health, health <= 0f);
            // Panels are tinted while health is below half the definition's maximum.
            foreach (var panel in panels)
                panel.color = health < definition.Health * .5f
                    ? new Color(.76f, .68f, .59f) : Color.white;
            if (health > 0f) return;
            FailMotor();
            // The cabin stops colliding and simulating; its last velocity plus the impulse is
            // passed on to the debris.
            floor.enabled = false; cabin.simulated = false;
            foreach (var panel in panels) panel.enabled = false;
            int count = Mathf.CeilToInt(definition.Width);
            var offsets = new Vector2[count]; var kinds = new BlockMaterial[count];
            // Cells sit one unit apart around the centre; for example, 3 cells give offsets -1, 0
            // and 1.
            for (int index = 0; index < count; index++)
            { offsets[index] = new Vector2(index - (count - 1) * .5f, 0f); kinds[index] = BlockMaterial.SheetMetal; }
            CreateFallen(new DebrisState { position = cabin.position, velocity = cabin.linearVelocity + impulse,
                health = 40f, offsets = offsets, materials = kinds });
        }

        void CreateFallen(DebrisState state)
        {
            fallen = world.SpawnMovingMatter(state);
            ApplyFallenDimensions();
        }

        void ApplyFallenDimensions()
        {
            if (!fallen) return;
            // Each debris cell is scaled to the real cell width and the floor thickness; for
            // example, width 2.5 over 3 cells gives 0.833.
            fallen.transform.localScale = new Vector3(definition.Width / Mathf.CeilToInt(definition.Width),
                definition.Thickness, 1f);
        }

        public void RestoreResourceHealth(float value)
        {
            // A value outside 0..definition Health throws, even on a destroyed lift.
            if (!float.IsFinite(value) || value < 0f || value > definition.Health)
                throw new ArgumentException("Invalid finite lift resource health.");
            if (health <= 0f) return;
            // Zero goes through the damage path with at least 1 damage, so destruction, the debris
            // and the receipt all happen as they do for a normal hit.
            if (value <= 0f)
                ApplyWorldDamage(Mathf.Max(1f, health), Vector2.zero);
            else health = value;
        }

        public CampaignElevatorState Capture()
        {
            // The queue is copied in dequeue order, and the debris id is looked up in the world.
            return new CampaignElevatorState { Id = Id, Y = cabin.position.y, Health = health, Dwell = dwell,
                CurrentStop = currentStop, TargetStop = targetStop, MotorFailed = motorFailed, StoryBreaker = storyBreaker, Velocity = cabin.linearVelocity,
                Queue = calls.ToArray(), FallenDebrisId = world.MovingMatterId(fallen) };
        }

        public void Restore(CampaignElevatorState state)
        {
            // Every check runs before any field is written, so a rejected checkpoint leaves the
            // lift unchanged. Y may range from minus the world height to 8 above it, and Dwell
            // from 0 to 20 s.
            if (state == null || state.Id != Id || !float.IsFinite(state.Y) ||
                state.Y < -world.Height || state.Y > world.Height + 8 ||
                !float.IsFinite(state.Health) || state.Health < 0f || state.Health > definition.Health ||
                !float.IsFinite(state.Dwell) || state.Dwell < 0f || state.Dwell > 20f ||
                state.CurrentStop < 0 || state.CurrentStop >= definition.Stops.Length ||
                state.TargetStop < 0 || state.TargetStop >= definition.Stops.Length ||
                state.Queue == null || state.Queue.Length > 8 ||
                !float.IsFinite(state.Velocity.x) || !float.IsFinite(state.Velocity.y))
                throw new ArgumentException("Invalid lift checkpoint.");
            foreach (var call in state.Queue)
                if (call < 0 || call >= definition.Stops.Length) throw new ArgumentException("Invalid queued lift stop.");
            // Matches ApplyStoryBreaker, which empties the queue.
            if (state.StoryBreaker && state.Queue.Length != 0)
                throw new ArgumentException("Interrupted lift cannot retain queued calls.");
            // Matches destruction, which fails the motor.
            if (state.Health <= 0f && !state.MotorFailed) throw new ArgumentException("A destroyed lift cannot retain its motor.");
            WorldDebris restoredFallen = null;
            if (state.FallenDebrisId != 0)
            {
                // The debris must already exist in the world, which is why the world is restored
                // before the lift.
                restoredFallen = world.FindMovingMatter(state.FallenDebrisId);
                if (!restoredFallen) throw new ArgumentException("Restore the shared world before its fallen lift reference.");
                var fallenState = restoredFallen.Capture();
                MovingMatterPolicy.Validate(fallenState);
                // Debris is accepted only for a destroyed lift, with 1 to 12 sheet-metal cells,
                // finite motion and health in 0..10000.
                if (state.Health > 0f || fallenState.offsets == null || fallenState.materials == null ||
                    fallenState.offsets.Length < 1 || fallenState.offsets.Length > 12 ||
                    fallenState.materials.Length != fallenState.offsets.Length ||
                    fallenState.tints != null && fallenState.tints.Length != fallenState.offsets.Length ||
                    !float.IsFinite(fallenState.health) || fallenState.health <= 0f || fallenState.health > 10000f ||
                    !float.IsFinite(fallenState.position.x) || !float.IsFinite(fallenState.position.y) ||
                    !float.IsFinite(fallenState.velocity.x) || !float.IsFinite(fallenState.velocity.y) ||
                    !float.IsFinite(fallenState.rotation) || !float.IsFinite(fallenState.angularVelocity))
                    throw new ArgumentException("Invalid fallen lift floor checkpoint.");
                for (int part = 0; part < fallenState.offsets.Length; part++)
                    if (!float.IsFinite(fallenState.offsets[part].x) || !float.IsFinite(fallenState.offsets[part].y) ||
                        Mathf.Abs(fallenState.offsets[part].x) > 12f || Mathf.Abs(fallenState.offsets[part].y) > 2f ||
                        fallenState.materials[part] != BlockMaterial.SheetMetal)
                        throw new ArgumentException("Invalid fallen lift cell.");
            }
            fallen = restoredFallen;
            health = state.Health; dwell = state.Dwell;
            currentStop = state.CurrentStop; targetStop = state.TargetStop; motorFailed = state.MotorFailed;
            storyBreaker = state.StoryBreaker;
            calls.Clear(); foreach (var call in state.Queue) calls.Enqueue(call);
            // Body type and gravity scale match what FailMotor sets, and a destroyed cabin stays
            // unsimulated.
            cabin.simulated = health > 0f; cabin.bodyType = motorFailed ? RigidbodyType2D.Dynamic : RigidbodyType2D.Kinematic;
            cabin.position = new Vector2(definition.X, state.Y);
            cabin.linearVelocity = state.Velocity;
            cabin.gravityScale = motorFailed ? 62.5f / Mathf.Max(.01f, Mathf.Abs(Physics2D.gravity.y)) : 0f;
            floor.enabled = health > 0f;
            foreach (var panel in panels) panel.enabled = health > 0f;
            ApplyFallenDimensions();
            // Pushes the restored position to the physics engine at once, so physics queries see
            // the cabin where it now is.
            Physics2D.SyncTransforms();
        }
    }
}
