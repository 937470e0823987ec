/*
 * Keeps a player's castle progression in one JSON save entry: a coin wallet, the best floor,
 * damage and armor levels per character, and two ledgers of paid receipts (spawn IDs for the
 * current run, text receipts for campaign rewards). Load reads the entry through a save backend
 * and checks it three ways: a strict shape check, a JsonUtility parse and range checks. It then
 * normalizes the result into in-memory state. Every mutator validates under one static lock, edits
 * a clone of the state and passes it to Commit. Commit rereads the stored text, refuses if that
 * text differs from what this instance last loaded or wrote, bumps the revision and writes. A
 * failure leaves state untouched and sets LastError; a refused duplicate or no-op returns false
 * with LastError left null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using UnityEngine;
namespace Syvotix.Progression
{
    /// <summary>
    /// Durable local profile progression: a permanent castle coin wallet, retained upgrades,
    /// and a server-independent run-reward ledger. Already committed spawn IDs pay once even
    /// after the transient enemy wave rolls; unloaded pre-run receipts are compacted away.
    /// </summary>
    public sealed class CastleProgression
    {
        /// <summary>
        /// Backend key under which the whole profile is stored as one JSON document.
        /// </summary>
        public const string SaveKey = "castle-progression.json";
        /// <summary>
        /// Files with a higher schemaVersion are never rewritten; Parse and Commit both compare
        /// against this value.
        /// </summary>
        public const int SchemaVersion = 4;
        public const int MaxDamageLevel = 5;
        public const int MaxArmorLevel = 3;
        public const int MaxRewardReceipts = 4096;
        /// <summary>
        /// Cap on campaign receipts that carry FiniteCampaignReceiptPrefix; these are counted apart
        /// from other campaign receipts, which are capped by MaxRewardReceipts.
        /// </summary>
        public const int MaxFiniteCampaignReceipts = 1104;
        /// <summary>
        /// Total campaign ledger bound checked on load; it equals MaxRewardReceipts plus
        /// MaxFiniteCampaignReceipts, 4096 + 1104.
        /// </summary>
        public const int MaxCampaignReceipts = 5200;
        public const string FiniteCampaignReceiptPrefix = "upgrade-coins-v1:";
        public static readonly string[] PlayableInvaderIds =
        {
            "E03-1", "E05-2", "E09-2", "E13-8", "E17-2", "E04-7"
        };
        /// <summary>
        /// Static, so every instance and every Load share one lock; Commit relies on its callers
        /// already holding it.
        /// </summary>
        static readonly object Gate = new object();
        /// <summary>
        /// Indexed by current level: level 0 pays 20 to reach 1, and level 4 pays 320 to reach 5;
        /// the array length equals MaxDamageLevel, as ArmorPrices matches MaxArmorLevel.
        /// </summary>
        static readonly long[] DamagePrices = { 20L, 40L, 80L, 160L, 320L };
        static readonly long[] ArmorPrices = { 30L, 90L, 270L };

        readonly IMvpSaveBackend backend;
        /// <summary>
        /// Committed profile; it is replaced only by Load or by Commit after a successful write.
        /// </summary>
        ProfileFile state;
        /// <summary>
        /// Exact text last read or written. Commit compares the stored text with it to detect
        /// outside changes; it is null when no file existed.
        /// </summary>
        string loadedJson;
        /// <summary>
        /// Either flag makes CanPersist false for the rest of this instance's life.
        /// </summary>
        bool futureSchema;
        bool invalidSave;
        public long WalletCoins { get { lock (Gate) return state.walletCoins; } }
        public long BestFloor { get { lock (Gate) return state.bestFloor; } }
        public string RunId { get { lock (Gate) return state.runId; } }
        /// <summary>
        /// Counts only the current run's spawn receipts above the retired cursor.
        /// </summary>
        public int RewardReceiptCount { get { lock (Gate) return state.paidSpawnIds.Count; } }
        public long RetiredSpawnId { get { lock (Gate) return state.retiredSpawnId; } }
        /// <summary>
        /// Each mutator clears this first, so a false result with a null LastError means a
        /// duplicate or no-op rather than a failure.
        /// </summary>
        public string LastError { get; private set; }
        public bool CanPersist => backend != null && !futureSchema && !invalidSave;
        /// <summary>Canonical hero IDs plus known playable invaders.</summary>
        public static bool SupportedCharacter(string id) => MvpRunState.SupportedHero(id) || PlayableInvaderIds.Contains(id, StringComparer.Ordinal);
        /// <summary>
        /// Ordinal prefix test that splits campaign receipts into their two capacity pools.
        /// </summary>
        static bool FiniteCampaignReceipt(string receipt) => receipt.StartsWith(FiniteCampaignReceiptPrefix, StringComparison.Ordinal);
        /// <summary>
        /// Load-time check that the total, prefixed and unprefixed counts each stay within their
        /// caps.
        /// </summary>
        static bool CampaignReceiptCapacity(List<string> receipts)
        {
            if (receipts.Count > MaxCampaignReceipts || receipts.Count(FiniteCampaignReceipt) > MaxFiniteCampaignReceipts) return false;
            return receipts.Count(r => !FiniteCampaignReceipt(r)) <= MaxRewardReceipts;
        }

        /// <summary>
        /// Private, so instances come only from Load. Normalizing an empty file gives every known
        /// character a level-0 entry and leaves no active run.
        /// </summary>
        CastleProgression(IMvpSaveBackend backend)
        {
            this.backend = backend;
            state = Normalize(new ProfileFile());
        }

        /// <summary>
        /// 20+40+80+160+320 = 620 for damage plus 30+90+270 = 390 for armor gives 1010 coins.
        /// </summary>
        public static long FullUpgradeCostPerCharacter => DamagePrices.Sum() + ArmorPrices.Sum();
        /// <summary>
        /// Distinct keeps a character listed in both sources from being counted twice.
        /// </summary>
        public static int SupportedCharacterCount =>
            MvpRunState.ImplementedHeroIds.Concat(PlayableInvaderIds).Distinct(StringComparer.Ordinal).Count();

        /// <summary>Missing files create defaults. Parser errors, corrupt fields, or future
        /// schemas keep defaults in memory but refuse every write until the player resolves the file.</summary>
        public static CastleProgression Load(IMvpSaveBackend backend = null)
        {
            // Holding Gate while reading keeps Load from interleaving with another instance's
            // Commit.
            lock (Gate)
            {
                CastleProgression c;
                // Resolving the default backend can throw. The returned instance then has no
                // backend, so CanPersist is false and every write is refused.
                try { c = new CastleProgression(backend ?? MvpSaveStore.Backend); }
                catch (Exception ex) when (IsStoreError(ex)) { return new CastleProgression(null) { LastError = ex.Message }; }
                try
                {
                    c.loadedJson = c.backend.Read(SaveKey);
                    // No stored file: the default state stays, and loadedJson stays null, so the
                    // first Commit expects the entry still to be absent.
                    if (c.loadedJson == null) return c;
                    var parsed = Parse(c.loadedJson);
                    // For newer files Parse returns only schemaVersion and kind, so this check
                    // must come before validation.
                    if (parsed != null && parsed.schemaVersion > SchemaVersion)
                    {
                        c.futureSchema = true; c.LastError = "Newer castle save schema; writes refused."; return c;
                    }
                    // A null from Parse (bad JSON or ill-typed fields) also fails here. Defaults
                    // stay in memory and loadedJson holds the rejected text, which no write will
                    // replace.
                    if (!IsSupported(parsed)) { c.invalidSave = true; c.LastError = "Invalid castle save; writes refused and original data preserved."; return c; }
                    c.state = Normalize(parsed);
                }
                catch (Exception ex) when (IsStoreError(ex)) { c.invalidSave = true; c.LastError = ex.Message; }
                return c;
            }
        }

        public int GetDamageLevel(string catalogId) { lock (Gate) return Hero(state, catalogId)?.damageLevel ?? 0; }
        public int GetArmorLevel(string catalogId) { lock (Gate) return Hero(state, catalogId)?.armorLevel ?? 0; }
        /// <summary>
        /// Each damage level adds 20 percent, so level 3 gives 1.6.
        /// </summary>
        public float GetDamageMultiplier(string catalogId) => 1f + 0.2f * GetDamageLevel(catalogId);
        /// <summary>Converts a coin-upgraded per-charge soak level into an absorbed-charge capacity.</summary>
        public int GetArmorCharges(string catalogId) => GetArmorLevel(catalogId);

        public long GetUpgradeCost(string catalogId, CastleUpgradeKind kind)
        {
            lock (Gate)
            {
                // Null for unsupported IDs, which makes the cost 0 and so TryPurchase refuses.
                var h = Hero(state, catalogId);
                if (h == null) return 0L;
                // At level 2 this returns DamagePrices[2] = 80; at the cap of 5 it returns 0,
                // which callers read as not purchasable.
                if (kind == CastleUpgradeKind.Damage) return h.damageLevel < MaxDamageLevel ? DamagePrices[h.damageLevel] : 0L;
                if (kind == CastleUpgradeKind.Armor) return h.armorLevel < MaxArmorLevel ? ArmorPrices[h.armorLevel] : 0L;
                // Any other upgrade kind has no price.
                return 0L;
            }
        }

        public bool Save()
        {
            // Commits a copy of the unchanged state, which writes the normalized profile and bumps
            // the revision.
            lock (Gate) { LastError = null; return Commit(state.Clone()); }
        }

        public bool TryPurchase(string catalogId, CastleUpgradeKind kind)
        {
            lock (Gate)
            {
                LastError = null;
                // This nested call takes Gate again on the same thread, which a Monitor lock
                // allows.
                var price = GetUpgradeCost(catalogId, kind);
                // A positive price means Hero found the character, so the clone below holds it too
                // and hero is not null.
                if (price <= 0L) { LastError = "Unknown hero/upgrade or maximum rank reached."; return false; }
                if (state.walletCoins < price) { LastError = "Insufficient castle coins."; return false; }
                // Mutating a clone keeps state unchanged if Commit refuses or the write throws.
                var next = state.Clone();
                var hero = Hero(next, catalogId);
                // Only Damage or Armor can get this far, because other kinds price at 0.
                if (kind == CastleUpgradeKind.Damage) hero.damageLevel++; else hero.armorLevel++;
                next.walletCoins -= price;
                return Commit(next);
            }
        }

        /// <summary>Adds coins to the wallet. Does not reserve a run receipt.</summary>
        public bool TryAddCoins(long amount)
        {
            lock (Gate)
            {
                LastError = null;
                // Written as a subtraction so the overflow test cannot itself overflow: with 100
                // coins held, any amount above long.MaxValue - 100 is refused.
                if (amount <= 0L || amount > long.MaxValue - state.walletCoins) { LastError = "Invalid coin amount or wallet capacity reached."; return false; }
                var next = state.Clone(); next.walletCoins += amount; return Commit(next);
            }
        }

        public bool HasCampaignReceipt(string receipt) { lock (Gate) return state.paidCampaignReceipts.Contains(receipt); }

        /// <summary>Pays a campaign store receipt exactly once.</summary>
        public bool TryRewardCampaignReceipt(string receipt, int coins)
        {
            lock (Gate)
            {
                LastError = null;
                // The 128-character limit matches the one IsSupported applies to stored receipts;
                // each receipt pays at most 10000 coins.
                if (string.IsNullOrWhiteSpace(receipt) || receipt.Length > 128 || coins <= 0 || coins > 10000)
                { LastError = "Invalid campaign reward receipt."; return false; }
                // Already paid: returns false with LastError null, so repeated calls are harmless.
                if (state.paidCampaignReceipts.Contains(receipt)) return false;
                var finiteReceipt = FiniteCampaignReceipt(receipt);
                // A receipt counts only against its own pool: a prefixed receipt against the 1104
                // finite slots, any other against 4096.
                if ((finiteReceipt
                        ? state.paidCampaignReceipts.Count(FiniteCampaignReceipt) >= MaxFiniteCampaignReceipts
                        : state.paidCampaignReceipts.Count(r => !FiniteCampaignReceipt(r)) >= MaxRewardReceipts)
                    || coins > long.MaxValue - state.walletCoins)
                { LastError = "Campaign reward ledger or wallet capacity reached."; return false; }
                var next = state.Clone(); next.paidCampaignReceipts.Add(receipt); next.walletCoins += coins; return Commit(next);
            }
        }

        public bool BeginRun(string runId)
        {
            lock (Gate)
            {
                LastError = null;
                // Same 128-character bound that IsSupported and Normalize apply to a stored runId.
                if (string.IsNullOrWhiteSpace(runId) || runId.Length > 128) { LastError = "Invalid castle run ID."; return false; }
                // Repeating the current run ID succeeds without writing, so a resumed run keeps
                // its ledger.
                if (state.runId == runId) return true;
                // A new run resets the cursor to -1 and clears spawn receipts; coins already paid
                // stay in the wallet.
                var next = state.Clone(); next.runId = runId; next.retiredSpawnId = -1L; next.paidSpawnIds.Clear();
                return Commit(next);
            }
        }

        /// <summary>Idempotently pays one wave spawn, then records its wallet+receipt addition together.</summary>
        public bool TryRewardKill(string runId, long spawnId, int coins)
        {
            lock (Gate)
            {
                LastError = null;
                // Kills are accepted only for the active run, so a receipt from an earlier run
                // cannot be paid against the new ledger.
                if (string.IsNullOrEmpty(runId) || runId != state.runId || spawnId < 0L || coins <= 0)
                { LastError = "Invalid castle kill receipt."; return false; }
                // IDs at or below the cursor, or already listed, were paid or retired, so this
                // returns false with no error; with cursor 7, spawn 5 is refused.
                if (spawnId <= state.retiredSpawnId || state.paidSpawnIds.Contains(spawnId)) return false;
                // Retiring IDs with RetireSpawnIdsThrough frees slots below this cap.
                if (state.paidSpawnIds.Count >= MaxRewardReceipts) { LastError = "Castle receipt limit reached; retire unloaded spawn IDs."; return false; }
                if (coins > long.MaxValue - state.walletCoins) { LastError = "Wallet capacity reached."; return false; }
                // Wallet and receipt change in the same clone, so one write records both or
                // neither.
                var next = state.Clone(); next.walletCoins += coins; next.paidSpawnIds.Add(spawnId); return Commit(next);
            }
        }

        /// <summary>Drops unloaded spawn IDs through an inclusive cursor; retired rewards remain permanent.</summary>
        public bool RetireSpawnIdsThrough(string runId, long spawnId)
        {
            lock (Gate)
            {
                LastError = null;
                if (string.IsNullOrEmpty(runId) || runId != state.runId || spawnId < 0L)
                { LastError = "Invalid castle receipt retirement."; return false; }
                // The cursor only moves forward; a lower or equal request succeeds without
                // writing.
                if (spawnId <= state.retiredSpawnId) return true;
                // Example: cursor -1 and receipts 3, 7, 12. Retiring through 7 sets the cursor to
                // 7 and keeps only 12, while the cursor check still refuses 3 and 7.
                var next = state.Clone(); next.retiredSpawnId = spawnId; next.paidSpawnIds.RemoveAll(id => id <= spawnId); return Commit(next);
            }
        }

        public bool TryRecordFloor(long floor)
        {
            lock (Gate)
            {
                LastError = null;
                if (floor < 0L) { LastError = "Invalid castle floor."; return false; }
                // Not a new best: false, without an error.
                if (floor <= state.bestFloor) return false;
                var next = state.Clone(); next.bestFloor = floor; return Commit(next);
            }
        }

        /// <summary>
        /// Callers must hold Gate. Any refusal returns false and leaves state unchanged.
        /// </summary>
        bool Commit(ProfileFile next)
        {
            if (!CanPersist) { LastError = "Castle save is unavailable, invalid, or belongs to a newer version."; return false; }
            try
            {
                // The stored text is reread on every commit so that outside edits or a newer
                // version are noticed before overwriting.
                var current = backend.Read(SaveKey);
                var currentFile = Parse(current);
                // A newer schema seen at write time sets futureSchema, which refuses every later
                // write as well.
                if (currentFile != null && currentFile.schemaVersion > SchemaVersion)
                { futureSchema = true; LastError = "Newer castle save schema; writes refused."; return false; }
                // Optimistic check: the stored text must still match, ordinally, the text this
                // instance last loaded or wrote. Otherwise another writer changed it and a reload
                // is needed.
                if (!string.Equals(current, loadedJson, StringComparison.Ordinal))
                { LastError = "Castle profile changed; reload before saving."; return false; }
                // Checked before incrementing so the revision cannot wrap negative, which
                // IsSupported would reject.
                if (next.revision == long.MaxValue) { LastError = "Castle save revision capacity reached."; return false; }
                next.revision++;
                var json = JsonUtility.ToJson(next, true);
                backend.Write(SaveKey, json);
                // State and loadedJson change only after Write returns, keeping them in step with
                // storage.
                state = next;
                loadedJson = json;
                return true;
            }
            catch (Exception ex) when (IsStoreError(ex)) { LastError = ex.Message; return false; }
        }

        static HeroUpgrade Hero(ProfileFile file, string id)
        {
            // Unsupported IDs never match, even if a stray entry with that ID is in the list.
            if (!SupportedCharacter(id)) return null;
            return file.heroes.FirstOrDefault(h => h.catalogId == id);
        }

        static ProfileFile Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            VersionHeader header;
            try { header = JsonUtility.FromJson<VersionHeader>(json); }
            catch (ArgumentException) { return null; }
            if (header == null) return null;
            // For a newer schema the body is neither shape-checked nor parsed; only version and
            // kind are carried, so callers can detect it.
            if (header.schemaVersion > SchemaVersion) return new ProfileFile { schemaVersion = header.schemaVersion, kind = header.kind };
            // The shape check runs first because JsonUtility fills defaults for fields of the
            // wrong type.
            if (!ValidJsonShape(json)) return null;
            ProfileFile file;
            try { file = JsonUtility.FromJson<ProfileFile>(json); }
            catch (ArgumentException) { return null; }
            if (file == null) return null;
            file.schemaVersion = header.schemaVersion;
            file.kind = header.kind;
            return file;
        }

        static bool IsSupported(ProfileFile file)
        {
            // Accepts versions 1 through SchemaVersion, the exact kind, and nonnegative counters.
            // runId must be absent, or non-blank and within 128 characters, and the cursor -1 or
            // more. Campaign receipts must be within capacity, non-blank, at most 128 characters
            // and free of ordinal duplicates. Missing lists pass.
            return file != null && file.schemaVersion >= 1 && file.schemaVersion <= SchemaVersion &&
                   file.kind == "castle-progression" && file.walletCoins >= 0L && file.bestFloor >= 0L &&
                   file.revision >= 0L && (string.IsNullOrEmpty(file.runId) || (!string.IsNullOrWhiteSpace(file.runId) && file.runId.Length <= 128)) &&
                   file.retiredSpawnId >= -1L && (file.paidSpawnIds == null || file.paidSpawnIds.Count <= MaxRewardReceipts) &&
                   (file.paidCampaignReceipts == null ||
                    (CampaignReceiptCapacity(file.paidCampaignReceipts)
                    && file.paidCampaignReceipts.All(s => !string.IsNullOrWhiteSpace(s) && s.Length <= 128)
                    && file.paidCampaignReceipts.Distinct(StringComparer.Ordinal).Count() == file.paidCampaignReceipts.Count));
        }

        /// <summary>Rejects present but ill-typed fields before JsonUtility can coerce defaults.</summary>
        static bool ValidJsonShape(string json)
        {
            try
            {
                // Any syntax error throws FormatException, which is caught below as a failed
                // shape.
                var root = new JsonShapeReader(json).ReadDocument() as Dictionary<string, object>;
                // Absent fields pass, but present ones must have the right JSON type, and
                // schemaVersion must also fit in an int.
                if (root == null || !IntegerField(root, "schemaVersion", true) || !StringField(root, "kind") ||
                    !IntegerField(root, "revision") || !IntegerField(root, "walletCoins") || !IntegerField(root, "bestFloor") ||
                    !IntegerField(root, "retiredSpawnId") || !StringField(root, "runId")) return false;
                if (root.TryGetValue("heroes", out var heroesValue) && heroesValue != null)
                {
                    if (!(heroesValue is List<object> heroes)) return false;
                    foreach (var hero in heroes)
                    {
                        // Null hero entries are allowed here; Normalize skips them.
                        if (hero == null) continue;
                        if (!(hero is Dictionary<string, object> h) || !StringField(h, "catalogId") ||
                            !IntegerField(h, "damageLevel", true) || !IntegerField(h, "armorLevel", true)) return false;
                    }
                }
                if (root.TryGetValue("paidSpawnIds", out var paidValue) && paidValue != null)
                {
                    if (!(paidValue is List<object> paid)) return false;
                    // Spawn IDs must be integer literals within long range.
                    foreach (var value in paid) if (!IntegerValue(value, false)) return false;
                }
                if (root.TryGetValue("paidCampaignReceipts", out var campaignValue) && campaignValue != null)
                {
                    if (!(campaignValue is List<object> campaign) || campaign.Any(item => !(item is string))) return false;
                }
                return true;
            }
            catch (FormatException) { return false; }
        }

        /// <summary>
        /// An absent field or a JSON null counts as a valid string field.
        /// </summary>
        static bool StringField(Dictionary<string, object> fields, string name) { return !fields.TryGetValue(name, out var value) || value == null || value is string; }
        static bool IntegerField(Dictionary<string, object> fields, string name, bool small = false) { return !fields.TryGetValue(name, out var value) || IntegerValue(value, small); }
        static bool IntegerValue(object value, bool small)
        {
            // long.TryParse with only a leading sign rejects fractions and exponents: 12 and -3
            // pass, but 1.0, 1e3 and anything outside long range fail.
            if (!(value is JsonNumber n) || !long.TryParse(n.Text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var v)) return false;
            // small restricts fields stored as int: schemaVersion and hero levels.
            return !small || (v >= int.MinValue && v <= int.MaxValue);
        }

        /// <summary>
        /// Mutates the given file in place and returns it.
        /// </summary>
        static ProfileFile Normalize(ProfileFile file)
        {
            file.schemaVersion = SchemaVersion;
            file.kind = "castle-progression";
            file.revision = Math.Max(0L, file.revision);
            file.walletCoins = Math.Max(0L, file.walletCoins);
            file.bestFloor = Math.Max(0L, file.bestFloor);
            file.paidCampaignReceipts = file.paidCampaignReceipts ?? new List<string>();
            var byId = new Dictionary<string, HeroUpgrade>(StringComparer.Ordinal);
            // Starts from one level-0 entry per known character, so the result has exactly one
            // entry for each and drops unknown IDs.
            foreach (var id in MvpRunState.ImplementedHeroIds.Concat(PlayableInvaderIds)) byId.Add(id, new HeroUpgrade { catalogId = id });
            foreach (var h in file.heroes ?? new List<HeroUpgrade>()) if (h != null && SupportedCharacter(h.catalogId))
                {
                    var normalized = byId[h.catalogId];
                    // Levels clamp into 0 to max, and duplicate entries keep the highest; entries
                    // with damage 2 and 9 give min(5, 9) = 5, then max(2, 5) = 5.
                    normalized.damageLevel = Math.Max(normalized.damageLevel, Math.Max(0, Math.Min(MaxDamageLevel, h.damageLevel)));
                    normalized.armorLevel = Math.Max(normalized.armorLevel, Math.Max(0, Math.Min(MaxArmorLevel, h.armorLevel)));
                }
            // Sorting by ordinal ID gives a stable list order and so stable JSON output.
            file.heroes = byId.Values.OrderBy(h => h.catalogId, StringComparer.Ordinal).ToList();
            // A missing or invalid run ID discards the whole spawn ledger, since spawn receipts
            // belong to a run.
            if (string.IsNullOrWhiteSpace(file.runId) || file.runId.Length > 128)
            { file.runId = null; file.retiredSpawnId = -1L; file.paidSpawnIds = new List<long>(); }
            else
            {
                file.retiredSpawnId = Math.Max(-1L, file.retiredSpawnId);
                // Drops negatives and IDs already covered by the cursor, removes duplicates and
                // sorts ascending.
                file.paidSpawnIds = (file.paidSpawnIds ?? new List<long>()).Where(id => id >= 0L && id > file.retiredSpawnId).Distinct().OrderBy(id => id).ToList();
            }
            return file;
        }

        static bool IsStoreError(Exception ex)
        {
            // These exceptions count as recoverable storage or parse failures; any other exception
            // reaches the caller.
            return ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException ||
                   ex is ArgumentException || ex is NotSupportedException || ex is InvalidOperationException || ex is PlayerPrefsException;
        }

        [Serializable] sealed class HeroUpgrade
        {
            public string catalogId;
            public int damageLevel;
            public int armorLevel;
            public HeroUpgrade Clone() { return new HeroUpgrade { catalogId = catalogId, damageLevel = damageLevel, armorLevel = armorLevel }; }
        }

        /// <summary>
        /// Read first so the version and kind can be checked before the rest of the file is parsed.
        /// </summary>
        [Serializable] sealed class VersionHeader { public int schemaVersion; public string kind; }
        [Serializable] sealed class ProfileFile
        {
            public int schemaVersion = SchemaVersion;
            public string kind = "castle-progression";
            /// <summary>
            /// Bumped once per successful Commit.
            /// </summary>
            public long revision;
            public long walletCoins;
            public long bestFloor;
            public List<HeroUpgrade> heroes = new List<HeroUpgrade>();
            public string runId;
            /// <summary>
            /// Inclusive cursor: every spawn ID at or below it counts as paid or retired, and -1
            /// means none.
            /// </summary>
            public long retiredSpawnId = -1L;
            public List<long> paidSpawnIds = new List<long>();
            public List<string> paidCampaignReceipts = new List<string>();
            /// <summary>
            /// Deep copy: the lists and hero entries are new objects, so mutators can edit the
            /// clone without touching the committed state.
            /// </summary>
            public ProfileFile Clone() { return new ProfileFile { schemaVersion = schemaVersion, kind = kind, revision = revision, walletCoins = walletCoins, bestFloor = bestFloor, heroes = heroes.Select(h => h.Clone()).ToList(), runId = runId, retiredSpawnId = retiredSpawnId, paidSpawnIds = new List<long>(paidSpawnIds), paidCampaignReceipts = new List<string>(paidCampaignReceipts) }; }
        }
        /// <summary>Preserves the original number text for the local shape preflight.</summary>
        sealed class JsonNumber { public readonly string Text; public JsonNumber(string text) { Text = text; } }
        /// <summary>
        /// Strict recursive-descent reader used only to check types. Objects become ordinal
        /// dictionaries, arrays become lists and numbers keep their text.
        /// </summary>
        sealed class JsonShapeReader
        {
            readonly string json; int position;
            public JsonShapeReader(string json) { this.json = json; }
            /// <summary>
            /// Anything after the first value except whitespace is rejected.
            /// </summary>
            public object ReadDocument() { var value = Value(0); White(); if (position != json.Length) throw new FormatException("Trailing JSON content."); return value; }
            object Value(int depth)
            {
                // The depth cap keeps deeply nested input from exhausting the call stack.
                if (depth > 32) throw new FormatException("JSON nesting limit.");
                White(); if (position >= json.Length) throw new FormatException("Missing JSON value.");
                var c = json[position];
                if (c == '"') return String();
                if (c == '{')
                {
                    position++; White(); var result = new Dictionary<string, object>(StringComparer.Ordinal);
                    if (Take('}')) return result;
                    while (true)
                    {
                        White(); if (position >= json.Length || json[position] != '"') throw new FormatException("Missing JSON key.");
                        var key = String(); White(); Require(':');
                        // Duplicate keys are refused outright, so the type check and JsonUtility
                        // cannot each see a different copy.
                        if (result.ContainsKey(key)) throw new FormatException("Duplicate JSON key.");
                        result.Add(key, Value(depth + 1)); White(); if (Take('}')) return result; Require(',');
                    }
                }
                if (c == '[')
                {
                    position++; White(); var result = new List<object>(); if (Take(']')) return result;
                    while (true) { result.Add(Value(depth + 1)); White(); if (Take(']')) return result; Require(','); }
                }
                if (c == 'n') { Literal("null"); return null; }
                if (c == 't') { Literal("true"); return true; }
                if (c == 'f') { Literal("false"); return false; }
                // Anything else is tried as a number; a start that is not a digit fails in Digits.
                return Number();
            }
            JsonNumber Number()
            {
                var start = position; Take('-');
                // JSON forbids leading zeros: 0 and 0.5 pass, but 01 throws.
                if (Take('0')) { if (Digit()) throw new FormatException("Leading JSON zero."); }
                else Digits();
                if (Take('.')) Digits();
                // The exponent sign is optional: e5, e+5 and e-5 are all accepted.
                if (Take('e') || Take('E')) { if (!Take('+')) Take('-'); Digits(); }
                return new JsonNumber(json.Substring(start, position - start));
            }
            void Digits() { var start = position; while (Digit()) position++; if (position == start) throw new FormatException("Missing JSON digit."); }
            bool Digit() { return position < json.Length && json[position] >= '0' && json[position] <= '9'; }
            string String()
            {
                Require('"'); var text = new StringBuilder();
                while (position < json.Length)
                {
                    var c = json[position++];
                    if (c == '"') return text.ToString();
                    // Raw control characters must be escaped inside JSON strings.
                    if (c < 0x20) throw new FormatException("JSON string control character.");
                    if (c != '\\') { text.Append(c); continue; }
                    if (position >= json.Length) throw new FormatException("Missing JSON escape.");
                    c = json[position++];
                    switch (c)
                    {
                        case '"': case '\\': case '/': text.Append(c); break;
                        case 'b': text.Append('\b'); break; case 'f': text.Append('\f'); break; case 'n': text.Append('\n'); break;
                        case 'r': text.Append('\r'); break; case 't': text.Append('\t'); break;
                        case 'u':
                            ushort code;
                            // Exactly four hex digits are required; each escape is appended as one
                            // UTF-16 unit, so a surrogate pair comes from two escapes.
                            if (position + 4 > json.Length || !ushort.TryParse(json.Substring(position, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) throw new FormatException("Invalid JSON unicode escape.");
                            text.Append((char)code); position += 4; break;
                        default: throw new FormatException("Invalid JSON escape.");
                    }
                }
                throw new FormatException("Unterminated JSON string.");
            }
            void Literal(string text) { if (position + text.Length > json.Length || string.CompareOrdinal(json, position, text, 0, text.Length) != 0) throw new FormatException("Invalid JSON literal."); position += text.Length; }
            /// <summary>
            /// Only the four JSON whitespace characters are skipped.
            /// </summary>
            void White() { while (position < json.Length && (json[position] == ' ' || json[position] == '\t' || json[position] == '\r' || json[position] == '\n')) position++; }
            bool Take(char value) { if (position >= json.Length || json[position] != value) return false; position++; return true; }
            void Require(char value) { if (!Take(value)) throw new FormatException("Missing JSON separator."); }
        }
    }
}
