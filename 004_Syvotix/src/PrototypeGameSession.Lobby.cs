using System;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        private LobbyCharacterPreferences lobbyCharacters;
        private LobbyCharacterPreferences LobbyCharacters => lobbyCharacters ??= new LobbyCharacterPreferences(MvpSaveStore.Backend);
        /// <summary>
        /// Set only while the lobby hands its party to an online room; a local lobby confirms
        /// itself.
        /// </summary>
        private bool universalOnline;
        /// <summary>
        /// Once somebody has joined, Space and Enter move through the lobby menu instead of
        /// joining another keyboard.
        /// </summary>
        private bool universalPartyNavigationActive => LobbyPlayerCount > 0;
        private bool LobbyActionConsumedThisFrame => lastJoinFrame == Time.frameCount || lastLobbyReadyFrame == Time.frameCount;

        /// <summary>
        /// Readiness is tied to the device that set it: gamepads by id, the keyboards and the
        /// touchscreen by fixed negative ids; 0 is never ready.
        /// </summary>
        private int LobbyDeviceId(int slot)
        {
            var pad = MvpInput.GamepadForSlot(slot);
            if (pad != null) return pad.deviceId;
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary)) return -1;
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)) return -2;
            return MvpInput.IsTouchSlot(slot) ? -3 : 0;
        }

        private bool AllJoinedHumansReady() => LobbyPlayerCount > 0 && lobbyReadiness.AllReady(LobbyPlayerCount, LobbyDeviceId);

        public bool IsLobbyHumanReady(int slot) => IsLobbySlotReady(slot);
        public int PartyCardForPlayer(int slot) => universalCards.CardForRuntime(slot);

        private bool IsLobbySlotReady(int slot) => lobbyReadiness.IsReady(slot, LobbyDeviceId(slot));

        private void ToggleLobbyReady(int slot)
        {
            if (slot < 0 || slot >= LobbyPlayerCount) return;
            lobbyReadiness.Set(slot, !IsLobbySlotReady(slot), LobbyDeviceId(slot));
            lastLobbyReadyFrame = Time.frameCount;
        }

        private void ResetLobbyReadiness() => lobbyReadiness.Reset();

        /// <summary>
        /// A joined gamepad marks its player ready with the north button; the lobby's own ready
        /// buttons do the same for keyboards and touch.
        /// </summary>
        private void TickLobbyReadiness()
        {
            for (int slot = 0; slot < LobbyPlayerCount; slot++)
            {
                var pad = MvpInput.GamepadForSlot(slot);
                if (pad != null && pad.buttonNorth.wasPressedThisFrame) ToggleLobbyReady(slot);
            }
        }

        /// <summary>
        /// Start on a joined gamepad confirms the lobby once everybody is ready.
        /// </summary>
        private void TickLobbyStartCommand()
        {
            if (!CampaignLobbyReady) return;
            for (int slot = 0; slot < LobbyPlayerCount; slot++)
            {
                var pad = MvpInput.GamepadForSlot(slot);
                if (pad == null || !pad.startButton.wasPressedThisFrame) continue;
                lastLobbyReadyFrame = Time.frameCount;
                ConfirmPlayerLobby();
                return;
            }
        }

        private void ResetUniversalPartyMenu()
        {
            universalCards.Reset();
            universalActionFocus.Clear();
            universalRequestedCard = -1; universalPendingBot = -1; universalScrollFocus = -1;
            Array.Clear(universalDeviceChoices, 0, 4);
            Array.Clear(universalPreferredFighters, 0, 4);
        }

        private void RegisterUniversalHumanJoin(int slot)
        {
            universalCards.EnsureCount(slot);
            universalCards.Insert(slot, universalRequestedCard);
            universalRequestedCard = -1;
        }

        private LocalDesiredInput LobbyDesiredInput(int slot)
        {
            if (MvpInput.GamepadForSlot(slot) != null) return LocalDesiredInput.Gamepad;
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary)) return LocalDesiredInput.KeyboardPrimary;
            if (slot == MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)) return LocalDesiredInput.KeyboardSecondary;
            return MvpInput.IsTouchSlot(slot) ? LocalDesiredInput.Touch : LocalDesiredInput.None;
        }

        private string LobbyDeviceIdentity(int slot)
        {
            var pad = MvpInput.GamepadForSlot(slot);
            return pad != null ? LocalPartyPreferences.GamepadIdentity(pad) : null;
        }

        /// <summary>
        /// A joining player gets the hero they last chose with the same device.
        /// </summary>
        private void CampaignCharacterLobbyJoined(int slot)
        {
            if (!IsPlayerLobby || CastleLobbyRequested || MapEditorLobbyRequested || IsLocalMatchLobby || IsConquestLobby || ContinuingCampaignLobby) return;
            var input = LobbyDesiredInput(slot);
            if (input == LocalDesiredInput.None) return;
            if (LobbyCharacters.TryGet("heroes", input, LobbyDeviceIdentity(slot), 0, out string id) && id != null
                && (id == LobbyCharacterPreferences.Random || SelectableCampaignHeroIds(slot).Contains(id)))
                campaignLobbyHeroIds[slot] = id;
        }

        private void RememberLobbyChoice(int seat, string id)
        {
            if (seat < 0 || seat >= LobbyPlayerCount) return;
            var input = LobbyDesiredInput(seat);
            if (input != LocalDesiredInput.None) LobbyCharacters.Remember("heroes", input, LobbyDeviceIdentity(seat), 0, id);
        }

        private void RememberCampaignLobbyChoices()
        {
            if (CastleLobbyRequested || MapEditorLobbyRequested || IsLocalMatchLobby || IsConquestLobby) return;
            for (int seat = 0; seat < LobbyPlayerCount; seat++)
                if (campaignLobbyHeroChanged[seat]) RememberLobbyChoice(seat, campaignLobbyHeroIds[seat]);
        }

        /// <summary>
        /// Companion seats follow the humans; seats that stop existing forget their choice and new
        /// ones start on a random fighter.
        /// </summary>
        private void NewLobbyCompanionChoices(int previous, int next)
        {
            for (int seat = LobbyPlayerCount + Mathf.Min(previous, next); seat < 4; seat++)
            {
                if (ContinuingCampaignLobby) break;
                campaignLobbyHeroIds[seat] = null;
                campaignLobbyHeroChanged[seat] = false;
            }
        }

        // ---- Personal pause menus (split screen) ----

        public bool IsPersonalMenuOpen(int slot) => slot >= 0 && slot < 4 && personalMenuOpen[slot];
        private bool AnyPersonalMenuOpen => personalMenuOpen.Any(open => open);

        /// <summary>
        /// Opening a personal pause shields that player's fighter once, for ten seconds.
        /// </summary>
        private void OpenPersonalMenu(int slot)
        {
            if (slot < 0 || slot > 3) return;
            personalMenuOpen[slot] = true;
            ResetPersonalPauseSettings(slot);
            var actor = CampaignParticipantActor(slot);
            if (actor && actor.Alive)
            {
                var shield = actor.GetComponent<RuntimePersonalPauseShield>();
                if (!shield) shield = actor.gameObject.AddComponent<RuntimePersonalPauseShield>();
                shield.GrantOnce();
            }
        }

        /// <summary>
        /// Closing the menu brings back a player whose respawn waited for it.
        /// </summary>
        private void ClosePersonalMenu(int slot)
        {
            if (slot < 0 || slot > 3) return;
            personalMenuOpen[slot] = false;
            personalBindingAction[slot] = -1;
            if (!pendingPersonalRevive[slot] || CastleActive) return;
            pendingPersonalRevive[slot] = false;
            if (Run != null && Playing) ReviveSlot(slot);
        }

        private void ClearPersonalMenuSlot(int slot)
        {
            if (slot < 0 || slot > 3) return;
            personalMenuOpen[slot] = false;
            pendingPersonalRevive[slot] = false;
            ResetPersonalPauseSettings(slot);
        }

        private void ResetPersonalMenus()
        {
            for (int slot = 0; slot < 4; slot++) ClearPersonalMenuSlot(slot);
        }

        /// <summary>
        /// The pause statistics strip above a personal menu: the mission goal and the tallies.
        /// </summary>
        private void DrawPauseStatistics(Rect pane, Rect area, int slot)
        {
            var style = new GUIStyle(GUI.skin.label) { fontSize = 11, wordWrap = true };
            style.normal.textColor = PlayerColors[Mathf.Clamp(slot, 0, 3)];
            string line = IsLocalMatchActive
                ? "#" + LocalStanding(slot) + " · " + LocalPoints(slot) + Text(" очк.", " points")
                : Text("Убито: ", "Kills: ") + Kills + " · " + Text("Спасено: ", "Rescued: ") + Rescued;
            GUI.Label(new Rect(area.x, Mathf.Max(pane.y, area.y - 40f), area.width, 36f), line + "\n" + CurrentMissionGoal(slot), style);
        }

        /// <summary>
        /// The fighter's body sprite on a dark tile.
        /// </summary>
        private void DrawFighterPortrait(FighterCard fighter, Rect rect)
        {
            Fill(rect, new Color(.06f, .09f, .12f, 1f));
            if (fighter?.Body == null || fighter.Body.texture == null) return;
            var texture = fighter.Body.texture;
            Rect source = fighter.Body.textureRect;
            GUI.DrawTextureWithTexCoords(rect, texture, new Rect(source.x / texture.width, source.y / texture.height, source.width / texture.width, source.height / texture.height));
        }
    }
}
