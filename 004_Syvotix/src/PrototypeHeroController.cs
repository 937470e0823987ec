/*
 * Controls one player's hero actor. Each Update picks one input source (a network input, a
 * conquest defender, a companion or the local device), filters it through freeze and slow status,
 * and resolves the aim. That input then goes either to mounted equipment or to firing, melee,
 * super and brush concealment. FixedUpdate turns the stored move and jump state into Rigidbody2D
 * velocity through a hand-written motor with impulse carry-over, coyote and buffered jumps, wall
 * slides and ledge climbs. PredictNavigationDisplacement replays the same horizontal motor without
 * touching the body. Per-hero values (super charges, primary and melee cadences, upgrade armor)
 * live in 26-slot arrays indexed by (int)Hero, so switching heroes keeps each hero's state.
 * Initialize must run first, because Update and FixedUpdate return early while session is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Art;
using Syvotix.Audio;
using Syvotix.Online;
using Syvotix.World;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
namespace Syvotix
{
/// <summary>
/// A sealed hero actor: IsHero is overridden to true, and WorldDamageMultiplier is exposed for
/// world damage dealt on this hero's behalf.
/// </summary>
public sealed class PrototypeHeroController : PrototypeActor, IWorldDamageSource
    {
        public int PlayerIndex { get; private set; }
        public PrototypeHero Hero { get; private set; }
        /// <summary>
        /// Starts at 3. Every write clamps it to 0..3 or decrements it only after a positive check,
        /// and it is copied back into chargesByHero whenever it changes so ChangeHero and
        /// CaptureChargeState see the live count.
        /// </summary>
        public int SuperCharges { get; private set; } = 3;
        /// <summary>
        /// Only ever set to 1 or -1, from the sign of move. TryObserveArenaPresentation060 rejects
        /// any other value.
        /// </summary>
        public int Facing { get; private set; } = 1;
        public override bool IsHero => true;
        /// <summary>
        /// A mounted hero is never hidden. Otherwise the hero is hidden while the hiddenUntil timer
        /// runs (four seconds after the Snake super) or while concealed in intact plant cover.
        /// </summary>
        public bool Hidden => MountedEquipment == null && (Time.time < hiddenUntil || VegetationConcealed);
        public bool VegetationConcealed => concealedInPlants && plantCover != null && !plantCover.Destroyed;
        public bool InteractPressed { get; private set; }
        public bool Grounded { get; private set; }
        public bool WallSliding { get; private set; }
        public bool LedgeHolding { get; private set; }
        public float NavigationRunSpeed => runSpeed;
        public float NavigationJumpSpeed => jumpSpeed;
        /// <summary>
        /// Mirrors the jump velocity FixedUpdate will use: 18 while PrototypeHero.Mario's powered
        /// window is open, otherwise jumpSpeed (16.25 by default).
        /// </summary>
        public float NavigationLiftJumpSpeed => Time.time < poweredUntil && Hero == PrototypeHero.Mario ? 18f : jumpSpeed;
        public float NavigationJumpSustainSeconds => jumpSustainSeconds;
        public Vector2 NavigationBodySize => BodySize();
        /// <summary>
        /// True while a body is gravity-held, while the powered window is open, or while the alpha
        /// ability component reports Active.
        /// </summary>
        public bool SuperActive => gravityHeld != null || Time.time < poweredUntil || (alpha != null && alpha.Active);
        public Vector2? ActiveSuperPosition => alpha == null ? null : alpha.ActiveSuperPosition;
        /// <summary>
        /// Without a sprite presenter the muzzle is a plain FreeAim offset of 0.6 from the body.
        /// With one, the art resolves it from aim and facing.
        /// </summary>
        public Vector2 NativeMuzzle => art == null ? FreeAim.Muzzle(Body.position, AimDirection, 0.6f)
            : art.ResolveMuzzlePosition(Body.position, AimDirection, Facing);
        public float PrimaryChargeRatio => alpha == null ? 0f : alpha.PrimaryChargeRatio;
        /// <summary>
        /// Without alpha this is the remaining powered time, clamped at zero so an expired window
        /// reads 0 rather than a negative number.
        /// </summary>
        public float SuperRemainingSeconds => alpha == null ? Mathf.Max(0f, poweredUntil - Time.time) : alpha.RemainingSeconds;
        /// <summary>
        /// All four clauses must hold. A held gravity object satisfies both charge clauses by
        /// itself, so PrototypeHero.Gordon can still throw with zero charges. Hero values 6 and
        /// above additionally need alpha to allow continuing or starting a super.
        /// </summary>
        public bool CanUseSuper => Alive && MountedEquipment == null
            && (!SuperActive || gravityHeld != null || (alpha != null && alpha.CanContinueSuper))
            && (SuperCharges > 0 || gravityHeld != null || (alpha != null && alpha.CanContinueSuper))
            && ((int)Hero < 6 || (alpha != null && (alpha.CanContinueSuper || alpha.CanStartSuper)));
        public float SuperActivationRange => alpha == null ? HeroCatalog.Get(Hero).NativeRange : alpha.ActivationRange;
        public void PlayNativeAction(string name)
        {
            art?.PlayNamed(name, true);
        }

        /// <summary>
        /// Mathf.Max means a shorter grant never cuts an existing invulnerability window short. For
        /// example, 0.5 seconds granted with 2 seconds left keeps the 2 seconds.
        /// </summary>
        public void GrantAbilityInvulnerability(float seconds)
        {
            invulnerableUntil = Mathf.Max(invulnerableUntil, Time.time + seconds);
        }
        /// <summary>
        /// One slot per hero value (26), each starting at the full three charges.
        /// </summary>
        static int[] CreateCharges()
        {
            int[] result = new int[26];
            for (int index = 0; index < result.Length; index++) result[index] = 3;
            return result;
        }
        /// <summary>
        /// Builds one cadence per hero from HeroCatalog.Prototype. For the melee table, heroes
        /// whose native weapon is not melee get the generic WeaponCadence.ForMelee; all others use
        /// catalog capacity and recovery.
        /// </summary>
        static WeaponCadence[] CreateCadence(bool melee)
        {
            WeaponCadence[] result = new WeaponCadence[26];
            for (int index = 0; index < result.Length; index++)
            {
                HeroInfo info = HeroCatalog.Prototype[index];
                // The resource kind picks the exhausted phase: Fatigue maps to Recovering, Heat to
                // Venting, and anything else to Reloading.
                result[index] = melee && !info.NativeMelee ? WeaponCadence.ForMelee() : new WeaponCadence(
                    info.Capacity,
                    info.Recovery,
                    info.ResourceKind == HeroResourceKind.Fatigue ? WeaponCadencePhase.Recovering
                        : info.ResourceKind == HeroResourceKind.Heat ? WeaponCadencePhase.Venting
                        : WeaponCadencePhase.Reloading);
            }
            return result;
        }
        /// <summary>
        /// Stores each hero's super charges while another hero is active. The live count for the
        /// current hero is SuperCharges.
        /// </summary>
        readonly int[] chargesByHero = CreateCharges();
        readonly List<GameObject> icePlatforms = new();
        [SerializeField] float runSpeed = 6.875f;
        [SerializeField] float jumpSpeed = 16.25f;
        [SerializeField] float jumpSustainSeconds = 0.123f;
        [SerializeField] float coyoteSeconds = 0.1f;
        [SerializeField] float jumpBufferSeconds = 0.2f;
        [SerializeField] float wallSlideSpeed = 2.5f;
        /// <summary>
        /// Fixed 24-entry buffers reused by GetContacts, casts and overlaps. SweepClear,
        /// PositionClear and TryGrabLedge treat a completely full buffer as blocked, because unseen
        /// hits could lie beyond it.
        /// </summary>
        readonly ContactPoint2D[] contacts = new ContactPoint2D[24];
        readonly RaycastHit2D[] movementHits = new RaycastHit2D[24];
        readonly Collider2D[] movementOverlaps = new Collider2D[24];
        readonly WeaponCadence[] primaryCadence = CreateCadence(false);
        readonly WeaponCadence[] meleeCadence = CreateCadence(true);
        /// <summary>
        /// Holds per-source slow effects keyed by the source's instance id. Its Factor scales move
        /// and its LostTime shifts cooldowns.
        /// </summary>
        readonly RuntimeActorActionClock combatActionClock = new RuntimeActorActionClock();
        /// <summary>
        /// Next time each target may take another star contact hit, 0.35 seconds after the previous
        /// one. UseSuper clears it when a new star starts.
        /// </summary>
        readonly Dictionary<PrototypeActor, float> starHits = new();
        readonly ContactPoint2D[] navigationPredictionContacts = new ContactPoint2D[24];
        /// <summary>
        /// Remaining armor charges per hero slot. The granted flags next to them mark slots whose
        /// session budget has already been drawn, so SelectUpgradeArmor never refills a slot twice.
        /// CaptureUpgradeArmor writes -1 for slots that were never granted.
        /// </summary>
        readonly int[] upgradeArmorByHero = new int[26];
        readonly bool[] upgradeArmorGranted = new bool[26];
        public Vector2 AimDirection { get; private set; } = Vector2.right;
        PrototypeGameSession session;
        BlockWorld world;
        /// <summary>
        /// Set only by CaptureCastleHeldBodyForRebase and consumed, then reset, by
        /// RebindCastleHeldBodyAfterRebase.
        /// </summary>
        CastleHeldEntityKind castleHeldEntity;
        int castleHeldEntityId;
        /// <summary>
        /// Absolute Time.time deadlines for the next primary and dedicated melee attacks.
        /// StepCombatActionClock pushes both forward by any time lost to freeze or slow.
        /// </summary>
        float fireAt;
        float meleeAt;
        /// <summary>
        /// Coyote time keeps a jump allowed for coyoteSeconds after leaving ground. The buffer
        /// keeps a jump press alive for jumpBufferSeconds until a jump becomes possible.
        /// </summary>
        float coyoteUntil;
        float bufferedJumpUntil;
        float poweredUntil;
        float hiddenUntil;
        float move;
        bool firing;
        bool superRequested;
        bool jumpHeld;
        /// <summary>
        /// Set by any jump and cleared on landing or ledge grab. Only an ascending jump can be
        /// sustained by holding the button.
        /// </summary>
        bool jumpAscending;
        bool previousJumpHeld;
        float sustainUntil;
        /// <summary>
        /// Until this time a wall slide holds vertical speed at zero instead of sliding down at
        /// wallSlideSpeed.
        /// </summary>
        float wallDragUntil;
        /// <summary>
        /// motorX is the player-driven horizontal speed. impulseX carries velocity changes made by
        /// other code or physics. lastVelocityX is the horizontal velocity written last step, used
        /// to detect such changes.
        /// </summary>
        float motorX;
        float impulseX;
        float lastVelocityX;
        bool wasWallSliding;
        /// <summary>
        /// For 0.08 seconds after a jump, floor contacts do not count as ground, so the first steps
        /// off the floor cannot re-ground the hero and reset coyote or ascent.
        /// </summary>
        float jumpGroundLockUntil;
        /// <summary>
        /// ledgeStartedAt caps a climb at 0.30 seconds. ledgeRetryAt blocks a new grab for 0.25
        /// seconds after any release.
        /// </summary>
        float ledgeStartedAt;
        float ledgeRetryAt;
        int wallSide;
        int ledgeSide;
        Collider2D ledgeCollider;
        Vector2 ledgePoint;
        BoxCollider2D movementCollider;
        ContactFilter2D movementFilter;
        SpriteRenderer gun;
        HeroSpritePresenter art;
        AlphaHeroAbilities alpha;
        ExplosiveBarrel decoy;
        Rigidbody2D gravityHeld;
        /// <summary>
        /// The held body's original gravityScale, restored on release and passed to
        /// GravityHeldBody.
        /// </summary>
        float heldGravity;
        GravityHeldBody holdGuard;
        /// <summary>
        /// previousFiring and primaryWasPaused let PrototypeHero.Snake fire only on a fresh press,
        /// or once the weapon returns to Ready while the trigger is still held.
        /// </summary>
        bool previousFiring;
        bool primaryWasPaused;
        float emptySoundAt;

        /// <summary>
        /// Yields a presentation snapshot only when the session and world are exactly the expected
        /// ones and the hero is alive and active with an in-range hero value. The catalog id must
        /// be non-blank, Facing must be ±1, aim must be finite and charges non-negative. If mounted
        /// equipment exists but refuses its own observation, the whole observation fails with value
        /// left null.
        /// </summary>
        internal bool TryObserveArenaPresentation060(PrototypeGameSession expected, BlockWorld expectedWorld,
            out ArenaNativePresentation060 value)
        {
            value = null;
            if (expected == null || session != expected || world != expectedWorld || Body == null || !Alive
                || !gameObject.activeInHierarchy || Hero < 0 || (int)Hero >= 26)
                return false;
            string heroId = HeroCatalog.Get(Hero).Id;
            if (string.IsNullOrWhiteSpace(heroId) || Facing is not (1 or -1) || !float.IsFinite(AimDirection.x)
                || !float.IsFinite(AimDirection.y) || SuperCharges < 0) return false;
            ArenaMountedObservation060 mounted = null;
            if (MountedEquipment != null && !MountedEquipment.TryObserveArenaMounted060(expected, expectedWorld, this, out mounted))
                return false;
            value = new ArenaNativePresentation060(heroId, AimDirection, Facing, SuperCharges, Alive, mounted);
            return true;
        }

        /// <summary>
        /// Records the kind and id of a held debris piece or barrel so the same object can be found
        /// again after the world is rebuilt. The kind is reset to None first, so holding nothing or
        /// an inactive object leaves nothing to rebind. Debris is checked before barrels.
        /// </summary>
        public void CaptureCastleHeldBodyForRebase()
        {
            castleHeldEntity = CastleHeldEntityKind.None;
            if (gravityHeld == null || !gravityHeld.gameObject.activeInHierarchy) return;
            WorldDebris debris = gravityHeld.GetComponent<WorldDebris>();
            if (debris != null)
            {
                castleHeldEntity = CastleHeldEntityKind.Debris;
                castleHeldEntityId = debris.Capture().id;
                return;
            }
            ExplosiveBarrel barrel = gravityHeld.GetComponent<ExplosiveBarrel>();
            if (barrel != null)
            {
                castleHeldEntity = CastleHeldEntityKind.Barrel;
                castleHeldEntityId = barrel.Capture().id;
            }
        }

        public void RebindCastleHeldBodyAfterRebase()
        {
            // The stored kind is cleared before the search, so a second call without a new capture
            // does nothing.
            CastleHeldEntityKind kind = castleHeldEntity;
            castleHeldEntity = CastleHeldEntityKind.None;
            if (kind == CastleHeldEntityKind.None) return;
            Rigidbody2D body = null;
            if (world != null)
            {
                // Searches every WorldDebris or ExplosiveBarrel under the world for one whose
                // captured id matches, stopping at the first match.
                if (kind == CastleHeldEntityKind.Debris)
                    foreach (WorldDebris debris in world.GetComponentsInChildren<WorldDebris>())
                        if (debris.Capture().id == castleHeldEntityId)
                        {
                            body = debris.GetComponent<Rigidbody2D>();
                            break;
                        }
                if (kind == CastleHeldEntityKind.Barrel)
                    foreach (ExplosiveBarrel barrel in world.GetComponentsInChildren<ExplosiveBarrel>())
                        if (barrel.Capture().id == castleHeldEntityId)
                        {
                            body = barrel.GetComponent<Rigidbody2D>();
                            break;
                        }
            }
            // The old guard is always torn down. If no match is found, gravityHeld becomes null
            // and the hero holds nothing.
            if (holdGuard != null) { holdGuard.enabled = false; Destroy(holdGuard); holdGuard = null; }
            gravityHeld = body;
            if (body == null) return;
            // A re-found body gets zero gravity and a new guard initialized with the gravity scale
            // saved at the original grab.
            body.gravityScale = 0f;
            holdGuard = body.gameObject.AddComponent<GravityHeldBody>();
            holdGuard.Initialize(body, heldGravity);
        }

        /// <summary>
        /// Frozen means no actions and a time scale of 0. Otherwise the clock's current Factor
        /// applies.
        /// </summary>
        public bool ActionFrozen => Time.time < combatFrozenUntil;
        public float ActionTimeScale => ActionFrozen ? 0f : combatActionClock.Factor;
        float combatFrozenUntil, combatLostTime;
        /// <summary>
        /// combatLostTime accumulates seconds lost to freeze or slow, so CadenceTime runs behind
        /// real time. Example: two seconds frozen leave CadenceTime two seconds behind, and no
        /// reload progress happens during the freeze.
        /// </summary>
        float CadenceTime => Time.time - combatLostTime;

        /// <summary>
        /// Ignores dead heroes and non-finite or non-positive durations, and caps one freeze at 30
        /// seconds. Mathf.Max only ever extends an existing freeze. Pending input is dropped so
        /// nothing held resumes when the freeze ends.
        /// </summary>
        public void Freeze(float seconds)
        {
            if (!Alive || !float.IsFinite(seconds) || seconds <= 0f)
                return;
            combatFrozenUntil = Mathf.Max(combatFrozenUntil, Time.time + Mathf.Min(seconds, 30f));
            CancelPendingPlayerInput();
        }
        /// <summary>
        /// Applies a freeze only from an enemy source, and only while the hero is not spawn
        /// protected, not personally protected and not invulnerable.
        /// </summary>
        public void FreezeFromAbility(PrototypeActor source, float seconds)
        {
            if (CombatTeams.IsEnemy(source, this) && !CombatTeams.SpawnProtected(this)
                && !PersonalCombatProtected && Time.time >= invulnerableUntil) Freeze(seconds);
        }
        /// <summary>
        /// Uses the same protection gate as FreezeFromAbility. The effect is keyed by the source's
        /// instance id, so each source holds its own slow entry.
        /// </summary>
        public void SetActionTimeScale(PrototypeActor source, float factor, float seconds)
        {
            if (source && CombatTeams.IsEnemy(source, this) && !CombatTeams.SpawnProtected(this)
                && !PersonalCombatProtected && Time.time >= invulnerableUntil)
                combatActionClock.Set(source.GetInstanceID(), factor, seconds, Time.time);
        }
        /// <summary>
        /// Runs first in Update. While frozen the whole frame counts as lost; otherwise the clock's
        /// LostTime does. Adding the loss to fireAt and meleeAt pauses those cooldowns. Example: a
        /// frozen frame of 0.016 seconds moves both deadlines 0.016 seconds later.
        /// </summary>
        void StepCombatActionClock()
        {
            float rawSeconds = Time.deltaTime;
            combatActionClock.Step(Time.time, rawSeconds, ActionFrozen);
            float lostSeconds = ActionFrozen ? rawSeconds : combatActionClock.LostTime;
            combatLostTime += lostSeconds;
            fireAt += lostSeconds;
            meleeAt += lostSeconds;
        }
        HeroInput FilterCombatStatus(HeroInput input)
        {
            // A frozen hero keeps only its aim vector. Every button and the move axis come back as
            // defaults.
            if (ActionFrozen) return new HeroInput { AimDirection = input.AimDirection };
            input.Move *= ActionTimeScale;
            return input;
        }
        /// <summary>
        /// Heroes with a native melee weapon use their melee table entry as their primary cadence.
        /// </summary>
        WeaponCadence PrimaryCadence => HeroCatalog.Get(Hero).NativeMelee ? meleeCadence[(int)Hero] : primaryCadence[(int)Hero];
        public WeaponCadenceSnapshot WeaponStatus => PrimaryCadence.Read(CadenceTime);
        public WeaponCadenceSnapshot MeleeStatus => meleeCadence[(int)Hero].Read(CadenceTime);
        /// <summary>
        /// When the cadence refuses, the empty sound plays at most once every 0.25 seconds and the
        /// attack is cancelled. A successful use that reports a completed reload plays the reload
        /// sound.
        /// </summary>
        bool ConsumeCadence(WeaponCadence cadence)
        {
            if (!cadence.TryUse(CadenceTime, out bool reloaded))
            {
                if (Time.time >= emptySoundAt)
                {
                    session.PlaySfx("empty");
                    emptySoundAt = Time.time + .25f;
                }
                return false;
            }
            if (reloaded) session.PlaySfx("reload");
            return true;
        }
        /// <summary>
        /// Replaces the sprite presenter. The old one is deactivated before Destroy so it stops
        /// showing immediately. If attaching fails, the error is logged and art stays null, and
        /// every later art call is skipped by its null check.
        /// </summary>
        void AttachArt()
        {
            if (art != null)
            {
                art.gameObject.SetActive(false);
                Destroy(art.gameObject);
            }
            string heroId = HeroCatalog.Get(Hero).Id;
            art = HeroSpritePresenter.TryAttach(transform, heroId, out string error);
            if (art == null)
            {
                Debug.LogError(error, this);
                return;
            }
            if (Hero == PrototypeHero.Sonic)
                art.gameObject.AddComponent<AlphaNativeWeaponGate>();
            // Every child SpriteRenderer outside the new presenter's hierarchy is hidden, and
            // procedural motion is turned off, so only the attached art shows.
            foreach (SpriteRenderer imported in GetComponentsInChildren<SpriteRenderer>())
                if (imported.GetComponentInParent<HeroSpritePresenter>() == null)
                    imported.enabled = false;
            PrototypeActorMotion proceduralMotion = GetComponent<PrototypeActorMotion>();
            if (proceduralMotion != null)
                proceduralMotion.enabled = false;
        }

        /// <summary>
        /// The session may replace the requested hero through AcceptedOwnerHero056 before anything
        /// is stored. The movement filter hits all layers but ignores triggers. The hero starts
        /// with one second of invulnerability. SelectUpgradeArmor runs last because it reads
        /// session, PlayerIndex and Hero.
        /// </summary>
        public void Initialize(PrototypeGameSession game, int index, PrototypeHero hero)
        {
            hero = game.AcceptedOwnerHero056(index, hero);
            session = game;
            world = game.World;
            PlayerIndex = index;
            Hero = hero;
            CreateBody(HeroCatalog.Prototype[(int)hero].Color, .625f, 1.1875f);
            movementCollider = GetComponent<BoxCollider2D>();
            movementFilter = default;
            movementFilter.SetLayerMask(~0);
            movementFilter.useTriggers = false;
            gun = PrototypeVisuals.Box(transform, "Prototype weapon", new Vector2(.7f, .18f),
                new Color(.23f, .25f, .29f), new Vector2(.52f, .03f), 7);
            invulnerableUntil = Time.time + 1f;
            AttachArt();
            alpha = gameObject.AddComponent<AlphaHeroAbilities>();
            alpha.Initialize(this, world, session);
            SelectUpgradeArmor();
        }

        /// <summary>
        /// Order matters here. The session is told before equipment changes, a live decoy is
        /// detonated, a held object is dropped and alpha is reset. The current count is saved into
        /// the old hero's slot before Hero changes, and the new hero's count is then read from its
        /// own slot. Ability cues are removed, invulnerability is cleared and the art is rebuilt
        /// before equipment is restored.
        /// </summary>
        public void ChangeHero(PrototypeHero hero)
        {
            if (session != null) hero = session.AcceptedOwnerHero056(PlayerIndex, hero);
            if (Hero == hero)
            {
                return;
            }
            session.BeforeHeroEquipmentChange(this);
            ArmDecoy();
            ReleaseGravityObject(false);
            alpha?.ResetAbility();
            chargesByHero[(int)Hero] = SuperCharges;
            Hero = hero;
            SelectUpgradeArmor();
            previousFiring = primaryWasPaused = false;
            SuperCharges = chargesByHero[(int)hero];
            poweredUntil = hiddenUntil = 0;
            foreach (HeroAbilityCue cue in GetComponentsInChildren<HeroAbilityCue>())
                Destroy(cue.gameObject);
            torso.color = HeroCatalog.Prototype[(int)Hero].Color;
            invulnerableUntil = 0f;
            AttachArt();
            session.RestoreHeroEquipment(this);
        }
        /// <summary>
        /// Clamps to 0..3 and writes the value into the current hero's slot as well.
        /// </summary>
        public void RestoreSuperCharges(int value)
        {
            SuperCharges = Mathf.Clamp(value, 0, 3);
            chargesByHero[(int)Hero] = SuperCharges;
        }
        public void CancelHeldGravityObject()
        {
            ReleaseGravityObject(false);
        }
        /// <summary>
        /// Drops every held button, the jump timers, horizontal motor and impulse, and wall state,
        /// and releases any ledge, which also starts the 0.25-second regrab delay. primaryWasPaused
        /// is recomputed so a weapon still reloading counts as paused.
        /// </summary>
        public void CancelPendingPlayerInput()
        {
            firing = superRequested = jumpHeld = jumpAscending = previousJumpHeld = previousFiring = false;
            move = motorX = impulseX = lastVelocityX = 0f;
            bufferedJumpUntil = coyoteUntil = sustainUntil = 0f;
            wallSide = ledgeSide = 0;
            wasWallSliding = WallSliding = false;
            ReleaseLedge(Time.time);
            primaryWasPaused = WeaponStatus.Phase != WeaponCadencePhase.Ready;
            alpha?.CancelPendingPlayerInput();
        }

        /// <summary>
        /// The current hero's live count is written back first. A clone is returned so the caller
        /// cannot change this hero's table.
        /// </summary>
        public int[] CaptureChargeState()
        {
            chargesByHero[(int)Hero] = SuperCharges;
            return (int[])chargesByHero.Clone();
        }

        /// <summary>
        /// Accepts either 6 or 26 entries; any other length or null is ignored. A 6-entry state
        /// only overwrites the first six slots. Every value is clamped to 0..3, and SuperCharges is
        /// then re-read for the current hero.
        /// </summary>
        public void RestoreChargeState(int[] state)
        {
            if (state == null || (state.Length != 6 && state.Length != chargesByHero.Length))
                return;
            for (int index = 0; index < state.Length; index++)
                chargesByHero[index] = Mathf.Clamp(state[index], 0, 3);
            SuperCharges = chargesByHero[(int)Hero];
        }

        /// <summary>
        /// Per-frame input and combat. It runs only while alive and while the session is playing,
        /// and always steps the action clock before reading input.
        /// </summary>
        void Update()
        {
            if (!Alive || session == null || !session.Playing) return;
            StepCombatActionClock();
            // Falling below y = -5 cancels any pause shield, clears invulnerability and deals 1000
            // damage. TakeDamage treats 1000 or more as bypassing all protection.
            if (Body.position.y < -5f) { GetComponent<RuntimePersonalPauseShield>()?.Cancel(); invulnerableUntil = 0f; TakeDamage(1000f); return; }
            // While this player's menu is open, input is cleared every frame and mounted equipment
            // is fed neutral input so it stops.
            if (session.IsPersonalMenuOpen(PlayerIndex))
            {
                CancelPendingPlayerInput();
                if (MountedEquipment) MountedEquipment.SetInput(this, 0f, false, false, AimDirection);
                return;
            }
            RuntimeHeroCompanion companion = GetComponent<RuntimeHeroCompanion>();
            RuntimeConquestDefender defender = GetComponent<RuntimeConquestDefender>();
            ArenaHeroInput060 networkInput = GetComponent<ArenaHeroInput060>();
            // Priority: a network input component, then a conquest defender, then the local device
            // unless PlayerIndex is a companion slot. A companion slot samples an enabled
            // RuntimeHeroCompanion or gets default input.
            HeroInput input = !networkInput ? !defender ? !session.IsCompanion(PlayerIndex) ? MvpInput.Read(PlayerIndex)
                : companion != null && companion.enabled ? companion.Sample() : default : defender.Sample() : networkInput.Sample();
            input = FilterCombatStatus(input);
            // An explicit aim vector longer than 0.1 wins. Otherwise FiveWayAim derives a
            // direction from the up input, move and facing.
            AimDirection = input.AimDirection.sqrMagnitude > .01f ? input.AimDirection : FiveWayAim.Resolve(input.AimUp, input.Move, Facing);
            Camera networkView = GetComponent<ArenaHeroInput060>()?.LocalCamera;
            Camera pointerView = networkView ? networkView : session.CameraForPlayer(PlayerIndex);
            // Mouse aim overrides both. The pointer is clamped by a pixel camera when present and
            // converted to world space before normalizing from the body.
            if (input.MouseAim && pointerView)
            {
                MvpPixelCamera view = pointerView.GetComponent<MvpPixelCamera>();
                Vector2 pointer = view ? view.ClampPointer(input.PointerPosition) : input.PointerPosition;
                AimDirection = FreeAim.Normalize(PointerWorld(pointerView, pointer) - Body.position, Facing);
            }
            art?.SetAim(AimDirection);
            // Construction filtering sees the final aim but runs before interact, drop and combat
            // read the input.
            input = session.FilterConstructionInput(this, input);
            InteractPressed = input.InteractPressed;
            // A successful mount exit or shared-equipment interaction consumes the press, so it is
            // not also reported through InteractPressed.
            if (input.InteractPressed)
            {
                if (MountedEquipment != null ? TryExitMounted() : RuntimeSharedEquipment.TryInteract(this))
                {
                    InteractPressed = false;
                    input.InteractPressed = false;
                }
            }
            if (input.DropPressed) RuntimeWeaponPickup.TryDrop(this);
            // While mounted, no held object or alpha mobility survives. Non-wearable equipment
            // receives the full input, fire included, and the hero does nothing else.
            if (MountedEquipment != null)
            {
                ReleaseGravityObject(false);
                alpha?.CancelMobility();
                art?.SetSecondaryWeapon(false);
                if (!MountedEquipment.Profile.Wearable)
                {
                    MountedEquipment.SetInput(this, input.Move, input.FireHeld, input.JumpHeld, AimDirection);
                    session.CompleteHeroOnlineDispatch060(PlayerIndex);
                    return;
                }
                // Wearable equipment gets move and jump but not fire. The hero's own weapon
                // handles firing below, using the same Snake semi-auto rule as the unmounted path.
                MountedEquipment.SetInput(this, input.Move, false, input.JumpHeld, AimDirection);
                move = input.Move;
                firing = input.FireHeld;
                if (move != 0f) Facing = move > 0f ? 1 : -1;
                gun.transform.localPosition = new Vector2(.52f * Facing, .03f);
                bool mountedRecovered = primaryWasPaused && WeaponStatus.Phase == WeaponCadencePhase.Ready;
                if (alpha == null || alpha.SamplePrimary(firing, previousFiring))
                    if ((firing || alpha != null && alpha.ReleaseShotPending) && Time.time >= fireAt)
                        if (Hero != PrototypeHero.Snake || !previousFiring || mountedRecovered)
                            Fire();
                previousFiring = firing;
                primaryWasPaused = WeaponStatus.Phase != WeaponCadencePhase.Ready;
                if (input.SecondaryFireHeld && RuntimeWeaponPickup.Fire(this, AimDirection))
                {
                    RevealFromPlants();
                    art?.PlayAction(HeroSpriteState.Fire);
                }
                // While wearing equipment the super button fires the equipment's auxiliary weapon
                // instead of UseSuper.
                if (input.SuperPressed) MountedEquipment.RequestAuxiliaryFire(this);
                if (input.MeleePressed && Time.time >= meleeAt) DedicatedMelee();
                if (art != null)
                {
                    art.SetWeaponCadence(WeaponStatus);
                    art.SetMotion(MountedEquipment.Body.linearVelocity, false, Facing, false, false);
                    art.SetAppearance(false, false);
                }
                session.CompleteHeroOnlineDispatch060(PlayerIndex);
                return;
            }
            if (input.SecondaryFireHeld && RuntimeWeaponPickup.Fire(this, AimDirection))
            {
                RevealFromPlants();
                art?.PlayAction(HeroSpriteState.Fire);
            }
            // Reset before reassigning so no value from a mounted frame leaks in.
            move = 0; firing = false; InteractPressed = false;
            move = input.Move; jumpHeld = input.JumpHeld; firing = input.FireHeld;
            // A press, or a held button that was not held last frame, arms a 0.2-second jump
            // buffer that FixedUpdate consumes.
            if (input.JumpPressed || (jumpHeld && !previousJumpHeld)) bufferedJumpUntil = Time.time + jumpBufferSeconds;
            previousJumpHeld = jumpHeld;
            superRequested = input.SuperPressed;
            InteractPressed = input.InteractPressed;
            UpdatePlantConcealment();
            // Once the hidden timer has run out, any leftover decoy is detonated.
            if (Time.time >= hiddenUntil) ArmDecoy();
            if (move != 0) Facing = move > 0f ? 1 : -1;
            gun.transform.localPosition = new Vector2(.52f * Facing, .03f);
            if (input.MeleePressed && Time.time >= meleeAt) DedicatedMelee();
            bool recovered = primaryWasPaused && WeaponStatus.Phase == WeaponCadencePhase.Ready;
            // alpha may swallow the sample, for example while charging. A pending release shot
            // also fires. Snake fires only on a new press or when the weapon has just become Ready
            // again while held. Example: holding through a reload makes primaryWasPaused true, and
            // the first Ready frame fires.
            if (alpha == null || alpha.SamplePrimary(firing, previousFiring))
                if ((firing || alpha != null && alpha.ReleaseShotPending) && Time.time >= fireAt)
                    if (Hero != PrototypeHero.Snake || !previousFiring || recovered) Fire();
            previousFiring = firing;
            primaryWasPaused = WeaponStatus.Phase != WeaponCadencePhase.Ready;
            // The super request is consumed once per frame whether or not UseSuper succeeds.
            if (superRequested) { superRequested = false; UseSuper(); }
            // Hidden heroes tint brown. While powered, the Lerp factor 0.5 + 0.5·sin(20t) swings
            // between 0 and 1 about 3.2 times a second, flashing between the hero colour and
            // white.
            if (Hidden) torso.color = new Color(.56f, .4f, .23f);
            else if (Time.time < poweredUntil)
                torso.color = Color.Lerp(HeroCatalog.Prototype[(int)Hero].Color, Color.white,
                    .5f + .5f * Mathf.Sin(Time.time * 20f));
            else torso.color = HeroCatalog.Prototype[(int)Hero].Color;
            if (art != null)
            {
                art.SetWeaponCadence(WeaponStatus);
                art.SetSecondaryWeapon(gravityHeld != null);
                art.SetMotion(Body.linearVelocity, Grounded, Facing, WallSliding, LedgeHolding);
                art.SetAppearance(Time.time < hiddenUntil, Time.time < poweredUntil);
            }
            // Second out-of-bounds check, using the transform position after this frame's actions.
            if (transform.position.y < -5f) { invulnerableUntil = 0f; TakeDamage(1000f); }
            // Reached at the end of every full input path, as in both mounted branches above.
            session.CompleteHeroOnlineDispatch060(PlayerIndex);
        }

        /// <summary>
        /// Uses the pixel camera's own mapping when one is attached, otherwise the standard camera
        /// projection.
        /// </summary>
        public static Vector2 PointerWorld(Camera camera, Vector2 screenPoint)
        {
            MvpPixelCamera pixelCamera = camera.GetComponent<MvpPixelCamera>();
            return pixelCamera != null ? pixelCamera.ScreenToWorld(screenPoint) : (Vector2)camera.ScreenToWorldPoint(screenPoint);
        }

        /// <summary>
        /// Reports the interaction as handled even when the equipment declines the exit.
        /// </summary>
        bool TryExitMounted()
        {
            MountedEquipment.TryExit(this);
            return true;
        }
        /// <summary>
        /// Brush concealment state. plantQuietSince is -1 when the hero is not currently still in
        /// cover.
        /// </summary>
        RuntimeBush plantCover;
        float plantRevealUntil;
        float plantQuietSince = -1f;
        bool concealedInPlants;
        /// <summary>
        /// Concealment needs cover, body speed below 0.6 (squared 0.36), |move| under 0.15 and an
        /// expired reveal cooldown, and then 0.35 seconds of staying still. The notice appears only
        /// on the transition into hiding. Any other case resets the timer and concealment, and
        /// rustles the cover if the body moves faster than about 0.32.
        /// </summary>
        void UpdatePlantConcealment()
        {
            plantCover = RuntimeEnvironmentProps.FindCover(this);
            if (plantCover != null && Body.linearVelocity.sqrMagnitude < .36f && Mathf.Abs(move) < .15f && Time.time >= plantRevealUntil)
            {
                if (plantQuietSince < 0f) plantQuietSince = Time.time;
                if (!concealedInPlants && Time.time - plantQuietSince >= .35f)
                {
                    concealedInPlants = true;
                    session.Notify(session.Text("В УКРЫТИИ — атака выдаст позицию", "HIDDEN IN BRUSH — attacking reveals you"));
                }
                return;
            }
            if (plantCover != null && Body.linearVelocity.sqrMagnitude > .1f) plantCover.Rustle();
            plantQuietSince = -1f;
            concealedInPlants = false;
        }
        /// <summary>
        /// Any attack reveals the hero and blocks re-concealment for one second, after which the
        /// 0.35-second still period starts over.
        /// </summary>
        void RevealFromPlants()
        {
            plantRevealUntil = Time.time + 1f;
            plantQuietSince = -1f;
            concealedInPlants = false;
            if (plantCover != null) plantCover.Rustle();
        }

        /// <summary>
        /// Physics-rate movement. It is skipped while mounted, dead or not playing. Steps run in
        /// order: freeze, gravity hold, star contact, contact scan, alpha motor, motor lock, ledge,
        /// horizontal motor, jumps, wall slide, ledge grab, fall clamp.
        /// </summary>
        void FixedUpdate()
        {
            if (Body == null || session == null || !session.Playing || !Alive || MountedEquipment != null) return;
            float now = Time.time, deltaTime = Time.fixedDeltaTime;
            Vector2 velocity = Body.linearVelocity;
            // When frozen, the motor is zeroed and only the carried impulse moves the hero
            // sideways. Vertical velocity stays with physics, and Grounded keeps its last value
            // because the contact scan is skipped.
            if (ActionFrozen)
            {
                motorX = 0f; velocity.x = impulseX;
                Body.linearVelocity = velocity; lastVelocityX = velocity.x;
                return;
            }

            StepGravityHold();
            ApplyStarContact();
            // Ground needs a floor-like normal (y > 0.65), vertical speed of at most 1 and an
            // expired jump lock. A wall needs a mostly horizontal normal touching above feet +
            // 0.14. A normal pointing left means the wall is on the right, so side is 1. When both
            // sides touch, the side being pushed toward wins.
            Grounded = false; wallSide = 0; WallSliding = false;
            int contactCount = Body.GetContacts(contacts);
            for (int index = 0; index < contactCount; index++)
            {
                ContactPoint2D contact = contacts[index];
                Collider2D other = contact.collider != null && contact.collider.attachedRigidbody == Body ? contact.otherCollider : contact.collider;
                if (!EnvironmentCollider(other)) continue;
                if (contact.normal.y > .65f && velocity.y <= 1f && now >= jumpGroundLockUntil) Grounded = true;
                if (Mathf.Abs(contact.normal.x) > .7f && Mathf.Abs(contact.normal.y) < .45f
                    && contact.point.y > Body.position.y - BodySize().y * .5f + .14f)
                {
                    int side = contact.normal.x < 0f ? 1 : -1;
                    if (wallSide == 0 || move * side > 0f) wallSide = side;
                }
            }
            if (Grounded)
            {
                coyoteUntil = now + coyoteSeconds;
                jumpAscending = false;
            }

            // A true return means alpha drove the body this step and the standard motor is skipped
            // entirely.
            if (alpha != null && alpha.StepMotor(move, jumpHeld, Grounded)) return;

            // During a motor lock, current horizontal velocity becomes the impulse, so it decays
            // naturally once control returns. The ledge and jump sustain are dropped.
            if (now < MotorLockedUntil)
            {
                if (LedgeHolding) ReleaseLedge(now);
                motorX = 0; impulseX = velocity.x; lastVelocityX = velocity.x;
                sustainUntil = 0; return;
            }

            if (LedgeHolding && StepLedge(now, ref velocity))
            {
                lastVelocityX = velocity.x;
                Body.linearVelocity = velocity;
                return;
            }

            // Any horizontal change made elsewhere since the last write is added to the impulse,
            // except against a wall. The impulse then decays by 1 - 4·dt per step, for example
            // ×0.92 at dt = 0.02.
            if (wallSide == 0) impulseX += velocity.x - lastVelocityX;
            impulseX *= Mathf.Max(0f, 1f - 4f * deltaTime);
            // Pressing a direction snaps speed to at least 1.5625, adds 2·runSpeed·dt, adds
            // 2.6·runSpeed·dt more below 3.125, and caps at runSpeed·|move|. Example with runSpeed
            // 6.875, dt 0.02 from rest: 1.5625 + 0.275 + 0.3575 = 2.195. Releasing brakes by
            // 8·runSpeed·dt, or 1.1 per step.
            if (Mathf.Abs(move) > .05f)
            {
                float direction = Mathf.Sign(move);
                motorX = direction * Mathf.Max(1.5625f, motorX * direction);
                motorX += direction * runSpeed * 2f * deltaTime;
                if (motorX * direction < 3.125f) motorX += direction * runSpeed * 2.6f * deltaTime;
                motorX = Mathf.Clamp(motorX, -runSpeed * Mathf.Abs(move), runSpeed * Mathf.Abs(move));
            }
            else motorX = Mathf.MoveTowards(motorX, 0, runSpeed * 8f * deltaTime);
            // Neither motor nor impulse may push into the wall being touched.
            if (wallSide != 0 && motorX * wallSide > 0) motorX = 0f;
            if (wallSide != 0 && impulseX * wallSide > 0) impulseX = 0f;
            velocity.x = motorX + impulseX;

            // A buffered press jumps from ground or within coyote time. Otherwise, against a wall
            // in the air, it wall-jumps straight up with horizontal speed zeroed and no sustain.
            // Both clear the buffer and arm the 0.08-second ground lock.
            if (bufferedJumpUntil > now && (Grounded || coyoteUntil > now))
            {
                velocity.y = now < poweredUntil && Hero == PrototypeHero.Mario ? 18f : jumpSpeed;
                bufferedJumpUntil = coyoteUntil = 0f;
                jumpGroundLockUntil = now + .08f;
                Grounded = false; jumpAscending = true;
                sustainUntil = now + jumpSustainSeconds;
            }
            else if (bufferedJumpUntil > now && wallSide != 0 && !Grounded)
            {
                velocity.y = jumpSpeed;
                velocity.x = motorX = 0;
                sustainUntil = 0f;
                jumpGroundLockUntil = now + .08f;
                bufferedJumpUntil = coyoteUntil = 0;
                jumpAscending = true;
            }
            // Releasing jump ends sustain. Holding keeps vertical speed pinned at jump speed for
            // up to jumpSustainSeconds (0.123) while still rising, which makes jump height
            // variable.
            if (!jumpHeld) sustainUntil = 0;
            if (jumpAscending && jumpHeld && now < sustainUntil && velocity.y > 0f)
                velocity.y = now < poweredUntil && Hero == PrototypeHero.Mario ? 18f : jumpSpeed;
            // Pushing into a wall while falling starts a slide. The first 0.2 seconds of a slide,
            // or while jump is held, pin the hero at zero fall speed. After that the fall is
            // limited to wallSlideSpeed. Gravity for this step is subtracted in advance: with
            // gravity.y -9.81, scale 1 and dt 0.02 the floor is -2.5 + 0.196, giving about -2.5
            // after integration.
            if (!Grounded && velocity.y <= .01f && wallSide != 0 && move * wallSide > .1f)
            {
                if (!wasWallSliding || jumpHeld) wallDragUntil = now + .2f;
                float floor = now < wallDragUntil ? 0 : -wallSlideSpeed;
                velocity.y = Mathf.Max(velocity.y, floor - Physics2D.gravity.y * Body.gravityScale * deltaTime);
                WallSliding = true;
            }
            // A grab is only tried while airborne, pushing into a wall, at or below 2 upward speed
            // and after the regrab delay.
            if (!Grounded && wallSide != 0 && move * wallSide > .1f && velocity.y <= 2f && now >= ledgeRetryAt)
                TryGrabLedge(now, ref velocity);
            // Fall speed is capped at 25, with the same gravity pre-compensation as the wall
            // slide.
            velocity.y = Mathf.Max(velocity.y, -25f - Physics2D.gravity.y * Body.gravityScale * deltaTime);
            wasWallSliding = WallSliding;
            lastVelocityX = velocity.x;
            Body.linearVelocity = velocity;
        }

        /// <summary>
        /// Ground and wall checks count only enabled, active, non-trigger colliders that are
        /// neither the hero's own body nor part of any actor.
        /// </summary>
        bool EnvironmentCollider(Collider2D collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy && !collider.isTrigger
                && collider.attachedRigidbody != Body
                && collider.GetComponentInParent<PrototypeActor>() == null;
        }

        /// <summary>
        /// Unlike EnvironmentCollider, other actors count as obstacles here, so ledge moves never
        /// push the hero into another body.
        /// </summary>
        bool MovementObstacle(Collider2D collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy && !collider.isTrigger
                && collider.attachedRigidbody != Body;
        }

        /// <summary>
        /// The movement collider size scaled by the absolute lossy scale, so a mirrored transform
        /// still gives a positive size.
        /// </summary>
        Vector2 BodySize()
        {
            Vector3 scale = transform.lossyScale;
            return new Vector2(movementCollider.size.x * Mathf.Abs(scale.x), movementCollider.size.y * Mathf.Abs(scale.y));
        }

        /// <summary>
        /// Casts the body box, shrunk by 0.04 so touching surfaces do not count, along the move. A
        /// near-zero move is clear.
        /// </summary>
        bool SweepClear(Vector2 from, Vector2 to)
        {
            Vector2 delta = to - from;
            if (delta.sqrMagnitude < .00001f) return true;
            int count = Physics2D.BoxCast(from, BodySize() - Vector2.one * .04f, 0f, delta.normalized,
                movementFilter, movementHits, delta.magnitude);
            if (count == movementHits.Length) return false;
            for (int index = 0; index < count; index++)
                if (MovementObstacle(movementHits[index].collider)) return false;
            return true;
        }

        /// <summary>
        /// Same shrunk box as SweepClear, tested as an overlap at the destination.
        /// </summary>
        bool PositionClear(Vector2 center)
        {
            int count = Physics2D.OverlapBox(center, BodySize() - Vector2.one * .04f, 0f,
                movementFilter, movementOverlaps);
            if (count == movementOverlaps.Length) return false;
            for (int index = 0; index < count; index++)
                if (MovementObstacle(movementOverlaps[index])) return false;
            return true;
        }

        /// <summary>
        /// Casts down 1.15 from a point 0.18 beyond the wall side and 0.65 above the head. It takes
        /// the nearest flat (normal y ≥ 0.8), static environment top whose 0.08 square just above
        /// is free. The body centre is placed 0.42·height below that top. With height 1.1875 that
        /// is 0.49875 below.
        /// </summary>
        void TryGrabLedge(float now, ref Vector2 velocity)
        {
            Vector2 size = BodySize();
            int count = Physics2D.Raycast(Body.position + new Vector2(wallSide * (size.x * .5f + .18f),
                size.y * .5f + .65f), Vector2.down, movementFilter, movementHits, 1.15f);
            Collider2D floor = null; Vector2 point = default; float nearest = float.MaxValue;
            for (int index = 0; index < count; index++)
            {
                RaycastHit2D hit = movementHits[index];
                if (!EnvironmentCollider(hit.collider) || hit.normal.y < .8f ||
                    (hit.rigidbody != null && hit.rigidbody.bodyType != RigidbodyType2D.Static) || hit.distance >= nearest)
                    continue;
                int blockers = Physics2D.OverlapBox(hit.point + Vector2.up * .075f, new Vector2(.08f, .08f), 0f, movementFilter, movementOverlaps);
                bool airborne = blockers == movementOverlaps.Length;
                for (int overlap = 0; overlap < blockers; overlap++) airborne |= EnvironmentCollider(movementOverlaps[overlap]);
                if (airborne) continue;
                floor = hit.collider; point = hit.point; nearest = hit.distance;
            }
            if (floor == null) return;
            Vector2 center = new Vector2(Body.position.x, point.y - size.y * .42f);
            // The grab is refused if it would move the body more than 0.45 vertically, or if the
            // destination or the path to it is blocked.
            if (Mathf.Abs(center.y - Body.position.y) > .45f || !PositionClear(center) || !SweepClear(Body.position, center)) return;
            ledgeCollider = floor; ledgePoint = point; ledgeSide = wallSide; ledgeStartedAt = now;
            LedgeHolding = true; Body.position = center; velocity = Vector2.zero;
            bufferedJumpUntil = coyoteUntil = 0; jumpAscending = false;
        }

        /// <summary>
        /// Holds only while the ledge collider is still valid, the player keeps pushing toward the
        /// ledge side, and less than 0.30 seconds have passed. The ledge top must still be found
        /// under a short probe.
        /// </summary>
        bool StepLedge(float now, ref Vector2 velocity)
        {
            if (!EnvironmentCollider(ledgeCollider) || move * ledgeSide < .1f || now - ledgeStartedAt > .30f)
            {
                ReleaseLedge(now); return false;
            }
            int count = Physics2D.Raycast(ledgePoint + Vector2.up * .08f, Vector2.down, movementFilter, movementHits, .16f);
            bool exposed = false;
            for (int index = 0; index < count; index++)
                exposed |= ReferenceEquals(movementHits[index].collider, ledgeCollider) && movementHits[index].normal.y > .8f;
            if (!exposed) { ReleaseLedge(now); return false; }
            Vector2 size = BodySize();
            // The climb target is half a body above the ledge plus 0.055. From the grab position
            // that is about 0.92·height + 0.055, or 1.1475 for height 1.1875. At 9.375·0.02 =
            // 0.1875 per step that takes about 7 steps, well within 0.30 seconds.
            Vector2 top = new Vector2(Body.position.x, ledgePoint.y + size.y * .5f + .055f);
            if (Body.position.y < top.y)
            {
                Vector2 target = Body.position + Vector2.up * Mathf.Min(9.375f * Time.fixedDeltaTime, top.y - Body.position.y);
                if (!PositionClear(target) || !SweepClear(Body.position, target)) { ReleaseLedge(now); return false; }
                // The velocity moves exactly the step distance in one physics step and includes
                // gravity pre-compensation, so the solver lands the body on the target.
                velocity = new Vector2(0f, (target.y - Body.position.y) / Time.fixedDeltaTime
                    - Physics2D.gravity.y * Body.gravityScale * Time.fixedDeltaTime);
            }
            else
            {
                // At the top the hero steps forward at run speed. The jump buffer is cleared so
                // the climb press cannot turn into a jump.
                velocity = new Vector2(move * runSpeed, 0f);
                motorX = velocity.x;
                bufferedJumpUntil = 0f;
                ReleaseLedge(now);
            }
            return true;
        }

        /// <summary>
        /// Every release blocks a new grab for 0.25 seconds.
        /// </summary>
        void ReleaseLedge(float now)
        {
            LedgeHolding = false; ledgeCollider = null; ledgeRetryAt = now + .25f;
        }

        /// <summary>
        /// Revealing happens even when the cadence then refuses the shot. A successful shot clears
        /// hidden time and detonates any decoy. Hero values 6 and above fire through alpha with the
        /// catalog's native cadence. The others use the fixed per-hero cases below, with a
        /// 0.2-second default delay.
        /// </summary>
        void Fire()
        {
            RevealFromPlants();
            if (ActionFrozen || !ConsumeCadence(PrimaryCadence)) return;
            CombatTeams.RegisterAttack(this);
            hiddenUntil = 0;
            ArmDecoy();
            Vector2 muzzle = FreeAim.Muzzle(transform.position, AimDirection, .48f);
            fireAt = Time.time + .2f;
            if ((int)Hero >= 6)
            {
                fireAt = Time.time + HeroCatalog.Get(Hero).NativeCadence;
                alpha.Fire();
                session.WeaponFired(muzzle, AimDirection, .25f);
                session.EmitOnlineHeroSound(this);
                session.HeroAction(this, false);
                return;
            }
            switch (Hero)
            {
                case PrototypeHero.Broomguy:
                    fireAt = Time.time + .45f;
                    // Five pellets at spread steps -2..2 times 1.7, plus recoil against the aim.
                    for (int spread = -2; spread <= 2; spread++) PrototypeProjectile.Launch(world, this, muzzle,
                        AimDirection * 25f + FreeAim.Spread(AimDirection, spread * 1.7f), new Color(1f, .85f, .35f), 24f, .25f);
                    Body.AddForce(-AimDirection * 1.3f, ForceMode2D.Impulse);
                    break;
                case PrototypeHero.Gordon:
                    session.PlaySfx("melee"); Melee(1.7f, 45f); break;
                case PrototypeHero.Steve:
                    session.PlaySfx("melee"); Melee(1.6f, 65f); break;
                case PrototypeHero.Mario:
                    PrototypeProjectile.Launch(world, this, muzzle, AimDirection * 12f, new Color(1f, .35f, .08f), 40f, 2f, true); fireAt = Time.time + .3f;
                    break;
                case PrototypeHero.SubZero:
                    PrototypeProjectile.Launch(world, this, muzzle, AimDirection * 20f, Color.cyan, 6f, 1.1f, false, true); break;
                default:
                    PrototypeProjectile.Launch(world, this, muzzle, AimDirection * 30f, new Color(1f, .95f, .65f), 40f, .7f); break;
            }
            // Feedback strength per hero: 0.7 for the pellet blast, 0.22 for Snake, 0.15 for
            // SubZero, otherwise 0.25.
            session.WeaponFired(muzzle, AimDirection, Hero == PrototypeHero.Broomguy ? .7f : Hero == PrototypeHero.Snake ? .22f : Hero == PrototypeHero.SubZero ? .15f : .25f);
            if (art != null)
                art.PlayAction((Hero == PrototypeHero.Gordon || Hero == PrototypeHero.Steve)
                    ? HeroSpriteState.Melee : HeroSpriteState.Fire);
            session.EmitOnlineHeroSound(this);
            session.HeroAction(this, false);
        }
        /// <summary>
        /// A melee swing with its own cadence and 0.35-second cooldown. It also reflects
        /// projectiles for Gordon, and damages terrain, physical objects and nearby props.
        /// </summary>
        void DedicatedMelee()
        {
            RevealFromPlants();
            if (ActionFrozen || !ConsumeCadence(meleeCadence[(int)Hero])) return;
            CombatTeams.RegisterAttack(this);
            session.PlaySfx("melee");
            if (art != null) art.PlayAction(HeroSpriteState.Melee);
            ReflectNearby(1.25f);
            meleeAt = Time.time + .35f; hiddenUntil = 0; ArmDecoy();
            Vector2 origin = Body != null ? Body.position : (Vector2)transform.position;
            // Iterates over a copied array, so changes to PrototypeActor.All during hits do not
            // disturb the loop.
            foreach (PrototypeActor actor in PrototypeActor.All.ToArray())
            {
                if (actor == null) continue;
                if (!CombatTeams.CanDamage(this, actor)) continue;
                Vector2 delta = (Vector2)actor.transform.position - origin;
                // The hit box reaches 0 to 1.25 ahead along Facing, within 0.85 vertically. It
                // skips targets behind world blocks and targets whose hit regions consume the
                // melee themselves.
                if (delta.x * Facing < 0 || delta.x * Facing > 1.25f || Mathf.Abs(delta.y) > .85f
                    || BlockedByWorld(actor.transform.position)
                    || AlphaHitRegions.ConsumeMelee(actor, this, 35f, new Vector2(Facing * 7f, 5f))) continue;
                actor.TakeHit(35f, new Vector2(Facing * 7, 5), this);
            }
            Vector2 mark = origin + Vector2.right * Facing * .85f;
            session.DamageHeroTerrain(this, mark, 35f);
            DamagePhysicalMelee(1.25f, 35f);
            RuntimeEnvironmentProps.DamageNearby(origin, 1.5f, 18f, Facing);
            PrototypeCombatVisuals.PixelBurst(mark, Color.white, 6, 5);
            session.EmitOnlineAudio(OnlineAudioKind.Melee, this, 0);
            session.HeroAction(this, false);
        }
        /// <summary>
        /// Aimed melee. A purely horizontal aim uses the radial prop and physical damage paths. Any
        /// other aim restricts bushes and physical objects to a 65-degree half-angle cone, and a
        /// bush blocked by BlockWorld geometry takes no damage.
        /// </summary>
        void Melee(float reach, float damage)
        {
            Vector2 normalizedAim = FreeAim.Normalize(AimDirection, Facing);
            Vector2 origin = transform.position;
            bool soleReach = Mathf.Abs(normalizedAim.y) < .0001f;
            Vector2 lateral = soleReach ? Vector2.up : new Vector2(-normalizedAim.y, normalizedAim.x);
            if (soleReach)
                RuntimeEnvironmentProps.DamageNearby(origin, reach, damage, Facing);
            else
                foreach (RuntimeBush bush in RuntimeEnvironmentProps.Bushes.ToArray())
                    if (bush && !bush.Destroyed)
                    {
                        Vector2 delta = (Vector2)bush.CoverBounds.center - origin;
                        if (delta.magnitude <= reach && Vector2.Angle(normalizedAim, delta) <= 65f)
                        {
                            bool blocked = false;
                            foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
                                if (hit.collider && !hit.collider.isTrigger && hit.collider.GetComponentInParent<BlockWorld>() != null)
                                {
                                    blocked = true; break;
                                }
                            if (!blocked) bush.ApplyWorldDamage(damage, Vector2.zero);
                        }
                    }
            if (soleReach)
                DamagePhysicalMelee(reach, damage);
            else
                DamagePhysicalMelee(reach, damage, normalizedAim, 65f);
            ReflectNearby(reach);
            // Actors are hit if no more than slightly behind the origin (dot ≥ -0.2), closer than
            // reach to a point 0.65 along the aim, and not blocked by the world.
            Vector2 point = origin + normalizedAim * .65f, knock = normalizedAim * 7f + Vector2.up * 5f;
            foreach (PrototypeActor actor in PrototypeActor.All.ToArray())
            {
                if (actor == null || !CombatTeams.CanDamage(this, actor) || Vector2.Dot((Vector2)actor.transform.position - origin, normalizedAim) < -.2f
                    || Vector2.Distance(actor.transform.position, point) >= reach || BlockedByWorld(actor.transform.position)
                    || AlphaHitRegions.ConsumeMelee(actor, this, damage, knock)) continue;
                actor.TakeHit(damage, knock, this);
            }
            // Terrain is damaged at three points 1.2 along the aim, spread 0.45 apart across it.
            for (int mark = -1; mark <= 1; mark++) session.DamageHeroTerrain(this, point + normalizedAim * .55f + lateral * (mark * .45f), damage);
            PrototypeCombatVisuals.PixelBurst(point + normalizedAim * .5f, Color.white, 6, 5);
        }

        /// <summary>
        /// Frozen heroes cannot start a super. Any attempt reveals the hero. Alpha heroes spend a
        /// charge only when alpha reports its last super consumed one.
        /// </summary>
        void UseSuper()
        {
            if (ActionFrozen) return;
            RevealFromPlants();
            if ((int)Hero >= 6)
            {
                if (!CanUseSuper || !alpha.UseSuper()) { return; }
                if (alpha.LastSuperConsumedCharge)
                {
                    SuperCharges--;
                    chargesByHero[(int)Hero] = SuperCharges;
                }
                session.EmitOnlineHeroSound(this, true);
                session.HeroAction(this, true);
                return;
            }
            // If Gordon is already holding something, the super throws it at no charge cost.
            // Otherwise it needs a charge and a successful grab, then falls through to spend that
            // charge.
            if (Hero == PrototypeHero.Gordon)
            {
                if (gravityHeld != null)
                {
                    CombatTeams.RegisterAttack(this);
                    ReleaseGravityObject(true);
                    if (art != null) art.PlayAction(HeroSpriteState.Super);
                    session.EmitOnlineHeroSound(this, true);
                    session.HeroAction(this, true);
                    return;
                }
                if (SuperCharges <= 0 || !TryGrabGravityObject()) return;
            }
            if (SuperCharges <= 0) return;
            CombatTeams.RegisterAttack(this);
            // A previous decoy is detonated before the new one is made.
            if (Hero == PrototypeHero.Snake) ArmDecoy();
            SuperCharges--;
            chargesByHero[(int)Hero] = SuperCharges;
            switch (Hero)
            {
                case PrototypeHero.Broomguy:
                    HeroSuperRocket.Launch(world, this, FreeAim.Muzzle(transform.position, AimDirection, .6f), AimDirection);
                    Body.AddForce(new Vector2(-Facing * 2f, .7f), ForceMode2D.Impulse);
                    session.WeaponFired(transform.position, AimDirection, 1.1f);
                    session.Notify(session.Text("РАКЕТА — мощный взрыв впереди", "ROCKET — heavy forward blast"));
                    break;
                case PrototypeHero.Mario:
                    // Five seconds of power with invulnerability over the same window. Earlier
                    // contact-hit timers are cleared.
                    poweredUntil = Time.time + 5f;
                    starHits.Clear();
                    invulnerableUntil = poweredUntil;
                    HeroAbilityCue.Show(transform, "star", new Vector2(0f, .8f), 5f, 1f, orbit: true);
                    session.Notify(session.Text("ЗВЕЗДА — 5 секунд неуязвимости и контактного удара", "STAR — 5 seconds of invulnerability and contact strikes"));
                    break;
                case PrototypeHero.Snake:
                    // Four seconds of hiding plus a barrel decoy 2.2 ahead. It is immediately
                    // damaged by 10000 and given a 1.4-second large fuse display, matching the
                    // on-screen warning.
                    hiddenUntil = Time.time + 4f;
                    GameObject box = new("C4 box decoy");
                    box.transform.SetParent(world.transform);
                    box.transform.position = transform.position + Vector3.right * Facing * 2.2f;
                    decoy = box.AddComponent<ExplosiveBarrel>();
                    decoy.Initialize(world, 15, 3.2f, 180, 12, 1.4f, 3.8f);
                    decoy.SetDamageSource(this);
                    box.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.1f);
                    decoy.ApplyWorldDamage(10000, Vector2.zero);
                    HeroFuseDisplay.Attach(decoy, 1.4f, largeCharge: true);
                    session.Notify(session.Text("C4 — 1,4 секунды, отойдите от коробки!", "C4 — 1.4 seconds, move away from the box!"));
                    break;
                case PrototypeHero.SubZero:
                    // Freezes damageable, non-spawn-protected actors in front, within 7 units and
                    // with clear line of sight. Other heroes go through FreezeFromAbility, which
                    // re-checks their own protections.
                    foreach (PrototypeActor target in PrototypeActor.All.ToArray())
                    {
                        if (target && CombatTeams.CanDamage(this, target) && !CombatTeams.SpawnProtected(target)
                            && (target.transform.position.x - transform.position.x) * Facing >= 0
                            && Vector2.Distance(transform.position, target.transform.position) < 7f
                            && !BlockedByWorld(target.transform.position))
                        {
                            if (target is PrototypeEnemy enemy) enemy.Freeze(4f);
                            else if (target is PrototypeHeroController hero) hero.FreezeFromAbility(this, 4f);
                        }
                    }
                    IceFracture();
                    // Bridge cells sit on the row under the feet (floor of y - 0.9) for six cells
                    // ahead. Only empty in-world cells get one. Example at x = 10.3 facing right:
                    // cells 11 to 16. Each bridge is destroyed after six seconds and tracked for
                    // OnDisable cleanup.
                    int bridgeY = Mathf.FloorToInt(transform.position.y - .9f);
                    for (int step = 1; step <= 6; step++)
                    {
                        int x = Mathf.FloorToInt(transform.position.x) + step * Facing;
                        if (!world.Contains(x, bridgeY) || world.IsSolid(x, bridgeY)) continue;
                        GameObject bridge = new("Temporary ice bridge");
                        bridge.transform.SetParent(world.transform);
                        bridge.transform.position = new Vector3(x + .5f, bridgeY + .5f);
                        bridge.AddComponent<BoxCollider2D>().size = new Vector2(1f, .25f);
                        SpriteRenderer bridgeRenderer = bridge.AddComponent<SpriteRenderer>();
                        bridgeRenderer.sprite = NativeSuperPixels.Get("icebridge");
                        bridgeRenderer.sortingOrder = 4;
                        icePlatforms.RemoveAll(platform => platform == null);
                        icePlatforms.Add(bridge);
                        UnityEngine.Object.Destroy(bridge, 6f);
                    }
                    world.Rebuild();
                    break;
                case PrototypeHero.Steve:
                    // Up to three bricks fill empty cells in a column two cells ahead, starting
                    // from floor(y - 0.75). The TNT is placed 1.5 beyond, clamped at least 0.5
                    // inside the world edges.
                    int frontX = Mathf.FloorToInt(transform.position.x) + Facing * 2;
                    int bottomY = Mathf.FloorToInt(transform.position.y - .75f);
                    for (int height = 0; height < 3; height++)
                        if (world.Contains(frontX, bottomY + height) && !world.IsSolid(frontX, bottomY + height))
                            world.SetCell(frontX, bottomY + height, BlockMaterial.Brick);
                    world.Rebuild();
                    GameObject tnt = new("Crafted TNT") { transform = { position = new Vector3(
                        Mathf.Clamp(frontX + Facing * 1.5f, .5f, world.Width - .5f),
                        Mathf.Clamp(bottomY + 1f, .5f, world.Height - .5f)) } };
                    ExplosiveBarrel barrel = tnt.AddComponent<ExplosiveBarrel>();
                    barrel.Initialize(world, 15, 3, 120, 8, 2f, 3.75f);
                    barrel.SetDamageSource(this);
                    barrel.ApplyWorldDamage(10000, Vector2.zero);
                    tnt.AddComponent<NativeEquipmentMarker>().Initialize(barrel, true);
                    HeroFuseDisplay.Attach(barrel, 2f, false);
                    session.PlayStoryAction("craft_committed");
                    session.Notify(session.Text("TNT — 2 секунды до взрыва", "TNT — 2 seconds to detonation"));
                    break;
                case PrototypeHero.Gordon:
                    // By this point TryGrabGravityObject has set gravityHeld, so the cue attaches
                    // to the held object.
                    HeroAbilityCue.Show(gravityHeld.transform, "gravity", Vector2.zero, .6f, 1.2f, orbit: false);
                    break;
            }
            PrototypeCombatVisuals.PixelBurst(transform.position, HeroCatalog.Prototype[(int)Hero].Color, 22, 7);
            if (art != null) art.PlayAction(HeroSpriteState.Super);
            session.EmitOnlineHeroSound(this, true);
            session.HeroAction(this, true);
        }

        /// <summary>
        /// Damages a still-active decoy with 10000 and forgets it. Called on attacks, hero change,
        /// death and when hiding ends.
        /// </summary>
        void ArmDecoy()
        {
            if (decoy != null && decoy.gameObject.activeInHierarchy) decoy.ApplyWorldDamage(10000, Vector2.zero);
            decoy = null;
        }

        /// <summary>
        /// Overlaps a circle reach + 0.65 wide, so large colliders whose closest point lies within
        /// reach are included, then checks true distance. Actors, bushes and the hero's own mount
        /// are skipped.
        /// </summary>
        internal void DamagePhysicalMelee(float reach, float damage, Vector2? direction = null, float halfAngle = 180f)
        {
            HashSet<int> directed = new();
            Vector2 origin = Body.position;
            bool directional = direction != null;
            Vector2 normal = directional ? FreeAim.Normalize(direction.Value, Facing) : Vector2.right * Facing;
            foreach (Collider2D collider in Physics2D.OverlapCircleAll(origin, reach + .65f))
            {
                if (collider.GetComponentInParent<PrototypeActor>() != null ||
                    collider.GetComponentInParent<RuntimeBush>() != null ||
                    (MountedEquipment && collider.GetComponentInParent<RuntimeSharedEquipment>() == MountedEquipment)) continue;
                Vector2 closest = collider.ClosestPoint(origin);
                Vector2 delta = closest - origin;
                if (delta.magnitude > reach) continue;
                // With a direction the fan is a cone of halfAngle. Without one it is a forward
                // slab allowing 0.2 behind and 1.1 vertically.
                bool inMeleeFan = directional ? Vector2.Angle(normal, delta) <= halfAngle
                    : delta.x * Facing >= -.2f && Mathf.Abs(delta.y) <= 1.1f;
                if (!inMeleeFan) continue;
                bool blocked = false;
                // Anything on the line other than the target, triggers, the hero's body, actors or
                // its own mount blocks the hit.
                foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
                {
                    if (hit.collider == collider || hit.collider.isTrigger || hit.collider.attachedRigidbody == Body ||
                        hit.collider.GetComponentInParent<PrototypeActor>() != null ||
                        (MountedEquipment && hit.collider.GetComponentInParent<RuntimeSharedEquipment>() == MountedEquipment)) continue;
                    blocked = true; break;
                }
                if (blocked) continue;
                // Each damageable behaviour is hit at most once per swing, tracked by instance id.
                // Trigger colliders only pass damage to IWorldTriggerDamageable.
                foreach (MonoBehaviour behaviour in collider.GetComponentsInParent<MonoBehaviour>())
                    if (behaviour is IWorldDamageable damageable &&
                        (!collider.isTrigger || damageable is IWorldTriggerDamageable) &&
                        directed.Add(behaviour.GetInstanceID()))
                        PrototypeCombatDamage.ApplyWorldDamage(damageable, damage, normal * 7f + Vector2.up * 5f, this);
            }
        }
        /// <summary>
        /// Three rays at heights -0.55, 0 and 0.55 travel up to six units ahead. Each damages the
        /// first surface of this world by 55 at a point 0.03 inside it, skipping triggers, actors
        /// and other worlds.
        /// </summary>
        void IceFracture()
        {
            Vector2 origin = transform.position;
            for (int row = -1; row <= 1; row++)
            {
                foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin + Vector2.up * row * .55f, Vector2.right * Facing, 6f))
                {
                    if (hit.collider.isTrigger || hit.collider.GetComponentInParent<PrototypeActor>() != null ||
                        hit.collider.GetComponentInParent<BlockWorld>() != world) continue;
                    world.DamageAt(hit.point + Vector2.right * Facing * .03f, 55f);
                    PrototypeCombatVisuals.PixelBurst(hit.point, Color.cyan, 10, 5);
                    break;
                }
            }
            // Wave cues are placed one unit apart, stopping at the first unit blocked by world
            // geometry.
            for (int distance = 1; distance <= 6; distance++)
            {
                Vector2 point = origin + new Vector2(Facing * distance, .05f);
                if (BlockedByWorld(point)) break;
                HeroAbilityCue.Show(world.transform, "icewave", world.transform.InverseTransformPoint(point),
                    .42f, 1.3f);
            }
        }

        /// <summary>
        /// Active only for Mario while powered. The body box is widened by 0.15. Each damageable
        /// target in it takes 100 at most once every 0.35 seconds.
        /// </summary>
        void ApplyStarContact()
        {
            if (Hero != PrototypeHero.Mario || Time.time >= poweredUntil || movementCollider == null) return;
            Collider2D[] overlaps = Physics2D.OverlapBoxAll(Body.position + movementCollider.offset,
                movementCollider.size + Vector2.one * .15f, 0f);
            foreach (Collider2D collider in overlaps)
            {
                PrototypeActor target = collider.GetComponentInParent<PrototypeActor>();
                if (target != null && CombatTeams.CanDamage(this, target) && !BlockedByWorld(target.transform.position) && (!starHits.TryGetValue(target, out float next) || Time.time >= next))
                {
                    CombatTeams.RegisterAttack(this);
                    starHits[target] = Time.time + .35f;
                    target.TakeHit(100, new Vector2(Facing * 9, 6), this);
                    PrototypeCombatVisuals.PixelBurst(target.transform.position, new Color(1f, .86f, .3f), 12, 7);
                }
            }

        }

        /// <summary>
        /// Picks the nearest dynamic, non-trigger body within 4 units with a clear path. It must be
        /// a damageable non-boss actor, a barrel or debris. On success its gravity scale is saved
        /// and zeroed, and a GravityHeldBody guard is added.
        /// </summary>
        bool TryGrabGravityObject()
        {
            float best = 4f;
            foreach (Collider2D hit in Physics2D.OverlapCircleAll(transform.position, 4f))
            {
                Rigidbody2D body = hit.attachedRigidbody;
                PrototypeActor hitHero = hit.GetComponentInParent<PrototypeActor>();
                if (body == null || body == Body || body.bodyType != RigidbodyType2D.Dynamic || hit.isTrigger
                    || (hitHero != null && (!CombatTeams.CanDamage(this, hitHero) || hitHero is PrototypeBoss))) continue;
                if (hitHero == null && hit.GetComponentInParent<ExplosiveBarrel>() == null && hit.GetComponentInParent<WorldDebris>() == null) continue;
                float distance = Vector2.Distance(transform.position, body.position);
                if (distance >= best || GravityPathBlocked(body.position, body)) continue;
                best = distance; gravityHeld = body;
            }
            if (gravityHeld == null) return false;
            heldGravity = gravityHeld.gravityScale;
            gravityHeld.gravityScale = 0f;
            holdGuard = gravityHeld.gameObject.AddComponent<GravityHeldBody>();
            holdGuard.Initialize(gravityHeld, heldGravity);
            return true;
        }
        /// <summary>
        /// The hold breaks if the hero is no longer Gordon, or the object becomes inactive, moves
        /// farther than 5 away or has its path blocked. The hold point is 1.35 in front and 0.35
        /// up, or 1.4 straight up if the front is blocked.
        /// </summary>
        void StepGravityHold()
        {
            if (gravityHeld == null) return;
            if (Hero != PrototypeHero.Gordon || !gravityHeld.gameObject.activeInHierarchy ||
                Vector2.Distance(Body.position, gravityHeld.position) > 5f || GravityPathBlocked(gravityHeld.position, gravityHeld))
            {
                ReleaseGravityObject(false);
                return;
            }
            Vector2 target = Body.position + new Vector2(Facing * 1.35f, .35f);
            if (GravityPathBlocked(target, gravityHeld)) target = Body.position + Vector2.up * 1.4f;
            // A held actor is re-frozen for 0.1 seconds every step, so it stays frozen only while
            // held.
            if (gravityHeld.TryGetComponent(out PrototypeEnemy enemy)) enemy.Freeze(.1f);
            else if (gravityHeld.TryGetComponent(out PrototypeHeroController hero)) hero.FreezeFromAbility(this, .1f);
            gravityHeld.gravityScale = 0f;
            // A spring-damper pull: 100·error - 15·velocity, capped at 100, times mass so every
            // object accelerates the same. Example: 1 unit off and at rest gives the capped 100.
            Vector2 pull = Vector2.ClampMagnitude((target - gravityHeld.position) * 100f - gravityHeld.linearVelocity * 15f, 100f);
            gravityHeld.AddForce(pull * gravityHeld.mass, ForceMode2D.Force);
        }
        /// <summary>
        /// Guard removed and original gravity restored. A throw sets velocity to 22 along the aim
        /// and adds an impact component.
        /// </summary>
        void ReleaseGravityObject(bool throwing)
        {
            if (gravityHeld == null) return;
            if (holdGuard != null) { holdGuard.enabled = false; Destroy(holdGuard); holdGuard = null; }
            gravityHeld.gravityScale = heldGravity;
            if (throwing)
            {
                gravityHeld.linearVelocity = AimDirection * 22f;
                gravityHeld.gameObject.AddComponent<GravityThrownImpact>().Initialize(this, world);
            }
            gravityHeld = null;
        }

        /// <summary>
        /// Only non-trigger colliders belonging to a BlockWorld block. Actors and other colliders
        /// on the line are ignored.
        /// </summary>
        bool BlockedByWorld(Vector2 target)
        {
            Vector2 origin = transform.position;
            Vector2 delta = target - origin;
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, delta.normalized, delta.magnitude))
            {
                if (hit.collider.isTrigger || hit.collider.GetComponentInParent<PrototypeActor>() != null ||
                    hit.collider.GetComponentInParent<BlockWorld>() == null) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gordon only. Reflects hostile projectiles within reach + 0.5 that are in front and not
        /// behind world blocks.
        /// </summary>
        void ReflectNearby(float reach)
        {
            if (Hero != PrototypeHero.Gordon) return;
            foreach (PrototypeProjectile projectile in FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))
                if (projectile.IsHostileTo(this) &&
                    Vector2.Distance(projectile.transform.position, transform.position) < reach + .5f &&
                    (projectile.transform.position.x - transform.position.x) * Facing >= 0 &&
                    !BlockedByWorld(projectile.transform.position))
                    projectile.Reflect(this, Facing);
        }

        /// <summary>
        /// Like BlockedByWorld, but cast from the body and ignoring the hero's own body and the
        /// given held body.
        /// </summary>
        bool GravityPathBlocked(Vector2 target, Rigidbody2D ignored)
        {
            Vector2 delta = target - Body.position;
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(Body.position, delta.normalized, delta.magnitude))
            {
                if (hit.collider.isTrigger || hit.rigidbody == Body || hit.rigidbody == ignored ||
                    hit.collider.GetComponentInParent<PrototypeActor>() != null ||
                    hit.collider.GetComponentInParent<BlockWorld>() == null) continue;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Drops any held object and removes every temporary ice bridge this hero made.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            ReleaseGravityObject(false);
            foreach (GameObject platform in icePlatforms) if (platform != null) Destroy(platform);
            icePlatforms.Clear();
        }

        /// <summary>
        /// Guarded against running twice. Alive is cleared before the decoy is detonated and the
        /// session is told. Death audio uses the session found in the parent hierarchy.
        /// </summary>
        protected override void Die()
        {
            if (!Alive) return;
            RuntimeWeaponPickup.DropOnDeath(this);
            GetComponentInParent<PrototypeGameSession>()?.EmitOnlineAudio(OnlineAudioKind.Death, this, 0);
            Alive = false;
            ArmDecoy();
            session.HeroDied(this);
            if (art != null) art.PlayAction(HeroSpriteState.Death);
            PrototypeCombatVisuals.Corpse(this);
            Destroy(gameObject);
        }
        /// <summary>
        /// Reports the active primary's remaining count from the same table choice as
        /// PrimaryCadence. It fails if the hero value is out of range or the cadence is missing.
        /// </summary>
        internal bool TryObservePrimaryRemaining060(out int remaining)
        {
            remaining = 0;
            int heroIndex = (int)Hero;
            if (heroIndex < 0 || heroIndex >= primaryCadence.Length || heroIndex >= meleeCadence.Length)
                return false;
            WeaponCadence cadence = HeroCatalog.Get(Hero).NativeMelee ? meleeCadence[heroIndex] : primaryCadence[heroIndex];
            if (cadence == null) return false;
            remaining = cadence.ObservedRemaining;
            return true;
        }
        /// <summary>
        /// Cadences are captured against CadenceTime. Cooldowns are stored as remaining seconds,
        /// clamped at zero.
        /// </summary>
        public HeroMissionNativeState CaptureMissionNative()
        {
            return new HeroMissionNativeState
            {
                Primary = primaryCadence.Select(c => c.Capture(CadenceTime)).ToArray(),
                Melee = meleeCadence.Select(c => c.Capture(CadenceTime)).ToArray(),
                FireRemaining = Mathf.Max(0f, fireAt - Time.time),
                MeleeRemaining = Mathf.Max(0f, meleeAt - Time.time)
            };
        }
        /// <summary>
        /// Invalid state throws instead of partly restoring. Deadlines are rebuilt relative to now,
        /// spawn invulnerability ends and pending input is dropped.
        /// </summary>
        public void RestoreMissionNative(HeroMissionNativeState state)
        {
            if (state == null || !state.Valid())
                throw new ArgumentException("Invalid saved native weapon state.");
            for (int index = 0; index < primaryCadence.Length; index++)
            {
                primaryCadence[index].Restore(state.Primary[index], CadenceTime);
                meleeCadence[index].Restore(state.Melee[index], CadenceTime);
            }
            fireAt = Time.time + state.FireRemaining;
            meleeAt = Time.time + state.MeleeRemaining;
            invulnerableUntil = Time.time;
            CancelPendingPlayerInput();
        }
        public void EndMissionSpawnProtection() { invulnerableUntil = Time.time; }
        /// <summary>
        /// The collider offset is turned into a world-space vector, so scale and rotation are
        /// respected.
        /// </summary>
        public Vector2 NavigationCollisionCenter => Body.position + (Vector2)movementCollider.transform.TransformVector(movementCollider.offset);
        public float PredictNavigationHorizontalDisplacement(float steering, float seconds)
        {
            return PredictNavigationDisplacement(steering, seconds).x;
        }

        /// <summary>
        /// Forecasts motion for a steering value without changing any state. It returns zero when
        /// there is no body, the hero is dead, mounted or not simulated, holds a ledge (unless
        /// alpha overrides), or has X frozen. The horizon is capped at 0.8 seconds, and steering is
        /// scaled by the current action time scale.
        /// </summary>
        public Vector2 PredictNavigationDisplacement(float steering, float seconds)
        {
            if (!Body || !Alive || MountedEquipment != null || !Body.simulated || LedgeHolding && (alpha == null || !alpha.NavigationMotorOverride) || (Body.constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
                return Vector2.zero;
            seconds = Mathf.Clamp(seconds, 0f, .8f);
            steering = Mathf.Clamp(steering, -1f, 1f) * ActionTimeScale;
            if (seconds <= 0f) return Vector2.zero;
            // The step is clamped to 0.005–0.05 seconds. 0.8 / 0.005 = 160, so the 160-iteration
            // guard always covers the horizon.
            float deltaTime = Mathf.Clamp(Time.fixedDeltaTime, .005f, .05f);
            float predictedMotorX = motorX, predictedImpulseX = impulseX, predictedVelocityX = Body.linearVelocity.x;
            float predictedLastVelocityX = lastVelocityX, elapsed = 0f;
            Vector2 displacement = Vector2.zero;
            float predictedVelocityY = Body.linearVelocity.y;
            bool alphaProfileChanged = false;
            Vector2 positionCursor = Body.position;
            int predictedWallSide = 0;
            ContactPoint2D[] predictionContacts = navigationPredictionContacts;
            int predictionContactCount = Body.GetContacts(predictionContacts);
            Vector2 predictedBodySize = BodySize();
            // Wall side comes from current contacts with the same rules as FixedUpdate and stays
            // fixed for the whole forecast.
            for (int index = 0; index < predictionContactCount; index++)
            {
                ContactPoint2D contact = predictionContacts[index];
                Collider2D other = contact.collider && contact.collider.attachedRigidbody == Body
                    ? contact.otherCollider : contact.collider;
                if (!EnvironmentCollider(other) || Mathf.Abs(contact.normal.x) <= .7f || Mathf.Abs(contact.normal.y) >= .45f
                    || contact.point.y <= NavigationCollisionCenter.y - predictedBodySize.y * .5f + .14f)
                    continue;
                int side = contact.normal.x < 0f ? 1 : -1;
                if (predictedWallSide == 0 || steering * side > 0f) predictedWallSide = side;
            }
            for (int guard = 0; elapsed < seconds && guard < 160; guard++)
            {
                float segment = Mathf.Min(deltaTime, seconds - elapsed);
                // alpha may supply both velocity components each step until it reports a gravity
                // change. After that it is not asked again.
                if (!ActionFrozen && !alphaProfileChanged && alpha != null
                    && alpha.TryForecastNavigationMotor(positionCursor, elapsed, deltaTime,
                    out Vector2 profileVelocity, out bool profileGravity))
                {
                    predictedVelocityX = profileVelocity.x;
                    predictedVelocityY = profileVelocity.y;
                    alphaProfileChanged = profileGravity;
                }
                else if (ActionFrozen)
                {
                    predictedMotorX = 0f;
                    predictedVelocityX = predictedImpulseX;
                    predictedLastVelocityX = predictedVelocityX;
                }
                else if (Time.time + elapsed < MotorLockedUntil)
                {
                    predictedMotorX = 0f;
                    predictedImpulseX = predictedVelocityX;
                    predictedLastVelocityX = predictedVelocityX;
                }
                else
                {
                    // Same motor as FixedUpdate. Because the predicted last velocity is set equal
                    // to the result each step, only the first step adds the body's real velocity
                    // difference. Later steps just decay the impulse.
                    if (predictedWallSide == 0) predictedImpulseX += predictedVelocityX - predictedLastVelocityX;
                    predictedImpulseX *= Mathf.Max(0f, 1f - 4f * deltaTime);
                    if (Mathf.Abs(steering) > .05f)
                    {
                        float direction = Mathf.Sign(steering);
                        predictedMotorX = direction * Mathf.Max(1.5625f, predictedMotorX * direction);
                        predictedMotorX += direction * runSpeed * 2f * deltaTime;
                        if (predictedMotorX * direction < 3.125f) predictedMotorX += direction * runSpeed * 2.6f * deltaTime;
                        predictedMotorX = Mathf.Clamp(predictedMotorX, -runSpeed * Mathf.Abs(steering), runSpeed * Mathf.Abs(steering));
                    }
                    else predictedMotorX = Mathf.MoveTowards(predictedMotorX, 0f, runSpeed * 8f * deltaTime);
                    if (predictedWallSide != 0 && predictedMotorX * predictedWallSide > 0f) predictedMotorX = 0f;
                    if (predictedWallSide != 0 && predictedImpulseX * predictedWallSide > 0f) predictedImpulseX = 0f;
                    predictedVelocityX = predictedMotorX + predictedImpulseX;
                    predictedLastVelocityX = predictedVelocityX;
                }
                Vector2 start = NavigationCollisionCenter + displacement;
                displacement.x += predictedVelocityX * segment;
                // Vertical velocity gains gravity, is capped at a fall speed of 25 and is then
                // clipped against solid cells.
                predictedVelocityY = Mathf.Max(-25f, predictedVelocityY + Physics2D.gravity.y * Body.gravityScale * segment);
                Vector2 proposedCenter = NavigationCollisionCenter + displacement + Vector2.up * (predictedVelocityY * segment);
                displacement.y = ConstrainPredictedVertical(start, proposedCenter, predictedBodySize,
                    ref predictedVelocityY) - NavigationCollisionCenter.y;
                positionCursor = Body.position + displacement;
                elapsed += segment;
            }
            return displacement;
        }

        /// <summary>
        /// Grid-based vertical collision for the forecast. It scans world cells under the body's
        /// horizontal span, inset by 0.025, across the rows crossed. A landing or head bump counts
        /// only if the start was on the open side of the surface within 0.04. Any clip zeroes the
        /// velocity.
        /// </summary>
        float ConstrainPredictedVertical(Vector2 from, Vector2 proposed, Vector2 size, ref float velocity)
        {
            if (!world || Mathf.Abs(proposed.y - from.y) < .00001f) return proposed.y;
            float halfHeight = size.y * .5f;
            int left = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(from.x, proposed.x) - size.x * .5f + .025f));
            int right = Mathf.Min(world.Width - 1, Mathf.FloorToInt(Mathf.Max(from.x, proposed.x) + size.x * .5f - .025f));
            float constrained = proposed.y;
            const float surfaceEpsilon = .04f;
            if (proposed.y < from.y)
            {
                int minY = Mathf.Max(0, Mathf.FloorToInt(proposed.y - halfHeight - surfaceEpsilon));
                int maxY = Mathf.Min(world.Height - 1, Mathf.FloorToInt(from.y - halfHeight + surfaceEpsilon));
                for (int x = left; x <= right; x++)
                    for (int y = minY; y <= maxY; y++)
                    {
                        if (!world.IsSolid(x, y)) continue;
                        // Example: centre 5.7 to 5.5 with half height 0.59375 moves the feet from
                        // 5.106 to 4.906. A solid cell at y = 4 has its top at 5, so the centre
                        // clamps to 5 + 0.59375 + 0.01 = 5.60375.
                        float feet = from.y - halfHeight, proposedFeet = proposed.y - halfHeight, surface = y + 1f;
                        if (feet >= surface - surfaceEpsilon && proposedFeet <= surface + surfaceEpsilon)
                            constrained = Mathf.Max(constrained, surface + halfHeight + .01f);
                    }
            }
            else
            {
                int minY = Mathf.Max(0, Mathf.FloorToInt(from.y + halfHeight - surfaceEpsilon));
                int maxY = Mathf.Min(world.Height - 1, Mathf.FloorToInt(proposed.y + halfHeight + surfaceEpsilon));
                for (int x = left; x <= right; x++)
                    for (int y = minY; y <= maxY; y++)
                    {
                        if (!world.IsSolid(x, y)) continue;
                        float head = from.y + halfHeight, proposedHead = proposed.y + halfHeight, surface = y;
                        if (head <= surface + surfaceEpsilon && proposedHead >= surface - surfaceEpsilon)
                            constrained = Mathf.Min(constrained, surface - halfHeight - .01f);
                    }
            }
            if (Mathf.Abs(constrained - proposed.y) > .00001f) velocity = 0f;
            return constrained;
        }

        /// <summary>
        /// Network-driven heroes have no armor. Owner fighters are capped by the session's current
        /// budget. A dedicated online profile authority yields 0. Otherwise the stored slot is
        /// used.
        /// </summary>
        public int UpgradeArmorCharges
        {
            get
            {
                if (GetComponent<ArenaHeroInput060>()) return 0;
                if (session != null && session.HasOwnerFighter056(PlayerIndex))
                    return Mathf.Min(upgradeArmorByHero[(int)Hero], session.UpgradeArmorBudget(PlayerIndex, Hero));
                return session != null && session.DedicatedOnlineProfileAuthority ? 0 : upgradeArmorByHero[(int)Hero];
            }
        }
        /// <summary>
        /// Network-driven heroes and heroes with no session use 1. Otherwise owner fighters take
        /// the owner multiplier and others the progression multiplier for the hero id.
        /// </summary>
        public float CastleDamageMultiplier
        {
            get
            {
                if (GetComponent<ArenaHeroInput060>()) return 1f;
                if (session == null) return 1f;
                return session.HasOwnerFighter056(PlayerIndex)
                    ? session.OwnerDamageMultiplier056(PlayerIndex, Hero)
                    : session.UpgradeProgression.GetDamageMultiplier(HeroCatalog.Get(Hero).Id);
            }
        }
        public ulong OwnerAuthorityEpoch056 { get { return session == null ? 0UL : session.OwnerAuthorityEpoch056(PlayerIndex); } }
        public float WorldDamageMultiplier => CastleDamageMultiplier;
        /// <summary>
        /// Marks the current slot as granted, so SelectUpgradeArmor will not redraw its budget, and
        /// stores the count clamped to 0..3.
        /// </summary>
        internal void ApplyAcceptedOwnerArmor056(int remaining)
        {
            upgradeArmorGranted[(int)Hero] = true;
            upgradeArmorByHero[(int)Hero] = Mathf.Clamp(remaining, 0, 3);
        }
        /// <summary>
        /// Draws a hero's armor budget from the session at most once per slot. Network-driven
        /// heroes are forced to zero.
        /// </summary>
        void SelectUpgradeArmor()
        {
            int heroIndex = (int)Hero;
            if (GetComponent<ArenaHeroInput060>())
            {
                upgradeArmorGranted[heroIndex] = true; upgradeArmorByHero[heroIndex] = 0; return;
            }
            if (upgradeArmorGranted[heroIndex]) return;
            upgradeArmorGranted[heroIndex] = true;
            upgradeArmorByHero[heroIndex] = session == null ? 0 : session.UpgradeArmorBudget(PlayerIndex, Hero);
        }
        /// <summary>
        /// Granted slots keep their count and never-granted slots become -1, so a restore can tell
        /// them apart.
        /// </summary>
        public int[] CaptureUpgradeArmor()
        {
            int[] state = new int[26];
            for (int index = 0; index < state.Length; index++)
                state[index] = upgradeArmorGranted[index] ? upgradeArmorByHero[index] : -1;
            return state;
        }
        /// <summary>
        /// Only a 26-entry state is accepted. For network heroes, everything is wiped and
        /// re-selected as zero. Otherwise each slot's granted flag comes from its sign, its value
        /// is clamped to the session budget (negatives become 0), and granted slots report their
        /// count to the session. The current hero then gets a budget if still ungranted.
        /// </summary>
        public void RestoreUpgradeArmor(int[] state)
        {
            if (state == null || state.Length != 26) return;
            if (GetComponent<ArenaHeroInput060>())
            {
                Array.Clear(upgradeArmorByHero, 0, upgradeArmorByHero.Length);
                Array.Clear(upgradeArmorGranted, 0, upgradeArmorGranted.Length);
                SelectUpgradeArmor();
                return;
            }
            for (int index = 0; index < state.Length; index++)
            {
                upgradeArmorGranted[index] = state[index] >= 0;
                int maximum = session == null ? 0 : session.UpgradeArmorBudget(PlayerIndex, (PrototypeHero)index);
                upgradeArmorByHero[index] = Mathf.Clamp(state[index], 0, maximum);
                if (upgradeArmorGranted[index] && session != null)
                    session.SpendUpgradeArmor(PlayerIndex, (PrototypeHero)index, upgradeArmorByHero[index]);
            }
            SelectUpgradeArmor();
        }
        /// <summary>
        /// Non-finite or non-positive damage is ignored. 1000 or more cancels the pause shield and
        /// invulnerability and always goes through. Smaller hits are stopped by protection or
        /// invulnerability, then by armor.
        /// </summary>
        public override void TakeDamage(float damage)
        {
            if (!Alive || !float.IsFinite(damage) || damage <= 0f)
                return;
            if (damage >= 1000f)
            {
                GetComponent<RuntimePersonalPauseShield>()?.Cancel();
                invulnerableUntil = 0f;
                base.TakeDamage(damage);
                return;
            }
            if (PersonalCombatProtected || CombatTeams.SpawnProtected(this)) return;
            if (Time.time < invulnerableUntil) return;
            // One armor charge absorbs the whole hit and gives 0.55 seconds of invulnerability.
            // Example: 2 charges and a 40 hit leave 1 charge, no health lost, and the next 0.55
            // seconds ignored.
            if (damage < 1000f && UpgradeArmorCharges > 0)
            {
                int remaining = UpgradeArmorCharges - 1;
                upgradeArmorByHero[(int)Hero] = remaining;
                session?.SpendUpgradeArmor(PlayerIndex, Hero, remaining);
                invulnerableUntil = Time.time + .55f;
                PrototypeCombatVisuals.PixelBurst(Body.position, new Color(.35f, .8f, 1f), 10, 5);
                if (GetComponent<PrototypeHitFlash>() == null) gameObject.AddComponent<PrototypeHitFlash>();
                if (session != null)
                {
                    session.PlaySfx("hit");
                    session.Notify(session.Text("БРОНЯ СПАСЛА! Осталось: ", "ARMOR SAVED YOU! Remaining: ") + UpgradeArmorCharges);
                }
                return;
            }
            base.TakeDamage(damage);
        }
        /// <summary>
        /// ledgePoint is stored in world space, so it moves with the origin. The companion and
        /// alpha are told to shift their own state.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta)
        {
            ledgePoint += delta;
            GetComponent<RuntimeHeroCompanion>()?.OnFloatingOriginShift(delta);
            alpha?.OnFloatingOriginShift(delta);
        }

        /// <summary>
        /// Kinds of held body that a rebase can find again by captured id.
        /// </summary>
        enum CastleHeldEntityKind
        {
            None = 0,
            Debris = 1,
            Barrel = 2,
        }
    }
}
