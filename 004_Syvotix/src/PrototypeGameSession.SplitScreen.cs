/*
 * Handles several local-session jobs on one shared set of fields: finishing a dedicated mission
 * result, reloading saved settings, arranging up to four split-screen views, the squad and
 * supply-drop menus, timed supply drops and gamepad rumble. UpdateSplitCameras builds the ordered
 * list of active slots each frame and rebuilds the per-slot cameras only when that list or the
 * split decision changes; ResetSplitCameras tears that state down. The viewportSlots,
 * playerCameras, playerCameraCenters and playerLights arrays are indexed by player slot 0–3 and
 * are shared with the GUI layout and floating-origin shift code. Supply drops are two-stage:
 * TryScheduleSupplyDrop queues a pending drop with a warning cue, and TickSupplyDrops turns it
 * into a parachuted pickup two seconds later and also picks new drop sites on a 25-second cycle.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Resets assistance first so it is cleared even when CompleteRegionalEpisode takes over
        /// the completion and returns early; otherwise the level is completed and saved before the
        /// win screen state is set.
        /// </summary>
        private void ApplyNativeDedicatedCompletion()
        {
            assistance.Reset();
            if (CompleteRegionalEpisode()) return;
            Run.CompleteLevel(); SaveRun(false); won = true; Playing = false; menuFocus = 0; audio.Play("win");
            // Bot-only test parties do not stop on the win screen: unless the whole run is
            // complete, the next level loads at once and is saved again so the save points at the
            // new level.
            if (BotOnlyTestParty && !Run.Completed) { LoadLevel(); SaveRun(false); }
        }
        /// <summary>
        /// Captured completion leases are stopped before serverResultShutdown is cancelled.
        /// </summary>
        private void CancelServerResultBoundary()
        {
            StopCapturedCompletionLeases();
            serverResultShutdown.Cancel();
        }
        /// <summary>
        /// Returns the pending delivery task so the caller can await its end after cancellation, or
        /// a completed task when no delivery was started.
        /// </summary>
        public Task StopDedicatedCompletionAsync()
        {
            CancelServerResultBoundary();
            return serverResultDelivery ?? Task.CompletedTask;
        }
        /// <summary>
        /// Applies only to a dedicated online profile outside the arena. A result that is held but
        /// neither applying nor applied blocks a new attempt with an exception; an applied result
        /// clears the held, parked and applied flags and the captured completion so the next
        /// attempt starts fresh. A held result that is mid-application passes through without
        /// clearing.
        /// </summary>
        private void AuthorizeServerNextAttempt()
        {
            if (!DedicatedOnlineProfileAuthority || onlineArena) return;
            if (serverResultHeld && !serverResultApplying && !serverCompletionApplied)
                throw new InvalidOperationException("Outstanding completion blocks a new mission attempt.");
            if (serverCompletionApplied)
            {
                serverResultHeld = serverResultParked = serverCompletionApplied = false;
                serverCompletionCapture = null;
            }
        }
        public void RefreshImportedSettings()
        {
            // Language defaults to "ru", so Russian is on unless another language was saved.
            Russian = PlayerPrefs.GetString("ui.language", "ru") == "ru";
            gameplayRules = MvpGameplayRules.Load(); ResetLobbyReadiness(); nextFriendlyCollisionUpdate = 0f; TickFriendlyCollisions();
            localPreferences = null; desiredParty = null;
            // Buses are visited by integer index 0–4 cast to MvpAudioBus; a stored mute int counts
            // as muted for any nonzero value.
            if (audio) for (int bus = 0; bus < 5; bus++)
            {
                MvpAudioBus typed = (MvpAudioBus)bus;
                audio.SetBusVolume(typed, PlayerPrefs.GetFloat(AudioBusSettings.VolumeKey(typed), AudioBusSettings.DefaultVolume(typed)));
                audio.SetBusMuted(typed, PlayerPrefs.GetInt(AudioBusSettings.MuteKey(typed), 0) != 0);
            }
            // Display size and mode are only pushed where desktop display settings are supported;
            // the stored screenMode integer is cast directly to FullScreenMode.
            if (SyvotixDisplaySettings.DesktopSupported)
            {
                SettingsGraphics graphics = SyvotixSettingsSnapshot.Capture().graphics;
                SyvotixDisplaySettings.Apply(new SyvotixDisplaySettings.Size(graphics.width, graphics.height), (FullScreenMode)graphics.screenMode);
            }
        }
        public bool UsesSplitScreen => Run is not null && partySplitScreen;
        /// <summary>
        /// Returns at least 1 even when split is on but no viewport slots are recorded.
        /// </summary>
        public int LocalViewportCount => UsesSplitScreen ? Mathf.Max(1, viewportSlots.Count) : 1;
        /// <summary>
        /// Falls back to the shared gameCamera for slots outside 0–3 or whose camera is null or
        /// destroyed.
        /// </summary>
        public Camera CameraForPlayer(int slot) => slot is >= 0 and < 4 && playerCameras[slot] ? playerCameras[slot] : gameCamera;
        /// <summary>
        /// Normalized rectangles: count 0 or 1 gives the full screen, 2 gives left and right
        /// halves, 3 or 4 give a 2x2 grid. For index 3 of 4, x = 3 % 2 * .5 = .5 and y = 3 / 2 * .5
        /// = .5 using integer division; with three players the fourth quadrant stays empty.
        /// </summary>
        public static Rect LocalViewport(int index, int count)
        {
            if (count <= 1) return new Rect(0, 0, 1, 1); if (count == 2) return new Rect(index * .5f, 0, .5f, 1);
            return new Rect(index % 2 * .5f, index / 2 * .5f, .5f, .5f);
        }
        private bool UpdateSplitCameras()
        {
            // Active slots in slot order; AI companions get a view only when
            // BotSpectatorUsesSplitScreen is set.
            int[] ordered = Run is null ? Array.Empty<int>() : Enumerable.Range(0, PlayerCount).Where(i => IsTeamSlotActive(i) && (BotSpectatorUsesSplitScreen || !IsCompanion(i))).ToArray();
            // A rebuild is needed when the slot list or the split decision differs from the last
            // frame.
            bool shouldSplit = ResolvePartySplit(ordered); bool composition = !viewportSlots.SequenceEqual(ordered) || partySplitScreen != shouldSplit;
            if (composition)
            {
                // ResetSplitCameras clears viewportSlots, so AddRange stores exactly the new
                // ordered list.
                ResetSplitCameras(); partySplitScreen = shouldSplit; viewportSlots.AddRange(ordered);
                if (shouldSplit)
                    for (int local = 0; local < ordered.Length; local++)
                    {
                        int slot = ordered[local]; Camera camera;
                        // The first viewport reuses gameCamera; every further one gets a new child
                        // object copying gameCamera's settings.
                        if (local == 0) camera = gameCamera;
                        else
                        {
                            var host = new GameObject("Local viewport P" + (slot + 1)); host.transform.SetParent(transform, false);
                            // targetTexture is cleared so the copy draws to the screen, and depth
                            // rises with the local index so later viewports draw after earlier
                            // ones.
                            camera = host.AddComponent<Camera>(); camera.CopyFrom(gameCamera); camera.targetTexture = null; camera.depth = gameCamera.depth + local;
                            host.AddComponent<MvpPixelCamera>();
                        }
                        // Centers start at the shared camera center; because composition is true
                        // this frame, they are snapped to each actor further down.
                        playerCameras[slot] = camera; playerCameraCenters[slot] = cameraCenter;
                        camera.GetComponent<MvpPixelCamera>().SetViewport(LocalViewport(local, ordered.Length));
                        camera.orthographicSize = PrototypeCameraDisplay.NormalizedOrthographicSize(InitialCameraHalfHeight);
                    }
                worldBackdrop?.BindViewports(shouldSplit ? ordered.Select(CameraForPlayer) : new[] { gameCamera });
            }
            // With no active slot the method returns false, after any teardown above has run.
            if (ordered.Length == 0) return false;
            if (!shouldSplit)
            {
                // The handheld vanilla assist is only considered with exactly one viewed player
                // and a requested bounded assist; otherwise the default resolution is used.
                VanillaAssistResolution vanillaAssist = ordered.Length == 1 && PrototypeCameraDisplay.BoundedVanillaAssistFor(gameRules) is { } requested
                    ? PrototypeCameraDisplay.ResolveVanillaHandheldAssist(requested, Layout.Height, Screen.width, Screen.height)
                    : default;
                if (vanillaAssist.Usable)
                {
                    pixelCamera.usesVanillaCropGeometry = true;
                    // When the assist is available the stable zoom follows the camera's live
                    // orthographic size; otherwise a fallback provider is used.
                    pixelCamera.stableZoomProvider = vanillaAssist.Available ? () => pixelCamera.cam.orthographicSize
                        : PrototypeCameraDisplay.OptionalVanillaAssistFallbackProvider();
                    pixelCamera.SetViewport(PrototypeCameraDisplay.VanillaAssistViewport(new Vector2(Screen.width, Screen.height),
                        PrototypeCameraDisplay.NormalizedOrthographicSize(InitialCameraHalfHeight), vanillaAssist));
                }
                else pixelCamera.SetViewport(new Rect(0, 0, 1, 1));
                // composition is passed on so the shared camera can react to a roster change in
                // the same frame.
                FollowSharedPartyCamera(ordered, composition); return true;
            }
            // Shake decays linearly at 2.4 per second of unscaled time, so a shake of 1 is gone
            // after about 0.42 s.
            LiveHeroes(); cameraShake = Mathf.MoveTowards(cameraShake, 0, Time.unscaledDeltaTime * 2.4f);
            for (int local = 0; local < ordered.Length; local++)
            {
                // Cameras destroyed outside this method are skipped rather than recreated here.
                int slot = ordered[local]; Camera camera = playerCameras[slot]; if (!camera) continue;
                // Background colour and viewport are reapplied every frame so split views keep
                // matching the main camera.
                camera.backgroundColor = gameCamera.backgroundColor; camera.GetComponent<MvpPixelCamera>().SetViewport(LocalViewport(local, ordered.Length));
                // Only non-first viewports get a lighting object; it is created once per slot and
                // kept until ResetSplitLighting destroys it.
                if (local > 0 && surfaceLighting && playerLights[slot] == null) playerLights[slot] = surfaceLighting.CreateViewportLighting(camera);
                PrototypeActor actor = CampaignParticipantActor(slot);
                if (actor && actor.Alive && actor.Body)
                {
                    if (actor is PrototypeHeroController hero) _ = hero.Facing; else if (actor is PrototypeEnemy enemy) _ = enemy.Facing;
                    // The target is clamped so the view stays inside the layout; Mathf.Max keeps
                    // the range valid when the level is narrower than the view. For halfHeight 5
                    // and aspect 1.6, halfWidth is 8, so on a 100-wide layout x is kept in 8–92;
                    // the view sits 3 units above the actor in the castle and 1.8 elsewhere.
                    float halfHeight = camera.orthographicSize, halfWidth = halfHeight * camera.aspect;
                    Vector3 target = new(Mathf.Clamp(actor.Body.position.x, halfWidth, Mathf.Max(halfWidth, Layout.Width - halfWidth)),
                        Mathf.Clamp(actor.Body.position.y + (CastleActive ? 3f : 1.8f), halfHeight, Mathf.Max(halfHeight, Layout.Height - halfHeight)), -10f);
                    // A rebuild snaps the camera to its target; otherwise it eases toward it at a
                    // frame-rate-independent rate of 1 - e^(-9·dt), about 0.14 of the gap per
                    // frame at 60 fps.
                    if (composition) playerCameraCenters[slot] = target;
                    else playerCameraCenters[slot] = Vector3.Lerp(playerCameraCenters[slot], target, 1f - Mathf.Exp(-9f * Time.unscaledDeltaTime));
                }
                // The shake offset is added only to the camera transform, not the stored center,
                // so smoothing is not disturbed; the slot term shifts the phase so each view
                // shakes differently.
                camera.transform.position = playerCameraCenters[slot] + (Playing
                    ? new Vector3(Mathf.Sin(Time.unscaledTime * 137f + slot), Mathf.Cos(Time.unscaledTime * 173f + slot), 0) * cameraShake * ScreenShakeIntensity : Vector3.zero);
            }
            cameraCenter = gameCamera.transform.position; return true;
        }
        /// <summary>
        /// Each light is disconnected before its object is destroyed, and the slot is nulled so
        /// UpdateSplitCameras can create it again.
        /// </summary>
        private void ResetSplitLighting()
        {
            for (int slot = 0; slot < 4; slot++)
            {
                if (playerLights[slot]) { playerLights[slot].Disconnect(); Destroy(playerLights[slot].gameObject); playerLights[slot] = null; }
            }
        }
        /// <summary>
        /// gameCamera is never destroyed, only unassigned. Extra cameras are deactivated first
        /// because Destroy takes effect at the end of the frame. Clearing viewportSlots and the
        /// split flag makes the next UpdateSplitCameras see a composition change.
        /// </summary>
        private void ResetSplitCameras()
        {
            ResetSplitLighting();
            for (int slot = 0; slot < 4; slot++)
            {
                if (playerCameras[slot] && playerCameras[slot] != gameCamera) { playerCameras[slot].gameObject.SetActive(false); Destroy(playerCameras[slot].gameObject); }
                playerCameras[slot] = null;
            }
            if (pixelCamera) pixelCamera.SetViewport(new Rect(0, 0, 1, 1));
            viewportSlots.Clear(); partySplitScreen = false;
        }
        /// <summary>
        /// Moves all per-slot camera state by a floating-origin offset, unused slots included.
        /// gameCamera itself is left to the caller, and castle reference points move only for slots
        /// with a pending personal revive.
        /// </summary>
        private void ShiftSplitCameras(Vector2 delta)
        {
            for (int i = 0; i < 4; i++)
            {
                playerCameraCenters[i] += (Vector3)delta;
                if (pendingPersonalRevive[i]) pendingCastleReference[i] += delta;
                if (playerCameras[i] && playerCameras[i] != gameCamera) playerCameras[i].transform.position += (Vector3)delta;
                if (playerLights[i]) playerLights[i].OnFloatingOriginShift(delta);
            }
        }
        private Rect PlayerGuiRect(int slot, float guiScale)
        {
            // A slot not in viewportSlots gets index -1, which is clamped to the first region;
            // without split screen the whole screen is used.
            int index = viewportSlots.IndexOf(slot); Rect region = LocalViewport(Mathf.Max(0, index), UsesSplitScreen ? viewportSlots.Count : 1);
            // Converts the normalized region to GUI units. With two viewports, index 1, a
            // 1920x1080 screen and guiScale 2, the region (.5, 0, .5, 1) becomes (480, 0, 480,
            // 540).
            return new Rect(region.x * Screen.width / guiScale, region.y * Screen.height / guiScale, region.width * Screen.width / guiScale, region.height * Screen.height / guiScale);
        }
        /// <summary>
        /// True if any attached, non-companion slot has a physical device.
        /// </summary>
        private bool HasJoinedHumanDevice() => Run is not null && Enumerable.Range(0, PlayerCount).Any(slot => !Run.IsPlayerDetached(slot) && !IsCompanion(slot) && HasPhysicalDevice(slot));
        /// <summary>
        /// In keyboard duet mode the secondary keyboard's slot is labelled "2" and any other
        /// keyboard slot "1"; outside duet mode the label is "solo".
        /// </summary>
        private string SquadKeyboardControlLabel(int slot) => Text("Клавиатура", "Keyboard") + " · " + (MvpInput.KeyboardDuet ? slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary) ? "2" : "1" : Text("соло", "solo")) +
            " · " + Text("огонь ", "fire ") + HudBinding(slot, MvpInputAction.Fire) + " / " + Text("супер ", "super ") + HudBinding(slot, MvpInputAction.Super) + " / " + Text("удар ", "melee ") + HudBinding(slot, MvpInputAction.Melee);
        private string CurrentSquadControlHint => Text("Клавиатуру подключают кнопками в составе. Геймпад: Start. Выход: F10 / F11 / Select.", "Connect keyboards using the squad buttons. Gamepad: Start. Leave: F10 / F11 / Select.");
        /// <summary>
        /// Opening the squad menu also stops gameplay time and resets focus and any open
        /// confirmation.
        /// </summary>
        private void OpenSquadMenu() { squadMenu = true; Playing = false; SetGameplayTimeScale(0); menuFocus = 0; confirmMenu = false; }
        private void DrawSquadMenu(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            // The panel is 560x500, centered, and at least 35 units from the top. With four
            // players the last row starts at y + 283 and its 48-unit portrait ends at y + 331,
            // above the footer text at y + 352.
            const float panelWidth = 560, rowHeight = 67; float x = width / 2f - panelWidth / 2, y = Mathf.Max(35f, (height - 500) / 2);
            Fill(new Rect(x, y, panelWidth, 500), new Color(.025f, .04f, .06f, .98f));
            GUI.Label(new Rect(x + 24, y + 20, panelWidth - 48, 40), Text("ИГРОКИ В ЗАБЕГЕ", "PLAYERS IN THIS RUN"), title);
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                float rowY = y + 82 + slot * rowHeight;
                string role = Run.IsPlayerDetached(slot) ? Text("СВОБОДНО", "FREE") : IsCompanion(slot) ? Text("AI-НАПАРНИК", "AI TEAMMATE") : LobbyDeviceLabel(slot);
                // Hero id precedence: the live campaign hero, then a playable invader's catalog
                // id, then the conquest roster when conquest is active and the slot is within it,
                // then the run's stored hero id.
                string heroId = CampaignParticipantActor(slot) is PrototypeHeroController campaign ? HeroCatalog.Get(campaign.Hero).Id
                    : CampaignParticipantActor(slot) is PrototypeEnemy invader ? invader.CatalogId
                    : IsConquestActive && slot < ConquestState.NativeCharacters.Length ? ConquestState.NativeCharacters[slot] : Run.PlayerHeroIds[slot];
                FighterCard fighter = null;
                if (!string.IsNullOrEmpty(heroId))
                {
                    // Portraits are shown only for prototype heroes and playable invaders; any
                    // other id falls through to "No fighter selected".
                    bool campaignFighter = HeroCatalog.Prototype.Any(h => h.Id == heroId) || RuntimePlayableInvader.CatalogIds.Contains(heroId);
                    fighter = campaignFighter ? FighterCardCatalog.Get(heroId) : null;
                }
                if (fighter is not null) DrawFighterPortrait(fighter, new Rect(x + 24, rowY, 48, 48));
                GUI.Label(new Rect(x + 80, rowY, 280, 21), (IsCompanion(slot) ? "AI" : "P") + PartyPlayerNumber(slot) + " · " + (fighter is not null ? fighter.Name(Russian) : Text("Боец не выбран", "No fighter selected")), new GUIStyle(label) { fontStyle = FontStyle.Bold, fontSize = 14 });
                string deviceLine = role;
                // The device line is replaced only for attached human slots, and a gamepad takes
                // precedence over a keyboard.
                if (!Run.IsPlayerDetached(slot) && !IsCompanion(slot))
                {
                    Gamepad gamepad = MvpInput.GamepadForSlot(slot);
                    if (gamepad is not null) deviceLine = Text("Геймпад: ", "Gamepad: ") + gamepad.displayName;
                    else if (MvpInput.IsKeyboardSlot(slot)) deviceLine = SquadKeyboardControlLabel(slot);
                }
                GUI.Label(new Rect(x + 80, rowY + 24, 280, 28), deviceLine, new GUIStyle(label) { fontSize = 12, wordWrap = true });
                bool wasEnabled = GUI.enabled;
                // The Leave button is disabled for free and AI slots; the previous GUI.enabled is
                // restored so later controls are unaffected.
                GUI.enabled = wasEnabled && !Run.IsPlayerDetached(slot) && !IsCompanion(slot);
                if (MenuButton(new Rect(x + panelWidth - 190, rowY, 166, 38), Text("Отсоединить", "Leave"), button)) TryLeavePlayer(slot);
                GUI.enabled = wasEnabled;
            }
            GUI.Label(new Rect(x + 24, y + 352, panelWidth - 48, 30), Text("Подключение клавиатуры — явный выбор. Выход сохраняет ресурсы бойца.", "Keyboard joining is an explicit choice. Leaving preserves fighter resources."), new GUIStyle(label) { wordWrap = true, fontSize = 12 });
            bool restoreSquadEnabled = GUI.enabled;
            // Joining a keyboard needs room in the team, keyboards allowed and a current keyboard
            // that is both added and enabled; each button also requires that its role has no slot
            // yet.
            bool keyboardModeReady = restoreSquadEnabled && CanJoinTeam() && !MvpInput.GamepadsOnly && Keyboard.current is { added: true, enabled: true };
            GUI.enabled = keyboardModeReady && MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) < 0;
            if (MenuButton(new Rect(x + 24, y + 387, 248, 35), Text("Подключить клавиатуру 1", "Connect keyboard 1"), button)) TryJoinKeyboard(LocalKeyboardRole.Primary);
            GUI.enabled = keyboardModeReady && MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary) < 0;
            if (MenuButton(new Rect(x + 288, y + 387, 248, 35), Text("Подключить клавиатуру 2", "Connect keyboard 2"), button)) TryJoinKeyboard(LocalKeyboardRole.Secondary);
            GUI.enabled = restoreSquadEnabled;
            if (MenuButton(new Rect(x + 24, y + 439, 512, 38), settingsOpenedFromPause ? Text("Назад к настройкам", "Back to settings") : Text("Назад к паузе", "Back to pause"), button))
            { squadMenu = false; menuFocus = 0; confirmMenu = false; }
            // Records the running button count after the last button of this pass.
            navigationCount = menuButton;
        }
        public LocalSupplyDrops EnabledSupplyDrops => activeSupplyDrops;
        public int PendingSupplyDropCount => pendingSupplyDrops.Count;
        /// <summary>
        /// Destroys all warning cues and drops the queue; the next cycle cannot schedule a drop for
        /// at least 12 seconds.
        /// </summary>
        private void ResetSupplyDropCycle()
        {
            foreach (PendingSupplyDrop pending in pendingSupplyDrops) if (pending.Cue) Destroy(pending.Cue);
            pendingSupplyDrops.Clear(); nextSupplyDropAt = Time.time + 12;
        }
        private void DrawLocalSupplySettings(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            DrawShellBackdrop(width, height);
            const float panelWidth = 520, panelHeight = 380, rowHeight = 46; Rect panel = new(width * .5f - panelWidth * .5f, Mathf.Max(24f, (height - panelHeight) * .5f), panelWidth, panelHeight);
            Fill(panel, new Color(.025f, .04f, .06f, .98f));
            GUI.Label(new Rect(panel.x + 24, panel.y + 18, panelWidth - 48, 42), Text("ПАДАЮЩИЕ ПРИПАСЫ", "SUPPLY DROPS"), title);
            LocalSupplyDrops[] kinds = { LocalSupplyDrops.Weapons, LocalSupplyDrops.Equipment, LocalSupplyDrops.Transport };
            string[] names = { "Оружие", "Снаряжение: экзокостюмы, ранцы, планеры", "Транспорт: автомобили и танки" };
            string[] englishNames = { "Weapons", "Equipment: exosuits, jetpacks, gliders", "Transport: cars and tanks" };
            for (int i = 0; i < kinds.Length; i++)
            {
                // kinds, names and englishNames are parallel arrays indexed together.
                bool enabled = (localParty.Settings.SupplyDrops & kinds[i]) != 0;
                if (MenuButton(new Rect(panel.x + 24, panel.y + 78 + i * rowHeight, panelWidth - 48, 37), Text(names[i], englishNames[i]) + " · " + (enabled ? Text("Вкл.", "On") : Text("Выкл.", "Off")), new GUIStyle(button) { fontSize = 13 }, enabled))
                { var next = localParty.Settings.Clone(); next.SupplyDrops ^= kinds[i]; SetLocalLobbyRules(next); }
            }
            GUI.Label(new Rect(panel.x + 24, panel.y + 225, panelWidth - 48, 76), Text("Предупреждение за 2 секунды; падение каждые 25 секунд. Припасы общие для людей и ботов. Такие арены учитываются как нестандартные, без изменения соревновательного рейтинга.", "Two-second warning; a drop every 25 seconds. Humans and bots share supplies. These arenas are nonstandard and do not alter competitive ratings."), new GUIStyle(label) { fontSize = 12, wordWrap = true });
            if (MenuButton(new Rect(panel.x + 24, panel.y + 318, panelWidth - 48, 36), Text("Назад к команде", "Back to squad"), button)) localSupplySettingsOpen = false;
            navigationCount = menuButton;
        }
        /// <summary>
        /// Caps count only objects under this session's transform: 20 weapon pickups, and 12 live
        /// shared equipment items that equipment and transport drops share.
        /// </summary>
        private bool SupplyCapacity(LocalSupplyDrops kind)
        {
            return kind == LocalSupplyDrops.Weapons
                ? RuntimeWeaponPickup.All.Count(p => p && p.transform.IsChildOf(transform)) < 20
                : RuntimeSharedEquipment.All.Count(p => p && !p.Destroyed && p.transform.IsChildOf(transform)) < 12;
        }
        public bool TryScheduleSupplyDrop(LocalSupplyDrops kind, Vector2 position)
        {
            // Rejects when gameplay is off or drops are disabled, when kind is not exactly one of
            // the three flags (combined flags fail the pattern), when two drops are already
            // pending, when the kind is at capacity, or when the position is not finite.
            if (!Playing || Layout is null || IsCustomMapPreview || activeSupplyDrops == 0 || (activeSupplyDrops & kind) == 0 || kind is not (LocalSupplyDrops.Weapons or LocalSupplyDrops.Equipment or LocalSupplyDrops.Transport)
                || pendingSupplyDrops.Count >= 2 || !SupplyCapacity(kind) || !float.IsFinite(position.x) || !float.IsFinite(position.y)) return false;
            // Transport needs a 4-unit footprint and other kinds 1.5; the position must keep that
            // margin from the side edges and 3 units from the top and bottom.
            float footprint = kind == LocalSupplyDrops.Transport ? 4f : 1.5f;
            if (position.x < footprint || position.x > World.Width - footprint || position.y < 3 || position.y > World.Height - 3) return false;
            // Any solid cell in the clearance box rejects the site. For a transport at (20.3,
            // 10.2), columns 18–23 and rows 10–14 are checked.
            for (int x = Mathf.FloorToInt(position.x - footprint * .5f); x <= Mathf.CeilToInt(position.x + footprint * .5f); x++)
                for (int y = Mathf.FloorToInt(position.y); y <= Mathf.CeilToInt(position.y + 3); y++) if (World.IsSolid(x, y)) return false;
            GameObject cue = new("Supply drop warning"); cue.transform.SetParent(transform, false); cue.transform.position = position;
            PrototypeVisuals.Box(cue.transform, "Warning arrow", new Vector2(.25f, .55f), new Color(1, .75f, .2f), Vector2.zero, 22);
            // The drop lands two seconds after the warning cue appears.
            pendingSupplyDrops.Add(new PendingSupplyDrop { Kind = kind, Position = position, At = Time.time + 2, Cue = cue });
            PlaySfx("checkpoint");
            return true;
        }
        private void TickSupplyDrops()
        {
            // Campaign falls tick even while paused or when supply drops are off.
            TickCampaignFalls();
            if (!Playing || Time.timeScale <= 0 || DefeatPresentationActive || Layout is null || IsCustomMapPreview || activeSupplyDrops == 0) return;
            // Iterates backwards so RemoveAt does not skip the next entry.
            for (int i = pendingSupplyDrops.Count - 1; i >= 0; i--)
            {
                PendingSupplyDrop pending = pendingSupplyDrops[i]; if (Time.time < pending.At) continue;
                if (pending.Cue) Destroy(pending.Cue);
                // The entry is removed before the capacity check, so a drop that would exceed the
                // cap is discarded rather than retried.
                pendingSupplyDrops.RemoveAt(i);
                if (!SupplyCapacity(pending.Kind)) continue;
                // Transport is a tank 75% of the time and a car otherwise; equipment is one of
                // exosuit, jetpack or glider with equal odds. Integer Random.Range excludes its
                // upper bound.
                SharedEquipmentKind supplyKind = pending.Kind == LocalSupplyDrops.Transport
                    ? (UnityEngine.Random.value < .75f ? SharedEquipmentKind.Tank : SharedEquipmentKind.Car)
                    : new[] { SharedEquipmentKind.Exosuit, SharedEquipmentKind.Jetpack, SharedEquipmentKind.Glider }[UnityEngine.Random.Range(0, 3)];
                // Tanks, jetpacks and gliders exist only as catalogue models, so a drop is one of the models of its kind.
                var supplyModels = CatalogEquipmentProfiles.All.Where(profile => profile.Kind == supplyKind).ToArray();
                // Each pickup gets a unique "supply:" id from a 32-hex-digit Guid; weapon kind and
                // style are drawn from 0–5.
                GameObject crate = pending.Kind == LocalSupplyDrops.Weapons
                    ? RuntimeWeaponPickup.Create(World, transform, (PickupWeaponKind)UnityEngine.Random.Range(0, 6), pending.Position, "supply:" + Guid.NewGuid().ToString("N")).gameObject
                    : RuntimeSharedEquipment.Create(World, transform, new SharedEquipmentDefinition
                    {
                        Id = "supply:" + Guid.NewGuid().ToString("N"), Kind = supplyKind, CatalogId = supplyModels[UnityEngine.Random.Range(0, supplyModels.Length)].Id,
                        Position = pending.Position, Style = UnityEngine.Random.Range(0, 6)
                    }).gameObject;
                crate.AddComponent<RuntimeSupplyParachute>().Initialize(World);
                PlaySfx("drop");
            }
            // The next cycle is set to 25 seconds before any early return, so missing kinds or
            // targets wait a full cycle.
            if (Time.time < nextSupplyDropAt) return;
            nextSupplyDropAt = Time.time + 25f;
            var waitingKinds = new[] { LocalSupplyDrops.Weapons, LocalSupplyDrops.Equipment, LocalSupplyDrops.Transport }
                .Where(k => (activeSupplyDrops & k) != 0 && SupplyCapacity(k)).ToArray(); if (waitingKinds.Length == 0) return;
            // Drops aim at live active humans, or at bots too in a bot-only test party.
            var targets = Enumerable.Range(0, PlayerCount).Where(i => IsTeamSlotActive(i) && (!IsCompanion(i) || BotOnlyTestParty)).Select(NavigationActor).Where(a => a && a.Alive).ToArray(); if (targets.Length == 0) return;
            Vector2 focus = targets[UnityEngine.Random.Range(0, targets.Length)].Body.position;
            // Up to 8 random sites are tried: x is the focus plus a whole offset from -9 to 9,
            // clamped to 5 from each side, and y is 8 above the focus but no higher than 6 below
            // the top. A focus at (40, 20) gives sites from (31, 28) to (49, 28).
            for (int attempt = 0; attempt < 8; attempt++)
                if (TryScheduleSupplyDrop(waitingKinds[UnityEngine.Random.Range(0, waitingKinds.Length)], new Vector2(Mathf.Clamp(focus.x + UnityEngine.Random.Range(-9, 10), 5f, World.Width - 5), Mathf.Min(World.Height - 6, focus.y + 8)))) return;
            // If every attempt fails, including because two drops are already pending, the cycle
            // retries after 5 seconds instead of 25.
            nextSupplyDropAt = Time.time + 5f;
        }
        public bool IsPlayerLobby { get; private set; }
        public int LobbyPlayerCount { get; private set; }
        public int LobbyCompanionCount { get; private set; }
        public bool IsCompanion(int slot) => Run is not null && Run.IsCompanion(slot);
        /// <summary>
        /// The online roster is consulted only once online inputs exist and the roster has been
        /// initialized; otherwise a slot is active when it is in range and not detached.
        /// </summary>
        public bool IsTeamSlotActive(int slot) => (OnlineInputs is null || !onlineRosterInitialized || OnlineRoster.Connected(slot)) && Run is not null && slot >= 0 && slot < PlayerCount && !Run.IsPlayerDetached(slot);

        /// <summary>
        /// True only during the frame in which lastJoinFrame was recorded.
        /// </summary>
        public bool TeamActionsHandledThisFrame => lastJoinFrame == Time.frameCount;
        public bool TryResumeCampaignPlay()
        {
            // Every slot up to PlayerCount, detached ones included, must pass HasDevice before
            // play can resume.
            if (Run is null || Run.Failed || Run.Completed || menu || IsPlayerLobby || deployment is not null || won || DefeatPresentationActive || conquestRuntimeBlocked ||
                !HasCampaignControllers || !Enumerable.Range(0, PlayerCount).All(HasDevice)) return false;
            // When no active slot has a live participant, resuming goes through Retry, and the
            // result is whatever Playing becomes afterwards.
            bool checkpointPaused = !Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && CampaignParticipantActor(i) && CampaignParticipantActor(i).Alive);
            if (checkpointPaused) { Retry(); return Playing; }
            Playing = true; SetGameplayTimeScale(1); return true;
        }

        private void ResetDetachedTeamState()
        {
            // Destroys the detached bodies' objects before clearing both lookups, and stops
            // waiting for the team.
            foreach (var t in detachedBodies.Values) if (t) Destroy(t.gameObject);
            detachedBodies.Clear(); detachedHeroes.Clear(); waitingForTeam = false;
        }
        /// <summary>
        /// Vibration defaults to on. Each change is saved immediately and reported to the settings
        /// snapshot, and turning it off stops any rumble already playing.
        /// </summary>
        public bool VibrationEnabled { get => PlayerPrefs.GetInt("Syvotix.Vibration.v1", 1) != 0; set { PlayerPrefs.SetInt("Syvotix.Vibration.v1", value ? 1 : 0); PlayerPrefs.Save(); SyvotixSettingsSnapshot.NotifyLocalCommit(); if (!value) gamepadFeedback.Stop(); } }
        /// <summary>
        /// No rumble for companions, while paused or when disabled; the first intensity passed is
        /// 80% of the second.
        /// </summary>
        public void PulsePlayer(int slot, float strength, float duration) { if (!VibrationEnabled || IsCompanion(slot) || !Playing) return; gamepadFeedback.Play(MvpInput.GamepadForSlot(slot), strength * .8f, strength, duration); }
        /// <summary>
        /// Rumble strength is 0.65 of the shot strength clamped to 0.15–0.8, lasting 0.07 +
        /// 0.04·strength seconds: a shot of 1 gives 0.65 for 0.11 s, and a shot of 2 gives 0.8 for
        /// 0.15 s.
        /// </summary>
        public void ItemWeaponFired(PrototypeActor owner, Vector2 origin, Vector2 aim, float strength)
        {
            WeaponFired(origin, aim, strength);
            if (owner is PrototypeHeroController hero) PulsePlayer(hero.PlayerIndex, Mathf.Clamp(strength * .65f, .15f, .8f), .07f + strength * .04f);
        }
    }
}
