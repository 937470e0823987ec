/*
 * Keeps the player's online profile and runs the HTTP exchanges that obtain, replace or drop it.
 * EnsureStarted builds one persistent object with this component, its OnlineClientRest transport
 * and helper components, then checks the profile and can fall back once to a guest. Every request
 * goes through Send, which tags it with a generation number so replies to cancelled or replaced
 * requests are discarded. Status updates raise Changed, and each profile change or loss advances
 * AccountContextEpoch060.
 */
using System;
using UnityEngine;

namespace Syvotix.Online.Client
{
    /// <summary>
    /// Holds one identity request at a time and the profile it returns.
    /// A DontDestroyOnLoad object owns this state together with the backend REST child used for transport.
    /// </summary>
    public sealed class OnlineClientIdentity : MonoBehaviour
    {
        [Serializable] private sealed class Profile { public string id, nickname; public bool guest; }
        [Serializable] private sealed class EmailRequest { public string email; public bool linkGuest; }
        [Serializable] private sealed class CodeRequest { public string requestId, code; }
        [Serializable] private sealed class CodeReply { public string requestId; }

        private static OnlineClientIdentity instance;
        public OnlineClientRest Rest { get; private set; }
        private OnlineClientIdentity.Profile profile;
        private string status = "", emailRequest;
        private bool allowed, ownsRequest, guestAttempted, accountRequest;
        /// <summary>
        /// Bumped for each request and on each cancel, so a reply captured under an older value is
        /// ignored.
        /// </summary>
        private int generation;
        public bool HasProfile => profile != null; public string ProfileId => profile?.id;
        public string Nickname => profile?.nickname ?? ""; public bool IsGuest => profile != null && profile.guest;
        public string Status => status;
        public bool Busy => Rest != null && Rest.Busy; public bool AwaitingEmailCode => emailRequest != null;
        public event Action Changed;
        public long AccountContextEpoch060 { get; private set; }
        /// <summary>
        /// Throws at long.MaxValue instead of wrapping, so the epoch only grows.
        /// </summary>
        private void AdvanceCampaignAccountEpoch060(){if(AccountContextEpoch060==long.MaxValue)throw new InvalidOperationException("Account authentication context epoch exhausted.");AccountContextEpoch060++;}

        public static OnlineClientIdentity EnsureStarted()
        {
            // In the editor or in batch mode no identity object is created and callers get null.
            if (Application.isEditor || Application.isBatchMode) return null;
            if (instance) return instance;
            var root = new GameObject("Syvotix050Identity-" + Guid.NewGuid().ToString("N"));
            DontDestroyOnLoad(root);
            instance = root.AddComponent<OnlineClientIdentity>();
            instance.Rest = root.AddComponent<OnlineClientRest>();
            root.AddComponent<OnlineProfileSettingsSync>().Configure(instance);
            AccountCampaignSaveAttachment060.Ensure(instance);
            instance.StartIdentity();
            return instance;
        }
        private void StartIdentity()
        {
            // If the transport rejects the base address, allowed stays false and Send refuses
            // every later request.
            allowed = Rest.Configure("https://syvotix.example");
            if (!allowed) { SetStatus("Профиль недоступен. Локальная игра доступна."); return; }
            CheckProfile(true, false);
        }
        private void SetStatus(string text){ status = text; Changed?.Invoke(); }
        private static T Read<T>(string body) where T : class
        { try { return JsonUtility.FromJson<T>(body); } catch (Exception) { return null; } }
        private bool AcceptProfile(string body)
        {
            var s = Read<Profile>(body);
            // The id must be a non-empty GUID, and the nickname must be non-blank, at most 80
            // characters and free of control characters. Otherwise the current profile is kept.
            if (s == null || !Guid.TryParse(s.id, out var id) || id == Guid.Empty ||
                string.IsNullOrWhiteSpace(s.nickname) || s.nickname.Length > 80) return false;
            foreach (var c in s.nickname) if (char.IsControl(c)) return false;
            // Any pending email code request is dropped once a profile is accepted.
            AdvanceCampaignAccountEpoch060(); profile = s; emailRequest = null;
            SetStatus(s.guest ? "Гостевой профиль готов." : "Вход выполнен.");
            return true;
        }
        private bool Send(string path, string json, string pending, Action<int,string> complete,bool fromAccount=false)
        {
            if (!allowed || Busy) return false;
            int expected = ++generation;
            ownsRequest = true; accountRequest = fromAccount;
            if (!Rest.Request(path, json, (http, body) => {
                // `this` is false once the component is destroyed, and a generation mismatch means
                // the request was cancelled or replaced.
                if (!this || expected != generation) return;
                ownsRequest = false;
                accountRequest = false;
                complete(http, body);
            })) {
                // If the transport does not start the request, the pending text is never shown and
                // the caller gets false.
                ownsRequest = false;
                SetStatus("Запрос не начат. Попробуйте ещё раз.");
                return false;
            }
            SetStatus(pending); return true;
        }
        private void CheckProfile(bool allowGuest, bool fromAccount = false)
        {
            Send("/api/profile", null, "Проверяем профиль…", (http, body) => {
                if (http == 200) { if (!AcceptProfile(body)) SetStatus("Некорректный профиль. Локальная игра доступна."); }
                else if (http == 401) {
                    AdvanceCampaignAccountEpoch060(); profile = null;
                    // guestAttempted allows automatic guest creation once, until Retry resets it.
                    if (allowGuest && !guestAttempted) CreateGuest(fromAccount);
                    else SetStatus("Сессия истекла. Войдите или повторите подключение гостем.");
                }
                else SetStatus(Failure(http));
            },fromAccount);
        }
        private void CreateGuest(bool fromAccount)
        {
            guestAttempted = true;
            Send("/api/auth/guest", "{}", "Создаём гостевой профиль…", (http, body) => {
                if (http == 200) { if (!AcceptProfile(body)) SetStatus("Некорректный гостевой профиль."); }
                else SetStatus(Failure(http));
            },fromAccount);
        }
        /// <summary>
        /// Passing true marks the check and any guest fallback as account requests, so
        /// CancelAccountRequest can abort them.
        /// </summary>
        public void Retry(){ if(allowed&&!Busy){guestAttempted=false;CheckProfile(true,true);} }
        public bool RequestEmail(string email)
        {
            if (email == null) return false; email = email.Trim();
            // Needs at least one character before the first @ and a trimmed length from 3 to 254.
            if (email.Length < 3 || email.Length > 254 || email.IndexOf('@') <= 0) { SetStatus("Введите адрес электронной почты."); return false; }
            foreach (var c in email) if (char.IsControl(c)) { SetStatus("Проверьте адрес электронной почты."); return false; }
            // linkGuest is true while the current profile is a guest.
            return Send("/api/auth/email/request", JsonUtility.ToJson(new EmailRequest{ email = email, linkGuest = IsGuest }), "Отправляем код…", (http, body) => {
                if (http != 202) { SetStatus(Failure(http)); return; }
                // Only a 202 reply carrying a non-empty GUID request id enables VerifyEmail.
                var s = Read<CodeReply>(body); if (s == null || !Guid.TryParse(s.requestId, out var rid) || rid == Guid.Empty) { SetStatus("Некорректный ответ входа."); return; }
                emailRequest = s.requestId; SetStatus("Введите код из письма. Письмо может прийти не сразу.");
            },true);
        }
        public bool VerifyEmail(string code)
        {
            // Without a pending request id, nothing is sent and no status is set.
            if (emailRequest == null || code == null || code.Length < 1 || code.Length > 32) return false;
            foreach (var c in code) if (!char.IsDigit(c)) { SetStatus("Введите числовой код из письма."); return false; }
            return Send("/api/auth/email/verify", JsonUtility.ToJson(new CodeRequest{ requestId = emailRequest, code = code }), "Проверяем код…", (http, body) => {
                if (http == 200) { if (!AcceptProfile(body)) SetStatus("Некорректный профиль."); }
                else SetStatus(Failure(http));
            },true);
        }
        public void Logout()
        {
            Send("/api/auth/logout", "{}", "Выходим…", (http, body) => {
                if (http != 204) { SetStatus(Failure(http)); return; }
                // Only a 204 clears the local profile and the transport identity; any other code
                // keeps the profile.
                AdvanceCampaignAccountEpoch060(); profile = null; emailRequest = null; Rest.ClearIdentity();
                SetStatus("Вы вышли. Локальная игра доступна; можно войти или продолжить гостем.");
            },true);
        }
        public void InvalidateExpiredSession()
        {
            // Bumping generation before Cancel turns any late reply from the cancelled request
            // into a no-op.
            if (ownsRequest) { generation++; Rest.Cancel(); ownsRequest = false; }
            AdvanceCampaignAccountEpoch060(); profile = null; emailRequest = null;
            SetStatus("Сессия истекла. Войдите или повторите подключение гостем.");
        }
        public void CancelAccountRequest()
        {
            // The startup check and its guest fallback are not account requests, so they keep
            // running.
            if (!ownsRequest || !accountRequest) return;
            generation++; Rest.Cancel(); ownsRequest = false;
            SetStatus("Запрос отменён. Профиль сохранён; локальная игра доступна.");
        }
        /// <summary>
        /// Code 0 means no response, and 401 covers both an expired session and a rejected code.
        /// </summary>
        private static string Failure(int http){ if(http==429)return "Слишком много запросов. Подождите и повторите."; if(http==0)return "Сервер не ответил. Повторите позже; локальная игра доступна."; return http==401?"Сессия или код недействительны. Попробуйте войти снова.":"Не удалось завершить запрос. Повторите позже; локальная игра доступна."; }
        private void OnDestroy()
        { AdvanceCampaignAccountEpoch060(); generation++; if (ownsRequest && Rest) Rest.Cancel(); if (instance == this) instance = null; Changed = null; }
    }
}
