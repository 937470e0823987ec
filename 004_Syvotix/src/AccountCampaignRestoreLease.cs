using System;
using System.Collections.Generic;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Syvotix
{
    /// <summary>
    /// Tracks one outstanding writer request by a numeric handle plus the session epoch as text. A
    /// reply must match both or it is ignored, and the request is dropped as soon as the
    /// owner-session callback returns false or throws.
    /// </summary>
    public sealed class AccountCampaignBrowserWriter060 : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances, so handles keep increasing across components; a handle of 0
        /// means nothing is pending, which Update relies on.
        /// </summary>
        static int nextHandle;
        int handle;
        /// <summary>
        /// Kept as an invariant-culture string so it compares directly with Reply.epoch from JSON;
        /// for example, epoch 42 is stored as "42".
        /// </summary>
        string epoch;
        double began;
        Func<bool> sameOwnerSession;
        Action<ICampaignAccountDurableBackend060, string> completion;
        ICampaignAccountDurableBackend060 backend;

        public void Acquire(long sessionEpoch, Func<bool> sameOwnerSession, Action<ICampaignAccountDurableBackend060, string> complete)
        {
            // Non-positive epochs or missing callbacks are rejected before any state changes.
            if (sessionEpoch <= 0 || sameOwnerSession == null || complete == null) throw new ArgumentException("Exact owner/session capability required.");
            // Clears any earlier request first, so its handle can no longer match a late reply.
            Release();
            // Checked before the increment because ++ on int.MaxValue would wrap to a negative
            // handle.
            if (nextHandle == int.MaxValue) throw new InvalidOperationException("Writer handles exhausted.");
            handle = ++nextHandle;
            epoch = sessionEpoch.ToString(System.Globalization.CultureInfo.InvariantCulture);
            this.sameOwnerSession = sameOwnerSession;
            completion = complete;
            // Real time is used because it keeps advancing while Time.timeScale is 0, which the
            // restore lease sets, so the timeout in Update still elapses.
            began = Time.realtimeSinceStartupAsDouble;
            throw new PlatformNotSupportedException("Account Web Locks writer is WebGL-only.");
        }

        public void OnWriterReply(string json)
        {
            // Drops replies when nothing is pending, when the reply is null, or when it exceeds
            // 256 characters, which bounds the parsing work.
            if (completion == null || json == null || json.Length > 256) return;
            Reply reply;
            // Malformed JSON is swallowed so a bad reply cannot throw into the caller.
            try { reply = JsonUtility.FromJson<Reply>(json); }
            catch { return; }
            // Stale replies, from an earlier handle or another epoch, are ignored without touching
            // state.
            if (reply == null || reply.handle != handle || reply.epoch != epoch) return;
            // If the owner session is no longer current, the request is released instead of
            // completed.
            if (!ContextCurrent())
            {
                Release();
                return;
            }
            Complete(reply.acquired);
        }

        /// <summary>
        /// JsonUtility maps JSON keys to these exact public field names, and it needs
        /// [Serializable] to do so.
        /// </summary>
        [Serializable] sealed class Reply { public int handle; public string epoch; public bool acquired; }

        void Complete(bool acquired)
        {
        }

        void Update()
        {
            // A handle of 0 means idle, so no checks run.
            if (handle == 0) return;
            if (!ContextCurrent())
            {
                Release();
                return;
            }
            // Fires after more than 5 seconds of real time since Acquire. Complete(false) runs
            // before Release because Release clears completion.
            if (completion != null && Time.realtimeSinceStartupAsDouble - began > 5)
            {
                Complete(false);
                Release();
            }
        }

        /// <summary>
        /// Idempotent; it clears all per-request state and is reached from Acquire, Update, reply
        /// handling and OnDestroy.
        /// </summary>
        public void Release()
        {
            backend?.RevokeWriter();
            backend = null;
            handle = 0;
            epoch = null;
            completion = null;
            sameOwnerSession = null;
        }

        /// <summary>
        /// An exception from the callback counts as not current, so callers release instead of
        /// throwing again every frame.
        /// </summary>
        bool ContextCurrent()
        {
            try { return sameOwnerSession != null && sameOwnerSession(); }
            catch { return false; }
        }

        void OnDestroy() { Release(); }
    }

    /// <summary>
    /// An execution order of -200 runs this Update before scripts at the default order 0, so the
    /// lease is checked early in each frame.
    /// </summary>
    [DefaultExecutionOrder(-200)]
    public sealed class AccountCampaignLeaseGuard : MonoBehaviour
    {
        /// <summary>
        /// Assigned by Begin right after AddComponent; while it is null, Update does nothing.
        /// </summary>
        public AccountCampaignRestoreLease Lease;
        /// <summary>
        /// Filled in after AccountRestoreBegin so that destroying the candidate can also remove its
        /// own world and camera.
        /// </summary>
        public GameObject OwnWorld;
        public GameObject OwnCamera;
        void Update()
        {
            if (Lease == null) return;
            // Any Guard failure disposes the lease, which restores the previous session and
            // globals. Repeated calls are harmless because Dispose returns early once disposed.
            try { Lease.Guard(); }
            catch { Lease.Stop(); }
        }

        /// <summary>
        /// Tells the lease that the candidate is already being destroyed, so Dispose does not
        /// destroy it a second time.
        /// </summary>
        void OnDestroy() { Lease?.CandidateDestroyed(OwnWorld, OwnCamera); }
    }

    public sealed class AccountCampaignRestoreLease : IDisposable
    {
        /// <summary>
        /// Only one lease may exist. Begin returns it for an identical request or throws, and
        /// Dispose clears it only while it still points at that lease.
        /// </summary>
        static AccountCampaignRestoreLease active;
        /// <summary>
        /// Goes from "NotStarted" to "Unknown" just before the native apply, then to "Verified" on
        /// success; it stays "Unknown" if acceptance fails.
        /// </summary>
        public string NativeAcceptanceOutcome060 { get; private set; } = "NotStarted";
        readonly PrototypeGameSession previous;
        readonly IAuthenticatedCampaignSaveSource authority;
        readonly CampaignAccountJournal journal;
        readonly IMvpSaveBackend previousBackend;
        readonly IMvpSaveBackend accountCache;
        readonly Dictionary<int, int> previousDevices;
        readonly Func<int, HeroInput> previousOnlineRead;
        readonly Func<int, bool> previousOnlineDevice;
        readonly bool previousPadsOnly;
        readonly bool sessionWasActive;
        readonly bool worldWasActive;
        readonly bool cameraWasActive;
        readonly float previousScale;
        readonly float previousFixedDelta;
        readonly float previousVolume;
        readonly UnityEngine.Vector2 previousGravity;
        readonly int previousFrameRate;
        readonly int previousUiSlot;
        readonly bool hadUiSlot;
        readonly UnityEngine.GameObject previousWorld;
        readonly UnityEngine.GameObject previousCamera;
        /// <summary>
        /// Set at the very start of Dispose; from then on Guard and the reference checks throw, and
        /// Dispose itself returns early.
        /// </summary>
        bool disposed;
        public PrototypeGameSession Session { get; private set; }
        public OwnerScopedCampaignBackend Backend { get; private set; }
        public CampaignSaveVersion Remote { get; private set; }
        public System.Guid ApplyOperation { get; private set; }
        public bool NativeVerified { get; private set; }
        /// <summary>
        /// Set before AccountRestoreBegin and never reset, so callers can tell that apply side
        /// effects may exist even after a failure.
        /// </summary>
        public bool NativeApplyMayHaveOccurred060 { get; private set; }
        public string SaveSyncError { get; private set; }
        public string ActualWorldSha256 { get; private set; }

        /// <summary>
        /// Snapshots every global the lease later changes: input hooks, the save backend, player
        /// devices, time scale, fixed delta, volume, 2D gravity, frame rate, the ui.saveSlot pref,
        /// and the active flags of the previous session, world and camera.
        /// </summary>
        AccountCampaignRestoreLease(PrototypeGameSession previous,IMvpSaveBackend accountCache,IAuthenticatedCampaignSaveSource authority,CampaignAccountJournal journal,CampaignSaveVersion remote,Guid operation)
        {
            this.previous=previous; this.accountCache=accountCache; this.authority=authority; this.journal=journal; Remote=remote; ApplyOperation=operation;
            previousOnlineRead=MvpInput.OnlineRead; previousOnlineDevice=MvpInput.OnlineDevice; previousBackend=MvpSaveStore.Backend;
            previousDevices=MvpInput.CapturePlayerDevices(); previousPadsOnly=MvpInput.GamepadsOnly;
            previousScale=UnityEngine.Time.timeScale; previousFixedDelta=UnityEngine.Time.fixedDeltaTime; previousVolume=UnityEngine.AudioListener.volume;
            previousGravity=UnityEngine.Physics2D.gravity; previousFrameRate=UnityEngine.Application.targetFrameRate;
            // Presence is stored separately so Dispose can delete the key instead of writing 0
            // when it was absent.
            hadUiSlot=UnityEngine.PlayerPrefs.HasKey("ui.saveSlot"); previousUiSlot=UnityEngine.PlayerPrefs.GetInt("ui.saveSlot",0);
            sessionWasActive=previous.gameObject.activeSelf;
            // Unity's overloaded null check treats a destroyed world as missing.
            previousWorld=previous.World?previous.World.gameObject:null; worldWasActive=previousWorld && previousWorld.activeSelf;
            previousCamera=previous.AccountRestoreCamera; cameraWasActive=previousCamera && previousCamera.activeSelf;
        }

        /// <summary>
        /// Either returns an already-active identical lease or builds a new one. In both cases the
        /// remote is validated, and any failure after the lease exists disposes it and rethrows.
        /// </summary>
        public static AccountCampaignRestoreLease Begin(PrototypeGameSession current,IMvpSaveBackend durableAccountCache,
            CampaignAccountJournal journal,IAuthenticatedCampaignSaveSource authority,CampaignSaveVersion explicitChosenRemote,
            Guid retainedApplyOperation,string requiredContentId,string requiredStateFormat)
        {
            if(current==null || durableAccountCache==null || journal==null || authority==null || explicitChosenRemote==null || retainedApplyOperation==Guid.Empty)
                throw new ArgumentException("Explicit restore selection and retained operation are required.");
            // The same request with identical arguments returns the existing lease as an
            // idempotent retry; any other request while a lease is active throws.
            if(active!=null)
            {
                // The remote counts as the same only when its revision and SameState both match,
                // and the authority must still verify it for the same owner.
                if(!active.disposed && active.previous==current && active.accountCache==durableAccountCache && active.journal==journal && active.authority==authority &&
                    active.ApplyOperation==retainedApplyOperation && active.Remote.Revision==explicitChosenRemote.Revision && active.Remote.SameState(explicitChosenRemote) &&
                    authority.AuthenticatedOwner==explicitChosenRemote.Key.Owner && authority.VerifyExactRemote(explicitChosenRemote))
                {
                    // The current authority reloaded the same immutable remote; stable evidence remains bound to this lease.
                    CampaignSaveSyncPolicy.Validate(explicitChosenRemote.Key,requiredContentId,requiredStateFormat,explicitChosenRemote);
                    // Guard runs before returning, so a reused lease whose owner or backend
                    // changed throws instead of being handed back.
                    active.Guard();return active;
                }
                throw new InvalidOperationException("A different account restore lease is active.");
            }
            if(authority.AuthenticatedOwner!=explicitChosenRemote.Key.Owner || !authority.VerifyExactRemote(explicitChosenRemote))
                throw new System.IO.InvalidDataException("Remote save is not verified for the current authenticated owner.");
            CampaignSaveSyncPolicy.Validate(explicitChosenRemote.Key,requiredContentId,requiredStateFormat,explicitChosenRemote);
            // A RegularCampaignAccountSource060 revalidates the remote itself. Any other source
            // must pass a wire-format lineage check plus exact successor validation against the
            // authority's trusted hero and invader data.
            if(authority is RegularCampaignAccountSource060 nativeSource)
            {
                if(!nativeSource.RevalidateNativeRestore060(explicitChosenRemote)) throw new System.IO.InvalidDataException("Exact current native restore validation unavailable.");
            }
            else
            {
                string lineage;
                if(!CampaignSaveFormatSuccessor060.TryGetWireFormat(explicitChosenRemote.Key.Campaign,explicitChosenRemote.Payload,out lineage,out _)
                    || !CampaignCompleteSaveSuccessor060.TryValidateExact(explicitChosenRemote.Key.Campaign,lineage,explicitChosenRemote.Payload,
                    explicitChosenRemote.ContentId,null,authority.TrustedHeroesCurrent,authority.TrustedInvadersCurrent,out _))
                    throw new System.IO.InvalidDataException("Strict legacy native restore validation refused.");
            }
            // A pending local journal entry blocks the restore, so the remote cannot overwrite
            // unsynchronised local work.
            if(journal.Read(explicitChosenRemote.Key,explicitChosenRemote.ContentId,explicitChosenRemote.Format).Pending!=null)
                throw new System.InvalidOperationException("Resolve pending/conflicting local campaign before applying remote.");
            // Only active sessions are counted; there must be exactly one, and it must be current.
            var sessions=UnityEngine.Object.FindObjectsByType<PrototypeGameSession>(UnityEngine.FindObjectsInactive.Exclude,UnityEngine.FindObjectsSortMode.None);
            if(sessions.Length!=1 || sessions[0]!=current) throw new InvalidOperationException("Account backend lease requires one explicit active session.");
            // The idle check is run on both sides of the acceptance check, so the session is still
            // idle after it.
            RequireIdleLocalSource(current);
            RequireCurrentNativeAcceptance060(authority,explicitChosenRemote);
            RequireIdleLocalSource(current);
            // Records the remote as the confirmed version with no pending draft before anything is
            // swapped; Dispose does not touch the journal.
            journal.Persist(explicitChosenRemote.Key,explicitChosenRemote.ContentId,explicitChosenRemote.Format,null,explicitChosenRemote);
            var lease=new AccountCampaignRestoreLease(current,durableAccountCache,authority,journal,explicitChosenRemote,retainedApplyOperation);
            // Set before the try block so that Dispose in the catch restores previousBackend and
            // clears active.
            active=lease;
            try {
                lease.Backend=new OwnerScopedCampaignBackend(durableAccountCache,explicitChosenRemote.Key.Owner,retainedApplyOperation);
                string local=LocalKey(explicitChosenRemote.Key);
                // Seeds three keys with the same payload. For heroes slot 0, these are
                // "source-run.json", "run.json" and "run.json.bak".
                lease.Backend.SeedImmutable("source-"+local,explicitChosenRemote.Payload);
                lease.Backend.SeedImmutable(local,explicitChosenRemote.Payload);
                lease.Backend.SeedImmutable(local+".bak",explicitChosenRemote.Payload);
                // Owner and exact verification are repeated after seeding, because the context may
                // have changed since the earlier check.
                if(authority.AuthenticatedOwner!=explicitChosenRemote.Key.Owner || !authority.VerifyExactRemote(explicitChosenRemote))
                    throw new System.IO.InvalidDataException("Authenticated restore context changed before apply.");
                RequireCurrentNativeAcceptance060(authority,explicitChosenRemote);
                RequireIdleLocalSource(current);
                // Hides the old session, world and camera, freezes time, then swaps the backend;
                // Dispose reverses each of these steps.
                current.gameObject.SetActive(false);
                if(lease.previousWorld) lease.previousWorld.SetActive(false);
                if(lease.previousCamera) lease.previousCamera.SetActive(false);
                UnityEngine.Time.timeScale=0f;
                // From this point, Guard requires MvpSaveStore.Backend to be this lease's backend.
                MvpSaveStore.Backend=lease.Backend;
                var go=new GameObject("Account campaign restore "+explicitChosenRemote.Key.Owner.ToString("N"));
                lease.Session=go.AddComponent<PrototypeGameSession>();
                lease.Session.ConfigureHeroEquipmentMemory(lease.Backend);
                var guard=lease.Session.gameObject.AddComponent<AccountCampaignLeaseGuard>(); guard.Lease=lease;
                RequireCurrentNativeAcceptance060(authority,explicitChosenRemote);
                lease.Guard();
                RequireIdleLocalSource(current);
                // The new candidate must still be blank (no run, not playing, no layout) before
                // the remote is applied to it.
                if(lease.Session.Run!=null || lease.Session.Playing || lease.Session.Layout!=null)
                    throw new System.IO.InvalidDataException("Candidate context changed before native apply.");
                // Flagged before the apply call, so a throw from inside it still reports that side
                // effects may have occurred.
                lease.NativeApplyMayHaveOccurred060=true;
                lease.NativeAcceptanceOutcome060="Unknown";
                // The bot-only test rule is copied from the previous session's gameplay rules.
                lease.Session.AccountRestoreBegin(explicitChosenRemote,current.GameplayRules.AllowBotOnlyTests);
                guard.OwnWorld=lease.Session.World ? lease.Session.World.gameObject : null;
                guard.OwnCamera=lease.Session.AccountRestoreCamera;
                // Defer only until the same native candidate reaches its playable boundary.
                lease.TryCompleteNativeRestore(); return lease;
            }
            catch { lease.Dispose(); throw; }
        }

        /// <summary>
        /// Returns false while the candidate has not finished applying and true once verified; any
        /// exception disposes the lease and rethrows. Callers poll it until it returns true.
        /// </summary>
        public bool TryCompleteNativeRestore()
        {
            try
            {
                Guard();
                // Once verified, it returns early without recomputing the witness.
                if(NativeVerified) return true;
                RequireCurrentNativeAcceptance060(authority,Remote);
                Guard();
                if(!Session.AccountRestoreComplete()) return false;
                // A match between hashes is only a candidate. Revalidate the exact local actor/run/record envelope before the generate-and-compare witness can pass.
                var initialSession=Session; var initialRun=Session.Run; var initialWorld=Session.World; var initialLayout=Session.Layout; int initialLevel=initialRun.LevelIndex; string initialRunId=initialRun.CampaignRunId;
                bool initialSessionActive=initialSession.gameObject.activeSelf,initialSessionEnabled=initialSession.enabled;
                var lifecycle=new NativeLifecycle060(initialSession);
                RequireCurrentNativeAcceptance060(authority,Remote);
                Guard();
                RequireLocalNativeReferences060(initialSession,initialRun,initialWorld,initialLayout,initialLevel,initialRunId,initialSessionActive,initialSessionEnabled);
                lifecycle.Require(Session);
                // Computed between two identical sets of checks, so the hash belongs to a
                // candidate that did not change while it was taken.
                ActualWorldSha256=Session.AccountRestoreWorldWitness(Remote.Payload,Remote.Key.Campaign);
                lifecycle.Require(Session);
                RequireLocalNativeReferences060(initialSession,initialRun,initialWorld,initialLayout,initialLevel,initialRunId,initialSessionActive,initialSessionEnabled);
                NativeVerified=true;NativeAcceptanceOutcome060="Verified";
                // Write tracking is attached only after verification, so the seeding and apply
                // writes are never recorded as drafts.
                Backend.AfterVerifiedWrite=TrackLocalDraft;
                return true;
            }
            catch { Dispose();throw; }
        }

        /// <summary>
        /// Compares by reference, and also checks level, run id and active/enabled flags, against
        /// the snapshot taken in TryCompleteNativeRestore.
        /// </summary>
        void RequireLocalNativeReferences060(PrototypeGameSession expectedSession,object expectedRun,object expectedWorld,object expectedLayout,int level,string runId,bool sessionActive,bool sessionEnabled)
        {
            if(disposed || active!=this || MvpSaveStore.Backend!=Backend || !Session || Session!=expectedSession || Session.Run!=expectedRun ||
               Session.World!=expectedWorld || Session.Layout!=expectedLayout || Session.Run==null || Session.Run.LevelIndex!=level || Session.Run.CampaignRunId!=runId ||
               Session.gameObject.activeSelf!=sessionActive || Session.enabled!=sessionEnabled)
                throw new System.IO.InvalidDataException("Native candidate context changed during terminal acceptance.");
            RequireNoOnlineContext(Session);
        }

        /// <summary>
        /// Only a RegularCampaignAccountSource060 is revalidated; other sources pass without a
        /// check.
        /// </summary>
        static void RequireCurrentNativeAcceptance060(IAuthenticatedCampaignSaveSource authority,CampaignSaveVersion remote)
        {
            var source=authority as RegularCampaignAccountSource060;
            if(source!=null && !source.RevalidateNativeRestore060(remote))
                throw new System.IO.InvalidDataException("Current normal capability refused native acceptance; prior cache/native side effects, if any, are not rolled back.");
        }

        static void RequireNoOnlineContext(PrototypeGameSession current)
        {
            // Checks both session-level online state and global input hooks, and the scene must
            // contain no active PassiveOnlineView or OnlineClientMenu.
            if(current.OnlineInputs!=null || current.DedicatedOnlineProfileAuthority || MvpInput.OnlineRead!=null || MvpInput.OnlineDevice!=null ||
               UnityEngine.Object.FindObjectsByType<PassiveOnlineView>(UnityEngine.FindObjectsInactive.Exclude,UnityEngine.FindObjectsSortMode.None).Length!=0 ||
               UnityEngine.Object.FindObjectsByType<OnlineClientMenu>(UnityEngine.FindObjectsInactive.Exclude,UnityEngine.FindObjectsSortMode.None).Length!=0)
                throw new InvalidOperationException("Account restore cannot replace an online context; authoritative room restore is required.");
        }

        static void RequireIdleLocalSource(PrototypeGameSession current)
        {
            RequireNoOnlineContext(current);
            // Idle means no run, not playing, not in a lobby, a world of 0 by 0, and no active
            // PrototypeActor anywhere in the scene.
            if(current.Run!=null || current.Playing || current.IsPlayerLobby || current.World==null || current.World.Width!=0 || current.World.Height!=0 ||
               UnityEngine.Object.FindObjectsByType<PrototypeActor>(UnityEngine.FindObjectsInactive.Exclude,UnityEngine.FindObjectsSortMode.None).Length!=0)
                throw new System.InvalidOperationException("Account restore requires an idle local startup session; active campaign replacement needs a quiescence provider.");
        }

        public void Guard()
        {
            // Fails once disposed, once another lease is active, when the authenticated owner
            // differs from the remote's owner, or when the save backend was replaced.
            if(disposed || active!=this || authority.AuthenticatedOwner!=Remote.Key.Owner || MvpSaveStore.Backend!=Backend)
                throw new System.InvalidOperationException("Account restore owner/backend lease changed.");
            // Skipped when the candidate session is missing or destroyed.
            if(Session) RequireNoOnlineContext(Session);
        }

        void TrackLocalDraft(string local,string bytes)
        {
            // Ignores other keys and writes equal to the remote payload; for example, .bak and
            // source- writes are skipped.
            if(local!=LocalKey(Remote.Key) || bytes==Remote.Payload) return;
            try
            {
                Guard();
                // Only the first differing write becomes a pending draft, and later writes leave
                // it unchanged. The draft keeps the remote's revision, content id and format, with
                // the hash of the new bytes.
                if(journal.Read(Remote.Key,Remote.ContentId,Remote.Format).Pending==null)
                    journal.Persist(Remote.Key,Remote.ContentId,Remote.Format,new CampaignSavePending(Guid.NewGuid(),new CampaignSaveVersion(Remote.Key,Remote.Revision,Remote.ContentId,Remote.Format,bytes,CampaignSaveVersion.Hash(bytes))),null);
                SaveSyncError=null;
            }
            catch(Exception e) { SaveSyncError=e.Message;throw; }
        }

        public static string LocalKey(CampaignSaveKey key)
        {
            // For heroes, slot 0 maps to "run.json" and slot 1 to "run-slot-2.json"; any other
            // campaign uses ConquestSaveStore.Key.
            return key.Campaign=="heroes" ? (key.Slot==0?"run.json":"run-slot-"+(key.Slot+1)+".json") : ConquestSaveStore.Key(key.Slot);
        }

        public void Stop() { Dispose(); }

        /// <summary>
        /// Reached from the guard's OnDestroy. Session is cleared first so Dispose does not destroy
        /// the object that is already being destroyed.
        /// </summary>
        internal void CandidateDestroyed(UnityEngine.GameObject ownWorld,UnityEngine.GameObject ownCamera)
        {
            if(disposed) return;
            Session=null;
            if(ownWorld) { ownWorld.SetActive(false);UnityEngine.Object.DestroyImmediate(ownWorld); }
            // The previous camera is never destroyed, because Dispose reactivates it.
            if(ownCamera && ownCamera!=previousCamera) UnityEngine.Object.DestroyImmediate(ownCamera);
            Dispose();
        }

        public void Dispose()
        {
            if(disposed) return;
            // Set first, so re-entrant calls return early, such as the guard's OnDestroy firing
            // during DestroyImmediate below.
            disposed=true;
            if(Backend!=null) Backend.AfterVerifiedWrite=null;
            if(Session)
            {
                UnityEngine.GameObject cameraToDestroy=Session.AccountRestoreCamera;
                UnityEngine.GameObject worldToClean=Session.World ? Session.World.gameObject : null;
                // The world is deactivated before the session is destroyed and is itself destroyed
                // afterwards.
                if(worldToClean) worldToClean.SetActive(false);
                if(cameraToDestroy && cameraToDestroy!=previousCamera) UnityEngine.Object.DestroyImmediate(cameraToDestroy);
                UnityEngine.Object.DestroyImmediate(Session.gameObject);
                if(worldToClean) UnityEngine.Object.DestroyImmediate(worldToClean);
            }
            // The backend is restored only while this is still the active lease, so another
            // lease's backend is never overwritten.
            if(active==this)
            {
                MvpSaveStore.Backend=previousBackend; active=null;
            }
            // Input hooks and globals are restored unconditionally from the constructor snapshot.
            MvpInput.OnlineRead=previousOnlineRead;MvpInput.OnlineDevice=previousOnlineDevice;
            MvpInput.GamepadsOnly=previousPadsOnly;MvpInput.RestorePlayerDevices(previousDevices);
            if(previousWorld) previousWorld.SetActive(worldWasActive);
            if(previousCamera) previousCamera.SetActive(cameraWasActive);
            if(previous) previous.gameObject.SetActive(sessionWasActive);
            if(hadUiSlot) UnityEngine.PlayerPrefs.SetInt("ui.saveSlot", previousUiSlot);
            else UnityEngine.PlayerPrefs.DeleteKey("ui.saveSlot");
            UnityEngine.Time.timeScale=previousScale;UnityEngine.Time.fixedDeltaTime=previousFixedDelta;
            UnityEngine.Physics2D.gravity=previousGravity;UnityEngine.AudioListener.volume=previousVolume;
            UnityEngine.Application.targetFrameRate=previousFrameRate;
        }

        /// <summary>
        /// Snapshots the candidate's session, world and parent transforms, plus up to four
        /// participants' actors, bodies and parents. Require then throws if any of them changed or
        /// became inactive.
        /// </summary>
        sealed class NativeLifecycle060
        {
            readonly PrototypeGameSession session;readonly World.BlockWorld world;readonly UnityEngine.Transform sessionParent,worldParent;readonly bool worldEnabled;
            readonly int count;readonly PrototypeActor[] actors=new PrototypeActor[4];
            readonly Rigidbody2D[] bodies=new Rigidbody2D[4];readonly UnityEngine.Transform[] parents=new UnityEngine.Transform[4];
            readonly bool[] detached=new bool[4];
            public NativeLifecycle060(PrototypeGameSession value)
            {
                session=value;world=value.World;sessionParent=value.transform.parent;worldParent=world ? world.transform.parent : null;worldEnabled=world && world.enabled;
                // Values outside 0 to 4 are rejected because the per-participant arrays have four
                // slots.
                count=value.Run.PlayerCount; if(count<0 || count>4) throw new System.IO.InvalidDataException("Native participant lifecycle capacity invalid.");
                for(int i=0;i<count;i++)
                {
                    detached[i]=value.Run.IsPlayerDetached(i);
                    // Detached players store no actor, and players without an actor leave a null
                    // slot; Require checks only their detached flag.
                    if(detached[i]) continue;
                    var actor=value.CampaignParticipantActor(i);
                    if(!actor) continue;
                    actors[i]=actor;bodies[i]=actor.Body;parents[i]=actor.transform.parent;
                }
                // Validates immediately, so a candidate that is unusable at snapshot time is
                // rejected at once.
                Require(value);
            }
            public void Require(PrototypeGameSession value)
            {
                if(value!=session || !session || !session.enabled || !session.gameObject.activeInHierarchy || session.transform.parent!=sessionParent || !world || session.World!=world || !world.gameObject.activeInHierarchy || world.transform.parent!=worldParent || world.enabled!=worldEnabled || session.Run==null || session.Run.PlayerCount!=count)
                    throw new System.IO.InvalidDataException("Native session/world hierarchy is not usable.");
                for(int i=0;i<count;i++)
                {
                    // A change in detached state fails even for participants that have no stored
                    // actor.
                    if(session.Run.IsPlayerDetached(i)!=detached[i]) throw new System.IO.InvalidDataException("Native participant detached lifecycle changed.");
                    if(actors[i]==null) continue;
                    var actor=actors[i]; if(!actor || !actor.gameObject.activeInHierarchy || actor.transform.parent!=parents[i] || session.CampaignParticipantActor(i)!=actor || !bodies[i] || actor.Body!=bodies[i] || !bodies[i].gameObject.activeInHierarchy)
                        throw new System.IO.InvalidDataException("Native non-detached participant body is not usable.");
                }
            }
        }
    }
}
