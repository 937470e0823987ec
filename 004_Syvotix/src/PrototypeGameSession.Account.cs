/*
 * Draws the shell menu's account screen and its campaign-save controls with Unity's immediate-mode
 * GUI. Each helper lays out one row at MenuRowContext.row and then advances it, so rows stack in
 * call order and the screen height is measured only after drawing. DrawShellAccount works with the
 * online identity and with the settings-sync and save components found on the identity's
 * GameObject. DrawAccountSaves lists the slots into accountSaveSlot and sends each save button
 * through AccountSaveAction, which turns a thrown exception into a reported failure.
 */
using System;
using System.Linq;
using Syvotix.Online.Client;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession
    {
        /// <summary>
        /// The account save slot the actions apply to: 0 to 2 heroes, 3 to 5 invaders.
        /// </summary>
        private int accountSaveSlot;

        /// <summary>
        /// The account screen: it starts the online identity (the online menu takes its profile
        /// from here), then shows the profile with e-mail sign-in or logout, the profile settings
        /// sync and the signed-in account's campaign saves.
        /// </summary>
        private void DrawShellAccount(ref MenuRowContext context, GUIStyle label)
        {
            // The starting row is kept so the content height can be worked out from the rows added
            // below.
            float top = context.row;
            // EnsureStarted runs on every draw of this screen. A null or destroyed result means
            // only the notice and the Back row are drawn.
            OnlineClientIdentity identity = OnlineClientIdentity.EnsureStarted();
            if (!identity) AccountLabel(ref context, label, Text("Аккаунт доступен в игровой сборке.", "The account is available in the game build."));
            else
            {
                // The status line shows the nickname with a guest or profile tag, or the
                // not-signed-in text, followed by the identity's status.
                AccountLabel(ref context, label, (identity.HasProfile ? identity.Nickname + (identity.IsGuest ? Text(" · гость", " · guest") : Text(" · профиль", " · profile")) : Text("Вход не выполнен", "Not signed in")) + " — " + identity.Status);
                // ShellRow returns true on the frame its button is clicked. The guest option
                // appears only while there is no profile and no request is running.
                if (!identity.HasProfile && !identity.Busy && ShellRow(Text("Продолжить гостем", "Continue as a guest"), ref context)) identity.Retry();
                // Guests and signed-out users get e-mail sign-in, while a signed-in non-guest gets
                // Log out instead.
                if (!identity.HasProfile || identity.IsGuest)
                {
                    // TextField caps the input at 254 characters, and accountEmail keeps the value
                    // across frames.
                    accountEmail = AccountField(ref context, label, Text("Почта", "E-mail"), accountEmail, 254);
                    if (ShellRow(Text("Получить код для входа", "Send me a sign-in code"), ref context, !identity.Busy)) identity.RequestEmail(accountEmail);
                    if (identity.AwaitingEmailCode)
                    {
                        accountCode = AccountField(ref context, label, Text("Код из письма", "Code"), accountCode, 32);
                        // The code is cleared only when VerifyEmail returns true, so a rejected
                        // code stays in the field for correction.
                        if (ShellRow(Text("Войти по коду", "Sign in with the code"), ref context, !identity.Busy) && identity.VerifyEmail(accountCode)) accountCode = "";
                    }
                }
                else if (ShellRow(Text("Выйти из аккаунта", "Log out"), ref context, !identity.Busy)) identity.Logout();

                // Settings sync and campaign saves are optional components on the identity's
                // GameObject. When one is missing, its section is not drawn.
                var sync = identity.GetComponent<OnlineProfileSettingsSync>();
                // An empty status hides the whole settings section, including the conflict
                // choices.
                if (sync && sync.Status.Length > 0)
                {
                    AccountLabel(ref context, label, Text("Настройки профиля: ", "Profile settings: ") + sync.Status);
                    // The two conflict choices appear only while HasConflict is true and are
                    // disabled while the sync is busy.
                    if (sync.HasConflict && ShellRow(Text("Взять настройки с сервера", "Use the server's settings"), ref context, !sync.Busy)) sync.UseServer();
                    if (sync.HasConflict && ShellRow(Text("Оставить настройки этого устройства", "Keep this device's settings"), ref context, !sync.Busy)) sync.UseLocal();
                    if (ShellRow(Text("Синхронизировать настройки снова", "Sync the settings again"), ref context, !sync.Busy)) sync.Retry();
                }

                var saves = identity.GetComponent<OnlineCampaignSaveUi060>();
                if (saves) AccountLabel(ref context, label, Text("Сохранения кампании в аккаунте: ", "Account campaign saves: ") + saves.VisibleStatus060(Russian));
                // Slots are listed only for a signed-in non-guest whose save set has loaded.
                if (saves && saves.IsAuthenticatedNonGuest && saves.Saves != null) DrawAccountSaves(ref context, label, saves);
            }
            if (ShellRow(Text("Назад", "Back"), ref context)) OpenShellScreen(ShellScreen.Main);
            // This is the height of everything drawn since top plus a 20-pixel margin. For
            // example, top 100 and a final row of 600 give 520.
            accountContentHeight = context.row - top + 20f;
        }

        /// <summary>
        /// The six account slots with their state, then the explicit actions for the chosen one.
        /// An action the save service refuses leaves its failure as the shown state.
        /// </summary>
        private void DrawAccountSaves(ref MenuRowContext context, GUIStyle label, OnlineCampaignSaveUi060 saves)
        {
            // Refresh goes through AccountSaveAction like the other actions, so an exception
            // becomes a failure status instead of escaping the GUI pass.
            if (ShellRow(Text("Обновить список сохранений", "Refresh the save list"), ref context)) AccountSaveAction(saves, saves.RefreshExplicit);
            CampaignSaveKey[] slots = saves.Saves.Slots();
            for (int i = 0; i < slots.Length; i++)
            {
                var slot = slots[i];
                // Each slot row shows the campaign name, the one-based slot number and the status.
                // The last argument marks the chosen row, and a click selects that index.
                if (ShellRow(AccountCampaignSavePresentation060.Campaign(slot.Campaign, Russian) + Text(" · слот ", " · slot ") + (slot.Slot + 1) + ": " + saves.SlotStatus060(slot, Russian), ref context, true, accountSaveSlot == i))
                    accountSaveSlot = i;
            }
            // accountSaveSlot indexes the array from Slots(), so that array needs at least
            // accountSaveSlot + 1 entries.
            var key = slots[accountSaveSlot];
            CampaignAccountJournalState state = saves.Snapshot060(key);
            // The newest server copy is the one with the highest Revision. With no remotes it is
            // null, which hides the restore and conflict rows.
            CampaignSaveVersion remote = state.Remotes.OrderBy(r => r.Revision).LastOrDefault();
            AccountLabel(ref context, label, saves.Metadata060(key, Russian) + (remote != null ? " · " + saves.Summary060(remote, Russian) : ""));
            if (ShellRow(Text("Отправить местное сохранение", "Upload the local save"), ref context)) AccountSaveAction(saves, () => saves.UploadExplicit(key));
            if (state.Pending != null && ShellRow(Text("Повторить отправку", "Retry the upload"), ref context)) AccountSaveAction(saves, () => saves.RetryExplicit(key));
            // The lambdas capture this frame's key and remote, so a click acts on the copy that
            // was shown.
            if (remote != null && ShellRow(Text("Восстановить серверную копию", "Restore the server copy"), ref context)) AccountSaveAction(saves, () => saves.RestoreExplicit(this, remote));
            if (saves.NativeWaiting060 && ShellRow(Text("Подтвердить восстановление", "Confirm the restore"), ref context)) AccountSaveAction(saves, saves.ConfirmNativeRestoreExplicit);
            // A pending upload meets a newer, different server copy: the owner keeps one of them.
            if (state.Pending == null || remote == null || remote.Revision <= state.Pending.State.Revision || remote.SameState(state.Pending.State)) return;
            // This row is reached only for a real conflict: a pending upload and a newer server
            // revision with a different state. The final argument false keeps the server copy, and
            // true keeps the local one.
            if (ShellRow(Text("Оставить серверную копию", "Keep the server copy"), ref context)) AccountSaveAction(saves, () => saves.ChooseConflict060(this, remote, false));
            if (ShellRow(Text("Оставить местную копию", "Keep the local copy"), ref context)) AccountSaveAction(saves, () => saves.ChooseConflict060(this, remote, true));
        }

        /// <summary>
        /// Runs one save action. Any exception is caught and passed to ReportActionFailure060
        /// rather than escaping the OnGUI pass.
        /// </summary>
        private static void AccountSaveAction(OnlineCampaignSaveUi060 saves, Action action)
        {
            try { action(); }
            catch (Exception) { saves.ReportActionFailure060(); }
        }

        private void AccountLabel(ref MenuRowContext context, GUIStyle label, string text)
        {
            // A label is inset 28 pixels on each side of the panel and drawn in a 44-pixel-high
            // box.
            GUI.Label(new Rect(context.x + 28f, context.row, context.panelWidth - 56f, 44f), text, label);
            // Advances 50 pixels: the 44-pixel label plus a 6-pixel gap.
            context.row += 50f;
        }

        private string AccountField(ref MenuRowContext context, GUIStyle label, string caption, string text, int limit)
        {
            // The caption sits 8 pixels lower to line up with the taller text box, in a fixed
            // 150-pixel column.
            GUI.Label(new Rect(context.x + 28f, context.row + 8f, 150f, 28f), caption, label);
            // The box starts at 180 and ends 28 pixels before the panel edge (180 + width − 208 =
            // width − 28).
            text = GUI.TextField(new Rect(context.x + 180f, context.row, context.panelWidth - 208f, 36f), text, limit);
            // A field row takes 44 pixels, less than a label's 50.
            context.row += 44f;
            return text;
        }
    }
}
