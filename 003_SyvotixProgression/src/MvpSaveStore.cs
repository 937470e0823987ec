/*
 * Loads and saves the hero-unlock profile and up to three campaign run slots as JSON through a
 * pluggable backend, by default a desktop file backend under Application.persistentDataPath.
 * Public operations take one static Gate and report errors matched by IsFileError through
 * LastError instead of throwing. Each record has a primary key and a .bak key: loads try the
 * primary, then the backup, refuse any copy whose header carries a newer schema, and validate
 * content before use. Run saves go through the backend HeroCampaignBrowserStorage.ForHeroRuns
 * derives from the current one; they are checked for writability, validated after serialization,
 * verified by reading back, and only then copied to the backup.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Progression
{
    public static class MvpSaveStore
    {
        /// <summary>
        /// Bounds RunKey: only slots 0, 1 and 2 are valid.
        /// </summary>
        public const int SlotCount = 3;
        /// <summary>
        /// Highest profile schema accepted on load and the one written on save; versions from 1 up
        /// are still read.
        /// </summary>
        private const int SchemaVersion = 3;
        /// <summary>
        /// Highest run schema; files below 5 are accepted only when they carry no MissionSnapshot
        /// (see ValidRun).
        /// </summary>
        private const int RunSchemaVersion = 5;
        /// <summary>
        /// C# locks are re-entrant, so TrySaveRun can call CanWriteRun while already holding Gate.
        /// </summary>
        private static readonly object Gate = new object();
        private static string testDirectory;
        private static IMvpSaveBackend backend;
        private static IMvpSaveBackend runBackend;
        /// <summary>
        /// The Backend instance runBackend was built from; when Backend changes, RunBackend
        /// rebuilds.
        /// </summary>
        private static IMvpSaveBackend runBackendSource;
        /// <summary>
        /// Returns the cached backend without creating the default one, unlike Backend.
        /// </summary>
        internal static IMvpSaveBackend PeekCurrentBackend060 { get { return backend; } }

        /// <summary>
        /// JSON shape of profile.json; JsonUtility maps these public fields by name.
        /// </summary>
        [Serializable] private sealed class ProfileFile
        {
            public int schemaVersion;
            public string kind;
            public string[] unlocked;
        }

        [Serializable] private sealed class RunFile
        {
            public int schemaVersion;
            public string kind;
            public MvpRunState run;
        }

        [Serializable] private sealed class VersionHeader
        {
            public int schemaVersion;
            public string kind;
        }

        /// <summary>
        /// Setting a directory drops the cached backend, so the next Backend access builds a
        /// desktop backend for the new path.
        /// </summary>
        internal static string TestDirectory
        {
            get => testDirectory;
            set
            {
                testDirectory = value;
                backend = null;
            }
        }

        private static IMvpSaveBackend RunBackend
        {
            get
            {
                // Compared by reference: assigning a different backend object rebuilds the run
                // backend, while reassigning the same object keeps it.
                var current = Backend;
                if (!ReferenceEquals(current, runBackendSource))
                {
                    runBackendSource = current;
                    runBackend = HeroCampaignBrowserStorage.ForHeroRuns(current);
                }
                return runBackend;
            }
        }

        public static IMvpSaveBackend Backend
        {
            get
            {
                // The default desktop backend is created lazily on first access.
                if (backend != null) return backend;
                var desktop = new DesktopFileSaveBackend(DirectoryPath);
                backend = desktop;
                return desktop;
            }
            // Assigning a backend clears LastError; RunBackend notices the new instance on its
            // next use.
            set { lock (Gate) { backend = value; LastError = null; } }
        }

        public static string LastError { get; private set; }
        /// <summary>
        /// Lets campaign code record a failure found outside this store; null becomes a default
        /// message.
        /// </summary>
        public static void ReportRunFailure(string message)
        {
            lock (Gate) LastError = message ?? "Campaign was not committed.";
        }

        private static string DirectoryPath
        {
            get
            {
                // A non-null TestDirectory replaces the SyvotixMvp folder under
                // Application.persistentDataPath.
                return TestDirectory ?? Path.Combine(Application.persistentDataPath, "SyvotixMvp");
            }
        }

        public static HashSet<string> LoadProfile()
        {
            lock (Gate)
            {
                LastError = null;
                var json = ReadValid("profile.json", ValidProfile);
                // H09 is always in the result, even when no profile exists or it is unreadable;
                // stored ids are kept only if MvpRunState.SupportedHero accepts them.
                var result = new HashSet<string> { "H09" };
                if (json != null) foreach (var hero in JsonUtility.FromJson<ProfileFile>(json).unlocked)
                {
                        if (MvpRunState.SupportedHero(hero)) result.Add(hero);
                }
                return result;
            }
        }

        public static void SaveProfile(IEnumerable<string> ids)
        {
            // Filters to supported heroes, forces H09 in and removes duplicates through the set;
            // the sort below makes the same set serialize the same way each time.
            var content = new HashSet<string>((ids ?? Array.Empty<string>()).Where(MvpRunState.SupportedHero))
            {
                "H09"
            };
            // Write copies the previous profile to profile.json.bak only if it still validates,
            // then overwrites the primary; errors end in LastError.
            Write("profile.json", JsonUtility.ToJson(new ProfileFile
            {
                schemaVersion = SchemaVersion,
                kind = "profile",
                unlocked = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(content, (string x) => x))
            }, true), ValidProfile);
        }

        private static string RunKey(int slot)
        {
            if (slot < 0 || slot >= SlotCount)
                throw new ArgumentOutOfRangeException(nameof(slot));
            // Slot 0 keeps the plain name and the others use a one-based number: slot 1 maps to
            // run-slot-2.json and slot 2 to run-slot-3.json.
            return slot == 0 ? "run.json" : "run-slot-" + (slot + 1) + ".json";
        }

        /// <summary>
        /// Refuses when either the primary or its .bak holds a newer schema or fails ValidRun, so
        /// TrySaveRun does not overwrite bytes this code cannot read; missing files count as
        /// writable.
        /// </summary>
        public static bool CanWriteRun(int slot = 0)
        {
            var key = RunKey(slot);
            lock (Gate)
            {
                LastError = null;
                try
                {
                    foreach (var suffix in new[] { "", ".bak" })
                    {
                        var text = RunBackend.Read(key + suffix);
                        if (text != null && IsFutureVersion(text))
                        {
                            LastError = "Newer save schema; write refused.";
                            return false;
                        }
                        if (text != null && !ValidRun(text))
                        {
                            LastError = "Invalid campaign save; existing bytes preserved.";
                            return false;
                        }
                    }
                    return true;
                }
                catch (Exception ex) when (IsFileError(ex)) { LastError = ex.Message; return false; }
            }
        }

        /// <summary>
        /// Same as TrySaveRun with the result dropped; the outcome is visible only through
        /// LastError.
        /// </summary>
        public static void SaveRun(MvpRunState state, int slot = 0)
        {
            TrySaveRun(state, slot);
        }

        public static bool TrySaveRun(MvpRunState state, int slot = 0)
        {
            var key = RunKey(slot);
            // Checked before taking Gate; an invalid state sets LastError and leaves all stored
            // bytes untouched.
            if (state == null || !state.IsValid())
            {
                LastError = "Run state is invalid; existing save preserved.";
                return false;
            }
            lock (Gate)
            {
                // CanWriteRun also resets LastError, so a message from an earlier call does not
                // survive a clean save.
                if (!CanWriteRun(slot)) return false;
                string content;
                try
                {
                    // The serialized RunFile passes through CampaignLegacyGeneratedWriter060
                    // before validation; an exception there counts as a save failure only if
                    // IsFileError matches it.
                    content = CampaignLegacyGeneratedWriter060.OmitAbsentPortalFieldFromGenerated(JsonUtility.ToJson(new RunFile
                    {
                        schemaVersion = RunSchemaVersion,
                        kind = "run",
                        run = state
                    }), false);
                }
                catch (Exception saveFailure) when (IsFileError(saveFailure))
                {
                    LastError = saveFailure.Message;
                    return false;
                }
                // A serializer result is not trusted until the authoritative JSON validator accepts it.
                if (!ValidRun(content))
                {
                    LastError = "Campaign codec output is invalid; existing save preserved.";
                    return false;
                }
                try
                {
                    try
                    {
                        RunBackend.Write(key, content);
                    }
                    catch (Exception writeFailure) when (IsFileError(writeFailure))
                    {
                        // Desktop replacement may leave the primary valid while a post-replace flush failure is
                        // ambiguous. Disk bytes decide: never retarget the campaign on an apparent failure.
                        if (RunBackend.Read(key) != content) throw;
                        // Reaching here means the write threw but the primary already holds
                        // exactly the new content, so the save counts as committed with a warning.
                        LastError = "Campaign committed; backend reported: " + writeFailure.Message;
                    }
                    // The commit counts only if the primary reads back as the exact string just
                    // written; a mismatch becomes an IOException caught below.
                    if (RunBackend.Read(key) != content) throw new IOException("Campaign commit was not verified; run remains in memory.");
                }
                catch (Exception primaryFailure) when (IsFileError(primaryFailure))
                {
                    // The primary was not confirmed, so false is returned and the backup write is
                    // skipped.
                    LastError = primaryFailure.Message;
                    return false;
                }
                try
                {
                    // Bak refresh is secondary. If this alone fails, the committed primary still controls.
                    RunBackend.Write(key + ".bak", content);
                    if (RunBackend.Read(key + ".bak") != content) throw new IOException("Backup commit was not verified.");
                }
                catch (Exception backupFailure) when (IsFileError(backupFailure))
                {
                    // Still returns true: a failed backup only adds a warning to LastError.
                    LastError = "Campaign committed; backup refresh failed: " + backupFailure.Message;
                }
                return true;
            }
        }

        /// <summary>
        /// Both copies are checked for a newer schema before either is read, so a newer backup
        /// blocks loading even when the primary is older and valid.
        /// </summary>
        public static MvpRunState LoadRun(int slot = 0)
        {
            var key = RunKey(slot);
            lock (Gate)
            {
                LastError = null;
                try
                {
                    foreach (var suffix in new[] { "", ".bak" })
                    {
                        var text = RunBackend.Read(key + suffix);
                        if (IsFutureVersion(text))
                        {
                            LastError = "Newer save schema; load refused.";
                            return null;
                        }
                    }
                    // ReadValid falls back to the .bak copy when the primary is missing or fails
                    // ValidRun.
                    var json = ReadValid(key, ValidRun, RunBackend);
                    if (json == null) return null;
                    var run = JsonUtility.FromJson<RunFile>(json).run;
                    // Every loaded run gets MarkLoadedLegacy060 and then MigrateLegacyCampaign
                    // before it is returned.
                    run.MarkLoadedLegacy060();
                    run.MigrateLegacyCampaign();
                    return run;
                }
                catch (Exception ex) when (IsFileError(ex)) { LastError = ex.Message; return null; }
            }
        }

        /// <summary>
        /// Deletes the backup and temp keys before the primary; a failure on one key is recorded
        /// and the rest are still tried, so LastError holds the last failure.
        /// </summary>
        public static void ClearRun(int slot = 0)
        {
            var key = RunKey(slot);
            lock (Gate)
            {
                LastError = null;
                foreach (var suffix in new[] { ".bak", ".bak.tmp", ".tmp", "" })
                    try { RunBackend.Delete(key + suffix); }
                    catch (Exception ex) when (IsFileError(ex)) { LastError = ex.Message; }
            }
        }

        /// <summary>
        /// Accepts schema 1 through SchemaVersion with kind "profile" and a non-null unlocked
        /// array; parse failures of the listed types count as invalid.
        /// </summary>
        private static bool ValidProfile(string json)
        {
            try
            {
                var data = JsonUtility.FromJson<ProfileFile>(json);
                return data != null && data.schemaVersion >= 1 && data.schemaVersion <= SchemaVersion &&
                    data.kind == "profile" && data.unlocked != null;
            }
            catch (Exception ex) when
                (ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException) { return false; }
        }

        private static bool ValidRun(string json)
        {
            try
            {
                // Runs first on the raw text; if it throws one of the caught types, the run is
                // rejected.
                CampaignSaveFormatSuccessor060.RequireLegacyLocalHeroes(json);
                var data = JsonUtility.FromJson<RunFile>(json);
                // Example: a schema 4 file passes only if run.MissionSnapshot is null, while
                // schema 5 may carry one; the run must also pass its own IsValid.
                return data != null && data.schemaVersion >= 1 && data.schemaVersion <= RunSchemaVersion &&
                    data.kind == "run" && data.run != null && (data.schemaVersion >= 5 || data.run.MissionSnapshot == null) && data.run.IsValid();
            }
            catch (Exception ex) when
                (ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException) { return false; }
        }

        /// <summary>
        /// Tries name, then name.bak, and returns the first text that validates; a newer schema on
        /// either copy stops the search with null. Example: a corrupt primary and a valid backup
        /// give the backup text, while LastError still names the primary.
        /// </summary>
        private static string ReadValid(string name, Func<string, bool> validate, IMvpSaveBackend source = null)
        {
            foreach (var suffix in new[] { "", ".bak" })
            {
                try
                {
                    // Profiles use Backend; LoadRun passes RunBackend.
                    var text = (source ?? Backend).Read(name + suffix);
                    if (text == null) continue;
                    if (IsFutureVersion(text))
                    {
                        LastError = "Newer save schema; load refused: " + name + suffix;
                        return null;
                    }
                    if (validate(text)) return text;
                    LastError = "Unsupported schema or invalid save: " + name + suffix;
                }
                catch (Exception ex) when (IsFileError(ex)) { LastError = ex.Message; }
            }
            return null; // Missing/corrupt/stale-only data silently starts fresh but does not hide existing bytes.
        }

        /// <summary>
        /// committedRun skips the backup copy; SaveProfile uses the default false.
        /// </summary>
        private static void Write(string name, string json, Func<string, bool> validate, bool committedRun = false)
        {
            lock (Gate)
            {
                LastError = null;
                try
                {
                    var old = Backend.Read(name);
                    if (old != null && IsFutureVersion(old))
                    {
                        LastError = "Newer save schema; write refused.";
                        return;
                    }
                    // The old primary is copied to .bak only if it validates, so a corrupt primary
                    // does not replace a good backup.
                    if (old != null && validate(old) && !committedRun) Backend.Write(name + ".bak", old);
                    Backend.Write(name, json);
                }
                catch (Exception ex) when (IsFileError(ex)) { LastError = ex.Message; }
            }
        }

        /// <summary>
        /// Reads only the version header; run files are compared with RunSchemaVersion and every
        /// other kind with SchemaVersion. Example: version 6 of kind "run" is newer, and so is
        /// version 4 of kind "profile"; an unreadable header is not.
        /// </summary>
        private static bool IsFutureVersion(string json)
        {
            if (json == null) return false;
            try
            {
                return CampaignSaveFormatSuccessor060.TryReadLowerVersionHeader(json, out var version, out var kind) &&
                    version > (kind == "run" ? RunSchemaVersion : SchemaVersion);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is InvalidDataException || ex is IOException || ex is FormatException || ex is OverflowException) { return false; }
        }

        /// <summary>
        /// Exception types handled as storage failures, including PlayerPrefsException from the
        /// PlayerPrefs backend; any other type reaches the caller.
        /// </summary>
        private static bool IsFileError(Exception ex)
        {
            return ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException || ex is SecurityException ||
                ex is ArgumentException || ex is NotSupportedException || ex is InvalidOperationException || ex is PlayerPrefsException;
        }
    }

    /// <summary>
    /// A memberwise Clone copies every field here fully, because each is a string or a value type.
    /// </summary>
    [Serializable]
    public sealed class MvpStoryObjectState
    {
        public string Id;
        public float Health;
        public bool Used;

        public MvpStoryObjectState Clone()
        {
            return (MvpStoryObjectState)MemberwiseClone();
        }
    }

    [Serializable]
    public sealed class MvpStoryState
    {
        public int Level;
        public string[] Completed = Array.Empty<string>();
        public MvpStoryObjectState[] Objects = Array.Empty<MvpStoryObjectState>();
        public bool BossDefeated;
        public bool NodeClosed;

        /// <summary>
        /// Arrays are copied and each object cloned, so editing the clone leaves the original
        /// unchanged; null arrays stay null.
        /// </summary>
        public MvpStoryState Clone()
        {
            return new MvpStoryState
            {
                Level = Level,
                Completed = Completed?.ToArray(),
                Objects = Objects?.Select(o => o?.Clone()).ToArray(),
                BossDefeated = BossDefeated,
                NodeClosed = NodeClosed
            };
        }

        /// <summary>
        /// Limits: level 0 to 68; at most 32 unique non-blank completed ids of up to 160 chars; at
        /// most 32 objects with unique ids of the same form and finite health from 0 to 10000; a
        /// closed node requires a defeated boss.
        /// </summary>
        internal bool Valid()
        {
            return Level >= 0 && Level < 69 && Completed != null && Completed.Length <= 32 &&
                Completed.All(id => !string.IsNullOrWhiteSpace(id) && id.Length <= 160) &&
                Completed.Distinct().Count() == Completed.Length &&
                Objects != null && Objects.Length <= 32 && Objects.All(o =>
                    o != null && !string.IsNullOrWhiteSpace(o.Id) && o.Id.Length <= 160 && float.IsFinite(o.Health) &&
                    o.Health >= 0 && o.Health <= 10000) && Objects.Select(o => o.Id).Distinct().Count() == Objects.Length &&
                (!NodeClosed || BossDefeated);
        }
    }
}
