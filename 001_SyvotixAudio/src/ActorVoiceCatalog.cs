using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Audio
{
    /// <summary>One recorded actor line: its event id, speaker, intent, clip under SyvotixAudio/ and subtitle.</summary>
    [Serializable]
    public sealed class ActorVoiceRecord
    {
        public string EventId;
        /// <summary>
        /// Catalogue id of the speaker, e.g. "E13-8" for an enemy.
        /// </summary>
        public string EntityId;
        public string Intent;
        public string Resource;
        public string Russian;
        public string English;
        public string Text(bool russian) { return russian ? Russian : English; }
    }

    /// <summary>Voiced actor lines, read once from Resources/SyvotixAudio/actor-voices.</summary>
    public static class ActorVoiceCatalog
    {
        [Serializable]
        sealed class CatalogData { public ActorVoiceRecord[] Records; }
        static Dictionary<string, ActorVoiceRecord> events;
        static List<ActorVoiceRecord> records;

        static void Ensure()
        {
            if (events != null) return;
            events = new Dictionary<string, ActorVoiceRecord>(StringComparer.Ordinal);
            records = new List<ActorVoiceRecord>();
            TextAsset asset = Resources.Load<TextAsset>("SyvotixAudio/actor-voices");
            CatalogData data = asset ? JsonUtility.FromJson<CatalogData>(asset.text) : null;
            if (data == null || data.Records == null) return;
            foreach (ActorVoiceRecord record in data.Records)
                if (record != null && !string.IsNullOrEmpty(record.EventId) && !events.ContainsKey(record.EventId)) { events.Add(record.EventId, record); records.Add(record); }
        }

        public static bool TryEvent(string eventId, out ActorVoiceRecord record)
        {
            record = null;
            if (string.IsNullOrEmpty(eventId)) return false;
            Ensure();
            return events.TryGetValue(eventId, out record);
        }

        /// <summary>
        /// The first line, in catalogue order, of this speaker with this intent. Speaker ids match
        /// case-insensitively.
        /// </summary>
        public static bool TryFind(string entityId, string intent, out ActorVoiceRecord record)
        {
            record = null;
            if (string.IsNullOrEmpty(entityId) || string.IsNullOrEmpty(intent)) return false;
            Ensure();
            foreach (ActorVoiceRecord candidate in records)
                if (string.Equals(candidate.EntityId, entityId, StringComparison.OrdinalIgnoreCase) && string.Equals(candidate.Intent, intent, StringComparison.OrdinalIgnoreCase)) { record = candidate; return true; }
            return false;
        }
    }
}
