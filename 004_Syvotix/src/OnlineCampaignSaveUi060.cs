/*
 * Connects a signed-in player's campaign saves to a durable account cache, a separate local store
 * and an HTTP adapter, and reduces every outcome to one UI state value. Configure builds the
 * adapter, journal and save coordinator, then seeds per-slot snapshots and any cached slot
 * metadata. Update pumps the coordinator each frame, but only while the session is a writable
 * non-guest one. When the observed owner, guest status or identity epoch changes, the component
 * takes a new process-wide session epoch and cancels in-flight work. Asynchronous callbacks
 * compare the epoch they captured with the current one, so replies from an earlier session are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Syvotix.Online.Client;
using Syvotix.Progression;
namespace Syvotix
{
    public sealed class OnlineCampaignSaveUi060:MonoBehaviour,ICampaignAccountContext
    {
        /// <summary>
        /// Static, so it is shared by every instance and session epochs never repeat within the
        /// process. SyncIdentity throws at long.MaxValue instead of letting the counter wrap.
        /// </summary>
        private static long nextEpoch;
        /// <summary>
        /// These hold the identity snapshot that SyncIdentity last accepted. A new epoch is taken
        /// only when one of them differs. observedGuest starts true, so an unconfigured component
        /// counts as a guest.
        /// </summary>
        private OnlineClientIdentity identity;private Guid observedOwner;private bool observedGuest=true;private long observedIdentityEpoch;
        /// <summary>
        /// Configure requires accountCache to implement ICampaignAccountDurableBackend060 and to be
        /// a different object from localStore.
        /// </summary>
        private IMvpSaveBackend accountCache,localStore;private IAuthenticatedCampaignSaveSource source;
        private CampaignSaveHttpAdapter060 adapter;
        private CampaignAccountJournal journal;
        private AccountCampaignRestoreLease lease;
        public CampaignAccountSaveCoordinator Saves{get;private set;}
        public Guid Owner{get;private set;}public long SessionEpoch{get;private set;}
        /// <summary>
        /// Owner is Guid.Empty for guests, so this check fails for them even if the other
        /// conditions hold. The check also fails once the source reports a different authenticated
        /// owner.
        /// </summary>
        public bool IsAuthenticatedNonGuest=>identity&&identity.HasProfile&&!identity.IsGuest&&Owner!=Guid.Empty&&source!=null&&source.AuthenticatedOwner==Owner;
        public bool CanChangeAccount=>IsAuthenticatedNonGuest&&(accountCache as ICampaignAccountDurableBackend060)?.CanWrite==true;
        public string CacheWriteStatus=>(accountCache as ICampaignAccountDurableBackend060)?.WriteStatus??"Account cache unavailable";
        /// <summary>
        /// The adapter is tried first. The fallback accepts a remote only if the cached snapshot
        /// for its slot has a version with the same revision, hash and state, and the remote also
        /// passes the typed whole-save check.
        /// </summary>
        public bool VerifyRemote(CampaignSaveVersion remote)
        {
            if(!IsAuthenticatedNonGuest||remote==null||remote.Key.Owner!=Owner)return false;
            if(adapter!=null&&adapter.VerifyRemote(remote))return true;
            return snapshots.TryGetValue(remote.Key.StorageKey,out CampaignAccountJournalState state)&&
                state.Remotes.Any(v=>v.Revision==remote.Revision&&v.Sha256==remote.Sha256&&v.SameState(remote))&&
                Typed(remote);
        }
        /// <summary>
        /// Only a RegularCampaignAccountSource060 source can pass. Any exception during validation
        /// counts as invalid rather than propagating.
        /// </summary>
        private bool Typed(CampaignSaveVersion version)
        {
            try{return source is RegularCampaignAccountSource060 regular&&regular.ValidateWholeSave(version.Key,regular.WireLabel(version),version.Payload);}
            catch{return false;}
        }
        /// <summary>
        /// Every campaign other than "heroes" gets the invaders label.
        /// </summary>
        private string Format(CampaignSaveKey key)=>key.Campaign=="heroes"?heroesLabel:invadersLabel;
        /// <summary>
        /// Shared precondition for slot operations: the session must be authenticated, the key must
        /// belong to the current Owner, and the coordinator must exist.
        /// </summary>
        private void KeyGuard(CampaignSaveKey key)
        {
            if(!IsAuthenticatedNonGuest||key==null||key.Owner!=Owner||Saves==null)throw new InvalidOperationException("Account context unavailable.");
        }
        internal void SetUiState060(AccountSaveUiState060 state){uiState=state;}
        internal void StopForAttachment060(){Cleanup();}
internal string VisibleStatus060(bool russian){return AccountCampaignSavePresentation060.State(uiState,russian);}
        /// <summary>
        /// A slot with no cached snapshot yields an empty state (all three parts null) rather than
        /// failing.
        /// </summary>
        internal CampaignAccountJournalState Snapshot060(CampaignSaveKey key)
        {
            KeyGuard(key);
return snapshots.TryGetValue(key.StorageKey,out var state)?state:new CampaignAccountJournalState(null,null,null);
        }
        internal string SlotStatus060(CampaignSaveKey key,bool russian)
=>AccountCampaignSavePresentation060.Slot(Snapshot060(key),ownerChosen.Contains(key.StorageKey),russian);
        internal string Summary060(CampaignSaveVersion remote,bool russian)
=>presentation.Summary(remote,russian);
        /// <summary>
        /// One cache entry per owner. The key embeds the first 32 characters of the hash of
        /// "slotmetadata/" plus the owner, so different owners never share metadata.
        /// </summary>
        private string MetadataCacheKey=>"account-"+Owner.ToString("N")+"-apply-"+CampaignSaveVersion.Hash("slotmetadata/"+Owner.ToString("N")).Substring(0,32)+"-source-slotmetadata.json";
        /// <summary>
        /// Replaces the whole dictionary. Entries are keyed with the current Owner, so a list with
        /// duplicate namespace/slot pairs keeps the last one.
        /// </summary>
        private void RememberMetadata(CampaignSaveSlotList060 list)
        {
            metadata.Clear();
            foreach(CampaignSaveMetadata060 meta in list.slots)
                metadata[new CampaignSaveKey(Owner,meta.@namespace,meta.slot).StorageKey]=meta;
        }
        /// <summary>
        /// The timestamp is shown in UTC as day.month.year hours:minutes, followed by the slot's
        /// revision.
        /// </summary>
        internal string Metadata060(CampaignSaveKey key,bool russian)
        {
            if(!metadata.TryGetValue(key.StorageKey,out CampaignSaveMetadata060 meta))
                return russian?"Дата копии неизвестна":"Snapshot date unavailable";
            DateTimeOffset.TryParse(meta.updatedAt,CultureInfo.InvariantCulture,DateTimeStyles.None,out DateTimeOffset time);
            return (russian?"Снимок ":"Snapshot ")+time.UtcDateTime.ToString("dd.MM.yyyy HH:mm",CultureInfo.InvariantCulture)+" UTC · "+(russian?"версия ":"revision ")+meta.revision;
        }
/// <summary>
/// True while a restore lease exists whose native restore has not yet been verified.
/// </summary>
internal bool NativeWaiting060=>lease!=null&&!lease.NativeVerified;
        internal void ReportActionFailure060(){uiState=AccountSaveUiState060.Failed;}
/// <summary>
/// Reports whether the live journal for this slot equals, byte for byte, a journal text that a
/// recorded owner choice withdrew. It reads a per-slot choice index (at most 16 entries, schema 1,
/// matching owner, campaign and slot). For each entry it checks the stored header's size and digest
/// before comparing. Exceptions from parsing or validation propagate to RefreshSnapshot, which
/// treats them as "not chosen".
/// </summary>
private bool ExactWithdrawal(CampaignSaveKey key)
        {
            string envelopeKey="account-"+key.Owner.ToString("N")+"-apply-"+CampaignSaveVersion.Hash(key.StorageKey).Substring(0,32)+"-source-choice-index.json";
            string envelopeBytes=accountCache.Read(envelopeKey);
            if(envelopeBytes==null)return false;
            CampaignSaveJsonGuard.Check(envelopeBytes,16384,"Schema","Slot","Owner","Campaign","Entries");
            ChoiceIndex index=JsonUtility.FromJson<ChoiceIndex>(envelopeBytes);
            if(index==null||index.Schema!=1||index.Owner!=Owner.ToString("N")||index.Campaign!=key.Campaign||index.Slot!=key.Slot||index.Entries==null||index.Entries.Length>16)return false;
            string journalBytes=accountCache.Read("journal-"+key.StorageKey);
            // Entries are examined from last to first. The first header whose withdrawn journal
            // matches returns true, and any invalid entry reached before that returns false.
            foreach(ChoiceIndexEntry entry in index.Entries.Reverse())
            {
                // TryParseExact with "N" accepts either letter case, but comparing the text with
                // ToString("N") only accepts the lowercase form.
                if(entry==null||entry.Bytes<0||entry.Bytes>100663296||!Guid.TryParseExact(entry.Choice,"N",out Guid choice)||choice==Guid.Empty||entry.Choice!=choice.ToString("N"))return false;
                string headerKey="account-"+Owner.ToString("N")+"-apply-"+entry.Choice+"-source-withdrawn.json";
                string headerBytes=accountCache.Read(headerKey);
                // A choice whose header is absent from the cache is skipped, not treated as a
                // failure.
                if(headerBytes==null)continue;
                // Both the UTF-8 byte count and the hash must equal what the index recorded. A
                // header of 10 bytes against a recorded 11 ends the whole check with false.
                if(Encoding.UTF8.GetByteCount(headerBytes)!=entry.Bytes||CampaignSaveVersion.Hash(headerBytes)!=entry.Digest)return false;
                ChoiceHeader header=JsonUtility.FromJson<ChoiceHeader>(headerBytes);if(header==null)return false;
                new CampaignAccountDisposition060(accountCache).Validate(headerBytes,key,contentId,Format(key),header.Epoch,choice);
                // The strict decoder throws on invalid UTF-8, and Convert.FromBase64String throws
                // on malformed Base64. Both exceptions end the check through the caller's catch.
                string proposed=new UTF8Encoding(false,true).GetString(Convert.FromBase64String(header.WithdrawnJournal64));
                if(proposed==journalBytes)return true;
            }
            return false;
        }
        /// <summary>
        /// Copies the coordinator's cached state into the snapshot map and registers the typed
        /// check for each remote. It then marks the slot as owner-chosen only when nothing is
        /// pending and an exact withdrawal is found. Any failure clears the mark.
        /// </summary>
        private void RefreshSnapshot(CampaignSaveKey key)
        {
            KeyGuard(key);
            CampaignAccountJournalState state=Saves.Cached(key);
            snapshots[key.StorageKey]=state;
            foreach(CampaignSaveVersion remote in state.Remotes)
                presentation.RememberTyped(remote,Typed);
            try
            {
                if(state.Pending==null&&ExactWithdrawal(key))ownerChosen.Add(key.StorageKey);else ownerChosen.Remove(key.StorageKey);
            }
            catch{ownerChosen.Remove(key.StorageKey);}
}
        /// <summary>
        /// Preconditions: a live identity, a durable account cache, a local store and source, an
        /// adapter factory, and a cache that is not the local store. Any earlier configuration is
        /// torn down first. If setup fails partway, Cleanup runs again and the exception is
        /// rethrown, so no half-built state survives.
        /// </summary>
        public void Configure(OnlineClientIdentity identity,IMvpSaveBackend accountCache,IMvpSaveBackend localStore,IAuthenticatedCampaignSaveSource source,string content,string heroesFormat,string invadersFormat,Func<ICampaignAccountContext,CampaignSaveHttpAdapter060> createAdapter)
        {
            if(!identity||!(accountCache is ICampaignAccountDurableBackend060)||localStore==null||source==null||createAdapter==null||ReferenceEquals(accountCache,localStore))
                throw new ArgumentException("Separate approved synchronous/flush account cache and existing authenticated source required; PlayerPrefs account cache is prohibited.");
            Cleanup();contentId=content;heroesLabel=heroesFormat;invadersLabel=invadersFormat;this.identity=identity;this.accountCache=accountCache;this.localStore=localStore;this.source=source;
            try
            {
                // Resetting SessionEpoch to 0 forces SyncIdentity to assign a fresh epoch and
                // Owner even if the identity is unchanged. This happens before the adapter factory
                // and coordinator receive this context.
                SessionEpoch=0;SyncIdentity();
                adapter=createAdapter(this)??throw new InvalidOperationException("Cookie save adapter unavailable.");
                // The journal verifies receipts through the adapter, so it must be built after the
                // adapter.
                journal=new CampaignAccountJournal(accountCache,new CampaignAccountJournalCodec(),adapter.VerifyReceipt);
                // The coordinator talks to the adapter through ObservedTransport, so every reply
                // also updates the snapshot and the UI state.
                Saves=new CampaignAccountSaveCoordinator(this,new ObservedTransport(this,adapter),journal,content,heroesFormat,invadersFormat);
                Saves.SessionRejected+=SessionRejected;identity.Changed+=IdentityChanged;
// A slot whose snapshot cannot be built still gets an empty state, so the UI can list it.
foreach(CampaignSaveKey key in Saves.Slots())
{
    try{RefreshSnapshot(key);}
    catch{snapshots[key.StorageKey]=new CampaignAccountJournalState(null,null,null);}
}
try
{
    // Cached metadata is parsed through the adapter. Unparseable text clears the metadata instead
    // of failing configuration.
    string cached=accountCache.Read(MetadataCacheKey);
    if(cached!=null)RememberMetadata(adapter.ParseSlotList(cached));
}
catch{metadata.Clear();}
uiState=CanChangeAccount?AccountSaveUiState060.Ready:AccountSaveUiState060.Offline;
}
            catch{Cleanup();throw;}
        }
        private AccountSaveUiState060 uiState;
        private readonly Dictionary<string,CampaignAccountJournalState> snapshots=new Dictionary<string,CampaignAccountJournalState>();
        private readonly Dictionary<string,CampaignSaveMetadata060> metadata=new Dictionary<string,CampaignSaveMetadata060>();
        private readonly HashSet<string> ownerChosen=new HashSet<string>();
        private readonly AccountCampaignSavePresentation060 presentation=new AccountCampaignSavePresentation060();
        /// <summary>
        /// choiceWasBusy and choiceFinished let Update notice a choice that stopped being busy
        /// without either success callback running.
        /// </summary>
        private CampaignAccountChoiceCoordinator060 choice;private bool choiceWasBusy,choiceFinished;private string contentId,heroesLabel,invadersLabel;
        private CampaignSaveKey choiceKey;private Guid choiceOperation;
/// <summary>
/// An unparseable ProfileId leaves nextOwner as Guid.Empty. A mismatch between the source's
/// authenticated owner and the profile also counts as a guest session.
/// </summary>
private void SyncIdentity()
        {
            Guid nextOwner=Guid.Empty;
            if(identity&&identity.HasProfile)Guid.TryParse(identity.ProfileId,out nextOwner);
            bool nextGuest=!identity||!identity.HasProfile||identity.IsGuest||source==null||source.AuthenticatedOwner!=nextOwner;
            long nextIdentityEpoch=identity?identity.AccountContextEpoch060:0;
            if(SessionEpoch!=0&&nextOwner==observedOwner&&nextGuest==observedGuest&&nextIdentityEpoch==observedIdentityEpoch)return;
            // On the first call from Configure, SessionEpoch is 0, so the cache writer is not
            // revoked. It is revoked only when a running session is replaced.
            bool replacing=SessionEpoch!=0;
            if(nextEpoch==long.MaxValue)throw new InvalidOperationException("Save identity epoch exhausted.");
            SessionEpoch=++nextEpoch;observedOwner=nextOwner;observedGuest=nextGuest;observedIdentityEpoch=nextIdentityEpoch;Owner=nextGuest?Guid.Empty:nextOwner;
            // Work tied to the old identity (owner choice, restore lease, adapter request) is
            // cancelled before anything else can use the new Owner.
            choice?.Cancel();lease?.Stop();lease=null;
            adapter?.CancelOwnedRequest();if(replacing)(accountCache as ICampaignAccountDurableBackend060)?.RevokeWriter();
        }
        /// <summary>
        /// Errors from the identity event become the Failed UI state instead of escaping the event
        /// handler.
        /// </summary>
        private void IdentityChanged(){try{SyncIdentity();Saves?.SelectCurrentContext();}catch{uiState=AccountSaveUiState060.Failed;}}
        private void SessionRejected(){if(identity)identity.InvalidateExpiredSession();}
        private void Update()
        {
            if(Saves==null)return;
            // The choice went from busy to idle. If neither success callback set choiceFinished,
            // the choice ended without a result, so the slot is refreshed and the UI shows Failed.
            if(choiceWasBusy&&choice!=null&&!choice.Busy)
            {
                choiceWasBusy=false;
                if(!choiceFinished)
                {
                    try{RefreshSnapshot(choiceKey);}catch{}
                    uiState=AccountSaveUiState060.Failed;
                }
            }
            try
            {
                SyncIdentity();
                Saves.SelectCurrentContext();
// Pumping needs both an authenticated non-guest session and a writable cache. Otherwise the
// coordinator only tracks the current context.
if(IsAuthenticatedNonGuest
    &&(accountCache as ICampaignAccountDurableBackend060)?.CanWrite==true)
    Saves.Pump();
}
            catch{uiState=AccountSaveUiState060.Failed;}
        }
public void RefreshExplicit()
{
    if(!TryRefreshOwnerList060())
        uiState=AccountSaveUiState060.Offline;
}
/// <summary>
/// Starts an owner slot-list read and returns whether it started. The success callback drops
/// results if the epoch or owner changed meanwhile. When the cache is writable, it persists the
/// list with a write-and-readback check and queues a read for every listed slot.
/// </summary>
internal bool TryRefreshOwnerList060()
        {
            if(!IsAuthenticatedNonGuest||Saves==null||adapter==null)return false;
            long epoch=SessionEpoch;Guid owner=Owner;
            bool started=adapter.TryReadSlotList(list=>
            {
                if(SessionEpoch!=epoch||Owner!=owner||!IsAuthenticatedNonGuest)return;
                RememberMetadata(list);
                if(CanChangeAccount)
                {
                    try
                    {
                        string listBytes=JsonUtility.ToJson(list);
                        // Serialising and re-parsing the list checks that its stored form is
                        // readable before anything is persisted.
                        adapter.ParseSlotList(listBytes);
                        try{accountCache.Write(MetadataCacheKey,listBytes);}
                        catch{if(accountCache.Read(MetadataCacheKey)!=listBytes)throw;}
                        if(accountCache.Read(MetadataCacheKey)!=listBytes)throw new InvalidOperationException("Metadata readback failed.");
                    }
                    catch
                    {
                        uiState=AccountSaveUiState060.Failed;
                        return;
                    }
                    foreach(CampaignSaveMetadata060 meta in list.slots)
                        Saves.QueueRead(new CampaignSaveKey(owner,meta.@namespace,meta.slot));
                }
                uiState=CanChangeAccount?AccountSaveUiState060.Ready:AccountSaveUiState060.Offline;
            },outcome=>
            {
                // The failure path checks only epoch and owner. An Unauthorized outcome also
                // invalidates the expired session on the identity.
                if(SessionEpoch!=epoch||Owner!=owner)return;
uiState=outcome==CampaignAccountExchangeOutcome.Unauthorized
    ?AccountSaveUiState060.SessionLost
    :AccountSaveUiState060.Offline;
                if(outcome==CampaignAccountExchangeOutcome.Unauthorized&&identity)identity.InvalidateExpiredSession();
            });
            if(started)uiState=AccountSaveUiState060.Reading;
            return started;
        }
        /// <summary>
        /// Capability is checked before reading state, again just before capture, and again inside
        /// the capture validator, so a change at any point stops the upload. The expected revision
        /// is the higher of the receipt's result revision and the highest remote revision. For
        /// example, a receipt at 4 and remotes at 3 and 6 give 6. With neither, the expected
        /// revision is 0.
        /// </summary>
        public void UploadExplicit(CampaignSaveKey key)
        {
if(source is RegularCampaignAccountSource060 regularSource
    &&!regularSource.NormalNewOperationCurrent060(key?.Campaign))
    throw new InvalidOperationException("Current normal capability unavailable.");
if(!(accountCache is ICampaignAccountDurableBackend060 writer)||!writer.CanWrite)
    throw new InvalidOperationException(
        (accountCache as ICampaignAccountDurableBackend060)?.WriteStatus
        ?? "Account cache writer unavailable");
CampaignAccountJournalState state=Saves.Cached(key);
long expected=Math.Max(
    state.Receipt?.ResultRevision ?? 0,
    state.Remotes.Length==0?0:state.Remotes.Max(r=>r.Revision));
if(source is RegularCampaignAccountSource060 revalidatingSource
    &&!revalidatingSource.NormalNewOperationCurrent060(key?.Campaign))
    throw new InvalidOperationException(
        "Normal capability changed before capture.");
Saves.CaptureExplicit(
    key,
    expected,
    lease?.Backend??localStore,
            bytes=>
{
    if(!IsAuthenticatedNonGuest
        ||(source is RegularCampaignAccountSource060 liveSource
            &&!liveSource.NormalNewOperationCurrent060(key.Campaign)))
        return false;
    // Save contents are checked against the source's current trusted state for that campaign.
    // Every campaign other than "heroes" is validated as invaders.
    if(key.Campaign=="heroes")
        CampaignCompleteSaveValidation.Heroes(
            bytes,source.TrustedHeroesCurrent);
    else
        CampaignCompleteSaveValidation.Invaders(
            bytes,source.TrustedInvadersCurrent);
    // The session is re-checked after validation. For regular sources the captured body must also
    // be accepted. Other source types pass this final step.
    return IsAuthenticatedNonGuest
        &&(!(source is RegularCampaignAccountSource060 strictSource)
            ||strictSource.NormalNewOperationBody060(key.Campaign,bytes));
},
    Guid.NewGuid());
// After capture the slot is refreshed and queued, so the next Pump in Update can send it.
RefreshSnapshot(key);
Saves.QueueRetry(key);
uiState=AccountSaveUiState060.Queued;
}
        public void RetryExplicit(CampaignSaveKey key)
        {
if(!(accountCache is ICampaignAccountDurableBackend060 writer)||!writer.CanWrite)
    throw new InvalidOperationException(
        (accountCache as ICampaignAccountDurableBackend060)?.WriteStatus
        ?? "Account cache read-only");
Saves.QueueRetry(key);
uiState=AccountSaveUiState060.Queued;
}
        public void RestoreExplicit(PrototypeGameSession current,CampaignSaveVersion remote)
        {
if(!(accountCache is ICampaignAccountDurableBackend060 writer)||!writer.CanWrite)
    throw new InvalidOperationException(
        (accountCache as ICampaignAccountDurableBackend060)?.WriteStatus
        ?? "Account cache read-only");
// A restore counts as applying to an idle session only when there is no run, nothing is playing
// and the session is not a player lobby. The coordinator decides what to do with that flag.
bool ok=current&&current.Run==null&&!current.Playing&&!current.IsPlayerLobby;
CampaignSaveVersion selected=Saves.ChooseRestore(
    remote.Key,remote.Revision,remote.Sha256,ok);
lease=AccountCampaignRestoreLease.Begin(
    current,accountCache,journal,source,selected,Guid.NewGuid(),
    selected.ContentId,selected.Format);
// NativeWaiting means the lease still needs ConfirmNativeRestoreExplicit to finish.
uiState=lease.NativeVerified
    ?AccountSaveUiState060.NativeRestored
    :AccountSaveUiState060.NativeWaiting;
}
        public void ConfirmNativeRestoreExplicit()
        {
if(lease==null)throw new InvalidOperationException("No selected account restore.");
uiState=lease.TryCompleteNativeRestore()
    ?AccountSaveUiState060.NativeRestored
    :AccountSaveUiState060.NativeWaiting;
}
/// <summary>
/// Replaces any existing choice coordinator. The suspend and resume delegates read choiceKey,
/// choiceOperation and SessionEpoch when they are called, so they use the values that
/// ChooseConflict060 sets.
/// </summary>
internal void ConfigureChoiceSource060(ICampaignAccountChoiceSource060 choiceSource)
{
    choice?.Dispose();
    choice=new CampaignAccountChoiceCoordinator060(
        this,choiceSource,journal,new CampaignAccountDisposition060(accountCache),
        contentId,heroesLabel,invadersLabel,
        ()=>Saves.SuspendForOwnerChoice(choiceKey,choiceOperation),
        ()=>Saves.ResumeAfterOwnerChoice(choiceKey,SessionEpoch),
        Typed);
}
/// <summary>
/// Needs a pending conflict operation on the slot and a writable account. Choosing the remote
/// version also needs a fresh idle session, because that path begins a restore lease on it.
/// Choosing local captures the current local save, typed-checked at the remote's revision.
/// </summary>
internal void ChooseConflict060(PrototypeGameSession current,CampaignSaveVersion remote,bool local)
{
    KeyGuard(remote.Key);
    if(!CanChangeAccount||choice==null||choice.Busy)
        throw new InvalidOperationException("Choice unavailable.");
    if(!local&&(!current||current.Run!=null||current.Playing
        ||current.IsPlayerLobby))
        throw new InvalidOperationException("Fresh idle session required.");
    CampaignAccountJournalState state=Saves.Cached(remote.Key);
    if(state.Pending==null)throw new InvalidOperationException("No conflict operation.");
    choiceKey=remote.Key;choiceOperation=state.Pending.Operation;
    choiceFinished=false;
    CampaignSaveVersion localVersion=local
        ?CampaignLocalSaveBridge.Capture(
            remote.Key,remote.Revision,contentId,Format(remote.Key),
            lease?.Backend??localStore,
            bytes=>Typed(new CampaignSaveVersion(
                remote.Key,remote.Revision,contentId,Format(remote.Key),
                bytes,CampaignSaveVersion.Hash(bytes))))
        :null;
    uiState=AccountSaveUiState060.Choosing;
    bool started=choice.Begin(
        local?CampaignOwnerChoice060.ChooseLocal:CampaignOwnerChoice060.ChooseRemote,
        remote,localVersion,Guid.NewGuid(),
        local?Guid.NewGuid():Guid.Empty,
        selected=>
        {
            RefreshSnapshot(selected.Key);
            lease=AccountCampaignRestoreLease.Begin(
                current,accountCache,journal,source,selected,Guid.NewGuid(),
                selected.ContentId,selected.Format);
            choiceFinished=true;
            ownerChosen.Add(selected.Key.StorageKey);
            uiState=lease.NativeVerified
                ?AccountSaveUiState060.OwnerChosenRemote
                :AccountSaveUiState060.NativeWaiting;
        },
        pending=>
        {
            RefreshSnapshot(pending.State.Key);
            choiceFinished=true;
            ownerChosen.Add(pending.State.Key.StorageKey);
            uiState=AccountSaveUiState060.OwnerChosenLocal;
        });
    // Recording whether the choice is busy lets Update detect a later completion that has no
    // result.
    choiceWasBusy=choice.Busy;
    // Failure covers two cases: the choice did not start, or it finished immediately without
    // either callback setting choiceFinished.
    if(!started||(!choice.Busy&&!choiceFinished))
    {
        try{RefreshSnapshot(remote.Key);}catch{}
        uiState=AccountSaveUiState060.Failed;
    }
}
        /// <summary>
        /// Unsubscribes from identity changes, then stops and disposes every owned helper before
        /// dropping references. Null-conditional calls make repeated calls harmless. SessionEpoch
        /// is kept, so the next SyncIdentity after reconfiguring still takes a new value.
        /// </summary>
        private void Cleanup()
        {
if(identity)identity.Changed-=IdentityChanged;
choice?.Dispose();choice=null;choiceWasBusy=false;choiceFinished=false;
snapshots.Clear();metadata.Clear();ownerChosen.Clear();
lease?.Stop();lease=null;
            Saves?.Dispose();Saves=null;
adapter?.Dispose();adapter=null;
(accountCache as ICampaignAccountDurableBackend060)?.RevokeWriter();
identity=null;source=null;accountCache=localStore=null;
Owner=Guid.Empty;
        }
        private void OnDestroy(){Cleanup();}
        public string Status{get;private set;}="Full campaign save service not configured";
/// <summary>
/// JsonUtility maps these public fields by name. They match the keys CampaignSaveJsonGuard.Check
/// requires in the index text.
/// </summary>
[Serializable]
private sealed class ChoiceIndex
{
    public int Schema;public int Slot;public string Owner,Campaign;
    public ChoiceIndexEntry[] Entries;
}
/// <summary>
/// Choice is a lowercase 32-digit GUID, Digest is compared with the hash of the header text, and
/// Bytes is that text's UTF-8 length.
/// </summary>
[Serializable]
private sealed class ChoiceIndexEntry
{
    public string Choice,Digest;public int Bytes;
}
/// <summary>
/// Epoch is passed to disposition validation. WithdrawnJournal64 is Base64 of the UTF-8 journal
/// text that the choice withdrew.
/// </summary>
[Serializable]
private sealed class ChoiceHeader
{
    public long Epoch;
    public string WithdrawnJournal64;
}
        /// <summary>
        /// Wraps the adapter and captures the session epoch when each request begins. Replies
        /// arriving after an epoch change are dropped. Otherwise it forwards the reply, refreshes
        /// the slot, and maps the outcome: Invalid or AmbiguousTimeout to Offline, Conflict to
        /// Choosing, anything else to Ready. Exceptions become Failed.
        /// </summary>
        private sealed class ObservedTransport:ICampaignAccountSaveTransport
        {
            private readonly OnlineCampaignSaveUi060 ui;private readonly ICampaignAccountSaveTransport inner;
            public ObservedTransport(OnlineCampaignSaveUi060 ui,ICampaignAccountSaveTransport inner){this.ui=ui;this.inner=inner;}
public bool Online=>inner.Online;
public void CancelOwnedRequest()=>inner.CancelOwnedRequest();
            public bool TryBegin(CampaignAccountExchange request,Action<CampaignAccountExchangeReply> completed)
            {
                long epoch=ui.SessionEpoch;
                return inner.TryBegin(request,reply=>
                {
                    if(ui.SessionEpoch!=epoch)return;
                    try
                    {
                        completed(reply);
                        ui.RefreshSnapshot(request.Key);
ui.uiState=reply.Outcome==CampaignAccountExchangeOutcome.Invalid
    ||reply.Outcome==CampaignAccountExchangeOutcome.AmbiguousTimeout
        ?AccountSaveUiState060.Offline
        :reply.Outcome==CampaignAccountExchangeOutcome.Conflict
            ?AccountSaveUiState060.Choosing
            :AccountSaveUiState060.Ready;
}
            catch{ui.uiState=AccountSaveUiState060.Failed;}
        });
    }
}
    }
    /// <summary>
    /// Immutable result of reading a local browser save: the envelope that was read, its payload
    /// and wire format, the write kind, the parsed heroes or invaders run state, and runtime JSON.
    /// SourceKey is the only member that can be changed after construction.
    /// </summary>
    public sealed class OwnedBrowserLocalLoad060
    {
        internal string SourceKey;
        public string ObservedEnvelope{get;}public string Payload{get;}public string WireFormat{get;}public PortalSuccessorLocalWriteKind060 Kind{get;}
        public MvpRunState Heroes{get;}public ConquestRunState Invaders{get;}public string RuntimeJson{get;}
        internal OwnedBrowserLocalLoad060(string envelope,string payload,string format,PortalSuccessorLocalWriteKind060 kind,MvpRunState heroes,ConquestRunState invaders,string runtime)
{
    ObservedEnvelope=envelope;Payload=payload;WireFormat=format;Kind=kind;
    Heroes=heroes;Invaders=invaders;RuntimeJson=runtime;
}
    }
    /// <summary>
    /// Immutable report of a browser write: whether a write was attempted, how many write calls
    /// were reported, whether the readback of the pair confirmed it, whether the final context
    /// still matched, and an error text.
    /// </summary>
    public sealed class OwnedBrowserWriteOutcome060
    {
        public bool WriteAttempted{get;}public int WriteCallsReported{get;}public bool PairReadbackConfirmed{get;}
        public bool FinalContextMatched{get;}public string Error{get;}
        internal OwnedBrowserWriteOutcome060(bool attempted,int reported,bool confirmed,bool current,string error)
{
    WriteAttempted=attempted;WriteCallsReported=reported;PairReadbackConfirmed=confirmed;FinalContextMatched=current;Error=error;
}
    }
}
