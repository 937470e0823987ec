/*
 * Runs the local player lobby, drop-in and drop-out during a run, and two persisted settings.
 * Players join by keyboard, touch or gamepad into slots numbered in join order, and a leave shifts
 * the later slots down by one. Confirming the lobby starts a campaign, castle, map-editor,
 * local-match or conquest flow. In a run, a join takes the first detached slot, else the first
 * companion slot, else adds a new player, and a leave detaches the slot but keeps the hero body.
 * TickPlayerLobby and CheckDropInPlayers poll input each frame and turn presses into these join
 * and leave calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Audio;
using Syvotix.World;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        private const string AssistanceKey = "Syvotix.Assistance.v1";
        private const string ScreenShakeKey = "Syvotix.ScreenShake.v1";

        /// <summary>
        /// The getter defaults to enabled (1) when the key is absent. The setter writes the value,
        /// saves prefs at once and reports a local settings commit.
        /// </summary>
        public bool AssistanceEnabled
        {
            get => PlayerPrefs.GetInt(AssistanceKey, 1) != 0;
            set
            {
                PlayerPrefs.SetInt(AssistanceKey, value ? 1 : 0);
                PlayerPrefs.Save();
                SyvotixSettingsSnapshot.NotifyLocalCommit();
            }
        }

        public float ScreenShakeIntensity
        {
            // Defaults to 0.75 and is clamped on both read and write, so a stored value outside
            // 0..1 still reads in range; for example, a stored 1.4 reads as 1.
            get => Mathf.Clamp01(PlayerPrefs.GetFloat(ScreenShakeKey, 0.75f));
            set
            {
                PlayerPrefs.SetFloat(ScreenShakeKey, Mathf.Clamp01(value));
                PlayerPrefs.Save();
                SyvotixSettingsSnapshot.NotifyLocalCommit();
            }
        }

        /// <summary>
        /// Uses the mode of the current run when one exists, otherwise the mode selected in the
        /// menu.
        /// </summary>
        public float AssistanceAmount => assistance.Amount(AssistanceEnabled, Difficulty, Run?.Mode ?? selectedMode);

        public MvpDifficultyProfile EffectiveDifficultyProfile
        {
            get
            {
                float amount = AssistanceAmount;
                // The profile is rebuilt only when none exists or the assistance amount or
                // difficulty has changed since the last build. Toggling assistance changes the
                // amount and so forces a rebuild on the next read.
                if (effectiveProfile == null || effectiveAmount != amount || effectiveDifficulty != Difficulty)
                {
                    effectiveAmount = amount;
                    effectiveDifficulty = Difficulty;
                    effectiveProfile = MvpDifficultyProfile.For(Difficulty).WithAssistance(amount);
                }
                return effectiveProfile;
            }
        }

        public void OpenPlayerLobby()
        {
            OpenPlayerLobby(CurrentSaveSlot);
        }

        /// <summary>
        /// If a local match is running it is exited first. If it is still active afterwards, the
        /// call stops before any lobby state changes.
        /// </summary>
        public void OpenPlayerLobby(int saveSlot)
        {
            campaignShellLobbyReturn = false;
            if (IsLocalMatchActive)
            {
                ExitLocalMatch(false);
                if (IsLocalMatchActive) return;
            }
            CancelLocalLobby();
            activeSupplyDrops = LocalSupplyDrops.None;
            EnsureInitialized();
            // The run is saved while the previous save slot is still selected, before
            // SelectSaveSlot switches slots below.
            SaveRun(false);
            LeaveConquestMode();
            deployment?.Dispose();
            deployment = null;
            ResetCampaignHeroLobby(true);
            // The current device mapping and save slot are recorded before switching, so
            // CancelPlayerLobby can restore them.
            lobbyPreviousDevices = MvpInput.CapturePlayerDevices();
            lobbyPreviousSlot = CurrentSaveSlot;
            SelectSaveSlot(saveSlot);
            Playing = false;
            SetGameplayTimeScale(0f);
            controlsMenu = false;
            menu = false;
            IsPlayerLobby = true;
            CastleLobbyRequested = false;
            LobbyPlayerCount = 0;
            LobbyCompanionCount = 0;
            ResetUniversalPartyMenu();
            MvpInput.BeginExplicitPlayerDevices();
            ResetLobbyReadiness();
            menuFocus = 0;
        }

        /// <summary>
        /// Caps companions at the seats left out of four; for example, 3 humans and a request for 2
        /// gives 1. A continuing campaign or a resumed conquest keeps its saved party and ignores
        /// the call. Companion choices are regenerated and readiness reset only when the count
        /// actually changes.
        /// </summary>
        public void ConfigureLobbyCompanions(int count)
        {
            if (ContinuingCampaignLobby) return;
            if (IsConquestLobby && conquestLobbyResume != null) return;
            int value = Mathf.Clamp(count, 0, 4 - LobbyPlayerCount);
            if (value != LobbyCompanionCount)
            {
                NewLobbyCompanionChoices(LobbyCompanionCount, value);
                ResetLobbyReadiness();
            }
            LobbyCompanionCount = value;
        }

        /// <summary>
        /// Checks run in this order: not online, all humans ready, then delegation for local-match
        /// and conquest lobbies. Only after that come the campaign checks: participant policy, and
        /// a writable save slot unless a castle or editor start was requested.
        /// </summary>
        public bool ConfirmPlayerLobby()
        {
            if (universalOnline) return false;
            if (!AllJoinedHumansReady()) return false;
            if (IsLocalMatchLobby) return ConfirmLocalMatchLobby();
            if (IsConquestLobby) return ConfirmConquestLobby();
            if (!IsPlayerLobby || !CampaignParticipantPolicy.CanConfirmLobby(LobbyPlayerCount, LobbyCompanionCount, GameplayRules.AllowBotOnlyTests) ||
                (!CastleLobbyRequested && !MapEditorLobbyRequested && !MvpSaveStore.CanWriteRun(CurrentSaveSlot))) return false;
            // Every joined slot needs a device, and in gamepads-only mode a keyboard slot blocks
            // confirmation.
            for (int slot = 0; slot < LobbyPlayerCount; slot++)
                if (!MvpInput.HasPlayerDevice(slot) || (MvpInput.GamepadsOnly && MvpInput.IsKeyboardSlot(slot)))
                {
                    Notify(Text("Подключите устройства игроков", "Connect the players' devices"));
                    return false;
                }
            if (CastleLobbyRequested)
            {
                var started = StartCastleRun(castleHero, LobbyCompanionCount, 0, true, LobbyPlayerCount, true);
                if (started) CastleLobbyRequested = false;
                return started;
            }
            if (MapEditorLobbyRequested) return StartMapEditorTest();
            if (ContinuingCampaignLobby) return ConfirmSavedCampaignPlayerLobby();
            // The fresh run is sized for humans plus companions; for example, 2 humans and 1
            // companion give 3 players. Hero choices are applied before Run is replaced, so a
            // failure leaves the current run in place.
            var next = CreateFreshSquadRun(LobbyPlayerCount + LobbyCompanionCount);
            if (!ApplyCampaignHeroChoices(next)) return false;
            RememberCampaignLobbyChoices();
            ClearMission();
            assistance.Reset();
            RuntimeBotQuip.ResetSession();
            Run = next;
            // Slots from LobbyPlayerCount upward are the companion seats, so with 2 humans in a
            // 3-player run, slot 2 becomes a companion.
            for (int i = LobbyPlayerCount; i < PlayerCount; i++) Run.SetCompanion(i, true);
            IsPlayerLobby = false;
            OpenMissionSelection();
            SaveRun(false);
            return true;
        }

        public void CancelPlayerLobby()
        {
            // A map-editor lobby returns straight to the editor, without restoring the save slot
            // or the devices.
            if (MapEditorLobbyRequested)
            {
                ReturnToMapEditor();
                return;
            }
            RememberCampaignLobbyChoices();
            PersistLocalLobbyOnCancel();
            LeaveConquestMode();
            CancelLocalLobby();
            ResetCampaignHeroLobby(true);
            // Restores the slot and devices recorded when the lobby opened.
            SelectSaveSlot(lobbyPreviousSlot);
            MvpInput.RestorePlayerDevices(lobbyPreviousDevices);
            IsPlayerLobby = false;
            CastleLobbyRequested = false;
            menu = true; menuFocus = 0; confirmMenu = false; ResetShellMenu(); ReturnToShellCampaignSlots();
        }

        public string LobbyDeviceLabel(int slot)
        {
            // Checks in priority order: touch, primary keyboard, secondary keyboard, then a
            // connected or disconnected gamepad.
            if (MvpInput.IsTouchSlot(slot)) return Text("Сенсор", "Touch");
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary)) return Text("Клавиатура · левая / соло", "Keyboard · left / solo");
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)) return Text("Клавиатура · правая", "Keyboard · right");
            return MvpInput.GamepadForSlot(slot) == null ? Text("Устройство отключено", "Device disconnected") : Text("Геймпад", "Gamepad");
        }

        public bool TryJoinLobbyKeyboard(LocalKeyboardRole role = LocalKeyboardRole.Primary)
        {
            // Rejects the join when gamepads-only mode is on, outside the lobby, when the lobby is
            // full, or when the role is already taken. It also rejects when no keyboard exists,
            // except that the primary role may still join when a touchscreen is present.
            if (MvpInput.GamepadsOnly || !IsPlayerLobby || LobbyPlayerCount >= LobbyHumanCapacity ||
                MvpInput.KeyboardSlotForRole(role) >= 0 || (Keyboard.current == null &&
                (role != LocalKeyboardRole.Primary || Touchscreen.current == null))) return false;
            // The new slot is the current count, and the post-increment makes the count include it
            // before the join steps run.
            int slot = LobbyPlayerCount++;
            // Re-applying the companion count re-clamps it to the seats now left; for example, 1
            // human with 3 companions becomes 2 humans with 2.
            MvpInput.AssignKeyboard(slot, role); MarkTeamAction(slot); RegisterUniversalHumanJoin(slot); ResetLobbyReadiness(); CampaignCharacterLobbyJoined(slot); ConfigureLobbyCompanions(LobbyCompanionCount);
            LocalLobbyJoined(slot);
            return true;
        }

        public bool TryJoinLobbyTouch()
        {
            Touchscreen touch = Touchscreen.current;
            // Only one touch slot is allowed, and the touchscreen must be added and enabled.
            if (!IsPlayerLobby || LobbyPlayerCount >= LobbyHumanCapacity || MvpInput.TouchSlot >= 0 ||
                touch == null || !touch.added || !touch.enabled) return false;
            int slot = LobbyPlayerCount++;
            MvpInput.AssignTouchPrimary(slot, touch); MarkTeamAction(slot); RegisterUniversalHumanJoin(slot); ResetLobbyReadiness(); CampaignCharacterLobbyJoined(slot); ConfigureLobbyCompanions(LobbyCompanionCount);
            LocalLobbyJoined(slot);
            return true;
        }

        public bool TryJoinLobbyGamepad(Gamepad pad)
        {
            // A pad that already owns a lobby slot cannot join a second time.
            if (!IsPlayerLobby || LobbyPlayerCount >= LobbyHumanCapacity || pad == null ||
                !pad.added || !pad.enabled || Enumerable.Range(0, LobbyPlayerCount).Any(i => MvpInput.GamepadForSlot(i) == pad)) return false;
            int slot = LobbyPlayerCount++;
            MvpInput.AssignGamepad(slot, pad); MarkTeamAction(slot); RegisterUniversalHumanJoin(slot); ResetLobbyReadiness(); CampaignCharacterLobbyJoined(slot); ConfigureLobbyCompanions(LobbyCompanionCount);
            LocalLobbyJoined(slot);
            return true;
        }

        public bool TryLeaveLobbyPlayer(int slot)
        {
            // The cards list is grown to the full party size before removal, so the removed index
            // exists.
            if (!IsPlayerLobby || slot < 0 || slot >= LobbyPlayerCount) return false;
            universalCards.EnsureCount(LobbyPlayerCount + LobbyCompanionCount);
            universalCards.Remove(slot);
            // Slot-to-device ids, keyboard roles and the touch slot are read before explicit
            // device mode begins, since the slots are reassigned from these copies.
            var retained = MvpInput.CapturePlayerDevices();
            int primary = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary);
            int secondary = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary);
            int touched = MvpInput.TouchSlot;
            var touch = MvpInput.TouchscreenForSlot(touched);
            MvpInput.BeginExplicitPlayerDevices();
            // Compacts the slots: with players 0, 1 and 2, removing 1 moves old slot 2 to slot 1.
            // A gamepad is reassigned only if a pad with the saved device id is still present.
            // Each moved slot has its actions suppressed this frame, so the press that caused the
            // leave does not act on the new slot.
            for (int old = 0; old < LobbyPlayerCount; old++)
            {
                if (old == slot) continue;
                int next = old > slot ? old - 1 : old;
                if (old == touched && touch != null) MvpInput.AssignTouchPrimary(next, touch);
                else if (old == primary) MvpInput.AssignKeyboard(next, LocalKeyboardRole.Primary);
                else if (old == secondary) MvpInput.AssignKeyboard(next, LocalKeyboardRole.Secondary);
                else if (retained.TryGetValue(old, out int deviceId)) { var pad = Gamepad.all.FirstOrDefault(p => p.deviceId == deviceId); if (pad != null) MvpInput.AssignGamepad(next, pad); }
                MvpInput.SuppressPlayerActionsThisFrame(next);
            }
            ResetLobbyReadiness();
            LobbyPlayerCount--;
            ShiftLocalLobbyAfterLeave(slot);
            // For a fresh conquest lobby, the chosen ids shift down one place and the freed last
            // entry is reset to the native id at index 3.
            ShiftCampaignHeroChoicesAfterLeave(slot); if (IsConquestLobby && conquestLobbyResume == null)
            {
                for (int i = slot; i < 3; i++) conquestLobbyIds[i] = conquestLobbyIds[i + 1];
                conquestLobbyIds[3] = ConquestRunState.NativeIds[3];
            }
            ConfigureLobbyCompanions(LobbyCompanionCount);
            MarkTeamAction(-1);
            return true;
        }

        /// <summary>
        /// Records the frame of the join or leave and closes any confirm prompt. Leaves pass -1 as
        /// the slot.
        /// </summary>
        private void MarkTeamAction(int slot)
        {
            lastJoinFrame = Time.frameCount;
            confirmMenu = false;
            MvpInput.SuppressPlayerActionsThisFrame(slot);
        }

        private void TickPlayerLobby()
        {
            // While the supply settings panel is open it takes all input, and back closes it
            // instead of leaving the lobby.
            if (IsLocalMatchLobby && localSupplySettingsOpen)
            {
                UpdateMenuInput();
                if (MvpInput.MenuBackPressed) { localSupplySettingsOpen = false; menuFocus = 0; confirmMenu = false; }
                return;
            }
            // While names are being edited, only Enter or Escape is handled (both commit the
            // drafts), so typing does not join or leave players.
            if (IsLocalMatchLobby && LocalNameEditing)
            {
                if (Keyboard.current?.enterKey.wasPressedThisFrame == true ||
                    Keyboard.current?.escapeKey.wasPressedThisFrame == true) CommitLocalNameDrafts();
                confirmMenu = false; return;
            }
            var keyboard = Keyboard.current;
            // Space joins the primary keyboard and Enter the secondary, but only while party
            // navigation is inactive or nobody has joined, so these keys do not join players while
            // they are navigating.
            if (!universalPartyNavigationActive || LobbyPlayerCount == 0)
            {
                if (keyboard?.spaceKey.wasPressedThisFrame == true) TryJoinLobbyKeyboard(LocalKeyboardRole.Primary);
                if (keyboard?.enterKey.wasPressedThisFrame == true) TryJoinLobbyKeyboard(LocalKeyboardRole.Secondary);
            }
            if (Touchscreen.current?.touches.Any(touch => touch.press.wasPressedThisFrame) == true) TryJoinLobbyTouch();
            // When the role has no slot, the slot passed in is negative and TryLeaveLobbyPlayer
            // rejects it.
            if (keyboard?.f10Key.wasPressedThisFrame == true)
                TryLeaveLobbyPlayer(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary));
            if (keyboard?.f11Key.wasPressedThisFrame == true)
                TryLeaveLobbyPlayer(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary));
            foreach (var pad in Gamepad.all)
            {
                // Finds the slot this pad owns, or -1. Select leaves an owned slot; Start, West or
                // South joins an unowned pad.
                int slot = Enumerable.Range(0, LobbyPlayerCount).Where(i => MvpInput.GamepadForSlot(i) == pad).DefaultIfEmpty(-1).First();
                if (slot >= 0 && pad.selectButton.wasPressedThisFrame) TryLeaveLobbyPlayer(slot);
                else if (slot < 0 && (pad.startButton.wasPressedThisFrame || pad.buttonWest.wasPressedThisFrame || pad.buttonSouth.wasPressedThisFrame))
                    TryJoinLobbyGamepad(pad);
            }
            TickLobbyReadiness();
            TickLobbyStartCommand();
            UpdateMenuInput();
            // Back cancels the lobby only if no lobby action used up input this frame.
            if (LobbyActionConsumedThisFrame) { confirmMenu = false; return; }
            if (MvpInput.MenuBackPressed) { CancelPlayerLobby(); return; }
        }

        public bool TryJoinGamepad(Gamepad pad)
        {
            // Local matches and conquest have their own join paths.
            if (IsLocalMatchActive) return TryLocalMatchJoin(pad, null);
            if (IsConquestActive) return TryConquestJoin(pad, null);
            // Rejects a pad that already drives an active human slot.
            if (pad == null || !pad.added || !CanJoinTeam() ||
                Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && !IsCompanion(i) && MvpInput.GamepadForSlot(i) == pad)) return false;
            // The existing implicit mapping is fixed as explicit assignments before the new device
            // is bound, so current players keep their devices.
            CaptureLegacyTeamDevices();
            int slot = ClaimHumanSlot();
            if (slot < 0) return false;
            MvpInput.AssignGamepad(slot, pad);
            CompleteHumanJoin(slot);
            return true;
        }

        public bool TryJoinKeyboard(LocalKeyboardRole role = LocalKeyboardRole.Primary)
        {
            if (IsLocalMatchActive) return TryLocalMatchJoin(null, role);
            if (IsConquestActive) return TryConquestJoin(null, role);
            if (MvpInput.GamepadsOnly || !CanJoinTeam() || MvpInput.KeyboardSlotForRole(role) >= 0 ||
                (Keyboard.current == null && (role != LocalKeyboardRole.Primary || Touchscreen.current == null))) return false;
            CaptureLegacyTeamDevices();
            int slot = ClaimHumanSlot();
            if (slot < 0) return false;
            MvpInput.AssignKeyboard(slot, role);
            CompleteHumanJoin(slot);
            return true;
        }

        private bool CanJoinTeam()
        {
            // Joining needs a live, unfinished run and no open menu, except the squad menu opened
            // from pause while not playing. It is also blocked in the lobby, during the defeat
            // presentation and after a win.
            return Run != null && !Run.Failed && !Run.Completed && (!menu || (squadMenu && settingsOpenedFromPause && !Playing)) &&
                   !IsPlayerLobby && !DefeatPresentationActive && !won;
        }

        private void CaptureLegacyTeamDevices()
        {
            // Does nothing once routing is explicit. Otherwise it snapshots the primary keyboard
            // slot and the pads of active human slots, then re-assigns them explicitly.
            if (MvpInput.ExplicitDeviceRouting) return;
            int primary = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary);
            var pads = new Dictionary<int, Gamepad>();
            for (int slot = 0; slot < PlayerCount; slot++)
                if (IsTeamSlotActive(slot) && !IsCompanion(slot)) { var pad = MvpInput.GamepadForSlot(slot); if (pad != null) pads[slot] = pad; }
            MvpInput.BeginExplicitPlayerDevices();
            if (primary >= 0 && IsTeamSlotActive(primary) && !IsCompanion(primary)) MvpInput.AssignKeyboard(primary, LocalKeyboardRole.Primary);
            foreach (var item in pads) MvpInput.AssignGamepad(item.Key, item.Value);
        }

        private int ClaimHumanSlot()
        {
            // The first detached slot decides the result: if reattaching fails, -1 is returned
            // without trying companion slots or adding a player.
            for (int i = 0; i < PlayerCount; i++)
                if (Run.IsPlayerDetached(i)) return Run.ReattachPlayer(i) ? i : -1;
            for (int i = 0; i < PlayerCount; i++)
                if (IsCompanion(i)) { Run.SetCompanion(i, false); return i; }
            int added = PlayerCount;
            // The added slot index is the player count taken before AddPlayer; for example, 3
            // players give slot 3.
            return Run.AddPlayer(false) ? added : -1;
        }

        private void CompleteHumanJoin(int slot)
        {
            slotHadDevice[slot] = true;
            reviveAt[slot] = 0f;
            MarkTeamAction(slot);
            var hero = LiveHeroes().FirstOrDefault(h => h.PlayerIndex == slot);
            // A live hero here was a companion, so its bot component is disabled and destroyed.
            if (hero)
            {
                // A newly human pilot drops any bot-only pressure that was
                // captured before they had a controller. Disabling the
                // companion prevents it from writing one more neutral axis on
                // its next queued Update, then the next sample is human-only.
                hero.CancelPendingPlayerInput();
                var bot = hero.GetComponent<RuntimeHeroCompanion>();
                if (bot) { bot.enabled = false; Destroy(bot); }
            }
            else if (Layout != null)
            {
                // A null hero id leaves the slot without a body until later.
                string heroId = Run.AssignPlayer(slot, null);
                if (heroId != null)
                {
                    // A detached body that is still alive is reclaimed at its current
                    // position, without a visible respawn or teleport.
                    if (detachedBodies.TryGetValue(slot, out var detachedBody) && detachedBody && detachedBody.Alive)
                    {
                        Vector3 bodyPosition = detachedBody.transform.position;
                        hero = detachedBody;
                        hero.CancelPendingPlayerInput();
                        hero.gameObject.SetActive(true);
                        hero.Body.position = bodyPosition;
                        hero.transform.position = bodyPosition;
                    }
                    else
                    {
                        hero = SpawnHero(slot, heroId);
                    }
                    // Reattaching a player restores their selected hero, current charges,
                    // and equipped armor.
                    if (!detachedBodies.ContainsKey(slot) && detachedHeroes.TryGetValue(slot, out var saved)) { hero.ChangeHero(saved.Hero); hero.RestoreChargeState(saved.Charges); hero.RestoreUpgradeArmor(saved.UpgradeArmor); }
                    // A logged-in pilot should feel like they arrived AT the castle,
                    // like their teammates.
                    var anchor = LiveHeroes().FirstOrDefault(h => h != hero && !IsCompanion(h.PlayerIndex));
                    // In the castle, the hero is placed on floor near a human teammate, else any
                    // other hero, else its own position. Elsewhere it is placed only when a human
                    // anchor exists, at a safe spot at the anchor's x.
                    if (CastleActive)
                    {
                        var nearest = anchor ? anchor : LiveHeroes().FirstOrDefault(h => h != hero);
                        var reference = nearest ? nearest.Body.position : hero.Body.position;
                        hero.Body.position = CastleJoinPosition(reference);
                        hero.transform.position = hero.Body.position;
                    }
                    else if (anchor)
                    {
                        hero.Body.position = SafePosition(anchor.Body.position.x);
                        hero.transform.position = hero.Body.position;
                    }
                    // Clears any velocity carried over from the moved or reused body.
                    hero.Body.linearVelocity = Vector2.zero;
                }
            }
            detachedBodies.Remove(slot);
            detachedHeroes.Remove(slot);
            if (hero)
            {
                HeroEquipmentControlTaken(hero);
                // Replaces any earlier saved state for this slot with the hero's current state.
                savedHeroes.RemoveAll(h => h.Slot == slot);
                savedHeroes.Add(new HeroState(hero));
            }
            // Resumes play only if the team was paused while playing and a hero now exists.
            if (waitingForTeam && hero)
            {
                waitingForTeam = false;
                Playing = true;
                SetGameplayTimeScale(1f);
            }
            BeginLevelEntryForPlayer(slot);
            SaveRun(false);
            Notify(Text("Игрок присоединился: P", "Player joined: P") + PartyPlayerNumber(slot));
        }

        /// <summary>Finds a real floor position near the reference point.
        /// It tries the reference itself, then the recovery anchors nearest first,
        /// then the spawn, then a full floor scan, and only then falls back to the spawn.</summary>
        private Vector2 CastleJoinPosition(Vector2 reference)
        {
            if (TryStandingPosition(reference, out var safe)) return safe;
            foreach (var anchor in Layout.RecoveryAnchors.OrderBy(a => (a - reference).sqrMagnitude))
                if (TryStandingPosition(anchor, out safe)) return safe;
            if (TryStandingPosition(Layout.Spawn, out safe)) return safe;
            // Scans rows bottom up for a solid tile with two open tiles above it, skipping the
            // outer columns. For example, solid at (5, 2) with (5, 3) and (5, 4) open gives (5.5,
            // 3.61).
            for (int row = 0; row < World.Height - 3; row++)
                for (int x = 1; x < World.Width - 1; x++)
                    if (World.IsSolid(x, row) && !World.IsSolid(x, row + 1) && !World.IsSolid(x, row + 2))
                        return new Vector2(x + 0.5f, row + 1.61f);
            return Layout.Spawn;
        }

        public bool TryLeavePlayer(int slot)
        {
            if (IsLocalMatchActive) return TryLeaveLocalParticipant(slot);
            if (IsConquestActive) return TryLeaveConquestPlayer(slot);
            // Companion, inactive and lobby slots cannot leave by this path.
            if (Run == null || IsPlayerLobby || !IsTeamSlotActive(slot) || IsCompanion(slot)) return false;
            var hero = LiveHeroes().FirstOrDefault(h => h.PlayerIndex == slot);
            // A seated cockpit is part of the player, not loose level equipment.
            // Explicit leave may detach it, but never drop a separate competitive pickup.
            if (hero && hero.MountedEquipment && !hero.MountedEquipment.ReleaseSeatForTeamLeave(hero)) return false;
            CaptureLegacyTeamDevices();
            if (hero)
            {
                // The run slot is pointed at the hero's current catalog id.
                Run.AssignPlayer(slot, HeroCatalog.Prototype[(int)hero.Hero].Id);
                // The saved state and body are used by CompleteHumanJoin when this slot rejoins.
                detachedHeroes[slot] = new HeroState(hero);
                // The body stays as a teammate, but its carried pickup is dropped.
                detachedBodies[slot] = hero;
                RuntimeWeaponPickup.TryDrop(hero);
                hero.CancelPendingPlayerInput();
            }
            if (!Run.DetachPlayer(slot)) return false;
            ClearPersonalMenuSlot(slot);
            MvpInput.ReleasePlayerDevice(slot);
            slotHadDevice[slot] = false;
            reviveAt[slot] = 0f;
            MarkTeamAction(-1);
            if (hero) hero.gameObject.SetActive(false);
            // An empty human team pauses the world, unless the party is a bot-only test.
            bool anyHuman = Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && !IsCompanion(i));
            // waitingForTeam records whether the game was playing, so a later join resumes only a
            // session that was running.
            if (!anyHuman && !BotOnlyTestParty) { waitingForTeam = Playing; Playing = false; SetGameplayTimeScale(0f); }
            SaveRun(false);
            Notify(Text("Игрок вышел: P", "Player left: P") + PartyPlayerNumber(slot));
            return true;
        }

        private void CheckDropInPlayers()
        {
            // F10 and F11 leave the primary and secondary keyboard slots.
            if (Keyboard.current?.f10Key.wasPressedThisFrame == true) TryLeavePlayer(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary));
            if (Keyboard.current?.f11Key.wasPressedThisFrame == true) TryLeavePlayer(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary));
            // In a run, Start or West joins but South does not, unlike the lobby. Select on an
            // owned pad leaves.
            foreach (var pad in Gamepad.all)
            {
                int owner = -1;
                for (int i = 0; i < PlayerCount; i++)
                    if (IsTeamSlotActive(i) && !IsCompanion(i) && MvpInput.GamepadForSlot(i) == pad) { owner = i; break; }
                if (owner >= 0 && pad.selectButton.wasPressedThisFrame) TryLeavePlayer(owner);
                else if (pad.startButton.wasPressedThisFrame || pad.buttonWest.wasPressedThisFrame) TryJoinGamepad(pad);
            }
        }

        public bool CastleLobbyRequested { get; private set; }

        public MvpRunState CreateFreshSquadRun(int count, bool randomTestHeroes = true)
        {
            EnsureInitialized();
            // Uses the selected difficulty and mode after initialization has run.
            return CreateFreshSquadRun(selectedDifficulty, selectedMode, count, randomTestHeroes);
        }

        /// <summary>Creates a run and, when random test heroes are enabled, recruits
        /// and assigns a random test challenger for each pilot.</summary>
        private MvpRunState CreateFreshSquadRun(MvpDifficulty difficulty, MvpLifeMode mode, int count, bool randomTestHeroes)
        {
            // Without random test heroes, the roster is the profile alone.
            if (!randomTestHeroes || !RandomTestHeroesEnabled)
                return MvpRunState.Create(difficulty, mode, count, profile);
            // The picker is created on first use and reused for later runs.
            string[] challengers = (testHeroPicker ?? (testHeroPicker = new TestHeroSelection())).NextHeroes(count);
            // The roster is the profile plus the challengers, any unavailable challenger is
            // recruited, and player i is given challengers[i].
            var next = MvpRunState.Create(difficulty, mode, count, profile.Concat(challengers));
            foreach (var heroId in challengers) if (!next.IsAvailable(heroId)) next.Recruit(heroId);
            for (int i = 0; i < count; i++) next.AssignPlayer(i, challengers[i]);
            return next;
        }

        private void OpenCastlePlayerLobby()
        {
            // OpenPlayerLobby clears the castle flag and companion count, so both are set after
            // it.
            OpenPlayerLobby(CurrentSaveSlot);
            CastleLobbyRequested = true;
            ConfigureLobbyCompanions(castleCompanions);
        }

        private static UnityEngine.Rect TouchRegion056(MvpTouchLayoutState state, int index)
        {
            // Index 12 maps to the move stick, 13 to the aim stick, and any other index to the
            // areas array.
            if (index == 12) return state.moveStick;
            if (index == 13) return state.aimStick;
            return state.areas[index];
        }

        private static void SetTouchRegion056(MvpTouchLayoutState state, int index, UnityEngine.Rect value)
        {
            if (index == 12) state.moveStick = value;
            else if (index == 13) state.aimStick = value;
            else state.areas[index] = value;
        }

        private static MvpTouchLayoutState CopyTouchDraft056(MvpTouchLayoutState state)
        {
            // Cloning the areas array lets edits to the copy leave the source layout unchanged.
            return new MvpTouchLayoutState
            {
                version = 2,
                areas = (UnityEngine.Rect[])state.areas.Clone(),
                moveStick = state.moveStick,
                aimStick = state.aimStick
            };
        }

        private static bool TouchCandidateFits056(MvpTouchLayoutState state, int selected, UnityEngine.Rect candidate)
        {
            // The candidate is validated on a copy, so a rejected rect leaves the state as it was.
            var candidateState = CopyTouchDraft056(state);
            SetTouchRegion056(candidateState, selected, candidate);
            return MvpTouchLayout.ValidateLayout(candidateState);
        }

    }
}
