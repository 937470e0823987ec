/*
 * The constructor starts reading any previous-release maps. IsReady polls that read and imports
 * its result once, and TrySave waits on it. TryList, TryLoad and TrySave all decode through
 * Decode, which checks the id and migrates older schemas. They report failure by returning false
 * with the message in LastError instead of throwing. Messages come in Russian or English depending
 * on the player's UI language setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// The custom map store: each saved copy is one MapEditorDocument JSON file named
    /// "&lt;MapId&gt;.json" (32 hex digits) in the map folder (MapEditorStorage.Create, i.e.
    /// persistentDataPath/SyvotixCustomMaps). Other files there, such as the building module
    /// library, are not maps and are skipped. A save is a compare-and-swap on the copy's
    /// revision, so a copy changed elsewhere is never overwritten. A backend that also holds
    /// maps of a previous release (IMapEditorLegacySource) is read once and its maps are copied
    /// in; the source is left untouched.
    /// </summary>
    public sealed class MapEditorStore
    {
        readonly IMvpSaveBackend backend;
        readonly IMapEditorLegacySource legacy;
        /// <summary>
        /// Warnings from the legacy import are kept until RetryLegacyMigration, while listWarnings
        /// is replaced by each successful TryList.
        /// </summary>
        readonly List<string> legacyWarnings = new List<string>();
        List<string> listWarnings = new List<string>();
        /// <summary>
        /// Set once a finished or failed legacy read has been handled, so its payload is taken and
        /// imported at most once per read.
        /// </summary>
        bool legacyTaken;
        int legacyRecovered, olderSchemaListed;

        public string LastError { get; private set; }
        /// <summary>
        /// Builds a new list on each access, legacy warnings first, then those from the last
        /// listing.
        /// </summary>
        public IList<string> MigrationWarnings => legacyWarnings.Concat(listWarnings).ToList();
        public int RecoveredMapCount => legacyRecovered + olderSchemaListed;

        public MapEditorStore(IMvpSaveBackend backend = null)
        {
            this.backend = backend ?? MapEditorStorage.Create();
            legacy = this.backend as IMapEditorLegacySource;
            // A read is started only from Idle, so a store created while a read is running or done
            // does not restart it.
            if (legacy != null && legacy.LegacyStatus == MapEditorLegacyReadStatus.Idle) legacy.BeginLegacyRead();
        }

        /// <summary>
        /// False only while a previous release's maps are still being read.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (legacy == null || legacyTaken) return true;
                switch (legacy.LegacyStatus)
                {
                    case MapEditorLegacyReadStatus.Ready:
                        // Marked taken before the import, so later calls return true at once; if
                        // no payload can be taken, nothing is imported.
                        legacyTaken = true;
                        if (legacy.TryTakeLegacyPayload(out var payload)) ImportLegacy(payload);
                        return true;
                    case MapEditorLegacyReadStatus.Failed:
                        legacyTaken = true;
                        if (!string.IsNullOrEmpty(legacy.LegacyError)) legacyWarnings.Add(legacy.LegacyError);
                        return true;
                    // Any other status means the read is still under way.
                    default: return false;
                }
            }
        }

        public void RetryLegacyMigration()
        {
            // Legacy warnings are cleared even without a legacy source; the recovered count is
            // kept, and re-imported maps that already exist are skipped.
            legacyWarnings.Clear();
            if (legacy == null) return;
            legacyTaken = false;
            legacy.BeginLegacyRead();
        }

        static string KeyFor(string mapId) => mapId + ".json";
        static bool IsMapKey(string key, out string mapId)
        {
            // Strips the five-character ".json" suffix; a key without it yields no id.
            mapId = key != null && key.EndsWith(".json", StringComparison.Ordinal) ? key.Substring(0, key.Length - 5) : null;
            // The id must be exactly 32 hex digits with no hyphens and all lowercase, so
            // "0123456789abcdef0123456789abcdef.json" passes but the same id in capitals does not.
            return mapId != null && Guid.TryParseExact(mapId, "N", out _) && mapId == mapId.ToLowerInvariant();
        }

        static MapEditorDocument Decode(string json, string mapId, out bool olderSchema)
        {
            var document = JsonUtility.FromJson<MapEditorDocument>(json);
            // A file is refused when its stored id differs from its file name, when it is flagged
            // as an original, or when it has no layout.
            if (document == null || document.MapId != mapId || document.Original || document.Layout == null)
                throw new InvalidDataException(Text("Файл копии повреждён: ", "Custom map file is damaged: ") + mapId);
            // Older-schema status is taken before Migrate, which brings the document up to the
            // current schema.
            olderSchema = document.SchemaVersion < MapEditorDocument.CurrentSchema;
            MapEditorAuthoring.Migrate(document);
            return document;
        }

        public bool TryList(out IReadOnlyList<MapEditorSavedMap> maps)
        {
            maps = Array.Empty<MapEditorSavedMap>(); LastError = null;
            try
            {
                if (!(backend is IMapEditorBackendKeyCatalog catalog)) throw new NotSupportedException(Text("Хранилище не умеет перечислять копии.", "This storage cannot list custom maps."));
                var rows = new List<MapEditorSavedMap>(); var warnings = new List<string>(); int older = 0;
                foreach (var key in catalog.EnumerateKeys())
                {
                    if (!IsMapKey(key, out var mapId)) continue;
                    // A key that reads back as null is skipped without a warning.
                    var json = backend.Read(key); if (json == null) continue;
                    try
                    {
                        // A damaged file only adds a warning; the rest of the listing still goes
                        // on.
                        var document = Decode(json, mapId, out bool olderSchema); if (olderSchema) older++;
                        rows.Add(new MapEditorSavedMap { MapId = mapId, Name = document.Name, SourceMapId = document.SourceMapId, FileKey = key, Sha256 = MapEditorModules.Hash(json), UpdatedUtc = document.SavedUtc, Revision = document.Revision });
                    }
                    catch (Exception ex) { warnings.Add(ex.Message); }
                }
                listWarnings = warnings; olderSchemaListed = older;
                // Newest first: TrySave writes fixed-width "o" UTC strings, so ordinal order is
                // time order. A missing time sorts last, and equal times are ordered by id.
                maps = rows.OrderByDescending(r => r.UpdatedUtc ?? "", StringComparer.Ordinal).ThenBy(r => r.MapId, StringComparer.Ordinal).ToArray();
                return true;
            }
            catch (Exception ex) { LastError = ex.Message; return false; }
        }

        public bool TryLoad(string id, out MapEditorDocument document)
        {
            document = null; LastError = null;
            try
            {
                // The id is validated before any read, so only well-formed map keys reach the
                // backend.
                if (!IsMapKey(KeyFor(id), out _)) throw new ArgumentException(Text("Неверный ID копии.", "Invalid custom map ID."));
                var json = backend.Read(KeyFor(id));
                if (json == null) throw new FileNotFoundException(Text("Копия не найдена.", "Custom map not found."));
                document = Decode(json, id, out _);
                return true;
            }
            catch (Exception ex) { LastError = ex.Message; document = null; return false; }
        }

        /// <summary>
        /// Writes the copy at its next revision and, on success, gives the document that revision
        /// and save time. Refused for originals, while legacy maps are still being read, and when
        /// the stored copy's revision differs from the document's (changed elsewhere).
        /// </summary>
        public bool TrySave(MapEditorDocument document)
        {
            LastError = null;
            try
            {
                if (document == null || document.Layout == null) throw new ArgumentNullException(nameof(document));
                if (document.Original) throw new InvalidOperationException(Text("Оригинал защищён. Сначала создайте копию.", "Originals are read-only. Make a copy first."));
                if (!IsMapKey(KeyFor(document.MapId), out _) || string.IsNullOrWhiteSpace(document.Name) || document.Name.Length > 100)
                    throw new InvalidDataException(Text("Нужны действительный ID копии и название до 100 символов.", "Copy needs a valid ID and a name of at most 100 characters."));
                // Checking IsReady here may itself import the finished legacy maps before this
                // save goes on.
                if (!IsReady) throw new InvalidOperationException(Text("Перенос сохранённых копий ещё идёт.", "Saved custom maps are still being recovered."));
                string key = KeyFor(document.MapId), existing = backend.Read(key);
                if (existing != null)
                {
                    var stored = Decode(existing, document.MapId, out _);
                    // Compare-and-swap: a document at revision 4 saves only while the stored copy
                    // is also at 4, and the new file gets 5. A first save, with no stored file,
                    // skips this check.
                    if (stored.Revision != document.Revision)
                        throw new InvalidDataException(Text("Копия изменилась в другом окне (версия ", "The copy was changed elsewhere (revision ") + stored.Revision + Text("). Сохраните новую копию.", "). Save a new copy."));
                }
                // The write uses a clone, so the caller's document changes only after the write
                // has gone through.
                var copy = MapEditorDocuments.Clone(document);
                // checked makes an overflowing revision throw, which ends as a false return with
                // LastError set.
                copy.Revision = checked(document.Revision + 1);
                copy.SavedUtc = DateTime.UtcNow.ToString("o");
                var json = JsonUtility.ToJson(copy);
                // A second read just before writing catches a change made after the revision
                // check.
                if (backend.Read(key) != existing) throw new InvalidDataException(Text("Копия изменилась в другом окне. Повторите сохранение.", "The copy changed elsewhere. Save again."));
                backend.Write(key, json);
                // The caller's document takes the new revision, so its next save expects the
                // stored 5 rather than 4.
                document.Revision = copy.Revision; document.SavedUtc = copy.SavedUtc;
                return true;
            }
            catch (Exception ex) { LastError = ex.Message; return false; }
        }

        void ImportLegacy(MapEditorLegacyPayload payload)
        {
            if (payload == null) return;
            foreach (var warning in payload.Warnings ?? Array.Empty<string>()) if (!string.IsNullOrEmpty(warning)) legacyWarnings.Add(warning);
            foreach (var blob in payload.Maps ?? Array.Empty<MapEditorLegacyBlob>())
            {
                try
                {
                    // Each blob must be non-empty and match its expected SHA-256 before it is
                    // decoded.
                    if (blob == null || string.IsNullOrEmpty(blob.Json) || MapEditorModules.Hash(blob.Json) != blob.ExpectedSha256)
                        throw new InvalidDataException(Text("Старая копия повреждена: ", "Old copy is damaged: ") + blob?.SourcePath);
                    var mapId = (blob.MapId ?? "").ToLowerInvariant();
                    var document = Decode(blob.Json, blob.MapId, out _);
                    // The decoded document's id must equal the lowercased blob id, and that id
                    // must form a valid map key.
                    if (!IsMapKey(KeyFor(mapId), out _) || document.MapId != mapId) throw new InvalidDataException(Text("Неверный ID старой копии: ", "Invalid old copy ID: ") + blob.MapId);
                    // A map already in the store wins; the legacy copy is skipped and not counted,
                    // so importing again never overwrites.
                    if (backend.Read(KeyFor(mapId)) != null) continue;
                    // The migrated document is written, not the original blob text, so the new
                    // file holds the current schema.
                    backend.Write(KeyFor(mapId), JsonUtility.ToJson(document));
                    legacyRecovered++;
                }
                catch (Exception ex) { legacyWarnings.Add(ex.Message); }
            }
        }

        /// <summary>
        /// Only the exact setting "en" picks English; anything else, including no setting, gives
        /// Russian.
        /// </summary>
        static string Text(string ru, string en) => PlayerPrefs.GetString("ui.language", "ru") == "en" ? en : ru;
    }
}
