/*
 * Connects the settings sync to Unity. Settings are captured with JsonUtility from
 * SyvotixSettingsSnapshot, local records live in PlayerPrefs, and requests go through the
 * identity's REST client. Availability needs both the identity and its Rest object to be live
 * Unity objects. Owner is the profile id only when a profile exists.
 */
using UnityEngine;

namespace Syvotix.Online.Client
{
    public sealed class OnlineSettingsSyncEnvironment055 : IOnlineSettingsSyncEnvironment055
    {
        private readonly OnlineClientIdentity identity;

        public OnlineSettingsSyncEnvironment055(OnlineClientIdentity value)
        {
            identity = value;
        }

        public bool Available => identity && identity.Rest;
        public string Owner => identity && identity.HasProfile ? identity.ProfileId : null;
        /// <summary>
        /// Counts as busy whenever the client is unavailable, so the sync never starts a request
        /// then.
        /// </summary>
        public bool TransportBusy => !Available || identity.Rest.Busy;
        /// <summary>
        /// A realtime clock that the game's time scale does not affect.
        /// </summary>
        public double Now => Time.realtimeSinceStartupAsDouble;

        public string Capture()
        {
            return JsonUtility.ToJson(SyvotixSettingsSnapshot.Capture());
        }

        public string ReadLocal(string key)
        {
            return PlayerPrefs.GetString(key, "");
        }

        public void WriteLocal(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public void CommitLocal()
        {
            PlayerPrefs.Save();
        }

        public bool TryApply(SyvotixSettingsPayload payload, string before, out string error)
        {
            // Stores the pre-import settings under a fixed key before applying them, even if the
            // import then fails.
            PlayerPrefs.SetString("syvotix.server.settings.before-import.v2", before);
            if (!SyvotixSettingsSnapshot.TryApply(payload, out error))
                return false;
            // After a successful import, every PrototypeGameSession found in the scene refreshes
            // its settings.
            foreach (var session in Object.FindObjectsByType<PrototypeGameSession>(FindObjectsSortMode.None))
                session.RefreshImportedSettings();
            return true;
        }

        public bool Request(string json, System.Action<int, string> completed)
        {
            return Available && identity.Rest.RequestSettings(json, completed);
        }

        public void CancelOwnedRequest()
        {
            if (Available) identity.Rest.Cancel();
        }

        public void ExpireIdentity()
        {
            if (identity) identity.InvalidateExpiredSession();
        }
    }
}
