/*
 * Drives a spawned enemy actor as a playable participant, either from per-slot player input or
 * from a built-in bot planner when the driver is a companion. TrySpawn validates the catalog id
 * and slot, spawns the enemy, attaches this component, disables the actor's own brain, and seeds
 * ammunition, armor, damage multiplier and badge colour. For players, Update samples input through
 * SubmitInput, which latches button presses until the public Tick consumes them; companions
 * instead build a fresh input inside each Tick from BotInput. Tick steps by Time.fixedDeltaTime
 * and advances a scaled action clock that the fire, reload, super and dash timers are measured
 * against, while jump and planning timers use Time.time. CaptureConquestState and
 * RestoreConquestState carry ammunition, charges and timers across as time-left values.
 */
using System;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimePlayableInvader : MonoBehaviour
    {
        /// <summary>
        /// Supports accepts only these ids, and the registry entry must also be runtime-ready and
        /// of Enemy kind. Tick picks the Super behaviour and sound by comparing against several of
        /// these ids.
        /// </summary>
        public static readonly string[] CatalogIds =
            { "E03-1", "E05-2", "E09-2", "E13-8", "E17-2", "E04-7" };

        /// <summary>
        /// In free-for-all the slot indexes this table directly, with slot -1 mapped to index 0. In
        /// team modes only entries 0 and 1 are used, chosen by team id.
        /// </summary>
        private static readonly Color[] playerColors = {
            new Color(0.32f, 0.72f, 1f),
            new Color(1f, 0.38f, 0.35f),
            new Color(0.45f, 0.92f, 0.52f),
            new Color(1f, 0.8f, 0.32f)
        };

        private PrototypeEnemy actor;
        private PrototypeGameSession session;
        private GridEnemyNavigator navigator;
        private AlphaOrdinaryProfile profile;
        /// <summary>
        /// The frame in which ClearInput last ran. SubmitInput drops every press edge that arrives
        /// in that same frame, so a button still down during a clear cannot trigger an action.
        /// </summary>
        private int ignoreEdgeFrame = -1;

        private HeroInput heldInput;
        /// <summary>
        /// Press edges are OR-ed in here across Update calls until ConsumeInput hands them to one
        /// Tick and resets them. A press seen between fixed steps therefore reaches the next Tick,
        /// and presses from several frames collapse into one.
        /// </summary>
        private HeroInput pendingEdges;
        private bool sampledJumpHeld;
        /// <summary>
        /// Set by ClearInput. While it is true, no jump edge is latched, until a sample arrives
        /// with jump neither held nor pressed.
        /// </summary>
        private bool waitForJumpRelease;
        /// <summary>
        /// Per-actor clock advanced only by Tick, by fixedDeltaTime times ActionTimeScale. fireAt,
        /// reloadAt, superAt, dashUntil and conquestInteractAt are absolute times on this clock. It
        /// does not advance on ticks that return early.
        /// </summary>
        private float actionTime;
        private float fireAt;
        /// <summary>
        /// Zero means no reload is pending. Otherwise it is the action time at which FinishReload
        /// refills the magazine.
        /// </summary>
        private float reloadAt;
        private float superAt;
        private float jumpAt;
        private float planAt;
        private int armor;
        private PrototypeActor target;
        private RuntimeWeaponPickup loot;
        /// <summary>
        /// True while a navigator-launched jump is airborne. During that time Tick skips its own
        /// horizontal control and jump, and BotInput requests no new route step until
        /// ObserveNavigationLanding ends the flight.
        /// </summary>
        private bool navigationFlight;
        private bool navigationLeftGround;
        private float navigationStarted;
        private float dashUntil;
        private float dashSpeed;
        private float dashDamage;
        private float dashRange;
        private Vector2 dashDirection;
        private float conquestInteractAt;
        /// <summary>
        /// One ledger is shared by every ParticipantMelee call made during a single dash. StartDash
        /// and StopDash clear it.
        /// </summary>
        private readonly PrototypeEnemy.ParticipantHitLedger dashHits = new PrototypeEnemy.ParticipantHitLedger();

        public int Slot { get; private set; }
        public Func<int, HeroInput> InputReader { get; set; }
        public bool Companion { get; private set; }
        public int NativeCapacity { get; private set; }
        public int NativeMagazine { get; private set; }
        public int NativeReserve { get; private set; }
        /// <summary>
        /// Starts at three for each spawned driver. It only drops when Tick fires a Super, and
        /// RestoreConquestState can overwrite it.
        /// </summary>
        public int SuperCharges { get; private set; } = 3;
        public string NativeAction => profile?.NativeAction ?? "";
        public bool NativeRanged => profile?.NativeRanged ?? false;
        /// <summary>
        /// Whenever the session has dedicated online profile authority this reports zero, whatever
        /// armor is stored, so AbsorbDamage refuses every hit.
        /// </summary>
        public int UpgradeArmorCharges =>
            session && session.DedicatedOnlineProfileAuthority ? 0 : armor;
        public bool NativeReloading => reloadAt > 0f && actionTime < reloadAt;
        public float ParticipantActionTime => actionTime;
        private const float OrdinaryParticipantJumpSpeed = 17.5f;
        public float LiftExitJumpSpeed => OrdinaryParticipantJumpSpeed;
        /// <summary>
        /// Uses the same formula as the run speed in Tick. With a definition speed of 2.5 and a
        /// time scale of 1, the floor of 3.2 applies.
        /// </summary>
        public float LiftExitRunSpeed {
            get {
                if (!actor || actor.AlphaDefinition == null) {
                    return 0f;
                }
                return Mathf.Max(3.2f, actor.AlphaDefinition.Speed) * actor.ActionTimeScale;
            }
        }
        public float LiftExitAcceleration => actor ? 55f * actor.ActionTimeScale : 0f;
        public bool NavigationInFlight => navigationFlight;
        public bool Dashing => actionTime < dashUntil;
        public float DamageMultiplier =>
            session && actor
                ? session.UpgradeProgression.GetDamageMultiplier(actor.CatalogId)
                : 1f;

        public static bool Supports(string id)
        {
            // All four checks must pass. An id listed in CatalogIds but missing from the registry,
            // or not runtime-ready, is rejected.
            return Array.IndexOf(CatalogIds, id) >= 0 &&
                   AlphaActorRegistry.TryGet(id, out AlphaActorDefinition definition) &&
                   definition.RuntimeReady &&
                   definition.Kind == AlphaActorKind.Enemy;
        }

        /// <summary>
        /// Returns false and spawns nothing for an unsupported id, a missing session or world, a
        /// slot outside -1..3, or a non-finite position. Slot -1 is accepted only for a companion
        /// while conquest is active. It also returns false if the registry spawn itself fails.
        /// </summary>
        public static bool TrySpawn(
            PrototypeGameSession session, Transform parent, string id,
            Vector2 position, int slot, bool companion, out PrototypeEnemy actor)
        {
            actor = null;
            if (!Supports(id) || !session || !session.World ||
                slot < -1 || slot > 3 || slot == -1 && (!companion || !session.IsConquestActive) || !Finite(position)) {
                return false;
            }
            AlphaOrdinaryProfile profile = AlphaOrdinaryProfiles.Get(id);
            if (!AlphaActorRegistry.TrySpawnEnemy(session, parent, id, position, out actor)) {
                return false;
            }
            // The driver's fields are filled in before this method returns. Update and Tick guard
            // on a missing actor or session, so they do nothing until the wiring is complete.
            RuntimePlayableInvader driver = actor.gameObject.AddComponent<RuntimePlayableInvader>();
            driver.actor = actor;
            driver.session = session;
            driver.profile = profile;
            driver.Slot = slot;
            driver.Companion = companion;
            driver.NativeCapacity = profile.Magazine;
            driver.NativeMagazine = profile.Magazine;
            driver.NativeReserve = profile.Reserve;
            driver.armor = session.UpgradeProgression.GetArmorCharges(id);
            actor.SetParticipantDamageMultiplier(
                session.UpgradeProgression.GetDamageMultiplier(id));
            // The navigator plans for the actor's own BoxCollider2D size, so its routes match the
            // body that will move along them.
            driver.navigator = new GridEnemyNavigator(
                session.World, actor.GetComponent<BoxCollider2D>().size);
            // The built-in brain is disabled so that this driver is the only source of movement
            // and attacks.
            if (actor.Brain) {
                actor.Brain.enabled = false;
            }
            LocalMatchSettings localRules = session.LocalRules;
            // For example, in a team match slot 2 on team 0 gets playerColors[0], and any team id
            // other than 0 gets playerColors[1].
            actor.SetParticipantBadge(
                localRules != null && localRules.Mode == LocalMatchMode.FreeForAll
                    ? playerColors[Mathf.Max(0, slot)]
                    : session.LocalTeamId(slot) == 0
                        ? playerColors[0]
                        : playerColors[1]);
            CombatTeams.RememberParticipant(actor, session, slot);
            return true;
        }

        private static bool Finite(Vector2 value)
        {
            return float.IsFinite(value.x) && float.IsFinite(value.y);
        }

        private void Update()
        {
            // Clearing here, rather than just returning, leaves stale held buttons and latched
            // presses behind no matter why the actor cannot act. waitForJumpRelease then demands a
            // fresh jump press afterwards.
            if (!actor || !actor.Alive || !session || !session.Playing ||
                session.IsPersonalMenuOpen(Slot) || actor.ActionFrozen) {
                ClearInput();
                return;
            }
            if (!Companion) {
                // Companions read no device, because Tick builds their input from BotInput.
                // InputReader, when set, replaces MvpInput as the source.
                SubmitInput(InputReader != null ? InputReader(Slot) : MvpInput.Read(Slot));
            }
        }

        public void SubmitInput(HeroInput sample)
        {
            // Non-finite aim or move values are replaced before use. Move is then clamped, so a
            // move of 1.7 becomes 1.
            if (!Finite(sample.AimDirection)) {
                sample.AimDirection = Vector2.zero;
            }
            if (!float.IsFinite(sample.Move)) {
                sample.Move = 0f;
            }
            sample.Move = Mathf.Clamp(sample.Move, -1f, 1f);
            if (waitForJumpRelease && !sample.JumpHeld && !sample.JumpPressed) {
                waitForJumpRelease = false;
            }
            // False only in the frame in which ClearInput ran, which suppresses every edge in that
            // frame.
            bool reader = Time.frameCount != ignoreEdgeFrame;
            // A jump edge is an explicit press, or held jump going from false to true between
            // samples as tracked by sampledJumpHeld. Samples of held false then held true
            // therefore yield a single press.
            pendingEdges.JumpPressed |= reader && !waitForJumpRelease &&
                (sample.JumpPressed || sample.JumpHeld && !sampledJumpHeld);
            pendingEdges.SuperPressed |= reader && sample.SuperPressed;
            pendingEdges.MeleePressed |= reader && sample.MeleePressed;
            pendingEdges.InteractPressed |= reader && sample.InteractPressed;
            pendingEdges.DropPressed |= reader && sample.DropPressed;
            pendingEdges.BuildPressed |= reader && sample.BuildPressed;
            sampledJumpHeld = sample.JumpHeld;
            // heldInput keeps only continuous state, because edges live in pendingEdges.
            // PausePressed is cleared here and is never latched.
            heldInput = sample;
            heldInput.JumpPressed = heldInput.SuperPressed = heldInput.MeleePressed =
                heldInput.InteractPressed = heldInput.DropPressed =
                heldInput.BuildPressed = heldInput.PausePressed = false;
        }

        private HeroInput ConsumeInput()
        {
            // Continuous fields come from the latest sample. Press fields come from the
            // accumulated edges, which are then reset so each press reaches exactly one Tick.
            HeroInput result = heldInput;
            result.JumpPressed = pendingEdges.JumpPressed;
            result.SuperPressed = pendingEdges.SuperPressed;
            result.MeleePressed = pendingEdges.MeleePressed;
            result.InteractPressed = pendingEdges.InteractPressed;
            result.DropPressed = pendingEdges.DropPressed;
            result.BuildPressed = pendingEdges.BuildPressed;
            pendingEdges = default;
            return result;
        }

        /// <summary>
        /// Switching modes drops input, the route, any dash and the bot's plan. planAt set to zero
        /// makes the next BotInput replan at once.
        /// </summary>
        public void SetCompanion(bool enabled)
        {
            Companion = enabled;
            ClearInput();
            CancelNavigation();
            StopDash();
            planAt = 0f;
            target = null;
            loot = null;
        }

        public void ClearInput()
        {
            heldInput = pendingEdges = default;
            sampledJumpHeld = false;
            waitForJumpRelease = true;
            ignoreEdgeFrame = Time.frameCount;
            // Mounted equipment is also given zero move and no fire or jump, keeping the actor's
            // current aim, so it does not keep acting on the last input.
            if (actor && actor.MountedEquipment) {
                actor.MountedEquipment.SetInput(actor, 0f, false, false, actor.AimDirection);
            }
        }

        private void CancelNavigation()
        {
            navigationFlight = navigationLeftGround = false;
            navigator?.Invalidate();
        }

        private void StopDash(bool brake = true)
        {
            // Read before dashUntil is zeroed, so the brake applies only if a dash was actually in
            // progress.
            bool wasDashing = Dashing;
            dashUntil = 0f;
            dashHits.Clear();
            if (wasDashing && brake && actor && actor.Body) {
                // Horizontal motion is removed. Vertical speed is kept under gravity and zeroed
                // when gravityScale is 0, so a dash in gravity-free movement halts fully.
                actor.Body.linearVelocity = new Vector2(
                    0f, actor.Body.gravityScale > 0f ? actor.Body.linearVelocity.y : 0f);
            }
        }

        public void CancelPendingPlayerInput()
        {
            ClearInput();
            CancelNavigation();
            StopDash();
            if (actor && actor.Body) {
                // Unlike StopDash, this brakes even when no dash was active.
                actor.Body.linearVelocity = new Vector2(
                    0f, actor.Body.gravityScale > 0f ? actor.Body.linearVelocity.y : 0f);
            }
        }

        public bool AbsorbDamage(float damage)
        {
            // Only finite damage greater than 0 and below 1000 can be absorbed, and only while a
            // charge remains. Otherwise the charge is kept and false is returned.
            if (!float.IsFinite(damage) || damage <= 0f || damage >= 1000f ||
                UpgradeArmorCharges <= 0) return false;
            armor--;
            // After spending a charge, it grants 0.55 seconds of protection and plays the hit
            // sound.
            actor.GrantParticipantProtection(0.55f);
            session.PlaySfx("hit");
            return true;
        }

        private void ObserveNavigationLanding()
        {
            if (!navigationFlight) return;
            bool grounded = actor.ParticipantGrounded;
            if (!grounded) navigationLeftGround = true;
            // A landing counts only after the actor has first left the ground and more than 0.06 s
            // have passed, so the still-grounded launch frame is ignored. Reaching the ground
            // advances the navigator to its next step.
            if (navigationLeftGround && grounded && Time.time - navigationStarted > 0.06f) {
                navigationFlight = navigationLeftGround = false;
                navigator.ReachedStep();
            } else if (Time.time - navigationStarted > 2.5f) {
                // After 2.5 s with no counted landing, the flight is dropped and the cached route
                // is invalidated.
                CancelNavigation();
            }
        }

        private HeroInput BotInput()
        {
            return BotInputMeasuredCore060();
        }

        private HeroInput BotInputMeasuredCore060()
        {
            HeroInput input = default;
            // Target and loot are chosen again only every BotPlanning seconds. Between replans the
            // bot keeps chasing its cached choices.
            if (Time.time >= planAt) {
                planAt = Time.time + session.EffectiveDifficultyProfile.BotPlanning;
                target = session.IsConquestActive
                    ? session.ConquestOpponent(actor)
                    : session.LocalOpponent(actor);
                loot = RuntimeAIItemDecisions.ChooseUpgrade(
                    actor, target, session.World, (int)session.Difficulty,
                    session.EffectiveDifficultyProfile, null);
            }
            // In Conquest a missing direct target is not terminal: the bot follows the Conquest goal.
            bool conquest = session.IsConquestActive;
            // heldFrom is the point the bot aims and shoots at, and opponentPosition is where it
            // moves. ConquestBotGoal can report a held goal whose aim point differs from its
            // movement point.
            bool heldGoal = false;
            Vector2 heldFrom = actor.Body.position;
            if (!target || !target.Alive) {
                // Outside conquest, a missing or dead target means empty input, so the bot stands
                // idle.
                if (!conquest) return input;
            }
            // In conquest the conquest goal is used even when a live target exists.
            Vector2 opponentPosition = conquest
                ? session.ConquestBotGoal(actor, out heldGoal, out heldFrom)
                : target.Body.position;
            if (!heldGoal) {
                heldFrom = opponentPosition;
            }
            // An unowned pickup overrides the goal for both movement and aim. A claim is attempted
            // once the bot is within 1.3 units.
            if (loot && !loot.Owner) {
                opponentPosition = loot.transform.position;
                heldFrom = opponentPosition;
                heldGoal = false;
                if (Vector2.Distance(actor.Body.position, opponentPosition) < 1.3f)
                {
                    loot.TryClaim(actor);
                }
            }
            // Lift routing is tried only when not airborne and not holding a goal. An
            // "approach-lift" route redirects both movement and aim to the lift point. Any other
            // route returns the input that TryNavigateCampaignLift already filled in.
            if (!navigationFlight && !heldGoal && session.TryNavigateCampaignLift(
                actor, opponentPosition,
                point => navigator.CanReach(actor.Body.position, point), ref input,
                out Vector2 liftPoint, out string liftRoute)) {
                if (liftRoute == "approach-lift") opponentPosition = heldFrom = liftPoint; else return input;
            }
            Vector2 aim = FreeAim.Normalize(
                heldFrom - actor.Body.position, actor.Facing);
            // For a held goal, the sight check targets a point 0.7 units short of it along the
            // aim, so the goal's own collider does not block the line.
            bool sighted = actor.HasLineOfSight(
                heldGoal ? heldFrom - aim * 0.7f : heldFrom);
            input.AimDirection = aim;
            RuntimeWeaponPickup held = RuntimeWeaponPickup.HeldBy(actor);
            // The held weapon's range is used when a weapon is held. Otherwise a ranged native
            // with an empty magazine and empty reserve closes to 1.4, the melee fallback range,
            // and every other case uses the definition's range.
            float engagementRange = held
                ? RuntimeAIItemDecisions.WeaponResources(held.State).Range
                : profile.NativeRanged && NativeMagazine <= 0 && NativeReserve <= 0
                    ? 1.4f
                    : actor.AlphaDefinition.Range;
            // The bot walks when it is farther than the threshold, lacks line of sight, or is
            // chasing loot. The threshold is 1 in conquest with no target, else max(1, 0.55 ×
            // range). A range of 10 gives 5.5.
            if (!navigationFlight && (Vector2.Distance(actor.Body.position, opponentPosition) >
                (conquest && !target ? 1f : Mathf.Max(1f, engagementRange * 0.55f)) || !sighted ||
                loot && !loot.Owner)) {
                if (navigator.Next(actor.Body.position, opponentPosition,
                        actor.ParticipantGrounded, out GridEnemyNavigator.Step step)) {
                    // Proportional steering: a step 0.1 units to the right gives a move of 0.4,
                    // and anything at or beyond 0.25 saturates at 1.
                    input.Move = Mathf.Clamp((step.Target.x - actor.Body.position.x) * 4f, -1f, 1f);
                    // Jump steps first walk to within 0.12 of the step start. The launch velocity
                    // is then set directly instead of pressing jump, and flight is marked so that
                    // ObserveNavigationLanding can confirm the landing.
                    if (step.Jump && actor.ParticipantGrounded && Time.time >= jumpAt) {
                        float offset = step.Start.x - actor.Body.position.x;
                        if (Mathf.Abs(offset) > 0.12f) {
                            input.Move = Mathf.Clamp(offset * 5f, -1f, 1f);
                        } else {
                            actor.Body.linearVelocity = step.Launch;
                            navigationFlight = true;
                            navigationLeftGround = false;
                            navigationStarted = Time.time;
                            jumpAt = Time.time + 0.28f;
                        }
                    }
                } else if (actor.ParticipantGrounded && session.TryBuildResourceBridge(
                             actor, opponentPosition)) {
                    // A new bridge changes the terrain, so the cached route is dropped. The bot
                    // halts this tick.
                    navigator.Invalidate();
                    input.Move = 0f;
                } else if (sighted && actor.ParticipantGrounded &&
                    Mathf.Abs(opponentPosition.x - actor.Body.position.x) > 1f) {
                // Without a route, approach directly only while the goal is in sight.
                    input.Move = Mathf.Sign(opponentPosition.x - actor.Body.position.x);
                }
            }
            // When walking into a damageable obstruction, stop and aim at it instead.
            Vector2 blocker = default;
            // Checked only when walking on the ground toward a goal that is not held and not
            // airborne. A move of 0.05 or less counts as standing still.
            bool unheldBlocked = !heldGoal && !navigationFlight &&
                actor.ParticipantGrounded && Mathf.Abs(input.Move) > 0.05f &&
                TryWalkingObstruction(input.Move, out blocker);
            if (unheldBlocked) {
                heldFrom = blocker;
                aim = FreeAim.Normalize(heldFrom - actor.Body.position, actor.Facing);
                // Unlike held goals, the sight point here sits only 0.04 short of the
                // obstruction's closest point.
                sighted = actor.HasLineOfSight(heldFrom - aim * 0.04f);
                input.AimDirection = aim;
                input.Move = 0f;
            }
            float distance = Vector2.Distance(actor.Body.position, heldFrom);
            // The bot fires when in sight and in range, and only at a live target, a held goal, or
            // a damageable obstruction. Loot and an empty conquest goal never trigger fire.
            bool fire = sighted && distance < engagementRange &&
                ((target && target.Alive) || heldGoal || unheldBlocked);
            // Near a conquest goal with no target, interact is pressed at most once every 2 s of
            // action time.
            if (conquest && !heldGoal && !target &&
                Vector2.Distance(actor.Body.position, opponentPosition) < 2.7f &&
                actionTime >= conquestInteractAt) {
                input.InteractPressed = true;
                conquestInteractAt = actionTime + 2f;
            }
            input.FireHeld = fire;
            // Secondary fire is requested only while a weapon pickup is held.
            input.SecondaryFireHeld = fire && held;
            // Super is requested within 8 units and never against obstructions or in mid-jump.
            // Tick still enforces its own charge and cooldown checks.
            input.SuperPressed = fire && !unheldBlocked && !navigationFlight &&
                actionTime >= superAt && distance < 8f;
            return input;
        }

        private bool TryWalkingObstruction(float move, out Vector2 point)
        {
            // The cast uses a box of 0.9 times the body size and reaches 0.9 ahead in the move
            // direction. Hits are sorted so that the nearest collider decides.
            point = default;
            BoxCollider2D collider = GetComponent<BoxCollider2D>();
            if (!collider) return false;
            Vector2 direction = new Vector2(Mathf.Sign(move), 0f);
            // The 0.9f inset tolerates flush ground contacts.
            RaycastHit2D[] hits = Physics2D.BoxCastAll(
                actor.Body.position, collider.size * 0.9f, 0f, direction, 0.9f);
            Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            foreach (RaycastHit2D hit in hits) {
                Collider2D other = hit.collider;
                // Triggers, the actor itself, other actors, resource drops and weapon pickups are
                // passed over, so the cast looks through them.
                if (!other || other.isTrigger || hit.rigidbody == actor.Body ||
                    other.GetComponentInParent<PrototypeActor>() ||
                    other.GetComponentInParent<RuntimeResourceDrop>() ||
                    other.GetComponentInParent<RuntimeWeaponPickup>()) continue;
                // Terrain or shared equipment in front ends the search with no obstruction, so the
                // navigator handles it.
                if (other.GetComponentInParent<BlockWorld>() ||
                    other.GetComponentInParent<RuntimeSharedEquipment>()) return false;
                bool verified = false;
                MonoBehaviour[] scripts = other.GetComponentsInParent<MonoBehaviour>();
                for (int i = 0; i < scripts.Length; i++) {
                    if (!scripts[i]) continue;
                    // Any portal component vetoes the obstruction.
                    if (scripts[i].GetType().Name.Contains("Portal",
                            StringComparison.Ordinal)) return false;
                    if (scripts[i] is IWorldDamageable) verified = true;
                }
                // The nearest remaining collider decides alone. It counts only if some parent
                // script implements IWorldDamageable.
                if (!verified) return false;
                point = other.ClosestPoint(actor.Body.position);
                return true;
            }
            return false;
        }

        public bool TryAddNativeAmmunition(int amount)
        {
            // Refuses when the actor is dead, the native attack is not ranged, the amount is not
            // positive, or the reserve is already full.
            if (!actor || !actor.Alive || profile == null || !profile.NativeRanged ||
                amount <= 0 || NativeReserve >= profile.Reserve) {
                return false;
            }
            // The reserve is capped, so a reserve of 8 with a limit of 10 plus 5 gives 10. An
            // empty magazine with no reload pending starts one, which resumes a ranged actor that
            // ConsumeNativeCharge left dry.
            NativeReserve = Mathf.Min(profile.Reserve, NativeReserve + amount);
            if (NativeMagazine == 0 && reloadAt <= 0f) {
                reloadAt = actionTime + profile.ReloadSeconds;
            }
            return true;
        }

        private void FinishReload()
        {
            // Does nothing until a pending reload's time has been reached on the action clock.
            if (reloadAt <= 0f || actionTime < reloadAt) return;
            if (profile.NativeRanged) {
                // Ranged actors move only what the reserve holds: capacity 6, magazine 0 and
                // reserve 4 give magazine 4 and reserve 0. Non-ranged actors refill fully without
                // touching the reserve.
                int moved = Mathf.Min(NativeCapacity - NativeMagazine, NativeReserve);
                NativeMagazine += moved;
                NativeReserve -= moved;
            } else {
                NativeMagazine = NativeCapacity;
            }
            reloadAt = 0f;
        }

        private void ConsumeNativeCharge()
        {
            NativeMagazine--;
            fireAt = actionTime + profile.Recovery;
            // A reload is scheduled on empty only for non-ranged actors or when reserve remains. A
            // dry ranged actor stays empty, and Tick falls back to melee.
            if (NativeMagazine <= 0 && (!profile.NativeRanged || NativeReserve > 0)) {
                reloadAt = actionTime + profile.ReloadSeconds;
                session.PlaySfx("reload");
            }
        }

        private void StartDash(Vector2 aim, float duration, float speed,
            float damage, float range)
        {
            CancelNavigation();
            dashHits.Clear();
            // The direction is normalized once, so the whole dash follows a fixed line even if aim
            // changes.
            dashDirection = FreeAim.Normalize(aim, actor.Facing);
            dashUntil = actionTime + duration;
            dashSpeed = speed;
            dashDamage = damage;
            dashRange = range;
        }

        private void ApplyDash()
        {
            // Runs every Tick while the action clock is before dashUntil.
            if (!Dashing) return;
            Rigidbody2D rigidbody = actor.Body;
            BoxCollider2D bodyCollider = GetComponent<BoxCollider2D>();
            Vector2 insetSize = bodyCollider.size * 0.9f;
            // Casts one fixed step's travel plus 0.1 ahead along the dash line with the same 0.9
            // inset box.
            RaycastHit2D[] path = Physics2D.BoxCastAll(rigidbody.position, insetSize,
                0f, dashDirection, dashSpeed * Time.fixedDeltaTime + 0.1f);
            foreach (RaycastHit2D hit in path) {
                Collider2D other = hit.collider;
                // Actors, triggers and the actor's own mounted equipment do not stop the dash. Any
                // other solid hit gets one final melee and ends the dash with a brake.
                if (!other || other.isTrigger || hit.rigidbody == rigidbody ||
                    other.GetComponentInParent<PrototypeActor>()) continue;
                RuntimeSharedEquipment item = other.GetComponentInParent<RuntimeSharedEquipment>();
                if (item && item == actor.MountedEquipment) continue;
                actor.ParticipantMelee(dashDirection, dashRange, dashDamage, dashHits);
                StopDash();
                return;
            }
            // Velocity is set outright every tick, overriding gravity for the dash's length, and a
            // melee is swept along the path each tick with the shared ledger.
            rigidbody.linearVelocity = dashDirection * dashSpeed * actor.ActionTimeScale;
            actor.ParticipantMelee(dashDirection, dashRange, dashDamage, dashHits);
        }

        public void Tick()
        {
            // A disabled driver still gets its input cleared, so no presses carry over to when it
            // is re-enabled.
            if (!enabled) {
                ClearInput();
                return;
            }
            if (!actor || !actor.Alive || !session || !session.Playing) {
                ClearInput();
                return;
            }
            // Falling below y = -6 is handled as a fatal fall before any input is processed.
            if (actor.Body.position.y < -6f) {
                actor.ParticipantFatalFall();
                return;
            }
            if (session.IsPersonalMenuOpen(Slot)) {
                CancelPendingPlayerInput();
                return;
            }
            if (actor.ActionFrozen) {
                ClearInput();
                CancelNavigation();
                // Frozen actors keep their current velocity because the dash is stopped without
                // braking.
                StopDash(false);
                return;
            }
            // Advancing the clock here means every cooldown, reload and dash pauses while the
            // early returns above apply.
            actionTime += Time.fixedDeltaTime * actor.ActionTimeScale;
            ObserveNavigationLanding();
            HeroInput input = Companion ? BotInput() : ConsumeInput();
            input = session.FilterConstructionInput(actor, input);
            // An explicit aim longer than 0.1 wins. Otherwise the direction comes from the up
            // input and move through FiveWayAim.
            Vector2 aim = input.AimDirection.sqrMagnitude > 0.01f
                ? input.AimDirection
                : FiveWayAim.Resolve(input.AimUp, input.Move, actor.Facing);
            Camera playerCamera = session.CameraForPlayer(Slot);
            // Mouse aim replaces both of the above. The pointer is clamped by the pixel camera
            // when one is present, then turned into a world direction from the body.
            if (input.MouseAim && playerCamera) {
                var pixelCamera = playerCamera.GetComponent<MvpPixelCamera>();
                Vector2 clampedPointer = pixelCamera
                    ? pixelCamera.ClampPointer(input.PointerPosition)
                    : input.PointerPosition;
                Vector2 pointerWorld = PrototypeHeroController.PointerWorld(
                    playerCamera, clampedPointer);
                aim = FreeAim.Normalize(pointerWorld - actor.Body.position, actor.Facing);
            }
            aim = FreeAim.Normalize(aim, actor.Facing);
            actor.SetFacingAim(aim);
            if (input.DropPressed) {
                RuntimeWeaponPickup.TryDrop(actor);
            }
            // Interact priority is campaign lift, then conquest, then leaving mounted equipment,
            // then shared equipment, then picking up a weapon.
            if (input.InteractPressed && !session.TryCampaignLiftInteraction(actor) &&
                (!session.IsConquestActive || !session.TryConquestInteraction(actor))) {
                if (actor.MountedEquipment) {
                    actor.MountedEquipment.TryExit(actor);
                } else if (!RuntimeSharedEquipment.TryInteract(actor)) {
                    RuntimeWeaponPickup.TryPickup(actor);
                }
            }
            // Wear mode is a present-read state: losing the item restores secondary/super at once.
            bool wearing = actor.MountedEquipment && actor.MountedEquipment.Profile.Wearable;
            // Riding non-wearable equipment sends all input to the equipment and returns before
            // movement, reload, attacks and ApplyDash. Super becomes the equipment's auxiliary
            // fire. Wearable equipment receives input and normal control continues.
            if (actor.MountedEquipment) {
                CancelNavigation();
                StopDash();
                actor.MountedEquipment.SetInput(
                    actor, input.Move, input.FireHeld, input.JumpHeld, aim);
                if (!wearing) {
                    if (input.SuperPressed) {
                        actor.MountedEquipment.RequestAuxiliaryFire(actor);
                    }
                    return;
                }
            }
            if (!wearing && !navigationFlight && !Dashing) {
                // Horizontal speed moves toward move × speed by 55 units per second squared,
                // scaled. With a fixed step of 0.02, a step changes velocity by 1.1.
                float speed = Mathf.Max(3.2f, actor.AlphaDefinition.Speed) * actor.ActionTimeScale;
                Vector2 velocity = actor.Body.linearVelocity;
                velocity.x = Mathf.MoveTowards(
                    velocity.x, input.Move * speed,
                    55f * Time.fixedDeltaTime * actor.ActionTimeScale);
                actor.Body.linearVelocity = velocity;
                // A jump needs ground contact and a 0.3 s cooldown on Time.time. It keeps the
                // current horizontal velocity.
                if (input.JumpPressed && actor.ParticipantGrounded && Time.time >= jumpAt) {
                    actor.Body.linearVelocity = new Vector2(velocity.x, OrdinaryParticipantJumpSpeed);
                    jumpAt = Time.time + 0.3f;
                }
            }
            if (input.SecondaryFireHeld) {
                RuntimeWeaponPickup.Fire(actor, aim);
            }
            // Finishing the reload first means a reload that completes this tick can fire in the
            // same tick.
            FinishReload();
            if (input.FireHeld && !Dashing && actionTime >= fireAt && !NativeReloading) {
                CombatTeams.RegisterAttack(actor);
                if (NativeMagazine <= 0) {
                    // Out of charges: fall back to melee; no projectile is fired.
                    actor.ParticipantMelee(aim, 1.4f, 18f);
                    fireAt = actionTime + 0.35f;
                } else {
                    // For dash-type natives, the primary starts a dash carrying the profile's
                    // damage, and ApplyDash deals the hits. Either branch spends one charge and
                    // sets the recovery cooldown.
                    if (profile.NativeAction == "dash") {
                        // Dashing primaries charge forward at 11 m/s for 0.32 s.
                        StartDash(aim, 0.32f, 11f, profile.NativeDamage, 1.1f);
                    } else {
                        actor.FireParticipantPrimary(aim);
                    }
                    ConsumeNativeCharge();
                }
            }
            // Melee shares fireAt with the primary, so each one delays the other by its cooldown.
            if (input.MeleePressed && !Dashing && actionTime >= fireAt) {
                CombatTeams.RegisterAttack(actor);
                actor.ParticipantMelee(aim, 1.5f, 18f);
                fireAt = actionTime + 0.35f;
            }
            // A Super needs a charge, a 1.5 s cooldown and no navigation flight. The sound cue and
            // effect are both chosen by catalog id.
            if (input.SuperPressed && SuperCharges > 0 && actionTime >= superAt &&
                !navigationFlight) {
                CombatTeams.RegisterAttack(actor);
                SuperCharges--;
                superAt = actionTime + 1.5f;
                string sfxCue = actor.CatalogId == "E05-2" ? "hit"
                    : actor.CatalogId == "E09-2" || actor.CatalogId == "E17-2" ? "melee"
                    : actor.CatalogId == "E04-7" ? "explosion" : "air_burst";
                session.PlaySfx(sfxCue);
                if (actor.CatalogId == "E05-2") {
                    // E05-2's Super is a short shield.
                    actor.GrantParticipantProtection(2f);
                } else if (actor.CatalogId == "E09-2" || actor.CatalogId == "E17-2") {
                    StartDash(aim, 0.35f, 13f, 50f, 1.3f);
                } else if (actor.CatalogId == "E04-7") {
                    // Explodes at a point half a unit below the body's centre, with the actor
                    // passed as the source.
                    session.World.Explode(actor.Body.position + Vector2.down * 0.5f, 1.5f, 2.6f, 65f, 6f, actor);
                } else {
                    // The remaining actors fire a projectile Super.
                    PrototypeProjectile.Launch(
                        session.World, actor,
                        FreeAim.Muzzle(actor.Body.position, aim, 0.62f),
                        aim * 20f, Color.red, 90f, 1.7f, false, false, 2f);
                }
            }
            // Runs last so a dash started by this tick's primary or Super moves on the same tick.
            ApplyDash();
        }

        /// <summary>
        /// Armor is captured through UpgradeArmorCharges, so it is saved as zero under dedicated
        /// online profile authority.
        /// </summary>
        public ConquestNativeState CaptureConquestState()
        {
            // Timers are saved as time left, not absolute times, so a restore can rebase them on
            // its own clocks; the jump timer uses Time.time, unlike the rest. A reload that is due
            // but not yet finished (as while riding non-wearable equipment) keeps the least time
            // left, since zero reads as no reload pending.
            return new ConquestNativeState {
                Magazine = NativeMagazine, Reserve = NativeReserve,
                SuperCharges = SuperCharges, Armor = UpgradeArmorCharges,
                ActionTime = actionTime,
                FireRemaining = Mathf.Max(0f, fireAt - actionTime),
                ReloadRemaining = reloadAt > 0f ? Mathf.Max(Mathf.Epsilon, reloadAt - actionTime) : 0f,
                SuperRemaining = Mathf.Max(0f, superAt - actionTime),
                JumpRemaining = Mathf.Max(0f, jumpAt - Time.time)
            };
        }

        public void RestoreConquestState(ConquestNativeState state)
        {
            // Rejects a state that fails its own validation, or one whose magazine or reserve
            // exceed this actor's limits, by throwing instead of clamping.
            if (state == null || !state.Valid() || state.Magazine > NativeCapacity ||
                state.Reserve > profile.Reserve) {
                throw new ArgumentException("Invalid native combat budget.");
            }
            NativeMagazine = state.Magazine;
            NativeReserve = state.Reserve;
            SuperCharges = state.SuperCharges;
            armor = session && session.DedicatedOnlineProfileAuthority ? 0 : state.Armor;
            actionTime = state.ActionTime;
            // Time-left values are rebased on the restored action clock. For example, ActionTime
            // 10 with FireRemaining 0.2 gives fireAt 10.2. A ReloadRemaining of zero means no
            // reload.
            fireAt = actionTime + state.FireRemaining;
            reloadAt = state.ReloadRemaining > 0f ? actionTime + state.ReloadRemaining : 0f;
            superAt = actionTime + state.SuperRemaining;
            jumpAt = Time.time + state.JumpRemaining;
            // Input, route and dash are reset after the timers are set, so no press or motion from
            // before the restore carries over.
            ClearInput();
            CancelNavigation();
            StopDash();
        }

        private void OnDisable()
        {
            // Disabling drops held input, any route and any dash, braking the body, so a later
            // re-enable starts from rest.
            ClearInput();
            CancelNavigation();
            StopDash();
        }

        private void OnDestroy()
        {
            // The navigator is created in TrySpawn and disposed here. A driver added without
            // TrySpawn has none, hence the null check.
            navigator?.Dispose();
        }
    }
}
