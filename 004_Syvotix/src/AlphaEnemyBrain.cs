/*
 * Drives one hostile enemy through a timed attack cycle of Search, Telegraph, Active, Recover and
 * Reload. Each frame, Tick ages the timers, refreshes sight of the nearest hero and hands control
 * to mounted equipment, tactics, item pickup, chasing or patrol, before the per-behavior attack
 * fires once on entering Active. Navigate walks or jumps along the grid navigator's steps, and the
 * Grounded and TerrainAhead casts decide when a move may start. TryAttach must build the brain
 * before Tick runs, and Capture and Restore carry the same timer, ammo, shield and tactics state.
 */
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// Created only through TryAttach, which fills every reference field, so the other members
    /// assume session, actor, definition, profile and navigator are set.
    /// </summary>
    public sealed class AlphaEnemyBrain : MonoBehaviour, IAlphaEnemyBrain
    {
        private PrototypeGameSession session;
        private PrototypeEnemy actor;
        private AlphaActorDefinition definition;
        private AlphaOrdinaryProfile profile;
        private GridEnemyNavigator navigator;
        private Phase phase;
        private string behavior;
        private float timer;
        private float searchTimer;
        private float memory;
        private float patrolSince;
        private float originalGravity;
        private int magazine;
        private int reserve;
        private int capacity;
        private int actionHits;
        private Vector2 lastSeen;
        private Vector2 spawn;
        private Vector2 lockedAim;
        private RuntimeWeaponPickup loot;
        private AlphaOrdinaryShield shield;
        private bool inFlight;
        private float flightElapsed;
        private float stepSoundRemaining;
        private AlphaEnemyTactics tactics;
        private int patrolSide = 1;

        public string AnimationPose { get; private set; } = "idle";
        public Vector2 AimDirection { get; private set; } = Vector2.left;

        /// <summary>
        /// Only positions are moved by the shift; lockedAim is a direction, so it stays as it is.
        /// The navigator is invalidated so it replans in the new coordinates.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta)
        {
            lastSeen += delta; spawn += delta;
            navigator?.Invalidate(); tactics?.OnFloatingOriginShift(delta);
        }

        internal PrototypeGameSession TacticalSession => session;
        internal bool TacticalMobile => tactics != null && tactics.Mobile;
        public string TacticalIntent => tactics?.Intent ?? "";
        public Vector2 TacticalGoal => tactics?.Goal ?? actor.Body.position;

        /// <summary>
        /// Accepts a sighting only from a different living enemy of the same session that has
        /// tactics, stands within 6 units and is in line of sight. Its Report must also succeed.
        /// The report then becomes this enemy's lastSeen, and memory is raised to the reported
        /// duration but never shortened.
        /// </summary>
        internal bool ReceiveTacticalWarning(PrototypeEnemy witness)
        {
            if (!witness || witness == actor || !witness.Alive || !witness.Brain
                || witness.Brain.session != session || witness.Brain.tactics == null
                || Vector2.Distance(actor.Body.position, witness.Body.position) > 6f
                || !actor.HasLineOfSight(witness.Body.position)
                || !witness.Brain.tactics.Report(out Vector2 seen, out float duration)) return false;
            lastSeen = seen; memory = Mathf.Max(memory, duration);
            RuntimeBotQuip.Request(actor, BotFaction.Hostile, BotQuipContext.Rally, session.Russian);
            return true;
        }

        public int NativeMagazine => magazine;
        public int NativeReserve => reserve;
        public bool NativeReloading => phase == Phase.Reload;
        public bool NativeRanged => profile.NativeRanged;
        public float NativeDamage => profile.NativeDamage;
        public int NativeProjectiles => profile.NativeProjectiles;
        public string NativeAction => profile.NativeAction;

        /// <summary>
        /// Timers go negative inside Tick, so they are clamped to zero here to fit the 0 to 60
        /// range that Restore checks. A shieldless enemy stores -1 as its shield health.
        /// </summary>
        public AlphaEnemyBrainSnapshot Capture()
        {
            return new AlphaEnemyBrainSnapshot { CatalogId = definition.Id, BehaviorId = behavior,
                Phase = (int)phase, Magazine = magazine, Reserve = reserve, Capacity = capacity,
                ActionHits = actionHits, PhaseRemaining = Mathf.Max(0f, timer),
                SearchRemaining = Mathf.Max(0f, searchTimer), MemoryRemaining = Mathf.Max(0f, memory),
                PatrolElapsed = patrolSince, LastSeen = lastSeen, Spawn = spawn, LockedAim = lockedAim,
                ShieldHealth = shield ? shield.CaptureHealth() : -1f, InFlight = inFlight,
                FlightElapsed = flightElapsed, PatrolSide = patrolSide,
                StepSoundRemaining = Mathf.Max(0f, stepSoundRemaining), Tactical = tactics?.Capture() };
        }

        public void Restore(AlphaEnemyBrainSnapshot state)
        {
            // The snapshot must belong to the same catalog entry, behavior and magazine size.
            // Phase must index one of the five enum values, and ammo must stay within capacity and
            // the profile reserve. ActionHits stays at 0 or 1 because Contact lands at most once
            // per action. Shield health must be -1 exactly when there is no shield.
            if (state == null || state.CatalogId != definition.Id || state.BehaviorId != behavior ||
                state.Capacity != capacity || state.Phase < 0 || state.Phase > 4 ||
                state.Magazine < 0 || state.Magazine > capacity || state.Reserve < 0 || state.Reserve > profile.Reserve ||
                state.ActionHits < 0 || state.ActionHits > 1 || !Finite(state.PhaseRemaining) ||
                !Finite(state.SearchRemaining) || !Finite(state.MemoryRemaining) || !Finite(state.PatrolElapsed) ||
                !Finite(state.LastSeen) || !Finite(state.Spawn) || !Finite(state.LockedAim) ||
                !Finite(state.FlightElapsed) || !Finite(state.StepSoundRemaining) ||
                (state.PatrolSide != 1 && state.PatrolSide != -1) ||
                (shield ? (!float.IsFinite(state.ShieldHealth) || state.ShieldHealth < 0f || state.ShieldHealth > shield.Capacity) : state.ShieldHealth != -1f))
                throw new System.ArgumentException("Invalid enemy brain snapshot");
            if (state.Tactical != null && !state.Tactical.IsValid())
                throw new System.ArgumentException("Invalid enemy tactical snapshot");
            phase = (Phase)state.Phase; magazine = state.Magazine; reserve = state.Reserve; actionHits = state.ActionHits;
            timer = state.PhaseRemaining; searchTimer = state.SearchRemaining; memory = state.MemoryRemaining;
            patrolSince = state.PatrolElapsed; lastSeen = state.LastSeen; spawn = state.Spawn;
            // A pending loot target is not saved, so it is dropped and chosen again by the next
            // item search.
            lockedAim = state.LockedAim; loot = null;
            if (shield) shield.RestoreHealth(state.ShieldHealth);
            inFlight = state.InFlight; flightElapsed = state.FlightElapsed;
            patrolSide = state.PatrolSide;
            stepSoundRemaining = state.StepSoundRemaining;
            tactics?.Restore(state.Tactical);
            // Facing and pose are derived from the restored aim and phase rather than stored, so
            // the enemy looks right before the next Tick.
            AimDirection = FreeAim.Normalize(lockedAim, actor.Facing);
            actor.SetFacingAim(AimDirection);
            AnimationPose = phase == Phase.Telegraph ? "telegraph" : phase == Phase.Active ? "attack" :
                phase == Phase.Recover || phase == Phase.Reload ? "recovery" : "idle";
        }

        /// <summary>
        /// Despite the name, this also demands a value from 0 to 60, which is the range accepted
        /// for the saved timers and elapsed times.
        /// </summary>
        static bool Finite(float value) { return float.IsFinite(value) && value >= 0 && value <= 60; }
        static bool Finite(Vector2 value) { return float.IsFinite(value.x) && float.IsFinite(value.y); }

        static bool Supported(string id)
        {
            return id == "rifle" || id == "burst" || id == "sniper" || id == "grenadier" ||
                id == "caster" || id == "flyer" || id == "flyer_charge" || id == "turret" ||
                id == "cart" || id == "heavy" || id == "shield" || id == "hopper" ||
                id == "charger" || id == "dash" || id == "crawler" || id == "brawler" ||
                id == "suicide" || id == "mimic" || id == "burrow";
        }

        /// <summary>
        /// Returns null when an input is missing or the behavior id is not handled here. A profile
        /// whose behavior differs from the definition throws instead of producing a half-built
        /// brain.
        /// </summary>
        public static AlphaEnemyBrain TryAttach(PrototypeGameSession session, PrototypeEnemy actor, AlphaActorDefinition definition)
        {
            if (!session || !actor || definition == null || !Supported(definition.BehaviorId)) return null;
            AlphaEnemyBrain brain = actor.gameObject.AddComponent<AlphaEnemyBrain>();
            brain.session = session; brain.actor = actor; brain.definition = definition; brain.behavior = definition.BehaviorId;
            brain.profile = AlphaOrdinaryProfiles.Get(definition.Id);
            if (brain.profile.BehaviorId != brain.behavior)
                throw new System.InvalidOperationException("Ordinary behavior/profile mismatch " + definition.Id);
            brain.navigator = new GridEnemyNavigator(session.World, definition.BodySize);
            // The spawn point anchors patrol, and the gravity is kept so OnDestroy can put it back
            // for burrowers.
            brain.spawn = actor.Body.position; brain.originalGravity = actor.Body.gravityScale;
            brain.capacity = brain.profile.Magazine; brain.magazine = brain.capacity; brain.reserve = brain.profile.Reserve;
            brain.tactics = new AlphaEnemyTactics(brain, session, actor, definition);
            if (brain.behavior == "shield")
            {
                GameObject shieldObject = new GameObject("Native directional shield");
                shieldObject.transform.SetParent(actor.transform, false);
                brain.shield = shieldObject.AddComponent<AlphaOrdinaryShield>();
                // The shield child takes the definition's armor, or 45 when that armor is zero or
                // negative.
                brain.shield.Initialize(actor, definition.Armor > 0 ? definition.Armor : 45f);
            }
            return brain;
        }

        public static void ClearWorldObjects(Syvotix.World.BlockWorld world) { AlphaEnemyGrenade.ClearWorldObjects(world); }

        bool Ranged => profile.NativeRanged;

        /// <summary>
        /// Casts a slightly narrowed box just under the body. Only solid, non-trigger surfaces
        /// count, and they must face mostly upward (normal.y above 0.6) and belong to no actor, so
        /// standing on another character or a steep wall is not ground.
        /// </summary>
        bool Grounded() {
            RaycastHit2D[] hits = Physics2D.BoxCastAll(actor.Body.position, definition.BodySize * 0.85f, 0, Vector2.down, definition.Height * 0.08f + 0.1f);
            for (int i = 0; i < hits.Length; i++)
                if (hits[i].collider && !hits[i].collider.isTrigger && hits[i].rigidbody != actor.Body && hits[i].normal.y > 0.6f && hits[i].collider.GetComponentInParent<PrototypeActor>() == null) return true;
            return false;
        }

        /// <summary>
        /// Reports any solid non-actor collider within distance along direction. It uses a 90% box
        /// so that touching a floor beside the body is less likely to block sideways motion.
        /// </summary>
        bool TerrainAhead(Vector2 direction, float distance)
        {
            RaycastHit2D[] hits = Physics2D.BoxCastAll(actor.Body.position, definition.BodySize * 0.9f, 0f, direction, distance);
            for (int i = 0; i < hits.Length; i++)
                if (hits[i].collider && !hits[i].collider.isTrigger && hits[i].rigidbody != actor.Body &&
                    hits[i].collider.GetComponentInParent<PrototypeActor>() == null)
                    return true;
            return false;
        }

        /// <summary>
        /// Wearable equipment moves the body itself. Bodies under gravity keep their vertical speed
        /// so they still fall, while gravity-free ones stop completely.
        /// </summary>
        void Stop() {
            if (actor.MountedEquipment && actor.MountedEquipment.Profile.Wearable)
                return;
            if (actor.Body.gravityScale > 0f) actor.Body.linearVelocity = new Vector2(0f, actor.Body.linearVelocity.y);
            else actor.Body.linearVelocity = Vector2.zero;
        }

        /// <summary>
        /// Movement is tried in order: wearable equipment, turret stop, the native motor, an
        /// ongoing jump, the navigator's next step, and finally a tactical precision approach.
        /// </summary>
        void Navigate(Vector2 target, float dt)
        {
            if (actor.MountedEquipment && actor.MountedEquipment.Profile.Wearable) return;
            if (behavior == "turret") { Stop(); return; }
            AlphaEnemyMotor native = actor.GetComponent<AlphaEnemyMotor>();
            if (native && native.Navigate(target, definition.Speed * actor.ActionTimeScale)) return;
            bool floor = Grounded();
            // While a jump arc is airborne nothing is steered. The step counts as reached only
            // after landing, with at least 0.06 s elapsed so the launch frame itself does not
            // count as a landing.
            if (inFlight)
            {
                flightElapsed += dt;
                if (!floor || flightElapsed < 0.06f)
                    return;
                inFlight = false; flightElapsed = 0f; navigator.ReachedStep();
            }
            GridEnemyNavigator.Step step;
            if (navigator.Next(actor.Body.position, target, floor, out step))
            {
                if (step.Jump && floor)
                {
                    // An arc may begin only at the graph node, never from the enemy's
                    // arbitrary aerial x as an invisible teleport.
                    if (Mathf.Abs(actor.Body.position.x - step.Start.x) > 0.12f)
                    {
                        actor.Body.linearVelocity = new Vector2(
                            Mathf.Sign(step.Start.x - actor.Body.position.x) * definition.Speed * actor.ActionTimeScale,
                            actor.Body.linearVelocity.y);
                        return;
                    }
                    actor.Body.linearVelocity = step.Launch;
                    inFlight = true;
                    flightElapsed = 0f;
                    AnimationPose = "attack";
                    return;
                }
                // Only the sign of the offset is used, so the enemy moves at full speed. For
                // example, a target at x 4 seen from x 5 gives -Speed times the action time scale.
                float direction = Mathf.Sign(step.Target.x - actor.Body.position.x) * definition.Speed * actor.ActionTimeScale;
                // A wall within 0.14 units cancels the push, but the previous velocity is left as
                // it was.
                if (!TerrainAhead(Vector2.right * Mathf.Sign(direction), 0.14f))
                {
                    actor.Body.linearVelocity = new Vector2(direction, actor.Body.linearVelocity.y);
                    // While a hero is still remembered, facing stays on the aim set in Tick
                    // instead of turning to the walking direction.
                    if (memory <= 0f) actor.SetFacingAim(Vector2.right * Mathf.Sign(direction));
                }
            }
            else if (!floor || tactics == null || !tactics.TryPrecisionApproach(target))
            {
                Stop(); // Never synthesize X/Y across unreachable geometry.
            }
        }

        /// <summary>
        /// Every path returns true. Timers count down even in phases that ignore them, which is why
        /// Capture clamps them.
        /// </summary>
        public bool Tick(float scaledDelta)
        {
            if (!actor || !actor.Alive || !session.Playing) return true;
            if (actor.ActionFrozen) return true;
            float dt = Mathf.Max(0f, scaledDelta); timer -= dt; searchTimer -= dt; memory -= dt;
            PrototypeHeroController hero = session.NearestHero(actor.Body.position);
            bool visible = hero != null && hero.Alive && actor.CanDetect(hero);
            tactics?.Observe(dt, hero, visible);
            // Non-wearable mounted equipment ends the frame here once its AI has been updated;
            // wearable equipment falls through so the brain can still attack.
            if (actor.MountedEquipment)
            {
                RuntimeSharedEquipment.UpdateAI(actor, visible ? hero : null, true);
                if (!actor.MountedEquipment.Profile.Wearable)
                    return true; // The mobile platform runs its native driver.
            }
            if (!actor.MountedEquipment && definition.CanDriveEquipment)
            {
                // Taking over equipment is tried only when idle or reloading, so a telegraphed or
                // active attack is never cut short.
                if (phase == Phase.Search || phase == Phase.Reload)
                {
                    if (RuntimeSharedEquipment.UpdateAI(actor, visible ? hero : null, true))
                    {
                        AnimationPose = "idle";
                        return true; // The driver owns acquisition, retargeting and exit.
                    }
                }
            }

            stepSoundRemaining -= dt;
            // One specific catalog entry plays a footstep at most every 0.3 s while grounded and
            // moving faster than 0.6 units per second horizontally.
            if (definition.Id == "E02-1" && stepSoundRemaining <= 0f
                && Mathf.Abs(actor.Body.linearVelocity.x) > 0.6f
                && Grounded())
            {
                session.PlayStoryAction("e02_1_ground_step");
                stepSoundRemaining = 0.3f;
            }

            // Each frame the hero is seen refreshes its position and a 2 second memory, which lets
            // the enemy chase to lastSeen for two seconds after losing sight.
            if (visible) { lastSeen = hero.Body.position; memory = 2f; AimDirection = FreeAim.Normalize(lastSeen - actor.Body.position, actor.Facing); actor.SetFacingAim(AimDirection); }
            // Ranged item users load min(capacity, reserve) from the reserve; for example,
            // capacity 6 with reserve 4 leaves magazine 4 and reserve 0. Other enemies refill to
            // full capacity at no cost.
            if (phase == Phase.Reload) { AnimationPose = "recovery"; Stop(); if (timer <= 0f) { if (definition.CanUseItems && Ranged) { int loaded = Mathf.Min(capacity, reserve); magazine = loaded; reserve -= loaded; } else magazine = capacity; phase = Phase.Search; } return true; }
            if (phase == Phase.Recover) { AnimationPose = "recovery"; Stop(); if (timer <= 0f) phase = Phase.Search; return true; }
            if (phase == Phase.Active) { StepActive(hero, visible, dt); return true; }
            if (phase == Phase.Telegraph)
            {
                AnimationPose = "telegraph"; Stop();
                // Charging behaviors get 0.28 s of Active motion and the rest get 0.16 s.
                // actionHits is reset before Attack so that one Contact can land.
                if (timer <= 0f) { phase = Phase.Active; timer = behavior == "charger" || behavior == "dash" || behavior == "flyer_charge" || profile.NativeAction == "heavy_charge" ? 0.28f : 0.16f; actionHits = 0; Attack(hero, visible); }
                return true;
            }

            Vector2 tacticalGoal;
            bool tacticalAttack;
            // Mimics and burrowers skip tactics so they stay hidden in ambush. When tactics
            // supplies a goal, tacticalAttack means holding position.
            if (behavior != "mimic" && behavior != "burrow" && tactics != null &&
                tactics.TryGoal(dt, hero, visible, out tacticalGoal, out tacticalAttack))
            {
                AnimationPose = tacticalAttack ? "hide" : "run";
                if (tacticalAttack) Stop(); else Navigate(tacticalGoal, dt);
                return true;
            }

            RuntimeAIItemDecisions.DropExhausted(actor);
            if (definition.CanUseItems && searchTimer <= 0f)
            {
                loot = RuntimeAIItemDecisions.ChooseUpgrade(actor, visible ? hero : null, session.World,
                    (int)session.Difficulty, session.EffectiveDifficultyProfile, null);
                searchTimer = session.EffectiveDifficultyProfile.BotPlanning;
            }
            // A claimed pickup is dropped from the plan. A failed claim keeps walking toward the
            // loot and ends the frame.
            if (loot && !loot.Owner && RuntimeAIItemDecisions.WalkableTo(actor, loot, session.World))
            {
                if (!loot.TryClaim(actor)) { AnimationPose = "run"; Navigate(loot.transform.position, dt); return true; }
                RuntimeBotQuip.Request(actor, BotFaction.Hostile, BotQuipContext.WeaponAcquired, session.Russian);
                loot = null;
            }

            if (!visible)
            {
                AnimationPose = "idle";
                if (behavior == "mimic" || behavior == "burrow") { Stop(); AnimationPose = "hide"; return true; }
                if (memory > 0f) { AnimationPose = "run"; Navigate(lastSeen, dt); }
                else
                {
                    // With no memory left, the patrol target swaps sides about every 2 seconds, 3
                    // units from spawn; for example, spawn (10,5) alternates targets (7,5) and
                    // (13,5).
                    patrolSince += dt;
                    if (patrolSince > 2f)
                    {
                        patrolSince = 0f; patrolSide = -patrolSide;
                        lastSeen = spawn + Vector2.right * (patrolSide * 3);
                    }
                    // A lastSeen of exactly zero falls back to the spawn point.
                    Navigate(lastSeen == Vector2.zero ? spawn : lastSeen, dt);
                }
                return true;
            }

            float distance = Vector2.Distance(actor.Body.position, lastSeen);
            if (behavior == "mimic" || behavior == "burrow") { if (distance > 3.2f) { AnimationPose = "hide"; Stop(); return true; } }
            bool shooting = RuntimeWeaponPickup.HeldBy(actor);
            float range = shooting ? 8f : definition.Range;
            // The enemy closes to 85% of its reach before winding up; for example, a held weapon's
            // 8 units means approaching until within 6.8.
            if (distance > range * 0.85f) { AnimationPose = "run"; Navigate(lastSeen, dt); return true; }
            if (magazine == 0 && !shooting)
            {
                // A ranged item user with no ammo at all moves to within 1.35 units and telegraphs
                // anyway, and Attack then resolves that as a 1.4 reach melee hit. This windup
                // skips the difficulty multiplier.
                if (definition.CanUseItems && Ranged && reserve == 0) { AnimationPose = "run"; if (distance > 1.35f) Navigate(lastSeen, dt); else { lockedAim = AimDirection; phase = Phase.Telegraph; timer = definition.Windup; } return true; }
                phase = Phase.Reload; timer = profile.ReloadSeconds; AnimationPose = "recovery"; Stop(); return true;
            }
            // The aim is frozen at windup so the attack goes where the telegraph pointed even if
            // the hero moves.
            lockedAim = AimDirection; phase = Phase.Telegraph; timer = definition.Windup * session.EffectiveDifficultyProfile.WindupMultiplier;
            AnimationPose = "telegraph"; Stop(); return true;
        }

        /// <summary>
        /// Called once on entering Active. A held pickup fires first, and an empty magazine falls
        /// back to melee; otherwise one round is spent before the behavior's own attack.
        /// </summary>
        void Attack(PrototypeHeroController target, bool visible)
        {
            AnimationPose = "attack";
            if (RuntimeWeaponPickup.HeldBy(actor)) { RuntimeWeaponPickup.Fire(actor, lockedAim); return; }
            if (magazine <= 0) { Contact(target, visible, 1.4f, 18f); return; }
            magazine--;
            // After the blast the enemy takes more damage than its remaining health so it dies.
            if (behavior == "suicide") { session.World.Explode(actor.Body.position, 1.8f, 2.4f, 55f, 8f, actor); actor.TakeDamage(actor.Health + 1f); return; }
            // A grounded hopper leaps (aim x times 8, 13 up); other chargers launch along the aim
            // at 8, or 11 for dash, with 3 extra upward when gravity applies.
            if (behavior == "hopper" || behavior == "charger" || behavior == "dash" || behavior == "flyer_charge")
            { if (Grounded() && behavior == "hopper") actor.Body.linearVelocity = new Vector2(lockedAim.x * 8f, 13f); else actor.Body.linearVelocity = lockedAim * (behavior == "dash" ? 11f : 8f) + Vector2.up * (actor.Body.gravityScale > 0f ? 3f : 0f); return; }
            if (behavior == "mimic" || behavior == "burrow") { AnimationPose = "emerge"; if (Grounded()) actor.Body.linearVelocity = new Vector2(lockedAim.x * 5f, 9f); return; }
            if (profile.NativeAction == "heavy_charge") { actor.Body.linearVelocity = new Vector2(actor.Facing * 8f, 2f); return; }
            if (behavior == "grenadier") { AlphaEnemyGrenade.Launch(session.World, actor, lockedAim); session.PlaySfx("enemy_shoot"); return; }
            if (profile.NativeAction == "column_slam" || profile.NativeAction == "foot_stomp" ||
                profile.NativeAction == "clap_slam" || profile.NativeAction == "ground_slam")
            { Vector2 origin = actor.Body.position + Vector2.down * (definition.Height * 0.5f) + Vector2.right * actor.Facing * 0.7f; session.World.Explode(origin, 0.7f, 2.3f, profile.NativeDamage, 9f, actor); return; }
            if (profile.NativeAction == "spear_thrust" || profile.NativeAction == "claw_sweep" || profile.NativeAction == "four_punch") { Contact(target, visible, profile.NativeAction == "spear_thrust" ? 3f : 2.1f, profile.NativeDamage); return; }
            if (profile.NativeAction == "throw_stone" || profile.NativeAction == "throw_hammer" || profile.NativeAction == "throw_crate") { PrototypeProjectile.Launch(session.World, actor, FreeAim.Muzzle(actor.Body.position, lockedAim, 0.62f), lockedAim * 11f + Vector2.up * 4f, new Color(0.65f, 0.55f, 0.35f), profile.DamagePerProjectile, 1.4f, true, false, 0.5f); return; }
            if (Ranged)
            {
                int count = profile.NativeProjectiles;
                Vector2 muzzle = FreeAim.Muzzle(actor.Body.position, lockedAim, 0.62f);
                AlphaActorVisual visual = actor.GetComponent<AlphaActorVisual>(); if (visual && definition.CanUseItems) muzzle = visual.Muzzle(muzzle);
                // Shots are spread symmetrically around the aim. With 3 shotgun pellets, the
                // offsets passed to Spread are -2.1, 0 and 2.1.
                for (int i = 0; i < count; i++) PrototypeProjectile.Launch(session.World, actor, muzzle,
                    lockedAim * (behavior == "sniper" ? 32f : profile.NativeAction == "arrow" ? 17f : 19f) +
                    FreeAim.Spread(lockedAim, (i - (count - 1) * 0.5f) * (profile.NativeAction == "shotgun" ? 2.1f : 1.3f)),
                    new Color(1f, 0.55f, 0.25f), profile.DamagePerProjectile,
                    profile.NativeAction == "shotgun" ? 0.35f : 1.4f, false, false,
                    profile.NativeAction == "cannon" || profile.NativeAction == "cannon_pair" || profile.NativeAction == "rocket" ? 0.8f : 0f);
                session.PlaySfx("enemy_shoot"); return;
            }
            // Melee fallback reaches the definition's range, doing 45 damage for heavies and 18
            // otherwise.
            Contact(target, visible, definition.Range, behavior == "heavy" ? 45f : 18f);
        }

        /// <summary>
        /// Lands at most once per action. The hero's closest collider point must be within reach
        /// and in line of sight, and not more than slightly behind the frozen aim.
        /// </summary>
        void Contact(PrototypeHeroController target, bool visible, float reach, float damage)
        {
            if (!visible || !target || !target.Alive || actionHits > 0) return;
            Collider2D targetCollider = target.GetComponent<Collider2D>();
            if (!targetCollider) return;
            Vector2 point = targetCollider.ClosestPoint(actor.Body.position);
            if (Vector2.Distance(point, actor.Body.position) > reach || !actor.HasLineOfSight(point)) return;
            if (Vector2.Dot(point - actor.Body.position, lockedAim) < -0.05f) return;
            target.TakeHit(damage, lockedAim * 7f + Vector2.up * 4f, null, false); actionHits++;
        }

        /// <summary>
        /// Charging behaviors keep pushing along the frozen aim; hitting terrain within 0.18 zeros
        /// the timer so the charge ends and recovery starts the same frame.
        /// </summary>
        void StepActive(PrototypeHeroController target, bool visible, float dt)
        {
            AnimationPose = "attack";
            bool moving = behavior == "charger" || behavior == "dash" || behavior == "flyer_charge" || profile.NativeAction == "heavy_charge";
            if (moving)
            {
                bool native = actor.MountedEquipment && actor.MountedEquipment.Profile.Wearable;
                if (!native)
                {
                    if (TerrainAhead(lockedAim, 0.18f)) { timer = 0f; }
                    else if (actor.Body.gravityScale > 0f) actor.Body.linearVelocity = new Vector2(lockedAim.x * (behavior == "dash" ? 11f : 8f) * actor.ActionTimeScale, actor.Body.linearVelocity.y);
                    else actor.Body.linearVelocity = lockedAim * 8f * actor.ActionTimeScale;
                }
            }
            // Moving and ambush behaviors test contact every Active frame, but actionHits still
            // limits them to one hit per action.
            if (moving || behavior == "hopper" || behavior == "mimic" || behavior == "burrow") Contact(target, visible, 1.1f, profile.NativeDamage);
            if (timer <= 0f) { phase = Phase.Recover; timer = profile.Recovery * session.EffectiveDifficultyProfile.RecoveryMultiplier; Stop(); }
        }

        /// <summary>
        /// A burrower's gravity is restored on removal in case it was changed while burrowing.
        /// </summary>
        void OnDestroy() { navigator?.Dispose(); if (actor && actor.Body && behavior == "burrow") actor.Body.gravityScale = originalGravity; }

        /// <summary>
        /// Tick moves through these in a loop, Search to Telegraph to Active to Recover and back to
        /// Search, with Reload entered from Search when the magazine is empty. Restore accepts only
        /// the five indices 0 to 4.
        /// </summary>
        private enum Phase
        {
            Search,
            Telegraph,
            Active,
            Recover,
            Reload
        }
    }
}
