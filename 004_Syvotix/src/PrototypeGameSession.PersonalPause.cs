/*
 * Runs a separate pause menu for each local split-screen seat, so a player can pause and change
 * settings without stopping the other seats. TickPersonalMenus reads each seat's gamepad or
 * keyboard side every frame. It sends that input either to a pending rebinding capture or to the
 * row list that PersonalPauseRows builds. DrawPersonalMenus rebuilds the same rows to draw them
 * with IMGUI. Per-slot arrays hold each seat's screen, selected row, scroll position, focus flag,
 * control group, pending binding and message, and the screen-changing methods reset them together.
 * The last method checks live portal monsters and records checkpoint metadata.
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

namespace Syvotix {
public sealed partial class PrototypeGameSession : MonoBehaviour {
    /// <summary>
    /// Returns false when split-screen is off. Otherwise it handles each active human seat in this
    /// order: pending binding capture first, then the pause toggle, then navigation and activation.
    /// </summary>
    bool TickPersonalMenus() {
        if (!UsesSplitScreen) {
            // Slots 0–3 are closed whatever PlayerCount is, so no personal menu stays open once
            // split-screen is off.
            for (int closeSlot=0; closeSlot<4; closeSlot++) {
                if (IsPersonalMenuOpen(closeSlot)) ClosePersonalMenu(closeSlot);
            }
            return false;
        }
        for (int slot=0; slot<PlayerCount; slot++) {
            if (!IsTeamSlotActive(slot) || IsCompanion(slot)) continue;
            // While a rebinding is pending, the capture consumes this seat's input. The press that
            // sets a binding then cannot also move or activate a row.
            if (IsPersonalMenuOpen(slot) && TickPersonalBindingCapture(slot)) continue;
            var frame = MvpInput.Read(slot);
            // Pause opens a closed menu, or goes back one screen in an open one. Nothing happens
            // if a team-wide action already used input this frame.
            if (frame.PausePressed && !TeamActionsHandledThisFrame) {
                if (IsPersonalMenuOpen(slot)) BackPersonalPauseScreen(slot); else OpenPersonalMenu(slot); continue;
            }
            if (!IsPersonalMenuOpen(slot)) continue;
            int moveRows=0, offerSlots=0; bool activate=false;
            var pad = MvpInput.GamepadForSlot(slot);
            if (pad != null) {
                float y = pad.leftStick.y.ReadValue() + pad.dpad.y.ReadValue();
                float x = pad.leftStick.x.ReadValue() + pad.dpad.x.ReadValue();
                // Stick and d-pad values are summed and compared with 0.5. Vertical wins over
                // horizontal. Up gives -1 because row 0 is drawn at the top. After a move, further
                // stick moves wait 0.2 s of unscaled time, which still advances when timeScale is
                // zero.
                if (Time.unscaledTime >= personalNavigationAt[slot]) {
                    if (Mathf.Abs(y) > .5f) moveRows = y > 0 ? -1 : 1;
                    else if (Mathf.Abs(x) > .5f) offerSlots = x > 0 ? 1 : -1;
                    if (moveRows!=0 || offerSlots!=0) personalNavigationAt[slot]=Time.unscaledTime+.2f;
                }
                // South activates the selected row. East goes back and skips the rest of this
                // seat's handling.
                activate = pad.buttonSouth.wasPressedThisFrame;
                if (pad.buttonEast.wasPressedThisFrame) { BackPersonalPauseScreen(slot); continue; }
            }
            else if (MvpInput.IsKeyboardSlot(slot) && Keyboard.current != null) {
                // Keys are edge-triggered, so they need no repeat delay. The non-secondary side of
                // a keyboard duet uses WASD and every other keyboard seat uses arrows. The
                // secondary-role seat activates with Enter and the others with Space.
                var keys=Keyboard.current; bool secondary=MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)==slot;
                bool duetSide=MvpInput.KeyboardDuet && !secondary;
                if ((duetSide?keys.wKey:keys.upArrowKey).wasPressedThisFrame) moveRows=-1;
                if ((duetSide?keys.sKey:keys.downArrowKey).wasPressedThisFrame) moveRows=1;
                if ((duetSide?keys.aKey:keys.leftArrowKey).wasPressedThisFrame) offerSlots=-1;
                if ((duetSide?keys.dKey:keys.rightArrowKey).wasPressedThisFrame) offerSlots=1;
                activate = (secondary?keys.enterKey:keys.spaceKey).wasPressedThisFrame;
            }
            var rows = PersonalPauseRows(slot);
            // The row count can shrink between frames, for example when the save row disappears,
            // so the choice is clamped first. Every screen adds at least one row, so the range is
            // never empty.
            personalMenuChoice[slot]=Mathf.Clamp(personalMenuChoice[slot],0,rows.Count-1);
            // The selection wraps. With 5 rows, choice 0 and moveRows -1, (0-1+5)%5 gives 4. The
            // focus flag makes the next draw scroll the row into view.
            if (moveRows!=0) { personalMenuChoice[slot]=(personalMenuChoice[slot]+moveRows+rows.Count)%rows.Count; personalPauseFocusChanged[slot]=true; }
            // Left and right only act on rows that have an Adjust handler, such as audio buses or
            // the control group.
            if (offerSlots!=0) rows[personalMenuChoice[slot]].Adjust?.Invoke(offerSlots);
            if (activate) rows[personalMenuChoice[slot]].Activate?.Invoke();
        }
        return true;
    }
    /// <summary>
    /// Uses the same seat filter as TickPersonalMenus and draws each open menu in that player's own
    /// GUI rectangle.
    /// </summary>
    void DrawPersonalMenus(float scale,GUIStyle label,GUIStyle button) {
        for(int slot=0;slot<PlayerCount;slot++)
            if(IsPersonalMenuOpen(slot) && IsTeamSlotActive(slot) && !IsCompanion(slot))
                DrawPersonalPausePane(slot,PlayerGuiRect(slot,scale),label,button);
    }
    /// <summary>
    /// Returns the seat to the root screen with the first row selected, no scroll and no pending
    /// capture or message.
    /// </summary>
    void ResetPersonalPauseSettings(int slot) {
        personalPauseScreen[slot]=PersonalPauseScreen.Pause; personalMenuChoice[slot]=0;
        personalPauseScroll[slot]=Vector2.zero; personalPauseFocusChanged[slot]=true; personalControlGroup[slot]=0;
        personalBindingAction[slot]=-1; personalBindingMessage[slot]="";
    }
    /// <summary>
    /// Does nothing for a closed menu. Changing screens also drops any pending capture, so it
    /// cannot carry over to the new screen's rows.
    /// </summary>
    void SetPersonalPauseScreen(int slot,PersonalPauseScreen next) {
        if(!IsPersonalMenuOpen(slot)) return;
        personalPauseScreen[slot]=next; personalMenuChoice[slot]=0; personalPauseScroll[slot]=Vector2.zero; personalPauseFocusChanged[slot]=true;
        personalBindingAction[slot]=-1; personalBindingMessage[slot]="";
    }
    /// <summary>
    /// Going back first cancels a pending capture. From the root screen it closes the menu, from
    /// Settings it goes to the root, and from any other screen it goes to Settings.
    /// </summary>
    void BackPersonalPauseScreen(int slot) {
        if(personalBindingAction[slot]>=0) { personalBindingAction[slot]=-1; return; }
        if(personalPauseScreen[slot]==PersonalPauseScreen.Pause) ClosePersonalMenu(slot);
        else SetPersonalPauseScreen(slot,personalPauseScreen[slot]==PersonalPauseScreen.Settings?PersonalPauseScreen.Pause:PersonalPauseScreen.Settings);
    }
    /// <summary>
    /// Builds a fresh row list on every call, from input handling and from drawing. It first points
    /// the binding editors at this seat's device. Each lambda captures the slot or a per-iteration
    /// copy and runs later, when the row is used.
    /// </summary>
    List<PersonalPauseRow> PersonalPauseRows(int slot) {
        SetPersonalEditingDevice(slot);
        var rows=new List<PersonalPauseRow>();
        switch(personalPauseScreen[slot]) {
            case PersonalPauseScreen.Pause:
                rows.Add(new PersonalPauseRow(Text("Продолжить","Resume"),()=>ClosePersonalMenu(slot)));
                // The manual save row appears only while a manual campaign save is allowed.
                if(CanManuallySaveCampaign) rows.Add(new PersonalPauseRow(ManualCampaignSaveLabel,()=>SaveCampaign()));
                // Leaving a seat and ending the arena are offered only when OnlineInputs is null.
                // Their handlers check these conditions again when they run.
                if(OnlineInputs==null) {
                    rows.Add(new PersonalPauseRow(Text("Выйти только игроку P","Leave only player P")+PartyPlayerNumber(slot),()=>LeavePersonalPauseOwner(slot)));
                    if(IsLocalMatchActive) {
                        rows.Add(new PersonalPauseRow(Text("Завершить арену · в лобби","End arena · return to lobby"),()=>ExitArenaFromPersonalPause(slot,true)));
                        rows.Add(new PersonalPauseRow(Text("Завершить арену · главное меню","End arena · main menu"),()=>ExitArenaFromPersonalPause(slot,false)));
                    }
                }
                rows.Add(new PersonalPauseRow(Text("Настройки","Settings"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Settings)));
                break;
            case PersonalPauseScreen.Settings:
                rows.Add(new PersonalPauseRow(Text("Звук · общий","Audio · shared"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Audio)));
                rows.Add(new PersonalPauseRow(Text("Управление моего устройства","My device controls"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Controls)));
                rows.Add(new PersonalPauseRow(Text("Язык · общий","Language · shared"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Language)));
                rows.Add(new PersonalPauseRow(Text("Участники / мой выход","Players / leave my seat"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Players)));
                rows.Add(new PersonalPauseRow(Text("Назад к личной паузе","Back to personal pause"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Pause)));
                break;
            case PersonalPauseScreen.Audio:
                // Adds one row per MvpAudioBus value. The label shows the volume as a rounded
                // percentage, so 0.75 reads 75%. Activating toggles mute, and each Adjust step
                // changes the volume by 0.1.
                foreach(MvpAudioBus bus in System.Enum.GetValues(typeof(MvpAudioBus))) {
                    MvpAudioBus selected=bus;
                    rows.Add(new PersonalPauseRow($"{AudioBusName(selected)}: {Mathf.RoundToInt(audio.GetBusVolume(selected)*100f)}%{(audio.IsBusMuted(selected)?Text(" · выкл.", " · muted"):"")}",
                        ()=>audio.SetBusMuted(selected,!audio.IsBusMuted(selected)),value=>audio.SetBusVolume(selected,audio.GetBusVolume(selected)+value*.1f)));
                }
                rows.Add(new PersonalPauseRow(Text("Сбросить звук","Reset audio"),()=>audio.ResetAudioMix()));
                rows.Add(new PersonalPauseRow(Text("Назад","Back"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Settings)));
                break;
            case PersonalPauseScreen.Language:
                // A check mark shows the current language. Both choices change the language for
                // all seats.
                rows.Add(new PersonalPauseRow("Русский"+(Russian?" ✓":""),()=>SetRussian(true)));
                rows.Add(new PersonalPauseRow("English"+(!Russian?" ✓":""),()=>SetRussian(false)));
                rows.Add(new PersonalPauseRow(Text("Назад","Back"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Settings)));
                break;
            case PersonalPauseScreen.Players:
                if(OnlineInputs==null)
                    rows.Add(new PersonalPauseRow(Text("Выйти только игроку P","Leave only player P")+PartyPlayerNumber(slot),()=>LeavePersonalPauseOwner(slot)));
                rows.Add(new PersonalPauseRow(Text("Назад","Back"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Pause)));
                break;
            case PersonalPauseScreen.Controls:
                // A seat with a gamepad shows and edits gamepad bindings, even if it is also a
                // keyboard seat.
                bool gamepadPauseControls=MvpInput.GamepadForSlot(slot)!=null;
                bool keyboardForControls=MvpInput.IsKeyboardSlot(slot)&&Keyboard.current!=null;
                bool fixedDuetForControls=false;
                // There are four group names indexed by personalControlGroup, so the label lookup
                // needs that index in 0–3.
                string[] groups=Russian?new[]{"Движение / прицел","Бой","Предметы","Пауза"}:new[]{"Movement / aim","Combat","Items","Pause"};
                // Activating the group row moves to the next group. Left and right cycle in either
                // direction.
                rows.Add(new PersonalPauseRow(groups[personalControlGroup[slot]]+" ▶",()=>CyclePersonalControlGroup(slot,1),value=>CyclePersonalControlGroup(slot,value)));
                foreach(MvpInputAction action in ControlGroups[personalControlGroup[slot]]) {
                    MvpInputAction selected=action;
                    string binding=gamepadPauseControls?MvpGamepadBindings.Label(MvpGamepadBindings.Binding(selected)):fixedDuetForControls?PersonalDuetBinding(slot,selected):MvpKeyboardBindings.BindingLabel(selected);
                    // The action waiting for capture shows a prompt instead of its binding. The
                    // row has no Activate handler, and is drawn disabled, when the seat has
                    // neither a gamepad nor a keyboard.
                    rows.Add(new PersonalPauseRow($"{ControlActionName(selected)}: {(personalBindingAction[slot]==(int)selected?Text("Нажмите…","Press…"):binding)}",
                        (gamepadPauseControls||(keyboardForControls&&!fixedDuetForControls))?()=>BeginPersonalBinding(slot,selected):null));
                }
                // The reset lambda sets the editing profile again from the seat's current gamepad
                // at the moment it runs, and only then resets.
                if(gamepadPauseControls) rows.Add(new PersonalPauseRow(Text("Сбросить профиль этого геймпада","Reset this gamepad profile"),()=>{MvpGamepadBindings.EditingProfile=MvpDeviceProfiles.KeyFor(MvpInput.GamepadForSlot(slot));MvpGamepadBindings.Reset();}));
                else if(keyboardForControls&&!fixedDuetForControls) rows.Add(new PersonalPauseRow(MvpKeyboardBindings.IsClassic?Text("Схема: стрелки / ZXC","Layout: arrows / ZXC"):"WASD + Mouse",()=>MvpKeyboardBindings.SetPreset(MvpKeyboardBindings.IsClassic?MvpControlPreset.WasdMouse:MvpControlPreset.Classic)));
                else if(fixedDuetForControls&&slot==MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary)) rows.Add(new PersonalPauseRow(Text("Мышь левого игрока: ","Left player's mouse: ")+(MvpKeyboardBindings.IsClassic?Text("выкл.","off"):Text("вкл.","on")),()=>MvpKeyboardBindings.SetPreset(MvpKeyboardBindings.IsClassic?MvpControlPreset.WasdMouse:MvpControlPreset.Classic)));
                // Keyboard seats get a row that switches between the classic and the WASD + mouse
                // preset instead of a reset row.
                rows.Add(new PersonalPauseRow(Text("Назад","Back"),()=>SetPersonalPauseScreen(slot,PersonalPauseScreen.Settings)));
                break;
        }
        return rows;
    }
    /// <summary>
    /// Closes the menu only when TryLeavePlayer reports that the seat was actually freed.
    /// </summary>
    void LeavePersonalPauseOwner(int slot) { if(OnlineInputs==null && IsPersonalMenuOpen(slot) && TryLeavePlayer(slot)) ClosePersonalMenu(slot); }
    /// <summary>
    /// Ends the local match only if the match is still running and the seat is still an open,
    /// active, human seat when the row is used.
    /// </summary>
    void ExitArenaFromPersonalPause(int slot,bool returnToLobby) {
        if(OnlineInputs==null && IsLocalMatchActive && IsPersonalMenuOpen(slot) && IsTeamSlotActive(slot) && !IsCompanion(slot)) ExitLocalMatch(returnToLobby);
    }
    /// <summary>
    /// A gamepad seat edits its own device profile. Any other seat edits the keyboard role, which
    /// is Secondary only for the secondary keyboard slot and Primary otherwise.
    /// </summary>
    void SetPersonalEditingDevice(int slot) {
        var gamepad=MvpInput.GamepadForSlot(slot);
        if(gamepad!=null) MvpGamepadBindings.EditingProfile=MvpDeviceProfiles.KeyFor(gamepad);
        else MvpKeyboardBindings.EditingRole=slot==MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)?LocalKeyboardRole.Secondary:LocalKeyboardRole.Primary;
    }
    /// <summary>
    /// Wraps in both directions. With 4 groups, group 0 and direction -1 gives 3. The list is reset
    /// to its top because the rows change.
    /// </summary>
    void CyclePersonalControlGroup(int slot,int direction) {
        personalControlGroup[slot]=(personalControlGroup[slot]+direction+ControlGroups.Length)%ControlGroups.Length; personalMenuChoice[slot]=0;
        personalBindingAction[slot]=-1; personalPauseScroll[slot]=Vector2.zero; personalPauseFocusChanged[slot]=true;
    }
    /// <summary>
    /// Seats without a gamepad or keyboard cannot start a capture. The start frame is stored so the
    /// press that opened the capture is not taken as the new binding.
    /// </summary>
    void BeginPersonalBinding(int slot,MvpInputAction action) {
        if(MvpInput.GamepadForSlot(slot)==null && !MvpInput.IsKeyboardSlot(slot)) return;
        personalBindingAction[slot]=(int)action; personalCaptureFrame[slot]=Time.frameCount; personalBindingMessage[slot]="";
    }
    /// <summary>
    /// Returns true whenever the capture handled this seat's input this frame. Returns false only
    /// when nothing is pending.
    /// </summary>
    bool TickPersonalBindingCapture(int slot) {
        SetPersonalEditingDevice(slot);
        if(personalBindingAction[slot]<0) return false;
        // Skips the frame the capture began on.
        if(Time.frameCount<=personalCaptureFrame[slot]) return true;
        var action=(MvpInputAction)personalBindingAction[slot];
        var pad=MvpInput.GamepadForSlot(slot);
        if(pad!=null) {
            // East always cancels, so it is checked before capture. A failed rebind keeps the
            // capture pending and shows the returned message.
            if(pad.buttonEast.wasPressedThisFrame) { personalBindingAction[slot]=-1; return true; }
            if(MvpGamepadBindings.TryCapture(pad,out var control)) {
                if(MvpGamepadBindings.TryRebind(action,control,out var message)) personalBindingAction[slot]=-1;
                else personalBindingMessage[slot]=message;
            }
            return true;
        }
        // A seat that no longer has a gamepad or keyboard has its capture cancelled.
        if(!MvpInput.IsKeyboardSlot(slot)) { personalBindingAction[slot]=-1; return true; }
        var keyboard=Keyboard.current;
        if(keyboard!=null) {
            // The first key pressed this frame, in allKeys order, decides the result. Escape
            // cancels. Backspace and Delete are refused and the capture stays pending.
            foreach(var key in keyboard.allKeys) {
                if(!key.wasPressedThisFrame) continue;
                if(key.keyCode==Key.Escape) { personalBindingAction[slot]=-1; return true; }
                if(key.keyCode==Key.Backspace || key.keyCode==Key.Delete) {
                    personalBindingMessage[slot]=Text("Эта клавиша — выход игрока","This key leaves the seat");
                    return true;
                }
                if(MvpKeyboardBindings.TryRebind(action,key.keyCode,out var message)) personalBindingAction[slot]=-1;
                else personalBindingMessage[slot]=message;
                return true;
            }
        }
        var mouse=Mouse.current;
        // Mouse buttons are checked only when no key was pressed, with left before right before
        // middle (0, 1, 2). A value of -1 means no mouse click.
        int button = mouse==null ? -1 : mouse.leftButton.wasPressedThisFrame ? 0 : mouse.rightButton.wasPressedThisFrame ? 1 : mouse.middleButton.wasPressedThisFrame ? 2 : -1;
        if(button>=0) {
            if(MvpKeyboardBindings.TryRebindMouse(action,button,out var message)) personalBindingAction[slot]=-1;
            else personalBindingMessage[slot]=message;
        }
        return true;
    }
    /// <summary>
    /// Each side's table is indexed by (int)action and has twelve entries, so the action values
    /// used here must be 0–11. On the primary side with the WASD + mouse preset, Fire and Super
    /// also list a mouse button.
    /// </summary>
    string PersonalDuetBinding(int slot,MvpInputAction action) {
        bool primary=slot==MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary);
        string[] left={"A","D","Space","F","G","H","E","Esc","Q","R","W","T"};
        string[] right={"←","→","Right Shift","J","K","L","O","Backspace","U","P","↑","I"};
        string label=(primary?left:right)[(int)action];
        if(primary && !MvpKeyboardBindings.IsClassic) {
            if(action==MvpInputAction.Fire) label+=" / LMB";
            if(action==MvpInputAction.Super) label+=" / RMB";
        }
        return label;
    }
    /// <summary>
    /// Checked in order: a detached seat, an AI companion, a gamepad with its name and device id, a
    /// keyboard seat in solo or duet mode, and otherwise a disconnected device.
    /// </summary>
    string PersonalParticipantDevice(int slot) {
        if(Run.IsPlayerDetached(slot)) return Text("Свободное место","Free seat");
        if(IsCompanion(slot)) return Text("AI-напарник","AI teammate");
        var gamepad=MvpInput.GamepadForSlot(slot);
        if(gamepad!=null) return Text("Геймпад: ","Gamepad: ")+gamepad.displayName+" #"+gamepad.deviceId;
        if(MvpInput.IsKeyboardSlot(slot)) {
            if(!MvpInput.KeyboardDuet) return MvpKeyboardBindings.IsClassic ? Text("Клавиатура: соло · стрелки / ZXC","Keyboard: solo · arrows / ZXC") : Text("Клавиатура: соло · WASD + мышь","Keyboard: solo · WASD + mouse");
            return slot!=MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary)
                ? Text("Клавиатура: левая · WASD / FGH","Keyboard: left · WASD / FGH")
                : Text("Клавиатура: правая · стрелки / JKL","Keyboard: right · arrows / JKL");
        }
        return Text("Устройство отключено","Device disconnected");
    }
    /// <summary>
    /// The fighter id comes from the live actor (hero catalog id or enemy CatalogId). Without an
    /// actor it comes from the conquest native characters for that slot, or else the run's hero
    /// ids. Unknown ids show a placeholder instead of a card lookup.
    /// </summary>
    string PersonalParticipantName(int slot) {
        var actor=CampaignParticipantActor(slot);
        string id=actor is PrototypeHeroController hero?HeroCatalog.Get(hero.Hero).Id:actor is PrototypeEnemy enemy?enemy.CatalogId:
            IsConquestActive && slot<ConquestState.NativeCharacters.Length?ConquestState.NativeCharacters[slot]:Run.PlayerHeroIds[slot];
        if(string.IsNullOrEmpty(id) || (!HeroCatalog.Prototype.Any(h=>h.Id==id) && !RuntimePlayableInvader.CatalogIds.Contains(id))) return Text("Боец не выбран","No fighter selected");
        return FighterCardCatalog.Get(id).Name(Russian);
    }
    /// <summary>
    /// Any screen not listed, including the root Pause screen, gets the personal pause title.
    /// </summary>
    string PersonalPauseTitle(int slot)=>personalPauseScreen[slot] switch {
        PersonalPauseScreen.Settings=>Text("НАСТРОЙКИ P","SETTINGS P")+PartyPlayerNumber(slot),
        PersonalPauseScreen.Audio=>Text("ЗВУК · ОБЩИЙ","AUDIO · SHARED"),
        PersonalPauseScreen.Controls=>Text("УПРАВЛЕНИЕ P","CONTROLS P")+PartyPlayerNumber(slot),
        PersonalPauseScreen.Language=>Text("ЯЗЫК · ОБЩИЙ","LANGUAGE · SHARED"),
        PersonalPauseScreen.Players=>Text("УЧАСТНИКИ","PLAYERS"),
        _=>Text("ЛИЧНАЯ ПАУЗА P","PERSONAL PAUSE P")+PartyPlayerNumber(slot)
    };
    /// <summary>
    /// The Controls screen shows the device line and then the last rebinding message, or the
    /// general scope text when there is none. The root screen reports the seat's shield state.
    /// </summary>
    string PersonalPauseExplanation(int slot) {
        if(personalPauseScreen[slot]==PersonalPauseScreen.Audio)
            return Text("Звук меняется для всех окон. ← / → — громкость, выбор — выключить канал.","Audio changes for every window. ← / → adjusts volume; select mutes the bus.");
        if(personalPauseScreen[slot]==PersonalPauseScreen.Language)
            return Text("Язык меню меняется у всех участников.","Menu language changes for all players.");
        if(personalPauseScreen[slot]==PersonalPauseScreen.Controls) {
            string scope=MvpInput.GamepadForSlot(slot)!=null?Text("Общая схема геймпадов. Назначение принимает только ваш геймпад. B — отмена. Select — выход из команды.","Shared gamepad layout. Rebinding listens only to your gamepad. B cancels. Select leaves the team."):MvpInput.KeyboardDuet?Text("Раздельная раскладка закреплена за вашей стороной клавиатуры. Клавиши здесь показаны без переназначения.","The split layout belongs to your keyboard side. These fixed keys are shown without rebinding."):Text("Ваша клавиатура / мышь. Выберите действие и новую клавишу. Esc отменяет назначение. Изменения сохраняются.","Your keyboard / mouse. Select an action and press a new key. Esc cancels rebinding. Changes are saved.");
            return PersonalParticipantDevice(slot)+"\n"+(string.IsNullOrEmpty(personalBindingMessage[slot])?scope:personalBindingMessage[slot]);
        }
        if(personalPauseScreen[slot]==PersonalPauseScreen.Players)
            return Text("Бой продолжается. Выход относится только к вашему месту.","The battle continues. Leaving affects only your seat.");
        var actor=CampaignParticipantActor(slot);
        // The Unity object test treats a destroyed actor like null.
        var shield=actor?actor.GetComponent<RuntimePersonalPauseShield>():null;
        if(actor==null || !actor.Alive) return Text("Вы погибли. Возвращение — после закрытия личной паузы.","You are down. Return after closing personal pause.");
        if(shield==null || !shield.Active) return Text("Защита закончилась. Бой продолжается.","Protection expired. The battle continues.");
        // Remaining shield time is rounded up, so 2.1 s reads 3.
        return Text("Щит: ","Shield: ")+Mathf.CeilToInt(shield.Remaining)+Text(" сек. Бой остальных продолжается."," s. Other players keep fighting.");
    }
    /// <summary>
    /// Centers a panel of at most 390×370 with an 8-pixel margin on each side, and never smaller
    /// than 1 pixel. For example, a 300×500 pane gives a 284×370 panel.
    /// </summary>
    static Rect PersonalPauseArea(Rect pane) {
        float width=Mathf.Min(390f,Mathf.Max(1f,pane.width-16f));
        float height=Mathf.Min(370f,Mathf.Max(1f,pane.height-16f));
        return new Rect(pane.center.x-width/2f,pane.center.y-height/2f,width,height);
    }
    void DrawPersonalPausePane(int slot,Rect pane,GUIStyle label,GUIStyle button) {
        Rect area=PersonalPauseArea(pane);
        // Statistics are drawn only on the root screen and before the group begins, so they get
        // the pane and area in screen coordinates.
        if(personalPauseScreen[slot]==PersonalPauseScreen.Pause) DrawPauseStatistics(pane,area,slot);
        GUI.BeginGroup(pane);
        // Inside the group, coordinates are relative to the pane, so the pane origin is subtracted
        // from the area.
        Rect panel=new Rect(area.x-pane.x,area.y-pane.y,area.width,area.height);
        Fill(panel,new Color(.02f,.03f,.055f,.96f));
        var text=new GUIStyle(label){fontSize=12,wordWrap=true};
        var choiceStyle=new GUIStyle(button){fontSize=12,wordWrap=true,padding=new RectOffset(3,3,3,3)};
        GUI.Label(new Rect(panel.x+10,panel.y+8,panel.width-20,28),PersonalPauseTitle(slot),new GUIStyle(text){fontStyle=FontStyle.Bold,fontSize=14});
        // The Controls header is taller to fit the device line and the message.
        float headerHeight=personalPauseScreen[slot]==PersonalPauseScreen.Controls?108:88;
        GUI.Label(new Rect(panel.x+10,panel.y+38,panel.width-20,headerHeight-42),PersonalPauseExplanation(slot),text);
        var rows=PersonalPauseRows(slot);
        personalMenuChoice[slot]=Mathf.Clamp(personalMenuChoice[slot],0,rows.Count-1);
        // The Players screen reserves 58 pixels per player above the rows for name and device
        // lines.
        float infoHeight=personalPauseScreen[slot]==PersonalPauseScreen.Players?PlayerCount*58f:0f;
        float rowHeight=37f;
        float contentHeight=infoHeight+rows.Count*rowHeight+4;
        Rect viewport=new Rect(panel.x+8,panel.y+headerHeight,panel.width-16,Mathf.Max(1f,panel.height-headerHeight-8));
        // Scrolls only when the focus changed, so manual scrolling is not overridden on every
        // frame. For example, row 6 has its top at 222; with a 200-pixel viewport and scroll 0,
        // the scroll becomes 222+37-200 = 59.
        if(personalPauseFocusChanged[slot]) {
            float focusTop=infoHeight+personalMenuChoice[slot]*rowHeight;
            if(focusTop<personalPauseScroll[slot].y) personalPauseScroll[slot].y=focusTop;
            if(focusTop+rowHeight>personalPauseScroll[slot].y+viewport.height) personalPauseScroll[slot].y=focusTop+rowHeight-viewport.height;
            personalPauseFocusChanged[slot]=false;
        }
        // The content is 18 pixels narrower than the viewport to leave room for the vertical
        // scrollbar.
        personalPauseScroll[slot]=GUI.BeginScrollView(viewport,personalPauseScroll[slot],new Rect(0,0,Mathf.Max(1f,viewport.width-18),contentHeight));
        float rowWidth=Mathf.Max(1f,viewport.width-22);
        if(infoHeight>0) for(int player=0;player<PlayerCount;player++) {
            GUI.Label(new Rect(2,player*58f,rowWidth,23),"P"+PartyPlayerNumber(player)+" · "+PersonalParticipantName(player),new GUIStyle(text){fontStyle=FontStyle.Bold});
            GUI.Label(new Rect(2,player*58f+24,rowWidth,32),PersonalParticipantDevice(player),text);
        }
        var oldColor=GUI.backgroundColor;
        for(int row=0;row<rows.Count;row++) {
            var choice=rows[row]; float top=infoHeight+row*rowHeight;
            // The selected row is tinted with the seat's player color.
            GUI.backgroundColor=row==personalMenuChoice[slot]?PlayerColors[slot]:oldColor;
            bool oldEnabled=GUI.enabled;
            // Rows with no Activate handler are drawn disabled, and so are their − and + buttons.
            GUI.enabled=oldEnabled && choice.Activate!=null;
            // Adjustable rows are split into a − button, the label, and a + button.
            if(choice.Adjust!=null) {
                if(GUI.Button(new Rect(2,top,28,32),"−",choiceStyle)) choice.Adjust(-1);
                if(GUI.Button(new Rect(34,top,rowWidth-64,32),choice.Label,choiceStyle)) choice.Activate?.Invoke();
                if(GUI.Button(new Rect(rowWidth-28,top,28,32),"+",choiceStyle)) choice.Adjust(1);
            } else if(GUI.Button(new Rect(2,top,rowWidth-2,32),choice.Label,choiceStyle)) choice.Activate?.Invoke();
            GUI.enabled=oldEnabled;
        }
        GUI.backgroundColor=oldColor;
        GUI.EndScrollView();
        GUI.EndGroup();
    }
    /// <summary>
    /// Reads the capability data and collects live portal monsters under this object. It throws if
    /// any exist without support, or if any monster has an invalid action, resources or position.
    /// The checkpoint fields are written only after every check passes, so a throw leaves them
    /// unchanged.
    /// </summary>
    void PreparePortalCheckpointCapture060() {
        bool supported=TryReadPortalSaveCapability060(out var json);
        var monsters=base.GetComponentsInChildren<PrototypeEnemy>().Where(e=>e && e.Alive && e.IsPortalMonster060).ToArray();
        if(monsters.Length>0 && !supported) throw new InvalidOperationException("PM checkpoint capture lacks current owned successor persistence");
        foreach(var monster in monsters) {
            var action=monster.CapturePortalAction060();
            if(action==null || !action.ValidResources(monster.Health,monster.ArmorRemaining) || !action.ValidForPosition(monster.Body.position,World.Width,World.Height))
                throw new InvalidOperationException("Invalid live PM checkpoint state");
        }
        // The runtime version is 2 when the capability is supported and 1 otherwise. The hash
        // fields and run id become null when their source is null.
        checkpointRuntimeVersion060 = supported ? 2 : 1;
        checkpointCatalogSha060 = json?.Sha256;
        checkpointSourceSha060 = json?.SourceInventorySha256;
        checkpointRunId060 = Run?.CampaignRunId;
    }
}
}
