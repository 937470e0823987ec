/*
 * Sends coin claims, wallet snapshot reads and upgrade spends to a backend as JSON POST requests,
 * and reports progress through repeated calls rather than by awaiting. Each public method builds
 * or reuses a Pending record under a stable key, uses Poll to start the send or retry it, and on a
 * later call checks the completed response before updating the cached snapshot. Snapshots are
 * shared per owner and map, so claims and spends change the same object that Cached returns.
 * ConfigureSpendJournal must run before UpgradeOrPoll, which persists each spend to the journal
 * before sending it. StopAsync cancels all requests, waits for them and disposes the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Syvotix.Online;
using Syvotix.Progression;

namespace Syvotix {
/// <summary>Player-thread producer/poller only; no Unity API reaches the worker tasks.</summary>
public sealed class DedicatedFiniteWalletAdapter {
    /// <summary>
    /// Set up once in the constructor with the base address, an eight-second timeout and the
    /// internal key header, which every request then carries.
    /// </summary>
    private readonly HttpClient client;
    /// <summary>
    /// Linked into every request deadline, and after StopAsync cancels it Poll no longer starts any
    /// send.
    /// </summary>
    private readonly CancellationTokenSource shutdown = new CancellationTokenSource();
    private readonly string policyVersion;
    /// <summary>
    /// Keyed by map and drop id joined with a pipe, and ToDictionary throws if two proofs share
    /// that pair.
    /// </summary>
    private readonly Dictionary<string, CampaignUpgradeSourceProof> sources;
    /// <summary>
    /// Keyed by collection event id, and nothing here removes entries, so the 4416 cap below counts
    /// every claim ever seen.
    /// </summary>
    private readonly Dictionary<string, Pending> claims = new Dictionary<string, Pending>();
    /// <summary>
    /// Keyed by owner and map, and the only removal happens after a 409 spend conflict.
    /// </summary>
    private readonly Dictionary<string, Pending> reads = new Dictionary<string, Pending>();
    private readonly Dictionary<string, DedicatedFiniteWalletSnapshot> snapshots = new Dictionary<string, DedicatedFiniteWalletSnapshot>();
    /// <summary>
    /// Keyed by owner and operation id, so the same spend polls one Pending record across calls.
    /// </summary>
    private readonly Dictionary<string, Pending> spends = new Dictionary<string, Pending>();
    /// <summary>
    /// Each failure overwrites this, and success never clears it.
    /// </summary>
    public string LastError { get; private set; }

    /// <summary>
    /// Throws ArgumentException unless the backend is an absolute http or https URI, the key is not
    /// blank, the policy passes Token and exactly 1104 proofs are given, none of them null.
    /// </summary>
    public DedicatedFiniteWalletAdapter(Uri privateBackend, string internalKey, string reviewedPolicy,
        CampaignUpgradeSourceProof[] pinnedSources, HttpMessageHandler handler = null) {
        if (privateBackend == null || !privateBackend.IsAbsoluteUri ||
            (privateBackend.Scheme != "http" && privateBackend.Scheme != "https") ||
            string.IsNullOrWhiteSpace(internalKey) || !Token(reviewedPolicy) ||
            pinnedSources == null || pinnedSources.Length != 1104 ||
            pinnedSources.Any(s => s == null)) throw new ArgumentException("Invalid reviewed wallet transport.");
        DedicatedFiniteSourceTable.Validate(pinnedSources);
        policyVersion = reviewedPolicy;
        sources = pinnedSources.ToDictionary(s => s.map + "|" + s.dropId);
        // A handler passed by the caller is used as it is, and only the default handler has its
        // proxy disabled.
        client = new HttpClient(handler ?? new HttpClientHandler { UseProxy = false }) {
            BaseAddress = privateBackend, Timeout = TimeSpan.FromSeconds(8d)
        };
        client.DefaultRequestHeaders.Add("X-Internal-Key", internalKey);
    }

    /// <summary>
    /// Accepts 1 to 128 characters, each a letter, a digit, '-', '_' or '.', for example
    /// "policy-v2.1", and rejects "a b" because of its space.
    /// </summary>
    private static bool Token(string s) {
        return !string.IsNullOrWhiteSpace(s) && s.Length <= 128 &&
            s.All(c => char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.');
    }
    /// <summary>
    /// Backslashes are escaped before quotes so the escapes added for quotes are not doubled, and
    /// a"b becomes "a\"b" while null becomes a bare JSON null.
    /// </summary>
    private static string Q(string s) { return s == null ? "null" : "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
    private static string B(bool value) { return value ? "true" : "false"; }

    /// <summary>
    /// Carries the HTTP status so the catch blocks can tell 4xx rejections, which park an
    /// operation, from other failures, which retry.
    /// </summary>
    private sealed class BackendRejected : IOException {
        public readonly int Status;
        public BackendRejected(int status) : base("Wallet backend rejected: " + status) { Status = status; }
    }

    private async Task<string> Send(string path, string body) {
        // The linked deadline cancels after eight seconds or on shutdown and covers the header
        // wait and every body read.
        using (CancellationTokenSource deadline = CancellationTokenSource.CreateLinkedTokenSource(shutdown.Token)) {
            deadline.CancelAfter(TimeSpan.FromSeconds(8d));
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, path)) {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                // Reading only the headers first lets the body be read by hand against a size
                // limit.
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, deadline.Token).ConfigureAwait(false)) {
                    if (!response.IsSuccessStatusCode) throw new BackendRejected((int)response.StatusCode);
                    using (Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false)) {
                        // The buffer is one byte over the 32768-byte limit: a 32768-byte body
                        // fills to 32768 and then reads 0 and passes, while any longer body fills
                        // all 32769 bytes and fails the next check.
                        byte[] buffer = new byte[32769]; int count = 0, n = 0;
                        while (count < buffer.Length && (n = await stream.ReadAsync(buffer, count, buffer.Length - count, deadline.Token).ConfigureAwait(false)) > 0) count += n;
                        if (count > 32768) throw new IOException("Wallet response bound.");
                        // Strict decoding throws on invalid UTF-8, and that error reaches the
                        // callers' catch blocks through the task.
                        return new UTF8Encoding(false, true).GetString(buffer, 0, count);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true once the record is accepted or its task has finished, whether it succeeded or
    /// failed, and false while it waits, backs off or is parked, so callers must read the task
    /// result themselves.
    /// </summary>
    private bool Poll(Pending p, string path) {
        if (p.accepted) return true;
        if (p.task == null) {
            // A new record has the default retry time and sends at once, while DateTime.MaxValue
            // parks it until the process restarts.
            if (DateTime.UtcNow < p.retry || shutdown.IsCancellationRequested) return false;
            // Nothing resets attempts, so after five sends the record stays parked and only this
            // error message is left behind.
            if (p.attempts >= 5) { LastError = "Wallet event parked after five transport attempts; exact operator retry required."; return false; }
            p.attempts++;
            p.task = Send(path, p.body);
            return false;
        }
        // A faulted task also counts as completed, and its exception comes back when the caller
        // calls GetResult.
        if (!p.task.IsCompleted) return false;
        return true;
    }

    /// <summary>
    /// Returns the live cached object, so later claim and spend updates show up in what callers
    /// already hold.
    /// </summary>
    public DedicatedFiniteWalletSnapshot Cached(string owner, string map) {
        DedicatedFiniteWalletSnapshot value;
        return snapshots.TryGetValue(owner + "|" + map, out value) ? value : null;
    }
    public bool SourceDepleted(string owner, string map, string source) {
        DedicatedFiniteWalletSnapshot snapshot = Cached(owner, map);
        return snapshot != null && snapshot.depletedSourceIds != null && snapshot.depletedSourceIds.Contains(source);
    }
    /// <summary>
    /// Returns true at once when a snapshot is cached, and otherwise queues or polls one read per
    /// owner and map, validating the response before caching it.
    /// </summary>
    public bool EnsureSnapshot(TrustedCampaignCollection context, string configurationHash) {
        if (!TrustedRoomConfiguration.Hash(configurationHash)) return false;
        string key = context.admittedProfileId + "|" + context.map;
        if (Cached(context.admittedProfileId, context.map) != null) return true;
        Pending p;
        if (!reads.TryGetValue(key, out p)) {
            // Accepted reads stay in the dictionary, so the 276 limit covers finished reads as
            // well as pending ones.
            if (reads.Count >= 276) return false;
            p = new Pending { body = "{\"ownerUserId\":" + Q(context.admittedProfileId) + ",\"generation\":" + context.generation + ",\"leaseId\":" + Q(context.leaseId) + ",\"contentVersion\":" + Q(context.contentVersion) + ",\"configurationHash\":" + Q(configurationHash) + ",\"series\":" + Q(context.series) + ",\"level\":" + Q(context.map) + "}" };
            reads.Add(key, p);
        }
        // The room id is placed into the path as given.
        if (!Poll(p, "/internal/rooms/" + context.roomId + "/wallet-snapshot")) return false;
        try {
            DedicatedFiniteWalletSnapshot s = JsonUtility.FromJson<DedicatedFiniteWalletSnapshot>(p.task.GetAwaiter().GetResult());
            // Rejects wrong series or level, a balance above 32320, earnings over their budgets,
            // more than 16 depleted ids or duplicates, ids from unpinned sources, and entitlements
            // of any kind except damage (rank at most 5) or armor (rank at most 3) or that repeat
            // a kind and target.
            if (s == null || s.economySeries != context.series || s.levelId != context.map || s.balance < 0L || s.balance > 32320L || s.revision < 0L
                || s.seriesEarned < 0 || s.seriesEarned > 32320 || s.levelEarned < 0
                || s.levelEarned > CampaignUpgradeCoinBudget.MapAmount(CampaignUpgradeCoinBudget.MapIndex(context.map))
                || s.depletedSourceIds == null || s.depletedSourceIds.Length > 16
                || s.depletedSourceIds.Distinct().Count() != s.depletedSourceIds.Length
                || s.depletedSourceIds.Any(id => !sources.Values.Any(v => v.map == context.map && v.sourceId == id))
                || s.entitlements == null || s.entitlements.Length > 64
                || s.entitlements.Any(e => e == null || !CastleProgression.SupportedCharacter(e.targetId)
                    || e.rank < 0 || (e.kind == "damage" ? e.rank > 5 : e.kind == "armor" ? e.rank > 3 : true))
                || s.entitlements.Select(e => e.kind + "|" + e.targetId).Distinct().Count() != s.entitlements.Length) throw new IOException("Malformed authoritative wallet snapshot.");
            snapshots[key] = s;
            p.accepted = true;
            return true;
        } catch (Exception e) when (!(e is OutOfMemoryException)) {
            LastError = e.Message; p.task = null;
            p.retry = e is BackendRejected status && status.Status >= 400 && status.Status < 500 ? DateTime.MaxValue : DateTime.UtcNow.AddSeconds(2d);
            return false;
        }
    }
    /// <summary>
    /// Only a GUID event id whose map and drop resolve to a pinned proof with the same source id is
    /// sent.
    /// </summary>
    public bool CommitOrPoll(TrustedCampaignCollectionEnvelope e) {
        if (e == null || e.collection == null || !Guid.TryParse(e.collectionEventId, out _)) return false;
        TrustedCampaignCollection c = e.collection;
        CampaignUpgradeSourceProof source;
        if (!sources.TryGetValue(c.map + "|" + c.dropId, out source) || source.sourceId != c.sourceId) return false;
        Pending p;
        if (!claims.TryGetValue(e.collectionEventId, out p)) {
            // Refuses new claims once 4416 are retained or 16 requests are still running, while
            // claims already known keep polling.
            if (claims.Count >= 4416
                || claims.Values.Count(x => x.task != null && !x.task.IsCompleted) >= 16) return false;
            // The body is built once and resent unchanged on every retry, with the event id used
            // as both the claim id and the source event id.
            p = new Pending { body =
                "{\"claimId\":" + Q(e.collectionEventId) + ",\"sourceEventId\":" + Q(e.collectionEventId) +
                ",\"userId\":" + Q(c.admittedProfileId) + ",\"roomId\":" + Q(c.roomId) + ",\"generation\":" + c.generation +
                ",\"leaseId\":" + Q(c.leaseId) + ",\"contentVersion\":" + Q(c.contentVersion) +
                ",\"economySeries\":" + Q(c.series) + ",\"policyVersion\":" + Q(policyVersion) +
                ",\"levelId\":" + Q(c.map) + ",\"sourceId\":" + Q(c.sourceId) +
                ",\"sourceTableSha256\":" + Q(c.sourceTableSha256) + ",\"dropId\":" + Q(c.dropId) +
                ",\"collectorActorId\":" + Q(c.collectorActorId) + ",\"botCollector\":" + B(c.botCollector) +
                ",\"controllerProfileId\":" + Q(string.IsNullOrEmpty(c.controllerProfileId) ? null : c.controllerProfileId) +
                ",\"simulationTick\":" + c.simulationTick + "}" };
            claims.Add(e.collectionEventId, p);
        }
        if (!Poll(p, "/internal/rooms/" + c.roomId + "/coin-claims")) return false;
        // Skips parsing again after acceptance, because the task result has already been checked.
        if (p.accepted) return true;
        try {
            DedicatedFiniteClaimReceipt r = JsonUtility.FromJson<DedicatedFiniteClaimReceipt>(p.task.GetAwaiter().GetResult());
            // The awarded amount must equal the pinned source amount on a first claim and be zero
            // otherwise, so a source of 5 coins must report 5 and then 0 on repeats.
            if (r == null || r.claimId != e.collectionEventId || r.economySeries != c.series || r.levelId != c.map
                || r.sourceId != c.sourceId || r.awarded != (r.firstClaim ? source.amount : 0)
                || r.walletBalance < 0L || r.walletBalance > 32320L || r.walletRevision < 0L)
                throw new IOException("Malformed durable claim acknowledgement.");
            p.accepted = true;
            DedicatedFiniteWalletSnapshot snapshot = Cached(c.admittedProfileId, c.map);
            if (snapshot != null) {
                // The source is marked depleted even when the claim was not the first, and
                // Distinct keeps the array free of repeats.
                snapshot.depletedSourceIds = snapshot.depletedSourceIds.Concat(new[] { c.sourceId }).Distinct().ToArray();
                // A receipt older than the cached revision does not roll back the balance.
                if (r.walletRevision >= snapshot.revision) {
                    snapshot.balance = r.walletBalance;
                    snapshot.revision = r.walletRevision;
                }
            }
            return true;
        } catch (Exception error) when (!(error is OutOfMemoryException)) {
            LastError = error.Message; p.task = null;
            p.retry = error is BackendRejected status && status.Status >= 400 && status.Status < 500 ? DateTime.MaxValue : DateTime.UtcNow.AddSeconds(2d);
            return false;
        }
    }

    private sealed class Pending {
        public Task<string> task;
        public DateTime retry;
        public string body;
        public bool accepted;
        public int attempts;
    }
    /// <summary>
    /// Stores the rank, cost and wallet revision from when the spend was journaled, so the receipt
    /// can be checked against them after a restart.
    /// </summary>
    [Serializable] private sealed class SpendEntry { public string id, owner, kind, target, body; public int expectedRank, cost; public long expectedRevision; public bool acknowledged; }
    [Serializable] private sealed class SpendState { public int schema = 1; public List<SpendEntry> entries = new List<SpendEntry>(); }
    [Serializable] private sealed class SpendReceipt { public string operationId, kind, targetId; public int rank, cost; public long walletBalance, walletRevision; }
    private const string SpendKey = "finite-upgrade-spend-journal.json";
    private IMvpSaveBackend spendBackend;
    private SpendState spendState;
    /// <summary>
    /// The raw journal text as last read or written here, which SaveSpend compares against storage
    /// to notice outside changes.
    /// </summary>
    private string spendLoaded;
    /// <summary>
    /// Can be set only once, and a journal that fails validation throws without setting the
    /// backend, so UpgradeOrPoll keeps returning false.
    /// </summary>
    public void ConfigureSpendJournal(IMvpSaveBackend durableBackend) {
        if (spendBackend != null || durableBackend == null) throw new InvalidOperationException("Spend journal required once.");
        spendLoaded = durableBackend.Read(SpendKey);
        spendState = spendLoaded == null ? new SpendState() : JsonUtility.FromJson<SpendState>(spendLoaded);
        if (spendState == null || spendState.schema != 1 || spendState.entries == null || spendState.entries.Count > 128
            || spendState.entries.Any(e => e == null || !Guid.TryParse(e.id, out _) || !Guid.TryParse(e.owner, out _) || e.body == null || e.body.Length > 8192)
            || spendState.entries.Select(e => e.owner + "|" + e.id).Distinct().Count() != spendState.entries.Count)
            throw new IOException("Invalid spend journal; retained.");
        spendBackend = durableBackend;
    }
    /// <summary>
    /// Refuses to write if the stored text has changed since it was last read or written here, and
    /// adopts the new state only after the write returns.
    /// </summary>
    private void SaveSpend(SpendState next) {
        if (spendBackend.Read(SpendKey) != spendLoaded) throw new IOException("Spend journal changed; recover before retry.");
        string json = JsonUtility.ToJson(next);
        spendBackend.Write(SpendKey, json); spendLoaded = json; spendState = next;
    }
    /// <summary>
    /// Returns 0 when there is no cached snapshot or no matching entitlement.
    /// </summary>
    public int Rank(string owner, string map, string kind, string target) {
        DedicatedFiniteWalletSnapshot snapshot = Cached(owner, map);
        return snapshot?.entitlements?.FirstOrDefault(e => e.kind == kind && e.targetId == target)?.rank ?? 0;
    }
    /// <summary>
    /// Needs a journal, a GUID operation id, a supported target, a damage or armor kind and a
    /// cached snapshot, and then journals the spend, sends it and checks the receipt before marking
    /// it acknowledged.
    /// </summary>
    public bool UpgradeOrPoll(TrustedCampaignCollection c, string configurationHash, string operationId, string kind, string target) {
        if (spendBackend == null || !Guid.TryParse(operationId, out _) || !CastleProgression.SupportedCharacter(target)
            || kind != "damage" && kind != "armor" || !EnsureSnapshot(c, configurationHash)) return false;
        DedicatedFiniteWalletSnapshot snapshot = Cached(c.admittedProfileId, c.map);
        string key = c.admittedProfileId + "|" + operationId;
        // Looking the entry up in the journal lets a spend written before a restart be resent
        // instead of charged again.
        SpendEntry entry = spendState.entries.FirstOrDefault(e => e.owner == c.admittedProfileId && e.id == operationId);
        try {
            // Reusing an operation id for a different kind or target fails without sending
            // anything.
            if (entry != null && (entry.kind != kind || entry.target != target)) throw new IOException("Upgrade operation identity conflict.");
            if (entry?.acknowledged == true) return true;
            if (entry == null) {
                int rank = Rank(c.admittedProfileId, c.map, kind, target);
                // Cost depends on the current rank, so damage rank 2 costs 80 and armor rank 1
                // needs a balance of at least 90.
                int[] cost = kind == "damage" ? new[] { 20, 40, 80, 160, 320 } : new[] { 30, 90, 270 };
                // Rank at or above the table length means maxed out; both a low balance and a
                // journal full of unacknowledged entries refuse without writing anything.
                if (rank < 0 || rank >= cost.Length || snapshot.balance < cost[rank]
                    || spendState.entries.Count(e => !e.acknowledged) >= 128) return false;
                entry = new SpendEntry { id = operationId, owner = c.admittedProfileId, kind = kind, target = target,
                    expectedRank = rank, cost = cost[rank], expectedRevision = snapshot.revision,
                    body = "{\"operationId\":" + Q(operationId) + ",\"expectedRevision\":" + snapshot.revision +
                        ",\"ownerUserId\":" + Q(c.admittedProfileId) + ",\"generation\":" + c.generation +
                        ",\"leaseId\":" + Q(c.leaseId) + ",\"contentVersion\":" + Q(c.contentVersion) +
                        ",\"configurationHash\":" + Q(configurationHash) + ",\"series\":" + Q(c.series) +
                        ",\"level\":" + Q(c.map) + ",\"kind\":" + Q(kind) + ",\"targetId\":" + Q(target) +
                        ",\"expectedRank\":" + rank + "}" };
                // The JSON round trip produces a separate copy, so spendState changes only if
                // SaveSpend succeeds.
                SpendState next = JsonUtility.FromJson<SpendState>(JsonUtility.ToJson(spendState));
                while (next.entries.Count >= 128) next.entries.RemoveAt(next.entries.FindIndex(e => e.acknowledged));
                next.entries.Add(entry);
                // The journal is written before the request starts, so an interrupted spend can be
                // resent with the same body.
                SaveSpend(next);
            }
            Pending p;
            if (!spends.TryGetValue(key, out p)) {
                p = new Pending { body = entry.body };
                spends.Add(key, p);
            }
            if (!Poll(p, "/internal/rooms/" + c.roomId + "/wallet-upgrade-spend")) return false;
            // GetResult rethrows a transport or status failure, and the catch below handles it.
            SpendReceipt r = JsonUtility.FromJson<SpendReceipt>(p.task.GetAwaiter().GetResult());
            // The receipt must show exactly one step: if rank 2 was expected at revision 10, it
            // must report rank 3, revision 11 and the journaled cost.
            if (r == null || r.operationId != entry.id || r.kind != kind || r.targetId != target || r.rank != entry.expectedRank + 1
                || r.cost != entry.cost || r.walletRevision != entry.expectedRevision + 1L || r.walletBalance < 0L || r.walletBalance > 32320L)
                throw new IOException("Upgrade receipt mismatch.");
            // The acknowledgement is saved before the snapshot changes, so a failed save leaves
            // the spend open to poll again.
            SpendState acknowledged = JsonUtility.FromJson<SpendState>(JsonUtility.ToJson(spendState));
            acknowledged.entries.Single(e => e.id == entry.id && e.owner == entry.owner).acknowledged = true;
            SaveSpend(acknowledged);
            // Replaces any existing entitlement for this kind and target with the new rank from
            // the receipt.
            DedicatedFiniteEntitlement[] applied = snapshot.entitlements.Where(e => e.kind != kind || e.targetId != target)
                .Concat(new[] { new DedicatedFiniteEntitlement { kind = kind, targetId = target, rank = r.rank } }).ToArray();
            snapshot.entitlements = applied;
            if (r.walletRevision >= snapshot.revision) { snapshot.balance = r.walletBalance; snapshot.revision = r.walletRevision; }
            p.accepted = true;
            return true;
        } catch (Exception error) when (!(error is OutOfMemoryException)) {
            LastError = error.Message;
            if (spends.TryGetValue(key, out Pending pending)) {
                pending.task = null; pending.accepted = false;
                // A 4xx response, including 409, parks this operation for good, and other failures
                // wait two seconds.
                pending.retry = error is BackendRejected status && status.Status >= 400 && status.Status < 500 ? DateTime.MaxValue : DateTime.UtcNow.AddSeconds(2d);
                // On a conflict the cached snapshot and its finished read are dropped, so the next
                // EnsureSnapshot fetches fresh wallet state.
                if (error is BackendRejected conflict && conflict.Status == 409) {
                    string mapKey = c.admittedProfileId + "|" + c.map;
                    snapshots.Remove(mapKey);
                    reads.Remove(mapKey);
                }
            }
            return false;
        }
    }
    /// <summary>
    /// Cancels every request, waits for the tasks that were started, and records any failure,
    /// including cancellation, in LastError before disposing the client and the token source.
    /// </summary>
    public async Task StopAsync() {
        shutdown.Cancel();
        Task<string>[] work = claims.Values.Concat(reads.Values).Concat(spends.Values).Where(p => p.task != null).Select(p => p.task).ToArray();
        try { await Task.WhenAll(work).ConfigureAwait(false); }
        catch (Exception error) when (!(error is OutOfMemoryException)) { LastError = error.Message; }
        finally { client.Dispose(); shutdown.Dispose(); }
    }
}
}
