/*
 * Runs one boss per step through Tick, which an outside caller drives with dt and a lock flag.
 * kernel.Step returns signals that start the warning, begin or end an attack, or report defeat.
 * Between attacks the boss walks toward a visible hero or back home. During an attack TickAttack
 * fires volleys or drives charges, and other stages hold it still. The target locked at the
 * warning is shared by BeginAttack, the volley and limb spawning. Capture and RestoreState
 * round-trip the kernel, the nodes, the volley timer and the live limbs and bombs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// Drives a phase boss: the kernel from AlphaBossPatterns decides when to warn, attack and
    /// recover, and this component turns each attack into volleys, slams, charges, limbs, bombs or
    /// adds. Breaking a weak-point node interrupts the attack and opens the boss to full damage
    /// until it recovers.
    /// </summary>
    [DisallowMultipleComponent]
    public sealed class AlphaBossController : MonoBehaviour
    {
        const int NodeCount = 2;
        const float NodeHealthMaximum = 30f;
        /// <summary>
        /// Example: a 10-point hit on a closed boss deals 3.5.
        /// </summary>
        const float ClosedDamageFactor = .35f;
        PrototypeGameSession session;
        AlphaBossKernel kernel;
        readonly AlphaBossWeakPoint[] nodes = new AlphaBossWeakPoint[NodeCount];
        readonly List<AlphaBossLimb> limbs = new List<AlphaBossLimb>();
        readonly List<AlphaBossBomb> bombs = new List<AlphaBossBomb>();
        readonly List<PrototypeEnemy> adds = new List<PrototypeEnemy>();
        /// <summary>
        /// lockedTarget is fixed when the warning starts. home is the spawn position the boss walks
        /// back to, and advancedDirection is the heading of the current charge.
        /// </summary>
        Vector2 lockedTarget, home, advancedDirection;
        /// <summary>
        /// Bit i of persistentNodeMask marks node i as broken for good. cannonMode toggles between
        /// 0 and 1, and spawned numbers limb and bomb ids so they stay unique.
        /// </summary>
        int shotsRemaining, persistentNodeMask, cannonMode, spawned;
        float shotDelay, nextShot;
        bool persistentValveBroken, advancedHit, defeatReported;

        public event Action<AlphaBossController> Defeated;
        public PrototypeEnemy Actor { get; private set; }
        public float Height => Actor && Actor.AlphaDefinition != null ? Actor.AlphaDefinition.Height : 0f;
        public Vector2 AimDirection { get; private set; } = Vector2.left;
        /// <summary>
        /// True while the boss resolves its own slam, so its own limbs and nodes ignore that damage.
        /// </summary>
        public bool ResolvingOwnSlam { get; private set; }
        /// <summary>
        /// Limbs and bombs only move while the boss itself is simulated.
        /// </summary>
        public bool ActiveSimulation => isActiveAndEnabled && Actor && Actor.Alive && session && session.Playing && Time.timeScale > 0f;
        /// <summary>
        /// Waiting has no case of its own and falls to the default: "run" above 0.25 horizontal
        /// speed, otherwise "idle".
        /// </summary>
        public string Pose => kernel == null ? "idle" : kernel.Stage switch
        {
            AlphaBossStage.Warning => "telegraph",
            AlphaBossStage.Active => "attack",
            AlphaBossStage.Recovery => "hit",
            AlphaBossStage.Defeated => "death",
            _ => Actor && Actor.Body && Mathf.Abs(Actor.Body.linearVelocity.x) > .25f ? "run" : "idle"
        };
        /// <summary>
        /// Falls back to 1 so the health fraction passed to the kernel never divides by zero.
        /// </summary>
        float MaximumHealth => Actor.AlphaDefinition != null && Actor.AlphaDefinition.Health > 0f ? Actor.AlphaDefinition.Health : 1f;

        public void Initialize(PrototypeGameSession game, PrototypeEnemy actor)
        {
            session = game; Actor = actor; kernel = AlphaBossPatterns.Create(actor.CatalogId);
            actor.AttachBossController(this); home = actor.Body.position;
            var size = actor.AlphaDefinition.BodySize;
            for (int i = 0; i < NodeCount; i++)
            {
                var node = new GameObject("Boss weak point " + i);
                node.transform.SetParent(transform, false);
                // Nodes sit at 30% of the body width to each side and 30% of its height above
                // center: a body of (2, 3) puts them at (-0.6, 0.9) and (0.6, 0.9).
                node.transform.localPosition = new Vector2((i == 0 ? -.3f : .3f) * size.x, size.y * .3f);
                nodes[i] = node.AddComponent<AlphaBossWeakPoint>(); nodes[i].Initialize(this, NodeHealthMaximum);
            }
        }

        /// <summary>
        /// Closed, the boss takes only a third of a hit; a recovering boss or a broken valve takes
        /// it whole. The boss's own slam never hurts it.
        /// </summary>
        public float FilterDamage(float damage)
        {
            if (ResolvingOwnSlam) return 0f;
            return kernel != null && (kernel.WeakPointOpen || persistentValveBroken) ? damage : damage * ClosedDamageFactor;
        }

        public void Tick(float dt, bool locked)
        {
            if (kernel == null || !Actor || !Actor.Body) return;
            // Destroyed entries are pruned, and dead adds are removed too, so SpawnAdds can refill
            // the empty slots.
            limbs.RemoveAll(l => !l); bombs.RemoveAll(b => !b); adds.RemoveAll(a => !a || !a.Alive);
            var body = Actor.Body.position;
            var hero = session ? session.NearestHero(body) : null;
            // The hero counts as seen only within 18 units and with line of sight.
            bool visible = hero && hero.Alive && Vector2.Distance(hero.Body.position, body) < 18f && Actor.HasLineOfSight(hero.Body.position);
            // Health reaches the kernel as a fraction: 300 of 600 gives 0.5.
            var signal = kernel.Step(dt, Actor.Health / MaximumHealth, visible, locked);
            // Aim follows the hero except during an attack, so an attack keeps the direction set
            // when it began.
            if (visible && kernel.Stage != AlphaBossStage.Active) Aim(hero.Body.position - body);
            switch (signal)
            {
                case AlphaBossSignal.WarningStarted:
                    // Without a hero, the target is 4 units along the current aim.
                    lockedTarget = hero ? hero.Body.position : body + AimDirection * 4f; Aim(lockedTarget - body);
                    session?.PlaySfx("hazard.press.warning"); break;
                case AlphaBossSignal.AttackStarted: BeginAttack(kernel.Attack); break;
                case AlphaBossSignal.RecoveryStarted: EndAttack(); break;
                // Returning here keeps the stage movement below from touching the defeated boss.
                case AlphaBossSignal.Defeated: NotifyDefeated(); return;
            }
            if (kernel.Stage == AlphaBossStage.Waiting)
            {
                // Nodes broken during an attack rearm once the boss is back to waiting; RearmNodes
                // skips the permanently broken ones.
                if (Array.Exists(nodes, n => n && n.Health <= 0f)) RearmNodes();
                float toward = visible ? Mathf.Clamp(hero.Body.position.x - body.x, -1f, 1f) : Mathf.Clamp(home.x - body.x, -1f, 1f);
                // The clamp slows the boss within one unit of its goal. With the hero 0.4 ahead
                // and speed 4, velocity x is 0.4 * max(0.5, 2) = 0.8.
                Actor.Body.linearVelocity = new Vector2(toward * Mathf.Max(.5f, Actor.AlphaDefinition.Speed * .5f), Actor.Body.linearVelocity.y);
            }
            else if (kernel.Stage == AlphaBossStage.Active) TickAttack(kernel.Attack);
            else Actor.Body.linearVelocity = new Vector2(0f, Actor.Body.linearVelocity.y);
        }

        void Aim(Vector2 offset) { if (offset.sqrMagnitude > .0001f) AimDirection = offset.normalized; }

        /// <summary>
        /// An attack in none of these three groups and not a bomb or adds attack falls through to a
        /// volley in BeginAttack.
        /// </summary>
        static bool IsCharge(AlphaBossAttack attack) => attack is AlphaBossAttack.BoarCharge or AlphaBossAttack.BearCharge or AlphaBossAttack.ShoulderRush
            or AlphaBossAttack.Dive or AlphaBossAttack.DeliveryDive or AlphaBossAttack.DragonSwoop or AlphaBossAttack.BiteLunge or AlphaBossAttack.ClawSwipes;
        static bool IsSlam(AlphaBossAttack attack) => attack is AlphaBossAttack.FootSlam or AlphaBossAttack.FloorPress or AlphaBossAttack.FloorPulse
            or AlphaBossAttack.HandPress or AlphaBossAttack.VerticalStomp or AlphaBossAttack.HammerSlam or AlphaBossAttack.BoilerHop or AlphaBossAttack.LegStep
            or AlphaBossAttack.PalmStrike or AlphaBossAttack.TailSweep or AlphaBossAttack.SteamLane;
        static bool IsLimb(AlphaBossAttack attack) => attack is AlphaBossAttack.ChainSwing or AlphaBossAttack.TentacleLane or AlphaBossAttack.RootJab;

        void BeginAttack(AlphaBossAttack attack)
        {
            // advancedHit is cleared so each charge can land one hit.
            var body = Actor.Body.position; Aim(lockedTarget - body); advancedHit = false;
            if (IsCharge(attack)) { advancedDirection = AimDirection; return; }
            if (IsSlam(attack)) { Slam(body); return; }
            if (IsLimb(attack)) { SpawnLimb(attack); return; }
            if (attack == AlphaBossAttack.RollingBomb) { SpawnBomb(); return; }
            if (attack == AlphaBossAttack.PortalAdds) { SpawnAdds(); return; }
            // CannonSwap does not return, so after flipping the mode it also fires a volley.
            if (attack == AlphaBossAttack.CannonSwap) cannonMode = 1 - cannonMode;
            // Every other attack is a volley at the locked target; one more shot per phase.
            shotsRemaining = 3 + kernel.PhaseIndex; shotDelay = .2f; nextShot = 0f;
        }

        void TickAttack(AlphaBossAttack attack)
        {
            var body = Actor.Body.position;
            if (IsCharge(attack))
            {
                // The charge speed is reapplied every tick and is at least 6 units per second, or
                // three times the definition speed.
                Actor.Body.linearVelocity = advancedDirection * Mathf.Max(6f, Actor.AlphaDefinition.Speed * 3f);
                if (advancedHit) return;
                // The overlap box is pushed 0.2 units ahead, and the loop stops after the first
                // hero hit, so a charge hits only once.
                foreach (var collider in Physics2D.OverlapBoxAll(body + advancedDirection * .2f, Actor.AlphaDefinition.BodySize, 0f))
                {
                    var hero = collider ? collider.GetComponentInParent<PrototypeHeroController>() : null;
                    if (!hero || !hero.Alive || !CombatTeams.CanDamage(Actor, hero)) continue;
                    hero.TakeHit(1, advancedDirection * 6f + Vector2.up * 3f, Actor); advancedHit = true; break;
                }
                return;
            }
            Actor.Body.linearVelocity = new Vector2(0f, Actor.Body.linearVelocity.y);
            if (shotsRemaining <= 0 || !session || session.World == null) return;
            // The shot timer counts fixed steps scaled by the actor's action time scale, not the
            // dt passed to Tick. nextShot starts at 0, so the first shot fires at once.
            nextShot -= Time.fixedDeltaTime * Actor.ActionTimeScale;
            if (nextShot > 0f) return;
            nextShot = shotDelay; shotsRemaining--;
            var aim = (lockedTarget - body).sqrMagnitude > .0001f ? (lockedTarget - body).normalized : AimDirection;
            // Cycles the offset through -0.08, 0 and 0.08 by remaining shots. With 4 shots the
            // counts after decrement are 3, 2, 1, 0, giving -0.08, 0.08, 0, -0.08.
            float spread = (shotsRemaining % 3 - 1) * .08f;
            // Rotates the aim by a small angle of about spread radians, then renormalizes.
            aim = new Vector2(aim.x - aim.y * spread, aim.y + aim.x * spread).normalized; Aim(aim);
            // The muzzle sits 0.2 units beyond half the larger body dimension.
            var muzzle = body + aim * (Mathf.Max(Actor.AlphaDefinition.Width, Actor.AlphaDefinition.Height) * .5f + .2f);
            // Rail shots travel at 22 and are cyan; the others travel at 12 and are orange. Only
            // RocketVolley passes 0.6 as the final argument.
            bool rail = cannonMode == 1 || attack == AlphaBossAttack.RailShot;
            PrototypeProjectile.Launch(session.World, Actor, muzzle, aim * (rail ? 22f : 12f), rail ? Color.cyan : new Color(1f, .45f, .12f), 24f, 1.6f, false, false, attack == AlphaBossAttack.RocketVolley ? .6f : 0f);
            session.PlaySfx("enemy_shoot");
        }

        void EndAttack()
        {
            shotsRemaining = 0; advancedHit = false;
            Actor.Body.linearVelocity = new Vector2(0f, Actor.Body.linearVelocity.y);
        }

        void Slam(Vector2 body)
        {
            if (!session || session.World == null) return;
            var feet = body + Vector2.down * (Height * .5f);
            // The try/finally clears the flag even if Explode throws, so later hits are not
            // filtered to zero. The slam radius grows by 0.4 each phase.
            ResolvingOwnSlam = true;
            try { session.World.Explode(feet, .9f, 2.6f + kernel.PhaseIndex * .4f, 30f, 8f, Actor); }
            finally { ResolvingOwnSlam = false; }
            PrototypeCombatVisuals.PixelBurst(feet, new Color(.8f, .7f, .5f), 12, 6f);
            var mix = session.GetComponentInChildren<Syvotix.Audio.MvpAudio>(true); if (mix) mix.PlayEquipmentAction("ground_slam");
        }

        void SpawnLimb(AlphaBossAttack attack)
        {
            if (!session || session.World == null) return;
            var body = Actor.Body.position; var size = new Vector2(1.2f, .5f);
            var origin = body + AimDirection * (Actor.AlphaDefinition.Width * .5f + size.x * .5f + .1f);
            // A limb reaches at most 6 units toward the locked target.
            var reach = Vector2.ClampMagnitude(lockedTarget - origin, 6f);
            // Kind stores the attack as an int. The spawned counter keeps ids unique across limbs
            // and bombs.
            var state = new AlphaBossLimbState { Id = Actor.CatalogId + ".limb." + spawned++, Position = origin, Origin = origin, Destination = origin + reach, Size = size, Remaining = 4f, Health = 60f, Duration = 1.2f, Kind = (int)attack };
            var limb = AlphaBossLimb.Create(this, session.World, state, PrototypeVisuals.Square);
            // The Broken handler drops the limb from the list, so Capture no longer saves it.
            if (limb) { limb.Broken += broken => limbs.Remove(broken); limbs.Add(limb); }
        }

        void SpawnBomb()
        {
            if (!session || session.World == null) return;
            var body = Actor.Body.position;
            // The bomb is thrown 5 units sideways in the aim's horizontal sign and 2 up.
            // Mathf.Sign returns 1 for 0, so a straight vertical aim throws it right.
            var state = new AlphaBossBombState { Id = Actor.CatalogId + ".bomb." + spawned++, Position = body + AimDirection * (Actor.AlphaDefinition.Width * .5f + .4f), Velocity = new Vector2(Mathf.Sign(AimDirection.x) * 5f, 2f), Remaining = 2.5f, Health = 10f };
            // Create returns null when the spawn point is blocked, and then nothing is tracked.
            var bomb = AlphaBossBomb.Create(session.World, state);
            if (bomb) bombs.Add(bomb);
        }

        void SpawnAdds()
        {
            if (!session) return;
            var body = Actor.Body.position;
            // Only empty slots are filled, up to two adds. The slot index picks the side, so with
            // one add alive the new one appears on the right.
            for (int i = adds.Count; i < 2; i++)
            {
                var host = new GameObject("Boss portal add");
                host.transform.SetParent(transform.parent, false);
                host.transform.position = body + new Vector2((i == 0 ? -1f : 1f) * (Actor.AlphaDefinition.Width * .5f + 1f), .2f);
                var add = host.AddComponent<PrototypeEnemy>(); add.Initialize(session, EnemyArchetype.GuardBrawler);
                // Each add gets a fresh unique id.
                add.EquipmentUserId = "boss-add:" + Guid.NewGuid().ToString("N"); adds.Add(add);
            }
        }

        void RearmNodes()
        {
            for (int i = 0; i < nodes.Length; i++) if (nodes[i] && (persistentNodeMask & (1 << i)) == 0) nodes[i].Rearm();
        }

        /// <summary>
        /// A broken node interrupts the attack, which opens the boss, and it loses a tenth of its
        /// health.
        /// </summary>
        public void NodeBroken(AlphaBossWeakPoint node)
        {
            if (!Actor || !Actor.Alive || kernel == null) return;
            kernel.InterruptThroughWeakPoint(); EndAttack();
            // A broken node also costs the boss 10% of its maximum health.
            Actor.TakeDamage(MaximumHealth * .1f);
            session?.PlaySfx("metal_break");
        }

        /// <summary>
        /// "BOSS.valve" breaks the valve for good, so the boss takes full damage; "BOSS.valve.N"
        /// breaks node N for good.
        /// </summary>
        public void ApplyStorySwitch(string id)
        {
            if (string.IsNullOrEmpty(id) || !Actor || !Actor.Alive) return;
            string valve = Actor.CatalogId + ".valve";
            if (id == valve) { persistentValveBroken = true; return; }
            // The suffix must parse as an index from 0 to NodeCount - 1: for catalog id X,
            // "X.valve.1" selects node 1, and anything else is ignored.
            if (!id.StartsWith(valve + ".", StringComparison.Ordinal) || !int.TryParse(id.Substring(valve.Length + 1), out int index) || index < 0 || index >= NodeCount) return;
            // A repeated switch is ignored, so it never interrupts the kernel twice.
            if ((persistentNodeMask & (1 << index)) != 0) return;
            persistentNodeMask |= 1 << index;
            if (nodes[index]) nodes[index].RestoreHealth(0f);
            kernel.InterruptThroughWeakPoint(); EndAttack();
        }

        /// <summary>
        /// Runs once, from the actor's death: limbs, bombs and adds go with the boss.
        /// </summary>
        public void NotifyDefeated()
        {
            if (defeatReported) return;
            defeatReported = true; EndAttack();
            foreach (var limb in limbs) if (limb) Destroy(limb.gameObject);
            limbs.Clear(); bombs.Clear();
            Defeated?.Invoke(this);
        }

        public AlphaBossSnapshot Capture()
        {
            // Only limbs and bombs still alive are saved.
            var limbStates = new List<AlphaBossLimbState>(); foreach (var limb in limbs) if (limb && limb.Alive) limbStates.Add(limb.Capture());
            var bombStates = new List<AlphaBossBombState>(); foreach (var bomb in bombs) if (bomb && bomb.Alive) bombStates.Add(bomb.Capture());
            // A missing node is saved as broken, with health 0.
            var nodeHealth = new float[NodeCount]; for (int i = 0; i < NodeCount; i++) nodeHealth[i] = nodes[i] ? nodes[i].Health : 0f;
            return new AlphaBossSnapshot
            {
                CatalogId = Actor.CatalogId, Kernel = kernel.Capture(), LockedTarget = lockedTarget, Home = home, BodyPosition = Actor.Body.position,
                BodyVelocity = Actor.Body.linearVelocity, BodyRotation = Actor.Body.rotation, ShotsRemaining = shotsRemaining, ShotDelay = Mathf.Max(0f, nextShot),
                ChainDebrisId = -1, PersistentNodeMask = persistentNodeMask, PersistentValveBroken = persistentValveBroken, NodeHealth = nodeHealth,
                Limbs = limbStates.ToArray(), Bombs = bombStates.ToArray(), AdvancedDirection = advancedDirection, AdvancedHit = advancedHit, CannonMode = cannonMode
            };
        }

        /// <summary>
        /// Throws on a snapshot of another boss or with values out of range, before anything is
        /// changed.
        /// </summary>
        public void RestoreState(AlphaBossSnapshot state)
        {
            // Everything is checked before any field changes, so a rejected snapshot leaves the
            // boss as it was.
            if (state == null || state.CatalogId != Actor.CatalogId || state.ShotsRemaining < 0 || state.ShotsRemaining > 16 || !float.IsFinite(state.ShotDelay)
                || state.ShotDelay < 0f || (state.NodeHealth != null && state.NodeHealth.Length != NodeCount) || state.CannonMode < 0 || state.CannonMode > 1)
                throw new ArgumentException("Invalid boss snapshot");
            kernel.Restore(state.Kernel);
            // shotDelay is not saved; it goes back to the 0.2 s every volley uses.
            lockedTarget = state.LockedTarget; home = state.Home; shotsRemaining = state.ShotsRemaining; nextShot = state.ShotDelay; shotDelay = .2f;
            persistentNodeMask = state.PersistentNodeMask; persistentValveBroken = state.PersistentValveBroken;
            advancedDirection = state.AdvancedDirection; advancedHit = state.AdvancedHit; cannonMode = state.CannonMode;
            Actor.Body.position = state.BodyPosition; Actor.Body.linearVelocity = state.BodyVelocity; Actor.Body.rotation = state.BodyRotation;
            // Permanently broken nodes stay at 0, and a snapshot without node health restores full
            // node health.
            for (int i = 0; i < NodeCount; i++) if (nodes[i]) nodes[i].RestoreHealth((persistentNodeMask & (1 << i)) != 0 ? 0f : state.NodeHealth == null ? NodeHealthMaximum : state.NodeHealth[i]);
            if (session && session.World != null)
            {
                // Null limb or bomb arrays are treated as empty. Restored objects join the current
                // lists, and Create may still refuse a bomb whose spot is blocked.
                foreach (var limbState in state.Limbs ?? Array.Empty<AlphaBossLimbState>())
                {
                    var limb = AlphaBossLimb.Create(this, session.World, limbState, PrototypeVisuals.Square);
                    if (limb) { limb.Broken += broken => limbs.Remove(broken); limbs.Add(limb); }
                }
                foreach (var bombState in state.Bombs ?? Array.Empty<AlphaBossBombState>()) { var bomb = AlphaBossBomb.Create(session.World, bombState); if (bomb) bombs.Add(bomb); }
            }
        }
    }
}
