/*
 * Keeps the local settings in step with the copy stored in the server profile, checking at most
 * once a second from Update. A per-owner local record keeps the acknowledged settings, unsaved
 * changes and any pending request, so an interrupted save is resent after a restart. Update loads
 * the server copy before saving local changes with the known revision, and a mismatch raises a
 * conflict that waits for UseServer or UseLocal. A generation counter, bumped on environment,
 * owner and destroy changes, lets late responses see that they no longer apply.
 */
using System;
using UnityEngine;

namespace Syvotix.Online.Client
{
    public sealed class OnlineProfileSettingsSync : MonoBehaviour
    {
        /// <summary>
        /// Caps the UTF-8 size of request and response bodies. A stored local record may be up to
        /// four times this in characters.
        /// </summary>
        const int Limit = 512 * 1024;
        IOnlineSettingsSyncEnvironment055 environment;
        /// <summary>
        /// observed is the last captured local JSON, acknowledged is the last JSON the server
        /// confirmed, dirty is local JSON awaiting save, pendingJson is the serialized request, and
        /// pendingLocal is the local JSON that request carries.
        /// </summary>
        string owner, observed, acknowledged, dirty, pendingJson, pendingLocal;
        /// <summary>
        /// The last known server revision, sent as expectedRevision when saving.
        /// </summary>
        long revision;
        int generation;
        double nextCheck;
        /// <summary>
        /// suspended stops network activity until Retry, UseLocal or a new owner or environment.
        /// conflict waits for UseServer or UseLocal.
        /// </summary>
        bool loaded, ownsRequest, conflict, suspended;
        Snapshot remote;
        public string Status { get; private set; } = "";
        public bool HasConflict { get { return conflict; } }
        public bool Busy { get { return ownsRequest; } }

        public void Configure(OnlineClientIdentity value)
        {
            ConfigureEnvironment(new OnlineSettingsSyncEnvironment055(value));
        }

        /// <summary>
        /// Cancels any in-flight request before replacing the environment. Clearing owner makes the
        /// next Update call SelectOwner.
        /// </summary>
        public void ConfigureEnvironment(IOnlineSettingsSyncEnvironment055 value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (ownsRequest) environment?.CancelOwnedRequest();
            ownsRequest = false; generation++; owner = null; loaded = false; conflict = false; remote = null;
            pendingJson = pendingLocal = acknowledged = dirty = null; revision = 0; suspended = false; nextCheck = 0;
            environment = value;
        }

        string Key { get { return "syvotix.target006.settings.sync." + owner; } }

        /// <summary>
        /// Writes the whole state and commits it at once. With no owner it does nothing.
        /// </summary>
        void Persist()
        {
            if (owner == null) return;
            environment.WriteLocal(Key, JsonUtility.ToJson(new LocalState { owner = owner, acknowledged = acknowledged, dirty = dirty, revision = revision, pendingJson = pendingJson, pendingLocal = pendingLocal }));
            environment.CommitLocal();
        }

        /// <summary>
        /// Cancels and resets everything, then restores the record saved for the new owner.
        /// </summary>
        void SelectOwner(string value)
        {
            if (ownsRequest) { environment.CancelOwnedRequest(); ownsRequest = false; }
            generation++;
            owner = value;
            loaded = false; conflict = false; remote = null; pendingJson = pendingLocal = acknowledged = dirty = null; revision = 0; suspended = false;
            // Captured before the stored record is read, so the live settings can be compared with
            // the restored acknowledged copy.
            observed = Capture();
            if (owner == null) { Status = ""; return; }
            try
            {
                var json = environment.ReadLocal(Key);
                // An oversized record is ignored, and malformed JSON is caught below, leaving the
                // freshly reset state.
                if (json.Length <= Limit * 4)
                {
                    var value2 = JsonUtility.FromJson<LocalState>(json);
                    if (value2 != null && value2.owner == owner && value2.revision >= 0)
                    {
                        // JsonUtility writes a null string as "", so an empty field reads back as none.
                        acknowledged = Stored(value2.acknowledged); dirty = Stored(value2.dirty); revision = value2.revision;
                        pendingJson = Stored(value2.pendingJson); pendingLocal = Stored(value2.pendingLocal);
                    }
                }
            }
            catch (ArgumentException) { }
            // Settings changed while offline become dirty. For example, with acknowledged A and
            // live B, dirty becomes B.
            if (acknowledged != null && observed != acknowledged) dirty = observed;
            Status = "Загружаем настройки профиля…";
        }

        static string Stored(string value) { return string.IsNullOrEmpty(value) ? null : value; }

        /// <summary>
        /// Any exception suspends syncing and yields null. Update and ApplyRemote stop when they
        /// get null.
        /// </summary>
        string Capture()
        {
            try
            {
                return environment.Capture();
            }
            catch (Exception)
            {
                suspended = true;
                Status = "Не удалось прочитать сохранённые настройки; исходные данные сохранены. Синхронизация остановлена.";
                return null;
            }
        }

        /// <summary>
        /// Each pass switches owner first, then persists local edits even during a conflict or
        /// suspension. Only then does it resend a pending request, load, or save, in that order.
        /// </summary>
        void Update()
        {
            if (environment == null || !environment.Available) return;
            var selected = environment.Owner;
            if (selected != owner) SelectOwner(selected);
            if (owner == null || environment.Now < nextCheck) return;
            nextCheck = environment.Now + 1.0;
            var now = Capture();
            if (now == null) return;
            if (now != observed) { observed = now; dirty = now; Persist(); }
            // No network activity happens while the transport is busy, a conflict waits, or sync
            // is suspended.
            if (environment.TransportBusy || conflict || suspended) return;
            if (pendingJson != null) { SendPending(); return; }
            if (!loaded) { Load(); return; }
            if (dirty != null) BeginSave(dirty);
        }

        bool OwnContext(int expected)
        {
            // Every response and main-thread continuation must still belong to the same Unity object,
            // profile context and owner generation under which its request was created.
            return this && expected == generation && environment != null && owner != null && environment.Owner == owner;
        }

        void Load()
        {
            // localAtRequest lets the response tell whether the user changed settings while the
            // request was in flight.
            var expected = generation;
            var localAtRequest = observed;
            ownsRequest = true;
            // When Request returns false the flag is cleared, so a later Update tries to load
            // again.
            if (!environment.Request(null, (http, body) =>
            {
                if (!OwnContext(expected))
                {
                    // A changed generation means another context now owns the flag, so it is left
                    // alone.
                    if (expected == generation) ownsRequest = false;
                    return;
                }
                ownsRequest = false;
                if (http != 200) { Failure(http); return; }
                var value = Parse(body);
                if (value == null) { Status = "Некорректные настройки профиля; локальные настройки сохранены."; suspended = true; return; }
                remote = value; revision = value.revision; loaded = true;
                // Revision 0 means the server holds no settings yet, so the current local copy
                // becomes dirty and is saved on a later check.
                if (value.revision == 0)
                {
                    dirty = Capture();
                    Persist();
                    return;
                }
                var remoteJson = JsonUtility.ToJson(value.settings);
                var currentAtResponse = Capture();
                // A conflict arises only if local settings are unsaved or changed during the
                // request and also differ from the server copy. Identical JSON just applies the
                // server copy.
                if (dirty != null || currentAtResponse != localAtRequest)
                {
                    if (currentAtResponse != remoteJson) { conflict = true; Status = "Настройки на сервере отличаются от локальных. Выберите вариант."; Persist(); return; }
                }
                ApplyRemote();
            }))
                ownsRequest = false;
        }

        /// <summary>
        /// Returns null for oversized or malformed bodies, any schemaVersion other than 2, a
        /// negative revision or missing settings.
        /// </summary>
        static Snapshot Parse(string body)
        {
            if (body == null || System.Text.Encoding.UTF8.GetByteCount(body) > Limit) return null;
            try
            {
                var value = JsonUtility.FromJson<Snapshot>(body);
                return value != null && value.schemaVersion == 2 && value.revision >= 0 && value.settings != null ? value : null;
            }
            catch (ArgumentException) { return null; }
        }

        void ApplyRemote()
        {
            // Re-checks the owner because UseServer can call this outside a response.
            if (remote == null || remote.revision == 0 || environment == null || owner == null || environment.Owner != owner) return;
            var before = Capture();
            if (before == null) return;
            if (!environment.TryApply(remote.settings, before, out var error))
            { Status = "Настройки профиля не применены: " + error; suspended = true; return; }
            // Recapturing after the import makes observed and acknowledged equal the applied
            // state, and the conflict and any pending request are cleared.
            observed = Capture(); acknowledged = observed; dirty = null; pendingJson = pendingLocal = null; conflict = false; Status = "Настройки профиля загружены."; Persist();
        }

        public void UseServer() { if (!ownsRequest && conflict) ApplyRemote(); }
        /// <summary>
        /// Overwrites the server copy with the current local settings, using the last known
        /// revision.
        /// </summary>
        public void UseLocal()
        {
            if (ownsRequest || !conflict || environment == null || owner == null || environment.Owner != owner) return;
            conflict = false;
            dirty = Capture();
            pendingJson = pendingLocal = null;
            suspended = false;
            Persist();
            BeginSave(dirty);
        }
        /// <summary>
        /// Clearing loaded and nextCheck makes the next Update reload from the server.
        /// </summary>
        public void Retry() { if (!ownsRequest) { suspended = false; loaded = false; nextCheck = 0; } }

        void BeginSave(string local)
        {
            try
            {
                var payload = JsonUtility.FromJson<SyvotixSettingsPayload>(local);
                // A fresh request id is made here. Persisting before sending means a restart
                // resends this same id and revision.
                var envelope = new UpdateRequest { requestId = Guid.NewGuid().ToString("D"), expectedRevision = revision, settings = payload };
                pendingJson = JsonUtility.ToJson(envelope);
                pendingLocal = local;
                // An oversized request is dropped and syncing is suspended. The local settings
                // remain stored.
                if (System.Text.Encoding.UTF8.GetByteCount(pendingJson) > Limit)
                {
                    pendingJson = null; pendingLocal = null;
                    Status = "Все настройки сохранены локально; размер превышает лимит серверного профиля.";
                    suspended = true;
                    return;
                }
                Persist();
                SendPending();
            }
            catch (ArgumentException)
            { Status = "Настройки сохранены локально; формат не принят."; suspended = true; }
        }

        void SendPending()
        {
            var expected = generation;
            // submitted fixes what this request carried, so the acknowledgment matches the sent
            // data even if pendingLocal changes.
            var submitted = pendingLocal;
            ownsRequest = true;
            if (!environment.Request(pendingJson, (http, body) =>
            {
                if (!OwnContext(expected))
                {
                    if (expected == generation) ownsRequest = false;
                    return;
                }
                ownsRequest = false;
                // On a revision conflict the pending request is dropped but dirty is kept.
                // Clearing loaded sends the next Update through Load and its conflict check.
                if (http == 409)
                {
                    pendingJson = null; pendingLocal = null; loaded = false; Persist();
                    Status = "Профиль изменён другим клиентом; проверяем конфликт."; return;
                }
                if (http != 200) { Failure(http); return; }
                var value = Parse(body);
                // A reply whose revision is below the known one is refused.
                if (value == null || value.revision < revision)
                { Status = "Ответ сохранения не принят; локальные настройки сохранены."; suspended = true; return; }
                revision = value.revision; acknowledged = submitted; pendingJson = pendingLocal = null;
                // dirty clears only if the local settings still equal what was sent. An edit made
                // during the save stays dirty for the next check.
                observed = Capture(); dirty = observed == submitted ? null : observed;
                Status = "Настройки сохранены в профиле."; Persist();
            }))
                ownsRequest = false;
        }

        void OnDestroy()
        {
            if (ownsRequest) environment?.CancelOwnedRequest();
            ownsRequest = false;
            // Incrementing the generation makes any later callback fail OwnContext.
            generation++;
            environment = null;
        }

        void Failure(int http)
        {
            Status = "Настройки сохранены локально; синхронизация недоступна (" + http + "). Повторите подключение.";
            suspended = true;
            // A 401 also expires the identity's session.
            if (http == 401) environment.ExpireIdentity();
        }

        /// <summary>
        /// Parse accepts this only with schemaVersion 2.
        /// </summary>
        [Serializable]
        private sealed class Snapshot { public int schemaVersion; public long revision; public SyvotixSettingsPayload settings; }
        [Serializable]
        private sealed class UpdateRequest
        {
            public string requestId;
            public long expectedRevision;
            public SyvotixSettingsPayload settings;
            public int schemaVersion = 2;
        }
        /// <summary>
        /// Saved per owner key. SelectOwner also requires the owner stored inside to match.
        /// </summary>
        [Serializable]
        private sealed class LocalState
        {
            public string owner;
            public string acknowledged;
            public string dirty;
            public string pendingJson;
            public string pendingLocal;
            public long revision;
        }
    }
}
