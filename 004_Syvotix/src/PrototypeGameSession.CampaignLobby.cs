/*
 * Runs the player lobby for continuing a saved campaign, per-slot upgrade armor budgets, the
 * coin-collection authority hook, and the endless castle mode, plus the fall-cue preview drawn
 * each frame. OpenSavedCampaignPlayerLobby loads a run and maps lobby seats to run slots.
 * SelectCampaignLobbyHero and CycleCampaignLobbyHero edit campaignLobbyHeroIds.
 * ConfirmSavedCampaignPlayerLobby applies those choices to a copy of the run, binds input devices
 * and clears the lobby state. StartCastleRun keeps the campaign run in campaignBeforeCastle and
 * ExitCastle puts it back. Castle kills and floors are queued in pending fields, written by
 * FlushCastleTransactions and retried by TickCastleTransactions until storage accepts them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Syvotix.World;
using Syvotix.Progression;
using Syvotix.Campaign;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Lays the preview dots along the pending fall's path, sampling at t = i·0.045 for Kind 0
        /// and t = i·0.15 otherwise. The timer bar's x scale is Remaining/3 with a floor of 0.05,
        /// so 1.5 seconds left gives 0.5.
        /// </summary>
        private void UpdateCampaignFallCue()
        {
            MvpCampaignPendingFall item = campaignFall.Pending;
            if (item == null) return;
            if (campaignFallTimer) campaignFallTimer.localScale = new Vector3(Mathf.Max(.05f, item.Remaining / 3f), 1f, 1f);
            bool blocked = false;
            for (int i = 0; i < campaignFallDots.Count; i++)
            {
                // Kind 0 follows a parabola and every other kind sinks linearly. For example, Kind
                // 0 at dot 4 gives t = 0.18 and a drop of 31.25·0.0324 ≈ 1.01 cells below the
                // straight velocity line.
                float t = i * (item.Kind == 0 ? .045f : .15f);
                Vector2 p = item.Position + item.Velocity * t + Vector2.down * (item.Kind == 0 ? 31.25f * t * t : 4f * t);
                // A cell outside the world counts as a hit, the same as a solid cell, so the path
                // stops at the map edge.
                bool hit = item.Offsets.Any(o => !World.Contains(Mathf.FloorToInt(p.x + o.x), Mathf.FloorToInt(p.y + o.y)) || World.IsSolid(Mathf.FloorToInt(p.x + o.x), Mathf.FloorToInt(p.y + o.y)));
                if (item.Kind != 0)
                {
                    int eggHalfWidth = item.Kind == 3 ? 2 : 1;
                    // Non-zero kinds also test the row half a cell below the sample point, across
                    // eggHalfWidth cells on each side (2 for Kind 3, otherwise 1).
                    for (int x = Mathf.FloorToInt(p.x - eggHalfWidth); x <= Mathf.CeilToInt(p.x + eggHalfWidth); x++) hit |= !World.Contains(x, Mathf.FloorToInt(p.y - .5f)) || World.IsSolid(x, Mathf.FloorToInt(p.y - .5f));
                }
                // blocked is set only after this dot is placed, so the first dot that hits stays
                // visible and only the dots after it are hidden.
                Transform tr = campaignFallDots[i]; tr.gameObject.SetActive(!blocked); tr.position = p;
                // The footprint follows the last visible dot. For Kind 0 it is shifted right by
                // half of the largest x offset.
                if (!blocked && campaignFallFootprint) campaignFallFootprint.position = p + Vector2.right * (item.Kind == 0 ? item.Offsets.Max(o => o.x) * .5f : 0f);
                if (hit) blocked = true;
            }
        }
        public bool ContinuingCampaignLobby { get { return campaignLobbyRun != null; } }
        /// <summary>
        /// A continuing campaign lobby is sized to the saved human slots it must confirm. A new
        /// campaign lobby always offers 4 seats.
        /// </summary>
        public int LobbyHumanCapacity { get { return IsConquestLobby ? ConquestLobbyCapacity : ContinuingCampaignLobby ? campaignLobbyHumanSlots.Length : 4; } }
        /// <summary>
        /// A continuing lobby is ready only when the number of joined players equals the saved
        /// human slot count exactly. BindLobbySeatsToRunSlots relies on this when it indexes
        /// campaignLobbyHumanSlots by seat.
        /// </summary>
        public bool CampaignLobbyReady { get { return AllJoinedHumansReady() && (IsConquestLobby ? ConquestLobbyReady : !ContinuingCampaignLobby || LobbyPlayerCount == campaignLobbyHumanSlots.Length); } }
        /// <summary>
        /// Maps a lobby seat to a run slot: saved humans first, then saved companions, then the
        /// remaining run slots in ascending order. For example, PlayerCount 4 with humans [0,2] and
        /// bots [3] gives [0,2,3,1], so seat 3 maps to slot 1. Seats past the end map to
        /// themselves.
        /// </summary>
        public int CampaignLobbyRunSlot(int seat)
        {
            if (!ContinuingCampaignLobby) return seat;
            int[] identities = campaignLobbyHumanSlots.Concat(campaignLobbyBotSlots).ToArray();
            int[] vacant = identities.Concat(Enumerable.Range(0, campaignLobbyRun.PlayerCount).Except(identities)).ToArray();
            return seat < vacant.Length ? vacant[seat] : seat;
        }
        public string CampaignLobbyHeroId(int seat)
        {
            // Seats outside 0..3 have no stored choice and return null.
            return seat >= 0 && seat < 4 ? campaignLobbyHeroIds[seat] : null;
        }
        /// <summary>
        /// Lists the unlocked heroes that this seat may pick. Outside Iron mode every hero in the
        /// profile is offered.
        /// </summary>
        public string[] SelectableCampaignHeroIds(int seat)
        {
            EnsureInitialized();
            if (seat < 0 || seat >= 4) return Array.Empty<string>();
            IEnumerable<string> ids = HeroCatalog.Prototype.Where(h => profile.Contains(h.Id)).Select(h => h.Id);
            var run = campaignLobbyRun;
            if (selectedMode == MvpLifeMode.Iron)
            {
                // Without a saved run, a temporary run is built with the seat count clamped to
                // 1..4. It is used only to ask which heroes are available.
                run = run ?? MvpRunState.Create(selectedDifficulty, selectedMode, Mathf.Clamp(LobbyPlayerCount + LobbyCompanionCount, 1, 4), profile);
                ids = ids.Where(run.IsAvailable);
                int slot = CampaignLobbyRunSlot(seat);
                // In Iron mode a hero already held by any other run slot is excluded, so two slots
                // cannot share a hero.
                ids = ids.Where(id => !run.PlayerHeroIds.Where((_, index) => index != slot).Contains(id));
            }
            return ids.ToArray();
        }
        /// <summary>
        /// Accepts null or empty (the default or saved hero), "*" (random), or a hero id from
        /// SelectableCampaignHeroIds. Anything else, or a call outside the player lobby, returns
        /// false and leaves the state unchanged.
        /// </summary>
        public bool SelectCampaignLobbyHero(int seat, string id)
        {
            if (!IsPlayerLobby || CastleLobbyRequested || MapEditorLobbyRequested || seat < 0 || seat >= 4) return false;
            // "*" is refused when nothing is selectable, because ApplyCampaignHeroChoices would
            // then have nothing to draw from.
            if (id == "*" && SelectableCampaignHeroIds(seat).Length == 0) return false;
            if (!string.IsNullOrEmpty(id) && id != "*" && !SelectableCampaignHeroIds(seat).Contains(id)) return false;
            campaignLobbyHeroIds[seat] = string.IsNullOrEmpty(id) ? null : id;
            // The changed flag tells ApplyCampaignHeroChoices to overwrite this seat's saved hero.
            // Seats without it keep their saved hero in a continuing lobby.
            campaignLobbyHeroChanged[seat] = true;
            RememberLobbyChoice(seat, campaignLobbyHeroIds[seat]);
            ResetLobbyReadiness();
            return true;
        }
        /// <summary>
        /// Steps to the next choice and wraps at the end. In a continuing lobby and on human seats
        /// the list begins with null and "*". Bot seats in a new campaign lobby start at "*"
        /// instead.
        /// </summary>
        private void CycleCampaignLobbyHero(int seat)
        {
            bool newRun = ContinuingCampaignLobby || seat < LobbyPlayerCount;
            var choices = (newRun ? new string[] { null, "*" } : new[] { "*" }).Concat(SelectableCampaignHeroIds(seat)).ToArray();
            // A current value that is not in the list gives index −1, so the next pick is
            // choices[0].
            int index = Array.IndexOf(choices, CampaignLobbyHeroId(seat));
            SelectCampaignLobbyHero(seat, choices[(index + 1) % choices.Length]);
        }
        /// <summary>
        /// Labels an empty choice according to where a null leads in ApplyCampaignHeroChoices: a
        /// random fighter on bot seats, the default or random-test hero on new human seats, and the
        /// saved hero in a continuing lobby.
        /// </summary>
        private string CampaignLobbyHeroLabel(int seat)
        {
            string id = CampaignLobbyHeroId(seat);
            if (id == "*") return Text("Случайно", "Random");
            if (id != null) return HeroName(HeroFromId(id));
            return seat >= LobbyPlayerCount ? Text("Случайный боец", "Random fighter")
                : !ContinuingCampaignLobby ? (RandomTestHeroesEnabled ? Text("Случайный · тест", "Random · test") : Text("По умолчанию", "Default hero"))
                : Text("Сохранённый герой", "Saved hero");
        }
        private void ResetCampaignHeroLobby(bool restoreSettings = false)
        {
            // Settings are restored before campaignLobbyRun is cleared, because
            // ContinuingCampaignLobby reads campaignLobbyRun. The previous values are only
            // captured when a saved lobby opens.
            if (restoreSettings && ContinuingCampaignLobby)
            {
                selectedDifficulty = campaignLobbyPreviousDifficulty;
                selectedMode = campaignLobbyPreviousMode;
            }
            campaignLobbyRun = null;
            campaignLobbyHumanSlots = campaignLobbyBotSlots = Array.Empty<int>();
            Array.Clear(campaignLobbyHeroIds, 0, 4);
            Array.Clear(campaignLobbyHeroChanged, 0, 4);
        }
        private void ShiftCampaignHeroChoicesAfterLeave(int seat)
        {
            // Seats in a continuing lobby are tied to fixed run slots, so the choices are not
            // shifted. In a new campaign lobby, later seats move down one place and seat 3 is
            // emptied.
            if (ContinuingCampaignLobby) return;
            for (int i = seat; i < 3; i++) campaignLobbyHeroIds[i] = campaignLobbyHeroIds[i + 1];
            campaignLobbyHeroIds[3] = null;
        }
        /// <summary>The run slots that a continue's lobby seats confirm, in seat order (a campaign's or a conquest's).</summary>
        private static int[] LobbyHumanSlots(MvpRunState saved)
        {
            // The lobby is sized by humans currently being asked to confirm.
            int[] humans = Enumerable.Range(0, saved.PlayerCount).Where(i => !saved.IsPlayerDetached(i) && !saved.IsCompanion(i)).ToArray();
            // If every human is detached, the first non-companion slot is asked to confirm
            // instead. A run made only of companions still yields an empty array.
            if (humans.Length == 0)
            {
                humans = Enumerable.Range(0, saved.PlayerCount).Where(i => !saved.IsCompanion(i)).Take(1).ToArray();
            }
            return humans;
        }
        /// <summary>
        /// Opens the lobby for a saved run and fills each seat with the hero saved in its mapped
        /// run slot.
        /// </summary>
        public bool OpenSavedCampaignPlayerLobby(int slot)
        {
            EnsureInitialized();
            if (IsCustomMapPreview) return false;
            // A failed save aborts the call only when the current run has unsaved changes, so
            // those changes are not discarded by loading another slot.
            bool dirty = CanManuallySaveCampaign;
            if (!SaveRun(false) && dirty) return false;
            MvpRunState saved = MvpSaveStore.LoadRun(slot);
            if (saved == null || saved.Completed || saved.Failed)
            {
                Notify(Text("В этом слоте нет незавершённой кампании", "This slot has no unfinished campaign"));
                return false;
            }
            // The current difficulty and mode are captured after OpenPlayerLobby and before the
            // saved run's values replace them. ResetCampaignHeroLobby(true) can then put them
            // back.
            OpenPlayerLobby(slot);
            campaignLobbyPreviousDifficulty = selectedDifficulty;
            campaignLobbyPreviousMode = selectedMode;
            campaignLobbyRun = saved;
            campaignLobbyHumanSlots = LobbyHumanSlots(saved);
            campaignLobbyBotSlots = Enumerable.Range(0, saved.PlayerCount).Where(saved.IsCompanion).ToArray();
            selectedDifficulty = saved.Difficulty;
            selectedMode = saved.Mode;
            LobbyCompanionCount = campaignLobbyBotSlots.Length;
            for (int seat = 0; seat < campaignLobbyHumanSlots.Length + campaignLobbyBotSlots.Length; seat++)
            {
                int runSlot = CampaignLobbyRunSlot(seat);
                string id = saved.PlayerHeroIds[runSlot];
                campaignLobbyHeroIds[seat] = string.IsNullOrEmpty(id) ? null : id;
            }
            return true;
        }
        /// <summary>
        /// Writes the seat choices into target. It returns false on the first seat that fails, and
        /// target may already be partly changed by then.
        /// </summary>
        private bool ApplyCampaignHeroChoices(MvpRunState target)
        {
            // A new run applies every run slot. A continuing lobby applies only its mapped human
            // and companion seats, and of those only seats marked as changed.
            int seats = ContinuingCampaignLobby ? campaignLobbyHumanSlots.Length + campaignLobbyBotSlots.Length : target.PlayerCount;
            for (int seat = 0; seat < seats; seat++)
            {
                if (ContinuingCampaignLobby && !campaignLobbyHeroChanged[seat]) continue;
                string choice = campaignLobbyHeroIds[seat];
                int slot = CampaignLobbyRunSlot(seat);
                // Random is drawn for "*", and for a null bot seat in a new run. Null on human
                // seats is passed through to SetSelectedCampaignHero unchanged.
                if (choice == "*" || (choice == null && seat >= LobbyPlayerCount && !ContinuingCampaignLobby))
                {
                    var options = SelectableCampaignHeroIds(seat).Where(target.IsAvailable)
                        .Where(hero => target.Mode != MvpLifeMode.Iron || !target.PlayerHeroIds.Where((_, index) => index != slot).Contains(hero)).ToArray();
                    if (options.Length == 0) return false;
                    choice = options[UnityEngine.Random.Range(0, options.Length)];
                }
                if (choice != null)
                {
                    // The hero must still be unlocked and available in target. AssignPlayer
                    // returning null also counts as a failure.
                    if (!profile.Contains(choice) || !target.IsAvailable(choice) || target.AssignPlayer(slot, choice) == null)
                    {
                        Notify(Text("Выберите открытого и доступного в этом забеге героя", "Choose an unlocked hero available in this run"));
                        return false;
                    }
                }
                if (!target.SetSelectedCampaignHero(slot, choice)) return false;
            }
            return true;
        }
        private bool ConfirmSavedCampaignPlayerLobby()
        {
            // The lobby must be ready and the save slot writable before anything is changed.
            if (!CampaignLobbyReady || !MvpSaveStore.CanWriteRun(CurrentSaveSlot)) return false;
            // A JSON round trip gives a separate copy, so a failed reattach or hero choice leaves
            // campaignLobbyRun untouched.
            MvpRunState clean = JsonUtility.FromJson<MvpRunState>(JsonUtility.ToJson(campaignLobbyRun));
            // Unconfirmed saved humans remain in the run as inactive seats; confirmed
            // reserves are returned to active duty by explicit consent.
            if (!ReattachLobbyHumans(clean) || !ApplyCampaignHeroChoices(clean)) return false;
            ClearMission(); assistance.Reset(); RuntimeBotQuip.ResetSession();
            // Devices are bound before ResetCampaignHeroLobby empties campaignLobbyHumanSlots,
            // which this binding reads.
            BindLobbySeatsToRunSlots();
            Run = clean; IsPlayerLobby = false; ResetCampaignHeroLobby(); OpenMissionSelection(); SaveRun(false);
            return true;
        }
        /// <summary>
        /// All stops at the first slot whose reattach fails. Slots that are already attached pass
        /// without a call.
        /// </summary>
        private bool ReattachLobbyHumans(MvpRunState run) => campaignLobbyHumanSlots.All(slot => !run.IsPlayerDetached(slot) || run.ReattachPlayer(slot));
        /// <summary>
        /// Seat i's device is assigned to the run slot campaignLobbyHumanSlots[i]. Touch takes
        /// precedence, then the primary keyboard, then the secondary keyboard, and a gamepad is
        /// used otherwise.
        /// </summary>
        private void BindLobbySeatsToRunSlots()
        {
            int keyboardA = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary),
                keyboardB = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary), touch = MvpInput.TouchSlot;
            var touchDevice = MvpInput.TouchscreenForSlot(touch);
            // Save slots, not current device indices, identify human players. Joining in
            // shuffled hardware order therefore cannot swap identities within a resumed run.
            var gamepads = Enumerable.Range(0, LobbyPlayerCount).Select(MvpInput.GamepadForSlot).ToArray();
            // The gamepads and touch device are read per seat before this call switches input to
            // explicit assignments.
            MvpInput.BeginExplicitPlayerDevices();
            for (int seat = 0; seat < LobbyPlayerCount; seat++)
            {
                int runSlot = campaignLobbyHumanSlots[seat];
                if (seat == touch && touchDevice != null) MvpInput.AssignTouchPrimary(runSlot, touchDevice);
                else if (seat == keyboardA) MvpInput.AssignKeyboard(runSlot, LocalKeyboardRole.Primary);
                else if (seat == keyboardB) MvpInput.AssignKeyboard(runSlot, LocalKeyboardRole.Secondary);
                else MvpInput.AssignGamepad(runSlot, gamepads[seat]);
            }
        }
        /// <summary>
        /// Given actor, map and drop ids, returns whether an upgrade coin pickup may be consumed.
        /// </summary>
        public Func<string, string, string, bool> CampaignUpgradeCoinAuthority { get; set; }

        /// <summary>
        /// Installs the coin authority. It throws when dedicated profile authority is on without
        /// Schema2Rooms, or when any adapter is null.
        /// </summary>
        public void ConfigureTrustedCampaignCollectionJournal(TrustedCampaignCollectionJournal journal,
            Func<string, string, string, TrustedCampaignCollection> bindTrustedContext,
            Func<TrustedCampaignCollectionEnvelope, bool> trustedTransport)
        {
            if (DedicatedOnlineProfileAuthority && !Release055OnlineFeatures.Schema2Rooms)
                throw new InvalidOperationException("Dedicated wallet collection is deferred to 0.6.0.");
            if (journal == null || bindTrustedContext == null || trustedTransport == null)
                throw new ArgumentNullException("Missing durable authority adapter.");
            CampaignUpgradeCoinAuthority = (actor, map, drop) =>
            {
                var context = bindTrustedContext(actor, map, drop);
                // The bound context must match all three arguments. Otherwise && skips the
                // journal, and nothing is committed.
                return context != null && context.collectorActorId == actor && context.map == map && context.dropId == drop
                    && journal.TryCommitBeforeConsume(context, trustedTransport);
            };
        }

        private void ResetUpgradeArmorBudget()
        {
            // Fills each of the 4 slots, for every hero in the catalog, with that hero's armor
            // charges from progression.
            for (int s = 0; s < 4; s++) for (int h = 0; h < HeroCatalog.Count; h++) mapArmorBudget[s,h] = UpgradeProgression.GetArmorCharges(HeroCatalog.Prototype[h].Id);
            armorBudgetReady = true;
        }
        /// <summary>
        /// Resolution order: the owner fighter's armor, then 0 under dedicated authority, then the
        /// full progression charges for negative slots or a local match, and otherwise the per-map
        /// budget. The per-map budget is filled on first use.
        /// </summary>
        public int UpgradeArmorBudget(int slot, PrototypeHero hero)
        {
            if (HasOwnerFighter056(slot)) return ownerFighters056.Armor(slot, HeroCatalog.Get(hero).Id);
            if (DedicatedOnlineProfileAuthority) return 0;
            if (slot < 0) return UpgradeProgression.GetArmorCharges(HeroCatalog.Get(hero).Id);
            if (IsLocalMatchActive) return UpgradeProgression.GetArmorCharges(HeroCatalog.Get(hero).Id);
            if (!armorBudgetReady) ResetUpgradeArmorBudget();
            return mapArmorBudget[Mathf.Clamp(slot,0,3), (int)hero];
        }
        public void SpendUpgradeArmor(int slot, PrototypeHero hero, int remaining)
        {
            if (HasOwnerFighter056(slot)) { ownerFighters056.SpendArmor(slot, HeroCatalog.Get(hero).Id, remaining); return; }
            if (slot < 0 || IsLocalMatchActive) return;
            // The budget can only go down and never below zero. With a budget of 3, remaining 5
            // stores 3 and remaining −1 stores 0.
            mapArmorBudget[Mathf.Clamp(slot,0,3), (int)hero] = Mathf.Min(UpgradeArmorBudget(slot, hero), Mathf.Max(0, remaining));
        }

        public bool CastleActive { get { return castleWorld != null; } }
        public bool CastleAwaitingPlayers { get { return CastleActive && !HasCampaignControllers; } }
        /// <summary>
        /// Shows the waiting heading while controllers are missing, the castle title while any hero
        /// lives, and the defeat line otherwise.
        /// </summary>
        public string CastlePauseHeading { get { return CastleAwaitingPlayers ? Text("ОЖИДАНИЕ ИГРОКОВ", "WAITING FOR PLAYERS") : LiveHeroes().Length > 0 ? Text("БЕСКОНЕЧНЫЙ ЗАМОК", "ENDLESS CASTLE") : Text("БАШНЯ ВАС ПЕРЕЖИЛА", "THE TOWER OUTLASTED YOU"); } }
        public long CastleCoinsThisRun { get { return castleCoinsThisRun; } }
        public long CastleFloor { get { return castleWorld != null ? castleWorld.MaxReachedFloor : 0; } }
        /// <summary>
        /// The local progression is loaded once and cached. Under dedicated authority the baseline
        /// progression is returned instead and nothing is loaded.
        /// </summary>
        public CastleProgression UpgradeProgression => !DedicatedOnlineProfileAuthority ? castleProgression ?? (castleProgression = CastleProgression.Load()) : DedicatedOnlineBaselineProgression;

        /// <summary>
        /// Checks the hero, participants, devices and pending ledger before changing anything. From
        /// BeginRun onward the current campaign run is saved and kept for ExitCastle.
        /// </summary>
        public bool StartCastleRun(PrototypeHero hero, int companions = 0, int seed = 0, bool randomTestHeroes = false,
            int humanCount = 1, bool preserveJoinedDevices = false)
        {
            EnsureInitialized();
            if (IsCustomMapPreview || MapEditorOpen || MapEditorLobbyRequested) return false;
            if ((int)hero < 0 || (int)hero >= HeroCatalog.Count || (!randomTestHeroes && !profile.Contains(HeroCatalog.Get(hero).Id)))
            { Notify(Text("Сначала откройте этого героя в кампании", "Unlock this hero in the campaign first")); return false; }
            if (!CampaignParticipantPolicy.CanConfirmLobby(humanCount, companions, GameplayRules.AllowBotOnlyTests)) return false;
            if (humanCount > 0 && !Enumerable.Range(0, humanCount).All(HasPhysicalDevice))
            { Notify(Text("Подключите клавиатуру, тач или геймпад", "Connect a keyboard, touch device or gamepad")); return false; }
            // Do not begin another wallet before the current run's ledger is durable.
            if (!FlushCastleTransactions())
            { Notify(Text("Сначала повторите сохранение наград текущего забега", "Retry saving the current run rewards first")); return false; }
            // Each castle run gets a new id, and the wallet must record it before the world is
            // built.
            string runId = System.Guid.NewGuid().ToString("N"); if (!UpgradeProgression.BeginRun(runId)) { Notify(Text("Не удалось сохранить кошелёк замка", "Could not save the castle wallet")); return false; }
            if (CastleActive) ExitCastle();
            SaveRun(false);
            campaignBeforeCastle = Run; ClearMission(); deployment?.Dispose(); deployment = null; ResetDefeatPresentation(); assistance.Reset(); RuntimeBotQuip.ResetSession();
            // Companions are clamped to 4 minus the humans, so the squad never exceeds four. A
            // seed of 0 is replaced with Environment.TickCount.
            castleHero = hero; castleHumans = Mathf.Clamp(humanCount, 0, 4); castleRandomHeroes = randomTestHeroes; castleCompanions = Mathf.Clamp(companions, 0, 4 - castleHumans);
            castleSeed = seed == 0 ? Environment.TickCount : seed; castleRunId = runId; castleCoinsThisRun = 0;
            Run = CreateFreshSquadRun(selectedDifficulty, MvpLifeMode.Campaign, castleHumans + castleCompanions, randomTestHeroes);
            if (!preserveJoinedDevices)
            {
                // With no humans, explicit device mode starts with nothing assigned. Otherwise
                // device assignment is reset.
                if (castleHumans == 0) MvpInput.BeginExplicitPlayerDevices(); else MvpInput.ResetPlayerDevices();
            }
            if (castleHumans > 0 && !preserveJoinedDevices && MvpInput.GamepadsOnly && UnityEngine.InputSystem.Gamepad.all.Count > 0) MvpInput.AssignGamepad(0, UnityEngine.InputSystem.Gamepad.all[0]);
            // Every slot gets the chosen hero unless random test heroes are on. Slots at index
            // castleHumans and above become companions.
            for (int i=0;i<PlayerCount;i++) { if (!randomTestHeroes) Run.AssignPlayer(i, HeroCatalog.Get(hero).Id); if (i>=castleHumans) Run.SetCompanion(i, true); }
            menu = controlsMenu = upgradeMenu = IsPlayerLobby = false; won = false; portalClosed = false; bossDead = false; activeCheckpoint = -1;
            environmentProps = new GameObject("Endless castle environment"); environmentProps.transform.SetParent(transform, false);
            // The world reports shifted actors, kills and floors back through ShiftCastleActors,
            // RewardCastleKill and RecordCastleFloor.
            castleWorld = new EndlessCastleWorldController(); castleWorld.Begin(this, World, environmentProps.transform, castleSeed, castleRunId, ShiftCastleActors, RewardCastleKill, RecordCastleFloor);
            Layout = castleWorld.Layout; spawn = castleWorld.SafeStartPoint; ResetCastleRevives(); worldBackdrop.gameObject.SetActive(false);
            audio.SetRegionMusic("r19_calm", "r19_combat"); ResetUpgradeArmorBudget(); InitializeBuildResourceMission(spawn); SpawnTeam();
            ResolveBuildResourceWeaponOwners(); Playing = true; SetGameplayTimeScale(1f); cameraCenter = new Vector3(spawn.x, spawn.y + 3, -10f); gameCamera.transform.position = cameraCenter; gameCamera.backgroundColor = new Color(.015f,.012f,.025f); gameCamera.orthographicSize = 7.9804688f; cameraShake = 0;
            var lightObject = new GameObject("Castle pixel lighting"); lightObject.transform.SetParent(transform,false);
            surfaceLighting = lightObject.AddComponent<WorldPixelLighting>(); surfaceLighting.Initialize(World, gameCamera, Layout, environmentProps.transform);
            for (int i=0;i<4;i++) { slotHadDevice[i] = HasDevice(i); reviveAt[i] = 0; }
            // A final flush decides whether play starts with the banner or pauses until storage
            // accepts the ledger.
            if (FlushCastleTransactions()) Notify(Text("БЕСКОНЕЧНЫЙ ЗАМОК — поднимайтесь выше. Монеты сохраняются!", "ENDLESS CASTLE — climb higher. Earned coins are saved!")); else PauseForCastleStorage();
            return true;
        }
        /// <summary>
        /// If any hero lives, the lobby just opens. After a wipe, the last party's human slots,
        /// keyboards and gamepads are read before the lobby opens so they can rejoin in their
        /// previous slot order.
        /// </summary>
        public bool OpenCastleRestartLobby()
        {
            if (!CastleActive) return false;
            if (LiveHeroes().Length > 0) { OpenCastlePlayerLobby(); return true; }
            // Rebind the last party's live input devices.
            int[] previousHumanSlots = Enumerable.Range(0, PlayerCount).Where(slot => !Run.IsPlayerDetached(slot) && !IsCompanion(slot)).ToArray();
            int previousBotSeats = Enumerable.Range(0, PlayerCount).Count(slot => !Run.IsPlayerDetached(slot) && IsCompanion(slot));
            int keyboardA = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary), keyboardB = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary);
            var gamepads = previousHumanSlots.Select(slot => MvpInput.GamepadForSlot(slot)).ToArray();
            OpenCastlePlayerLobby(); ResetDefeatPresentation();
            for (int seat = 0; seat < previousHumanSlots.Length; seat++)
            {
                // A human whose slot matches neither keyboard role and has no gamepad is not
                // rejoined. Bots come back only as a count.
                if (previousHumanSlots[seat] == keyboardA) TryJoinLobbyKeyboard(LocalKeyboardRole.Primary);
                else if (previousHumanSlots[seat] == keyboardB) TryJoinLobbyKeyboard(LocalKeyboardRole.Secondary);
                else if (gamepads[seat] != null) TryJoinLobbyGamepad(gamepads[seat]);
            }
            ConfigureLobbyCompanions(previousBotSeats);
            return true;
        }
        public void ExitCastle()
        {
            if (!CastleActive) return;
            ResetBuildResourceMission();
            ResetDetachedTeamState();
            ResetCastleRevives();
            squadMenu = false; castleWorld.Dispose(); castleWorld = null; ClearLighting(); ClearActors(false); ClearMarkers(); ClearEnvironmentProps();
            // The campaign run kept by StartCastleRun is restored and the reference cleared, so a
            // second exit does not reuse it.
            Layout = null; checkpoint = null; Run = campaignBeforeCastle; campaignBeforeCastle = null;
            if (worldBackdrop) worldBackdrop.gameObject.SetActive(true); if (gameCamera) gameCamera.backgroundColor = new Color(.075f,.105f,.17f);
            ResetDefeatPresentation(); Playing = false; menu = true; upgradeMenu = false; controlsMenu = false; SetGameplayTimeScale(0f); audio.SetCombat(false); ResetShellMenu();
        }
        private void RewardCastleKill(long spawnId, int coins)
        {
            // Rewards are keyed by spawn id, so a repeated id replaces the earlier amount instead
            // of adding to it.
            pendingCastleRewards[spawnId] = coins; if (!FlushCastleTransactions()) PauseForCastleStorage();
        }
        private void RecordCastleFloor(long floor)
        {
            // Only the highest floor reached is kept until it is written.
            pendingCastleFloor = Math.Max(pendingCastleFloor, floor); if (!FlushCastleTransactions()) PauseForCastleStorage();
        }
        private void PauseForCastleStorage()
        {
            Playing = false; SetGameplayTimeScale(0f);
            Notify(Text("Награды ожидают сохранения. Хранилище недоступно; повторная попытка выполняется автоматически.", "Rewards await saving. Storage unavailable; retrying automatically."));
        }
        private bool ResumeCastle()
        {
            if (!FlushCastleTransactions()) { PauseForCastleStorage(); return false; }
            // Resuming also needs controllers, at least one live hero and a device on every slot.
            // Otherwise the castle stays paused.
            if (!HasCampaignControllers || LiveHeroes().Length == 0 || !Enumerable.Range(0, PlayerCount).All(HasDevice)) return false;
            Playing = true; SetGameplayTimeScale(1f); return true;
        }
        private bool FlushCastleTransactions()
        {
            if (CastleActive)
            {
                // Spawn ids below the first pending reward are retired in progression. For
                // example, RetiredSpawnIdExclusive 120 with a pending reward at 115 retires
                // through 114.
                long safeSpawnId = castleWorld.RetiredSpawnIdExclusive - 1;
                if (pendingCastleRewards.Count > 0) safeSpawnId = Math.Min(safeSpawnId, pendingCastleRewards.First().Key - 1);
                // Retirement is written only when it advances the stored mark. A failed write
                // schedules a retry one unscaled second later.
                if (safeSpawnId > UpgradeProgression.RetiredSpawnId && !UpgradeProgression.RetireSpawnIdsThrough(castleRunId, safeSpawnId))
                { nextCastleSaveRetry = Time.unscaledTime + 1f; return false; }
            }
            foreach (var reward in pendingCastleRewards.ToArray())
            {
                // Rewards are committed one at a time. On the first failure the call stops, and
                // the rewards already written stay removed and counted.
                if (!UpgradeProgression.TryRewardKill(castleRunId, reward.Key, reward.Value)) { nextCastleSaveRetry = Time.unscaledTime + 1f; return false; }
                pendingCastleRewards.Remove(reward.Key); castleCoinsThisRun += reward.Value; PlaySfx("rescue"); Notify("+" + reward.Value + Text(" монет · Всего: ", " coins · Wallet: ") + UpgradeProgression.WalletCoins);
            }
            // A floor no higher than the stored best is dropped without a write.
            if (pendingCastleFloor > UpgradeProgression.BestFloor && !UpgradeProgression.TryRecordFloor(pendingCastleFloor)) { nextCastleSaveRetry = Time.unscaledTime + 1f; return false; }
            pendingCastleFloor = 0; return true;
        }
        private void TickCastleTransactions()
        {
            // Unscaled time is used so retries continue while PauseForCastleStorage has the time
            // scale at 0.
            if ((pendingCastleRewards.Count > 0 || pendingCastleFloor > 0) && Time.unscaledTime >= nextCastleSaveRetry) FlushCastleTransactions();
        }
    }
}
