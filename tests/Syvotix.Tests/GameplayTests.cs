/*
 * Gameplay tests run in two ways. Some deploy a real mission through the campaign lobby, as a
 * player with a gamepad would, and then act on the actors that the level spawned. Others build
 * bare actors or plain objects, such as weapon cadence, boss kernels, companion tactics, equipment
 * memory and bot decisions, and check their rules directly. The constructor runs the play start's
 * hooks first, so the static registries that `PrototypeActor.All` reads are empty when each test
 * begins. File-backed tests write only under the base class's `dataPath`.
 */
using System;
using System.IO;
using System.Linq;
using Syvotix.Bots060;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class GameplayTests : EngineTest
    {
        // As at a play start: the start's hooks clear the static registries, and the client creates its session.
        public GameplayTests() { PlayerLoopHost.RunStartup(); }

        /// <summary>
        /// Creates a GameObject that holds only this component, with no session and no level. Tests
        /// that use it run outside any match.
        /// </summary>
        static T Actor<T>(string name) where T : PrototypeActor => new GameObject(name).AddComponent<T>();

        /// <summary>
        /// As a player would: one gamepad joins the campaign lobby, marks ready, and the first
        /// mission of the helicopter map is deployed.
        /// </summary>
        static PrototypeGameSession DeployFirstMission()
        {
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            // One frame runs before the lobby opens, so the session has been through a frame when
            // `OpenPlayerLobby` is called.
            PlayerLoopHost.RunFrame();
            session.OpenPlayerLobby();
            // Releasing north first means that the later `FrameWith` produces a fresh press rather
            // than a held button.
            UnityEngine.InputSystem.InputHost.Release("gamepad/buttonNorth");
            // Needs at least one gamepad in `Gamepad.all`. The join alone does not mark the player
            // ready.
            Assert.True(session.TryJoinLobbyGamepad(UnityEngine.InputSystem.Gamepad.all[0]));
            FrameWith("gamepad/buttonNorth");
            PlayerLoopHost.RunFrame();
            // Confirmation succeeds only because the north press marked the joined gamepad ready.
            Assert.True(session.ConfirmPlayerLobby());
            session.DeploySelectedMission(0);
            // The deploy takes effect over a frame, so `Playing` is checked only after it.
            PlayerLoopHost.RunFrame();
            Assert.True(session.Playing);
            return session;
        }

        // ---- Enemies and bosses in a deployed level ----

        [Fact]
        public void APhaseBossShrugsOffHitsUntilANodeBreaksAndEntersItsNextPhaseAtItsThreshold()
        {
            var session = DeployFirstMission();
            var hero = PrototypeActor.All.OfType<PrototypeHeroController>().Single();
            // Kills every enemy the level spawned, so that later damage and phase checks see only
            // the boss.
            foreach (var enemy in PrototypeActor.All.OfType<PrototypeEnemy>().ToArray()) enemy.TakeDamage(5000f);
            Assert.True(AlphaBossFactory.TrySpawn(session, session.transform, "E01-5", hero.Body.position + new Vector2(12f, 3f), out var boss));
            float full = boss.Health;
            boss.TakeDamage(100f);
            // While its weak points stand, the boss takes 35% of a hit: 100 damage removes 35.
            Assert.Equal(full - 35f, boss.Health, 2);
            var node = boss.GetComponentsInChildren<AlphaBossWeakPoint>().First();
            Assert.True(node.TryHit(hero, 30f, Vector2.zero));
            // A weak-point hit removes 10% of full health whatever its own damage is. The 30
            // passed here does not appear in the result.
            Assert.Equal(full - 35f - full * .1f, boss.Health, 2);
            boss.TakeDamage(100f);
            // After the node breaks, a normal hit lands whole: 100 more gives full − 135 − 10% of
            // full.
            Assert.Equal(full - 135f - full * .1f, boss.Health, 2);
            Assert.Equal(0, boss.BossController.Capture().Kernel.Phase);
            // Brings health to exactly half of full. The phase change shows up only after frames
            // run, not inside `TakeDamage`.
            boss.TakeDamage(boss.Health - full * .5f);
            PlayerLoopHost.RunFrames(2);
            Assert.Equal(1, boss.BossController.Capture().Kernel.Phase);
            // The handler is attached before the killing blow. `Defeated` is checked straight
            // after `TakeDamage`, with no frame in between.
            bool defeated = false; boss.BossController.Defeated += _ => defeated = true;
            boss.TakeDamage(10000f);
            Assert.True(defeated);
        }

        // A phase boss's warning and floor press play effects the audio part declares; none is reported unknown.
        [Fact]
        public void ABossWarnsAndPressesWithDeclaredEffects()
        {
            var session = DeployFirstMission();
            var hero = PrototypeActor.All.OfType<PrototypeHeroController>().Single();
            // Log lines are captured through `Debug.Sink`. The `finally` puts the old sink back
            // even if spawning or a frame throws.
            var warnings = new System.Collections.Generic.List<string>(); var sink = Debug.Sink; Debug.Sink = (type, text) => warnings.Add(text);
            try
            {
                Assert.True(AlphaBossFactory.TrySpawn(session, session.transform, "E02-5", hero.Body.position + new Vector2(6f, 1f), out _));
                // 300 frames give the E02-5 boss time to reach both its warning and its floor
                // press.
                PlayerLoopHost.RunFrames(300);
            }
            finally { Debug.Sink = sink; }
            // Collects clip names from the audio sources under the session's `MvpAudio` that have
            // a clip assigned.
            string[] played = session.GetComponentInChildren<Syvotix.Audio.MvpAudio>().GetComponentsInChildren<AudioSource>().Where(s => s.clip).Select(s => s.clip.name).ToArray();
            Assert.True(played.Contains("press_warning_v01") && played.Contains("h06_super"), string.Join(",", played));
            Assert.DoesNotContain(warnings, w => w.Contains("Unknown MVP audio event"));
        }

        // A hovering enemy blocked by a wall on its right slides up the wall when it wants to rise.
        [Fact]
        public void AHoveringEnemyBlockedByAWallSlidesTheWayItWantsToGo()
        {
            var session = DeployFirstMission();
            // Spawns far from the level's blocks, so that only the test wall stands in the ghost's
            // way.
            Vector2 at = new Vector2(500f, 500f);
            Assert.True(EndlessCastleWorldActors.TrySpawn(session, session.transform, new EndlessCastleWorldSpawn(0, 0, EndlessCastleEnemyKind.Ghost, at), out var ghost));
            // A 1×6 box centred 1.2 to the right blocks direct travel toward a target that lies up
            // and to the right.
            new GameObject("wall") { transform = { position = at + new Vector2(1.2f, 0f) } }.AddComponent<BoxCollider2D>().size = new Vector2(1f, 6f);
            Assert.True(ghost.GetComponent<AlphaEnemyMotor>().Navigate(at + new Vector2(6f, 3f), 2.6f));
            // Reads the velocity straight after `Navigate`, with no frame run.
            Assert.True(ghost.Body.linearVelocity.y > 0f, ghost.Body.linearVelocity.ToString());
        }

        // ---- Damage and teams ----

        [Fact]
        public void OutsideMatchesHeroesAndEnemiesHurtEachOtherButNotTheirOwnSide()
        {
            var hero = Actor<PrototypeHeroController>("hero");
            var ally = Actor<PrototypeHeroController>("ally");
            var enemy = Actor<PrototypeEnemy>("enemy");
            var civilian = Actor<CivilianPilot>("civilian");

            // Heroes and enemies damage each other, but neither side damages its own.
            Assert.True(CombatTeams.CanDamage(enemy, hero));
            Assert.True(CombatTeams.CanDamage(hero, enemy));
            Assert.False(CombatTeams.CanDamage(hero, ally));
            Assert.False(CombatTeams.CanDamage(enemy, enemy));
            // Civilians can be hurt by anyone, but only a hostile one is a target.
            Assert.True(CombatTeams.CanDamage(hero, civilian));
            // A hero may damage a civilian, yet `IsEnemy` still reports the civilian as not a
            // target.
            Assert.False(CombatTeams.IsEnemy(hero, civilian));
            Assert.True(CombatTeams.IsEnemy(enemy, hero));
        }

        // World damage refused in the post-hit invulnerability window credits no one with a later kill.
        [Fact]
        public void AWorldHitRefusedWhileInvulnerableCreditsNoOne()
        {
            var hero = Actor<PrototypeHeroController>("hero");
            var enemy = Actor<PrototypeEnemy>("enemy");
            // Five seconds of protection covers the hit below, so the damage is refused and its
            // source is not recorded.
            enemy.GrantParticipantProtection(5f);
            enemy.ApplySourcedWorldDamage(10f, Vector2.zero, hero);
            Assert.Null(enemy.LastDamageSource);
        }

        // ---- Weapon cadence ----

        [Fact]
        public void EmptyingAWeaponStartsItsPauseAndTheMagazineRefillsAfterRecovery()
        {
            // A three-shot magazine with 0.75 s of recovery after it empties.
            var cadence = new WeaponCadence(3, .75f, WeaponCadencePhase.Reloading);
            Assert.True(cadence.TryUse(0f, out bool paused) && !paused);
            Assert.True(cadence.TryUse(.1f, out paused) && !paused);
            // The third use empties the magazine and starts the pause, so it reports paused.
            Assert.True(cadence.TryUse(.2f, out paused) && paused);
            Assert.False(cadence.TryUse(.5f, out _));
            var reading = cadence.Read(.5f);
            Assert.Equal(WeaponCadencePhase.Reloading, reading.Phase);
            // The pause began at 0.2 and lasts 0.75, so at 0.5 there remain 0.2 + 0.75 − 0.5 =
            // 0.45.
            Assert.Equal(.45f, reading.CooldownRemaining, 3);
            // At 0.95, which is 0.2 + 0.75, recovery is over and the magazine holds all 3 again.
            Assert.Equal(3, cadence.Read(.95f).Remaining);
            // A reloading weapon keeps a partial magazine; a venting one cools back to full.
            var venting = new WeaponCadence(6, .65f, WeaponCadencePhase.Venting);
            cadence.TryUse(1f, out _); venting.TryUse(1f, out _);
            // One shot at 1 s leaves 2. A reloading weapon does not refill a partial magazine even
            // four seconds later, while the venting weapon is back to its 6.
            Assert.Equal(2, cadence.Read(5f).Remaining);
            Assert.Equal(6, venting.Read(5f).Remaining);
        }

        [Fact]
        public void AHerosSavedNativeWeaponStateRestoresIntoAnotherHero()
        {
            // Captures the native weapon state of a fresh hero, to be restored into another hero.
            var saved = Actor<PrototypeHeroController>("saved").CaptureMissionNative();
            var hero = Actor<PrototypeHeroController>("restored");
            // Weapon states are indexed by hero. Which array holds the hero's native weapon
            // depends on whether the catalog gives that hero a melee weapon.
            var weapon = HeroCatalog.Get(hero.Hero).NativeMelee ? saved.Melee[(int)hero.Hero] : saved.Primary[(int)hero.Hero];
            weapon.Remaining = 0; weapon.WaitRemaining = weapon.Recovery / 2f; saved.FireRemaining = .4f;
            hero.RestoreMissionNative(saved);
            // The emptied weapon waits out the rest of its pause, and the shot cooldown carries over.
            Assert.Equal((0, weapon.Recovery / 2f), (hero.WeaponStatus.Remaining, hero.WeaponStatus.CooldownRemaining));
            Assert.Equal(.4f, hero.CaptureMissionNative().FireRemaining, 3);
            saved.FireRemaining = float.NaN;
            // A NaN shot cooldown is rejected with `ArgumentException` instead of being restored.
            Assert.Throws<ArgumentException>(() => hero.RestoreMissionNative(saved));
        }

        // ---- Boss phases ----

        [Fact]
        public void BossSkipsToTheDeepestPhaseItsHealthReachedAndReportsDefeatOnce()
        {
            var kernel = AlphaBossPatterns.Create("E09-5");
            // The second argument is the health fraction. With the third argument false, nothing
            // starts.
            Assert.Equal(AlphaBossSignal.None, kernel.Step(.1f, 1f, false));
            Assert.Equal(AlphaBossSignal.WarningStarted, kernel.Step(.1f, 1f, true));
            // The warning begins at 0.1 s. After a further 0.65 s the attack, a flame cone for
            // E09-5, starts.
            Assert.Equal(AlphaBossSignal.AttackStarted, kernel.Step(.65f, 1f, true));
            Assert.Equal(AlphaBossAttack.FlameCone, kernel.Attack);
            // From full health straight to 0.2: phase 2 (threshold 0.25), not phase 1.
            kernel.Step(.1f, .2f, true);
            Assert.Equal(2, kernel.PhaseIndex);
            Assert.Equal(AlphaBossStage.Warning, kernel.Stage);
            // A weak-point interrupt during the warning opens the weak point.
            Assert.True(kernel.InterruptThroughWeakPoint());
            Assert.True(kernel.WeakPointOpen);
            Assert.Equal(AlphaBossSignal.Defeated, kernel.Step(.1f, 0f, true));
            // Defeat is signalled only on the first step at zero health; the next step gives
            // `None`.
            Assert.Equal(AlphaBossSignal.None, kernel.Step(.1f, 0f, true));
            // An id with no pattern throws instead of returning a default kernel.
            Assert.Throws<ArgumentException>(() => AlphaBossPatterns.Create("E23-5"));
        }

        // ---- Companion tactics ----

        [Fact]
        public void ACompanionsRoleFollowsHeroSlotAndRunAndSetsItsFormationAndRange()
        {
            var role = CompanionTactics.Role(PrototypeHero.Mario, 1, "run-a");
            // The same hero, slot and run id always give the same role.
            Assert.Equal(role, CompanionTactics.Role(PrototypeHero.Mario, 1, "run-a"));
            // Without a run id, the role is the hero's index plus the slot, modulo the four roles.
            Assert.Equal((CompanionTacticalRole)(((int)PrototypeHero.Mario + 1) % 4), CompanionTactics.Role(PrototypeHero.Mario, 1));
            // A scout keeps a shorter stand-off than an engineer, and never beyond 80% of the
            // reach it has.
            float scout = CompanionTactics.EngagementRange(PrototypeHero.Mario, CompanionTacticalRole.Scout, true, 20f);
            float engineer = CompanionTactics.EngagementRange(PrototypeHero.Mario, CompanionTacticalRole.Engineer, true, 20f);
            Assert.True(scout < engineer);
            // With a reach of only 3, the engineer's stand-off is capped at 80% of it: 0.8 × 3 =
            // 2.4.
            Assert.Equal(2.4f, CompanionTactics.EngagementRange(PrototypeHero.Mario, CompanionTacticalRole.Engineer, true, 3f), 3);
        }

        // ---- Equipment economy ----

        [Fact]
        public void APickedWeaponIsRememberedAcrossRunsAndRestoresOncePerRun()
        {
            string folder = Path.Combine(dataPath, "equipment");
            // Saves go to a folder under the test's data path, and a second memory later reads
            // them back.
            var memory = new HeroEquipmentMemory(new DesktopFileSaveBackend(folder), new HeroEquipmentJsonCodec());
            var weapon = new WeaponPickupState(PickupWeaponKind.Shotgun);
            Assert.True(weapon.TryClaim("hero-1"));
            Assert.True(memory.Acquired("H01", "hero-1", weapon));
            // A weapon just acquired cannot also be restored in the same run.
            Assert.False(memory.CanRestore("H01"));
            memory.Release("H01", "hero-1", false);
            // `Flush` writes the remembered pick, so a new memory on the same folder can read it.
            Assert.True(memory.Flush());

            var next = new HeroEquipmentMemory(new DesktopFileSaveBackend(folder), new HeroEquipmentJsonCodec());
            Assert.Equal("pickup.shotgun", next.LastPicked("H01").WeaponId);
            next.BeginRun();
            // `BeginRun` makes the last pick restorable again.
            Assert.True(next.CanRestore("H01"));
            next.Release("H01", "hero-1", true);
            // Releasing with true spends the run's one restore.
            Assert.False(next.CanRestore("H01"));
        }

        [Fact]
        public void AVehicleTakesMoreThroughItsWeakPointAndEjectsEveryoneWhenDestroyed()
        {
            // A 24×8 block world is enough ground for one car.
            var world = new GameObject("World").AddComponent<BlockWorld>(); world.Configure(24, 8);
            var car = RuntimeSharedEquipment.Create(world, world.transform, new SharedEquipmentDefinition { Id = "car-1", CatalogId = "E01", Kind = SharedEquipmentKind.Car, Position = new Vector2(6, 2) });
            float full = car.Health;
            car.ApplyEquipmentDamage(10f, Syvotix.Equipment.EquipmentHit.Hull);
            float hull = full - car.Health;
            car.ApplyEquipmentDamage(10f, Syvotix.Equipment.EquipmentHit.WeakPoint);
            // The same 10 damage removes more health through the weak point than through the hull.
            Assert.True(full - car.Health - hull > hull);
            Assert.True(car.State.TryMount("pilot", 0));
            car.ApplyEquipmentDamage(10000f, Syvotix.Equipment.EquipmentHit.WeakPoint);
            Assert.True(car.Destroyed);
            // Destruction empties seat 0, so the mounted pilot is ejected.
            Assert.Null(car.State.GetOccupant(0));
            // A destroyed vehicle cannot be repaired.
            Assert.False(car.TryRepair(50f));
        }

        // ---- Bot decision engine ----

        [Fact]
        public void ABotWaitsItsReactionStartsTheMostUrgentScenarioAndCancelsWhenTheMissionMoves()
        {
            var stamp = new BotStamp060("bot-1", 1);
            var profile = new BotProfile060("test", "assault", 2, .3f, .5f, 1f, .5f, 30f, .5f, 8, 8, 8, 2, new[] { "NAV01", "CBT01", "OBS01" }, null);
            var engine = new BotDecisionEngine060(stamp, profile);
            var capabilities = new System.Collections.Generic.Dictionary<string, BotCapability060> { ["gun"] = new BotCapability060("gun", "gun@1", BotActionKind060.FireNative, 8f, true, new BotResource060[0]) };
            BotCandidate060 Walk(string mission) => new BotCandidate060("NAV01", "walk", BotActionKind060.Walk, BotTarget060.At(new BotPoint060(4, 1)), BotPriority060.Mission, 1f, 0f, null, null, mission, 0f, 60f, BotClock060.Game, BotInterrupt060.ImmediateSafe, false, true);
            var fire = new BotCandidate060("CBT01", "fire", BotActionKind060.FireNative, BotTarget060.At(new BotPoint060(6, 1)), BotPriority060.Danger, .5f, .2f, "gun", "gun@1", "m1", 0f, 60f, BotClock060.Game, BotInterrupt060.ImmediateSafe, true, true);
            var unarmed = new BotCandidate060("OBS01", "fire", BotActionKind060.FireNative, BotTarget060.At(new BotPoint060(6, 1)), BotPriority060.Danger, 9f, 0f, null, null, "m1", 0f, 60f, BotClock060.Game, BotInterrupt060.ImmediateSafe, true, true);
            var candidates = new[] { Walk("m1"), fire, unarmed };

            // At time 0 the engine stays idle, because its reaction delay has not passed yet.
            Assert.Equal(BotDecisionMode060.Idle, engine.Decide(stamp, new BotClockFrame060(0f, 0f, 0, false), candidates, capabilities, "m1", false).Mode);
            var started = engine.Decide(stamp, new BotClockFrame060(.4f, .4f, 1, false), candidates, capabilities, "m1", false);
            Assert.Equal(BotDecisionMode060.Start, started.Mode);
            // The danger scenario with a real weapon wins; the one with no weapon never injects input.
            Assert.Equal("CBT01", started.Action.Candidate.ScenarioId);
            var moved = engine.Decide(stamp, new BotClockFrame060(.5f, .5f, 2, false), candidates, capabilities, "m2", false);
            // The current mission changes from m1 to m2, so the running action is cancelled as
            // mission-blocked.
            Assert.Equal(BotDecisionMode060.Cancel, moved.Mode);
            Assert.Equal(BotFailure060.MissionBlocked, moved.Failure);
            // A stamp with a newer generation for the same bot makes the engine's binding stale.
            Assert.Equal(BotFailure060.BindingStale, engine.Decide(new BotStamp060("bot-1", 2), new BotClockFrame060(.6f, .6f, 3, false), candidates, capabilities, "m1", false).Failure);
            // A scenario that the fallback profile forbids stays forbidden once the layers are resolved.
            var resolved = BotProfileResolver060.Resolve("resolved", new BotProfile060("base", "assault", 2, .3f, .5f, 1f, .5f, 30f, .5f, 8, 8, 8, 2, new[] { "NAV01", "CBT01" }, new[] { "CBT01" }), null, null, null, null, new System.Collections.Generic.HashSet<string> { "NAV01", "CBT01" });
            Assert.False(resolved.Permits("CBT01"));
        }
    }
}
