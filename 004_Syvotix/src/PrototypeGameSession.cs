/*
 * Runs the spectator view shown while AI bots play, the party camera framing, and campaign falls,
 * which turn accumulated block destruction into a warned debris drop or parachuted supply drop
 * near a player. The spectator methods pick a focus slot from number keys or HUD tabs, follow that
 * actor with the orthographic camera, and draw a card per slot. The party helpers either resolve a
 * split layout through the camera policy or frame every living actor in one shared view. Fall
 * state is stored per map key in missionResources, so InitializeCampaignFalls must run before
 * TickCampaignFalls; the tick counts a pending fall's warning down on real frame time and then
 * spawns or discards it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = System.Random;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// While spectating, a focus slot that is out of range or inactive is replaced by the first
        /// active slot; First has no fallback, so at least one slot must be active.
        /// Keyboard.current is null when no keyboard exists, and then only the HUD tabs can change
        /// focus.
        /// </summary>
        private void TickBotSpectatorSelection()
        {
            if (!BotSpectatorActive) return;
            if (botSpectatorSlot < 0 || botSpectatorSlot >= PlayerCount || !IsTeamSlotActive(botSpectatorSlot)) botSpectatorSlot = Enumerable.Range(0, PlayerCount).First(IsTeamSlotActive);
            var keyboard = Keyboard.current;
            if (keyboard != null)
            {
                // Keys 1–4 map to zero-based slots 0–3, and key 5 switches to split screen instead
                // of a single slot.
                if (keyboard.digit1Key.wasPressedThisFrame) SelectBotSpectator(0);
                if (keyboard.digit2Key.wasPressedThisFrame) SelectBotSpectator(1);
                if (keyboard.digit3Key.wasPressedThisFrame) SelectBotSpectator(2);
                if (keyboard.digit4Key.wasPressedThisFrame) SelectBotSpectator(3);
                if (keyboard.digit5Key.wasPressedThisFrame) SelectBotSpectatorSplitScreen();
            }
        }
        /// <summary>
        /// Returns false when spectating is off or the run has ended, so the caller can treat the
        /// pause request some other way. A paused castle is resumed through ResumeCastle rather
        /// than by flipping Playing; otherwise Playing toggles and the time scale follows it, 1 or
        /// 0.
        /// </summary>
        private bool ToggleBotSpectatorPause()
        {
            if (!BotSpectatorActive || DefeatPresentationActive || won || Run.Failed || Run.Completed) return false;
            if (!Playing && CastleActive) ResumeCastle(); else { Playing = !Playing; SetGameplayTimeScale(Playing ? 1f : 0f); }
            menuFocus = 0; confirmMenu = false; SaveRun(false); return true;
        }
        /// <summary>
        /// Returns false whenever this view does not own the camera, either because spectating is
        /// off or because split screen is in use, so the caller's normal camera code runs.
        /// </summary>
        private bool TickBotSpectatorCamera()
        {
            if (!BotSpectatorActive || BotSpectatorUsesSplitScreen) return false;
            var target = NavigationActor(botSpectatorSlot);
            if (!target || !target.Alive || !target.gameObject.activeInHierarchy)
            {
                // Falls back to the first active slot with a living actor. DefaultIfEmpty(-1)
                // yields -1 when nobody is alive, which leaves the target as is and holds the
                // camera at its last center.
                int living = Enumerable.Range(0, PlayerCount).Where(i => IsTeamSlotActive(i) && NavigationActor(i) && NavigationActor(i).Alive).DefaultIfEmpty(-1).First();
                if (living >= 0)
                {
                    botSpectatorSlot = living;
                    target = NavigationActor(living);
                }
            }
            // Shake decays by 2.4 per real second, so a value of 1.2 reaches zero in 0.5 s.
            // Unscaled time keeps the decay running while gameplay is paused.
            cameraShake = Mathf.MoveTowards(cameraShake, 0f, Time.unscaledDeltaTime * 2.4f);
            if (target && target.Alive && target.Body)
            {
                // The view leads the actor by 1.5 units in the direction it faces; actors that are
                // neither heroes nor enemies count as facing right.
                int facing = target is PrototypeHeroController hero ? hero.Facing : target is PrototypeEnemy enemy ? enemy.Facing : 1;
                gameCamera.orthographicSize = 7.98046875f;
                float cameraHeight = gameCamera.orthographicSize, cameraHalfWidth = cameraHeight * gameCamera.aspect;
                // The clamps keep the view inside the layout. Mathf.Max keeps each range valid
                // when the layout is smaller than the view: at aspect 16:9 the half width is about
                // 14.19, so a layout 20 wide gives max(14.19, 5.81) and pins x at 14.19. The
                // vertical lead is 3 in the castle and 1.8 elsewhere.
                Vector3 desired = new Vector3(Mathf.Clamp(target.Body.position.x + facing * 1.5f, cameraHalfWidth, Mathf.Max(cameraHalfWidth, Layout.Width - cameraHalfWidth)), Mathf.Clamp(target.Body.position.y + (CastleActive ? 3f : 1.8f), cameraHeight, Mathf.Max(cameraHeight, Layout.Height - cameraHeight)), -10f);
                // Frame-rate independent smoothing: at 60 fps, 1 − e^(−0.15) closes about 14% of
                // the remaining gap each frame.
                cameraCenter = Vector3.Lerp(cameraCenter, desired, 1f - Mathf.Exp(-9f * Time.unscaledDeltaTime));
            }
            // The shake offset applies only while Playing. It comes from sine and cosine at
            // different high frequencies, scaled by the decaying cameraShake and the user's
            // ScreenShakeIntensity.
            gameCamera.transform.position = cameraCenter + (Playing ? new Vector3(Mathf.Sin(Time.unscaledTime * 137f), Mathf.Cos(Time.unscaledTime * 173f), 0f) * cameraShake * ScreenShakeIntensity : Vector3.zero);
            return true;
        }
        /// <summary>
        /// Draws a card for every slot that has a viewport, then a bottom row of tabs for the
        /// active slots followed by the split-screen button.
        /// </summary>
        private void DrawBotSpectatorHud(float width, float height, GUIStyle label, GUIStyle button, float scale)
        {
            if (!BotSpectatorActive) return;
            foreach (int slot in Enumerable.Range(0, PlayerCount).Where(HasParticipantViewport)) DrawBotSpectatorCard(slot, scale, label);
            var hint = new GUIStyle(label) { fontSize = 11, wordWrap = true, richText = false };
            // The tab width is a quarter of the space left after 142 px, clamped to 40–86 px: a
            // width of 1280 gives 86, and a width of 400 gives 64.5.
            int visible = 0; float tabWidth = Mathf.Min(86f, Mathf.Max(40f, (width - 142f) / 4f));
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                if (!IsTeamSlotActive(slot)) continue;
                // visible counts only the active slots, so inactive slots leave no gap in the tab
                // row.
                var box = new Rect(12f + visible++ * tabWidth, height - 42f, tabWidth - 6f, 28f);
                // A tab is highlighted only when it is the focused slot and split screen is off.
                if (MenuButton(box, "AI " + (slot + 1), new GUIStyle(button) { fontSize = 12 }, !botSpectatorSplitScreen && slot == botSpectatorSlot)) SelectBotSpectator(slot);
            }
            // The split button sits just after the last tab, and its width is capped at 130 px or
            // the space that remains.
            var splitButton = new Rect(12f + visible * tabWidth, height - 42f, Mathf.Min(130f, width - 24f - visible * tabWidth), 28f);
            if (MenuButton(splitButton, Text("5 · Сплитскрин", "5 · Split screen"), new GUIStyle(button) { fontSize = 11 }, botSpectatorSplitScreen)) SelectBotSpectatorSplitScreen();
            GUI.Label(new Rect(12f, height - 70f, Mathf.Min(650f, width - 24f), 24f), Text("Камера: 1–4 — фокус · 5 — сплитскрин. Войти: Пробел / Start геймпада.", "Camera: 1–4 focus · 5 split screen. Join: Space / gamepad Start."), hint);
        }
        /// <summary>
        /// The card is placed 64 px below the top of the slot's GUI rectangle, with a width of 210
        /// px or 45% of that rectangle, whichever is smaller.
        /// </summary>
        private void DrawBotSpectatorCard(int slot, float scale, GUIStyle label)
        {
            var outer = PlayerGuiRect(slot, scale);
            var box = new Rect(outer.x + 12f, outer.y + 64f, Mathf.Min(210f, outer.width * 0.45f), 110f);
            Fill(box, new Color(0.025f, 0.035f, 0.055f, 0.85f));
            var text = new GUIStyle(label) { fontSize = 11, wordWrap = true, richText = false };
            // The color index is clamped to 0–3, so any slot beyond the fourth reuses the last
            // color.
            var actor = NavigationActor(slot); text.normal.textColor = PlayerColors[Mathf.Clamp(slot, 0, 3)];
            string name = IsLocalMatchActive ? LocalPlayerName(slot) : "AI " + (slot + 1);
            GUI.Label(new Rect(box.x + 7f, box.y + 4f, box.width - 14f, 20f), Text("АВТОТЕСТ AI · ", "AI AUTOTEST · ") + name, text);
            // Health is rounded up, so 12.1 shows as HP 13. A missing or dead actor shows the
            // awaiting-return text instead.
            string alive = actor && actor.Alive ? Text("HP ", "HP ") + Mathf.CeilToInt(actor.Health) : Text("Ожидает возвращения", "Awaiting return");
            if (IsLocalMatchActive) alive += " · #" + LocalStanding(slot) + " · " + LocalPoints(slot) + Text(" очк.", " points");
            GUI.Label(new Rect(box.x + 7f, box.y + 24f, box.width - 14f, 20f), alive, text);
            GUI.Label(new Rect(box.x + 7f, box.y + 44f, box.width - 14f, 59f), CurrentMissionGoal(slot), text);
        }

        /// <summary>
        /// In a local match or its lobby, the free-for-all and heroes-versus-AI modes lock the
        /// party camera to split view.
        /// </summary>
        public bool PartyCameraModeLocked => (IsLocalMatchActive || IsLocalMatchLobby) && localParty != null
            && (localParty.Settings.Mode == LocalMatchMode.FreeForAll || localParty.Settings.Mode == LocalMatchMode.HeroesVersusAi);
        public PartyCameraMode PartyCameraSelection => PartyCameraModeLocked ? PartyCameraMode.Split : PartyCameraPolicy.Selection;
        /// <summary>
        /// While the mode is locked, only Split is passed on to the policy; any other mode returns
        /// false and the selection is left unchanged.
        /// </summary>
        public bool SetPartyCameraMode(PartyCameraMode mode)
            => !PartyCameraModeLocked || mode == PartyCameraMode.Split ? PartyCameraPolicy.SetSelection(mode) : false;
        /// <summary>
        /// Fills the shared partyCameraPositions buffer with the positions of living, active
        /// actors, so the buffer must hold at least as many entries as slots. The count tells the
        /// policy how many entries are valid. The view width is derived from the screen aspect,
        /// with the height guarded against zero and the aspect floored at 0.1. A single slot
        /// returns false without calling Resolve, and split-screen spectating forces Split.
        /// </summary>
        private bool ResolvePartySplit(int[] slots)
        {
            int count = 0;
            foreach (int slot in slots)
            {
                PrototypeActor actor = CampaignParticipantActor(slot);
                if (actor && actor.Alive && actor.Body && actor.gameObject.activeInHierarchy)
                    partyCameraPositions[count++] = actor.Body.position;
            }
            float height = 7.98046875f;
            return slots.Length > 1 && partyCameraPolicy.Resolve(BotSpectatorUsesSplitScreen ? PartyCameraMode.Split : PartyCameraSelection,
                PartyCameraModeLocked, partyCameraPositions, count,
                height * Mathf.Max(0.1f, (float)Screen.width / Mathf.Max(1, Screen.height)), height, Time.unscaledTimeAsDouble);
        }
        /// <summary>
        /// Frames every living, active actor in one view; with none alive the camera is left
        /// untouched.
        /// </summary>
        private void FollowSharedPartyCamera(int[] slots, bool changed)
        {
            var actors = slots.Select(CampaignParticipantActor).Where(a => a && a.Alive && a.Body && a.gameObject.activeInHierarchy).ToArray();
            if (actors.Length == 0) return;
            float minX = actors.Min(a => a.Body.position.x), maxX = actors.Max(a => a.Body.position.x);
            float minY = actors.Min(a => a.Body.position.y), maxY = actors.Max(a => a.Body.position.y);
            float aspect = Mathf.Max(0.1f, gameCamera.aspect);
            // The camera half-height must cover half the vertical spread plus 3 and half the
            // horizontal spread over the aspect plus 2, clamped to the range up to 14. At 16:9,
            // actors 40 apart horizontally give 20 / 1.778 + 2 ≈ 13.25; actors 20 apart give
            // 7.625, which is raised to the lower bound.
            float desiredHeight = Mathf.Clamp(Mathf.Max((maxY - minY) * .5f + 3f, (maxX - minX) * .5f / aspect + 2f), 7.98046875f, 14f);
            // When changed is set, zoom and position jump straight to their targets. Otherwise
            // zoom eases at rate 4, slower than the rate-9 pan.
            gameCamera.orthographicSize = changed ? desiredHeight : Mathf.Lerp(gameCamera.orthographicSize, desiredHeight, 1f - Mathf.Exp(-4f * Time.unscaledDeltaTime));
            float height = gameCamera.orthographicSize, width = height * gameCamera.aspect;
            Vector3 desired = new Vector3(Mathf.Clamp((minX + maxX) * .5f, width, Mathf.Max(width, Layout.Width - width)), Mathf.Clamp((minY + maxY) * .5f + (CastleActive ? 3f : 1.8f), height, Mathf.Max(height, Layout.Height - height)), -10f);
            cameraCenter = changed ? desired : Vector3.Lerp(cameraCenter, desired, 1f - Mathf.Exp(-9f * Time.unscaledDeltaTime));
            cameraShake = Mathf.MoveTowards(cameraShake, 0f, Time.unscaledDeltaTime * 2.4f);
            Vector3 shake = Playing ? new Vector3(Mathf.Sin(Time.unscaledTime * 137f), Mathf.Cos(Time.unscaledTime * 173f), 0f) * cameraShake * ScreenShakeIntensity : Vector3.zero;
            gameCamera.transform.position = cameraCenter + shake;
        }
        /// <summary>
        /// Falls run only on campaign levels that have a map index in the upgrade coin budget, and
        /// never in the castle, local matches, custom map previews or the map editor. The extended
        /// room configuration can also disable them.
        /// </summary>
        private bool CampaignFallsEnabled
            => (extendedRoomConfiguration == null || extendedRoomConfiguration.campaignFalls) && Run != null && World && Layout != null && !CastleActive && !IsLocalMatchActive && !IsCustomMapPreview
            && !MapEditorOpen && !MapEditorLobbyRequested && CampaignUpgradeCoinBudget.MapIndex(Layout.LevelId) >= 0;
        public int ScheduledCampaignFalls => campaignFall?.Scheduled ?? 0;
        /// <summary>
        /// The warning counts as active only while a fall is pending and its cue object exists.
        /// </summary>
        public bool CampaignFallWarningActive => campaignFall?.Pending != null && campaignFallCue;

        /// <summary>
        /// Hides the cue at once, because Destroy takes effect only at the end of the frame. It
        /// drops the session's reference to the fall state but leaves the persisted list entry in
        /// place.
        /// </summary>
        private void ResetCampaignFallCue()
        {
            if (campaignFallCue) { campaignFallCue.SetActive(false); Destroy(campaignFallCue); }
            campaignFallCue = null; campaignFallDots.Clear(); campaignFallTimer = campaignFallFootprint = null;
            campaignFall = null; campaignFallWarningClock = campaignFallWarningRemaining = 0d;
        }

        /// <summary>
        /// Looks up this map's fall state, or creates and stores a new one. Once the list holds 69
        /// entries no new state is added, campaignFall stays null, and ticks do nothing on this
        /// map.
        /// </summary>
        private void InitializeCampaignFalls()
        {
            if (!CampaignFallsEnabled || missionResources == null) return;
            missionResources.CampaignFalls ??= new List<MvpCampaignFallState>();
            campaignFall = missionResources.CampaignFalls.FirstOrDefault(f => f.MapKey == Layout.LevelId);
            if (campaignFall == null)
            {
                if (missionResources.CampaignFalls.Count >= 69) return;
                campaignFall = new MvpCampaignFallState { MapKey = Layout.LevelId };
                missionResources.CampaignFalls.Add(campaignFall); resourceDirty = true;
            }
            // A pending fall restored from saved state restarts with a 3 s warning and no capacity
            // wait, and its cue is rebuilt.
            if (campaignFall.Pending != null) { campaignFall.Pending.Remaining = 3f; campaignFall.Pending.CapacityWait = 0f; resourceDirty = true; CreateCampaignFallCue(); }
        }

        /// <summary>
        /// Each destroyed block adds one to the counter, capped at 256. Destruction is ignored once
        /// 24 falls have been scheduled on the map.
        /// </summary>
        private void NotifyCampaignFallDestruction()
        {
            if (!CampaignFallsEnabled || campaignFall == null || campaignFall.Scheduled >= 24) return;
            campaignFall.DestroyedSinceLast = Math.Min(256, campaignFall.DestroyedSinceLast + 1); resourceDirty = true;
        }

        private void TickCampaignFalls()
        {
            // While falls cannot run, the warning clock keeps following the current time and is
            // marked suspended, so paused time is never charged against a warning.
            if (!CampaignFallsEnabled || !Playing || Time.timeScale <= 0f || DefeatPresentationActive || campaignFall == null) { campaignFallWarningClock = Time.timeAsDouble; campaignFallClockSuspended = true; return; }
            float delta = Mathf.Clamp(Time.deltaTime, 0f, 1f);
            var pending = campaignFall.Pending;
            if (pending != null)
            {
                if (!campaignFallCue) CreateCampaignFallCue();
                double now = Time.timeAsDouble;
                if (campaignFallClockSuspended) { campaignFallWarningClock = now; campaignFallClockSuspended = false; }
                // The elapsed time since the last tick is capped at 1 s. It also replaces delta,
                // so the capacity wait advances on the same clock as the warning.
                double reportedElapsed = Math.Max(0d, Math.Min(1d, now - campaignFallWarningClock));
                delta = (float)reportedElapsed;
                campaignFallWarningClock = now;
                campaignFallWarningRemaining = Math.Max(0d, campaignFallWarningRemaining - reportedElapsed);
                pending.Remaining = (float)campaignFallWarningRemaining;
                UpdateCampaignFallCue();
                if (campaignFallWarningRemaining > 0d) return;
                // If capacity stays full, the fall waits up to 10 s in total and is then dropped
                // without spawning. A fall whose origin has become blocked is dropped too; either
                // way the pending state and cue are cleared below.
                if (!CampaignFallCapacity(pending.Kind)) { pending.CapacityWait = Mathf.Min(10f, pending.CapacityWait + delta); if (pending.CapacityWait < 10f) return; }
                else if (CampaignFallOriginClear(pending)) SpawnCampaignFall(pending);
                campaignFall.Pending = null; resourceDirty = true;
                if (campaignFallCue) { campaignFallCue.SetActive(false); Destroy(campaignFallCue); }
                campaignFallCue = null; campaignFallDots.Clear(); campaignFallTimer = campaignFallFootprint = null;
                return;
            }
            campaignFall.Cooldown = Mathf.Max(0f, campaignFall.Cooldown - delta);
            // The cooldown only runs while no fall is pending. A new fall needs the cooldown to
            // have expired, at least 4 destructions since the last fall, and fewer than 24 falls
            // scheduled.
            if (campaignFall.Cooldown > 0f || campaignFall.DestroyedSinceLast < 4 || campaignFall.Scheduled >= 24) return;
            var candidates = PrototypeActor.All.Where(a => a && a.Alive && a.Body && a.transform.IsChildOf(transform) && HasPersistentPlayerInventory(a)).ToArray();
            if (candidates.Length == 0) return;
            // Because * binds tighter than ^, the seed is EncounterSeed ^ (LevelIndex·104729) ^
            // ((Scheduled+1)·7919). The same run state and sequence therefore reproduce the same
            // target, kind and placement.
            var random = new Random(Run.EncounterSeed ^ Run.LevelIndex * 104729 ^ (campaignFall.Scheduled + 1) * 7919);
            Vector2 target = candidates[random.Next(candidates.Length)].Body.position; int roll = random.Next(10);
            // A roll of 0–6 gives debris (70%); 7, 8 and 9 give kinds 1, 2 and 3 at 10% each.
            int kind = roll >= 7 ? roll == 8 ? 2 : roll == 7 ? 1 : 3 : 0;
            // When there is no room for this kind, scheduling is retried after 5 s.
            if (!CampaignFallCapacity(kind)) { campaignFall.Cooldown = 5f; return; }
            // Up to 8 placements are tried; if all fail, the cooldown is set to 5 s and the next
            // tick starts again from the top.
            for (int attempt = 0; attempt < 8; attempt++)
            {
                // Debris has 1–10 blocks laid out in rows of span. One time in three it is a
                // single row; otherwise rows are at most 5 wide. With 7 blocks and span 5, the
                // offsets are (0,0)…(4,0), (0,1) and (1,1).
                int count = kind == 0 ? random.Next(1, 11) : 1;
                int span = kind == 0 && random.Next(3) == 0 ? count : Math.Min(5, count);
                var offsets = Enumerable.Range(0, count).Select(i => new Vector2(i % span, i / span)).ToArray();
                float halfWidth = kind == 3 ? 4f : kind == 0 ? span : 2f;
                // Next(-8, 9) puts x within ±8 tiles of the target, and the clamp keeps halfWidth
                // + 3 tiles from each world edge.
                float x = Mathf.Clamp(target.x + random.Next(-8, 9), halfWidth + 3f, World.Width - halfWidth - 3f);
                // The scan starts one tile below the target and walks down to the first solid tile
                // in that column, or to row 0.
                int floor = Mathf.Clamp(Mathf.FloorToInt(target.y - 1f), 0, World.Height - 1);
                while (floor > 0 && !World.IsSolid(Mathf.FloorToInt(x), floor)) floor--;
                // The fall starts at most 10 tiles above that floor, and low enough that its top
                // row stays 4 tiles below the world top. A spot less than 5 tiles above the floor
                // is rejected.
                float bottom = Mathf.Min(World.Height - 4 - offsets.Max(o => o.y), floor + 10f);
                if (bottom < floor + 5) continue;
                // Debris gets a horizontal drift of ±4, and its start is shifted back by half that
                // drift.
                float drift = kind == 0 ? (random.Next(2) == 0 ? -4 : 4) : 0;
                var definition = CampaignCatalog.GetLevel(Layout.LevelId);
                // Every third block uses the level's accent material and the rest use its main
                // material.
                var materials = Enumerable.Range(0, count).Select(i => (int)CampaignFallMaterial(i % 3 == 0 ? definition.AccentMaterial : definition.MainMaterial)).ToArray();
                var candidate = new MvpCampaignPendingFall { Kind = kind, Sequence = campaignFall.Scheduled + 1, Position = new Vector2(x - drift * .5f, bottom), Velocity = new Vector2(drift, 0), Offsets = offsets, Materials = materials };
                if (!CampaignFallOriginClear(candidate)) continue;
                // Commits the fall: the sequence advances, the destruction counter resets, and a
                // 25 s cooldown starts before the warning cue appears.
                campaignFall.Scheduled++; campaignFall.DestroyedSinceLast = 0; campaignFall.Cooldown = 25f; campaignFall.Pending = candidate;
                resourceDirty = true; CreateCampaignFallCue(); PlaySfx("checkpoint"); return;
            }
            campaignFall.Cooldown = 5f;
        }

        /// <summary>
        /// Unbreakable bedrock falls as steel beams, so debris can still be broken.
        /// </summary>
        private static BlockMaterial CampaignFallMaterial(BlockMaterial material)
            => material == BlockMaterial.Bedrock ? BlockMaterial.SteelBeam : material;

        /// <summary>
        /// Debris is allowed while fewer than 96 moving matter bodies are active. Kind 1 asks for
        /// weapon supply capacity, and kinds 2 and 3 ask for equipment capacity.
        /// </summary>
        private bool CampaignFallCapacity(int kind)
            => kind == 0 ? World.ActiveMatterBodies < 96 : SupplyCapacity(kind == 1 ? LocalSupplyDrops.Weapons : kind == 2 ? LocalSupplyDrops.Equipment : LocalSupplyDrops.Equipment);

        /// <summary>
        /// Checks a box of tiles from one row below the position up to the top of the fall. Debris
        /// covers x from −1 to its width; drops cover a centered box. Any tile that is solid or
        /// outside the world fails the check. For debris 5 wide and 2 rows high at (10,20), x runs
        /// 9–15 and y runs 19–22.
        /// </summary>
        private bool CampaignFallOriginClear(MvpCampaignPendingFall pending)
        {
            float halfWidth = pending.Kind == 3 ? 4f : pending.Kind == 0 ? pending.Offsets.Max(p => p.x) + 1f : 2f;
            float top = pending.Kind == 0 ? pending.Offsets.Max(p => p.y) + 1f : 3f;
            float left = pending.Kind == 0 ? -1f : -halfWidth * .5f - 1f, right = pending.Kind == 0 ? halfWidth : halfWidth * .5f + 1f;
            for (int x = Mathf.FloorToInt(pending.Position.x + left); x <= Mathf.CeilToInt(pending.Position.x + right); x++)
                for (int y = Mathf.FloorToInt(pending.Position.y - 1f); y <= Mathf.CeilToInt(pending.Position.y + top); y++)
                    if (!World.Contains(x, y) || World.IsSolid(x, y)) return false;
            return true;
        }

        private void SpawnCampaignFall(MvpCampaignPendingFall pending)
        {
            if (pending.Kind == 0)
            {
                // The debris body's health is the highest health among its block materials.
                var materials = pending.Materials.Select(m => (BlockMaterial)m).ToArray();
                World.SpawnMovingMatter(new DebrisState
                {
                    position = pending.Position, velocity = pending.Velocity, health = materials.Max(BlockMaterials.Health),
                    offsets = pending.Offsets, materials = materials
                });
            }
            else
            {
                // The id is made from the map key and the sequence, so it is the same every time
                // this fall is recreated.
                string id = "campaign-fall:" + campaignFall.MapKey + ":" + pending.Sequence;
                GameObject drop;
                // Masking the sign bit keeps pick non-negative, so the modulo results below are
                // valid indices; weapons take pick % 6.
                int pick = (Run.EncounterSeed ^ pending.Sequence) & int.MaxValue;
                if (pending.Kind == 1) drop = RuntimeWeaponPickup.Create(World, transform, (PickupWeaponKind)(pick % 6), pending.Position, id).gameObject;
                else
                {
                    // Castle drops give a tank on every fourth sequence and an exosuit otherwise.
                    // Equipment drops cycle Exosuit, Jetpack, Glider by sequence.
                    SharedEquipmentKind kind = pending.Kind == 3 ? pending.Sequence % 4 == 0 ? SharedEquipmentKind.Tank : SharedEquipmentKind.Exosuit :
                        new[] { SharedEquipmentKind.Exosuit, SharedEquipmentKind.Jetpack, SharedEquipmentKind.Glider }[pending.Sequence % 3];
                    // The model of that kind is chosen by the weapon's pick, so a reload gives the same drop.
                    var models = CatalogEquipmentProfiles.All.Where(profile => profile.Kind == kind).ToArray();
                    // The style is the map key's hash modulo 6, so every drop on a map shares the
                    // same style.
                    drop = RuntimeSharedEquipment.Create(World, transform, new SharedEquipmentDefinition
                    { Id = id, Kind = kind, CatalogId = models[pick % models.Length].Id, Position = pending.Position, Style = (int)(ResourceLootLedger.Hash(campaignFall.MapKey) % 6u) }).gameObject;
                }
                // Every supply drop gets a parachute; debris does not.
                drop.AddComponent<RuntimeSupplyParachute>().Initialize(World);
            }
            PrototypeCombatVisuals.PixelBurst(pending.Position, new Color(0.3f, 0.9f, 1f), 10, 4f); PlaySfx("portal_spawn");
        }

        /// <summary>
        /// Does nothing when a cue already exists or no fall is pending. It restarts the warning
        /// clock at the current time, takes the remaining time from pending.Remaining, then builds
        /// a portal frame of three bars, 21 path dots, an impact footprint as wide as the fall and
        /// a countdown bar 1.5 units above. UpdateCampaignFallCue then places them.
        /// </summary>
        private void CreateCampaignFallCue()
        {
            if (campaignFallCue) return;
            var pending = campaignFall?.Pending;
            if (pending == null) return;
            campaignFallWarningClock = Time.timeAsDouble;
            campaignFallWarningRemaining = pending.Remaining;
            campaignFallClockSuspended = false;
            campaignFallCue = new GameObject("Campaign portal trajectory warning");
            campaignFallCue.transform.SetParent(transform, false);
            PrototypeVisuals.Box(campaignFallCue.transform, "Portal top", new Vector2(2f, .15f), new Color(.3f,.9f,1f), pending.Position + Vector2.up, 22);
            PrototypeVisuals.Box(campaignFallCue.transform, "Portal left", new Vector2(.15f, 1.4f), new Color(.3f,.9f,1f), pending.Position + Vector2.left, 22);
            PrototypeVisuals.Box(campaignFallCue.transform, "Portal right", new Vector2(.15f, 1.4f), new Color(.3f,.9f,1f), pending.Position + Vector2.right, 22);
            for (int i = 0; i < 21; i++)
            {
                var dot = new GameObject("Future path " + i); dot.transform.SetParent(campaignFallCue.transform, false);
                PrototypeVisuals.Box(dot.transform, "Amber danger", new Vector2(.18f, .18f), new Color(1f,.65f,.2f), Vector2.zero, 23);
                campaignFallDots.Add(dot.transform);
            }
            var footprint = new GameObject("Future impact footprint"); footprint.transform.SetParent(campaignFallCue.transform, false); campaignFallFootprint = footprint.transform;
            float footprintWidth = pending.Kind == 3 ? 4f : pending.Kind == 0 ? pending.Offsets.Max(o => o.x) + 1f : 2f;
            PrototypeVisuals.Box(footprint.transform, "Impact danger zone", new Vector2(footprintWidth, .25f), new Color(1f,.45f,.1f,.65f), Vector2.zero, 24);
            var timer = new GameObject("Time to evacuate"); timer.transform.SetParent(campaignFallCue.transform, false); campaignFallTimer = timer.transform;
            campaignFallTimer.position = pending.Position + Vector2.up * 1.5f;
            PrototypeVisuals.Box(timer.transform, "Warning countdown", new Vector2(2f, .18f), new Color(1f,.65f,.2f), Vector2.zero, 23);
            UpdateCampaignFallCue();
        }
    }
}
