/*
 * Draws the session's immediate-mode GUI screens: the player lobby, the in-game HUD, the pause,
 * victory, defeat and match-results panels, castle upgrades, and the controls menu with its
 * on-screen touch layout editor. Each screen builds a MenuRowContext and passes each row through
 * ShellRow, running that row's action when ShellRow returns true; most screens then copy
 * menuButton into navigationCount. DrawGameScreens picks one overlay per pass from the session
 * flags, in a fixed priority order. The screens share menu state: menuFocus, the scroll positions,
 * the binding wait flags, and the touch drag fields, which CancelVisualTouchLayout056 resets.
 */
using System;
using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Opens a centred menu panel and returns the row context for MenuRow.
        /// </summary>
        private MenuRowContext BeginMenuPanel(float width, float height, float panelHeight, string heading, GUIStyle title, GUIStyle button)
        {
            // The panel has a fixed width and is centred; y is clamped to at least 24 so a tall
            // panel keeps a top margin. For example, height 720 with panelHeight 470 gives y 125,
            // while height 500 gives 15, which becomes 24.
            const float panelWidth = 560f;
            float x = width * .5f - panelWidth * .5f, y = Mathf.Max(24f, (height - panelHeight) * .5f);
            Fill(new Rect(x, y, panelWidth, panelHeight), new Color(.025f, .04f, .06f, .97f));
            // A 3-pixel accent strip runs along the panel's top edge.
            Fill(new Rect(x, y, panelWidth, 3f), new Color(0.86f, 0.58f, 0.19f));
            GUI.Label(new Rect(x + 28f, y + 14f, panelWidth - 56f, 40f), heading, title);
            // The first row starts 64 below the panel top, clearing the heading label drawn at
            // y+14 with height 40.
            return new MenuRowContext { x = x, y = y, row = y + 64f, panelWidth = panelWidth, menuStyle = button };
        }

        // ---- The player lobby ----

        private string LobbyHeading => IsLocalMatchLobby ? Text("ЛОКАЛЬНЫЙ МАТЧ", "LOCAL MATCH") + " · " + LocalModeName(localParty.Settings.Mode)
            : IsConquestLobby ? Text("ЗАВОЕВАНИЕ · ЗАХВАТЧИКИ", "CONQUEST · INVADERS")
            : CastleLobbyRequested ? Text("БЕСКОНЕЧНЫЙ ЗАМОК · ОТРЯД", "ENDLESS CASTLE · PARTY")
            : MapEditorLobbyRequested ? Text("ПРОВЕРКА КАРТЫ · ОТРЯД", "MAP TEST · PARTY")
            : ContinuingCampaignLobby ? Text("ПРОДОЛЖЕНИЕ КАМПАНИИ", "CONTINUE CAMPAIGN")
            : Text("НОВАЯ КАМПАНИЯ · ОТРЯД", "NEW CAMPAIGN · PARTY");

        /// <summary>
        /// Any mode not matched above, including future enum values, is labelled as castle by the
        /// discard arm.
        /// </summary>
        private string LocalModeName(LocalMatchMode mode) => mode switch
        {
            LocalMatchMode.HeroesVersusAi => Text("герои против AI", "heroes vs AI"),
            LocalMatchMode.FreeForAll => Text("каждый сам за себя", "free for all"),
            LocalMatchMode.CooperativeCampaign => Text("кооператив", "co-op"),
            _ => Text("замок", "castle")
        };

        /// <summary>
        /// Players join with Space or Enter (keyboards), Start (gamepads) or the buttons here,
        /// choose their fighters, mark themselves ready and start.
        /// </summary>
        private void DrawPlayerLobby(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            DrawShellBackdrop(width, height);
            var chrome = new MenuChromeLayout055(width, height);
            const float panelWidth = 620f;
            var context = new MenuRowContext
            {
                x = width * .5f - panelWidth * .5f, y = chrome.Content.y, panelWidth = panelWidth, menuStyle = button,
                mainViewportHeight = chrome.Content.height - 60f, followMainFocus = true
            };
            Fill(new Rect(context.x, context.y, panelWidth, chrome.Content.height), new Color(0.035f, 0.05f, 0.07f, 0.97f));
            GUI.Label(new Rect(context.x + 28f, context.y + 12f, panelWidth - 56f, 40f), LobbyHeading, title);
            // Mathf.Max keeps the viewport at least one pixel tall even when the content area is
            // shorter than the 60-pixel heading band.
            Rect viewport = new(context.x, context.y + 60f, panelWidth, Mathf.Max(1f, chrome.Content.height - 60f));
            // The content rect has a fixed height of 20 × 54 = 1080 whatever the number of rows,
            // and is 18 narrower than the viewport.
            mainMenuScroll = GUI.BeginScrollView(viewport, mainMenuScroll, new Rect(viewport.x, viewport.y, panelWidth - 18f, 20f * 54f));
            // Rows start at the viewport's own top, the same origin the content rect uses.
            context.row = context.y + 60f;
            GUI.Label(new Rect(context.x + 28f, context.row, panelWidth - 56f, 40f), Text("Клавиатура: Пробел / Enter — войти, F10 / F11 — выйти. Геймпад: Start — войти, Y — готов, Select — выйти.", "Keyboard: Space / Enter joins, F10 / F11 leaves. Gamepad: Start joins, Y ready, Select leaves."), label);
            context.row += 46f;
            for (int seat = 0; seat < LobbyPlayerCount; seat++)
            {
                int current = seat;
                // The fighter label comes from the lobby kind: a conquest invader's catalog name,
                // the local-match choice, a fixed "random fighter" text for castle and map-test
                // lobbies, or the campaign hero.
                string fighter = IsConquestLobby ? FighterCardCatalog.Get(conquestLobbyIds[seat]).Name(Russian)
                    : IsLocalMatchLobby ? LocalLobbyFighterLabel(seat)
                    : CastleLobbyRequested || MapEditorLobbyRequested ? Text("случайный боец", "random fighter") : CampaignLobbyHeroLabel(seat);
                // The flag passed to ShellRow here is false in castle and map-test lobbies. When
                // the row fires, the fighter cycle is chosen by the same lobby kind.
                if (ShellRow("P" + PartyPlayerNumber(seat) + " · " + LobbyDeviceLabel(seat) + " · " + fighter, ref context, !CastleLobbyRequested && !MapEditorLobbyRequested))
                {
                    if (IsConquestLobby) CycleConquestLobbyInvader(current);
                    else if (IsLocalMatchLobby) CycleLocalLobbyFighter(current);
                    else CycleCampaignLobbyHero(current);
                }
                // The fourth argument reflects the seat's ready state; activating the row flips
                // it.
                if (ShellRow("P" + PartyPlayerNumber(seat) + " · " + (IsLobbySlotReady(seat) ? Text("ГОТОВ", "READY") : Text("Готов?", "Ready?")), ref context, true, IsLobbySlotReady(seat)))
                    ToggleLobbyReady(current);
            }
            // Keyboard join rows appear only while seats remain free, keyboards are not excluded,
            // and a keyboard device exists.
            if (LobbyPlayerCount < LobbyHumanCapacity && !MvpInput.GamepadsOnly && Keyboard.current != null)
            {
                // A negative slot means no seat holds that keyboard role yet, so each role can be
                // joined once.
                if (MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) < 0 && ShellRow(Text("Подключить клавиатуру 1", "Connect keyboard 1"), ref context))
                    TryJoinLobbyKeyboard(LocalKeyboardRole.Primary);
                if (MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary) < 0 && ShellRow(Text("Подключить клавиатуру 2", "Connect keyboard 2"), ref context))
                    TryJoinLobbyKeyboard(LocalKeyboardRole.Secondary);
            }
            // This row is disabled when continuing a campaign or resuming a conquest. Otherwise
            // the count climbs until it would exceed the free seats (4 minus players), then wraps
            // to 0. For example, with 2 players, 2 companions becomes 0 rather than 3.
            if (ShellRow(Text("AI-напарники: ", "AI teammates: ") + LobbyCompanionCount, ref context, !ContinuingCampaignLobby && conquestLobbyResume == null))
                ConfigureLobbyCompanions(LobbyCompanionCount + 1 > 4 - LobbyPlayerCount ? 0 : LobbyCompanionCount + 1);
            // Difficulty steps through every MvpDifficulty value modulo the enum length, and each
            // change clears readiness so players confirm again under the new setting.
            if (!ContinuingCampaignLobby && conquestLobbyResume == null && !IsLocalMatchLobby && ShellRow(Text("Сложность: ", "Difficulty: ") + DifficultyName(selectedDifficulty), ref context))
            { selectedDifficulty = (MvpDifficulty)(((int)selectedDifficulty + 1) % Enum.GetValues(typeof(MvpDifficulty)).Length); ResetLobbyReadiness(); }
            if (IsLocalMatchLobby) DrawLocalLobbyRules(ref context);
            // Start is enabled only when CampaignLobbyReady holds.
            if (ShellRow(Text("Начать", "Start"), ref context, CampaignLobbyReady)) ConfirmPlayerLobby();
            if (ShellRow(Text("Назад", "Back"), ref context)) CancelPlayerLobby();
            GUI.EndScrollView();
            // Assigned last, once every row of this screen has gone through ShellRow.
            navigationCount = menuButton;
        }

        private void CycleConquestLobbyInvader(int seat)
        {
            // A resumed conquest keeps its saved invaders, so cycling does nothing.
            if (conquestLobbyResume != null) return;
            var ids = ConquestRunState.NativeIds;
            // Steps to the next native id and wraps. An id missing from the list gives IndexOf −1,
            // so the seat lands on the first id.
            conquestLobbyIds[seat] = ids[(Array.IndexOf(ids, conquestLobbyIds[seat]) + 1) % ids.Length];
            // Changing a fighter clears readiness.
            ResetLobbyReadiness();
        }

        private void DrawLocalLobbyRules(ref MenuRowContext context)
        {
            // Each rule row below edits a Clone of these settings and hands it to
            // SetLocalLobbyRules, rather than changing the live settings in place.
            var settings = localParty.Settings;
            var maps = CampaignCatalog.PlayableLevelIds;
            if (ShellRow(Text("Карта: ", "Map: ") + settings.MapKey, ref context))
            { var next = settings.Clone(); next.MapKey = maps[(maps.ToList().IndexOf(settings.MapKey) + 1) % maps.Count]; SetLocalLobbyRules(next); }
            // The label shows positive durations in minutes, so 180 seconds reads "3 min"; zero or
            // less reads as no limit. Activating the row cycles through every LocalRoundDuration
            // value.
            if (ShellRow(Text("Раунд: ", "Round: ") + (settings.DurationSeconds > 0 ? settings.DurationSeconds / 60f + Text(" мин", " min") : Text("без ограничения", "no limit")), ref context))
            { var next = settings.Clone(); next.Duration = (LocalRoundDuration)(((int)settings.Duration + 1) % Enum.GetValues(typeof(LocalRoundDuration)).Length); SetLocalLobbyRules(next); }
            if (ShellRow(Text("Огонь по своим: ", "Friendly fire: ") + OnOff(settings.FriendlyFire), ref context))
            { var next = settings.Clone(); next.FriendlyFire = !settings.FriendlyFire; SetLocalLobbyRules(next); }
            // Supply drops open their own sub-screen, with focus moved to its first row.
            if (ShellRow(Text("Падающие припасы", "Supply drops"), ref context)) { localSupplySettingsOpen = true; menuFocus = 0; }
        }

        // ---- Play: HUD, pause, results and the in-game menus ----

        private void DrawGameScreens(float width, float height, float scale, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            // Nothing is drawn without a run.
            if (Run == null) return;
            // The HUD, the bot-spectator HUD and the personal menus are drawn on every pass. Below
            // them at most one overlay is drawn, in priority order: defeat banner, squad menu,
            // upgrades, local results, then, only when not Playing, victory, defeat or pause.
            DrawHud(width, height, label);
            DrawBotSpectatorHud(width, height, label, button, scale);
            DrawPersonalMenus(scale, label, button);
            if (DefeatPresentationActive)
            {
                var big = new GUIStyle(title) { fontSize = 40, alignment = TextAnchor.MiddleCenter };
                GUI.Label(new Rect(0, height * .4f, width, 60f), Text("ОТРЯД ПАЛ", "THE PARTY HAS FALLEN"), big);
                // While the defeat presentation runs, only the banner shows, and navigationCount
                // is left as it was.
                return;
            }
            if (squadMenu) { DrawSquadMenu(width, height, title, label, button); return; }
            if (upgradeMenu) { DrawUpgradeMenu(width, height, title, label, button); return; }
            if (IsLocalMatchActive && localEnded) { DrawLocalResults(width, height, title, label, button); return; }
            // During play no panel is drawn over the game.
            if (Playing) return;
            if (won) DrawVictoryMenu(width, height, title, button);
            else if (LiveHeroes().Length == 0 && !IsConquestActive && !CastleActive) DrawDefeatMenu(width, height, title, button);
            else DrawPauseMenu(width, height, title, button);
            navigationCount = menuButton;
        }

        private void DrawHud(float width, float height, GUIStyle label)
        {
            var small = new GUIStyle(label) { fontSize = 12, wordWrap = false };
            for (int slot = 0; slot < PlayerCount; slot++)
            {
                var actor = CampaignParticipantActor(slot);
                // Slots above 3 reuse the fourth player colour, and the clamp keeps the index
                // inside PlayerColors.
                small.normal.textColor = PlayerColors[Mathf.Clamp(slot, 0, 3)];
                // A missing or dead actor reads as "down"; otherwise health is rounded up, so 0.2
                // HP shows as HP 1.
                string line = (IsCompanion(slot) ? "AI" : "P") + PartyPlayerNumber(slot) + " · " + (actor && actor.Alive ? "HP " + Mathf.CeilToInt(actor.Health) : Text("выбыл", "down"));
                // Player columns are 150 pixels apart along the top edge.
                GUI.Label(new Rect(12f + slot * 150f, 10f, 146f, 20f), line, small);
            }
            small.normal.textColor = new Color(0.84f, 0.89f, 0.92f);
            // The status line shows castle floor and coins, the local match clock, or campaign
            // kills and rescues, followed by slot 0's mission goal.
            string status = CastleActive ? Text("Этаж ", "Floor ") + CastleFloor + " · " + Text("монеты ", "coins ") + CastleCoinsThisRun
                : IsLocalMatchActive ? LocalMatchClock()
                : Text("Убито ", "Kills ") + Kills + " · " + Text("Спасено ", "Rescued ") + Rescued;
            GUI.Label(new Rect(12f, 30f, width - 24f, 20f), status + " · " + CurrentMissionGoal(0), small);
            // Kill feed entries stack in the top-right corner, 18 pixels apart.
            for (int i = 0; i < localKillFeed.Count; i++)
                GUI.Label(new Rect(width - 260f, 10f + i * 18f, 250f, 18f), localKillFeed[i].Text, small);
            // The opening text shows while any slot's entry timer is still running. The check uses
            // unscaled time, so the timer keeps running when the time scale is 0.
            for (int slot = 0; slot < 4; slot++)
                if (Time.unscaledTime < levelEntryUntil[slot] && story && story.Episode != null)
                {
                    GUI.Label(new Rect(width * .5f - 300f, height * .25f, 600f, 60f), Text(story.Episode.OpeningRu, story.Episode.OpeningEn), new GUIStyle(label) { alignment = TextAnchor.MiddleCenter });
                    // The break draws the banner once, however many slots are still timed.
                    break;
                }
        }

        private string LocalMatchClock()
        {
            float duration = localParty.Settings.DurationSeconds;
            // Time.time follows the time scale, so a paused match (time scale 0) stops the clock.
            float elapsed = Time.time - localStartedAt;
            // With a limit it counts down, rounded up and floored at 0: duration 180 after 45.2
            // seconds shows "Left 135 s". Without a limit it counts elapsed whole seconds up.
            return duration > 0f ? Text("Осталось ", "Left ") + Mathf.CeilToInt(Mathf.Max(0f, duration - elapsed)) + Text(" с", " s") : Mathf.FloorToInt(elapsed) + Text(" с", " s");
        }

        private void DrawPauseMenu(float width, float height, GUIStyle title, GUIStyle button)
        {
            string heading = CastleActive ? CastlePauseHeading : IsConquestActive ? Text("ЗАВОЕВАНИЕ · ПАУЗА", "CONQUEST · PAUSED") : Text("ПАУЗА", "PAUSED");
            var context = BeginMenuPanel(width, height, 470f, heading, title, button);
            // Resume goes to the castle or the campaign according to the active mode, and resets
            // focus to the top row.
            if (ShellRow(Text("Продолжить", "Resume"), ref context)) { if (CastleActive) ResumeCastle(); else TryResumeCampaignPlay(); menuFocus = 0; }
            if (CanManuallySaveCampaign && ShellRow(ManualCampaignSaveLabel, ref context)) SaveCampaign();
            if (ShellRow(Text("Игроки", "Players"), ref context)) { settingsOpenedFromPause = false; OpenSquadMenu(); }
            if (CastleActive && ShellRow(Text("Улучшения героев", "Hero upgrades"), ref context)) { upgradeMenu = true; menuFocus = 0; }
            if (ShellRow(Text("Управление", "Controls"), ref context)) { controlsMenu = true; menuFocus = 0; }
            // Restart is offered only in the castle, and the checkpoint row only outside the
            // castle and local matches.
            if (CastleActive && ShellRow(Text("Начать заново", "Restart"), ref context)) OpenCastleRestartLobby();
            if (!CastleActive && !IsLocalMatchActive && ShellRow(Text("К чекпоинту", "Back to checkpoint"), ref context)) Retry();
            // Ending a local match from pause returns to its lobby.
            if (IsLocalMatchActive && ShellRow(Text("Завершить арену · в лобби", "End arena · return to lobby"), ref context)) ExitLocalMatch(true);
            if (ShellRow(Text("Главное меню", "Main menu"), ref context)) LeaveToShell();
        }

        private void DrawVictoryMenu(float width, float height, GUIStyle title, GUIStyle button)
        {
            // The heading depends on whether the whole campaign is finished.
            var context = BeginMenuPanel(width, height, 260f, Run.Completed ? Text("КАМПАНИЯ ПРОЙДЕНА", "CAMPAIGN COMPLETE") : Text("МИССИЯ ВЫПОЛНЕНА", "MISSION COMPLETE"), title, button);
            // Next mission appears only for an unfinished campaign outside a custom map preview.
            // Clearing won first keeps DrawGameScreens from showing this panel again.
            if (!Run.Completed && !IsCustomMapPreview && ShellRow(Text("Следующая миссия", "Next mission"), ref context)) { won = false; OpenMissionSelection(); }
            if (IsCustomMapPreview && ShellRow(Text("Вернуться в редактор", "Back to the editor"), ref context)) ReturnToMapEditor();
            if (ShellRow(Text("Главное меню", "Main menu"), ref context)) LeaveToShell();
        }

        private void DrawDefeatMenu(float width, float height, GUIStyle title, GUIStyle button)
        {
            var context = BeginMenuPanel(width, height, 260f, Text("ПОРАЖЕНИЕ", "DEFEAT"), title, button);
            // A failed run offers no checkpoint retry, only the main menu.
            if (!Run.Failed && ShellRow(Text("К чекпоинту", "Back to checkpoint"), ref context)) Retry();
            if (ShellRow(Text("Главное меню", "Main menu"), ref context)) LeaveToShell();
        }

        private void DrawLocalResults(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            // Panel height grows by 30 per player, so 4 players give 140 + 120 + 120 = 380.
            var context = BeginMenuPanel(width, height, 140f + PlayerCount * 30f + 120f, Text("ИТОГИ МАТЧА", "MATCH RESULTS"), title, button);
            // Slots are listed in ascending LocalStanding order, each with its points, kills and
            // deaths.
            foreach (int slot in Enumerable.Range(0, PlayerCount).OrderBy(LocalStanding))
            {
                GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 26f),
                    "#" + LocalStanding(slot) + " · " + LocalPlayerName(slot) + " · " + LocalPoints(slot) + Text(" очк. · убийств ", " points · kills ") + localScore.Kills[slot] + Text(" · смертей ", " · deaths ") + localScore.Deaths[slot], label);
                context.row += 30f;
            }
            // An 8-pixel gap separates the standings from the buttons.
            context.row += 8f;
            // ExitLocalMatch(true) goes back to the lobby; false goes to the main menu.
            if (ShellRow(Text("В лобби", "Back to the lobby"), ref context)) ExitLocalMatch(true);
            if (ShellRow(Text("Главное меню", "Main menu"), ref context)) ExitLocalMatch(false);
            navigationCount = menuButton;
        }

        /// <summary>
        /// Castle coins buy damage and armour levels for the party's heroes.
        /// </summary>
        private void DrawUpgradeMenu(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            // Only living human heroes are listed; AI companions get no upgrade rows.
            var heroes = LiveHeroes().Where(h => !IsCompanion(h.PlayerIndex)).ToArray();
            // The coin balance is shown in the heading, and the panel height allows 108 per listed
            // hero.
            var context = BeginMenuPanel(width, height, 170f + heroes.Length * 108f + 60f, Text("УЛУЧШЕНИЯ", "UPGRADES") + " · " + UpgradeProgression.WalletCoins + Text(" монет", " coins"), title, button);
            foreach (var hero in heroes)
            {
                string id = HeroCatalog.Get(hero.Hero).Id;
                // Each hero gets one row per CastleUpgradeKind value. Only Damage is read as the
                // damage level; any other kind reads the armour level.
                foreach (CastleUpgradeKind kind in Enum.GetValues(typeof(CastleUpgradeKind)))
                {
                    int level = kind == CastleUpgradeKind.Damage ? UpgradeProgression.GetDamageLevel(id) : UpgradeProgression.GetArmorLevel(id);
                    string text = HeroName(hero.Hero) + " · " + (kind == CastleUpgradeKind.Damage ? Text("урон ", "damage ") : Text("броня ", "armour ")) + level
                        + " → " + (level + 1) + " · " + UpgradeProgression.GetUpgradeCost(id, kind) + Text(" монет", " coins");
                    if (!ShellRow(text, ref context)) continue;
                    // A purchase plays a sound and resets the armour budget; if TryPurchase
                    // returns false, the player is told coins are short.
                    if (UpgradeProgression.TryPurchase(id, kind)) { PlaySfx("pickup"); ResetUpgradeArmorBudget(); }
                    else Notify(Text("Не хватает монет", "Not enough coins"));
                }
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) { upgradeMenu = false; menuFocus = 0; }
            navigationCount = menuButton;
        }

        /// <summary>
        /// The shared controls menu: pick an action and press the new key, mouse button or
        /// gamepad control; Esc cancels.
        /// </summary>
        private void DrawControlsMenu(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            DrawShellBackdrop(width, height);
            var chrome = new MenuChromeLayout055(width, height);
            const float panelWidth = 620f;
            var context = new MenuRowContext
            {
                x = width * .5f - panelWidth * .5f, y = chrome.Content.y, panelWidth = panelWidth, menuStyle = button,
                gameplayScrollOpen = true, followGameplayFocus = true, gameplayViewportHeight = chrome.Content.height - 68f
            };
            Fill(new Rect(context.x, context.y, panelWidth, chrome.Content.height), new Color(0.035f, 0.05f, 0.07f, 0.97f));
            GUI.Label(new Rect(context.x + 28f, context.y + 12f, panelWidth - 56f, 40f), Text("УПРАВЛЕНИЕ", "CONTROLS"), title);
            Rect viewport = new(context.x, context.y + 68f, panelWidth, Mathf.Max(1f, chrome.Content.height - 68f));
            var actions = (MvpInputAction[])Enum.GetValues(typeof(MvpInputAction));
            var pad = EditingGamepad;
            // The scroll height allows one 44-pixel row per action, a second set when a gamepad is
            // being edited, and four more rows.
            float contentHeight = (actions.Length * (pad != null ? 2 : 1) + 4) * 44f;
            gameplayMenuScroll = GUI.BeginScrollView(viewport, gameplayMenuScroll, new Rect(viewport.x, viewport.y, panelWidth - 18f, contentHeight));
            context.row = context.y + 68f;
            foreach (var action in actions)
            {
                // The prompt replaces the binding label only when this action awaits a keyboard
                // binding, not a gamepad one.
                bool waiting = waitingBinding == (int)action && !waitingGamepadBinding;
                if (ShellRow(ControlActionName(action) + ": " + (waiting ? Text("нажмите клавишу…", "press a key…") : MvpKeyboardBindings.BindingLabel(action)), ref context))
                { waitingBinding = (int)action; waitingGamepadBinding = false; }
            }
            // The layout row toggles between the classic and WASD-plus-mouse presets.
            if (ShellRow(MvpKeyboardBindings.IsClassic ? Text("Схема: стрелки / ZXC", "Layout: arrows / ZXC") : "WASD + Mouse", ref context))
                MvpKeyboardBindings.SetPreset(MvpKeyboardBindings.IsClassic ? MvpControlPreset.WasdMouse : MvpControlPreset.Classic);
            if (pad != null)
            {
                // The editing profile is set to this pad's key before its bindings are read, so
                // the labels and Reset apply to that pad's profile.
                MvpGamepadBindings.EditingProfile = MvpDeviceProfiles.KeyFor(pad);
                // Pause is left out of gamepad rebinding.
                foreach (var action in actions.Where(a => a != MvpInputAction.Pause))
                {
                    bool waiting = waitingBinding == (int)action && waitingGamepadBinding;
                    if (ShellRow(Text("Геймпад · ", "Gamepad · ") + ControlActionName(action) + ": " + (waiting ? Text("нажмите кнопку…", "press a button…") : MvpGamepadBindings.Label(MvpGamepadBindings.Binding(action))), ref context))
                    { waitingBinding = (int)action; waitingGamepadBinding = true; }
                }
                if (ShellRow(Text("Сбросить профиль геймпада", "Reset the gamepad profile"), ref context)) MvpGamepadBindings.Reset();
            }
            if (Touchscreen.current != null && ShellRow(Text("Сбросить сенсорную раскладку", "Reset the touch layout"), ref context)) MvpTouchLayout.Reset();
            // Back drops any touch drag in progress before closing the menu.
            if (ShellRow(Text("Назад", "Back"), ref context)) { CancelVisualTouchLayout056(); controlsMenu = false; menuFocus = 0; }
            GUI.EndScrollView();
            navigationCount = menuButton;
            // The touch layout is drawn after the scroll view ends, so it is not clipped or
            // scrolled with the rows.
            DrawVisualTouchLayout056(label);
        }

        /// <summary>
        /// On a touchscreen the controls menu shows the touch layout where it is played: a finger
        /// drags a control, which moves only where the layout stays valid and is kept when the
        /// finger lifts. Input is sampled once a frame, however many GUI passes draw it.
        /// </summary>
        private void DrawVisualTouchLayout056(GUIStyle label)
        {
            var screen = Touchscreen.current;
            if (screen == null) return;
            var layout = MvpTouchLayout.CaptureLayout();
            Rect area = MvpInput.TouchSafeGuiArea;
            // OnGUI can run several times a frame; the frame stamp means touches are processed
            // only on the first pass.
            if (touchEditorSampleFrame056 != Time.frameCount)
            {
                touchEditorSampleFrame056 = Time.frameCount;
                foreach (var touch in screen.touches)
                {
                    int id = touch.touchId.ReadValue();
                    Vector2 point = touch.position.ReadValue();
                    // Input System positions start at the bottom left; flipping y matches GUI
                    // coordinates, which start at the top.
                    point.y = Screen.height - point.y;
                    if (!touch.press.isPressed)
                    {
                        // On lift, the finger is forgotten, and if it was dragging the drag ends.
                        // Moves were already saved as they happened.
                        if (touchEditorObservedDown056.Remove(id) && id == touchEditorFinger056) { touchDrag056 = -1; touchEditorFinger056 = -1; }
                        continue;
                    }
                    // Add succeeds only the first time a pressed finger is seen, which is when a
                    // control is picked.
                    if (touchEditorObservedDown056.Add(id))
                    {
                        // The sticks lie under the buttons, so the topmost control is picked first.
                        for (int index = 13; touchDrag056 < 0 && index >= 0; index--)
                            if (MvpInput.TouchGuiRect(TouchRegion056(layout, index)).Contains(point)) { touchDrag056 = index; touchEditorFinger056 = id; }
                    }
                    else if (id == touchEditorFinger056)
                    {
                        var region = TouchRegion056(layout, touchDrag056);
                        // The finger position is normalised within the touch-safe area: area x 0
                        // and width 1000 put point x 250 at 0.25.
                        var centre = new Vector2((point.x - area.x) / area.width, (point.y - area.y) / area.height);
                        // The candidate keeps the control's size, centred on the finger.
                        var candidate = new Rect(centre - region.size * .5f, region.size);
                        // A position that fails the fit test is ignored, so the control stays
                        // where it last fitted; each accepted move is saved at once.
                        if (TouchCandidateFits056(layout, touchDrag056, candidate)) { SetTouchRegion056(layout, touchDrag056, candidate); MvpTouchLayout.TrySaveLayout(layout); }
                    }
                }
            }
            // The controls are drawn in screen pixels, where the finger test finds them.
            var matrix = GUI.matrix; GUI.matrix = Matrix4x4.identity;
            // There are 14 controls: 0 to 11 use TouchLabels056, 12 is the move stick and 13 the
            // aim stick.
            for (int index = 0; index < 14; index++)
                GUI.Box(MvpInput.TouchGuiRect(TouchRegion056(layout, index)), index < 12 ? TouchLabels056[index] : index == 12 ? Text("Движение", "Move") : Text("Прицел", "Aim"), label);
            // The GUI matrix saved before drawing is restored for the rest of the GUI.
            GUI.matrix = matrix;
        }

        /// <summary>
        /// Leaving the controls menu drops a touch layout drag in progress.
        /// </summary>
        private void CancelVisualTouchLayout056()
        {
            // Frame −1 never matches Time.frameCount, so the next opening samples touches at once.
            touchDrag056 = -1; touchEditorFinger056 = -1; touchEditorSampleFrame056 = -1;
            // Clearing the observed set makes fingers still held count as new touches next time.
            touchEditorObservedDown056.Clear();
        }

        /// <summary>
        /// Saves and leaves the current mode for the main menu.
        /// </summary>
        private void LeaveToShell()
        {
            // The castle, local match and custom preview each leave through their own exit and
            // return early, skipping the steps below.
            if (CastleActive) { ExitCastle(); return; }
            if (IsLocalMatchActive) { ExitLocalMatch(false); return; }
            if (IsCustomMapPreview) { ReturnToMapEditor(); return; }
            // Any other mode saves the run, leaves conquest and clears the mission before the main
            // menu opens.
            SaveRun(false);
            LeaveConquestMode();
            ClearMission();
            won = false; ResetDefeatPresentation();
            // Gameplay time is frozen, at time scale 0, while the main menu shows.
            Playing = false; SetGameplayTimeScale(0f);
            menu = true; ResetShellMenu();
        }
    }
}
