/*
 * Runs three session modes besides the campaign: local matches (arena, free for all, co-op),
 * conquest, and test play of a map from the editor. Each mode goes the same way: an Open or
 * Request method opens the shared player lobby and sets a mode flag, a Confirm or Start method
 * builds a fresh squad run into Run and calls LoadLevel, per-frame Tick methods decide how the
 * mode ends, and the exit methods clear the mission and Run. Local matches keep a cloned party
 * preset, per-slot fighters, respawn timers and a score. Conquest keeps a ConquestRunState and a
 * JSON snapshot of the map in progress, saved through ConquestStore. Editor test play holds the
 * editor's request until the player returns to the editor.
 */
using System;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        // ---- Local matches (arena, free for all, co-op) ----

        public bool IsLocalMatchActive { get; private set; }
        /// <summary>
        /// True from OpenLocalMatchLobby until the match starts or the lobby is cancelled;
        /// LocalLobbyJoined, ShiftLocalLobbyAfterLeave and PersistLocalLobbyOnCancel do nothing
        /// unless it is set.
        /// </summary>
        public bool IsLocalMatchLobby { get; private set; }
        /// <summary>
        /// Working copy of the party, edited in the lobby and read during the match for mode,
        /// seats, names and teams. It is a clone, so edits reach desiredParty only when they are
        /// saved on confirm or on cancel.
        /// </summary>
        private LocalPartyPreset localParty;
        private LocalPartyPreferences localPreferences;
        /// <summary>
        /// The remembered party. It is loaded from preferences the first time a lobby opens and
        /// serves as the template each later time.
        /// </summary>
        private LocalPartyPreset desiredParty;
        /// <summary>
        /// localEnded is set by EndLocalMatch and holds the tick on the results until menu-back is
        /// pressed; localSupplySettingsOpen is cleared when the lobby is cancelled.
        /// </summary>
        private bool localEnded, localSupplySettingsOpen;
        /// <summary>
        /// Time.time when the round began; used for the duration limit and for the Seconds stored
        /// in the result.
        /// </summary>
        private float localStartedAt;
        /// <summary>
        /// Per-slot points, kills and deaths for slots 0 to 3, replaced by a new score at each
        /// match start.
        /// </summary>
        private LocalMatchScore localScore = new();
        private LocalMatchResults localResults;
        private LocalCharacterUnlocks localUnlocks;
        /// <summary>
        /// True while any seat has a non-null name draft; CommitLocalNameDrafts and
        /// CancelLocalLobby set every draft back to null.
        /// </summary>
        private bool LocalNameEditing => Array.Exists(localNameDrafts, d => d != null);
        /// <summary>
        /// Outside an active match this is false whatever the party's setting says.
        /// </summary>
        public bool LocalFriendlyFire => IsLocalMatchActive && localParty != null && localParty.Settings.FriendlyFire;
        /// <summary>
        /// Both stores are created on first use against the save backend and then reused.
        /// </summary>
        private LocalMatchResults LocalResultsStore => localResults ??= new LocalMatchResults(MvpSaveStore.Backend);
        private LocalPartyPreferences LocalPreferences => localPreferences ??= new LocalPartyPreferences(MvpSaveStore.Backend);

        /// <summary>
        /// Opens the player lobby for a local match of the given mode with the remembered party
        /// settings.
        /// </summary>
        private void OpenLocalMatchLobby(LocalMatchMode mode)
        {
            shellSlotReturn = ShellScreen.Multiplayer;
            OpenPlayerLobby(CurrentSaveSlot);
            // OpenPlayerLobby can fail to open the lobby; in that case none of the local-match
            // state below is set.
            if (!IsPlayerLobby) return;
            campaignShellLobbyReturn = true;
            // Uses desiredParty if set, otherwise the saved preferences, otherwise a new default
            // preset, and caches the choice in desiredParty; the lobby then edits a clone of it.
            localParty = (desiredParty ??= LocalPreferences.Load() ?? new LocalPartyPreset()).Clone();
            // The mode passed in overrides the remembered one, so the menu entry used decides the
            // mode.
            localParty.Settings.Mode = mode;
            IsLocalMatchLobby = true;
            // activeSupplyDrops is kept equal to the party's setting here and in
            // SetLocalLobbyRules.
            activeSupplyDrops = localParty.Settings.SupplyDrops;
        }

        /// <summary>
        /// Replaces all rules at once; a null party, null settings or settings that fail Valid()
        /// are ignored. Changing the rules resets readiness, so every player must confirm again.
        /// </summary>
        private void SetLocalLobbyRules(LocalMatchSettings settings)
        {
            if (localParty == null || settings == null || !settings.Valid()) return;
            localParty.Settings = settings;
            activeSupplyDrops = settings.SupplyDrops;
            ResetLobbyReadiness();
        }

        private void LocalLobbyJoined(int slot)
        {
            // Slots 0 to 3 are the four seats of the party.
            if (!IsLocalMatchLobby || localParty == null || slot < 0 || slot > 3) return;
            localParty.Seats[slot].Role = LocalSeatRole.Human;
        }

        /// <summary>
        /// Moves the leaving seat to the end and marks it Empty, keeping its name and fighter
        /// choice. With seats A, B, C, D and slot 1 leaving, the order becomes A, C, D, B, so the
        /// seats still joined stay packed at the front in join order.
        /// </summary>
        private void ShiftLocalLobbyAfterLeave(int slot)
        {
            if (!IsLocalMatchLobby || localParty == null) return;
            var seats = localParty.Seats.ToList();
            var left = seats[slot]; seats.RemoveAt(slot); left.Role = LocalSeatRole.Empty; seats.Add(left);
            localParty.Seats = seats.ToArray();
        }

        private void CommitLocalNameDrafts()
        {
            // Each non-null draft is sanitized; a draft that sanitizes to nothing leaves the old
            // name in place. Every draft is nulled whether or not it was applied, which ends name
            // editing.
            for (int slot = 0; slot < 4; slot++)
            {
                if (localNameDrafts[slot] == null) continue;
                string name = LocalPartySeat.SanitizeName(localNameDrafts[slot]);
                if (name.Length > 0 && localParty != null) localParty.Seats[slot].Name = name;
                localNameDrafts[slot] = null;
            }
        }

        /// <summary>
        /// Cancelling still stores the edited party as the new desired party and in preferences, so
        /// the next lobby opens with these edits.
        /// </summary>
        private void PersistLocalLobbyOnCancel()
        {
            if (!IsLocalMatchLobby || localParty == null) return;
            desiredParty = localParty.Clone();
            LocalPreferences.Save(desiredParty);
        }

        /// <summary>
        /// Clears only the local-lobby flags and name drafts; it neither closes the player lobby
        /// nor saves anything.
        /// </summary>
        private void CancelLocalLobby()
        {
            IsLocalMatchLobby = false;
            localSupplySettingsOpen = false;
            Array.Clear(localNameDrafts, 0, 4);
        }

        /// <summary>
        /// Starts the match: humans take the joined seats, AI fighters the companion seats, on the
        /// party's map; the round runs for the chosen duration.
        /// </summary>
        private bool ConfirmLocalMatchLobby()
        {
            // A match needs a party and at least one seat, human or companion.
            if (localParty == null || LobbyPlayerCount + LobbyCompanionCount == 0) return false;
            // The run is sized to humans plus companions. With 2 players and 1 companion,
            // PlayerCount is 3 and the loop below marks slot 2 as a companion, because companions
            // take the slots after the humans.
            var next = CreateFreshSquadRun(localParty.Settings.Difficulty, MvpLifeMode.Campaign, LobbyPlayerCount + LobbyCompanionCount, RandomTestHeroesEnabled);
            for (int i = LobbyPlayerCount; i < next.PlayerCount; i++) next.SetCompanion(i, true);
            // A player who picked a hero takes it; random seats and AI seats keep the drawn one.
            for (int slot = 0; slot < LobbyPlayerCount; slot++)
                if (!localParty.Seats[slot].RandomCharacter && MvpRunState.SupportedHero(localParty.Seats[slot].CharacterId)) next.AssignPlayer(slot, localParty.Seats[slot].CharacterId);
            // The map key is looked up among the playable level ids; a key that is not found
            // (IndexOf gives -1) leaves the run's default level.
            int level = CampaignCatalog.PlayableLevelIds.ToList().IndexOf(localParty.Settings.MapKey);
            if (level >= 0) next.SelectLevel(level);
            // The party is saved before play starts, so the next lobby reopens with these
            // settings.
            desiredParty = localParty.Clone();
            LocalPreferences.Save(desiredParty);
            ClearMission();
            Run = next;
            // The lobby flags are cleared and the match flag is set before LoadLevel, so the load
            // runs with the match already marked active.
            IsPlayerLobby = false; IsLocalMatchLobby = false; IsLocalMatchActive = true; localEnded = false;
            // Score, announcer and reactions start fresh for each match, and any waiting announcer
            // cue is dropped.
            localScore = new LocalMatchScore(); localAnnouncer = new LocalAnnouncerEvents(); localReactions = new LocalAnnouncerReactions(); waitingAnnouncerCue = null;
            CombatTeams.ResetMatch(this);
            // Clearing the actor array first stops fighters from an earlier match from being
            // reused for a slot that gets no actor.
            Array.Clear(localActors, 0, 4);
            LoadLevel();
            // Each slot takes its campaign actor, registers it with CombatTeams and gets three
            // seconds of spawn protection.
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                localActors[slot] = CampaignParticipantActor(slot);
                if (localActors[slot]) CombatTeams.RememberParticipant(localActors[slot], this, slot);
                localProtectionUntil[slot] = Time.time + 3f;
                if (LocalInvaderOf(slot) == null || !localActors[slot]) continue;
                // A seat that picked an invader fights as that invader where its hero stood.
                Vector2 at = localActors[slot].Body.position;
                // The hero is deactivated at once because Unity carries out Destroy only at the
                // end of the frame; SpawnLocalFighter then puts the invader in the slot at the
                // hero's position.
                localActors[slot].gameObject.SetActive(false); Destroy(localActors[slot].gameObject);
                SpawnLocalFighter(slot, at);
            }
            // The round clock starts only after the level and fighters are in place.
            localStartedAt = Time.time;
            return true;
        }

        /// <summary>
        /// Counts the round down, respawns fallen fighters after three seconds and closes the
        /// round, when its time is up or no seat is left, with the results recorded once.
        /// </summary>
        private void TickLocalMatch()
        {
            if (Playing || localEnded) PlayAnnouncerCue(null);
            if (localEnded)
            {
                // Once the round has ended, only menu-back does anything here, and it goes back to
                // the lobby.
                if (MvpInput.MenuBackPressed) ExitLocalMatch(true);
                return;
            }
            if (!Playing) return;
            // A duration of zero or less means no time limit, because the end check below needs
            // duration > 0.
            float duration = localParty.Settings.DurationSeconds;
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                // A detached seat never has a respawn pending; zeroing its timer also keeps it out
                // of the pending-respawn part of nobodyLeft.
                if (Run.IsPlayerDetached(slot)) { localRespawnAt[slot] = 0f; continue; }
                var fighter = localActors[slot];
                if (fighter && fighter.Alive)
                {
                    // Each living fighter sends a motion sample to the reactions: the grounded
                    // flag comes from a hero's Grounded or an enemy's ParticipantGrounded, and any
                    // cue it returns is played.
                    PlayAnnouncerCue(localReactions.MotionSample(slot, fighter.GetInstanceID(), fighter.Body.position, fighter.Body.linearVelocity, fighter is PrototypeHeroController hero ? hero.Grounded : fighter is PrototypeEnemy { ParticipantGrounded: true }, Time.time));
                    continue;
                }
                // Starts a three-second timer if a dead fighter has none;
                // NotifyLocalParticipantDeath normally sets one already. A fighter that died at t
                // = 10 comes back on the first tick with Time.time >= 13.
                if (localRespawnAt[slot] <= 0f) localRespawnAt[slot] = Time.time + 3f;
                if (Time.time < localRespawnAt[slot]) continue;
                localRespawnAt[slot] = 0f;
                // The fighter respawns at a safe position found from the x of its death point
                // only; the y is dropped.
                SpawnLocalFighter(slot, SafePosition(localDeathPoints[slot].x));
            }
            // Kill notices expire on unscaled time, matching the Until set when they were added.
            localKillFeed.RemoveAll(k => Time.unscaledTime > k.Until);
            // The loop above gives every fallen seat that is still attached a pending timer, so
            // this is true in cases such as every seat having left.
            bool nobodyLeft = !localActors.Any(a => a && a.Alive) && localRespawnAt.All(t => t <= 0f);
            // The round closes when its time limit is reached or when nobody is left.
            if ((duration > 0f && Time.time - localStartedAt >= duration) || nobodyLeft) EndLocalMatch();
        }

        private void EndLocalMatch()
        {
            // Stops play, freezes time and puts menu focus on the first entry of the results.
            localEnded = true; Playing = false; SetGameplayTimeScale(0f); menuFocus = 0;
            // MatchId is a random GUID without dashes, and DateUtc is UTC to the minute. MapHash
            // is the SHA-256 of the layout's JSON. Standard needs competitive mode, no friendly
            // fire, no custom map and no supply drops. Training is set when any companion played.
            // A seat's CharacterId prefers its invader, then the run's hero, then the seat's
            // choice.
            var result = new LocalMatchResult
            {
                MatchId = Guid.NewGuid().ToString("N"), MapKey = localParty.Settings.MapKey, DateUtc = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm"),
                Mode = localParty.Settings.Mode, Difficulty = localParty.Settings.Difficulty, FriendlyFire = localParty.Settings.FriendlyFire,
                SupplyDrops = localParty.Settings.SupplyDrops, Seconds = Time.time - localStartedAt, Training = LobbyCompanionCount > 0,
                MapHash = Syvotix.Contracts060.ExactHash060.Sha256(System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(Layout))),
                Standard = localParty.Settings.Competitive && !localParty.Settings.FriendlyFire && string.IsNullOrEmpty(localParty.Settings.CustomMapId) && localParty.Settings.SupplyDrops == 0,
                Seats = Enumerable.Range(0, PlayerCount).Select(slot => new LocalResultSeat
                {
                    ProfileId = localParty.Seats[slot].ProfileId, Name = LocalPlayerName(slot), Team = LocalTeamId(slot), Bot = IsCompanion(slot),
                    CharacterId = LocalInvaderOf(slot) ?? Run.PlayerHeroIds[slot] ?? localParty.Seats[slot].CharacterId, Points = localScore.Points[slot], Kills = localScore.Kills[slot], Deaths = localScore.Deaths[slot]
                }).ToArray()
            };
            // A failed record produces a notice only when the store reports an error.
            if (!LocalResultsStore.Record(result) && LocalResultsStore.Error != null) Notify(LocalResultsStore.Error);
            audio.Play("win");
            PlayAnnouncerCue(localAnnouncer.Finish(Time.time));
        }

        /// <summary>
        /// Leaves the match for its lobby or for the main menu.
        /// </summary>
        private void ExitLocalMatch(bool returnToLobby)
        {
            // Returns at once if no match is active, so a second exit does nothing.
            if (!IsLocalMatchActive) return;
            IsLocalMatchActive = false; localEnded = false;
            CombatTeams.ResetMatch(this);
            ClearMission();
            Run = null;
            // The mode is read before the lobby reopens, because OpenLocalMatchLobby replaces
            // localParty with a new clone.
            var mode = localParty.Settings.Mode;
            // Going back to the lobby keeps the same mode; otherwise play stops, time freezes and
            // the shell menu opens.
            if (returnToLobby) { OpenLocalMatchLobby(mode); return; }
            Playing = false; SetGameplayTimeScale(0f); menu = true; ResetShellMenu();
        }

        /// <summary>
        /// With no party or a slot outside 0 to 3, the team is the slot number. In FreeForAll every
        /// slot is its own team (slot 2 is team 2), HeroesVersusAi and co-op put everyone on team
        /// 0, and other modes use the seat's Team.
        /// </summary>
        public int LocalTeamId(int slot)
        {
            if (localParty == null || slot < 0 || slot > 3) return slot;
            return localParty.Settings.Mode switch
            {
                LocalMatchMode.FreeForAll => slot,
                LocalMatchMode.HeroesVersusAi or LocalMatchMode.CooperativeCampaign => 0,
                _ => localParty.Seats[slot].Team
            };
        }

        /// <summary>
        /// Returns -1 when no match is active or the actor is not one of the current fighters;
        /// IndexOf compares references.
        /// </summary>
        public int LocalParticipantSlot(PrototypeActor actor)
        {
            if (!actor || !IsLocalMatchActive) return -1;
            return Array.IndexOf(localActors, actor);
        }

        /// <summary>
        /// Without a party, or for a slot outside 0 to 3, the name is the 1-based number, so slot 0
        /// becomes "P1".
        /// </summary>
        private string LocalPlayerName(int slot) => localParty != null && slot >= 0 && slot < 4 ? localParty.Seats[slot].Name : "P" + (slot + 1);
        private int LocalPoints(int slot) => slot >= 0 && slot < 4 ? localScore.Points[slot] : 0;
        /// <summary>
        /// Standing is 1 plus the number of slots with strictly more points, so tied slots share a
        /// place: points 5, 3, 3, 1 give standings 1, 2, 2, 4.
        /// </summary>
        private int LocalStanding(int slot) => 1 + Enumerable.Range(0, PlayerCount).Count(other => LocalPoints(other) > LocalPoints(slot));

        public bool IsLocalSpawnProtected(PrototypeActor actor)
        {
            int slot = LocalParticipantSlot(actor);
            // Protection lasts until the time set at spawn or join, three seconds later, unless an
            // attack has cleared it.
            return slot >= 0 && Time.time < localProtectionUntil[slot];
        }

        /// <summary>
        /// Attacking ends the attacker's spawn protection.
        /// </summary>
        public void NotifyLocalParticipantAttack(PrototypeActor actor)
        {
            int slot = LocalParticipantSlot(actor);
            if (slot >= 0) localProtectionUntil[slot] = 0f;
        }

        /// <summary>
        /// CombatTeams.CreditSlot maps victim and source to seats; a victim with no seat is not
        /// handled (false), and a source with no seat gives killer -1. A kill counts as opposing
        /// only when the killer's team differs from the victim's, so self-kills, team kills and
        /// deaths with no killer do not.
        /// </summary>
        public bool NotifyLocalParticipantDeath(PrototypeActor victim, PrototypeActor source)
        {
            int slot = CombatTeams.CreditSlot(victim, this);
            if (slot < 0) return false;
            int killer = CombatTeams.CreditSlot(source, this);
            bool opposing = killer >= 0 && LocalTeamId(killer) != LocalTeamId(slot);
            localScore.RecordDeath(victim.GetInstanceID().ToString(), slot, killer, opposing);
            bool killerAlive = killer >= 0 && localActors[killer] && localActors[killer].Alive;
            // Always four entries; slots beyond PlayerCount get team -1.
            int[] teams = Enumerable.Range(0, 4).Select(i => i < PlayerCount ? LocalTeamId(i) : -1).ToArray();
            // Only a death the announcer accepts produces a reaction cue; the reaction is also
            // told whether the victim was below y = -5.
            if (localAnnouncer.RecordDeath(victim.GetInstanceID().ToString(), slot, killer, opposing, localScore.Points, teams, Time.time, RuntimeAnnouncerHitProof.ConsumeDeath(victim, source), out var cue, killerAlive))
                PlayAnnouncerCue(localReactions.AcceptedDeath(slot, killer, opposing, killerAlive, victim.transform.position.y < -5f, Time.time, cue));
            // The respawn in TickLocalMatch uses the x of this point.
            localDeathPoints[slot] = victim.transform.position;
            // The same three-second delay that TickLocalMatch uses.
            localRespawnAt[slot] = Time.time + 3f;
            // The notice reads "killer → victim", or just the victim's name when there is no
            // killer, and stays for four seconds of unscaled time.
            localKillFeed.Add(new LocalKillNotice
            {
                Text = (killer >= 0 ? LocalPlayerName(killer) + " → " : "") + LocalPlayerName(slot),
                Until = Time.unscaledTime + 4f
            });
            // Only hero fighters are marked dead in the run; invader fighters are not
            // PrototypeHeroController.
            if (victim is PrototypeHeroController hero) Run.MarkPlayerDead(hero.PlayerIndex);
            return true;
        }

        /// <summary>
        /// A player dropping into a running match takes a left, AI or new seat as a human fighter;
        /// one leaving frees the seat and the fighter leaves the arena until the seat is retaken.
        /// </summary>
        private bool TryLocalMatchJoin(Gamepad pad, LocalKeyboardRole? role)
        {
            // Refused after the round ends or when the team cannot take players. A gamepad is
            // refused if it is not added or an active human slot already uses it; a pad held by a
            // companion slot does not block it. The keyboard is refused when only gamepads are
            // allowed or its role already has a slot.
            if (localEnded || !CanJoinTeam() || (pad != null
                ? !pad.added || Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && !IsCompanion(i) && MvpInput.GamepadForSlot(i) == pad)
                : MvpInput.GamepadsOnly || MvpInput.KeyboardSlotForRole(role.Value) >= 0)) return false;
            CaptureLegacyTeamDevices();
            // ClaimHumanSlot picks the seat; -1 means no seat could be taken.
            int slot = ClaimHumanSlot();
            if (slot < 0) return false;
            if (pad != null) MvpInput.AssignGamepad(slot, pad); else MvpInput.AssignKeyboard(slot, role.Value);
            CompleteHumanJoin(slot);
            // The seat is marked human so the results and the lobby treat it as a player.
            localParty.Seats[slot].Role = LocalSeatRole.Human;
            localActors[slot] = CampaignParticipantActor(slot);
            if (localActors[slot]) CombatTeams.RememberParticipant(localActors[slot], this, slot);
            // A joining fighter gets the same three seconds of spawn protection.
            localProtectionUntil[slot] = Time.time + 3f;
            return true;
        }

        private bool TryLeaveLocalParticipant(int slot)
        {
            // Only human seats can leave a running match; companion seats and ended rounds are
            // refused.
            if (localEnded || Run == null || !IsTeamSlotActive(slot) || IsCompanion(slot)) return false;
            CaptureLegacyTeamDevices();
            if (!Run.DetachPlayer(slot)) return false;
            // The held weapon is dropped first, then the fighter is destroyed, not kept, so a
            // later join creates a new one through CampaignParticipantActor.
            if (localActors[slot]) { RuntimeWeaponPickup.TryDrop(localActors[slot]); Destroy(localActors[slot].gameObject); }
            // A zero respawn timer and an empty seat role keep the tick from bringing this seat
            // back.
            localActors[slot] = null; localRespawnAt[slot] = 0f; localParty.Seats[slot].Role = LocalSeatRole.Empty;
            ClearPersonalMenuSlot(slot); MvpInput.ReleasePlayerDevice(slot); slotHadDevice[slot] = false;
            MarkTeamAction(-1);
            Notify(Text("Игрок вышел: P", "Player left: P") + PartyPlayerNumber(slot));
            return true;
        }

        /// <summary>
        /// A local seat fights as a random fighter, a hero of the profile or an invader unlocked
        /// by a campaign victory.
        /// </summary>
        private void CycleLocalLobbyFighter(int seat)
        {
            if (localParty == null || seat < 0 || seat > 3) return;
            localUnlocks ??= new LocalCharacterUnlocks(MvpSaveStore.Backend);
            // The list holds Random first, then the prototype heroes in the profile in catalog
            // order, then the unlocked invaders.
            var choices = new[] { LobbyCharacterPreferences.Random }.Concat(HeroCatalog.Prototype.Where(h => profile.Contains(h.Id)).Select(h => h.Id)).Concat(localUnlocks.Unlocked).ToArray();
            var party = localParty.Seats[seat];
            // Steps one place forward and wraps. With [Random, A, B, X], B goes to X and X goes to
            // Random. A current id that is not in the list (IndexOf -1) goes to index 0, Random.
            string next = choices[(Array.IndexOf(choices, party.RandomCharacter ? LobbyCharacterPreferences.Random : party.CharacterId) + 1) % choices.Length];
            party.RandomCharacter = next == LobbyCharacterPreferences.Random;
            // Picking Random leaves the earlier CharacterId stored; only the flag changes.
            if (!party.RandomCharacter) party.CharacterId = next;
            // Changing a fighter resets readiness, so every player confirms again.
            ResetLobbyReadiness();
        }

        private string LocalLobbyFighterLabel(int seat) => localParty == null || localParty.Seats[seat].RandomCharacter
            ? Text("случайный боец", "random fighter") : FighterCardCatalog.Get(localParty.Seats[seat].CharacterId).Name(Russian);

        /// <summary>
        /// Returns the seat's id only when the seat picked a specific character that
        /// LocalCharacterUnlocks supports and has unlocked; null means the seat fights as a hero.
        /// </summary>
        private string LocalInvaderOf(int slot)
        {
            string id = localParty?.Seats[slot].CharacterId;
            if (localParty == null || localParty.Seats[slot].RandomCharacter || !LocalCharacterUnlocks.Supported(id)) return null;
            localUnlocks ??= new LocalCharacterUnlocks(MvpSaveStore.Backend);
            return localUnlocks.IsUnlocked(id) ? id : null;
        }

        /// <summary>
        /// Brings a seat's fighter into the match: its invader, driven by the seat's device or by
        /// the AI for a bot seat, or else its hero.
        /// </summary>
        private void SpawnLocalFighter(int slot, Vector2 position)
        {
            PrototypeActor actor = null;
            // The invader is tried first, controlled by the AI when the seat is a companion; if it
            // cannot spawn, the run assigns a hero. If neither spawns, localActors keeps its old
            // entry, and because that entry has no live fighter the next tick starts another
            // three-second timer.
            if (LocalInvaderOf(slot) is { } invaderId && RuntimePlayableInvader.TrySpawn(this, transform, invaderId, position, slot, IsCompanion(slot), out var invader)) actor = invader;
            else if (Run.AssignPlayer(slot) is { } heroId) actor = SpawnHero(slot, heroId);
            if (!actor) return;
            // The physics body and the transform are both moved so they agree straight away.
            actor.Body.position = position; actor.transform.position = position;
            // Each spawn renews the three-second spawn protection.
            localActors[slot] = actor; localProtectionUntil[slot] = Time.time + 3f;
            CombatTeams.RememberParticipant(actor, this, slot);
        }

        /// <summary>
        /// A campaign enemy beaten outside arenas becomes playable in local matches.
        /// </summary>
        private void UnlockLocalInvader(string catalogId)
        {
            // Empty ids and ids that LocalCharacterUnlocks does not support are ignored.
            if (string.IsNullOrEmpty(catalogId) || !LocalCharacterUnlocks.Supported(catalogId)) return;
            localUnlocks ??= new LocalCharacterUnlocks(MvpSaveStore.Backend);
            localUnlocks.RecordCampaignVictory(catalogId);
        }

        // ---- Conquest ----

        public bool IsConquestActive { get; private set; }
        private bool IsConquestLobby { get; set; }
        public ConquestRunState ConquestState { get; private set; }
        /// <summary>
        /// The run being continued, or null for a new run; it decides lobby capacity and readiness.
        /// </summary>
        private ConquestRunState conquestLobbyResume;
        /// <summary>
        /// The save slot that conquest loads and saves use.
        /// </summary>
        private int conquestSlot;
        private ConquestSaveStore conquestStore;
        /// <summary>
        /// Created on first use against the save backend and then reused.
        /// </summary>
        private ConquestSaveStore ConquestStore => conquestStore ??= new ConquestSaveStore(MvpSaveStore.Backend);
        private RuntimeConquestPortal conquestPortal;
        // The map in progress as last saved, with the map's entry checkpoint.
        private string conquestRuntimeJson, conquestEntryStateJson, conquestEntryRuntimeJson;
        /// <summary>
        /// Falls back to the layout's spawn, or to the zero vector when there is no layout.
        /// </summary>
        public Vector2 ConquestPortalPosition => conquestPortal ? (Vector2)conquestPortal.transform.position : Layout?.Spawn ?? Vector2.zero;
        // A continued run is confirmed by its attached humans, as the campaign continue is.
        private int ConquestLobbyCapacity => conquestLobbyResume != null ? campaignLobbyHumanSlots.Length : 4;
        private bool ConquestLobbyReady => LobbyPlayerCount > 0 && (conquestLobbyResume == null || LobbyPlayerCount == ConquestLobbyCapacity);

        /// <summary>
        /// Opens the player lobby for a conquest slot: the invaders are the players, choosing
        /// from the native invader ids.
        /// </summary>
        private void OpenConquestLobby(int slot, ConquestRunState resume)
        {
            // When resuming, the lobby seats are filled with the native characters of the run's
            // human slots. The current difficulty is remembered and swapped for the run's, and
            // LeaveConquestMode restores it.
            OpenPlayerLobby(slot);
            if (!IsPlayerLobby) return;
            IsConquestLobby = true;
            conquestSlot = slot;
            conquestLobbyResume = resume;
            if (resume == null) return;
            campaignLobbyHumanSlots = LobbyHumanSlots(resume.Campaign);
            // Lobby seat i shows the character of run slot campaignLobbyHumanSlots[i].
            for (int seat = 0; seat < campaignLobbyHumanSlots.Length; seat++) conquestLobbyIds[seat] = resume.NativeCharacters[campaignLobbyHumanSlots[seat]];
            campaignLobbyPreviousDifficulty = selectedDifficulty;
            selectedDifficulty = resume.Campaign.Difficulty;
            LobbyCompanionCount = resume.CompanionCharacters.Length;
        }

        private bool ConfirmConquestLobby()
        {
            if (!ConquestLobbyReady) return false;
            // A new state takes its characters from the lobby ids in order: the first
            // LobbyPlayerCount for players and the next LobbyCompanionCount for companions. Two
            // players and one companion give ids 0 and 1 as native and id 2 as a companion.
            var state = conquestLobbyResume ?? new ConquestRunState
            {
                Campaign = CreateFreshSquadRun(selectedDifficulty, selectedMode, LobbyPlayerCount, RandomTestHeroesEnabled),
                NativeCharacters = conquestLobbyIds.Take(LobbyPlayerCount).ToArray(),
                CompanionCharacters = conquestLobbyIds.Skip(LobbyPlayerCount).Take(LobbyCompanionCount).ToArray()
            };
            // If the humans cannot be reattached, nothing has changed yet and the confirm fails.
            if (!ReattachLobbyHumans(state.Campaign)) return false;
            // The map content version is filled in only when it is missing.
            state.MapContentVersion ??= state.Campaign.MapGeometryVersion;
            conquestRuntimeJson = null;
            // A saved map in progress is loaded only for a continued run; a new run starts its map
            // fresh. Lobby seats are then bound to the run's slots.
            if (conquestLobbyResume != null) { ConquestStore.Load(conquestSlot, out conquestRuntimeJson); BindLobbySeatsToRunSlots(); }
            ClearMission();
            ConquestState = state;
            Run = state.Campaign;
            IsPlayerLobby = false; IsConquestLobby = false; IsConquestActive = true;
            conquestLobbyResume = null;
            // Fallen flags are cleared before LoadLevel; the level load sets them again from any
            // saved map.
            Array.Clear(conquestFallen, 0, 4);
            LoadLevel();
            SaveRun(false);
            return true;
        }

        private void LeaveConquestMode()
        {
            // An active run is saved before its mission is cleared, so the map in progress is
            // kept.
            if (IsConquestActive) { SaveConquestRun(); ClearMission(); }
            // The difficulty is restored only when a resume lobby replaced it.
            if (conquestLobbyResume != null) selectedDifficulty = campaignLobbyPreviousDifficulty;
            IsConquestActive = false; IsConquestLobby = false;
            ConquestState = null; conquestLobbyResume = null;
            Array.Clear(conquestParticipants, 0, 4);
        }

        /// <summary>
        /// A conquest map: the invaders come through their portal at the exit, the heroes of the
        /// campaign roster defend the map from its spawn.
        /// </summary>
        private void LoadConquestLevel()
        {
            ResetSupplyDropCycle(); ResetPersonalMenus(); ResetSplitCameras(); ResetDefeatPresentation();
            ClearLighting(); ClearActors(false); ClearMarkers(); ClearEnvironmentProps();
            won = false; bossDead = true; portalClosed = false; extractionAt = 0f;
            // The layout comes from the run's level index and its geometry version.
            Layout = CampaignLevelBuilder.Build(World, CampaignCatalog.PlayableLevelIds[Run.LevelIndex], Run.MapGeometryVersion);
            spawn = Layout.Spawn;
            CreateEnvironmentProps();
            // CreateEnvironmentProps has to run first, because the portal is parented under
            // environmentProps.
            var portalObject = new GameObject("Conquest portal");
            portalObject.transform.SetParent(environmentProps.transform, false);
            conquestPortal = portalObject.AddComponent<RuntimeConquestPortal>();
            // A portal at zero health or less, as a capture leaves it, is refilled to 160.
            if (ConquestState.Portal.Health <= 0f) ConquestState.Portal.Health = 160f;
            // The portal stands near the exit; seat invaders spawn just to its left in
            // SpawnConquestInvader.
            conquestPortal.Initialize(this, SafeStandingNear(Layout.Exit));
            Array.Clear(conquestParticipants, 0, 4);
            var saved = ReadConquestRuntime();
            // Fallen flags come from the saved map's DeadSlots; with no save, no seat has fallen.
            for (int slot = 0; slot < 4; slot++) conquestFallen[slot] = saved != null && saved.DeadSlots.Contains(slot);
            // A seat's invader spawns unless the seat is detached or fell in the saved map, for
            // slots below both the native character count and 4.
            for (int slot = 0; slot < ConquestState.NativeCharacters.Length && slot < 4; slot++) if (!Run.IsPlayerDetached(slot) && !conquestFallen[slot]) SpawnConquestInvader(slot);
            // A fresh map spawns one companion per CompanionCharacters entry with stable id
            // "companion:i". A saved map spawns only the non-hero actors with slot below 0 that
            // were alive at save, under their saved ids, so fallen companions stay gone.
            foreach (var (companion, stableId) in saved == null ? ConquestState.CompanionCharacters.Select((id, i) => (id, "companion:" + i))
                : saved.Actors.Where(a => !a.Hero && a.Slot < 0).Select(a => (a.CatalogId, a.StableId))) SpawnConquestInvader(-1, companion, stableId);
            for (int defender = 0; defender < Run.PlayerCount; defender++)
            {
                // A saved map brings back its standing defenders, whichever slots are attached now.
                string id = saved == null ? Run.AssignPlayer(defender, null) : saved.Actors.FirstOrDefault(a => a.Hero && a.OwnerId == "player:" + defender)?.StableId.Substring("hero:".Length);
                if (id == null) continue;
                var hero = SpawnHero(defender, id);
                var role = hero.gameObject.AddComponent<RuntimeConquestRole>();
                // Defenders take slot -1 because they hold no seat, and their stable id "hero:"
                // plus the id is the form stripped above.
                role.Session = this; role.Faction = ConquestFaction.Hero; role.Slot = -1; role.StableId = "hero:" + id;
                hero.gameObject.AddComponent<RuntimeConquestDefender>().Initialize(this, hero);
            }
            // Device presence is recorded per slot and revive timers are cleared.
            for (int slot = 0; slot < 4; slot++) { slotHadDevice[slot] = HasDevice(slot); reviveAt[slot] = 0f; }
            Playing = true; SetGameplayTimeScale(1f);
            // The camera starts at the exit, two units above it, where the invaders arrive.
            cameraCenter = new Vector3(Layout.Exit.x, Layout.Exit.y + 2f, -10f); gameCamera.transform.position = cameraCenter;
            // A saved map is restored onto the fresh spawns. Otherwise the entry checkpoint is
            // taken: the entry fields are nulled first so the captured runtime holds no older
            // checkpoint. The runtime is captured before the state JSON because the capture also
            // writes the portal's live defender ids into ConquestState.
            if (saved != null) RestoreConquestRuntime(saved);
            else { conquestEntryStateJson = conquestEntryRuntimeJson = null; conquestEntryRuntimeJson = CaptureConquestRuntime(); conquestEntryStateJson = JsonUtility.ToJson(ConquestState); }
            Notify(Text("ЗАВОЕВАНИЕ — захватите карту", "CONQUEST — capture the map"));
        }

        /// <summary>
        /// The conquest map as the campaign's mission snapshot keeps a level: the block world, the
        /// lifts, the invaders and companions with their native weapons, the defenders, the weapons
        /// and the map's entry checkpoint. Null when the capture fails its checks.
        /// </summary>
        private string CaptureConquestRuntime()
        {
            // Only living actors under this session that carry a conquest role are captured, so
            // fallen fighters are left out.
            var actors = PrototypeActor.All.Where(a => a && a.Alive && a.transform.IsChildOf(transform) && a.GetComponent<RuntimeConquestRole>()).ToArray();
            // Each actor keeps its stable id, slot, owner id and hero flag. Its catalog id comes
            // from the hero enum or from the invader. Heroes store armor 0 plus their charges and
            // upgrade armor; Native state is stored only for actors with RuntimePlayableInvader.
            var state = new ConquestRuntimeSnapshot
            {
                MapIndex = Run.LevelIndex, GeometryVersion = Layout.GeometryVersion, GeometryFingerprint = Layout.GeometryFingerprint, World = World.CaptureSnapshot(),
                Actors = actors.Select(a => (actor: a, role: a.GetComponent<RuntimeConquestRole>(), hero: a as PrototypeHeroController, invader: a as PrototypeEnemy)).Select(a => new ConquestActorState
                {
                    StableId = a.role.StableId, Slot = a.role.Slot, OwnerId = a.actor.EquipmentUserId, Hero = a.hero, CatalogId = a.hero ? a.hero.Hero.ToString() : a.invader.CatalogId,
                    Position = a.actor.Body.position, Velocity = a.actor.Body.linearVelocity, Health = a.actor.Health, Armor = a.hero ? 0f : a.invader.ArmorRemaining,
                    Native = a.actor.GetComponent<RuntimePlayableInvader>()?.CaptureConquestState(), HeroCharges = a.hero?.CaptureChargeState(), HeroArmor = a.hero?.CaptureUpgradeArmor()
                }).ToArray(),
                EntryStateJson = conquestEntryStateJson, EntryRuntimeJson = conquestEntryRuntimeJson
            };
            (state.Lifts, state.Transports, state.Platforms) = CaptureMissionGeography();
            // DeadSlots lists the attached run slots with no captured actor. Defenders carry slot
            // -1, so only seat invaders count: if slots 0 and 1 are attached and only slot 1's
            // invader is alive, this is [0].
            state.DeadSlots = Enumerable.Range(0, Run.PlayerCount).Where(s => !Run.IsPlayerDetached(s) && state.Actors.All(a => a.Slot != s)).ToArray();
            // The capture also updates the portal's list of live defenders in ConquestState.
            ConquestState.Portal.LiveDefenderIds = state.Actors.Where(a => a.Hero).Select(a => a.StableId).ToArray();
            // Weapons are captured for the owner ids of the captured actors.
            state.Weapons = CaptureMissionWeapons(state.Actors.Select(a => a.OwnerId).ToList());
            // A snapshot that fails Valid gives null. SaveConquestRun then keeps its previous
            // JSON, and a fresh map's entry checkpoint stays null.
            return state.Valid(Run.LevelIndex) ? CampaignLegacyGeneratedWriter060.OmitAbsentPortalFieldFromGenerated(JsonUtility.ToJson(state)) : null;
        }

        /// <summary>
        /// The saved map in progress, when it is this map's; one that cannot be read starts the map
        /// over.
        /// </summary>
        private ConquestRuntimeSnapshot ReadConquestRuntime()
        {
            // With no saved JSON the map starts fresh, and no notice is shown.
            if (string.IsNullOrEmpty(conquestRuntimeJson)) return null;
            ConquestRuntimeSnapshot saved = null;
            // JSON that makes JsonUtility throw ArgumentException is treated as unreadable.
            try { saved = JsonUtility.FromJson<ConquestRuntimeSnapshot>(conquestRuntimeJson); } catch (ArgumentException) { }
            // A snapshot is used only if it is valid for this level and matches the world's width
            // and height. For layouts with the geometry version "alpha-geography-1", the saved
            // geometry must also match. Any other saved JSON is rejected with a notice.
            if (saved != null && saved.Valid(Run.LevelIndex) && saved.World.width == World.Width && saved.World.height == World.Height
                && (Layout.GeometryVersion != "alpha-geography-1" || CampaignGeography.SameGeometry(saved.GeometryVersion, saved.GeometryFingerprint, Layout))) return saved;
            Notify(Text("Сохранённую карту завоевания не удалось прочитать; карта начинается заново.", "The saved conquest map could not be read; the map starts over."));
            return null;
        }

        /// <summary>
        /// The saved world replaces the fresh one, and the invaders, companions and defenders spawned
        /// for it stand where they were saved, with their health and weapons.
        /// </summary>
        private void RestoreConquestRuntime(ConquestRuntimeSnapshot saved)
        {
            // The world and geography are restored first, then the actors spawned for this map.
            World.RestoreSnapshot(saved.World);
            RestoreMissionGeography(saved.Lifts, saved.Transports, saved.Platforms);
            // Each actor is matched to a saved entry by its role's stable id; actors without one
            // keep their spawn state. Invader armor and native state are restored only if the
            // catalog id matches the saved one.
            foreach (var actor in PrototypeActor.All.Where(a => a && a.transform.IsChildOf(transform) && a.GetComponent<RuntimeConquestRole>()).ToArray())
            {
                var s = saved.Actors.FirstOrDefault(a => a.StableId == actor.GetComponent<RuntimeConquestRole>().StableId);
                if (s == null) continue;
                actor.Body.position = s.Position; actor.transform.position = s.Position; actor.Body.linearVelocity = s.Velocity; actor.RestoreHealth(s.Health);
                if (actor is PrototypeHeroController hero) { hero.RestoreChargeState(s.HeroCharges); hero.RestoreUpgradeArmor(s.HeroArmor); }
                else if (actor is PrototypeEnemy invader && invader.CatalogId == s.CatalogId) { invader.RestoreArmor(s.Armor); invader.GetComponent<RuntimePlayableInvader>().RestoreConquestState(s.Native); }
            }
            // Weapons are restored before their owners are resolved.
            RestoreMissionWeapons(saved.Weapons);
            ResolveBuildResourceWeaponOwners();
            // The entry checkpoint is carried forward, so later saves keep the map's original
            // entry.
            conquestEntryStateJson = saved.EntryStateJson; conquestEntryRuntimeJson = saved.EntryRuntimeJson;
        }

        /// <summary>
        /// The map is captured when no defender stands; it is lost when every invader has fallen.
        /// </summary>
        private void TickConquest()
        {
            // Only seat invaders that are alive and active count. Companions are not in this
            // array, and the invader of a seat that left is deactivated.
            bool invaders = conquestParticipants.Any(p => p && p.Alive && p.gameObject.activeSelf);
            bool defenders = LiveHeroes().Any(h => h.GetComponent<RuntimeConquestRole>()?.Faction == ConquestFaction.Hero);
            // Capture is checked first, so a map with no defenders is captured even if no invader
            // remains. If defenders remain, no invader is left and the map is not won, the defeat
            // presentation begins.
            if (!defenders)
            {
                // A captured map is recorded only once.
                if (!ConquestState.CapturedMaps.Contains(Run.LevelIndex)) ConquestState.CapturedMaps.Add(Run.LevelIndex);
                Run.CompleteLevel();
                // Zero portal health makes the next map's load refill the portal to 160.
                ConquestState.Portal.Health = 0f;
                won = true; Playing = false; SetGameplayTimeScale(0f); menuFocus = 0;
                // won is set before saving, so SaveConquestRun drops the runtime JSON and the next
                // map starts fresh.
                SaveConquestRun(); audio.Play("win");
                Notify(Text("КАРТА ЗАХВАЧЕНА", "MAP CAPTURED"));
            }
            else if (!invaders && !won) BeginDefeatPresentation();
        }

        /// <summary>
        /// Conquest decides its own outcome in TickConquest: a fallen defender is not a campaign
        /// loss, and a fallen invader is announced.
        /// </summary>
        public bool NotifyConquestDeath(PrototypeActor victim, PrototypeActor source)
        {
            // A defender's death is reported as handled and causes nothing more.
            if (victim && victim.GetComponent<RuntimeConquestRole>()?.Faction == ConquestFaction.Hero) return true;
            // Only seat invaders are found here, by reference; a companion's death returns false.
            int slot = Array.IndexOf(conquestParticipants, victim as PrototypeEnemy);
            if (slot < 0) return false;
            // The flag is cleared again when a player rejoins this seat in TryConquestJoin.
            conquestFallen[slot] = true;
            Notify(Text("Захватчик P", "Invader P") + PartyPlayerNumber(slot) + Text(" пал", " fell"));
            return true;
        }

        /// <summary>
        /// The heroes broke the portal: the invasion of this map fails.
        /// </summary>
        public void ConquestPortalBroken()
        {
            if (!IsConquestActive || won) return;
            // Every living seat invader is set to zero health before the defeat begins; companions
            // are not.
            foreach (var invader in conquestParticipants) if (invader && invader.Alive) invader.RestoreHealth(0f);
            BeginDefeatPresentation();
        }

        /// <summary>
        /// An invader bot fights the nearest defending hero.
        /// </summary>
        public PrototypeActor ConquestOpponent(PrototypeActor actor)
            => LiveHeroes().Where(h => h.GetComponent<RuntimeConquestRole>()?.Faction == ConquestFaction.Hero)
                .OrderBy(h => ((Vector2)h.transform.position - (Vector2)actor.transform.position).sqrMagnitude).FirstOrDefault();

        /// <summary>
        /// Without a defender in reach, an invader bot advances on the heroes' start; with one,
        /// it goes for that hero.
        /// </summary>
        public Vector2 ConquestBotGoal(PrototypeActor actor, out bool held, out Vector2 from)
        {
            var opponent = ConquestOpponent(actor);
            Vector2 goal = opponent ? (Vector2)opponent.transform.position : spawn;
            // The goal has no hold state, so held is false and from equals the goal.
            held = false; from = goal;
            return goal;
        }

        /// <summary>
        /// Conquest has no interactions of its own; lifts and pickups answer as usual.
        /// </summary>
        public bool TryConquestInteraction(PrototypeActor actor) => false;

        /// <summary>
        /// A seat's invader, or with slot -1 an AI companion invader.
        /// </summary>
        private void SpawnConquestInvader(int slot, string companionId = null, string stableId = null)
        {
            // Uses the companion id if given, otherwise the seat's native character, and places
            // the invader 1 + slot units left of the exit. Slot 0 stands 1 unit away and slot 2
            // stands 3; companions (slot -1) all stand at offset 0 and are AI-driven.
            if (!RuntimePlayableInvader.TrySpawn(this, transform, companionId ?? ConquestState.NativeCharacters[slot], SafeStandingNear(Layout.Exit + Vector2.left * (1f + slot)), slot, slot < 0, out var invader)) return;
            if (slot >= 0) conquestParticipants[slot] = invader;
            // Seat invaders own equipment as "conquest-player:" plus run id and slot, companions
            // as "conquest-" plus their stable id; these are the owner ids the snapshot uses for
            // weapons.
            invader.EquipmentUserId = slot >= 0 ? "conquest-player:" + Run.CampaignRunId + ":" + slot : "conquest-" + stableId;
            var role = invader.gameObject.AddComponent<RuntimeConquestRole>();
            // Seats default to stable id "invader:" plus the slot, the key RestoreConquestRuntime
            // uses to match saved actors.
            role.Session = this; role.Faction = ConquestFaction.Invader; role.Slot = slot; role.StableId = stableId ?? "invader:" + slot;
        }

        /// <summary>
        /// A player dropping into a running conquest takes a left invader seat, or a new seat
        /// with that seat's lobby fighter coming through the portal; one leaving steps the invader
        /// aside until the seat is taken again, and an empty invasion waits paused.
        /// </summary>
        private bool TryConquestJoin(Gamepad pad, LocalKeyboardRole? role)
        {
            // Unlike the local match, a gamepad used by any active slot, companion or not, blocks
            // the join. Keyboard rules are the same.
            if (!CanJoinTeam() || Layout == null || (pad != null
                ? !pad.added || Enumerable.Range(0, PlayerCount).Any(i => IsTeamSlotActive(i) && MvpInput.GamepadForSlot(i) == pad)
                : MvpInput.GamepadsOnly || MvpInput.KeyboardSlotForRole(role.Value) >= 0)) return false;
            CaptureLegacyTeamDevices();
            // The first detached slot is reused; if there is none, the slot is -1.
            int slot = Enumerable.Range(0, PlayerCount).Where(Run.IsPlayerDetached).DefaultIfEmpty(-1).First();
            // With no detached slot, a new slot at PlayerCount is added. Three seats give slot 3;
            // four seats refuse the join.
            if (slot >= 0 ? !Run.ReattachPlayer(slot) : (slot = PlayerCount) >= 4 || !Run.AddPlayer(false)) return false;
            // A new slot past the native list takes that lobby seat's character, appended.
            if (slot == ConquestState.NativeCharacters.Length) ConquestState.NativeCharacters = ConquestState.NativeCharacters.Append(conquestLobbyIds[slot]).ToArray();
            // A left invader is reactivated with the state it had; otherwise a new one comes
            // through the portal.
            if (conquestParticipants[slot]) conquestParticipants[slot].gameObject.SetActive(true); else SpawnConquestInvader(slot);
            if (pad != null) MvpInput.AssignGamepad(slot, pad); else MvpInput.AssignKeyboard(slot, role.Value);
            slotHadDevice[slot] = true; conquestFallen[slot] = false;
            MarkTeamAction(slot);
            // A game paused because every seat had left starts again here.
            if (waitingForTeam) { waitingForTeam = false; Playing = true; SetGameplayTimeScale(1f); }
            // Each join is saved straight away.
            SaveConquestRun();
            Notify(Text("Игрок присоединился: P", "Player joined: P") + PartyPlayerNumber(slot));
            return true;
        }

        private bool TryLeaveConquestPlayer(int slot)
        {
            if (Run == null || !IsTeamSlotActive(slot)) return false;
            CaptureLegacyTeamDevices();
            if (!Run.DetachPlayer(slot)) return false;
            // The weapon is dropped and the invader deactivated, not destroyed, so a rejoin can
            // reactivate it.
            if (conquestParticipants[slot]) { RuntimeWeaponPickup.TryDrop(conquestParticipants[slot]); conquestParticipants[slot].gameObject.SetActive(false); }
            ClearPersonalMenuSlot(slot); MvpInput.ReleasePlayerDevice(slot); slotHadDevice[slot] = false;
            MarkTeamAction(-1);
            // With no active seat left the game pauses. waitingForTeam records whether it was
            // playing, so a join resumes it only in that case.
            if (!Enumerable.Range(0, PlayerCount).Any(IsTeamSlotActive)) { waitingForTeam = Playing; Playing = false; SetGameplayTimeScale(0f); }
            SaveConquestRun();
            Notify(Text("Игрок вышел: P", "Player left: P") + PartyPlayerNumber(slot));
            return true;
        }

        private bool SaveConquestRun()
        {
            // Nothing is saved without a run state, or under the dedicated online profile
            // authority.
            if (ConquestState == null || DedicatedOnlineProfileAuthority) return false;
            // A captured map starts the next one fresh; a lost one keeps the map as last saved.
            if (won) conquestRuntimeJson = null;
            else if (Layout != null && Layout.LevelId == CampaignCatalog.PlayableLevelIds[Run.LevelIndex] && !DefeatPresentationActive && conquestParticipants.Any(p => p && p.Alive)) conquestRuntimeJson = CaptureConquestRuntime() ?? conquestRuntimeJson;
            if (ConquestStore.Save(conquestSlot, ConquestState, conquestRuntimeJson)) return true;
            // A failed save produces a notice only when the store reports an error.
            if (ConquestStore.Error != null) Notify(ConquestStore.Error);
            return false;
        }

        // ---- Map editor (workshop) ----

        private MapEditorController mapEditor;
        /// <summary>
        /// The editor's test request, kept from RequestMapEditorTest until the editor is closed or
        /// returned to.
        /// </summary>
        private MapEditorTestRequest mapEditorTest;
        private bool MapEditorOpen => mapEditor && mapEditor.IsOpen;
        private bool MapEditorLobbyRequested { get; set; }
        /// <summary>
        /// A level built from the editor's test request rather than the campaign.
        /// </summary>
        private bool IsCustomMapPreview => mapEditorTest != null && !MapEditorLobbyRequested && !IsPlayerLobby;

        private void OpenMapEditor()
        {
            // The editor is created once, with this session's test, close and text callbacks, and
            // reused after that.
            if (!mapEditor) mapEditor = MapEditorController.Create(transform, RequestMapEditorTest, CloseMapEditor, Text);
            menu = false;
            mapEditor.Open();
        }

        private void CloseMapEditor()
        {
            // Closing the editor drops any test request and returns to the shell menu.
            mapEditorTest = null; MapEditorLobbyRequested = false;
            menu = true; ResetShellMenu();
        }

        /// <summary>
        /// Test play opens the player lobby; confirming it builds the test world.
        /// </summary>
        private void RequestMapEditorTest(MapEditorTestRequest request)
        {
            // The request is stored and the editor suspended before the lobby opens; while the
            // lobby flag is set, IsCustomMapPreview stays false.
            mapEditorTest = request;
            mapEditor.SuspendForTest();
            OpenPlayerLobby(CurrentSaveSlot);
            MapEditorLobbyRequested = true;
        }

        private bool StartMapEditorTest()
        {
            if (mapEditorTest == null) return false;
            // As in a local match, humans take the first slots and companions the rest.
            var next = CreateFreshSquadRun(selectedDifficulty, MvpLifeMode.Campaign, LobbyPlayerCount + LobbyCompanionCount, RandomTestHeroesEnabled);
            for (int i = LobbyPlayerCount; i < next.PlayerCount; i++) next.SetCompanion(i, true);
            Run = next;
            // Clearing these flags before LoadLevel makes IsCustomMapPreview true for the load.
            IsPlayerLobby = false; MapEditorLobbyRequested = false;
            LoadLevel();
            return true;
        }

        private LevelLayout BuildMapEditorTestWorld()
        {
            var layout = mapEditorTest.Layout;
            World.Configure(layout.Width, layout.Height);
            for (int y = 0; y < layout.Height; y++)
                for (int x = 0; x < layout.Width; x++)
                {
                    // Blocks and RequiresSupport are stored row by row: with a width of 40, cell
                    // (3, 2) is index 83. Empty cells are skipped.
                    int i = y * layout.Width + x;
                    if (layout.Blocks[i] != BlockMaterial.Empty) World.SetCell(x, y, layout.Blocks[i], layout.RequiresSupport[i]);
                }
            foreach (var cell in mapEditorTest.CellProperties ?? Array.Empty<MapEditorCellProperties>())
                if (cell.Health > 0f) World.SetAuthoredCellProperties(cell.X, cell.Y, cell.Health, Color.white);
            // The world is rebuilt once, after every cell is set.
            World.Rebuild();
            return layout;
        }

        private void ApplyMapEditorObjectProperties()
        {
            // Enemy portals from the editor are created only in a custom map preview, under
            // environmentProps.
            if (!IsCustomMapPreview) return;
            foreach (var portal in mapEditorTest.EnemyPortals ?? Array.Empty<MapEditorEnemyPortal>())
                RuntimeEditorEnemyPortal.Create(this, environmentProps.transform, portal);
        }

        /// <summary>
        /// Ends a test play and goes back to the editor where it was left.
        /// </summary>
        private void ReturnToMapEditor()
        {
            // If the lobby is still open, the test never started, so the lobby closes and the
            // devices from before it are restored.
            if (IsPlayerLobby) { IsPlayerLobby = false; MvpInput.RestorePlayerDevices(lobbyPreviousDevices); }
            MapEditorLobbyRequested = false;
            ClearMission();
            Run = null; mapEditorTest = null;
            Playing = false; SetGameplayTimeScale(0f);
            menu = false;
            // The editor picks up where the test left it.
            if (mapEditor) mapEditor.ResumeAfterTest();
        }
    }
}
