/*
 * Turns game state into one HeroInput per frame for a hero driven by the computer. Sample runs the
 * native tactics in SampleMeasuredCore060, which replans on a timer and then tries, in priority
 * order: dodging debris, escaping warned rockfall, retreating from a breach, piloting, engaging,
 * story targets, pickups, equipment, gathering materials and finally navigation. When a decision
 * engine is bound, ApplyBotCore060 passes that native input through it, and the nested
 * NativeSource060 adapter turns the input into fire and walk candidates. Most timers are absolute
 * Time.time deadlines shared across methods. Hero and session come from Initialize, and until then
 * Sample returns an empty input.
 */
using System;
using System.Collections.Generic;
using Syvotix.Bots060;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// Holds all per-companion state as fields so that successive frames continue the same jump,
    /// breach, dodge, retreat or material job. A float deadline of zero always counts as expired,
    /// because every check compares Time.time against it.
    /// </summary>
    public sealed class RuntimeHeroCompanion : MonoBehaviour
    {
        private ICompanionScenarioSource060 source060;
        /// <summary>
        /// The engine is created by BindBotCore060 and dropped by InvalidateBotCore060. When it is
        /// null, ApplyBotCore060 hands the native tactics back unchanged.
        /// </summary>
        private BotDecisionEngine060 decision060;
        private Func<BotClockFrame060> clocks060;
        private HeroInput decisionInput060;
        /// <summary>
        /// Frame number of the last engine decision, with -1 meaning nothing is cached.
        /// ApplyBotCore060 compares it with Time.frameCount so the engine decides at most once per
        /// frame.
        /// </summary>
        private int decisionFrame060 = -1;
        private PrototypeGameSession session;
        private PrototypeHeroController hero, leader;
        private HeroPlatformNavigator navigator;
        private RuntimeBotProfile profile;
        private RuntimeBotCapabilities capabilities;
        private PrototypeActor target;
        private RuntimeWeaponPickup pickup;
        private RuntimeSharedEquipment equipment;
        private Vector2 lastSeen, flightMove;
        /// <summary>
        /// Absolute Time.time deadlines. nextPlan gates Plan, reactAt delays the first attack on a
        /// new target, memoryUntil keeps lastSeen usable, and nextJump, nextInteract and nextSuper
        /// are cooldowns. jumpHeldUntil and flightUntil shape an active jump, while retreatUntil
        /// and starUntil come from SuperDecision.
        /// </summary>
        private float nextPlan, reactAt, memoryUntil, nextJump, jumpHeldUntil, flightUntil, nextInteract, nextSuper, retreatUntil, starUntil;
        /// <summary>
        /// retreatDirection is -1 or +1 and is set together with retreatUntil. gravityCharges
        /// records the super charge count at the moment a gravity grab starts, so the release can
        /// tell whether the grab took a charge.
        /// </summary>
        private int retreatDirection, gravityCharges;
        private bool gravityPending;
        private float gravityReleaseAt;
        private PrototypeHero observedHero;
        private CompanionMissionObjective objective;
        private Vector2 progressPosition;
        private float progressAt, breachRetreatUntil, dodgeUntil;
        private int dodgeDirection;
        /// <summary>
        /// Step being flown while jumping is true. Navigate steers toward its Target until the hero
        /// lands or flightUntil passes.
        /// </summary>
        private HeroPlatformNavigator.Step activeJump;
        private bool jumping;
        private BlockWorld jumpStrikeWorld;
        private Vector2 jumpStrikeObstacle;
        private float jumpStrikeStartedAt, jumpStrikeUntil;
        private RuntimeWeaponPickup previousHeld;
        private RuntimeSharedEquipment previousMount;
        private string spottedItemId, previousIntent;
        private RuntimeWeaponPickup rejectedPickup, trackedPickup;
        /// <summary>
        /// pickupBestDistance and pickupProgressAt track the closest approach to trackedPickup. If
        /// it stops improving for 4 seconds, the pickup becomes rejectedPickup until
        /// rejectedPickupUntil.
        /// </summary>
        private float pickupBestDistance, pickupProgressAt, rejectedPickupUntil;
        /// <summary>
        /// Input produced this frame. It is returned again if Sample is called twice in the same
        /// frame, and NavigationDiagnostics reads it.
        /// </summary>
        private HeroInput sampled;
        /// <summary>
        /// Refreshed by each Plan call. HazardAhead uses it, and destroyed entries are skipped
        /// there by the null-style check.
        /// </summary>
        private RuntimeMapHazard[] hazards = Array.Empty<RuntimeMapHazard>();
        private float breachHealth, breachDamageAt;
        /// <summary>
        /// Label of whichever branch produced the current input. It is also compared in code:
        /// "follow" widens the arrival distance to 2.2, and "approach-lift" lets navigation
        /// continue.
        /// </summary>
        public string Intent { get; private set; } = "follow";
        public bool BotCoreBound060 => decision060 != null;
        /// <summary>
        /// Needs Initialize to have set hero first. The source's equipment owner must match the
        /// hero's equipment user by ordinal comparison. A fresh engine is built from the source's
        /// current binding, and the frame cache is cleared so the next Sample makes a new decision.
        /// </summary>
        public void BindBotCore060(ICompanionScenarioSource060 source, BotProfile060 selectedProfile, Func<BotClockFrame060> captureClocks)
        {
            if (hero == null || source == null || selectedProfile == null || captureClocks == null) throw new InvalidOperationException("Companion must have native context before binding");
            if (!StringComparer.Ordinal.Equals(source.EquipmentOwnerId, hero.EquipmentUserId)) throw new InvalidOperationException("Companion owner identity mismatch");
            source060 = source; clocks060 = captureClocks; decision060 = new BotDecisionEngine060(source.CurrentBinding, selectedProfile); decisionFrame060 = -1;
        }
        /// <summary>
        /// Detaches the engine and clears the cached decision. After this, Sample falls back to
        /// pure native tactics. It is called from Initialize and whenever ApplyBotCore060 finds the
        /// context invalid.
        /// </summary>
        public void InvalidateBotCore060() { decision060?.InvalidateBinding(); decision060 = null; source060 = null; clocks060 = null; decisionFrame060 = -1; decisionInput060 = default; }
        /// <summary>
        /// Filters native tactics through the bound engine. It observes, decides, reports Start or
        /// Cancel outcomes at once, and builds input only for the chosen action. The result is
        /// cached per frame, so repeated calls never send a second decision or a duplicate outcome.
        /// </summary>
        private HeroInput ApplyBotCore060(HeroInput nativeTactics)
        {
            if (decision060 == null) return nativeTactics;
            if (decisionFrame060 == Time.frameCount) return decisionInput060;
            decisionFrame060 = Time.frameCount; decisionInput060 = default;
            // If the hero died, the session stopped playing or the equipment owner changed, the
            // binding is torn down and this frame yields an empty input. From the next frame,
            // decision060 is null and native tactics pass straight through.
            if (hero == null || !hero.Alive || session == null || !session.Playing || source060.EquipmentOwnerId != hero.EquipmentUserId) { InvalidateBotCore060(); return default; }
            // The clock is captured once and shared by Observe, Decide and the outcomes, so every
            // step of this decision sees the same time. Observe runs first so memory already holds
            // the contact visible this frame.
            var frame = clocks060(); source060.Observe(decision060.Memory, frame);
            var d = decision060.Decide(source060.CurrentBinding, frame, source060.Candidates(nativeTactics, frame), source060.ActualCapabilities(), source060.MissionReference, source060.MotorLocked);
            if (d.Mode == BotDecisionMode060.Start) decision060.OnOutcome(source060.Start(d.Action), frame);
            else if (d.Mode == BotDecisionMode060.Cancel) decision060.OnOutcome(source060.CancelSafe(d.Action, d.Failure), frame);
            // Input is produced only for Start or Continue with a non-null action. Cancel and any
            // other mode leave decisionInput060 at its default value, so the companion does
            // nothing this frame.
            if ((d.Mode == BotDecisionMode060.Start || d.Mode == BotDecisionMode060.Continue) && d.Action != null) decisionInput060 = source060.InputFor(d.Action, nativeTactics, frame);
            return decisionInput060;
        }
        /// <summary>
        /// Returns false when no engine is bound, without reading the clock delegate, which is null
        /// in that state.
        /// </summary>
        public bool ReportBotOutcome060(BotOutcome060 actualOutcome) => decision060 != null && decision060.OnOutcome(actualOutcome, clocks060());
        public BotHistory060[] CaptureBotHistory060() => decision060 != null ? decision060.CaptureHistory() : Array.Empty<BotHistory060>();
        /// <summary>
        /// Snapshots the profile reference, binding, action sequence, memory and history, stamped
        /// with the current game clock. RestoreBotCore060 uses that stamp to rebase times into a
        /// later clock.
        /// </summary>
        public CompanionCoreContinuation060 CaptureBotCore060()
        {
            if (decision060 == null) throw new InvalidOperationException("Companion core is not bound");
            var frame = clocks060();
            return new CompanionCoreContinuation060(decision060.Profile.Reference, source060.CurrentBinding, decision060.CaptureActionSequence(), frame.Game, decision060.Memory.Capture(frame.Game), decision060.CaptureHistory());
        }
        /// <summary>
        /// Restores only into an engine just bound with the same profile reference. Saved
        /// timestamps are kept as ages relative to the saved clock and rebased onto the current
        /// one, so contacts and history keep their relative age even when the game clock has
        /// restarted.
        /// </summary>
        public void RestoreBotCore060(CompanionCoreContinuation060 saved)
        {
            if (saved == null || decision060 == null || saved.ProfileReference != decision060.Profile.Reference) throw new InvalidOperationException("Restore requires a freshly bound compatible profile");
            var frame = clocks060();
            var contacts = new BotKnownContact060[saved.Contacts.Length];
            // Worked example: saved GameClock 100, contact ObservedAt 97 and ExpiresAt 102, now
            // 20. The age is 3, so the contact was observed at 17 and expires at 22. Ages and
            // remaining lifetimes are clamped at zero, and the observed time is never negative.
            for (var i = 0; i < contacts.Length; i++) { var c = saved.Contacts[i]; contacts[i] = new BotKnownContact060(c.Id, c.Source, c.Position, c.Velocity, Mathf.Max(0f, frame.Game - Mathf.Max(0f, saved.GameClock - c.ObservedAt)), frame.Game + Mathf.Max(0f, c.ExpiresAt - saved.GameClock), c.Confidence, c.Uncertainty, c.Enemy); }
            var history = new BotHistory060[saved.History.Length];
            // History entries keep the same ordering by being rebased with the same age rule as
            // the contacts. For example, an entry made 5 seconds before the save lands 5 seconds
            // before the current game time, clamped to at least zero.
            for (var i = 0; i < history.Length; i++) { var h = saved.History[i]; history[i] = new BotHistory060(h.ScenarioId, h.ActionId, h.Outcome, h.Failure, Mathf.Max(0f, frame.Game - Mathf.Max(0f, saved.GameClock - h.At))); }
            // Clearing the frame cache makes the next Sample decide again with the restored
            // memory, instead of reusing an input chosen before the restore.
            decision060.RestoreHistory(history, saved.Sequence); decision060.Memory.Restore(contacts, frame.Game); decisionFrame060 = -1; decisionInput060 = default;
        }
        /// <summary>
        /// Visibility is checked again on every read, so a target that has gone out of range or
        /// behind cover returns null even though the field still holds it.
        /// </summary>
        public PrototypeActor VisibleTarget => target && CanSee(target) ? target : null;
        public string ObjectiveKey => objective.Key;
        public string NavigationDiagnostics => "ground=" + (hero && hero.Grounded) + ", move=" + sampled.Move + ", goal=" + objective.Position + ", " + navigator?.Diagnostics;
        /// <summary>
        /// Rebuilt on every read. The private capabilities field is a snapshot taken only by Plan.
        /// </summary>
        public RuntimeBotCapabilities Capabilities => hero ? RuntimeAIItemDecisions.BuildCapabilities(hero) : default;
        /// <summary>
        /// Rebinds the companion to a controlled hero. Reservations held for the previous hero are
        /// released first, then navigation, timers and caches are reset so nothing carries over
        /// from the old body.
        /// </summary>
        public void Initialize(PrototypeGameSession game, PrototypeHeroController controlled)
        {
            if (session && hero) { session.ReleaseCompanionPickup(hero, false); session.ReleaseCompanionCombatPosition(hero); }
            // Any bound engine is tied to the previous hero's equipment identity, so it is dropped
            // here and must be bound again.
            InvalidateBotCore060(); navigator?.Dispose(); session = game; hero = controlled; observedHero = hero.Hero; gravityPending = false; retreatUntil = starUntil = 0f;
            navigator = new HeroPlatformNavigator(game.World, controlled); objective = default; jumping = false; progressPosition = controlled.Body.position; progressAt = Time.time;
            // lastSampleFrame = -1 forces the next Sample to compute fresh input even within the
            // same frame. debrisPreparedAt = -1 forces the debris predictions to be rebuilt.
            target = leader = null; pickup = null; equipment = null; nextPlan = nextSuper = nextInteract = nextJump = reactAt = memoryUntil = 0f; breachRetreatUntil = dodgeUntil = flightUntil = jumpHeldUntil = 0f; debrisPreparedAt = -1f; lastSampleFrame = -1; rejectedPickup = trackedPickup = null;
            pickupBestDistance = float.PositiveInfinity; pickupProgressAt = rejectedPickupUntil = 0f; ClearJumpStrike();
            ResetTactics(); ResetUndergroundWarnings();
            // Attaches voice activity for this session and hero.
            RuntimeBotVoiceActivity.Attach(game, controlled);
        }
        /// <summary>
        /// Moves every stored world-space position by the origin shift so targets and the jump in
        /// flight still line up with the world. The retained jump-strike is cleared instead of
        /// shifted, and the navigator is invalidated because its cached path is in old coordinates.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta)
        {
            ClearJumpStrike();
            lastSeen += delta; progressPosition += delta; objective.Position += delta; ShiftTactics(delta); activeJump.Start += delta; activeJump.Target += delta; activeJump.Obstacle += delta; navigator?.Invalidate();
            // nextPlan = 0 and lastSampleFrame = -1 make the next Sample replan from the shifted
            // positions. The rockfall warning state is reset so the refuge search runs again.
            nextPlan = 0f; lastSampleFrame = -1; ResetUndergroundWarnings();
        }
        /// <summary>
        /// Releases the pickup and combat-position reservations, so other companions can claim them
        /// once this component is gone.
        /// </summary>
        private void OnDestroy()
        {
            if (session && hero) { session.ReleaseCompanionPickup(hero, false); session.ReleaseCompanionCombatPosition(hero); }
            navigator?.Dispose();
        }
        /// <summary>
        /// Outside a local match, only living non-hero actors count as hostile: enemies or pilots
        /// flagged hostile to heroes, and bosses. Inside a local match, team membership decides
        /// through CombatTeams.
        /// </summary>
        private bool Hostile(PrototypeActor actor)
        {
            if (!session || !session.IsLocalMatchActive) return actor && actor.Alive && !actor.IsHero && (actor is PrototypeEnemy enemy && enemy.HostileToHeroes || actor is PrototypeBoss || actor is CivilianPilot pilot && pilot.HostileToHeroes);
            return CombatTeams.IsEnemy(hero, actor);
        }
        /// <summary>
        /// Casts a ray from the hero toward the point and reports whether anything solid blocks it.
        /// Triggers, the hero's own body, the intended collider or body, any actor, the equipment
        /// the hero rides and equipment occupied by the intended actor are all ignored. Any other
        /// hit fails the check.
        /// </summary>
        private bool ClearLine(Vector2 point, PrototypeActor intended = null, Rigidbody2D intendedBody = null, Collider2D intendedCollider = null)
        {
            var origin = hero.Body.position; var delta = point - origin;
            foreach (var hit in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
            {
                if (hit.collider.isTrigger || hit.collider.attachedRigidbody == hero.Body || hit.collider == intendedCollider) continue;
                if (intendedBody && hit.collider.attachedRigidbody == intendedBody) continue;
                if (hit.collider.GetComponentInParent<PrototypeActor>()) continue;
                var equipment = hit.collider.GetComponentInParent<RuntimeSharedEquipment>();
                if (equipment && (equipment == hero.MountedEquipment || intended && equipment.Occupant == intended)) continue;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Within 12 units (144 is 12 squared) and with a clear line. Hostile is tested first, so
        /// non-hostile actors are never "visible" to this check.
        /// </summary>
        private bool CanSee(PrototypeActor actor) => Hostile(actor) && (actor.Body.position - hero.Body.position).sqrMagnitude < 144f && ClearLine(actor.Body.position, actor);
        /// <summary>
        /// Periodic replanning, every profile.PlanningSeconds. It picks the nearest eligible
        /// leader, the objective, the nearest visible target, a reserved pickup upgrade, nearby
        /// equipment to board and the current hazard list. Sample calls it when nextPlan has passed
        /// or no profile exists yet.
        /// </summary>
        private void Plan()
        {
            profile = new RuntimeBotProfile((int)session.Difficulty, BotGoal.Guard, 0, session.EffectiveDifficultyProfile);
            capabilities = RuntimeAIItemDecisions.BuildCapabilities(hero);
            nextPlan = Time.time + profile.PlanningSeconds; leader = null;
            var best = float.PositiveInfinity;
            foreach (var actor in PrototypeActor.All)
            {
                // A leader must be another living hero that is not itself a companion. In a local
                // match it must also be a participant and not an enemy.
                if (actor is not PrototypeHeroController other || other == hero || !other.Alive || session.IsCompanion(other.PlayerIndex) || session.IsLocalMatchActive && (session.LocalParticipantSlot(other) < 0 || CombatTeams.IsEnemy(hero, other))) continue;
                var d = (other.Body.position - hero.Body.position).sqrMagnitude; if (d < best) { leader = other; best = d; }
            }
            // In a local match the objective becomes a rally on the opponent's current position.
            // The key includes the opponent's slot, so ObserveMissionProgress treats each opponent
            // as a separate mission.
            if (session.IsLocalMatchActive)
            {
                objective = default;
                var opponent = session.LocalOpponent(hero);
                if (opponent) objective = new CompanionMissionObjective { Kind = CompanionObjectiveKind.Rally, Key = "local-opponent:" + session.LocalParticipantSlot(opponent), Position = opponent.Body.position };
            }
            else session.TryCompanionObjective(hero, leader, out objective);
            // The target is chosen again from scratch, and formerTarget tells whether it changed.
            // A target that is no longer visible simply drops out.
            var formerTarget = target; target = null; best = float.PositiveInfinity;
            foreach (var actor in PrototypeActor.All)
            {
                if (!CanSee(actor)) continue;
                var d = (actor.Body.position - hero.Body.position).sqrMagnitude;
                if (d < best) { target = actor; best = d; }
            }
            if (target)
            {
                // The reaction delay and the attack quip apply only when the target changes, so
                // re-selecting the same enemy on each plan does not stall firing.
                if (target != formerTarget) { reactAt = Time.time + profile.ReactionSeconds; Speak(BotQuipContext.Attack); }
                lastSeen = target.Body.position; memoryUntil = Time.time + 1.2f;
            }
            // The filter allows the rejected pickup again only after its 10-second rejection
            // window, set in the pickup branch of SampleMeasuredCore060, has passed.
            pickup = RuntimeAIItemDecisions.ChooseUpgrade(hero, target, session.World, (int)session.Difficulty, session.EffectiveDifficultyProfile,
                candidate => session.CompanionPickupAvailable(hero, candidate) && (candidate != rejectedPickup || Time.time >= rejectedPickupUntil));
            // A pickup counts only if it can be reserved, which keeps two companions from chasing
            // the same item. When none is held, any earlier reservation is released.
            if (pickup && !session.TryReserveCompanionPickup(hero, pickup)) pickup = null;
            if (!pickup) session.ReleaseCompanionPickup(hero, false);
            // The spotted quip fires once per item id, not on every plan that chooses the same
            // pickup again.
            if (pickup && pickup.Id != spottedItemId) { spottedItemId = pickup.Id; Speak(BotQuipContext.WeaponSpotted); }
            equipment = null;
            // Equipment is considered only when the hero is not mounted, the leader is more than 6
            // units away, and there is no objective or it is more than 8 away. The first free,
            // intact and fuelled item within 4 units that has a clear line and can advance wins.
            if (!hero.MountedEquipment && leader && Vector2.Distance(hero.Body.position, leader.Body.position) > 6f &&
                (objective.Kind == CompanionObjectiveKind.None || Vector2.Distance(hero.Body.position, objective.Position) > 8f))
                foreach (var candidate in RuntimeSharedEquipment.All)
                    if (candidate && !candidate.Destroyed && !candidate.Occupant && (!candidate.HasEngine || candidate.State.Fuel > 0d) && GearCanAdvance(candidate) && Vector2.Distance(candidate.Body.position, hero.Body.position) < 4f && ClearLine(candidate.Body.position, intendedBody: candidate.Body)) { equipment = candidate; break; }
            hazards = UnityEngine.Object.FindObjectsByType<RuntimeMapHazard>(FindObjectsSortMode.None);
        }
        /// <summary>
        /// Tells whether a vehicle can make headway toward the goal: objective, else leader, else
        /// its own spot. An airborne glider is refused when the goal is more than 1.2 above it. Any
        /// other airborne gear passes, and ground gear needs a solid cell just beyond its leading
        /// edge and just below its base.
        /// </summary>
        private bool GearCanAdvance(RuntimeSharedEquipment candidate)
        {
            var goal = objective.Kind != CompanionObjectiveKind.None ? objective.Position : leader ? leader.Body.position : hero.Body.position;
            if (candidate.Airborne) return candidate.Definition.Kind != SharedEquipmentKind.Glider || goal.y <= candidate.Body.position.y + 1.2f;
            // Mathf.Sign returns 1 for zero, so a goal exactly above the gear probes the
            // right-hand side.
            var side = Mathf.Sign(goal.x - candidate.Body.position.x);
            return GroundAt(candidate.Body.position.x + side * (candidate.Size.x * 0.5f + 0.7f), candidate.Body.position.y - candidate.Size.y * 0.5f - 0.1f);
        }
        /// <summary>
        /// World coordinates are floored to cell indices. For example, (3.9, -0.2) checks cell (3,
        /// -1).
        /// </summary>
        private bool GroundAt(float x, float y) => session.World.IsSolid(Mathf.FloorToInt(x), Mathf.FloorToInt(y));
        private void Speak(BotQuipContext context) => RuntimeBotQuip.Request(hero, session.IsLocalMatchActive ? session.LocalBotFaction(hero) : BotFaction.Allied, context, session.Russian);
        /// <summary>
        /// Quips only on a change to a new non-null weapon or mount. The previous values are stored
        /// every frame, so dropping and picking up the same item triggers the quip again.
        /// </summary>
        private void ObserveOwnershipTransitions()
        {
            var heldPickup = RuntimeWeaponPickup.HeldBy(hero);
            if (heldPickup && heldPickup != previousHeld) Speak(BotQuipContext.WeaponAcquired);
            previousHeld = heldPickup;
            if (hero.MountedEquipment && hero.MountedEquipment != previousMount) Speak(BotQuipContext.EquipmentBoarded);
            previousMount = hero.MountedEquipment;
        }
        /// <summary>
        /// A retreat is safe when there is floor 1.5 units to that side, just below the feet, and
        /// no block at waist height one unit over. In other words, the hero can step back without
        /// falling or bumping into a wall.
        /// </summary>
        private bool SafeRetreat(int side)
        {
            var p = hero.Body.position; var feet = p.y - hero.GetComponent<BoxCollider2D>().size.y * 0.5f;
            return GroundAt(p.x + side * 1.5f, feet - 0.12f) && !GroundAt(p.x + side, feet + 0.5f);
        }
        /// <summary>
        /// Returns false if any friendly actor is within the radius of the point. In a local match
        /// that means non-enemy participants; otherwise heroes and non-hostile pilots.
        /// SuperDecision uses it to avoid catching allies in area attacks.
        /// </summary>
        private bool FriendsClear(Vector2 point, float radius)
        {
            foreach (var actor in PrototypeActor.All) if (actor && actor != hero && actor.Alive && (session.IsLocalMatchActive ? session.LocalParticipantSlot(actor) >= 0 && !CombatTeams.IsEnemy(hero, actor) : actor.IsHero || actor is CivilianPilot && !Hostile(actor)) && Vector2.Distance(actor.Body.position, point) < radius) return false;
            return true;
        }
        /// <summary>
        /// Slides the hero's collider bounds 0.9 units toward the side and asks each hazard from
        /// the last Plan whether it threatens them. A hero with no collider never sees a hazard.
        /// </summary>
        private bool HazardAhead(float side)
        {
            var collider = hero.GetComponent<Collider2D>(); if (!collider) return false; var bounds = collider.bounds; bounds.center += Vector3.right * (side * 0.9f);
            foreach (var hazard in hazards) if (hazard && hazard.ThreatensBounds(bounds)) return true;
            return false;
        }
        /// <summary>
        /// Chooses the movement toward a goal in priority order: campaign lift, debris clearing,
        /// retained jump-strike, steering a jump in flight, excavation, the navigator's next step,
        /// and finally local recovery or an engineering route. Each branch that takes over returns
        /// early.
        /// </summary>
        private void Navigate(Vector2 goal, ref HeroInput input)
        {
            // A handled lift decides the input itself unless its intent is "approach-lift". In
            // that case navigation carries on toward the lift entrance instead of the original
            // goal.
            if (!jumping && session.TryNavigateCampaignLift(hero, goal, point => navigator.CanReach(point, false), ref input, out var liftEntrance, out var liftIntent))
            {
                Intent = liftIntent;
                if (liftIntent != "approach-lift") return;
                goal = liftEntrance;
            }
            // Debris ahead is cleared only when the goal is more than 0.4 units away horizontally,
            // so the hero does not attack debris while standing under the goal.
            var horizontal = goal.x - hero.Body.position.x; if (Mathf.Abs(horizontal) > 0.4f && TryClearDebris(horizontal >= 0f ? 1 : -1, ref input)) return;
            if (TryRetainedJumpStrike(ref input)) return;
            // Mid-flight steering aims for the target x with a small margin left before the
            // deadline. Example: 3 units to go, 0.68 s left, run speed 6: remaining is 0.5, so
            // move = 3/0.5/6 = 1. The 0.09 floor keeps the division bounded near the deadline.
            if (jumping && !hero.Grounded && Time.time < flightUntil)
            {
                var remaining = Mathf.Max(0.09f, flightUntil - Time.time - 0.18f);
                input.Move = Mathf.Clamp((activeJump.Target.x - hero.Body.position.x) / remaining / hero.NavigationRunSpeed, -1, 1); input.JumpHeld = Time.time < jumpHeldUntil; return;
            }
            // Landing ends the jump, and the path is recomputed from the new footing. More than
            // 1.1 s without 0.4 units of progress also discards the cached path.
            if (jumping && hero.Grounded) { jumping = false; navigator.Invalidate(); }
            if (Time.time - progressAt > 1.1f) navigator.Invalidate();
            // Arrival: within 0.4 horizontally and 1 vertically, the input is left idle.
            if (Mathf.Abs(horizontal) < 0.4f && Mathf.Abs(goal.y - hero.Body.position.y) < 1) return;
            if (TryExcavate(goal, ref input)) return;
            // The navigator step decides among breach, climb, jump and walk. Before any of them, a
            // hazard in the step direction either turns into a jump when the far side has floor,
            // or makes the hero wait.
            if (navigator.Next(goal, true, out var step))
            {
                var side = Mathf.Sign(step.Target.x - hero.Body.position.x);
                if (HazardAhead(side))
                {
                    if (hero.Grounded && Time.time >= nextJump && SafeRetreat((int)side)) BeginJump(side, ref input);
                    else Intent = "wait-hazard";
                    return;
                }
                if (step.Action == HeroPlatformNavigator.ActionKind.Breach) { Intent = "breach"; Breach(step.Obstacle, ref input); return; }
                // Climbing presses jump again at most every 0.34 s while grounded or wall-sliding,
                // and holds it for the hero's sustain time. Between presses it keeps holding until
                // jumpHeldUntil.
                if (step.Action == HeroPlatformNavigator.ActionKind.Climb)
                {
                    Intent = "climb"; input.Move = step.Move;
                    if ((hero.Grounded || hero.WallSliding) && Time.time >= nextJump) { input.JumpPressed = input.JumpHeld = true; jumpHeldUntil = Time.time + hero.NavigationJumpSustainSeconds; nextJump = Time.time + 0.34f; }
                    else input.JumpHeld = Time.time < jumpHeldUntil;
                    return;
                }
                // The hero first walks to the takeoff x at up to 0.6 speed. Example: takeoff 0.5
                // ahead gives move clamp(1.0) = 0.6, and once within 0.25 the jump starts.
                // flightUntil then replaces BeginJump's default with the step duration plus 0.18.
                if (step.Action == HeroPlatformNavigator.ActionKind.Jump && hero.Grounded)
                {
                    if (Time.time < nextJump) return;
                    var takeoffDistance = step.Start.x - hero.Body.position.x;
                    if (Mathf.Abs(takeoffDistance) > 0.25f) { input.Move = Mathf.Clamp(takeoffDistance * 2f, -0.6f, 0.6f); return; }
                    activeJump = step; jumping = true; BeginJump(step.Move, ref input);
                    flightUntil = Time.time + step.Duration + 0.18f;
                    return;
                }
                // Walking speed scales with the remaining distance, full speed beyond 0.5 units.
                // After 1.2 s without progress, local recovery tries breaching or clearing what is
                // in front.
                input.Move = Mathf.Clamp((step.Target.x - hero.Body.position.x) * 2f, -1, 1);
                if (Time.time - progressAt > 1.2f) LocalRecovery(goal, ref input);
            }
            else if (!hero.Grounded || Time.time - progressAt <= 1.2f || !TryEngineeringRoute(goal, ref input)) { Intent = "replan-route"; LocalRecovery(goal, ref input); }
        }
        /// <summary>
        /// True when breaking cell (x, y) would drop a load: the two cells above are solid, and the
        /// contiguous solid column above holds no bedrock. A bedrock anywhere in that column counts
        /// as anchoring it.
        /// </summary>
        private bool CanFallAbove(int x, int y)
        {
            var world = session.World;
            if (!world.IsSolid(x, y + 1) || !world.IsSolid(x, y + 2)) return false;
            for (var cell = y + 1; cell < world.Height && world.IsSolid(x, cell); cell++) if (world.GetMaterial(x, cell) == BlockMaterial.Bedrock) return false;
            return true;
        }
        /// <summary>
        /// Damage per second over a full magazine cycle: capacity shots at the interval, then a
        /// recovery pause. Example: 35 damage, 0.35 s interval, capacity 3, recovery 0.65 gives 105
        /// / 1.7 ≈ 61.8. Capacity has a floor of 1, interval a floor of 0.01, and negative damage
        /// or recovery counts as 0.
        /// </summary>
        private static float TerrainAttackRate(float damage, float interval, int capacity, float recovery)
        {
            var ready = Mathf.Max(1, capacity); return Mathf.Max(0, damage) * ready / (Mathf.Max(0.01f, interval) * ready + Mathf.Max(0, recovery));
        }
        private void ClearJumpStrike() { jumpStrikeUntil = 0f; jumpStrikeWorld = null; }

        /// <summary>
        /// Keeps attacking the block chosen for a jump-strike for up to 0.9 s after takeoff. It
        /// stops when the world changed, the cell is empty or bedrock, the hero died, or the hero
        /// is grounded more than 0.18 s after starting, meaning it landed.
        /// </summary>
        private bool TryRetainedJumpStrike(ref HeroInput input)
        {
            if (jumpStrikeUntil <= 0f) return false;
            var x = Mathf.FloorToInt(jumpStrikeObstacle.x);
            var y = Mathf.FloorToInt(jumpStrikeObstacle.y);
            if (!hero || !hero.Alive || !session || !jumpStrikeWorld || session.World != jumpStrikeWorld || Time.time >= jumpStrikeUntil || !jumpStrikeWorld.IsSolid(x, y) || jumpStrikeWorld.GetMaterial(x, y) == BlockMaterial.Bedrock ||
                (hero.Grounded && Time.time - jumpStrikeStartedAt > 0.18f)) { ClearJumpStrike(); return false; }
            Intent = "jump-strike-retained"; Breach(jumpStrikeObstacle, ref input); return true;
        }

        /// <summary>
        /// Attacks a terrain cell. It picks a standoff distance from how native fire compares with
        /// melee, fires when aimed and in range, and uses melee on an adjacent wall. Blocks above
        /// are hit with jump-strikes, and a retreat is scheduled when the hit would bring down a
        /// column.
        /// </summary>
        private void Breach(Vector2 obstacle, ref HeroInput input)
        {
            // While a retreat after cutting a support is active, no attack is made.
            // breachRetreatUntil is set at the end of this method.
            if (Time.time < breachRetreatUntil) { RetreatAfterSupportCut(ref input); return; }
            var origin = hero.Body.position; var aiming = AimNative(obstacle, ref input);
            var distance = Vector2.Distance(origin, obstacle); var side = obstacle.x >= origin.x ? 1 : -1;
            var blockX = Mathf.FloorToInt(obstacle.x); var blockY = Mathf.FloorToInt(obstacle.y);
            var nativeInfo = HeroCatalog.Get(hero.Hero);
            var nativeRate = TerrainAttackRate(nativeInfo.NativeDamage, nativeInfo.NativeCadence, nativeInfo.Capacity, nativeInfo.Recovery);
            // Melee is modelled as 35 damage every 0.35 s with a 0.65 s recovery, so its rate can
            // be compared with the hero's native weapon.
            var meleeRate = TerrainAttackRate(35f, 0.35f, hero.MeleeStatus.Capacity, 0.65f);
            var sameLevel = blockY == Mathf.FloorToInt(origin.y);
            // Stalled means the cell has taken no damage for 2.4 s, or the aim could not be
            // solved.
            var stalled = BreachHasStalled(blockX, blockY) || !aiming;
            // Example: a ranged hero on the same row whose native rate is below melee, or who has
            // stalled, closes to 1.05 to melee. A melee hero stands at range - 0.12, at least 1.2.
            // Otherwise a ranged hero keeps 70% of its range, at most 3.4.
            var standoff = !nativeInfo.NativeMelee && sameLevel && (nativeRate < meleeRate || stalled) ? 1.05f : nativeInfo.NativeMelee ? Mathf.Max(1.2f, nativeInfo.NativeRange - 0.12f) : nativeRate < meleeRate || stalled ? 1.05f : Mathf.Min(3.4f, nativeInfo.NativeRange * 0.7f);
            // Beyond the standoff it walks at 0.55. Inside it, a 0.025 nudge keeps the facing
            // toward the block without really moving.
            input.Move = distance > standoff ? side * 0.55f : side * 0.025f;
            input.FireHeld = aiming && distance <= nativeInfo.NativeRange;
            // On the same row, a solid cell is reachable when it is the cell 0.85 units ahead.
            // Otherwise any point within 1.2 is close enough.
            var reachableWall = sameLevel && (session.World.IsSolid(blockX, blockY) ? Mathf.FloorToInt(origin.x + side * 0.85f) == blockX : distance <= 1.2f);
            input.MeleePressed = reachableWall && hero.MeleeStatus.Phase == WeaponCadencePhase.Ready;
            // Cells above are jump-struck when they are 1–2 rows up (up to 5 if stalled), the
            // native weapon does no terrain damage or has stalled, and the block is within 1.35
            // horizontally. Firing is turned off during this.
            if (!sameLevel && blockY > Mathf.FloorToInt(origin.y) && blockY <= Mathf.FloorToInt(origin.y) + (stalled ? 5 : 2) && (nativeRate <= 0f || stalled) && Mathf.Abs(obstacle.x - origin.x) < 1.35f)
            {
                Intent = "jump-strike"; input.FireHeld = false; var clear = navigator.ClearBody(origin + Vector2.up * (0.7f));
                // The strike target and world are recorded so TryRetainedJumpStrike keeps
                // attacking during the ascent. The 0.75 s cooldown stops repeated presses while
                // airborne.
                if (hero.Grounded && clear && Time.time >= nextJump) { input.JumpPressed = true; nextJump = Time.time + 0.75f; jumpStrikeWorld = session.World; jumpStrikeObstacle = obstacle; jumpStrikeStartedAt = Time.time; jumpStrikeUntil = Time.time + 0.9f; }
                // Melee fires only once the hero's own row matches the block's row, which happens
                // part-way up the jump.
                input.JumpHeld = false; input.MeleePressed = Mathf.FloorToInt(origin.y) == blockY && hero.MeleeStatus.Phase == WeaponCadencePhase.Ready;
            }
            // Estimates this frame's damage to decide whether the block will break now. Example: a
            // cell with 30 health facing only a ready melee (35) counts as breaking.
            var meleeThreat = input.MeleePressed ? 35f : 0f;
            var destructiveThreat = (input.FireHeld && hero.WeaponStatus.Phase == WeaponCadencePhase.Ready ? nativeInfo.NativeDamage : 0f) + meleeThreat;
            // If this hit will drop a column, the safe retreat ground exists but the escape path
            // is blocked, the hero first clears the debris on the retreat side before striking.
            if (CanFallAbove(blockX, blockY) && destructiveThreat > 0f && session.World.GetHealth(blockX, blockY) <= destructiveThreat && Mathf.Abs(obstacle.x - origin.x) < 2.2f && SafeRetreat(-side) && !SafeEscape(-side, origin, hero.NavigationBodySize) && TryClearDebris(-side, ref input)) return;
            // Otherwise the strike goes ahead with a 0.4 s retreat scheduled away from the block.
            // Both the breach step and the sampler then hand control to RetreatAfterSupportCut.
            if (CanFallAbove(blockX, blockY) && destructiveThreat > 0f && session.World.GetHealth(blockX, blockY) <= destructiveThreat && Mathf.Abs(obstacle.x - origin.x) < 2.2f && SafeRetreat(-side))
            { dodgeDirection = -side; breachRetreatUntil = Time.time + 0.4f; input.Move = side * 0.025f; }
        }
        /// <summary>
        /// Evades falling debris in a 24×28 box centred 5 units above the hero. If moving toward
        /// the mission is risky, it compares standing still, the preferred side, left and right.
        /// The lowest risk wins, and when risks are within 0.01, clearance that is more than 0.02
        /// larger decides. The choice is kept for 0.22 s.
        /// </summary>
        private bool DodgeFallingSection(ref HeroInput input)
        {
            var p = hero.NavigationCollisionCenter; var size = hero.NavigationBodySize;
            fallingCandidates.Clear(); Physics2D.OverlapBox(p + Vector2.up * (hero.Grounded ? 5f : 5f), new Vector2(hero.Grounded ? 24f : 24f, hero.Grounded ? 28f : 28f), 0f, ContactFilter2D.noFilter, fallingCandidates); var pieces = fallingCandidates;
            var preferred = objective.Kind != CompanionObjectiveKind.None ? Mathf.Sign(objective.Position.x - p.x) : leader ? Mathf.Sign(leader.Body.position.x - p.x) : 0f;
            // During a breach retreat the escape side from Breach is preferred, so the dodge does
            // not walk back under the falling column.
            if (Time.time < breachRetreatUntil) preferred = dodgeDirection;
            if (DebrisRisk(pieces, (int)preferred, p, size) > 0f)
            {
                var escape = 0; var escapeRisk = DebrisRisk(pieces, 0, p, size); var escapeClearance = DebrisEscapeClearance(0, p, size);
                // Only directions that pass SafeEscape are considered. If none improves on
                // standing still, escape stays 0 and the hero holds position.
                foreach (var candidate in new[] { (int)preferred, -1, 1 })
                    if (candidate != 0 && SafeEscape(candidate, p, size))
                    {
                        var risk = DebrisRisk(pieces, candidate, p, size); var clearance = DebrisEscapeClearance(candidate, p, size);
                        if (risk < escapeRisk - 0.01f || Mathf.Abs(risk - escapeRisk) <= 0.01f && clearance > escapeClearance + 0.02f)
                        {
                            escapeRisk = risk; escapeClearance = clearance; escape = candidate;
                        }
                    }
                // Choosing a dodge cancels any breach retreat, so the dodge alone controls
                // movement for the next 0.22 s.
                dodgeDirection = escape; dodgeUntil = Time.time + 0.22f; breachRetreatUntil = 0f;
            }
            // The dodge keeps control until dodgeUntil even on frames where no new risk is found,
            // and all attacks are suppressed while it runs.
            if (Time.time >= dodgeUntil) return false;
            Intent = "evade-debris";
            input.Move = dodgeDirection; input.FireHeld = input.SecondaryFireHeld = input.MeleePressed = input.SuperPressed = false; return true;
        }
        /// <summary>
        /// Grounded heroes use the ground check. Airborne heroes sample their predicted path in
        /// 0.25-unit steps; each probe needs a clear body and a solid cell within 8 below. Example:
        /// a 1.0 displacement with a 0.8-wide body gives reach 1.5 and 6 probes.
        /// </summary>
        private bool SafeEscape(int side, Vector2 p, Vector2 size)
        {
            if (hero.Grounded) return SafeGroundDebrisEscape(side, p, size);
            var feet = p.y - size.y * 0.5f;
            var reach = Mathf.Clamp(Mathf.Abs(hero.PredictNavigationHorizontalDisplacement(side, 0.22f)) + size.x * 0.5f + 0.1f, 0.35f, 2f);
            var steps = Mathf.CeilToInt(reach / 0.25f);
            for (var i = 1; i <= steps; i++)
            {
                var fraction = (float)i / steps;
                var probe = hero.Grounded ? p + Vector2.right * (side * reach * fraction) : PredictedDebrisActor(side, p, 0.22f * fraction);
                if (!DebrisEscapeBodyClear(probe, size)) return false;
                if (hero.Grounded)
                {
                    if (!GroundAt(probe.x, feet - 0.12f)) return false;
                    continue;
                }
                var x = Mathf.FloorToInt(probe.x);
                var firstSurface = Mathf.FloorToInt(probe.y - size.y * 0.5f - 0.025f);
                var surfaceFound = false;
                for (var cell = firstSurface; cell >= Mathf.Max(0, firstSurface - 8); cell--)
                    if (session.World.IsSolid(x, cell))
                    {
                        surfaceFound = true;
                        break;
                    }
                if (!surfaceFound) return false;
            }
            return true;
        }
        /// <summary>
        /// Builds or reuses the per-frame debris predictions, then scores the requested move
        /// clamped to -1..1.
        /// </summary>
        private float DebrisRisk(List<Collider2D> pieces, int move, Vector2 p, Vector2 size)
        {
            PrepareDebrisPredictions(pieces, p);
            return PredictedDebrisRisk(Mathf.Clamp(move, -1, 1), p, size);
        }
        /// <summary>
        /// Recovery when the route is stuck. Foot- and knee-height cells ahead are breached,
        /// bedrock forces a new route, and an open front falls back to clearing debris and then
        /// dropping the cached path.
        /// </summary>
        private void LocalRecovery(Vector2 goal, ref HeroInput input)
        {
            var side = goal.x >= hero.Body.position.x ? 1 : -1; var origin = hero.Body.position; var body = hero.NavigationBodySize;
            var frontX = Mathf.FloorToInt(origin.x + side * (body.x * 0.5f + 0.2f)); var bottomY = Mathf.FloorToInt(origin.y - body.y * 0.5f + 0.06f);
            // The two cells ahead at foot and knee height are checked. Bedrock cannot be
            // breached, so the route is rebuilt instead.
            for (var y = bottomY; y <= bottomY + 1; y++) switch (session.World.GetMaterial(frontX, y))
                {
                    case BlockMaterial.Empty: continue;
                    case BlockMaterial.Bedrock: Intent = "replan-route"; navigator.Invalidate(); return;
                    default: Intent = "breach"; Breach(new Vector2(frontX + 0.5f, y + 0.5f), ref input); return;
                }
            if (TryClearDebris(side, ref input)) return;
            navigator.Invalidate();
        }
        /// <summary>
        /// Box-casts a slightly shrunken body 1.45 units toward the side. Terrain and unbreakable
        /// colliders are skipped. Other obstructions are attacked only after 0.45 s without
        /// progress, while world debris is attacked at once. The hero holds still, aims, and fires
        /// a held weapon with ammo (except a grenade launcher) or its native weapon, adding melee
        /// within 1.3.
        /// </summary>
        private bool TryClearDebris(int side, ref HeroInput input)
        {
            var origin = hero.Body.position; var size = hero.NavigationBodySize - Vector2.one * 0.08f;
            foreach (var hit in Physics2D.BoxCastAll(origin, size, 0f, Vector2.right * side, 1.45f))
            {
                if (!hit.collider || HeroPlatformNavigator.IsTerrainCollider(hit.collider, session.World) || !HeroPlatformNavigator.CanBreachCollider(hit.collider)) continue;
                var debris = hit.collider.GetComponentInParent<WorldDebris>(); if (!debris && Time.time - progressAt < 0.45f) continue;
                if (!ClearLine(hit.point, intendedBody: hit.rigidbody, intendedCollider: hit.collider)) continue;
                Intent = debris ? "clear-debris" : "clear-obstruction"; input.Move = side * 0.025f; var clearPoint = hit.collider.ClosestPoint(origin + Vector2.up * 0.1f);
                AimNative(clearPoint, ref input);
                var clearingPickup = RuntimeWeaponPickup.HeldBy(hero); if (clearingPickup && RuntimeAIItemDecisions.HasAmmo(clearingPickup) && clearingPickup.State.Kind != PickupWeaponKind.GrenadeLauncher) input.SecondaryFireHeld = true;
                else input.FireHeld = true; input.MeleePressed = Vector2.Distance(clearPoint, origin) < 1.3f && hero.MeleeStatus.Phase == WeaponCadencePhase.Ready; return true;
            }
            return false;
        }
        /// <summary>
        /// flightUntil defaults to 0.65 s. Navigator and excavation jumps overwrite it with the
        /// step duration. The 0.25 s cooldown keeps a still-grounded hero from pressing jump again
        /// on the next frame.
        /// </summary>
        private void BeginJump(float move, ref HeroInput input) { input.Move = move; input.JumpPressed = input.JumpHeld = true; flightMove = new Vector2(move, 0); jumpHeldUntil = Time.time + hero.NavigationJumpSustainSeconds; flightUntil = Time.time + 0.65f; nextJump = Time.time + 0.25f; }
        /// <summary>
        /// Decides whether to press super this frame. Pending gravity releases and active remote or
        /// morph supers are handled first. Otherwise it picks per-super thresholds based on
        /// distance, the number of nearby hostiles and target health, and some choices start a
        /// retreat or a star window.
        /// </summary>
        private void SuperDecision(ref HeroInput input, float distance, int nearby)
        {
            // A gravity grab is two presses. The second, 0.55 s later, releases only if the charge
            // count fell since the grab (the grab took a charge) and no friend is within 2 of the
            // target.
            if (gravityPending)
            {
                if (Time.time < gravityReleaseAt) return;
                gravityPending = false;
                if (hero.SuperCharges < gravityCharges && FriendsClear(target.Body.position, 2f)) input.SuperPressed = true;
                return;
            }
            // New supers start only when ready, off cooldown and grounded.
            if (!hero.CanUseSuper || Time.time < nextSuper || !hero.Grounded) return;
            // An active remote bomb is detonated when no friend is within 4 of it and the target
            // is within 2.5 of it, or when under 1 s remains.
            if (hero.SuperActive && capabilities.HeroSuper == BotHeroSuper.RemoteBomb)
            {
                var detonator = hero.ActiveSuperPosition;
                if (detonator.HasValue && FriendsClear(detonator.Value, 4f) && (Vector2.Distance(target.Body.position, detonator.Value) < 2.5f || hero.SuperRemainingSeconds < 1f)) { input.SuperPressed = true; nextSuper = Time.time + 0.5f; }
                return;
            }
            if (hero.SuperActive && capabilities.HeroSuper == BotHeroSuper.MorphBombs)
            {
                if (distance > 4f || hero.SuperRemainingSeconds < 0.8f) { input.SuperPressed = true; nextSuper = Time.time + 0.8f; }
                return;
            }
            var charge = hero.PrimaryChargeRatio;
            // Heroes with a chargeable primary are not interrupted part-way through a charge.
            if ((hero.Hero == PrototypeHero.MegaMan || hero.Hero == PrototypeHero.Samus) && charge > 0f && charge < 1f) return;
            // Characters with low super readiness hold supers unless at least two hostiles are
            // clustered or the target is within 3.
            if (CharacterProfile.SuperReadiness < 0.5f && nearby < 2 && distance > 3f) return;
            var should = false;
            var toward = target.Body.position.x >= hero.Body.position.x ? 1 : -1;
            // Each case sets its own distance window and requirement. Example: a rocket fires only
            // 4–8 units out, with a crowd or a target at 80+ health, and no friend within 4 of the
            // target.
            switch (capabilities.HeroSuper)
            {
                case BotHeroSuper.Rocket:
                    should = distance > 4f && distance < 8f && (nearby >= 2 || target.Health >= 80f) && FriendsClear(target.Body.position, 4f);
                    break;
                case BotHeroSuper.ContactStar:
                    should = distance < 3.5f && (nearby >= 2 || target.Health >= 80f); if (should) starUntil = Time.time + 4.8f;
                    break;
                case BotHeroSuper.FreezeFracture:
                    should = distance < 6f && (nearby >= 2 || target.Health >= 80f);
                    break;
                // Fuse-type supers need a safe retreat away from the target and start a timed
                // retreat that SampleMeasuredCore060 carries out before any other tactic.
                case BotHeroSuper.C4:
                    should = distance < 3f && FriendsClear(hero.Body.position + Vector2.right * toward * 2.2f, 4f) && SafeRetreat(-toward);
                    if (should) { retreatUntil = Time.time + 1.7f; retreatDirection = -toward; }
                    break;
                case BotHeroSuper.CraftTnt:
                    should = distance > 3.5f && distance < 5.5f && target.Health >= 45f && FriendsClear(hero.Body.position + Vector2.right * toward * 3.5f, 4f) && SafeRetreat(-toward);
                    if (should) { retreatUntil = Time.time + 2.2f; retreatDirection = -toward; }
                    break;
                // Looks within 3.8 for a dynamic, non-trigger body that is an unarmed barrel or
                // world debris with a clear line. The target must be more than 3 away and clear of
                // friends within 3.
                case BotHeroSuper.GravityGrab:
                    foreach (var collider in Physics2D.OverlapCircleAll(hero.Body.position, 3.8f))
                    {
                        if (!collider.attachedRigidbody || collider.attachedRigidbody.bodyType != RigidbodyType2D.Dynamic || collider.isTrigger || collider.attachedRigidbody == hero.Body) continue;
                        var barrel = collider.GetComponentInParent<ExplosiveBarrel>(); var debris = collider.GetComponentInParent<WorldDebris>(); if (barrel && !barrel.IsArmed || debris)
                        {
                            if (ClearLine(collider.attachedRigidbody.position, intendedBody: collider.attachedRigidbody) && distance > 3f && FriendsClear(target.Body.position, 3f)) { should = true; break; }
                        }
                    }
                    // Records the charge count and schedules the release 0.55 s later.
                    if (should) { gravityPending = true; gravityCharges = hero.SuperCharges; gravityReleaseAt = Time.time + 0.55f; }
                    break;
                case BotHeroSuper.ShrinkStomp:
                    should = distance < 8f && target.Health >= 45f;
                    break;
                case BotHeroSuper.ShieldDome:
                    should = distance < 10f && (nearby >= 2 || target.Health >= 45f);
                    break;
                case BotHeroSuper.GroundShockwave:
                case BotHeroSuper.BladeStorm:
                    should = distance < 3.5f && (nearby >= 2 || target.Health >= 45f);
                    break;
                case BotHeroSuper.FireCone:
                    should = distance < 5f && (nearby >= 2 || target.Health >= 45f) && FriendsClear(target.Body.position, 2f);
                    break;
                case BotHeroSuper.RunningBombDecoy:
                case BotHeroSuper.RemoteBomb:
                // These two cases run only when the super is not yet active, because active remote
                // and morph supers returned earlier.
                case BotHeroSuper.MorphBombs:
                case BotHeroSuper.DemolitionBundle:
                    should = distance > 3f && distance < 6f && (nearby >= 2 || target.Health >= 45f) && FriendsClear(target.Body.position, 4f) && SafeRetreat(-toward);
                    if (should) { retreatUntil = Time.time + 2.2f; retreatDirection = -toward; }
                    break;
                case BotHeroSuper.LongDash:
                    should = distance > 2f && distance < 7f && SafeRetreat(toward) && !HazardAhead(toward);
                    break;
                case BotHeroSuper.CopyAmmo:
                    should = distance < 10f && target is PrototypeEnemy;
                    break;
                case BotHeroSuper.Grapple:
                    should = distance < 9f && target.Body.position.y > hero.Body.position.y + 2f;
                    break;
                case BotHeroSuper.RocketLauncher:
                    should = distance > 4f && distance < 15f && (nearby >= 2 || target.Health >= 45f) && FriendsClear(target.Body.position, 4f);
                    break;
                case BotHeroSuper.DevilMode:
                    should = distance < 6f && (nearby >= 2 || target.Health >= 45f); if (should) starUntil = Time.time + 4f;
                    break;
                case BotHeroSuper.SlowTime:
                case BotHeroSuper.Stasis:
                    should = distance < 8f && (nearby >= 2 || target.Health >= 45f);
                    break;
                case BotHeroSuper.TeleportBlast:
                    should = distance > 2f && distance < 7f && FriendsClear(target.Body.position, 3f) && GroundAt(target.Body.position.x, target.Body.position.y - 1f);
                    break;
                case BotHeroSuper.PenetratingHadouken:
                    should = distance < 12f && (nearby >= 2 || target.Health >= 45f);
                    break;
                case BotHeroSuper.ReturnPortal:
                    should = distance < 5f && nearby >= 3;
                    break;
                case BotHeroSuper.IncendiaryBurst:
                    should = distance > 3f && distance < 12f && (nearby >= 2 || target.Health >= 45f) && FriendsClear(target.Body.position, 3f);
                    break;
            }
            // Cooldown is scaled by readiness: at 0.5 the factor is 1.0, so a normal super waits 5
            // s; at 1.0 it is 3.75 s; at 0 it is 6.25 s. Move is reduced to a 0.025 nudge toward
            // the target so the super comes out facing it.
            if (should) { input.SuperPressed = true; input.Move = toward * 0.025f; nextSuper = Time.time + (capabilities.HeroSuper == BotHeroSuper.RemoteBomb ? 0.35f : capabilities.HeroSuper == BotHeroSuper.MorphBombs ? 0.8f : 5f) * (1.25f - CharacterProfile.SuperReadiness * 0.5f); }
        }
        /// <summary>
        /// Frame of the last native sample. -1 forces a fresh computation.
        /// </summary>
        private int lastSampleFrame = -1;
        /// <summary>
        /// Entry point for the hero controller. Each call goes through the engine filter when one
        /// is bound.
        /// </summary>
        public HeroInput Sample()
        {
            return SampleWithBotCore060();
        }
        private HeroInput SampleWithBotCore060()
        {
            return ApplyBotCore060(SampleMeasuredCore060());
        }
        /// <summary>
        /// Reused buffer for the overlap query in DodgeFallingSection, so no new list is allocated
        /// each frame.
        /// </summary>
        private readonly List<Collider2D> fallingCandidates = new(96);

        /// <summary>
        /// Computes native tactics once per frame in strict priority. Dead or inactive states come
        /// first, then a hero swap, ownership quips, progress tracking and replanning, followed by
        /// debris, rockfall, breach retreat, vehicle, own-fuse retreat, combat, story target,
        /// pickup, equipment, lifts, materials and navigation.
        /// </summary>
        private HeroInput SampleMeasuredCore060()
        {
            if (lastSampleFrame == Time.frameCount) return sampled;
            lastSampleFrame = Time.frameCount;
            sampled = default;
            // Without a living hero in a playing session, reservations are released and an empty
            // input is returned, so the hero stands idle.
            if (!hero || !hero.Alive || !session || !session.Playing) { ClearJumpStrike(); if (session && hero) { session.ReleaseCompanionPickup(hero, false); session.ReleaseCompanionCombatPosition(hero); } return sampled; }
            // The controlled hero type changed, so super state, tactics and the jump-strike are
            // reset. Supers are held for 1 s and a replan is forced.
            if (observedHero != hero.Hero) { observedHero = hero.Hero; gravityPending = false; retreatUntil = starUntil = 0f; nextSuper = Time.time + 1f; nextPlan = 0f; ClearJumpStrike(); ResetTactics(); }
            // A gravity grab still pending after mounting, or 1.2 s past its release time, is
            // cancelled on the hero so the held object is not carried forever.
            if (gravityPending && (hero.MountedEquipment || Time.time > gravityReleaseAt + 1.2f)) { gravityPending = false; hero.CancelHeldGravityObject(); }
            ObserveOwnershipTransitions();
            // Moving more than 0.4 units (0.16 squared) counts as progress. Navigate,
            // TryClearDebris and the vehicle logic measure being stuck against progressAt.
            if ((hero.Body.position - progressPosition).sqrMagnitude > 0.16f) { progressPosition = hero.Body.position; progressAt = Time.time; }
            if (Time.time >= nextPlan || profile == null) Plan();
            sampled.AimDirection = Vector2.right * hero.Facing;
            // The safety behaviours win over everything else, but only on foot. A mounted hero
            // skips debris, rockfall and breach retreat.
            if (!hero.MountedEquipment && DodgeFallingSection(ref sampled)) return sampled;
            if (!hero.MountedEquipment && TryAvoidUndergroundRockfall(ref sampled)) return sampled;
            if (!hero.MountedEquipment && Time.time < breachRetreatUntil) { RetreatAfterSupportCut(ref sampled); return sampled; }
            var sees = target && CanSee(target); var distance = sees ? Vector2.Distance(hero.Body.position, target.Body.position) : float.PositiveInfinity;
            // Seeing the target ends any retained jump-strike, aims at the target's centre from
            // slightly above the hero's, and refreshes the 1.2 s memory.
            if (sees) { ClearJumpStrike(); sampled.AimDirection = FreeAim.Normalize(target.Body.position - (hero.Body.position + Vector2.up * 0.1f), hero.Facing); lastSeen = target.Body.position; memoryUntil = Time.time + 1.2f; }
            if (hero.MountedEquipment)
            {
                ClearJumpStrike();
                Intent = previousIntent = "pilot";
                var gear = hero.MountedEquipment; var goal = objective.Kind != CompanionObjectiveKind.None ? objective.Position : leader ? leader.Body.position : hero.Body.position;
                var side = Mathf.Sign(goal.x - gear.Body.position.x); var horizontal = Mathf.Abs(goal.x - gear.Body.position.x);
                var canDrive = GroundAt(gear.Body.position.x + side * (gear.Size.x * 0.5f + 0.7f), gear.Body.position.y - gear.Size.y * 0.5f - 0.1f);
                // canHold means the objective wants interaction and the vehicle is close enough to
                // it: within the radius when airborne, or horizontally within the radius plus half
                // the vehicle width (at least 3.2) on the ground.
                var canHold = objective.InteractionRadius > 0f && (gear.Airborne ? Vector2.Distance(hero.Body.position, goal) < objective.InteractionRadius : horizontal < Mathf.Max(3.2f, objective.InteractionRadius + gear.Size.x * 0.5f));
                // As a passenger the hero only presses interact near the objective, every 0.7 s.
                if (gear.Occupant != hero)
                {
                    Intent = previousIntent = "passenger";
                    if (canHold && Time.time >= nextInteract) { sampled.InteractPressed = true; nextInteract = Time.time + 0.7f; }
                    return sampled;
                }
                if (horizontal > 3f && (canDrive || gear.Airborne)) sampled.Move = side * 0.6f;
                sampled.JumpHeld = gear.Definition.Kind == SharedEquipmentKind.Jetpack && gear.State.Fuel > 0 && goal.y > hero.Body.position.y + 0.7f && gear.Body.position.y < session.World.Height - 3;
                // Firing from a vehicle requires friends clear of the target within the vehicle's
                // blast radius, or 1.5 for close-contact weapons.
                sampled.FireHeld = sees && Time.time >= reactAt && FriendsClear(target.Body.position, Mathf.Max(gear.BlastRadius, gear.Profile.Weapon == CatalogEquipmentWeapon.Fists || gear.Profile.Weapon == CatalogEquipmentWeapon.Drill || gear.Profile.Weapon == CatalogEquipmentWeapon.EnergyBlade ? 1.5f : 0f));
                // Interact is pressed to leave or use the vehicle when fuel is out, the objective
                // is in reach, the ground ahead ends, a glider cannot climb, progress stalls for
                // 1.4 s, or the goal is within 2. nextPlan = 0 forces a replan right after the
                // change.
                if (gear.HasEngine && gear.State.Fuel <= 0 || canHold ||
                    (horizontal > 3f && !canDrive && !gear.Airborne || gear.Definition.Kind == SharedEquipmentKind.Glider && goal.y > hero.Body.position.y + 1.2f ||
                     Time.time - progressAt > 1.4f || horizontal < 2f && (!gear.Airborne || Mathf.Abs(goal.y - hero.Body.position.y) < 1.2f)))
                    if (Time.time >= nextInteract) { sampled.InteractPressed = true; nextInteract = Time.time + 0.7f; nextPlan = 0f; }
                return sampled;
            }
            // A retreat from the hero's own fuse takes priority over combat. It moves 3 units away
            // only while the ground that way stays safe, and otherwise stands still.
            if (Time.time < retreatUntil)
            {
                Intent = "retreat-from-own-fuse";
                if (previousIntent != Intent) Speak(BotQuipContext.Retreat);
                previousIntent = Intent;
                if (SafeRetreat(retreatDirection)) Navigate(hero.Body.position + Vector2.right * retreatDirection * 3f, ref sampled);
                return sampled;
            }
            // A held weapon without ammo is dropped. heldParallel is still used below and stays
            // non-null this frame.
            var heldParallel = RuntimeWeaponPickup.HeldBy(hero);
            if (heldParallel && !RuntimeAIItemDecisions.HasAmmo(heldParallel)) sampled.DropPressed = true;
            // The formation offset applies to objectives and leaders. With neither, the goal is
            // the hero's own position, which makes it stay put.
            var approachGoal = objective.Kind != CompanionObjectiveKind.None ? FormationGoal(objective.Position) : leader ? FormationGoal(leader.Body.position) : hero.Body.position;
            Intent = objective.Kind switch { CompanionObjectiveKind.Rally => "follow", CompanionObjectiveKind.Rescue => "rescue", CompanionObjectiveKind.Portal => "close-portal", CompanionObjectiveKind.Extract => "extract", CompanionObjectiveKind.StoryUse => "use-story-target", _ => "follow" };
            // Just after placing paid cover, the hero hops to peek over it while the target is not
            // seen.
            var peeking = Time.time < coverPeekUntil;
            if (peeking && !sees) { Intent = "peek-paid-cover"; TryCombatCover(float.PositiveInfinity, ref sampled); approachGoal = hero.Body.position; }
            // Engages only when the leader is absent or within 12, so a companion that has fallen
            // behind keeps following instead.
            if (sees && (!leader || Vector2.Distance(hero.Body.position, leader.Body.position) < 12f))
            {
                Intent = "engage-" + TacticalRole.ToString().ToLowerInvariant();
                // During a star window the hero closes to 0.5; otherwise it uses the spacing for
                // its role and weapon.
                var tacticalRange = Time.time < starUntil ? 0.5f : CombatSpacing;
                // The session may assign a reachable combat slot. Without one, the hero approaches
                // the target when farther than the range and holds otherwise.
                var assigned = session.TryCompanionCombatPosition(hero, target, tacticalRange, point => navigator.CanReach(point, false), out var tacticalGoal);
                approachGoal = assigned ? tacticalGoal : distance > tacticalRange ? target.Body.position : hero.Body.position;
                if (Time.time >= reactAt)
                {
                    if (!heldParallel) AimNative(target.Body.position, ref sampled);
                    sampled.Move = assigned && Vector2.Distance(approachGoal, hero.Body.position) < 0.4f ? 0f : sampled.AimDirection.x >= 0f ? 0.025f : -0.025f;
                    // A grenade launcher fires only beyond 3 with friends clear of the target. The
                    // native weapon fires within its range, and one hero fires in pulses, 0.12 s
                    // of every 0.28 s.
                    if (heldParallel && RuntimeAIItemDecisions.HasAmmo(heldParallel)) sampled.SecondaryFireHeld = heldParallel.State.Kind != PickupWeaponKind.GrenadeLauncher || distance > 3f && FriendsClear(target.Body.position, 3.5f);
                    else sampled.FireHeld = distance <= capabilities.NativeAttack.Range && (hero.Hero != PrototypeHero.Snake || Mathf.Repeat(Time.time, 0.28f) < 0.12f);
                    sampled.MeleePressed = distance < 1.25f && hero.MeleeStatus.Phase == WeaponCadencePhase.Ready;
                    // Counts visible hostiles within 3 of the target, the target itself included.
                    // SuperDecision uses this count as a crowd signal.
                    var nearby = 0; foreach (var actor in PrototypeActor.All) if (Hostile(actor) && Vector2.Distance(actor.Body.position, target.Body.position) < 3f && CanSee(actor)) nearby++;
                    SuperDecision(ref sampled, distance, nearby);
                    // Placing cover pins the hero to its spot for this frame.
                    if (TryCombatCover(distance, ref sampled)) approachGoal = hero.Body.position;
                }
            }
            else
            {
                // Leaving combat frees the assigned combat slot for others.
                session.ReleaseCompanionCombatPosition(hero);
                // With no leader and a fresh memory, the hero goes to where the target was last
                // seen.
                if (!leader && Time.time < memoryUntil && !peeking) { Intent = "last-seen"; approachGoal = lastSeen; }
            }
            // Story targets are attacked only while no enemy is visible. Non-shot attack patterns
            // stop moving to keep hitting.
            if (!sees && objective.Kind == CompanionObjectiveKind.StoryDestroy && session.Story && session.Story.TryObject(objective.Key, out var storyObject) && !storyObject.Destroyed)
            {
                var storyDistance = Vector2.Distance(hero.Body.position, storyObject.Center);
                if (ClearLine(storyObject.Center) && storyDistance <= capabilities.NativeAttack.Range)
                {
                    Intent = "destroy-story-target";
                    var storyAiming = AimNative(storyObject.Center, ref sampled);
                    sampled.Move = sampled.AimDirection.x >= 0f ? 0.025f : -0.025f;
                    sampled.FireHeld = storyAiming && capabilities.NativeAttack.Damage > 0f;
                    sampled.MeleePressed = storyDistance < 1.45f && hero.MeleeStatus.Phase == WeaponCadencePhase.Ready;
                    if (capabilities.NativePattern != BotNativeAttack.Shot && capabilities.NativeAttack.Damage > 0f) approachGoal = hero.Body.position;
                }
                else if (storyDistance < 1.45f && ClearLine(storyObject.Center))
                    sampled.MeleePressed = hero.MeleeStatus.Phase == WeaponCadencePhase.Ready;
            }
            // Interact near an interaction objective every 0.7 s.
            if (objective.InteractionRadius > 0f && Vector2.Distance(hero.Body.position, objective.Position) < objective.InteractionRadius && Time.time >= nextInteract) { sampled.InteractPressed = true; nextInteract = Time.time + 0.7f; }
            // Pickups are pursued only while unowned, when no enemy is within 2, when they can be
            // reserved again and when walkable. Chasing one releases the combat slot.
            if (pickup && !pickup.Owner && distance > 2f && session.TryReserveCompanionPickup(hero, pickup) && RuntimeAIItemDecisions.WalkableTo(hero, pickup, session.World))
            {
                session.ReleaseCompanionCombatPosition(hero);
                Intent = "upgrade"; approachGoal = pickup.transform.position; var distanceToPickup = Vector2.Distance(hero.Body.position, approachGoal);
                // Progress needs a 0.35-unit improvement on the best distance. Example: best 5.0,
                // now 4.7, no reset; 4.6 resets the 4 s timer.
                if (trackedPickup != pickup) { trackedPickup = pickup; pickupBestDistance = distanceToPickup; pickupProgressAt = Time.time; }
                else if (distanceToPickup < pickupBestDistance - 0.35f) { pickupBestDistance = distanceToPickup; pickupProgressAt = Time.time; }
                // After 4 s without progress the pickup is released, rejected for 10 s and the
                // mission resumed. Plan's filter respects the rejection.
                if (Time.time - pickupProgressAt > 4f)
                {
                    session.ReleaseCompanionPickup(hero, true);
                    rejectedPickup = pickup; rejectedPickupUntil = Time.time + 10f; pickup = trackedPickup = null;
                    approachGoal = objective.Kind != CompanionObjectiveKind.None ? objective.Position : leader ? leader.Body.position : hero.Body.position;
                    Intent = "resume-mission"; navigator.Invalidate();
                }
                // Interact within 1.2 of the pickup to take it.
                if (Vector2.Distance(hero.Body.position, approachGoal) < 1.2f && Time.time >= nextInteract) { sampled.InteractPressed = true; nextInteract = Time.time + 0.7f; }
            }
            else if (equipment && !equipment.Occupant && distance > 3f)
            { Intent = "enter-equipment"; approachGoal = equipment.Body.position; if (equipment.CanApproach(hero) && Time.time >= nextInteract) { sampled.InteractPressed = true; nextInteract = Time.time + 0.8f; } }
            var liftGoal = approachGoal; var liftIntent = "";
            // Lifts are tried here for the final goal. A jump in flight is never handed to the
            // lift logic.
            var liftHandled = !jumping && session.TryNavigateCampaignLift(hero, approachGoal, point => navigator.CanReach(point, false), ref sampled, out liftGoal, out liftIntent);
            if (liftHandled) { Intent = liftIntent; if (liftIntent == "approach-lift") approachGoal = liftGoal; }
            // An active material job may change the goal or take the input outright. When it takes
            // the input, navigation is skipped.
            var materialCue = !liftHandled && MaterialWork(ref approachGoal, ref sampled);
            // A plain rally follow stops 2.2 units away so the companion does not crowd the
            // leader. Every other goal uses 0.4.
            var arrivalDistance = Intent == "follow" && objective.Kind == CompanionObjectiveKind.Rally && objective.InteractionRadius <= 0f ? 2.2f : 0.4f;
            if (!materialCue && (!liftHandled || liftIntent == "approach-lift") && Vector2.Distance(approachGoal, hero.Body.position) > arrivalDistance) Navigate(approachGoal, ref sampled);
            // Attacks are cleared while a gravity grab is pending, and when one hero presses
            // super, so the grab and that super are not cancelled by fire input.
            if (gravityPending || hero.Hero == PrototypeHero.Gordon && sampled.SuperPressed) { sampled.FireHeld = sampled.SecondaryFireHeld = sampled.MeleePressed = false; }
            previousIntent = Intent;
            return sampled;
        }
        /// <summary>
        /// Per-frame debris caches, rebuilt by PrepareDebrisPredictions and read by the risk,
        /// clearance and escape checks.
        /// </summary>
        private readonly List<DebrisPrediction> debrisPredictions = new(96);
        private readonly Dictionary<Rigidbody2D, DebrisLanding> debrisLandings = new();
        private readonly HashSet<Rigidbody2D> debrisContactBodies = new();
        private readonly Dictionary<Rigidbody2D, bool> debrisResting = new();
        private readonly ContactPoint2D[] debrisTerrainContacts = new ContactPoint2D[24];
        private readonly List<Collider2D> debrisEscapeObstacles = new(24);
        /// <summary>
        /// Actor positions indexed [move + 1, time]. The first array follows debrisPredictionTimes
        /// (10 entries); the second covers 0–0.24 s in 0.02 s steps (13 entries).
        /// </summary>
        private readonly Vector2[,] debrisActorPredictions = new Vector2[3, 10];
        private readonly Vector2[,] debrisLandingActorPredictions = new Vector2[3, 13];
        /// <summary>
        /// Sample times in seconds, denser near zero where collisions matter most.
        /// PredictedDebrisRisk weights each hit by 1/(t + 0.1).
        /// </summary>
        private static readonly float[] debrisPredictionTimes = { 0.01f, 0.02f, 0.04f, 0.06f, 0.08f, 0.16f, 0.28f, 0.42f, 0.6f, 0.8f };
        private float debrisPreparedAt = -1f;
        private int debrisPreparedFrame = -1;
        private bool debrisPreparedGrounded;
        private float debrisGroundLeftStop, debrisGroundRightStop;
        private Vector2 debrisPreparedPosition, debrisPreparedVelocity;
        /// <summary>
        /// Predicted touchdown of a debris body: time after now, vertical speed at impact and
        /// centre at rest.
        /// </summary>
        private struct DebrisLanding { public float Time, Speed; public Vector2 Centre; }

        /// <summary>
        /// Snapshot of a moving debris collider: centre of mass, collider offset, half extents,
        /// velocity, angle in radians, spin in radians per second and signed gravity.
        /// </summary>
        private struct DebrisPrediction
        {
            public Rigidbody2D Body;
            public Vector2 Centre, Offset, Half, Velocity;
            public float Angle, Spin, Gravity;
        }

        /// <summary>
        /// Builds the debris predictions for the current hero position. Moving or unsupported
        /// debris gets a ballistic snapshot and any landing within 0.24 s, grounded wall stops are
        /// measured, and hero positions are precomputed for moves -1, 0 and 1.
        /// </summary>
        private void PrepareDebrisPredictions(List<Collider2D> pieces, Vector2 p)
        {
            // Cached by time, frame, position, velocity and grounded state, so several risk
            // queries in one frame share a single build.
            if (debrisPreparedAt == Time.time && debrisPreparedFrame == Time.frameCount && debrisPreparedPosition == p && debrisPreparedVelocity == hero.Body.linearVelocity && debrisPreparedGrounded == hero.Grounded) return;
            debrisPreparedAt = Time.time; debrisPreparedFrame = Time.frameCount; debrisPreparedPosition = p; debrisPreparedVelocity = hero.Body.linearVelocity; debrisPreparedGrounded = hero.Grounded; debrisPredictions.Clear(); debrisLandings.Clear(); debrisContactBodies.Clear(); debrisResting.Clear();
            foreach (var collider in pieces)
            {
                var body = collider ? collider.attachedRigidbody : null;
                // Only world debris with positive gravity is predicted.
                if (!body || !collider.GetComponentInParent<WorldDebris>() || body.gravityScale <= 0f) continue;
                // Contacts are analysed once per body even when it has several colliders.
                if (debrisContactBodies.Add(body))
                {
                    var resting = body.IsSleeping();
                    var contactCount = body.GetContacts(debrisTerrainContacts);
                    for (var i = 0; i < contactCount; i++)
                    {
                        var contact = debrisTerrainContacts[i];
                        var other = contact.collider && contact.collider.attachedRigidbody == body ? contact.otherCollider : contact.collider;
                        // Only supports from below (normal y above 0.45) that are not actors
                        // count.
                        if (contact.normal.y <= 0.45f || !other || other.GetComponentInParent<PrototypeActor>()) continue;
                        var otherBody = other.attachedRigidbody;
                        // A body resting on something static or kinematic, or on a slow dynamic
                        // body (below 0.4 units/s and 8°/s), counts as resting.
                        if (!otherBody || otherBody.bodyType != RigidbodyType2D.Dynamic || otherBody.linearVelocity.sqrMagnitude < 0.16f && Mathf.Abs(otherBody.angularVelocity) < 8f) resting = true;
                        // Touching terrain marks an immediate landing at time 0 with the current
                        // fall speed. TryDebrisLanding then keeps only earlier landings.
                        if (HeroPlatformNavigator.IsTerrainCollider(other, session.World)) debrisLandings[body] = new DebrisLanding { Time = 0f, Centre = body.worldCenterOfMass, Speed = Mathf.Abs(body.linearVelocity.y) };
                    }
                    debrisResting[body] = resting;
                }
                // Slow, supported debris is left out of the predictions entirely.
                if (body.linearVelocity.sqrMagnitude < 0.16f && Mathf.Abs(body.angularVelocity) < 8f && debrisResting[body]) continue;
                var box = collider as BoxCollider2D;
                // Box colliders use their real size times the absolute scale. Other shapes fall
                // back to the bounds extents.
                var half = box ? Vector2.Scale(box.size, new Vector2(Mathf.Abs(box.transform.lossyScale.x), Mathf.Abs(box.transform.lossyScale.y))) * 0.5f : (Vector2)collider.bounds.extents;
                var prediction = new DebrisPrediction
                {
                    Body = body, Centre = body.worldCenterOfMass, Offset = (Vector2)collider.bounds.center - body.worldCenterOfMass, Half = half,
                    Angle = box ? (body.rotation + (box.transform.eulerAngles.z - body.transform.eulerAngles.z)) * Mathf.Deg2Rad : 0f, Spin = body.angularVelocity * Mathf.Deg2Rad,
                    Velocity = body.linearVelocity, Gravity = Physics2D.gravity.y * body.gravityScale
                };
                debrisPredictions.Add(prediction);
                // The earliest landing per body is kept, from contacts or from the swept
                // prediction.
                if (TryDebrisLanding(prediction, out var landing) && (!debrisLandings.TryGetValue(body, out var existing) || landing.Time < existing.Time)) debrisLandings[body] = landing;
            }
            // Wall stops are measured only when grounded. Airborne positions are never clamped,
            // because the stops stay infinite.
            debrisGroundLeftStop = debrisGroundRightStop = float.PositiveInfinity;
            if (hero.Grounded)
            {
                debrisGroundLeftStop = GroundDebrisWallStop(-1, p, hero.NavigationBodySize, Mathf.Abs(hero.PredictNavigationHorizontalDisplacement(-1, 0.8f)));
                debrisGroundRightStop = GroundDebrisWallStop(1, p, hero.NavigationBodySize, Mathf.Abs(hero.PredictNavigationHorizontalDisplacement(1, 0.8f)));
            }
            for (var move = -1; move <= 1; move++)
            {
                for (var index = 0; index < debrisPredictionTimes.Length; index++) debrisActorPredictions[move + 1, index] = PredictedDebrisActor(move, p, debrisPredictionTimes[index]);
                for (var index = 0; index <= 12; index++) debrisLandingActorPredictions[move + 1, index] = PredictedDebrisActor(move, p, index * 0.02f);
            }
        }

        /// <summary>
        /// Standard 2D rotation by angle radians. For example, (1, 0) rotated by π/2 gives (0, 1).
        /// </summary>
        private static Vector2 DebrisRotate(Vector2 v, float angle)
        {
            var c = Mathf.Cos(angle); var s = Mathf.Sin(angle);
            return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
        }

        /// <summary>
        /// Ballistic position after the given seconds plus the spun collider offset. The half
        /// extents are the axis-aligned box around the rotated rectangle. Example: half (2, 1) at
        /// 90° gives (1, 2).
        /// </summary>
        private static void FreeDebrisBounds(DebrisPrediction d, float seconds, out Vector2 centre, out Vector2 half)
        {
            centre = d.Centre + d.Velocity * seconds + Vector2.up * (0.5f * d.Gravity * seconds * seconds) + DebrisRotate(d.Offset, d.Spin * seconds);
            var angle = d.Angle + d.Spin * seconds; var c = Mathf.Abs(Mathf.Cos(angle)); var s = Mathf.Abs(Mathf.Sin(angle));
            half = new Vector2(c * d.Half.x + s * d.Half.y, s * d.Half.x + c * d.Half.y);
        }

        /// <summary>
        /// Sweeps the bottom edge in 0.02 s steps up to 0.24 s, or only up to an existing earlier
        /// landing. It returns the first solid cell top crossed between steps, with the centre
        /// resting on that surface.
        /// </summary>
        private bool TryDebrisLanding(DebrisPrediction d, out DebrisLanding landing)
        {
            landing = default;
            FreeDebrisBounds(d, 0f, out var previousCentre, out var previousHalf);
            var steps = debrisLandings.TryGetValue(d.Body, out var restricted) ? Mathf.Clamp(Mathf.CeilToInt(restricted.Time / 0.02f), 0, 12) : 12;
            for (var step = 1; step <= steps; step++)
            {
                var t = step * 0.02f; FreeDebrisBounds(d, t, out var centre, out var half);
                // While the bottom edge is still rising, no landing is possible.
                if (centre.y - half.y > previousCentre.y - previousHalf.y) { previousCentre = centre; previousHalf = half; continue; }
                var xFrom = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(previousCentre.x - previousHalf.x, centre.x - half.x) + 0.025f));
                var xTo = Mathf.Min(session.World.Width - 1, Mathf.FloorToInt(Mathf.Max(previousCentre.x + previousHalf.x, centre.x + half.x) - 0.025f));
                var yFrom = Mathf.Max(0, Mathf.FloorToInt(centre.y - half.y - 0.025f));
                var yTo = Mathf.Min(session.World.Height - 1, Mathf.FloorToInt(previousCentre.y - previousHalf.y + 0.025f));
                var surface = float.NegativeInfinity;
                // A cell counts when its top (y + 1) lies between the previous and current bottom,
                // with a 0.035 tolerance.
                for (var x = xFrom; x <= xTo; x++)
                    for (var y = yFrom; y <= yTo; y++)
                        if (session.World.IsSolid(x, y) && previousCentre.y - previousHalf.y >= y + 1f - 0.035f && centre.y - half.y <= y + 1f + 0.035f) surface = Mathf.Max(surface, y + 1f);
                if (float.IsNegativeInfinity(surface)) { previousCentre = centre; previousHalf = half; continue; }
                var rotated = DebrisRotate(d.Offset, d.Spin * t);
                // The landing centre keeps the ballistic x but puts the bottom on the surface,
                // correcting for the rotated collider offset.
                landing = new DebrisLanding { Time = t, Speed = Mathf.Abs(d.Velocity.y + d.Gravity * t), Centre = new Vector2(d.Centre.x + d.Velocity.x * t, surface + half.y - rotated.y) };
                return true;
            }
            return false;
        }

        /// <summary>
        /// For 0.24 s after a predicted landing the piece is held at or above its resting height
        /// instead of falling through the floor.
        /// </summary>
        private void PredictedDebrisBounds(DebrisPrediction d, float t, out Vector2 centre, out Vector2 half)
        {
            FreeDebrisBounds(d, t, out centre, out half);
            if (debrisLandings.TryGetValue(d.Body, out var landing) && t >= landing.Time && t <= landing.Time + 0.24f)
                centre.y = Mathf.Max(centre.y, landing.Centre.y + DebrisRotate(d.Offset, d.Spin * t).y);
        }

        /// <summary>
        /// A grounded hero's predicted run is clamped at the wall stop measured in
        /// PrepareDebrisPredictions. The clamp applies only when those stops were computed for this
        /// same grounded position.
        /// </summary>
        private Vector2 PredictedDebrisActor(int move, Vector2 p, float t)
        {
            var displacement = hero.PredictNavigationDisplacement(move, t);
            if (hero.Grounded && debrisPreparedGrounded && debrisPreparedPosition == p)
            {
                var wallStop = displacement.x < 0f ? debrisGroundLeftStop : debrisGroundRightStop;
                if (Mathf.Abs(displacement.x) > wallStop) { displacement.x = Mathf.Sign(displacement.x) * wallStop; displacement.y = 0f; }
            }
            return p + displacement;
        }
        /// <summary>
        /// Sums the overlap risk between each piece and the hero at every sample time, plus a
        /// landing-spread term. Example: overlap gap -0.5 at t 0.1 adds 1.25/0.2 = 6.25; near-miss
        /// gap 0.1 at t 0.4 adds 0.05/0.5 = 0.1.
        /// </summary>
        private float PredictedDebrisRisk(int move, Vector2 p, Vector2 size)
        {
            var risk = 0f;
            foreach (var d in debrisPredictions)
            {
                for (var index = 0; index < debrisPredictionTimes.Length; index++)
                {
                    var t = debrisPredictionTimes[index];
                    PredictedDebrisBounds(d, t, out var c, out var h);
                    var actor = debrisActorPredictions[move + 1, index];
                    var clear = new Vector2(Mathf.Abs(c.x - actor.x) - h.x - size.x * 0.5f - 0.2f, Mathf.Abs(c.y - actor.y) - h.y - size.y * 0.5f - 0.2f);
                    var gap = Mathf.Max(clear.x, clear.y);
                    if (gap < 0f) risk += (1f + Mathf.Min(2f, -gap) * 0.5f) / (t + 0.1f);
                    else if (gap < 0.2f) risk += (0.2f - gap) * 0.5f / (t + 0.1f);
                }
                // A landing piece spreads along a path radius that grows with impact speed (speed
                // 10 gives 0.8, clamped to 0.15–2.8). Heroes level with it and inside that radius
                // add heavily weighted risk.
                if (debrisLandings.TryGetValue(d.Body, out var landing))
                {
                    var t = landing.Time;
                    PredictedDebrisBounds(d, t, out var c, out var h);
                    // The precomputed position nearest the landing time is used. Example: t 0.13
                    // rounds to index 7, that is 0.14 s.
                    var actor = debrisLandingActorPredictions[move + 1, Mathf.Clamp(Mathf.RoundToInt(t / 0.02f), 0, 12)];
                    var pathRadius = Mathf.Clamp(landing.Speed * 0.08f, 0.15f, 2.8f);
                    var vertical = Mathf.Abs(c.y - actor.y) - h.y - size.y * 0.5f - 0.25f;
                    var horizontal = Mathf.Abs(c.x - actor.x) - h.x - size.x * 0.5f - 0.2f - pathRadius;
                    if (vertical < 0.5f && horizontal < 0f) risk += (-horizontal + 0.2f) * 4f / (t + 0.1f);
                }
            }
            return risk;
        }

        /// <summary>
        /// Distance between the hero and the nearest piece at 0.12 s (index 6 × 0.02). Only pieces
        /// within 2 vertically count, and the result stays infinite if there are none.
        /// </summary>
        private float DebrisEscapeClearance(int move, Vector2 p, Vector2 size)
        {
            var clearance = float.PositiveInfinity;
            var actor = debrisLandingActorPredictions[move + 1, 6];
            foreach (var d in debrisPredictions)
            {
                PredictedDebrisBounds(d, 0.12f, out var centre, out var half);
                var horizontal = Mathf.Abs(centre.x - actor.x) - half.x - size.x * 0.5f; var vertical = Mathf.Abs(centre.y - actor.y) - half.y - size.y * 0.5f;
                if (vertical <= 2f) clearance = Mathf.Min(clearance, Mathf.Max(horizontal, vertical));
            }
            return clearance;
        }

        /// <summary>
        /// A grounded escape must cover at least 0.25 units before a wall. It is probed every 0.125
        /// units (1–32 probes), and each probe needs a clear body and floor within 2 units below
        /// the feet.
        /// </summary>
        private bool SafeGroundDebrisEscape(int side, Vector2 p, Vector2 size)
        {
            var required = hero.PredictNavigationHorizontalDisplacement(side, 0.22f) * side;
            if (required <= 0f) return false;
            var wallStop = GroundDebrisWallStop(side, p, size, required); if (Mathf.Min(required, wallStop) < 0.25f) return false;
            var steps = Mathf.Clamp(Mathf.CeilToInt(required / 0.125f), 1, 32);
            for (var i = 1; i <= steps; i++)
            {
                var displacement = hero.PredictNavigationDisplacement(side, 0.22f * i / steps);
                if (displacement.x * side > wallStop) { displacement.x = side * wallStop; displacement.y = 0f; }
                var probe = p + displacement;
                if (!DebrisEscapeBodyClear(probe, size)) return false;
                var feet = probe.y - size.y * 0.5f; var x = Mathf.FloorToInt(probe.x);
                var firstSurface = Mathf.FloorToInt(feet - 0.025f);
                var supported = false;
                for (var y = firstSurface; y >= Mathf.Max(0, Mathf.CeilToInt(feet - 2f) - 1); y--)
                    if (session.World.IsSolid(x, y) && feet - (y + 1) <= 2f) { supported = true; break; }
                if (!supported) return false;
            }
            return true;
        }

        /// <summary>
        /// Distance the hero can run toward the side before hitting a solid tile or a static
        /// collider at body height. It is reported only if floor runs beneath the whole way.
        /// Otherwise it is infinite, meaning no clamp.
        /// </summary>
        private float GroundDebrisWallStop(int side, Vector2 p, Vector2 size, float range)
        {
            if (side == 0 || range <= 0f) return float.PositiveInfinity;
            var half = size.x * 0.5f; var best = float.PositiveInfinity; var found = false;
            var bottom = Mathf.FloorToInt(p.y - size.y * 0.5f + 0.04f); var top = Mathf.FloorToInt(p.y + size.y * 0.5f - 0.025f);
            var xFrom = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(p.x, p.x + side * range) - half + 0.025f));
            var xTo = Mathf.Min(session.World.Width - 1, Mathf.FloorToInt(Mathf.Max(p.x, p.x + side * range) + half - 0.025f));
            for (var x = xFrom; x <= xTo; x++)
                for (var y = bottom; y <= top; y++)
                    if (session.World.IsSolid(x, y))
                    {
                        // Gap from the body edge (plus 0.02) to the tile face. Gaps down to -0.05
                        // count, for a body already touching the wall.
                        var gap = side > 0 ? x - half - 0.02f - p.x : p.x - (x + 1 + half + 0.02f);
                        if (gap >= -0.05f && gap <= range && (!found || gap < best)) { best = Mathf.Max(0f, gap); found = true; }
                    }
            debrisEscapeObstacles.Clear();
            Physics2D.OverlapBox(p + Vector2.right * (side * range * 0.5f), new Vector2(size.x + range, size.y) - Vector2.one * 0.08f, 0f, ContactFilter2D.noFilter, debrisEscapeObstacles);
            var ownBody = hero.GetComponent<BoxCollider2D>();
            foreach (var collider in debrisEscapeObstacles)
            {
                if (!collider || !collider.enabled || collider.isTrigger || collider.attachedRigidbody == hero.Body || collider.GetComponentInParent<PrototypeActor>() || HeroPlatformNavigator.IsTerrainCollider(collider, session.World)) continue;
                if (ownBody && (Physics2D.GetIgnoreCollision(ownBody, collider) || Physics2D.GetIgnoreLayerCollision(ownBody.gameObject.layer, collider.gameObject.layer))) continue;
                // Moving debris is not treated as a wall, because the risk terms already cover it.
                var debris = collider.GetComponentInParent<WorldDebris>(); var body = collider.attachedRigidbody; if (debris && body && (body.linearVelocity.sqrMagnitude >= 0.16f || Mathf.Abs(body.angularVelocity) >= 8f)) continue;
                var b = collider.bounds;
                var gap = side > 0 ? b.min.x - half - 0.02f - p.x : p.x - (b.max.x + half + 0.02f);
                if (gap < -0.05f || gap > range || found && gap >= best) continue;
                best = Mathf.Max(0f, gap); found = true;
            }
            if (!found) return float.PositiveInfinity;
            // The floor is probed every 0.125 units up to the stop. Example: a stop of 0.5 gives 5
            // probes.
            var footY = p.y - size.y * 0.5f; var checks = Mathf.CeilToInt(Mathf.Max(0.001f, best) / 0.125f);
            for (var i = 0; i <= checks; i++) if (!GroundAt(p.x + side * best * i / checks, footY - 0.12f)) return float.PositiveInfinity;
            return best;
        }

        /// <summary>
        /// True when the body box at the given centre overlaps no solid tile and no blocking
        /// collider. Leaving the world bounds counts as blocked. Actors, terrain colliders, ignored
        /// pairs and moving debris do not block.
        /// </summary>
        private bool DebrisEscapeBodyClear(Vector2 centre, Vector2 size)
        {
            var left = Mathf.FloorToInt(centre.x - size.x * 0.5f + 0.025f); var right = Mathf.FloorToInt(centre.x + size.x * 0.5f - 0.025f);
            var bottom = Mathf.FloorToInt(centre.y - size.y * 0.5f + 0.04f); var top = Mathf.FloorToInt(centre.y + size.y * 0.5f - 0.025f);
            if (left < 0 || right >= session.World.Width || bottom < 0 || top >= session.World.Height) return false;
            for (var x = left; x <= right; x++) for (var y = bottom; y <= top; y++) if (session.World.IsSolid(x, y)) return false;
            debrisEscapeObstacles.Clear();
            Physics2D.OverlapBox(centre, size - Vector2.one * 0.08f, 0f, ContactFilter2D.noFilter, debrisEscapeObstacles);
            var ownBody = hero.GetComponent<BoxCollider2D>();
            foreach (var collider in debrisEscapeObstacles)
            {
                if (!collider || !collider.enabled || collider.isTrigger || collider.attachedRigidbody == hero.Body || collider.GetComponentInParent<PrototypeActor>() || HeroPlatformNavigator.IsTerrainCollider(collider, session.World)) continue;
                if (ownBody && (Physics2D.GetIgnoreCollision(ownBody, collider) || Physics2D.GetIgnoreLayerCollision(ownBody.gameObject.layer, collider.gameObject.layer))) continue;
                if (collider.GetComponentInParent<WorldDebris>() && collider.attachedRigidbody && (collider.attachedRigidbody.linearVelocity.sqrMagnitude >= 0.16f || Mathf.Abs(collider.attachedRigidbody.angularVelocity) >= 8f)) continue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the adapter the decision engine uses, for a binding that matches this hero's
        /// equipment user.
        /// </summary>
        public ICompanionScenarioSource060 CreateNativeScenarioSource060(NativeBotBinding060 assignedBinding)
        {
            if (hero == null || session == null || assignedBinding == null || assignedBinding.EquipmentOwnerId != hero.EquipmentUserId) throw new InvalidOperationException("Actual companion is not installed");
            return new NativeSource060(this, assignedBinding);
        }
        public string TacticalDiagnostics => "role=" + TacticalRole + ", material=" + materialJob + " standing=" + materialTargetGoal + " strike=" + materialTargetStrike + " remembered=" + knownMaterialArea + " return=" + materialReturnGoal + ", excavation=" + (hasExcavationStep ? excavationStep.Action + " target=" + excavationStep.Target + " obstacle=" + excavationStep.Obstacle : "none");
        /// <summary>
        /// The role comes from hero type, player index and campaign run, so it is evaluated again
        /// on each read.
        /// </summary>
        public CompanionTacticalRole TacticalRole => CompanionTactics.Role(hero ? hero.Hero : default, hero ? hero.PlayerIndex : default, session && session.Run != null ? session.Run.CampaignRunId : null);
        public CompanionCharacterProfile CharacterProfile => CompanionCharacterProfile.For(hero ? hero.Hero : default);
        /// <summary>
        /// Engagement range from hero, role and either the held weapon's range or the native range.
        /// It returns 0 with no hero.
        /// </summary>
        public float CombatSpacing
        {
            get
            {
                if (!hero) return 0f;
                var pickup = RuntimeWeaponPickup.HeldBy(hero);
                return CompanionTactics.EngagementRange(hero.Hero, TacticalRole, pickup, pickup ? RuntimeAIItemDecisions.WeaponResources(pickup.State).Range : HeroCatalog.Get(hero.Hero).NativeRange);
            }
        }
        /// <summary>
        /// Cell currently being breached. The sentinel means none, so the first BreachHasStalled
        /// call on any cell starts fresh.
        /// </summary>
        private Vector2Int observedBreachCell = new(int.MinValue, int.MinValue);
        private readonly CompanionExcavationPlanner excavation = new();
        public string ConstructionIntent { get; private set; } = "none";

        /// <summary>
        /// Clears breach, material, cover, excavation and mission-progress state. It runs on
        /// Initialize and when the hero type changes.
        /// </summary>
        private void ResetTactics()
        {
            observedBreachCell = new Vector2Int(int.MinValue, int.MinValue); breachHealth = 0f; breachDamageAt = Time.time; materialJob = false;
            ownMaterialStrikeUntil = knownMaterialUntil = materialReturnAt = 0f; hasMaterialTarget = hasMaterialReturn = false; materialTargetAt = 0f; nextCover = coverPeekUntil = 0f; ConstructionIntent = "none";
            hasExcavationStep = false; excavationAt = excavationUntil = 0f; measuredObjective = null; missionBestDistance = float.PositiveInfinity; missionProgressAt = Time.time;
        }

        /// <summary>
        /// Shifts stored positions by the origin delta. Timed searches are zeroed and the
        /// excavation step dropped so they run again in the new coordinates.
        /// </summary>
        private void ShiftTactics(Vector2 delta)
        {
            observedBreachCell = new Vector2Int(int.MinValue, int.MinValue); materialMission += delta; materialProgressPosition += delta; ownMaterialStrike += delta; materialTargetGoal += delta; materialTargetStrike += delta;
            materialTargetAt = 0f; knownMaterialArea += delta; materialReturnGoal += delta; materialReturnAt = 0f; hasExcavationStep = false; excavationAt = 0f; measuredGoal += delta;
        }

        /// <summary>
        /// A new objective key, or a goal that moved more than 2 units, restarts the best-distance
        /// tracking and drops the excavation step. Only improvements larger than 0.5 refresh the
        /// progress time.
        /// </summary>
        private void ObserveMissionProgress(Vector2 goal)
        {
            var distance = Vector2.Distance(hero.Body.position, goal);
            if (measuredObjective != objective.Key || (goal - measuredGoal).sqrMagnitude > 4f) { measuredObjective = objective.Key; measuredGoal = goal; missionBestDistance = distance; missionProgressAt = Time.time; hasExcavationStep = false; }
            else if (distance < missionBestDistance - 0.5f) { missionBestDistance = distance; missionProgressAt = Time.time; }
        }

        /// <summary>
        /// Checks the landing spot, and for jumps simulates the arc at fixed time steps: rising at
        /// jump speed during the sustain time, then falling under gravity. The body must be clear
        /// at every sample. The horizontal fraction starts 0.055 s after takeoff.
        /// </summary>
        private bool ExcavationTrajectoryClear(HeroPlatformNavigator.Step step)
        {
            if (!navigator.ClearBody(step.Target)) return false;
            if (step.Action != HeroPlatformNavigator.ActionKind.Jump) return true;
            var gravity = Mathf.Max(1f, -UnityEngine.Physics2D.gravity.y * hero.Body.gravityScale);
            var sustain = hero.NavigationJumpSustainSeconds;
            var speed = hero.NavigationJumpSpeed;
            var horizontal = step.Target.x - step.Start.x;
            for (var t = Time.fixedDeltaTime; t < step.Duration; t += Time.fixedDeltaTime)
            {
                var falling = Mathf.Max(0f, t - sustain);
                var height = (speed - gravity * Time.fixedDeltaTime) * Mathf.Min(t, sustain) + speed * falling - 0.5f * gravity * falling * falling;
                var fraction = Mathf.Clamp01((t - 0.055f) / Mathf.Max(0.05f, step.Duration - 0.055f));
                if (!navigator.ClearBody(step.Start + new Vector2(horizontal * fraction, height))) return false;
            }
            return true;
        }

        /// <summary>
        /// Digs or hops upward when the goal is at least 2 above a grounded hero, using steps from
        /// the excavation planner. The last step is continued while valid and replanned every 0.45
        /// s or once its breach opens.
        /// </summary>
        private bool TryExcavate(Vector2 goal, ref HeroInput input)
        {
            ObserveMissionProgress(goal);
            // While airborne, only an unfinished breach step within its window keeps striking,
            // which is the ascent phase of a jump-strike.
            if (!hero.Grounded)
            {
                if (hasExcavationStep && Time.time < excavationUntil && excavationStep.Action == HeroPlatformNavigator.ActionKind.Breach && session.World.IsSolid(Mathf.FloorToInt(excavationStep.Obstacle.x), Mathf.FloorToInt(excavationStep.Obstacle.y)))
                {
                    Intent = "jump-strike-ascent";
                    Breach(excavationStep.Obstacle, ref input);
                    return true;
                }
                return false;
            }
            if (goal.y < hero.Body.position.y + 2f) return false;
            var openedPushBreak = hasExcavationStep && excavationStep.Action == HeroPlatformNavigator.ActionKind.Breach &&
                !session.World.IsSolid(Mathf.FloorToInt(excavationStep.Obstacle.x), Mathf.FloorToInt(excavationStep.Obstacle.y));
            if (!hasExcavationStep || openedPushBreak || Time.time >= excavationAt)
            {
                var previous = excavationStep;
                if (!(hasExcavationStep && Time.time < excavationUntil && excavation.TryContinue(session.World, hero, previous, out excavationStep)))
                    hasExcavationStep = excavation.TryStep(session.World, hero, goal, out excavationStep);
                // The replanning interval grows with player index. Example: index 2 waits 0.53 s,
                // so companions do not replan on the same frame.
                excavationAt = Time.time + 0.45f + hero.PlayerIndex * 0.04f;
            }
            if (!hasExcavationStep) return false;
            // Each valid step renews an 8 s window, during which TryContinue may extend it.
            excavationUntil = Time.time + 8f;
            if (excavationStep.Action == HeroPlatformNavigator.ActionKind.Breach)
            {
                Intent = "excavate-ascent";
                Breach(excavationStep.Obstacle, ref input);
                return true;
            }
            // A step whose body path is blocked is dropped so the next call plans again.
            if (!ExcavationTrajectoryClear(excavationStep)) { hasExcavationStep = false; return false; }
            if (excavationStep.Action == HeroPlatformNavigator.ActionKind.Jump)
            {
                if (Time.time < nextJump) return true;
                var takeoffDistance = excavationStep.Start.x - hero.Body.position.x;
                if (Mathf.Abs(takeoffDistance) > 0.25f) { input.Move = Mathf.Clamp(takeoffDistance * 2f, -0.6f, 0.6f); return true; }
                activeJump = excavationStep; jumping = true; BeginJump(excavationStep.Move, ref input);
                flightUntil = Time.time + excavationStep.Duration + 0.18f;
                Intent = "jump-excavated-ascent";
                return true;
            }
            Intent = "walk-excavated-route";
            input.Move = Mathf.Clamp((excavationStep.Target.x - hero.Body.position.x) * 2f, -1f, 1f);
            return true;
        }

        /// <summary>
        /// Reports a solid cell that has gone 2.4 s without losing health. A new cell or any damage
        /// restarts the clock; a health increase re-baselines without restarting. An empty cell is
        /// never stalled.
        /// </summary>
        private bool BreachHasStalled(int x, int y)
        {
            if (!session.World.IsSolid(x, y)) return false;
            var health = session.World.GetHealth(x, y);
            if (observedBreachCell.x != x || observedBreachCell.y != y || health < breachHealth - 0.01f)
            {
                observedBreachCell = new Vector2Int(x, y); breachHealth = health; breachDamageAt = Time.time; return false;
            }
            if (health > breachHealth + 0.01f) { breachHealth = health; breachDamageAt = Time.time; }
            return Time.time - breachDamageAt > 2.4f;
        }

        /// <summary>
        /// Sets the aim toward the point. One hero throws on a low arc instead, and the method
        /// returns false when no arc is found, which Breach reads as not aiming.
        /// </summary>
        private bool AimNative(Vector2 point, ref HeroInput input)
        {
            input.AimDirection = FreeAim.Normalize(point - (hero.Body.position + Vector2.up * 0.1f), hero.Facing);
            if (hero.Hero != PrototypeHero.Mario) return true;
            if (!CompanionBallistics.TryLowArc(hero.Body.position, point, 12f, 20f, 0.48f, out var arc)) return false;
            input.AimDirection = arc; return true;
        }

        /// <summary>
        /// For rally, rescue, extract and story-use objectives more than 5 away, the goal is offset
        /// to the side by the role's formation distance. It falls back to the mission point if the
        /// slot is outside the world, blocked or has no floor.
        /// </summary>
        private Vector2 FormationGoal(Vector2 mission)
        {
            if (objective.Kind != CompanionObjectiveKind.Rally && objective.Kind != CompanionObjectiveKind.Rescue && objective.Kind != CompanionObjectiveKind.Extract && objective.Kind != CompanionObjectiveKind.StoryUse || Vector2.Distance(hero.Body.position, mission) < 5f) return mission;
            var side = mission.x >= hero.Body.position.x ? 1 : -1;
            var formation = mission + Vector2.right * side * CompanionTactics.FormationOffset(TacticalRole);
            var body = hero.NavigationBodySize;
            return formation.x < body.x || formation.x > session.World.Width - body.x || !navigator.ClearBody(formation) ||
                !GroundAt(formation.x, formation.y - body.y * 0.5f - 0.12f) ? mission : formation;
        }

        /// <summary>
        /// True when a grounded hero heading to a goal no more than 3 above faces a gap: the cell
        /// beside its feet and the two above it are empty.
        /// </summary>
        private bool NeedsBridge(Vector2 goal)
        {
            if (!hero.Grounded || goal.x == hero.Body.position.x || goal.y > hero.Body.position.y + 3f) return false;
            var standing = hero.Body.position; var side = goal.x >= standing.x ? 1 : -1;
            var x = Mathf.FloorToInt(standing.x) + side;
            var y = Mathf.FloorToInt(standing.y - hero.NavigationBodySize.y * 0.5f - 0.25f);
            return session.World.Contains(x, y) && !session.World.IsSolid(x, y) && !session.World.IsSolid(x, y + 1) && !session.World.IsSolid(x, y + 2);
        }

        /// <summary>
        /// Crosses a gap by paying for a stone bridge when materials allow. It walks to the cell
        /// centre first and waits if placement is possible but not yet done. Without materials, it
        /// starts a material job.
        /// </summary>
        private bool TryEngineeringRoute(Vector2 goal, ref HeroInput input)
        {
            if (!NeedsBridge(goal)) return false;
            var inventory = session.ResourceInventory(hero);
            if (inventory != null && inventory.Materials >= ResourceLootLedger.ConstructionCost(BlockMaterial.Stone))
            {
                if (session.TryBuildResourceBridge(hero, goal)) { Intent = ConstructionIntent = "paid-bridge"; navigator.Invalidate(); input.Move = 0f; return true; }
                var origin = hero.Body.position;
                // Bridge placement expects the hero centred on its cell, so it walks to within
                // 0.06 of the centre when that spot has floor and room.
                var center = new Vector2(Mathf.FloorToInt(origin.x) + 0.5f, origin.y);
                var footY = origin.y - hero.NavigationBodySize.y * 0.5f;
                var toward = center.x - origin.x;
                if (Mathf.Abs(toward) > 0.06f && GroundAt(center.x, footY - 0.12f) && navigator.ClearBody(center))
                {
                    Intent = ConstructionIntent = "approach-bridge-support";
                    input.Move = Mathf.Clamp(toward * 2f, -0.5f, 0.5f);
                    return true;
                }
                var path = goal.x >= origin.x ? 1 : -1;
                var gapX = Mathf.FloorToInt(origin.x) + path;
                var cellY = Mathf.FloorToInt(footY - 0.25f);
                if (session.CanPlaceConstruction(hero, gapX, cellY, BlockMaterial.Stone)) { Intent = ConstructionIntent = "wait-paid-bridge"; input.Move = 0f; return true; }
                ConstructionIntent = "bridge-placement-blocked";
            }
            if (TryStartMaterialJob(goal)) { Intent = "gather-materials"; input.Move = 0f; return true; }
            return false;
        }
        /// <summary>
        /// Material job, cover and excavation state. Grouped here and reset by ResetTactics and
        /// ShiftTactics.
        /// </summary>
        private bool materialJob, hasMaterialTarget, materialTargetTerrain, hasMaterialReturn, hasExcavationStep;
        private float materialJobUntil, materialProgressAt, ownMaterialStrikeUntil, materialTargetAt, nextCover, coverPeekUntil, materialReturnAt, knownMaterialUntil, excavationAt, excavationUntil;
        private Vector2 materialMission, ownMaterialStrike, materialTargetGoal, materialTargetStrike, knownMaterialArea, materialReturnGoal, measuredGoal;
        private HeroPlatformNavigator.Step excavationStep;
        private string measuredObjective;
        private float missionBestDistance, missionProgressAt;
        private Vector2 materialProgressPosition;
        private int materialProgressInventory;
        private UndergroundAmbush warnedRockfall;
        private Vector2 warnedRefuge;
        private float nextWarningRoute;
        private bool hasWarnedRefuge;

        /// <summary>
        /// One engineer per squad takes on material work. An engineer always owns it. Any other
        /// companion owns it only while no living allied companion of the session has the engineer
        /// role.
        /// </summary>
        private bool OwnsEngineeringTask()
        {
            if (TacticalRole == CompanionTacticalRole.Engineer) return true;
            foreach (var actor in PrototypeActor.All)
            {
                if (actor is PrototypeHeroController other && other.Alive && other != hero && other.transform.IsChildOf(session.transform) && session.IsCompanion(other.PlayerIndex) && (!session.IsLocalMatchActive || !CombatTeams.IsEnemy(hero, other)))
                {
                    var companion = other.GetComponent<RuntimeHeroCompanion>();
                    if (companion && companion.TacticalRole == CompanionTacticalRole.Engineer) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Nearest visible material drop within 12 units. A drop near the hero's own recent strike
        /// also counts while unseen: within 1.5 of the strike and 3.5 of the hero.
        /// </summary>
        private RuntimeResourceDrop MaterialDrop()
        {
            RuntimeResourceDrop best = null; var bestDistance = 144f;
            foreach (var drop in RuntimeResourceDrop.All)
            {
                if (!drop || !drop.gameObject.activeInHierarchy || !drop.transform.IsChildOf(session.transform) || drop.Record == null || drop.Record.Kind != MvpResourceKind.Materials) continue;
                var claimedStrike = materialJob && Time.time < ownMaterialStrikeUntil &&
                    ((Vector2)drop.transform.position - ownMaterialStrike).sqrMagnitude <= 2.25f &&
                    ((Vector2)drop.transform.position - hero.Body.position).sqrMagnitude <= 12.25f;
                if (!drop.VisibleTo(hero) && !claimedStrike) continue;
                var distance = (drop.transform.position - hero.transform.position).sqrMagnitude;
                if (distance >= bestDistance) continue;
                bestDistance = distance; best = drop;
            }
            return best;
        }

        /// <summary>
        /// A build resource target is refreshed every 0.8 s, or at once when a terrain strike cell
        /// has been broken. The search range grows with build interest, for example 9.5 at 0.5.
        /// </summary>
        private bool TryMaterialTarget(out Vector2 standing, out Vector2 strike)
        {
            if (Time.time >= materialTargetAt || hasMaterialTarget && materialTargetTerrain && !session.World.IsSolid(Mathf.FloorToInt(materialTargetStrike.x), Mathf.FloorToInt(materialTargetStrike.y)))
            {
                materialTargetAt = Time.time + 0.8f; var range = Mathf.Lerp(7f, 12f, CharacterProfile.BuildInterest);
                hasMaterialTarget = session.TryFindBuildResourceTarget(hero, out materialTargetGoal, out materialTargetStrike, true, point => Vector2.Distance(hero.Body.position, point) <= range && navigator.CanReach(point, true));
                materialTargetTerrain = hasMaterialTarget && session.World.IsSolid(Mathf.FloorToInt(materialTargetStrike.x), Mathf.FloorToInt(materialTargetStrike.y));
            }
            standing = materialTargetGoal; strike = materialTargetStrike; return hasMaterialTarget;
        }

        /// <summary>
        /// Returns to a recently mined spot within 45 s and 20 units. Every 0.8 s it searches up to
        /// 2 cells either side and 2 rows lower for a clear, reachable standing spot with floor,
        /// and ignores one already within 1.2.
        /// </summary>
        private bool TryKnownMaterialReturn(out Vector2 point)
        {
            point = default;
            if (Time.time >= knownMaterialUntil || (knownMaterialArea - hero.Body.position).sqrMagnitude > 400f) return false;
            if (Time.time >= materialReturnAt)
            {
                materialReturnAt = Time.time + 0.8f; hasMaterialReturn = false;
                var footSurface = Mathf.RoundToInt(knownMaterialArea.y - hero.NavigationBodySize.y * 0.5f);
                for (var offset = 0; offset <= 2 && !hasMaterialReturn; offset++)
                    for (var direction = -1; direction <= 1 && !hasMaterialReturn; direction += 2)
                        for (var drop = 0; drop >= -2 && !hasMaterialReturn; drop--)
                        {
                            var x = Mathf.FloorToInt(knownMaterialArea.x) + offset * direction; var wallY = footSurface + drop;
                            var candidate = new Vector2(x + 0.5f, wallY + hero.NavigationBodySize.y * 0.5f + 0.07f);
                            if (session.World.Contains(x, wallY + 1) && GroundAt(candidate.x, wallY - 0.1f) && navigator.ClearBody(candidate) && navigator.CanReach(candidate, true))
                            { materialReturnGoal = candidate; hasMaterialReturn = true; }
                        }
            }
            if (!hasMaterialReturn || Vector2.Distance(hero.Body.position, materialReturnGoal) < 1.2f ||
                !GroundAt(materialReturnGoal.x, materialReturnGoal.y - hero.NavigationBodySize.y * 0.5f - 0.12f) || !navigator.ClearBody(materialReturnGoal)) return false;
            point = materialReturnGoal; return true;
        }

        /// <summary>
        /// Starts a 14 s job when the hero carries fewer than 4 materials, owns engineering, and a
        /// drop, target or remembered area exists.
        /// </summary>
        private bool TryStartMaterialJob(Vector2 mission)
        {
            var inventory = session.ResourceInventory(hero);
            if (materialJob || inventory == null || inventory.Materials >= 4 || !OwnsEngineeringTask()) return false;
            if (!MaterialDrop() && !TryMaterialTarget(out _, out _) && !TryKnownMaterialReturn(out _)) return false;
            materialJob = true; ownMaterialStrikeUntil = 0f; materialMission = mission; materialJobUntil = Time.time + 14f; materialProgressAt = Time.time; materialProgressPosition = hero.Body.position; materialProgressInventory = inventory.Materials; ConstructionIntent = "gather-materials"; return true;
        }

        /// <summary>
        /// Runs the material job. It aborts when full, timed out, near a visible enemy, or idle for
        /// 5 s. Otherwise it collects drops, returns to known areas, aligns and mines. A false
        /// result lets navigation move toward the updated goal, and true means the input is already
        /// decided.
        /// </summary>
        private bool MaterialWork(ref Vector2 goal, ref HeroInput input)
        {
            if (!materialJob) return false;
            var inventory = session.ResourceInventory(hero); var full = inventory != null && inventory.Materials >= 4;
            if (inventory == null || full || Time.time >= materialJobUntil || target && CanSee(target) && Vector2.Distance(target.Body.position, hero.Body.position) < 4f)
            { materialJob = false; ownMaterialStrikeUntil = 0f; ConstructionIntent = "none"; navigator.Invalidate(); return false; }
            var motion = hero.Body.position - materialProgressPosition;
            if (motion.sqrMagnitude > 0.16f || inventory.Materials > materialProgressInventory) { materialProgressPosition = hero.Body.position; materialProgressInventory = inventory.Materials; materialProgressAt = Time.time; }
            // Drops take priority over mining. The goal changes and navigation walks there.
            var drop = MaterialDrop(); if (drop) { Intent = "collect-materials"; goal = drop.transform.position; return false; }
            if (!TryMaterialTarget(out var standing, out var strike))
            {
                if (Time.time - materialProgressAt <= 5f && TryKnownMaterialReturn(out var remembered))
                { goal = remembered; Intent = "return-known-mining-area"; return false; }
                materialJob = false; ownMaterialStrikeUntil = 0f; ConstructionIntent = "none"; navigator.Invalidate(); return false;
            }
            if (Vector2.Distance(hero.Body.position, standing) > 12f || Time.time - materialProgressAt > 5f)
            { materialJob = false; ownMaterialStrikeUntil = 0f; ConstructionIntent = "none"; navigator.Invalidate(); return false; }
            goal = standing; Intent = "mine-materials";
            var position = hero.Body.position;
            // Farther than 1.6 from the standing spot, navigation carries the hero there.
            if (Vector2.Distance(position, standing) > 1.6f) return false;
            var horizontal = standing.x - position.x;
            // Within 1.6, a grounded hero on the same level and with floor shuffles to within 0.06
            // before striking.
            if (hero.Grounded && Mathf.Abs(standing.y - position.y) < 0.25f && Mathf.Abs(horizontal) > 0.06f && navigator.ClearBody(standing) && GroundAt(standing.x, standing.y - hero.NavigationBodySize.y * 0.5f - 0.12f))
            {
                input.FireHeld = input.SecondaryFireHeld = input.MeleePressed = input.SuperPressed = false;
                input.Move = Mathf.Clamp(horizontal * 2f, -0.5f, 0.5f);
                Intent = "align-material-strike";
                return true;
            }
            if (Vector2.Distance(position, standing) > 0.8f) return false;
            input.FireHeld = input.SecondaryFireHeld = input.MeleePressed = input.SuperPressed = false;
            // The area and strike are remembered so MaterialDrop and TryKnownMaterialReturn can
            // find drops and spots from this strike later.
            knownMaterialArea = standing;
            knownMaterialUntil = Time.time + 45f;
            materialReturnAt = 0f; hasMaterialReturn = false;
            ownMaterialStrike = strike; ownMaterialStrikeUntil = Time.time + 3.5f;
            Breach(strike, ref input);
            materialProgressAt = Time.time;
            return true;
        }

        /// <summary>
        /// Engineers and supports with enough cover interest place a stone block at their feet
        /// toward an enemy 4–9 units away (with sufficient native range), then hop for 0.85 s to
        /// peek. A failed placement retries after 0.35 s.
        /// </summary>
        private bool TryCombatCover(float enemyDistance, ref HeroInput input)
        {
            if (Time.time < coverPeekUntil)
            {
                if (hero.Grounded && Time.time >= nextJump && navigator.ClearBody(hero.Body.position + Vector2.up)) { input.JumpPressed = input.JumpHeld = true; nextJump = Time.time + 0.6f; jumpHeldUntil = Time.time + 0.1f; }
                else input.JumpHeld = Time.time < jumpHeldUntil;
                return true;
            }
            if (Time.time < nextCover || !hero.Grounded || hero.MountedEquipment || CharacterProfile.CoverInterest < 0.4f || TacticalRole != CompanionTacticalRole.Engineer && TacticalRole != CompanionTacticalRole.Support || enemyDistance < CompanionTactics.MinimumCoverDistance(CharacterProfile.Risk, CombatSpacing) || enemyDistance > 9f || capabilities.NativeAttack.Range < 4f || objective.InteractionRadius > 0f && Vector2.Distance(hero.Body.position, objective.Position) < 4f) return false;
            var toward = target.Body.position.x >= hero.Body.position.x ? 1 : -1; var body = hero.NavigationBodySize;
            // The first cell beyond the body edge on the enemy side. For the left side, the floor
            // minus 1 gives the cell left of the edge.
            var frontierX = toward > 0 ? Mathf.CeilToInt(hero.Body.position.x + body.x * 0.5f + 0.01f) : Mathf.FloorToInt(hero.Body.position.x - body.x * 0.5f - 0.01f) - 1;
            var footY = Mathf.FloorToInt(hero.Body.position.y - body.y * 0.5f + 0.08f);
            if (!session.TryPlaceConstruction(hero, frontierX, footY, BlockMaterial.Stone)) { nextCover = Time.time + 0.35f; return false; }
            // Example: cover interest 0.4 gives a cooldown of 8 + 0.6 × 8 = 12.8 s.
            nextCover = Time.time + 8f + (1f - CharacterProfile.CoverInterest) * 8f; ConstructionIntent = "paid-cover"; coverPeekUntil = Time.time + 0.85f; navigator.Invalidate();
            input.FireHeld = input.SecondaryFireHeld = input.MeleePressed = input.SuperPressed = false;
            if (Time.time >= nextJump && navigator.ClearBody(hero.Body.position + Vector2.up)) { input.JumpPressed = input.JumpHeld = true; nextJump = Time.time + 0.6f; jumpHeldUntil = Time.time + 0.1f; }
            return true;
        }

        private void ResetUndergroundWarnings()
        {
            warnedRockfall = null;
            hasWarnedRefuge = false;
            nextWarningRoute = 0f;
        }

        /// <summary>
        /// Avoids visible rockfall warnings within 6 units (36 squared). A body fully outside the
        /// area holds still. A body inside searches up to 3 cells beyond each edge and 2 down to 3
        /// up for the nearest reachable spot with floor, and heads there.
        /// </summary>
        private bool TryAvoidUndergroundRockfall(ref HeroInput input)
        {
            UndergroundAmbush warning = null;
            var hazard = new Rect();
            var nearest = 36f;
            var ambushes = UnityEngine.Object.FindObjectsByType<UndergroundAmbush>(FindObjectsSortMode.None);
            foreach (var candidate in ambushes)
            {
                if (!candidate || !candidate.transform.IsChildOf(session.transform)) continue;
                if (!candidate.TryVisibleRockfallWarning(out var candidateArea, out var center, out _)) continue;
                var distance = (center - hero.Body.position).sqrMagnitude;
                // Line of sight is required only for a new warning, so one already being escaped
                // stays tracked behind cover.
                if (distance > nearest || candidate != warnedRockfall && !ClearLine(center)) continue;
                nearest = distance;
                warning = candidate;
                hazard = candidateArea;
            }
            if (!warning)
            {
                ResetUndergroundWarnings();
                return false;
            }
            var origin = hero.Body.position;
            var body = hero.NavigationBodySize;
            var footWorkspace = new Rect(origin.x - body.x * 0.5f, origin.y - body.y * 0.5f, body.x, 0.18f);
            // Outside means the body is more than 0.15 past either side of the area. Holding
            // returns true with no movement.
            var outside = origin.x + body.x * 0.5f < hazard.xMin - 0.15f || origin.x - body.x * 0.5f > hazard.xMax + 0.15f;
            if (warning != warnedRockfall)
            {
                warnedRockfall = warning;
                nextWarningRoute = 0f;
                hasWarnedRefuge = false;
                jumping = false;
            }
            if (outside)
            {
                Intent = "hold-outside-warned-rockfall";
                return true;
            }
            // The refuge search runs every 0.2 s, or immediately after a failed route.
            if (Time.time >= nextWarningRoute)
            {
                nextWarningRoute = Time.time + 0.2f;
                hasWarnedRefuge = false;
                var shortest = float.PositiveInfinity;
                var footSurface = Mathf.FloorToInt(origin.y - body.y * 0.5f + 0.05f);
                var directions = new[] { -1, 1 };
                for (var index = 0; index < directions.Length; index++)
                {
                    var direction = directions[index];
                    for (var offset = 0; offset < 3; offset++)
                    {
                        for (var drop = -2; drop <= 3; drop++)
                        {
                            var x = direction < 0
                                ? Mathf.FloorToInt(hazard.xMin - footWorkspace.width * 0.5f - 0.15f - 0.5f) - offset
                                : Mathf.CeilToInt(hazard.xMax + footWorkspace.width * 0.5f + 0.15f - 0.5f) + offset;
                            var y = footSurface + drop;
                            var candidate = new Vector2(x + 0.5f, y + body.y * 0.5f + 0.025f);
                            if (!session.World.Contains(x, y) || !session.World.IsSolid(x, y - 1) || !navigator.ClearBody(candidate) || !navigator.CanReach(candidate, false)) continue;
                            var distance = (candidate - origin).sqrMagnitude;
                            if (distance >= shortest) continue;
                            shortest = distance;
                            warnedRefuge = candidate;
                            hasWarnedRefuge = true;
                        }
                    }
                }
            }
            Intent = "escape-warned-rockfall";
            // Without a refuge the hero still claims the frame, so normal navigation does not walk
            // it into the area.
            if (!hasWarnedRefuge) return true;
            if (!hero.Grounded)
            {
                input.Move = Mathf.Abs(warnedRefuge.x - origin.x) > 0.05f ? Mathf.Sign(warnedRefuge.x - origin.x) : 0f;
                return true;
            }
            if (!navigator.Next(warnedRefuge, false, out var step))
            {
                nextWarningRoute = 0f;
                return true;
            }
            var towardRefuge = warnedRefuge.x - origin.x;
            if (step.Action == HeroPlatformNavigator.ActionKind.Jump)
            {
                var takeoff = step.Start.x - origin.x;
                if (Mathf.Abs(takeoff) > 0.15f) input.Move = Mathf.Clamp(takeoff * 3f, -1f, 1f);
                else if (Time.time >= nextJump)
                {
                    activeJump = step; jumping = true;
                    BeginJump(step.Move, ref input);
                    flightUntil = Time.time + step.Duration + 0.18f;
                }
            }
            else if (step.Action == HeroPlatformNavigator.ActionKind.Climb)
            {
                input.Move = step.Move;
                if (Time.time >= nextJump) { input.JumpPressed = input.JumpHeld = true; nextJump = Time.time + 0.34f; }
            }
            else
            {
                var horizontal = step.Target.x - origin.x;
                if (Mathf.Abs(horizontal) < 0.4f) horizontal = towardRefuge;
                // Moves at 3× the remaining distance with a 0.06 minimum. A step close to the hero
                // falls back to the refuge direction.
                if (Mathf.Abs(horizontal) > 0.05f) input.Move = Mathf.Sign(horizontal) * Mathf.Clamp(Mathf.Abs(horizontal) * 3f, 0.06f, 1f);
            }
            return true;
        }

        /// <summary>
        /// During a breach retreat all attacks stop. The hero clears debris toward the retreat
        /// side, steps that way if the escape is safe, or otherwise stands still.
        /// </summary>
        private void RetreatAfterSupportCut(ref HeroInput input)
        {
            Intent = "retreat-from-breach";
            input.FireHeld = input.SecondaryFireHeld = input.MeleePressed = input.SuperPressed = false;
            if (TryClearDebris(dodgeDirection, ref input)) return;
            if (SafeEscape(dodgeDirection, hero.Body.position, hero.NavigationBodySize)) input.Move = dodgeDirection;
            else input.Move = 0f;
        }

        /// <summary>
        /// Adapter between the decision engine and native tactics. It reports vision contacts,
        /// capabilities and candidates drawn from the native input, and turns chosen actions back
        /// into input. running tracks the last started walk so its completion can be reported.
        /// </summary>
        private sealed class NativeSource060 : ICompanionScenarioSource060
        {
            private readonly RuntimeHeroCompanion owner;
            private readonly NativeBotBinding060 binding;
            private BotAction060 running;
            private Vector2 startedPosition;
            private int startedFrame;

            public NativeSource060(RuntimeHeroCompanion owner, NativeBotBinding060 binding) { this.owner = owner; this.binding = binding; }
            public BotStamp060 CurrentBinding => binding.Stamp;
            public string EquipmentOwnerId => binding.EquipmentOwnerId;
            /// <summary>
            /// Without an objective key the mission reference is a fixed follow label.
            /// </summary>
            public string MissionReference => owner.objective.Key ?? "native-follow";
            public bool MotorLocked => Time.time < owner.hero.MotorLockedUntil;

            /// <summary>
            /// Records the visible target as an enemy contact valid for 1.2 s. A started walk is
            /// reported complete once the hero has moved more than 0.1 units on a later frame.
            /// </summary>
            public void Observe(BotMemory060 memory, BotClockFrame060 clock)
            {
                var visible = owner.VisibleTarget;
                if (visible)
                {
                    var contactBinding = owner.session.RequireNativeBotBinding060(visible);
                    var position = visible.Body.position; var velocity = visible.Body.linearVelocity;
                    memory.Observe(new BotKnownContact060(contactBinding.Stamp.ActorId, "Vision", new BotPoint060(position.x, position.y), new BotPoint060(velocity.x, velocity.y), clock.Game, clock.Game + 1.2f, 1f, 0f, true), clock.Game);
                }
                if (running != null && Time.frameCount > startedFrame && (owner.hero.Body.position - startedPosition).sqrMagnitude > 0.01f && running.Candidate.Action == BotActionKind060.Walk)
                {
                    owner.ReportBotOutcome060(new BotOutcome060(running.Id, BotOutcomeKind060.Completed, BotFailure060.None, false, false, "native-displacement-observed", Array.Empty<string>()));
                    running = null;
                }
            }

            /// <summary>
            /// Lists the native weapon with its cadence resource and, when held, the pickup weapon.
            /// The pickup is ready only when not mid-shot, not reloading and with ammo.
            /// </summary>
            public IReadOnlyDictionary<string, BotCapability060> ActualCapabilities()
            {
                var actual = new Dictionary<string, BotCapability060>(StringComparer.Ordinal);
                var cadence = owner.hero.WeaponStatus;
                var capabilities = owner.Capabilities;
                actual.Add("native-primary", new BotCapability060("native-primary", "native-primary:" + owner.hero.Hero, BotActionKind060.FireNative, capabilities.NativeAttack.Range, cadence.Phase == WeaponCadencePhase.Ready,
                    new[] { new BotResource060("native-cadence", cadence.Remaining, cadence.Capacity, cadence.CooldownRemaining, false) }));
                var held = RuntimeWeaponPickup.HeldBy(owner.hero);
                if (held)
                    actual.Add("held-primary", new BotCapability060("held-primary", held.Id, BotActionKind060.FireHeldWeapon, capabilities.CurrentWeapon.Range, held.State.ShotUntil <= Time.time && held.State.ReloadUntil <= Time.time && held.State.Magazine > 0,
                        new[] { new BotResource060("magazine", held.State.Magazine, held.State.Capacity, Mathf.Max(0f, held.State.ShotUntil - Time.time), false) }));
                return actual;
            }

            /// <summary>
            /// Builds at most two candidates: a combat candidate when tactics fire at a visible
            /// target, and a walk candidate one unit in the move direction when on foot and moving.
            /// Without either, the list is empty.
            /// </summary>
            public IReadOnlyList<BotCandidate060> Candidates(HeroInput tactics, BotClockFrame060 clock)
            {
                var candidates = new List<BotCandidate060>(3);
                var visible = owner.VisibleTarget;
                if (visible && (tactics.FireHeld || tactics.SecondaryFireHeld))
                {
                    var targetBinding = owner.session.RequireNativeBotBinding060(visible);
                    var position = visible.Body.position;
                    var held = RuntimeWeaponPickup.HeldBy(owner.hero);
                    candidates.Add(new BotCandidate060("CBT01", "STR01", held ? BotActionKind060.FireHeldWeapon : BotActionKind060.FireNative,
                        BotTarget060.Known(BotTargetKind060.KnownContact, targetBinding.Stamp.ActorId, new BotPoint060(position.x, position.y)), BotPriority060.Combat, 1f, 0f,
                        held ? "held-primary" : "native-primary", held ? held.Id : "native-primary:" + owner.hero.Hero, MissionReference, 1f, clock.Game + 0.25f, BotClock060.Game, BotInterrupt060.ImmediateSafe, false, true));
                }
                if (Mathf.Abs(tactics.Move) > 0.001f && !owner.hero.MountedEquipment)
                {
                    var step = owner.hero.Body.position + Vector2.right * Mathf.Sign(tactics.Move);
                    candidates.Add(new BotCandidate060("NAV01", "STR01", BotActionKind060.Walk, BotTarget060.At(new BotPoint060(step.x, step.y)), BotPriority060.Mission, 0.5f, 0f,
                        null, null, MissionReference, 0f, clock.Game + 0.25f, BotClock060.Game, BotInterrupt060.ImmediateSafe, false, true));
                }
                return candidates;
            }

            /// <summary>
            /// Passes through only the channels of the chosen action. Walk keeps move and held
            /// jump; fire keeps fire flags while a target is visible. Presses such as jump press,
            /// melee, super, interact and drop stay off. A stale stamp or a motor lock yields empty
            /// input.
            /// </summary>
            public HeroInput InputFor(BotAction060 action, HeroInput tactics, BotClockFrame060 clock)
            {
                if (!action.Stamp.Equals(CurrentBinding) || MotorLocked) return default;
                var input = new HeroInput { AimDirection = tactics.AimDirection };
                if (action.Candidate.Action == BotActionKind060.Walk) { input.Move = tactics.Move; input.JumpHeld = tactics.JumpHeld; }
                else if (action.Candidate.Action == BotActionKind060.FireNative || action.Candidate.Action == BotActionKind060.FireHeldWeapon)
                {
                    input.FireHeld = tactics.FireHeld && owner.VisibleTarget;
                    input.SecondaryFireHeld = action.Candidate.Action == BotActionKind060.FireHeldWeapon && tactics.SecondaryFireHeld && owner.VisibleTarget;
                }
                return input;
            }

            /// <summary>
            /// Accepts every action and records its start position and frame for the walk
            /// completion check in Observe.
            /// </summary>
            public BotOutcome060 Start(BotAction060 action)
            {
                running = action; startedPosition = owner.hero.Body.position; startedFrame = Time.frameCount;
                return new BotOutcome060(action.Id, BotOutcomeKind060.Accepted, BotFailure060.None, false, false, "native-input-proposed", Array.Empty<string>());
            }

            /// <summary>
            /// Clears the running action and reports it interrupted with the given reason.
            /// </summary>
            public BotOutcome060 CancelSafe(BotAction060 action, BotFailure060 reason)
            {
                running = null;
                return new BotOutcome060(action.Id, BotOutcomeKind060.Interrupted, reason, false, false, "native-held-input-released", Array.Empty<string>());
            }
        }
    }
}
