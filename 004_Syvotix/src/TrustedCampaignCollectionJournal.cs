/*
 * Keeps a durable journal of upgrade-coin pickups in a save backend, so that each pickup is stored
 * before it is sent and is marked acknowledged only after the transport accepts it. The
 * constructor loads and checks the whole file and refuses to start on any bad entry.
 * RecordBeforeSend adds at most one envelope per profile, series, map and source, and
 * TryCommitBeforeConsume chains recording, sending and acknowledging. Every change is made on a
 * JSON copy of the state and goes through Persist, which writes only if the stored text still
 * matches what this instance last read or wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    public sealed class TrustedCampaignCollectionJournal
    {
        private const string Key = "campaign-upgrade-collection-journal.json";
        private const int Capacity = 4416;
        private readonly IMvpSaveBackend backend;
        private State state;
        private string loaded;
        public string LastError { get; private set; }
        public TrustedCampaignCollectionJournal(IMvpSaveBackend durableBackend)
        {
            backend = durableBackend ?? throw new ArgumentNullException(nameof(durableBackend));
            loaded = backend.Read(Key);
            state = loaded == null ? new State() : JsonUtility.FromJson<State>(loaded);
            // Rejects the file for any of these: a wrong schema, a missing list, more than 4416
            // entries, a null entry or unparsable id, a collection failing Valid, or a repeated
            // event id or identity. Throwing here leaves the stored file untouched.
            if (state == null || state.schemaVersion != 1 || state.entries == null ||
                state.entries.Count > Capacity ||
                state.entries.Any(e => e == null || !Guid.TryParse(e.collectionEventId, out _) || !Valid(e.collection)) ||
                state.entries.Select(e => e.collectionEventId).Distinct().Count() != state.entries.Count ||
                state.entries.Select(e => Identity(e.collection)).Distinct().Count() != state.entries.Count)
            {
                throw new InvalidDataException("Invalid collection journal; original retained.");
            }
        }
        private static bool Text(string s) => !string.IsNullOrWhiteSpace(s) && s.Length <= 128;
        private static bool Valid(TrustedCampaignCollection c) => c != null &&
            c.series == "upgrade-coins-v1" && Text(c.map) && Text(c.dropId) &&
            Text(c.sourceId) && Text(c.collectorActorId) && Text(c.admittedProfileId) &&
            Text(c.roomId) && Text(c.leaseId) && Text(c.contentVersion) &&
            Text(c.sourceTableSha256) && c.generation > 0 && c.simulationTick >= 0 &&
            (!c.botCollector || (Text(c.controllerProfileId) && c.controllerProfileId == c.admittedProfileId));
        /// <summary>
        /// This is the deduplication key, so two pickups from the same source by the same profile
        /// on the same map collide even when their drop, room or tick differ.
        /// </summary>
        private static string Identity(TrustedCampaignCollection c) => c.admittedProfileId + "|" + c.series + "|" + c.map + "|" + c.sourceId;
        private void Persist(State next)
        {
            // Detects another writer: if the stored text differs from the last known text, nothing
            // is written. The state is replaced only after Write returns, so a failed write keeps
            // the old state.
            if (backend.Read(Key) != loaded) throw new IOException("Collection journal changed; recover before retry.");
            string json = JsonUtility.ToJson(next);
            backend.Write(Key, json); state = next; loaded = json;
        }
        public TrustedCampaignCollectionEnvelope RecordBeforeSend(TrustedCampaignCollection collection)
        {
            if (!Valid(collection)) throw new ArgumentException("Unbound trusted collection.");
            var existing = state.entries.FirstOrDefault(e => Identity(e.collection) == Identity(collection));
            // A repeat returns a copy of the stored envelope with its original event id and
            // acknowledged flag. This check comes before the capacity check, so repeats still
            // succeed when the journal is full.
            if (existing != null) return JsonUtility.FromJson<TrustedCampaignCollectionEnvelope>(JsonUtility.ToJson(existing));
            if (state.entries.Count >= Capacity) throw new IOException("Collection journal full; pickup retained.");
            var envelope = new TrustedCampaignCollectionEnvelope { collectionEventId = Guid.NewGuid().ToString(), collection = JsonUtility.FromJson<TrustedCampaignCollection>(JsonUtility.ToJson(collection)) };
            var next = JsonUtility.FromJson<State>(JsonUtility.ToJson(state)); next.entries.Add(envelope);
            Persist(next); return JsonUtility.FromJson<TrustedCampaignCollectionEnvelope>(JsonUtility.ToJson(envelope));
        }
        public TrustedCampaignCollectionEnvelope FindCollection(string owner, string map, string source)
        {
            var existing = state.entries.FirstOrDefault(e => e.collection.admittedProfileId == owner && e.collection.map == map && e.collection.sourceId == source);
            return existing == null ? null : JsonUtility.FromJson<TrustedCampaignCollectionEnvelope>(JsonUtility.ToJson(existing));
        }
        public bool TryCommitBeforeConsume(TrustedCampaignCollection collection, Func<TrustedCampaignCollectionEnvelope, bool> trustedTransport)
        {
            LastError = null;
            if (trustedTransport == null) return false;
            try
            {
                var envelope = RecordBeforeSend(collection);
                if (envelope.acknowledged) return true;
                if (!trustedTransport(envelope)) return false;
                // If this Persist fails after the transport succeeded, the call returns false, and
                // a retry resends the same envelope with the same event id.
                var next = JsonUtility.FromJson<State>(JsonUtility.ToJson(state)); next.entries.Single(e => e.collectionEventId == envelope.collectionEventId).acknowledged = true;
                Persist(next); return true;
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException)) { LastError = exception.Message; return false; }
        }
        [Serializable] private sealed class State { public int schemaVersion = 1; public List<TrustedCampaignCollectionEnvelope> entries = new List<TrustedCampaignCollectionEnvelope>(); }
    }
}
