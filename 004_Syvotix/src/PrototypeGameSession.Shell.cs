/*
 * Draws every IMGUI screen of the session from OnGUI and drives keyboard and gamepad navigation of
 * its menus. Each pass draws exactly one screen, chosen by priority from session state, then a
 * timed notice on top. Navigation works in two steps: UpdateMenuInput moves menuFocus and sets
 * menuSubmit, then during OnGUI each MenuButton takes the next number from the menuButton counter,
 * and the one matching menuFocus takes the press. DrawShell stores how many buttons it drew in
 * navigationCount, which UpdateMenuInput uses to wrap the focus. Shell screens form a tree walked
 * through OpenShellScreen and ShellParent, and the save slot screens read the cached slot data
 * that RefreshShellSlots fills.
 */
using System;
using System.Linq;
using Syvotix.Audio;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// The IMGUI layer: the shell (main menu), the lobby, the helicopter map, the pause,
        /// controls, squad and upgrade menus and the in-game HUD. The layout is for a 720 high
        /// screen, scaled between 0.6 and 2.5 times like the online menu.
        /// </summary>
        void OnGUI()
        {
            // Because of this early return, nothing is drawn before initialization or while the
            // online client menu is open, and that includes the touch controls at the end of the
            // method.
            if (!initialized || OnlineClientMenu.IsOpen) return;
            // Example: a 1080 pixel high screen gives 1.5, a 360 high one gives 0.5, which is
            // raised to 0.6, and a 2160 high one gives 3, which is lowered to 2.5.
            float scale = Mathf.Clamp(Screen.height / 720f, 0.6f, 2.5f);
            // The previous matrix is put back in the finally block, so an exception from any
            // drawing method cannot leave the scaled matrix behind for later GUI code.
            Matrix4x4 oldMatrix = GUI.matrix;
            try
            {
                GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scale);
                // These are virtual units under the scale matrix: 1920 × 1080 at scale 1.5 gives
                // 1280 × 720, so every layout below works in roughly 720-high units.
                float width = Screen.width / scale, height = Screen.height / scale;
                // The three styles are built on every OnGUI call and passed down to all the
                // drawing methods, so a change here changes every screen.
                var title = new GUIStyle(GUI.skin.label) { fontSize = 26, fontStyle = FontStyle.Bold, wordWrap = true };
                title.normal.textColor = new Color(1f, 0.68f, 0.2f);
                var label = new GUIStyle(GUI.skin.label) { fontSize = 14, wordWrap = true, richText = false };
                label.normal.textColor = new Color(0.84f, 0.89f, 0.92f);
                var button = new GUIStyle(GUI.skin.button) { fontSize = 16, richText = false };
                // Resets the button counter so that buttons are numbered from 0 on each pass;
                // MenuButton increments it and compares the result with menuFocus.
                menuButton = 0;
                // Only the first matching branch draws. The map editor wins over the lobby, the
                // lobby over deployment, deployment over the controls menu, and the controls menu
                // over the shell; otherwise the game screens draw.
                if (MapEditorOpen) mapEditor.DrawGui();
                else if (IsPlayerLobby)
                {
                    // The local supply settings replace the whole lobby and are drawn without the
                    // menu chrome panels.
                    if (IsLocalMatchLobby && localSupplySettingsOpen) DrawLocalSupplySettings(width, height, title, label, button);
                    else DrawMenuChromeFrame(width, height, label, (w, h) => DrawPlayerLobby(w, h, title, label, button));
                }
                else if (deployment != null) deployment.Draw(this, width, height, title, label, button);
                else if (controlsMenu) DrawMenuChromeFrame(width, height, label, (w, h) => DrawControlsMenu(w, h, title, label, button));
                else if (menu) DrawMenuChromeFrame(width, height, label, (w, h) => DrawShell(w, h, title, label, button));
                else DrawGameScreens(width, height, scale, title, label, button);
                // The notice uses unscaled time, so it still expires while gameplay time is
                // stopped. It is drawn after the chosen screen, so it sits on top of it.
                if (!string.IsNullOrEmpty(message) && Time.unscaledTime < messageUntil)
                {
                    var notice = new GUIStyle(label) { alignment = TextAnchor.MiddleCenter, fontStyle = FontStyle.Bold };
                    // A box 600 units wide, centred horizontally, 70 units from the top: at a
                    // virtual width of 1280 it starts at x = 340.
                    Rect box = new(width * .5f - 300f, 70f, 600f, 34f);
                    Fill(box, new Color(0f, 0f, 0f, .72f));
                    GUI.Label(box, message, notice);
                }
            }
            finally { GUI.matrix = oldMatrix; }
            // A press that found no focused button this frame does not wait for the next menu.
            if (Event.current != null && Event.current.type == EventType.Repaint) menuSubmit = false;
            // Drawn after the matrix is restored, so the touch controls are not scaled by this
            // method; they are hidden while the menu flag is set.
            if (Playing && !menu) MvpInput.DrawTouchControls();
        }

        /// <summary>
        /// Draws a menu screen with the four information panels of the menu chrome on top: the
        /// game, the language, the input devices and the last notice.
        /// </summary>
        public void DrawMenuChromeFrame(float width, float height, GUIStyle label, Action<float, float> draw)
        {
            // The screen content is drawn first so that the four chrome panels end up on top of
            // it.
            draw(width, height);
            var chrome = new MenuChromeLayout055(width, height);
            // Only pads that are both added and enabled are counted.
            int pads = Gamepad.all.Count(p => p.added && p.enabled);
            // Example: a keyboard and two pads give "Keyboard · gamepads: 2", one pad and no
            // keyboard gives "gamepads: 1", and neither gives an empty string, which is replaced
            // by "No devices" further down.
            string devices = (Keyboard.current != null ? Text("Клавиатура", "Keyboard") : "") + (pads > 0 ? (Keyboard.current != null ? " · " : "") + Text("геймпады: ", "gamepads: ") + pads : "");
            MenuChromeLayout055.DrawPanel(chrome.Panels[0], "SYVOTIX", Text("Пиксельный боевик", "Pixel action game"), label);
            MenuChromeLayout055.DrawPanel(chrome.Panels[1], Text("ЯЗЫК", "LANGUAGE"), Russian ? "Русский" : "English", label);
            MenuChromeLayout055.DrawPanel(chrome.Panels[2], Text("УСТРОЙСТВА", "DEVICES"), devices.Length > 0 ? devices : Text("Нет устройств", "No devices"), label);
            MenuChromeLayout055.DrawPanel(chrome.Panels[3], Text("УПРАВЛЕНИЕ", "CONTROLS"), Text("↑ / ↓ — выбор · Enter / A — открыть · Esc / B — назад", "↑ / ↓ select · Enter / A open · Esc / B back"), label);
        }

        private void DrawShellBackdrop(float width, float height)
        {
            Fill(new Rect(0, 0, width, height), new Color(0.055f, 0.075f, 0.105f));
            // A row of dark blocks along the bottom stands in for a city skyline.
            for (int i = 0; i < 18; i++)
            {
                // Eighteen blocks spread over the width in steps of width / 17, starting 20 units
                // left of the edge. Heights come from 45 + (i·37 mod 105): i = 0 gives 45, i = 1
                // gives 82, i = 2 gives 119 and i = 3 gives 51. Each block is at least 22 units
                // wide.
                float x = i * width / 17f - 20f, h = 45f + (i * 37 % 105);
                Fill(new Rect(x, height - 68f - h, Mathf.Max(22f, width / 25f), h), new Color(0.032f, 0.046f, 0.065f));
            }
            // A ground strip 68 units high; the blocks above end exactly at its top edge, height −
            // 68.
            Fill(new Rect(0, height - 68f, width, 68f), new Color(0.025f, 0.036f, 0.049f));
        }

        /// <summary>
        /// A button that also answers the keyboard and gamepad: the focused button is pressed by
        /// the submit read in UpdateMenuInput. Buttons are numbered in drawing order.
        /// </summary>
        private bool MenuButton(Rect rect, string text, GUIStyle style, bool? active = null)
        {
            // The number depends only on drawing order, so the screens must draw their buttons in
            // the same order every pass, or the focus would land on a different button.
            int index = menuButton++;
            Color previous = GUI.backgroundColor;
            // Highlighted when focused or when the caller marks it active, for example the current
            // save slot, so two buttons can be lit at once.
            if (index == menuFocus || active == true) GUI.backgroundColor = new Color(1f, 0.68f, 0.2f);
            bool clicked = GUI.Button(rect, text, style);
            GUI.backgroundColor = previous;
            // A keyboard or pad press counts only while GUI.enabled, so a disabled button does not
            // take it. Clearing menuSubmit makes sure at most one button fires per press.
            if (index == menuFocus && menuSubmit && GUI.enabled)
            {
                menuSubmit = false;
                clicked = true;
            }
            // The menu sound plays for both a mouse click and a keyboard or pad press.
            if (clicked) PlaySfx("menu");
            return clicked;
        }

        /// <summary>
        /// Unscaled time before which a held stick or d-pad direction may not move the focus again.
        /// </summary>
        private float menuRepeatAt;
        /// <summary>
        /// The slot waiting for a second press to confirm an overwrite, or −1 when none is waiting.
        /// </summary>
        private int shellConfirmSlot = -1;

        /// <summary>
        /// Moves the focus with the arrows, W / S, the d-pad or the left stick, wrapping at both
        /// ends, and reads Enter, Space or the south button as a press of the focused button.
        /// The press waits for the next OnGUI pass; a join handled this frame takes the press.
        /// </summary>
        private void UpdateMenuInput()
        {
            // When several inputs are pressed, the last one checked wins: down over up on the
            // keyboard, and any pad direction over both.
            int move = 0; bool submit = false;
            var keyboard = MvpInput.MenuKeyboard;
            if (keyboard != null)
            {
                if (keyboard.upArrowKey.wasPressedThisFrame || keyboard.wKey.wasPressedThisFrame) move = -1;
                if (keyboard.downArrowKey.wasPressedThisFrame || keyboard.sKey.wasPressedThisFrame) move = 1;
                submit |= keyboard.enterKey.wasPressedThisFrame || keyboard.spaceKey.wasPressedThisFrame;
            }
            foreach (Gamepad pad in Gamepad.all)
            {
                if (!MvpInput.IsMenuGamepad(pad)) continue;
                submit |= pad.buttonSouth.wasPressedThisFrame;
                // Stick and d-pad add up; a positive y means up, which moves the focus back by
                // one.
                float y = pad.leftStick.y.ReadValue() + pad.dpad.y.ReadValue();
                // A held direction repeats every 0.2 s of unscaled time, so menus work while
                // gameplay time is stopped.
                if (Mathf.Abs(y) > .5f && Time.unscaledTime >= menuRepeatAt)
                {
                    move = y > 0 ? -1 : 1;
                    menuRepeatAt = Time.unscaledTime + .2f;
                }
            }
            // The count is kept at 1 or more so the modulo never divides by zero. Wrapping
            // example: focus 0, move −1, count 7 gives ((−1 % 7) + 7) % 7 = 6, the last button.
            // Without a move, a focus beyond a screen that got shorter is pulled back to its last
            // button.
            int count = Mathf.Max(1, navigationCount);
            if (move != 0) menuFocus = ((menuFocus + move) % count + count) % count;
            else if (menuFocus >= count) menuFocus = count - 1;
            // This is an assignment, not an OR, so a press from an earlier frame never survives
            // this call.
            menuSubmit = submit && lastJoinFrame != Time.frameCount;
        }

        /// <summary>
        /// Back (Esc or the east button) in the shell leads to the screen above; on the main
        /// screen it does nothing.
        /// </summary>
        private void HandleShellBack()
        {
            // On the main screen back is ignored, so it never leaves the shell from here.
            if (!MvpInput.MenuBackPressed || shellScreen == ShellScreen.Main) return;
            OpenShellScreen(ShellParent(shellScreen));
        }

        /// <summary>
        /// Example: Graphics goes to Settings and Settings goes to Main. Every screen not listed,
        /// including Records, Account, Settings, Feedback and About, goes back to Main.
        /// </summary>
        private static ShellScreen ShellParent(ShellScreen screen) => screen switch
        {
            ShellScreen.NewCampaign or ShellScreen.LoadCampaign => ShellScreen.Campaigns,
            ShellScreen.Campaigns or ShellScreen.Castle or ShellScreen.Conquest or ShellScreen.Multiplayer or ShellScreen.Workshop => ShellScreen.Game,
            ShellScreen.LocalResults => ShellScreen.Multiplayer,
            ShellScreen.Language or ShellScreen.Audio or ShellScreen.Gameplay or ShellScreen.Graphics => ShellScreen.Settings,
            _ => ShellScreen.Main
        };

        /// <summary>
        /// Opening any screen puts the focus on its first button, drops a pending press and any
        /// overwrite confirmation, and scrolls both lists to the top.
        /// </summary>
        private void OpenShellScreen(ShellScreen screen)
        {
            shellScreen = screen;
            menuFocus = 0; menuSubmit = false; confirmMenu = false;
            mainMenuScroll = gameplayMenuScroll = Vector2.zero;
            // Only the slot and conquest screens reread the save slots, so their labels reflect
            // the saves at the moment the screen opens.
            if (screen is ShellScreen.NewCampaign or ShellScreen.LoadCampaign or ShellScreen.Campaigns or ShellScreen.Conquest) RefreshShellSlots();
        }

        private void ResetShellMenu()
        {
            // Main is not one of the screens that refresh on open, so the slots are reread here
            // explicitly.
            OpenShellScreen(ShellScreen.Main);
            RefreshShellSlots();
        }

        /// <summary>
        /// Reads the three campaign and conquest save slots for the slot screens.
        /// </summary>
        private void RefreshShellSlots()
        {
            // Three slots, 0 to 2, the same range that SelectSaveSlot accepts.
            for (int slot = 0; slot < 3; slot++)
            {
                shellSlotRuns[slot] = MvpSaveStore.LoadRun(slot);
                // LastError is read right after this slot's load, and only when no run came back;
                // ShellSlotLabel shows "unreadable" when it is non-null and "empty" otherwise.
                shellSlotErrors[slot] = shellSlotRuns[slot] == null ? MvpSaveStore.LastError : null;
                shellSlotWritable[slot] = MvpSaveStore.CanWriteRun(slot);
                // The error from the conquest load is dropped; a null state is shown as a new
                // conquest.
                shellConquestRuns[slot] = ConquestStore.Load(slot, out _);
            }
        }

        /// <summary>
        /// The save slot the campaign writes to; the last choice is kept in "ui.saveSlot".
        /// </summary>
        private int CurrentSaveSlot => currentSaveSlot >= 0 ? currentSaveSlot : Mathf.Clamp(PlayerPrefs.GetInt("ui.saveSlot", 0), 0, 2);

        /// <summary>
        /// Out-of-range slots are ignored. The choice is written to PlayerPrefs at once, so
        /// CurrentSaveSlot finds it in a later session, where a stored value such as 5 is clamped
        /// to 2.
        /// </summary>
        private void SelectSaveSlot(int slot)
        {
            if (slot < 0 || slot > 2) return;
            currentSaveSlot = slot;
            PlayerPrefs.SetInt("ui.saveSlot", slot);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A lobby opened from a slot screen returns to that screen when it is cancelled.
        /// </summary>
        private void ReturnToShellCampaignSlots()
        {
            // The flag is cleared even when no return happens, so a later lobby does not come back
            // here by mistake.
            if (campaignShellLobbyReturn) OpenShellScreen(shellSlotReturn);
            campaignShellLobbyReturn = false;
        }

        private void DrawShell(float width, float height, GUIStyle title, GUIStyle label, GUIStyle button)
        {
            DrawShellBackdrop(width, height);
            var chrome = new MenuChromeLayout055(width, height);
            // The panel is at most 620 units wide and is centred in the chrome content area.
            float panelWidth = Mathf.Min(620f, chrome.Content.width);
            var context = new MenuRowContext
            {
                x = chrome.Content.x + (chrome.Content.width - panelWidth) * .5f, y = chrome.Content.y, panelWidth = panelWidth,
                menuStyle = button, mainViewportHeight = chrome.Content.height - 60f, followMainFocus = true
            };
            Fill(new Rect(context.x, context.y, panelWidth, chrome.Content.height), new Color(0.035f, 0.05f, 0.07f, 0.97f));
            Fill(new Rect(context.x, context.y, panelWidth, 3f), new Color(0.86f, 0.58f, 0.19f));
            GUI.Label(new Rect(context.x + 28f, context.y + 12f, panelWidth - 56f, 40f), ShellTitle(shellScreen), title);
            Rect viewport = new(context.x, context.y + 60f, panelWidth, Mathf.Max(1f, chrome.Content.height - 60f));
            // The scroll height is estimated from the row count at 54 units per row plus 20:
            // Main's 7 rows give 398. The account screen uses a height it measures itself.
            float contentHeight = shellScreen == ShellScreen.Account ? accountContentHeight : ShellRowCount(shellScreen) * 54f + 20f;
            // The content rectangle is never shorter than the viewport, so a short list does not
            // scroll.
            mainMenuScroll = GUI.BeginScrollView(viewport, mainMenuScroll, new Rect(viewport.x, viewport.y, panelWidth - 18f, Mathf.Max(viewport.height, contentHeight)));
            // The first row starts just under the title, at the top of the viewport.
            context.row = context.y + 60f;
            switch (shellScreen)
            {
                case ShellScreen.Main: DrawShellMain(ref context); break;
                case ShellScreen.Game: DrawShellGame(ref context); break;
                case ShellScreen.Campaigns: DrawShellCampaigns(ref context); break;
                case ShellScreen.NewCampaign: DrawShellSlots(ref context, false, label); break;
                case ShellScreen.LoadCampaign: DrawShellSlots(ref context, true, label); break;
                case ShellScreen.Castle: DrawShellCastle(ref context, label); break;
                case ShellScreen.Conquest: DrawShellConquest(ref context, label); break;
                case ShellScreen.Multiplayer: DrawShellMultiplayer(ref context); break;
                case ShellScreen.LocalResults: DrawShellLocalResults(ref context, label); break;
                case ShellScreen.Records: DrawShellRecords(ref context, label); break;
                case ShellScreen.Workshop: DrawShellWorkshop(ref context, label); break;
                case ShellScreen.Account: DrawShellAccount(ref context, label); break;
                case ShellScreen.Settings: DrawShellSettings(ref context); break;
                case ShellScreen.Gameplay: DrawShellGameplay(ref context); break;
                case ShellScreen.Graphics: DrawShellGraphics(ref context, label); break;
                case ShellScreen.Audio: DrawShellAudio(ref context); break;
                case ShellScreen.Language: DrawShellLanguage(ref context); break;
                case ShellScreen.Feedback: DrawShellText(ref context, label, Text("Отзывы и сообщения об ошибках присылайте разработчикам вместе с описанием и временем игры.", "Send feedback and bug reports to the developers with a description and the time you played.")); break;
                case ShellScreen.About: DrawShellText(ref context, label, Text("SYVOTIX — пиксельный боевик на разрушаемых картах: кампания, бесконечный замок, завоевание и локальные матчи до четырёх игроков.", "SYVOTIX is a pixel action game on destructible maps: campaign, endless castle, conquest and local matches for up to four players.")); break;
            }
            GUI.EndScrollView();
            // Taken after all rows are drawn, so the next UpdateMenuInput wraps over exactly the
            // buttons of this pass.
            navigationCount = menuButton;
        }

        /// <summary>
        /// Any screen not listed, About included, falls to the last case.
        /// </summary>
        private string ShellTitle(ShellScreen screen) => screen switch
        {
            ShellScreen.Main => "SYVOTIX",
            ShellScreen.Game => Text("ИГРАТЬ", "PLAY"),
            ShellScreen.Campaigns => Text("КАМПАНИЯ", "CAMPAIGN"),
            ShellScreen.NewCampaign => Text("НОВАЯ КАМПАНИЯ", "NEW CAMPAIGN"),
            ShellScreen.LoadCampaign => Text("ПРОДОЛЖИТЬ КАМПАНИЮ", "CONTINUE CAMPAIGN"),
            ShellScreen.Castle => Text("БЕСКОНЕЧНЫЙ ЗАМОК", "ENDLESS CASTLE"),
            ShellScreen.Conquest => Text("ЗАВОЕВАНИЕ", "CONQUEST"),
            ShellScreen.Multiplayer => Text("МУЛЬТИПЛЕЕР", "MULTIPLAYER"),
            ShellScreen.LocalResults => Text("РЕЗУЛЬТАТЫ МАТЧЕЙ", "MATCH RESULTS"),
            ShellScreen.Records => Text("РЕКОРДЫ", "RECORDS"),
            ShellScreen.Workshop => Text("МАСТЕРСКАЯ", "WORKSHOP"),
            ShellScreen.Account => Text("АККАУНТ", "ACCOUNT"),
            ShellScreen.Settings => Text("НАСТРОЙКИ", "SETTINGS"),
            ShellScreen.Gameplay => Text("ИГРОВОЙ ПРОЦЕСС", "GAMEPLAY"),
            ShellScreen.Graphics => Text("ГРАФИКА", "GRAPHICS"),
            ShellScreen.Audio => Text("ЗВУК", "AUDIO"),
            ShellScreen.Language => Text("ЯЗЫК", "LANGUAGE"),
            ShellScreen.Feedback => Text("ОТЗЫВ", "FEEDBACK"),
            _ => Text("ОБ ИГРЕ", "ABOUT")
        };

        /// <summary>
        /// Row counts used only for the scroll height in DrawShell; screens not listed use 5.
        /// </summary>
        private static int ShellRowCount(ShellScreen screen) => screen switch
        {
            ShellScreen.Main => 7, ShellScreen.Game => 6, ShellScreen.Settings => 6, ShellScreen.Gameplay => 9, ShellScreen.Audio => 7,
            ShellScreen.LocalResults or ShellScreen.Records => 12, _ => 5
        };

        /// <summary>
        /// Every shell row goes through MenuRow with a fixed 0f argument.
        /// </summary>
        private bool ShellRow(string text, ref MenuRowContext context, bool enabled = true, bool? active = null) => MenuRow(text, enabled, active, 0f, ref context);

        private void DrawShellMain(ref MenuRowContext context)
        {
            if (ShellRow(Text("Играть", "Play"), ref context)) OpenShellScreen(ShellScreen.Game);
            if (ShellRow(Text("Рекорды", "Records"), ref context)) OpenShellScreen(ShellScreen.Records);
            if (ShellRow(Text("Аккаунт", "Account"), ref context)) OpenShellScreen(ShellScreen.Account);
            if (ShellRow(Text("Настройки", "Settings"), ref context)) OpenShellScreen(ShellScreen.Settings);
            if (ShellRow(Text("Отзыв", "Feedback"), ref context)) OpenShellScreen(ShellScreen.Feedback);
            if (ShellRow(Text("Об игре", "About"), ref context)) OpenShellScreen(ShellScreen.About);
            // Application.Quit has no effect in the Unity editor, only in a built player.
            if (ShellRow(Text("Выход", "Quit"), ref context)) Application.Quit();
        }

        private void DrawShellGame(ref MenuRowContext context)
        {
            if (ShellRow(Text("Кампания", "Campaign"), ref context)) OpenShellScreen(ShellScreen.Campaigns);
            if (ShellRow(Text("Бесконечный замок", "Endless castle"), ref context)) OpenShellScreen(ShellScreen.Castle);
            if (ShellRow(Text("Завоевание", "Conquest"), ref context)) OpenShellScreen(ShellScreen.Conquest);
            if (ShellRow(Text("Мультиплеер", "Multiplayer"), ref context)) OpenShellScreen(ShellScreen.Multiplayer);
            if (ShellRow(Text("Мастерская карт", "Map workshop"), ref context)) OpenShellScreen(ShellScreen.Workshop);
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Main);
        }

        private void DrawShellCampaigns(ref MenuRowContext context)
        {
            if (ShellRow(Text("Новая кампания", "New campaign"), ref context)) OpenShellScreen(ShellScreen.NewCampaign);
            if (ShellRow(Text("Продолжить кампанию", "Continue campaign"), ref context)) OpenShellScreen(ShellScreen.LoadCampaign);
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Game);
        }

        private string ShellSlotLabel(int slot)
        {
            var run = shellSlotRuns[slot];
            // A completed run wins over a failed one. Example: an unfinished run at LevelIndex 2
            // with 2 players in slot 0 reads "Slot 1 · mission 3 · players 2".
            string state = run == null ? (shellSlotErrors[slot] != null ? Text("ошибка чтения", "unreadable") : Text("пусто", "empty"))
                : run.Completed ? Text("пройдена", "completed") : run.Failed ? Text("поражение", "defeated")
                : Text("миссия ", "mission ") + (run.LevelIndex + 1) + " · " + Text("игроков ", "players ") + run.PlayerCount;
            return Text("Слот ", "Slot ") + (slot + 1) + " · " + state;
        }

        /// <summary>
        /// New campaign opens the player lobby on the chosen slot; continue opens the lobby of the
        /// saved run. Both come back here when the lobby is cancelled.
        /// </summary>
        private void DrawShellSlots(ref MenuRowContext context, bool load, GUIStyle label)
        {
            for (int slot = 0; slot < 3; slot++)
            {
                var run = shellSlotRuns[slot];
                // Continuing needs an unfinished run in the slot; starting a new campaign needs
                // only that the slot is writable.
                bool enabled = load ? run != null && !run.Completed && !run.Failed : shellSlotWritable[slot];
                bool overwrite = !load && run != null && !run.Completed && !run.Failed;
                // The row text changes to the question only for the slot that is waiting for
                // confirmation.
                string rowText = overwrite && confirmMenu && shellConfirmSlot == slot
                    ? Text("Слот ", "Slot ") + (slot + 1) + Text(" · перезаписать кампанию? Нажмите ещё раз", " · overwrite the campaign? Press again")
                    : ShellSlotLabel(slot);
                // The current save slot is lit as active even when the focus is elsewhere.
                if (!ShellRow(rowText, ref context, enabled, slot == CurrentSaveSlot)) continue;
                // A new campaign on a slot with an unfinished one asks once more before the lobby.
                if (overwrite && !(confirmMenu && shellConfirmSlot == slot)) { confirmMenu = true; shellConfirmSlot = slot; return; }
                // The confirmation is cleared before the lobby opens, so returning to this screen
                // shows the normal labels.
                confirmMenu = false;
                // Remembers whether the new or the continue screen opened the lobby, for
                // ReturnToShellCampaignSlots.
                shellSlotReturn = shellScreen;
                // The return flag is set only when the lobby really opened. The return ends this
                // pass, so the rows after the chosen one are not drawn.
                if (load ? OpenSavedCampaignPlayerLobby(slot) : OpenNewCampaignLobby(slot)) campaignShellLobbyReturn = true;
                return;
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Campaigns);
        }

        private bool OpenNewCampaignLobby(int slot)
        {
            OpenPlayerLobby(slot);
            // Success is judged by whether the session is now in the player lobby after the call.
            return IsPlayerLobby;
        }

        private void DrawShellCastle(ref MenuRowContext context, GUIStyle label)
        {
            GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 40f),
                Text("Монеты: ", "Coins: ") + UpgradeProgression.WalletCoins + " · " + Text("Лучший этаж: ", "Best floor: ") + UpgradeProgression.BestFloor, label);
            context.row += 48f;
            // Like the slot screens, a cancelled castle lobby comes back to this screen, but only
            // if the lobby opened.
            if (ShellRow(Text("Начать восхождение", "Start the climb"), ref context)) { shellSlotReturn = ShellScreen.Castle; OpenCastlePlayerLobby(); if (IsPlayerLobby) campaignShellLobbyReturn = true; }
            // Each press cycles the AI teammates through 0, 1, 2, 3 and back to 0.
            if (ShellRow(Text("AI-напарники: ", "AI teammates: ") + castleCompanions, ref context)) castleCompanions = (castleCompanions + 1) % 4;
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Game);
        }

        private void DrawShellConquest(ref MenuRowContext context, GUIStyle label)
        {
            for (int slot = 0; slot < 3; slot++)
            {
                var state = shellConquestRuns[slot];
                string text = Text("Слот ", "Slot ") + (slot + 1) + " · " + (state == null ? Text("новое завоевание", "new conquest") : Text("продолжить", "continue"));
                // Every conquest slot, new or saved, needs the slot to be writable.
                if (!ShellRow(text, ref context, shellSlotWritable[slot])) continue;
                shellSlotReturn = ShellScreen.Conquest;
                OpenConquestLobby(slot, state);
                if (IsPlayerLobby) campaignShellLobbyReturn = true;
                return;
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Game);
        }

        private void DrawShellMultiplayer(ref MenuRowContext context)
        {
            if (ShellRow(Text("Интернет-игра", "Online game"), ref context)) OnlineClientMenu.Open();
            if (ShellRow(Text("Арена: герои против AI", "Arena: heroes vs AI"), ref context)) OpenLocalMatchLobby(LocalMatchMode.HeroesVersusAi);
            if (ShellRow(Text("Арена: каждый сам за себя", "Arena: free for all"), ref context)) OpenLocalMatchLobby(LocalMatchMode.FreeForAll);
            if (ShellRow(Text("Кооператив на карте кампании", "Co-op on a campaign map"), ref context)) OpenLocalMatchLobby(LocalMatchMode.CooperativeCampaign);
            if (ShellRow(Text("Результаты матчей", "Match results"), ref context)) OpenShellScreen(ShellScreen.LocalResults);
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Game);
        }

        private void DrawShellLocalResults(ref MenuRowContext context, GUIStyle label)
        {
            var results = LocalResultsStore.Recent;
            if (results.Length == 0)
            {
                GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 30f), Text("Матчей пока нет.", "No matches yet."), label);
                context.row += 38f;
            }
            // Shows at most eight entries, taken from the end of Recent and listed last first.
            foreach (var result in results.Reverse().Take(8))
            {
                // The seat that the result's Outcome key ranks highest. Null seats, or an empty
                // list, leave best as null and the "best" part is left out.
                var best = result.Seats?.OrderByDescending(result.Outcome).FirstOrDefault();
                GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 30f),
                    result.DateUtc + " · " + result.MapKey + " · " + result.Mode + (best != null ? " · " + Text("лучший: ", "best: ") + best.Name : ""), label);
                context.row += 32f;
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Multiplayer);
        }

        private void DrawShellRecords(ref MenuRowContext context, GUIStyle label)
        {
            // Three fixed lines, followed by up to six ratings, highest rating first.
            var lines = new[]
            {
                Text("Открыто героев: ", "Heroes unlocked: ") + profile.Count + " / " + HeroCatalog.Prototype.Length,
                Text("Замок · лучший этаж: ", "Castle · best floor: ") + UpgradeProgression.BestFloor,
                Text("Замок · монеты: ", "Castle · coins: ") + UpgradeProgression.WalletCoins
            }.Concat(LocalResultsStore.Ratings.OrderByDescending(r => r.Rating).Take(6)
                .Select(r => r.Name + " · " + r.Table + " · " + r.Rating + Text(" · побед ", " · wins ") + r.Wins + "/" + r.Games));
            foreach (string line in lines)
            {
                GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 30f), line, label);
                context.row += 32f;
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Main);
        }

        private void DrawShellWorkshop(ref MenuRowContext context, GUIStyle label)
        {
            GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 44f), Text("Копируйте оригинальные карты, меняйте их и проверяйте в игре.", "Copy the original maps, edit them and test them in play."), label);
            context.row += 52f;
            if (ShellRow(Text("Открыть редактор карт", "Open the map editor"), ref context)) OpenMapEditor();
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Game);
        }

        private void DrawShellSettings(ref MenuRowContext context)
        {
            if (ShellRow(Text("Игровой процесс", "Gameplay"), ref context)) OpenShellScreen(ShellScreen.Gameplay);
            if (ShellRow(Text("Управление", "Controls"), ref context)) { controlsMenu = true; menuFocus = 0; }
            if (ShellRow(Text("Графика", "Graphics"), ref context)) OpenShellScreen(ShellScreen.Graphics);
            if (ShellRow(Text("Звук", "Audio"), ref context)) OpenShellScreen(ShellScreen.Audio);
            if (ShellRow(Text("Язык", "Language"), ref context)) OpenShellScreen(ShellScreen.Language);
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Main);
        }

        private string OnOff(bool value) => value ? Text("вкл.", "on") : Text("выкл.", "off");

        private void DrawShellGameplay(ref MenuRowContext context)
        {
            if (ShellRow(Text("Сложность: ", "Difficulty: ") + DifficultyName(selectedDifficulty), ref context))
                selectedDifficulty = (MvpDifficulty)(((int)selectedDifficulty + 1) % Enum.GetValues(typeof(MvpDifficulty)).Length);
            if (ShellRow(Text("Режим жизней: ", "Lives: ") + (selectedMode == MvpLifeMode.Iron ? Text("железный", "iron") : Text("кампания", "campaign")), ref context))
                selectedMode = selectedMode == MvpLifeMode.Iron ? MvpLifeMode.Campaign : MvpLifeMode.Iron;
            if (ShellRow(Text("Помощь после поражений: ", "Assistance after defeats: ") + OnOff(AssistanceEnabled), ref context)) AssistanceEnabled = !AssistanceEnabled;
            if (ShellRow(Text("Тряска экрана: ", "Screen shake: ") + Mathf.RoundToInt(ScreenShakeIntensity * 100f) + "%", ref context))
                ScreenShakeIntensity = ScreenShakeIntensity >= 1f ? 0f : Mathf.Min(1f, ScreenShakeIntensity + .25f);
            if (ShellRow(Text("Вибрация: ", "Vibration: ") + OnOff(VibrationEnabled), ref context)) VibrationEnabled = !VibrationEnabled;
            if (ShellRow(Text("Камера отряда: ", "Party camera: ") + (PartyCameraSelection == PartyCameraMode.Shared ? Text("общая", "shared") : PartyCameraSelection == PartyCameraMode.Split ? Text("раздельная", "split") : Text("автоматически", "automatic")), ref context))
                SetPartyCameraMode((PartyCameraMode)(((int)PartyCameraSelection + 1) % Enum.GetValues(typeof(PartyCameraMode)).Length));
            // Friendly fire and subtitles are saved on every change through SaveGameplayRules.
            if (ShellRow(Text("Огонь по своим: ", "Friendly fire: ") + OnOff(GameplayRules.FriendlyFire), ref context)) { GameplayRules.FriendlyFire = !GameplayRules.FriendlyFire; SaveGameplayRules(); }
            if (ShellRow(Text("Субтитры: ", "Subtitles: ") + OnOff(GameplayRules.Subtitles), ref context)) { GameplayRules.Subtitles = !GameplayRules.Subtitles; SaveGameplayRules(); }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Settings);
        }

        private string DifficultyName(MvpDifficulty difficulty) => difficulty switch
        {
            MvpDifficulty.Easy => Text("лёгкая", "easy"),
            MvpDifficulty.Normal => Text("обычная", "normal"),
            _ => Text("высокая", "hard")
        };

        private void SaveGameplayRules()
        {
            GameplayRules.Save();
            // The rules are saved first, then the settings snapshot is notified of the local
            // change.
            SyvotixSettingsSnapshot.NotifyLocalCommit();
        }

        private void DrawShellGraphics(ref MenuRowContext context, GUIStyle label)
        {
            // Without desktop display support there is only an explanatory label and the back row.
            if (!SyvotixDisplaySettings.DesktopSupported)
            {
                GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 44f), Text("Размер окна задаёт платформа.", "The platform sets the window size."), label);
                context.row += 52f;
            }
            else
            {
                var sizes = SyvotixDisplaySettings.CompatibleSizes();
                SettingsGraphics graphics = SyvotixSettingsSnapshot.Capture().graphics;
                int current = SyvotixDisplaySettings.Find(sizes, graphics.width, graphics.height);
                // The resolution row is hidden when there are no compatible sizes, which also
                // keeps the modulo below from dividing by zero.
                if (sizes.Length > 0 && ShellRow(Text("Разрешение: ", "Resolution: ") + (current >= 0 ? sizes[current].ToString() : graphics.width + " × " + graphics.height), ref context))
                    SyvotixDisplaySettings.Apply(sizes[(current + 1) % sizes.Length], (FullScreenMode)graphics.screenMode);
                var modes = new[] { FullScreenMode.Windowed, FullScreenMode.FullScreenWindow, FullScreenMode.ExclusiveFullScreen };
                // The order is windowed, full-screen window, exclusive. A mode outside this list
                // gives −1, so the next press picks windowed.
                int mode = Array.IndexOf(modes, (FullScreenMode)graphics.screenMode);
                if (ShellRow(Text("Экран: ", "Screen: ") + ((FullScreenMode)graphics.screenMode == FullScreenMode.Windowed ? Text("в окне", "windowed") : (FullScreenMode)graphics.screenMode == FullScreenMode.ExclusiveFullScreen ? Text("полный экран", "exclusive full screen") : Text("окно во весь экран", "full-screen window")), ref context))
                    SyvotixDisplaySettings.Apply(new SyvotixDisplaySettings.Size(graphics.width, graphics.height), modes[(mode + 1) % modes.Length]);
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Settings);
        }

        private void DrawShellAudio(ref MenuRowContext context)
        {
            foreach (MvpAudioBus bus in Enum.GetValues(typeof(MvpAudioBus)))
            {
                // A press steps the volume by 10 %, from 100 % back to a muted 0 %.
                string text = AudioBusName(bus) + ": " + Mathf.RoundToInt(audio.GetBusVolume(bus) * 100f) + "%" + (audio.IsBusMuted(bus) ? Text(" · выкл.", " · muted") : "");
                if (!ShellRow(text, ref context)) continue;
                if (audio.IsBusMuted(bus)) { audio.SetBusMuted(bus, false); audio.SetBusVolume(bus, .1f); }
                else if (audio.GetBusVolume(bus) >= .999f) audio.SetBusMuted(bus, true);
                else audio.SetBusVolume(bus, Mathf.Min(1f, audio.GetBusVolume(bus) + .1f));
            }
            if (ShellRow(Text("Сбросить звук", "Reset audio"), ref context)) audio.ResetAudioMix();
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Settings);
        }

        private void DrawShellLanguage(ref MenuRowContext context)
        {
            // A check mark shows the active language.
            if (ShellRow("Русский" + (Russian ? " ✓" : ""), ref context)) SetRussian(true);
            if (ShellRow("English" + (!Russian ? " ✓" : ""), ref context)) SetRussian(false);
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Settings);
        }

        private void DrawShellText(ref MenuRowContext context, GUIStyle label, string text)
        {
            // The text gets a fixed 120-unit label, and the back row follows 128 units lower.
            GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 120f), text, label);
            context.row += 128f;
            // Both Feedback and About are children of Main, so back always leads there.
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Main);
        }
    }
}
