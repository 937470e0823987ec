/*
 * Runs the per-frame session flow and the callbacks that the world invokes. Update checks modes in
 * a fixed priority order: arena, online menu, online holds, map editor, ended local match,
 * deployment, defeat presentation, personal and controls menus, binding capture, and pause. Each
 * active mode consumes the frame by returning early. Only when play is running and a run exists
 * does Update tick castle or conquest, or else the regional level loop of checkpoints,
 * interaction, extraction, defeat and respawn timers. Portals, heroes, enemies and the boss call
 * the public methods to spawn waves and to report rescues, deaths and kills. Those methods share
 * fields such as Playing, extractionAt, reviveAt, rescuedPoints, bossDead and portalClosed with
 * Update, and most of them save the run with SaveRun(false) after changing state.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Syvotix.Campaign;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using Syvotix.Progression;
using Syvotix.World;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        void Update()
        {
            // Arena mode bypasses every other check, including the online menu and the
            // initialization guard.
            if (ArenaNativeActive060)
            {
                TickArenaNative060();
                return;
            }
            if (OnlineClientMenu.IsOpen)
                return;

            if (!initialized)
            {
                return;
            }
            // The server result boundary and the online room tick before the hold check below, so
            // they keep running while simulation is blocked.
            TickServerResultBoundary();
            TickOnlineRoom();
            // An online session with no connected seats freezes everything below, including
            // equipment memory and build missions.
            if (OnlineResultBlocksSimulation || OnlineInitialCampaignHeld060
                || (OnlineInputs != null && OnlineRoster.ConnectedSeats == 0))
                return;

            // These two ticks come before the map editor check, so they still run while the editor
            // is open.
            TickHeroEquipmentMemory();
            TickBuildResourceMission();
            if (MapEditorOpen)
                return;
            // After a local match ends, only menu input and the match tick run; pause and gameplay
            // handling are skipped.
            if (IsLocalMatchActive && localEnded)
            {
                UpdateMenuInput();
                TickLocalMatch();
                return;
            }

            // In split screen the back press is not taken here and falls through to the normal
            // menu and pause handling.
            if (IsCustomMapPreview && !UsesSplitScreen
                && MvpInput.MenuBackPressed)
            {
                ReturnToMapEditor();
                return;
            }

            // Passes false whenever play is paused or vibration is disabled.
            gamepadFeedback.Tick(Playing && VibrationEnabled);
            TickSupplyDrops();
            TickFriendlyCollisions();
            TickCastleTransactions();

            if (IsPlayerLobby)
            {
                TickPlayerLobby();
                return;
            }

            // New players are not picked up while the shell menu, the controls menu or the defeat
            // presentation is showing.
            if (!menu && !controlsMenu
                && !DefeatPresentationActive)
                CheckDropInPlayers();

            if (deployment != null)
            {
                // The frame in which a player joined is skipped entirely, so that press reaches no
                // deployment control.
                if (lastJoinFrame == Time.frameCount)
                    return;
                // A bot-only test party deploys the current level automatically once the
                // deployment screen reports arrival.
                if (BotOnlyTestParty && deployment.AtDestination)
                {
                    DeploySelectedMission(Run.LevelIndex);
                    return;
                }
                if (deployment.BackPressed)
                {
                    ExitDeployment();
                    return;
                }
                // Tick returns true once a mission is chosen, and the selected index is then
                // deployed.
                if (deployment.Tick())
                    DeploySelectedMission(deployment.SelectedIndex);
                return;
            }

            if (DefeatPresentationActive)
            {
                audio.SetCombat(false);
                // Uses unscaled time, so the countdown advances whatever the gameplay time scale
                // is. For example, a presentation started at unscaled time 10 with
                // DefeatPresentationSeconds of 3 stops play and opens the menu at 13.
                if (Time.unscaledTime >= defeatMenuAt)
                {
                    DefeatPresentationActive = false;
                    Playing = false;
                    SetGameplayTimeScale(0f);
                    menuFocus = 0;
                    confirmMenu = false;
                }
                return;
            }

            if (squadMenu)
            {
                // Menu input is skipped in a join frame, but the back press is still honoured.
                if (lastJoinFrame != Time.frameCount)
                    UpdateMenuInput();
                if (MvpInput.MenuBackPressed)
                {
                    squadMenu = false;
                    menuFocus = 0;
                    confirmMenu = false;
                }
                return;
            }

            if (upgradeMenu)
            {
                UpdateMenuInput();
                if (MvpInput.MenuBackPressed)
                {
                    upgradeMenu = false;
                    menuFocus = 0;
                    confirmMenu = false;
                }
                return;
            }

            // waitingBinding holds the index of the action being rebound, and -1 means no capture
            // is pending; while a capture is pending, every frame ends inside this block.
            if (controlsMenu && waitingBinding >= 0)
            {
                if (waitingGamepadBinding)
                {
                    var kb = Keyboard.current;
                    // In gamepad capture, Escape or the select button of any menu gamepad cancels
                    // without binding.
                    if ((kb != null && kb.escapeKey.wasPressedThisFrame)
                        || Gamepad.all.Any(p => MvpInput.IsMenuGamepad(p)
                                                && p.selectButton.wasPressedThisFrame))
                    {
                        waitingBinding = -1;
                        waitingGamepadBinding = false;
                        return;
                    }
                    // Only the pad being edited may supply the new control, and only while it is
                    // added and enabled. The first captured control ends the frame whether the
                    // rebind succeeds or not, and on failure the capture stays pending.
                    foreach (Gamepad p in Gamepad.all)
                        if (p == EditingGamepad && p.added && p.enabled
                            && MvpGamepadBindings.TryCapture(p, out MvpPadControl pad))
                        {
                            if (MvpGamepadBindings.TryRebind(
                                    (MvpInputAction)waitingBinding,
                                    pad, out string reason))
                                waitingBinding = -1;
                            else
                                Notify(Text(
                                    "Назначение недоступно: ",
                                    "Binding unavailable: ")
                                    + reason);
                            return;
                        }
                    // Keyboard and mouse input are never read while a gamepad capture is pending.
                    return;
                }

                // The first key pressed this frame in allKeys order wins, and Escape cancels
                // instead of being bound.
                var keyboard = Keyboard.current;
                if (keyboard != null)
                    foreach (KeyControl key in keyboard.allKeys)
                    {
                        if (!key.wasPressedThisFrame)
                            continue;
                        if (key.keyCode == Key.Escape)
                            waitingBinding = -1;
                        else if (MvpKeyboardBindings.TryRebind(
                                     (MvpInputAction)waitingBinding,
                                     key.keyCode,
                                     out string reason))
                            waitingBinding = -1;
                        else
                            Notify(reason);
                        return;
                    }

                var rebindMouse = Mouse.current;
                // Maps the left, right and middle buttons to 0, 1 and 2, and -1 means none. If
                // several buttons are pressed in the same frame, left takes precedence, then
                // right.
                int mouseButton = rebindMouse == null ? -1
                    : rebindMouse.leftButton.wasPressedThisFrame ? 0
                    : rebindMouse.rightButton.wasPressedThisFrame ? 1
                    : rebindMouse.middleButton.wasPressedThisFrame ? 2 : -1;
                if (mouseButton >= 0)
                {
                    if (MvpKeyboardBindings.TryRebindMouse(
                            (MvpInputAction)waitingBinding,
                            mouseButton, out string reason))
                        waitingBinding = -1;
                    else
                        Notify(reason);
                }
                // A failed rebind leaves waitingBinding set, so capture continues on the next
                // frame.
                return;
            }
            if (controlsMenu)
            {
                UpdateMenuInput();
                if (MvpInput.MenuBackPressed)
                {
                    // Leaving the controls menu also discards any pending touch layout edit.
                    CancelVisualTouchLayout056();
                    controlsMenu = false;
                    menuFocus = 0;
                    confirmMenu = false;
                }
                return;
            }

            // Menu handling
            if (!Playing)
            {
                UpdateMenuInput();
            }

            if (menu)
            {
                HandleShellBack();
                return;
            }

            // When ToggleBotSpectatorPause reports false, the back press falls through to the
            // remaining handling.
            if (BotSpectatorActive && MvpInput.MenuBackPressed
                && ToggleBotSpectatorPause())
                return;

            // A true result suppresses the pause checks below for this frame.
            bool advanceQuip = TickPersonalMenus();

            // Pause in a local match toggles on any press from a non-companion, attached player.
            // Unlike the branch below, it skips the device check, the castle resume and the save.
            if (IsLocalMatchActive)
            {
                // Участники одного общего окна видят одинаковое состояние:
                // пауза принадлежит самому окну.
                if (!advanceQuip && lastJoinFrame != Time.frameCount &&
                    Enumerable.Range(0, PlayerCount)
                        .Any(i => !IsCompanion(i) && !Run.IsPlayerDetached(i)
                                  && MvpInput.Read(i).PausePressed))
                {
                    Playing = !Playing;
                    SetGameplayTimeScale(Playing ? 1 : 0);
                    menuFocus = 0;
                    confirmMenu = false;
                }
                TickLocalMatch();
                return;
            }

            // Pause - any player
            if (!advanceQuip && lastJoinFrame != Time.frameCount &&
                Enumerable.Range(0, PlayerCount).Any(
                    i => !IsCompanion(i) && MvpInput.Read(i).PausePressed) &&
                !menu && !won)
            {
                // Pausing or resuming needs a hero. In conquest this means a campaign participant
                // actor, and elsewhere a live hero; with none, the pause press does nothing.
                bool heroesAvailable = IsConquestActive
                    ? Enumerable.Range(0, PlayerCount)
                            .Any(i => CampaignParticipantActor(i) != null)
                    : LiveHeroes().Length > 0;
                if (heroesAvailable)
                {
                    // Не возобновлять игру, пока не подключены все контроллеры
                    if (!Playing && !Enumerable.Range(0, PlayerCount).All(HasDevice))
                    {
                        Notify(Text("Подключите устройства для всех игроков", "Connect devices for every player"));
                    }
                    else if (!Playing && CastleActive)
                    {
                        // Resuming inside the castle goes through ResumeCastle instead of flipping
                        // Playing here.
                        ResumeCastle();
                        menuFocus = 0;
                    }
                    else
                    {
                        // Both pausing and resuming save the run.
                        Playing = !Playing;
                        SetGameplayTimeScale(Playing ? 1 : 0);
                        SaveRun(false);
                        menuFocus = 0;
                    }
                }
            }

            // Everything below runs only during active play with a loaded run.
            if (!Playing || Run == null) return;

            // Disconnect detection
            for (int i = 0; i < PlayerCount; i++)
            {
                // slotHadDevice remembers last frame's device presence. Only a slot that had a
                // device and lost it pauses the game, so a slot that never had one does not
                // trigger this.
                bool has = HasDevice(i);
                if (slotHadDevice[i] && !has)
                {
                    Playing = false;
                    SetGameplayTimeScale(0f);
                    Notify(Text("Контроллер отключён: подключите его для продолжения", "Controller disconnected: reconnect to resume"));
                    SaveRun(false);
                }
                slotHadDevice[i] = has;
            }
            // A disconnect above may have just cleared Playing.
            if (!Playing) return;

            // Castle and conquest replace the regional level loop entirely.
            if (CastleActive)
            {
                TickCastle();
                return;
            }

            if (IsConquestActive)
            {
                TickConquest();
                return;
            }

            // One snapshot of live heroes serves story, checkpoints, extraction, defeat and combat
            // music for this frame.
            var heroes = LiveHeroes();

            // Story triggers
            if (story) story.Tick(heroes);

            // Checkpoints
            foreach (var hero in heroes)
            {
                // Checkpoints only advance: the scan starts after activeCheckpoint, so revisiting
                // an earlier one does nothing. A later one within 2 units becomes active even if
                // it skips others. For example, with checkpoint 1 active and a hero near
                // checkpoint 3, index 2 is skipped.
                for (int i = activeCheckpoint + 1; i < Layout.Checkpoints.Count; i++)
                {
                    if (Vector2.Distance(hero.transform.position, Layout.Checkpoints[i]) < 2f)
                    {
                        activeCheckpoint = i;
                        spawn = Layout.Checkpoints[i];
                        // spawn is updated before missing players are revived.
                        ReviveMissing();
                        CaptureCheckpoint();
                        RefreshMarkers();
                        audio.Play("checkpoint");
                        Notify(Text("ЧЕКПОИНТ", "CHECKPOINT"));
                        break;
                    }
                }

                // Interaction
                if (hero.InteractPressed)
                    AttemptInteraction(hero.PlayerIndex);

                // Extraction
                if (StoryAllowsExtraction
                    && Rescued >= Mathf.Min(2, Layout.RescuePoints.Count)
                    && (!Layout.IsPortalFinale || portalClosed)
                    && InsideRegionalExit(hero)
                    && extractionAt == 0)
                {
                    // Set once; heroes entering later do not restart the countdown.
                    extractionAt = Time.time + RegionalExitDwell;
                    EmitOnlineAudio(Online.OnlineAudioKind.Extraction, hero);
                    Notify(RegionalExitMessage);
                }
            }

            if (extractionAt > 0
                && !heroes.Any(InsideRegionalExit))
            {
                // When every hero leaves the exit, the countdown cancels, and re-entering restarts
                // the full dwell.
                extractionAt = 0;
            }

            if (extractionAt > 0 && Time.time >= extractionAt
                && heroes.Any(InsideRegionalExit))
            {
                // A server hold returns with extractionAt still set, so this check repeats every
                // frame until the hold releases.
                if (TryHoldServerCoopExtraction())
                    return;
                assistance.Reset();
                RecordHeroCampaignClear(Run.LevelIndex);
                // A completed regional episode takes over, and the ordinary level completion below
                // is skipped.
                if (CompleteRegionalEpisode())
                    return;
                Run.CompleteLevel();
                SaveRun(false);
                won = true;
                Playing = false;
                SetGameplayTimeScale(0f);
                menuFocus = 0;
                audio.Play("win");
                // Test bot parties reload straight into the next level until the run is completed.
                if (BotOnlyTestParty && !Run.Completed)
                {
                    LoadLevel();
                    SaveRun(false);
                    return;
                }
            }

            if (heroes.Length == 0 && !won)
            {
                // Runs each frame with no live heroes; BeginDefeatPresentation ignores repeats and
                // waits for personal menus to close.
                BeginDefeatPresentation();
            }

            // Extended-life respawns
            if (Run.Mode == MvpLifeMode.Campaign && heroes.Length > 0)
            {
                for (int i = 0; i < PlayerCount; i++)
                {
                    if (reviveAt[i] > 0 && Time.time >= reviveAt[i])
                    {
                        ReviveSlot(i);
                        // Cleared even when ReviveSlot declines, so this timer does not retry that
                        // slot.
                        reviveAt[i] = 0;
                    }
                }
            }

            // Combat music plays when a living hostile enemy, any living boss, or a hostile
            // civilian pilot is within 14 units of a live hero. The Unity bool check on a skips
            // destroyed actors.
            audio.SetCombat(PrototypeActor.All.Any(a => a && a.Alive
                && (((a as PrototypeEnemy) is { } enemy && enemy.HostileToHeroes)
                    || (a is PrototypeBoss)
                    || ((a as CivilianPilot) is { } civil
                        && civil.HostileToHeroes)) &&
                heroes.Any(h => Vector2.Distance(a.transform.position, h.transform.position) < 14f)));
        }

        /// <summary>
        /// Handlers are tried in priority order: castle revive, geography, hero portals, story,
        /// portal node, civilian pilot, shared equipment, and then weapon pickup. The first that
        /// claims the interaction ends it. A slot without a live hero does nothing.
        /// </summary>
        public void AttemptInteraction(int slot)
        {
            var hero = LiveHeroes().FirstOrDefault(h => h.PlayerIndex == slot);
            if (hero == null) return;
            if (CastleActive && TryCastleReviveInteraction(hero))
                return;
            if (TryGeographyInteraction(hero))
                return;

            foreach (var portal in heroPortals)
            {
                // Releases the first open, non-destroyed portal within 2.4 units, in list order.
                if (portal && !portal.Closed &&
                    Vector2.Distance(hero.transform.position, portal.transform.position) < 2.4f)
                {
                    portal.Release(slot);
                    return;
                }
            }

            if (story && story.TryInteract(hero))
                return;

            // Portal shutdown
            if (Layout.IsPortalFinale && Vector2.Distance(hero.transform.position, Layout.PortalNodePosition) < 2.8f)
            {
                // The node needs the boss dead and at least two rescues, and the messages report
                // the first unmet requirement. Once the portal is closed, using the node still
                // consumes the interaction but changes nothing.
                if (!bossDead)
                    Notify(Text("Сначала победите хранителя узла", "Defeat the node guardian first"));
                else if (Rescued < 2)
                    Notify(Text("Сначала выведите союзников", "Extract the allies first"));
                else if (!portalClosed)
                {
                    portalClosed = true;
                    if (story) story.Signal("UseSwitch", "node");
                    SaveRun(false);
                    RefreshMarkers();
                    audio.Play("portal_shutdown");
                    PlayStoryAction("portal_frame_engaged");
                    Notify(Text("ПОРТАЛ ЗАКРЫТ — К ВЫХОДУ!", "PORTAL CLOSED — EXTRACT!"));
                }
                return;
            }

            if (CivilianPilot.TryInteractNearest(hero))
                return;
            if (RuntimeSharedEquipment.TryInteract(hero))
                return;
            RuntimeWeaponPickup.TryPickup(hero);
        }

        /// <summary>
        /// The limit comes from the difficulty profile, and the count includes living enemies from
        /// every portal, not just one.
        /// </summary>
        public int PortalEnemyLimit => EffectiveDifficultyProfile.PortalEnemyCap;
        public int PortalEnemyCount => PrototypeActor.All.OfType<PrototypeEnemy>()
            .Count(e => e.Alive && e.GetComponent<PortalWaveOrigin>() != null);
        public void SavePortalProgress() => SaveRun(false);
        /// <summary>
        /// Snapshots living enemies spawned at the given portal point, including brain state and
        /// portal action, so they can be saved with the run.
        /// </summary>
        public List<MvpRiftEnemy> CapturePortalEnemies(int point) =>
            PrototypeActor.All.OfType<PrototypeEnemy>()
                .Where(e => e.Alive && e.GetComponent<PortalWaveOrigin>() is { } origin && origin.Point == point)
                .Select(e => new MvpRiftEnemy
                {
                    Archetype = e.Archetype.ToString(),
                    CatalogId = e.CatalogId,
                    Position = e.transform.position,
                    Velocity = e.Body.linearVelocity,
                    HasActionState = e.Brain != null,
                    ActionState = EnemyBrainPersistence.Persist(e.Brain),
                    PortalAction = e.CapturePortalAction060(),
                    Health = e.Health,
                    Armor = e.ArmorRemaining,
                    UserId = e.EquipmentUserId
                }).ToList();

        /// <summary>
        /// Returns the number of enemies spawned, and returns 0 when paused, when the portal is
        /// closed or when the global portal cap is reached. After that comes the new-portal path,
        /// then the alpha path for level index 6 and above, then the default wave logic.
        /// </summary>
        public int EmitPortalWave(RuntimeHeroPortal portal, int wave)
        {
            if (!Playing || portal.Closed || PortalEnemyCount >= PortalEnemyLimit)
            {
                return 0;
            }
            if (TryEmitNewPortal060(portal, wave, out int newScenario))
                return newScenario;
            if (Run.LevelIndex >= 6)
                return EmitAlphaPortalWave(portal, wave);
            // Takes the smallest of remaining budget, wave size and free cap. For example, a
            // budget of 5, a wave size of 3, a cap of 8 and 7 alive give 1 spawn.
            int spawns = Mathf.Min(portal.RemainingSpawnBudget,
                Mathf.Min(EffectiveDifficultyProfile.PortalWaveSize,
                    PortalEnemyLimit - PortalEnemyCount));
            int spawned = 0;
            // Multiplication binds before XOR, so the seed is EncounterSeed ^ (Point*397) ^
            // (wave*7919). Point 2 and wave 1 give EncounterSeed ^ 794 ^ 7919, and the same
            // candidate outcomes then repeat the same archetype rolls.
            var random = new System.Random(Run.EncounterSeed ^ portal.Point * 397 ^ wave * 7919);
            // Offsets alternate sides at growing distances. Only six attempts exist, so one call
            // never spawns more than six enemies.
            foreach (float offset in new[] { 4.5f, -4.5f, 6.5f, -6.5f, 8.5f, -8.5f })
            {
                if (spawned >= spawns) break;
                if (!TryStandingPosition((Vector2)portal.transform.position + Vector2.right * offset, out var point))
                    continue;
                // Rejects points within 3.5 units of the portal, a recovery anchor or a rescue
                // point, and points within 2.5 units of any living actor.
                if (Vector2.Distance(point, portal.transform.position) < 3.5f
                    || Layout.RecoveryAnchors.Concat(Layout.RescuePoints).Any(p => Vector2.Distance(p, point) < 3.5f)
                    || PrototypeActor.All.Any(a => a.Alive && Vector2.Distance(a.transform.position, point) < 2.5f))
                    continue;
                // route stays true only if the point is at least 6 units horizontally from every
                // checkpoint and rescue point. The four tiles upward from just below its feet must
                // also be free.
                int x = Mathf.FloorToInt(point.x), y = Mathf.FloorToInt(point.y - 0.7f);
                bool route = Layout.Checkpoints.Concat(Layout.RescuePoints)
                    .All(p => Mathf.Abs(p.x - point.x) >= 6f);
                for (int i = 0; i < 4; i++) if (World.IsSolid(x, y + i)) route = false;
                string archetype = MvpEncounterSelector.Select(random.Next(), Run.LevelIndex, Difficulty,
                    new[] { new MvpEncounterSlot(random.Next(2) == 0, false, route) })[0];
                // Бронированная черепаха у портала заменяется, и самоподрывник
                // у порталов бывает не больше одного одновременно.
                if (archetype == "ArmoredTurtle" ||
                    (archetype == "Creeperish" && PrototypeActor.All.OfType<PrototypeEnemy>()
                        .Any(e => e.Alive && e.Archetype == EnemyArchetype.Creeperish)))
                    archetype = "MushroomTrooper";
                // Enum.Parse throws if the selector returns a name that is not an EnemyArchetype
                // member.
                SpawnEnemy(point, (EnemyArchetype)Enum.Parse(typeof(EnemyArchetype), archetype),
                    portalPoint: portal.Point);
                spawned++;
            }
            return spawned;
        }

        public void CompletePortalRescue(int point, int preferredSlot = -1)
        {
            // Each point is rescued at most once. An unresolved rescue is not recorded, so a later
            // call for that point can still succeed.
            if (rescuedPoints.Contains(point)) return;
            string id = Run.ResolveRescue(point, out bool resolved);
            if (!resolved) return;
            rescuedPoints.Add(point);
            Rescued = rescuedPoints.Count;
            EmitOnlineAudio(Online.OnlineAudioKind.Rescue);
            SaveRun(false);
            // A custom map preview leaves the profile untouched, and under a dedicated online
            // authority the profile is updated but not saved locally.
            if (!IsCustomMapPreview)
            {
                if (id != null) profile.Add(id);
                if (!DedicatedOnlineProfileAuthority)
                    MvpSaveStore.SaveProfile(profile);
            }
            // Prefers the live hero in preferredSlot, otherwise takes the live hero nearest that
            // rescue point, or null when none live. The later hero swap also needs the id to be
            // available, not played by another live hero, and accepted by AssignPlayer.
            var rescueHero = LiveHeroes().FirstOrDefault(h => h.PlayerIndex == preferredSlot)
                ?? LiveHeroes().OrderBy(h => ((Vector2)h.transform.position - Layout.RescuePoints[point])
                    .sqrMagnitude).FirstOrDefault();
            // Если живых героев меньше, чем подключённых игроков, спасение
            // не меняет героя у спасающего.
            bool dynamicLobby = LiveHeroes().Length < Enumerable.Range(0, PlayerCount)
                .Count(slot => !Run.IsPlayerDetached(slot));
            // Вернуть выбывших игроков до смены героя.
            if (rescueHero) ReviveMissing();
            // Спасённый герой достаётся спасающему, если им не управляет
            // другой живой игрок.
            if (!dynamicLobby && rescueHero && id != null
                && Run.IsAvailable(id)
                && !LiveHeroes().Any(h =>
                    h.PlayerIndex != rescueHero.PlayerIndex
                    && HeroCatalog.Prototype[(int)h.Hero].Id == id)
                && Run.AssignPlayer(rescueHero.PlayerIndex, id) != null)
                rescueHero.ChangeHero(HeroFromId(id));
            // Saves again here because the hero assignment above may have changed the run.
            if (story) story.Signal("RescuePoint", "rescue:" + point);
            SaveRun(false);
            RefreshMarkers();
            audio.Play("rescue");
            Notify(Text("РАЗЛОМ ЗАКРЫТ — СОЮЗНИК СПАСЁН!", "RIFT CLOSED — ALLY RESCUED!"));
            foreach (var saved in LiveHeroes())
                if (IsCompanion(saved.PlayerIndex))
                    RuntimeBotQuip.Request(saved, BotFaction.Allied, BotQuipContext.Rescue, Russian);
        }

        /// <summary>
        /// Guards run in order: disconnected online seat, conquest, detached player, hero already
        /// alive, and respawn blocked. Only a blocked respawn marks the slot for a later personal
        /// revive. A null id from AssignPlayer means no hero is free, and the slot stays empty.
        /// </summary>
        void ReviveSlot(int slot)
        {
            if (OnlineInputs != null && !OnlineRoster.Connected(slot))
            {
                // No connected player in this seat: nothing to revive.
                return;
            }
            if (IsConquestActive)
                return;
            if (Run.IsPlayerDetached(slot))
                return;
            if (LiveHeroes().Any(h => h.PlayerIndex == slot))
                return;
            if (!CanRespawnPlayer(slot))
            {
                // Респаун сейчас недоступен: отметить слот для
                // персонального возрождения позже.
                pendingPersonalRevive[slot] = true;
                return;
            }
            string id = Run.AssignPlayer(slot);
            if (id != null) SpawnHero(slot, id);
        }

        void ReviveMissing()
        {
            for (int i = 0; i < PlayerCount; i++) ReviveSlot(i);
        }

        /// <summary>
        /// Hidden heroes are never chosen, and the result is null when no visible hero lives.
        /// </summary>
        public PrototypeHeroController NearestHero(Vector2 point)
            => LiveHeroes().Where(h => !h.Hidden)
               .OrderBy(h => ((Vector2)h.transform.position - point).sqrMagnitude)
               .FirstOrDefault();

        /// <summary>
        /// The arena and team combat handlers can consume the death first; otherwise normal party
        /// death handling runs.
        /// </summary>
        public void HeroDied(PrototypeHeroController hero)
        {
            if (ArenaNativeDeath060(hero))
                return;
            if (CombatTeams.NotifyDeath(hero, hero.LastDamageSource))
                return;
            HeroEquipmentDied(hero);
            if (CastleActive)
                RememberCastleFallenHero(hero);
            // The remaining companion heroes react to the loss with a short line.
            foreach (var mate in LiveHeroes())
                if (mate != hero && IsCompanion(mate.PlayerIndex))
                    RuntimeBotQuip.Request(mate, BotFaction.Allied, BotQuipContext.AllyDown, Russian);
            foreach (var enemy in PrototypeActor.All.OfType<PrototypeEnemy>())
                enemy.Gloat(hero.transform.position);
            Run.MarkPlayerDead(hero.PlayerIndex);
            // Update consumes this only in Campaign mode while someone lives. A death at time 30.0
            // revives on the first such frame at or after 32.0.
            reviveAt[hero.PlayerIndex] = Time.time + 2.0f;
            SaveRun(false);
            audio.Play("death");
            Notify(Text("Игрок ", "Player ") + PartyPlayerNumber(hero.PlayerIndex)
                + Text(" выбыл", " is down"));
            // The party survives while any ally still fights.
            if (LiveHeroes().Length == 0 && !won)
            {
                // Inside the castle, a successful team recovery tick prevents defeat.
                if (!CastleActive || !TryCastleTeamRecoveryTick())
                    BeginDefeatPresentation();
            }
        }

        /// <summary>
        /// Keeps Playing true at time scale 1, so the world runs during the presentation until
        /// Update's defeat branch stops it at defeatMenuAt. Because of the guards, RecordDefeat
        /// counts once per presentation.
        /// </summary>
        void BeginDefeatPresentation()
        {
            // A personal pause, confirmation or upgrade screen must stay a
            // personal overlay. Never interrupt it with a shared loss panel.
            if (AnyPersonalMenuOpen)
                return;
            if (DefeatPresentationActive)
                return;
            assistance.RecordDefeat();
            DefeatPresentationActive = true;
            defeatMenuAt = Time.unscaledTime + DefeatPresentationSeconds;
            Playing = true;
            SetGameplayTimeScale(1f);
            extractionAt = 0;
            confirmMenu = false;
        }

        /// <summary>
        /// Touches neither Playing nor the time scale.
        /// </summary>
        void ResetDefeatPresentation()
        {
            DefeatPresentationActive = false;
            defeatMenuAt = 0f;
            confirmMenu = false;
        }

        public void EnemyDefeated()
        {
            Kills++;
            audio.Play("hit");
        }

        /// <summary>
        /// The castle reward applies only inside the castle, and invader unlocks are skipped in
        /// previews, the editor, its lobby and local matches.
        /// </summary>
        public void EnemyDefeated(PrototypeEnemy enemy)
        {
            EnemyDefeated();
            if (CastleActive)
                castleWorld.TryRewardDeath(enemy);
            TryRewardOptionalCampaignCleanup();
            if (enemy && !IsCustomMapPreview && !MapEditorOpen
                && !MapEditorLobbyRequested && !IsLocalMatchActive)
                UnlockLocalInvader(enemy.CatalogId);
        }

        public void BossDefeated()
        {
            // The bossDead guard counts the kill once; the flag then unlocks portal node shutdown
            // in AttemptInteraction.
            if (bossDead) return;
            bossDead = true;
            Kills++;
            TryRewardOptionalCampaignCleanup();
            if (story) story.Signal("DefeatBoss", "boss");
            SaveRun(false);
            audio.Play("boss_down");
            Notify(Text("Отключите портальный узел: E / USE", "Shut down the portal node: E / USE"));
        }
    }
}
