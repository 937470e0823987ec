/*
 * Drives account saving for a signed-in owner: it selects the owner and session epoch from the
 * context, stages explicit saves as immutable pending operations in the journal, and sends reads
 * and retries to the transport one at a time. Requests join a queue that holds at most six, with
 * one queued action per slot. Pump starts the next one, and Complete handles the transport's
 * callback. Nearly every entry point first runs Guard or KeyGuard against the live context, so a
 * changed owner or epoch makes calls throw rather than act on the wrong account. Replies are
 * checked, verified through the context and written to the journal, while Status carries a text
 * summary for the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Syvotix.Progression
{
    public sealed class CampaignAccountExchange
    {
        /// <summary>
        /// SessionEpoch is stamped when the exchange is created. Complete compares it with the
        /// current epoch to drop replies from an earlier session.
        /// </summary>
        public readonly CampaignSaveKey Key; public readonly long SessionEpoch; public readonly CampaignSavePending Pending;
        public CampaignAccountExchange(CampaignSaveKey key,long epoch,CampaignSavePending pending)
        { Key=key; SessionEpoch=epoch; Pending=pending; }
    }
    public sealed class CampaignAccountExchangeReply
    {
        public readonly CampaignAccountExchangeOutcome Outcome;
        /// <summary>
        /// Remote and Receipt are optional here. Complete decides per outcome which of them must be
        /// present.
        /// </summary>
        public readonly CampaignSaveVersion Remote;
        public readonly CampaignImmutableSaveReceipt Receipt;
        public CampaignAccountExchangeReply(CampaignAccountExchangeOutcome outcome,CampaignSaveVersion remote=null,CampaignImmutableSaveReceipt receipt=null)
        { Outcome=outcome; Remote=remote; Receipt=receipt; }
    }

    // One remote exchange is allowed to fly. Later user intents remain retained
    // in a bounded FIFO queue. Session/owner stamps are checked before, while,
    // and after processing; stale replies cannot mutate active state or bind
    // another account. Cancellation frees the transport; it never deletes
    // pending evidence.
    public sealed class CampaignAccountSaveCoordinator:IDisposable
    {
        readonly ICampaignAccountContext context;
        readonly ICampaignAccountSaveTransport transport;
        readonly CampaignAccountJournal journal;
        readonly string content,heroesFormat,invadersFormat;
        /// <summary>
        /// The single exchange the transport is working on, or null. Complete only acts on a reply
        /// whose request is still this same reference.
        /// </summary>
        CampaignAccountExchange flight;
        readonly Queue<CampaignAccountExchange> queue=new Queue<CampaignAccountExchange>();
        /// <summary>
        /// owner is the active account, and Guid.Empty means guest. selectedOwner is the last
        /// candidate from the context, before revocation. revokedOwner and revokedEpoch remember
        /// the session an Unauthorized reply rejected.
        /// </summary>
        Guid owner=Guid.Empty,selectedOwner=Guid.Empty,revokedOwner=Guid.Empty;long epoch=0,revokedEpoch=-1;
        public string Status{get;private set;}="";
        bool disposed,ownerChoiceSuspended;
        public bool OwnerChoiceSuspended=>ownerChoiceSuspended;
        public bool Busy=>flight!=null;public int Queued=>queue.Count;
        public event Action SessionRejected;

        public CampaignAccountSaveCoordinator(ICampaignAccountContext context,ICampaignAccountSaveTransport transport,CampaignAccountJournal journal,
            string content,string heroesFormat,string invadersFormat)
        {
            this.context=context??throw new ArgumentNullException("context");
            this.transport=transport??throw new ArgumentNullException("transport");
            this.journal=journal??throw new ArgumentNullException("journal");
            if(string.IsNullOrWhiteSpace(content)||string.IsNullOrWhiteSpace(heroesFormat)||string.IsNullOrWhiteSpace(invadersFormat))throw new ArgumentException("Missing save context.");
            // The first SelectCurrentContext runs with owner Empty and epoch 0. A guest context at
            // epoch 0 returns early there, leaving Status as the empty string.
            this.content=content;this.heroesFormat=heroesFormat;this.invadersFormat=invadersFormat;SelectCurrentContext();
        }

        public void SelectCurrentContext()
        {
            if(disposed)throw new ObjectDisposedException("CampaignAccountSaveCoordinator");
            // Guests and unauthenticated contexts map to Guid.Empty, so guest mode shares the
            // epoch checks below.
            var candidate=context.IsAuthenticatedNonGuest?context.Owner:Guid.Empty;
            if(context.IsAuthenticatedNonGuest&&candidate==Guid.Empty)throw new InvalidDataException("Authenticated owner UUID required.");
            if(candidate!=Guid.Empty&&context.SessionEpoch<=0)throw new InvalidDataException("Authenticated session epoch required.");
            // An epoch lower than the stored one throws, including a negative epoch at
            // construction, since the stored epoch starts at 0.
            if(context.SessionEpoch<epoch)throw new InvalidOperationException("Session epoch cannot move backwards.");
            // A monotonic epoch is never reused for a different owner; that is
            // a new login identity and must not alias the old journal namespace.
            if(context.SessionEpoch==epoch&&selectedOwner!=candidate)
                throw new InvalidOperationException("Owner change requires a new session epoch.");
            selectedOwner=candidate;
            // Repeated selection by the authentic rejected session cannot
            // reactivate local or restricted remote state. A later login at a
            // monotonically larger epoch is a new owner context and not aliased.
            if(candidate==revokedOwner&&context.SessionEpoch==revokedEpoch)candidate=Guid.Empty;
            if(owner==candidate&&epoch==context.SessionEpoch)return;
            // Any change of owner or epoch cancels the flight, drops queued requests and lifts an
            // owner-choice suspension. Only queued requests are dropped, not journal state.
            CancelFlight();queue.Clear();ownerChoiceSuspended=false;
            owner=candidate;epoch=context.SessionEpoch;
            Status=owner==Guid.Empty?"Local guest save only":"Account slots available; choose an action";
        }

        public void SuspendForOwnerChoice(CampaignSaveKey key,Guid operation)
        {
            // Cached runs KeyGuard first, so a foreign key or stale session throws before the
            // pending check.
            var state=Cached(key);
            if(state.Pending==null||state.Pending.Operation!=operation)
                throw new InvalidOperationException("Choice must name the exact retained operation.");
            // Keep the exact immutable tuple durable. A local retry may resume
            // only after choosing the closed explicit operation ID.
            CancelFlight();queue.Clear();ownerChoiceSuspended=true;
        }

        public void ResumeAfterOwnerChoice(CampaignSaveKey key,long acceptedEpoch)
        {
            KeyGuard(key);if(epoch!=acceptedEpoch)throw new InvalidOperationException("Choice resume epoch differs.");
            ownerChoiceSuspended=false;
        }

        void CancelFlight()
        {
            // flight is cleared before the transport is told to cancel. A reply that arrives
            // during or after cancellation then fails Complete's reference check.
            var old=flight;flight=null;
            if(old!=null)transport.CancelOwnedRequest();
        }

        void Guard()
        {
            // Compares the live context with the stored owner and epoch on every call, so a silent
            // account switch is caught even without SelectCurrentContext.
            if(disposed||owner==Guid.Empty||!context.IsAuthenticatedNonGuest||context.Owner!=owner||context.SessionEpoch!=epoch)
                throw new InvalidOperationException("Authenticated non-guest owner/session changed; account saves remain retained.");
        }
        /// <summary>
        /// Only "heroes" selects heroesFormat, and every other campaign name selects
        /// invadersFormat.
        /// </summary>
        string Format(CampaignSaveKey key)=>key.Campaign=="heroes"?heroesFormat:invadersFormat;
        void KeyGuard(CampaignSaveKey key)
        {
            Guard();
            if(key==null||key.Owner!=owner)throw new InvalidOperationException("Foreign account slot refused.");
        }
        public CampaignSaveKey[] Slots()
        {
            Guard();
            // Returns six keys in order: heroes slots 0–2, then invaders slots 0–2.
            return new[]{"heroes","invaders"}.SelectMany(c=>Enumerable.Range(0,3).Select(s=>new CampaignSaveKey(owner,c,s))).ToArray();
        }
        public CampaignAccountJournalState Cached(CampaignSaveKey key)
        {
            KeyGuard(key);return journal.Read(key,content,Format(key));
        }

        // A different explicit operation never overwrites or merges the
        // retained pending tuple. Callers first choose resume/retry/abandon.
        public CampaignSavePending CaptureExplicit(CampaignSaveKey key,long expectedRevision,IMvpSaveBackend localStore,Func<string,bool> typedCompleteValidation,Guid operation)
        {
            KeyGuard(key);if(operation==Guid.Empty)throw new ArgumentException("Retained explicit operation required.");
            // A base of long.MaxValue is refused because no next revision fits in a long.
            if(expectedRevision<0||expectedRevision==long.MaxValue)throw new ArgumentException("CAS base cannot advance.");
            // The local autosave store may retain a valid draft while the
            // campaign is active. Account evidence can advance independently;
            // explicit save may proceed only after re-reading under the current
            // owner/session tuple directly before staging.
            var cached=Cached(key);
            if(cached.Pending!=null)
                throw new InvalidOperationException(
                    "Pending operation is immutable; latest draft stays in its local store until explicitly resolved.");
            // The expected base is the higher of the receipt's ResultRevision and the newest
            // remote revision, or 0 when neither exists. For example, a receipt at 4 with remotes
            // at 3 and 5 requires expectedRevision 5.
            var accounted=Math.Max(cached.Receipt?.ResultRevision??0,cached.Remotes.Length==0?0:
                cached.Remotes.Max(r=>r.Revision));
            if(expectedRevision!=accounted)
                throw new InvalidOperationException(
                    "Explicit CAS base differs from retained account revision.");
            var snapshot=CampaignLocalSaveBridge.Capture(key,expectedRevision,content,Format(key),localStore,
                typedCompleteValidation);
            // Guard runs again after the local capture, so an owner or epoch change during capture
            // stops the pending write.
            Guard();
            var p=new CampaignSavePending(operation,snapshot);
            journal.Persist(key,content,Format(key),p,null);
            return p;
        }
        public void QueueRead(CampaignSaveKey key)
        {
            // A read carries no pending operation, so two reads for the same slot count as
            // duplicates in Same.
            KeyGuard(key);Enqueue(new CampaignAccountExchange(key,epoch,null));
        }
        public void QueueRetry(CampaignSaveKey key)
        {
            var state=Cached(key);
            if(state.Pending==null)throw new InvalidOperationException("No pending operation to retry.");
            Enqueue(new CampaignAccountExchange(key,epoch,state.Pending));
        }
        static bool Same(CampaignAccountExchange existing,CampaignAccountExchange request)=>
            existing.Key.Same(request.Key)&&existing.Pending?.Operation==request.Pending?.Operation;
        void Enqueue(CampaignAccountExchange request)
        {
            KeyGuard(request.Key);
            if(ownerChoiceSuspended)
                throw new InvalidOperationException("Explicit owner choice is retaining the upload queue.");
            // Exact duplicates return before the capacity check, so repeating a queued request
            // never throws, even when the queue is full. The in-flight exchange counts only as a
            // duplicate; a different action for the in-flight slot may still be queued.
            if((flight!=null&&Same(flight,request))||queue.Any(r=>Same(r,request)))return;
            if(queue.Any(r=>r.Key.Same(request.Key)))
                throw new InvalidOperationException("Different action already queued for this slot.");
            // Caps the queue at six, one entry for each slot Slots returns.
            if(queue.Count>=6)throw new InvalidOperationException("Account save queue is full.");
            queue.Enqueue(request);
        }
        public void Pump()
        {
            if(ownerChoiceSuspended)return;
            Guard();if(flight!=null||queue.Count==0||!transport.Online)return;
            // flight is set before TryBegin so that a callback run synchronously inside TryBegin
            // already finds its request in flight.
            var request=queue.Dequeue();flight=request;
            try
            {
                // The ReferenceEquals check leaves alone a flight that a synchronous callback has
                // already cleared or replaced. The dequeued request is not put back, so the caller
                // must queue a retry.
                if(!transport.TryBegin(request,reply=>Complete(request,reply))&&ReferenceEquals(flight,request))
                {
                    flight=null;Status="Request not started; pending retained; choose retry";
                }
            }
            catch
            {
                // The request is dropped from flight but not requeued. The exception still reaches
                // the caller of Pump.
                if(ReferenceEquals(flight,request))flight=null;
                Status="Ambiguous request failure; exact pending retained";
                throw;
            }
        }
        void Complete(CampaignAccountExchange request,CampaignAccountExchangeReply reply)
        {
            // Stale or foreign replies return silently without touching state: the request must
            // still be the flight, and the stored and live owner and epoch must all match the
            // request's stamps.
            if(!ReferenceEquals(flight,request)||disposed||owner!=request.Key.Owner||epoch!=request.SessionEpoch||
                !context.IsAuthenticatedNonGuest||context.Owner!=owner||context.SessionEpoch!=epoch)return;
            // flight is cleared before validation, so the next Pump can start even if this reply
            // is rejected below.
            flight=null;
            try
            {
                if(reply==null)throw new InvalidDataException("Missing exchange reply.");
                if(!Enum.IsDefined(typeof(CampaignAccountExchangeOutcome),reply.Outcome))
                    throw new InvalidDataException("Unknown exchange outcome.");
                if(reply.Outcome==CampaignAccountExchangeOutcome.Unauthorized)
                {
                    // Recording the revoked owner and epoch lets SelectCurrentContext keep this
                    // session in guest mode if the same context is selected again. SessionRejected
                    // fires only after the state is reset.
                    revokedOwner=owner;revokedEpoch=epoch;
                    CancelFlight();queue.Clear();owner=Guid.Empty;
                    Status="Session expired; local and account evidence retained";
                    SessionRejected?.Invoke();
                    return;
                }
                if(reply.Outcome==CampaignAccountExchangeOutcome.AmbiguousTimeout||
                    reply.Outcome==CampaignAccountExchangeOutcome.Offline)
                {
                    // Offline and ambiguous replies change nothing in the journal. The pending
                    // operation stays for an explicit QueueRetry.
                    Status="Offline or ambiguous timeout; choose exact operation retry";
                    return;
                }
                // Invalid fails closed immediately.
                else if(reply.Outcome==CampaignAccountExchangeOutcome.Invalid)
                    throw new InvalidDataException("Unverified server reply.");
                // The journal is reread here, so the pending passed to Persist comes from the
                // journal and not from the request.
                var state=Cached(request.Key);
                if(reply.Remote!=null)
                {
                    CampaignSaveSyncPolicy.Validate(request.Key,content,Format(request.Key),reply.Remote);
                    if(!context.VerifyRemote(reply.Remote))throw new InvalidDataException("Remote not verified by trusted authenticated adapter.");
                    // A remote is written only after the policy check and VerifyRemote both
                    // succeed, and only after Guard confirms the session is still current.
                    Guard();journal.Persist(request.Key,content,Format(request.Key),state.Pending,reply.Remote);
                }
                if(reply.Outcome==CampaignAccountExchangeOutcome.Receipt)
                {
                    // The receipt must name the submitted operation, its base revision and its
                    // SHA-256. For example, a pending at revision 5 requires BaseRevision 5.
                    if(request.Pending==null||reply.Receipt==null||reply.Receipt.Operation!=request.Pending.Operation||
                        reply.Receipt.BaseRevision!=request.Pending.State.Revision||
                        reply.Receipt.PayloadSha256!=request.Pending.State.Sha256)
                        throw new InvalidDataException("Receipt differs from exact submitted operation/CAS tuple.");
                    Guard();journal.Complete(request.Key,content,Format(request.Key),reply.Receipt);
                    Status="Verified receipt durably retained; pending completed";
                }
                else
                {
                    // Any other outcome, Conflict included, must bring a remote. The remote has
                    // already been written above, and the user then chooses explicitly.
                    if(reply.Remote==null)throw new InvalidDataException("Missing verified remote/conflict state.");
                    Status=reply.Outcome==CampaignAccountExchangeOutcome.Conflict?"Both versions retained; choose conflict explicitly":"Remote retained; restore requires explicit choice";
                }
            }
            catch
            {
                // Every rejection keeps the journal as it was before the failing step and rethrows
                // into the transport's callback.
                Status="Reply rejected; local pending and retained evidence preserved";
                throw;
            }
        }
        public CampaignSaveVersion ChooseRestore(CampaignSaveKey key,long revision,string digest,bool freshIdle)
        {
            KeyGuard(key);
            if(!freshIdle)throw new InvalidOperationException("Restore requires fresh idle local session.");
            var state=Cached(key);
            if(state.Pending!=null)throw new InvalidOperationException("Resolve immutable pending before restore; no silent override.");
            // Exactly one remote must match both the revision and the digest. Zero or several
            // matches throw, as does a match that VerifyRemote does not confirm.
            var selected=state.Remotes.Where(r=>r.Revision==revision&&r.Sha256==digest).ToArray();
            if(selected.Length!=1||!context.VerifyRemote(selected[0]))throw new InvalidDataException("Exact selected remote is not currently verified.");
            Guard();return selected[0];
        }
        public void Dispose()
        {
            // Repeated Dispose calls do nothing. Afterwards Guard and SelectCurrentContext throw.
            if(disposed)return;disposed=true;CancelFlight();queue.Clear();owner=Guid.Empty;
        }
    }
}
