/*
 * Keeps a user's building-module library as one JSON entry in a save backend, and keeps the
 * previous version as a backup entry. Reading decodes and checks every record before anything uses
 * it. If the primary is absent or fails to decode, reading falls back to the backup, unless the
 * primary declares a newer schema. Saves and imports both go through Read and then Append. Append
 * rebuilds the whole library with the next revision, confirms the stored primary is unchanged,
 * copies the old primary to the backup and writes the new library. Public methods turn failures
 * into a false return and put the message in LastError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
#pragma warning disable CS0168, CS0219
using System.Security.Cryptography;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;
namespace Syvotix
{
    public sealed class MapEditorModuleStore
    {
        public const string LibraryKey = "building-module-library.v1.json";
        public const string BackupKey = "building-module-library.v1.backup.json";
        /// <summary>
        /// MaxCharacters limits the whole serialized library. Each record's Json has its own
        /// 1048576-character limit, checked in Decode, Append and TryImportJson.
        /// </summary>
        public const int MaxModules = 128; public const int MaxCharacters = 4194304;
        readonly IMvpSaveBackend backend; public string LastError { get; private set; }
        public MapEditorModuleStore(IMvpSaveBackend backend = null) { this.backend = backend ?? MapEditorStorage.Create(); }
        /// <summary>
        /// Header has no default SchemaVersion, so JSON without that field reads as 0 and is
        /// rejected here instead of taking Library's default of 1.
        /// </summary>
        [Serializable] sealed class Header { public int SchemaVersion; public Record[] Modules; }
        [Serializable] public sealed class Record { public string ModuleId; public string Json; public string Sha256; public string ImportHash; }
        [Serializable] public sealed class Library { public int Revision; public int SchemaVersion = 1; public Record[] Modules = Array.Empty<Record>(); }
        static Library Decode(string json)
        {
            if (string.IsNullOrWhiteSpace(json) || json.Length > MaxCharacters) throw new InvalidDataException("Некорректная библиотека модулей.");
            var header = JsonUtility.FromJson<Header>(json);
            if (header == null || header.SchemaVersion != 1 || header.Modules == null) throw new InvalidDataException("Отсутствует схема библиотеки или эта версия не поддерживается.");
            var library = JsonUtility.FromJson<Library>(json);
            if (library == null || library.SchemaVersion != 1 || library.Revision < 0 || library.Modules == null || library.Modules.Length > MaxModules) throw new InvalidDataException("Версия / размер библиотеки не поддерживается. Исходные данные сохранены.");
            var ids = new HashSet<string>(StringComparer.Ordinal);
            foreach (var record in library.Modules)
            {
                // A record needs an "N"-format GUID id not seen earlier in this library (ordinal
                // comparison), and non-empty Json of at most 1048576 characters. Its Sha256 must
                // equal the hash of that Json. One bad record rejects the whole library.
                if (record == null || !Guid.TryParseExact(record.ModuleId, "N", out _) || !ids.Add(record.ModuleId) || string.IsNullOrEmpty(record.Json) || record.Json.Length > 1048576 || MapEditorModules.Hash(record.Json) != record.Sha256) throw new InvalidDataException("Повреждение / повтор ID библиотеки. Данные не перезаписаны.");
                var module = JsonUtility.FromJson<MapEditorModuleSnapshot>(record.Json);
                // The embedded module must carry its record's id and origin "user" and pass
                // validation. Only Validate sets error, so an id or origin mismatch gives a
                // message with nothing after the colon.
                string error = null; if (module?.ModuleId != record.ModuleId || module.Origin != "user" || !MapEditorModules.Validate(module, out error)) throw new InvalidDataException("Неверный модуль библиотеки: " + error);
            }
            return library;
        }
        Library Read(out string primary, out bool recovered)
        {
            // The raw primary is returned even after recovery, so writers can compare it with the
            // stored value before writing.
            recovered = false; primary = backend.Read(LibraryKey);
            // With no primary and no backup, the result is an empty library at revision 0. With no
            // primary but a backup, the result is marked recovered, and a backup that fails Decode
            // throws.
            if (primary == null) { var backup = backend.Read(BackupKey); if (backup == null) return new Library(); recovered = true; return Decode(backup); }
            try { return Decode(primary); }
            catch
            {
                // This lenient parse only reads the declared schema version, and its own failure
                // is ignored.
                Library newer = null; try { newer = JsonUtility.FromJson<Library>(primary); } catch { }
                if (newer != null && newer.SchemaVersion > 1) throw; // never downgrade a newer cross-version library
                // The backup stands in for the failed primary for this read only. Without a
                // backup, the original decode error is rethrown.
                var backup = backend.Read(BackupKey); if (backup == null) throw; recovered = true; return Decode(backup);
            }
        }
        /// <summary>
        /// After recovery this still returns true with the backup's modules, but leaves a warning
        /// in LastError. On any exception, modules stays empty.
        /// </summary>
        public bool TryList(out IReadOnlyList<MapEditorModuleSnapshot> modules)
        { modules = Array.Empty<MapEditorModuleSnapshot>(); LastError = null; try { bool rec; var r = Read(out _, out rec); modules = r.Modules.Select(x => JsonUtility.FromJson<MapEditorModuleSnapshot>(x.Json)).ToArray(); if (rec) LastError = "Показана резервная библиотека. Повреждённый оригинал не перезаписан."; return true; } catch (Exception ex){LastError=ex.Message;return false;}}
        /// <summary>
        /// Ids match by exact string equality. If listing fails, LastError keeps TryList's message.
        /// </summary>
        public bool TryLoad(string id, out MapEditorModuleSnapshot module) { module=null; if(!TryList(out var all))return false; module=all.FirstOrDefault(m=>m.ModuleId==id); if(module==null)LastError="Модуль не найден."; return module!=null; }
        public bool TrySaveNew(MapEditorModuleSnapshot source)
        {
            LastError = null; try
            {
                string error = null; if (source == null || source.Origin != "user" || !Guid.TryParseExact(source.ModuleId, "N", out _) || !MapEditorModules.Validate(source, out error)) throw new InvalidDataException("Сохраните независимый пользовательский модуль: " + error);
                // Writing is refused only when a primary exists but failed to decode. If the
                // primary was simply absent, primary is null and saving proceeds, and the backup
                // is left unchanged.
                var result = Read(out var primary, out bool recovered); if (recovered && primary != null) throw new InvalidDataException("Сначала восстановите повреждённую библиотеку через экспорт. Оригинал сохранён.");
                if (result.Modules.Any(r => r.ModuleId == source.ModuleId)) throw new InvalidDataException("Модуль уже существует. Перезапись запрещена; сохраните новую копию.");
                return Append(result, source, null, primary);
            }
            catch (Exception ex) { LastError = ex.Message; return false; }
        }
        bool Append(Library library, MapEditorModuleSnapshot source, string importHash, string primary)
        {
            // The check uses the existing count, so adding a 129th module fails.
            if (library.Modules.Length >= MaxModules) throw new InvalidDataException("Библиотека заполнена: 128 модулей. Экспортируйте выбранные модули.");
            // Sha256 is computed over exactly this serialized clone, so Decode's hash comparison
            // holds on the next read.
            var json = JsonUtility.ToJson(MapEditorModules.Clone(source)); if (json.Length > 1048576) throw new InvalidDataException("Модуль слишком велик.");
            var records = library.Modules.ToList(); records.Add(new Record { ModuleId = source.ModuleId, Json = json, Sha256 = MapEditorModules.Hash(json), ImportHash = importHash });
            // checked arithmetic throws at int.MaxValue, and the caller's catch records that in
            // LastError.
            var next = JsonUtility.ToJson(new Library { Revision = checked(library.Revision + 1), Modules = records.ToArray() });
            if (next.Length > MaxCharacters) throw new InvalidDataException("Превышен бюджет библиотеки.");
            // The primary is read again and the write is aborted if it differs from what Read
            // returned.
            if (backend.Read(LibraryKey) != primary) throw new InvalidDataException("Библиотека изменилась в другой вкладке. Повторите сохранение.");
            // The previous primary goes to the backup before the new library is written. On a
            // first save, primary is null and no backup is written.
            if (primary != null) backend.Write(BackupKey, primary); backend.Write(LibraryKey, next); return true;
        }
        public bool TryImportJson(string json, out string moduleId)
        {
            moduleId = null; LastError=null; try
            {
                if (string.IsNullOrWhiteSpace(json) || json.Length > 1048576) throw new InvalidDataException("Размер JSON модуля неверен.");
                var source = JsonUtility.FromJson<MapEditorModuleSnapshot>(json);
                // Built-in modules are accepted and converted below. User modules need an
                // "N"-format GUID id.
                if (!MapEditorModules.Validate(source, out string error) || (source.Origin != "user" && source.Origin != "built-in") || (source.Origin=="user" && !Guid.TryParseExact(source.ModuleId, "N", out _))) throw new InvalidDataException("Импорт отклонён: " + error);
                var library=Read(out var primary, out bool recovered); if (recovered && primary != null) throw new InvalidDataException("Повреждённая библиотека защищена от записи.");
                // The hash covers the re-serialized parsed snapshot, not the raw input text. If a
                // stored import hash or record hash matches, the existing id is returned as
                // success and nothing is written.
                string hash=MapEditorModules.Hash(JsonUtility.ToJson(source)); var duplicate=library.Modules.FirstOrDefault(r=>r.ImportHash==hash || r.Sha256==hash); if (duplicate != null) { moduleId=duplicate.ModuleId; return true; }
                // A built-in import gets a fresh id and becomes a user module. A user id that
                // clashes with a stored module is replaced. ImportHash keeps the pre-change hash,
                // so importing the same built-in JSON again returns the first copy.
                if(source.Origin=="built-in"){source.ModuleId=Guid.NewGuid().ToString("N");source.Origin="user";} if(library.Modules.Any(r=>r.ModuleId==source.ModuleId))source.ModuleId=Guid.NewGuid().ToString("N");
                if(!Append(library,source,hash,primary))return false;moduleId=source.ModuleId;return true;
            }
            catch(Exception ex){LastError=ex.Message;return false;}
        }
        /// <summary>
        /// The exported JSON is pretty-printed.
        /// </summary>
        public bool TryExportJson(string id, out string json) { json=null; if(!TryLoad(id,out var m))return false; json=JsonUtility.ToJson(m,true); return true; }
    }
}
