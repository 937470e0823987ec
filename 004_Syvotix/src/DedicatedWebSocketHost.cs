using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using Syvotix.Online;
using Syvotix.Online060;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Unprivileged headless room process. It admits exactly one ticket through the trusted reservation service.</summary>
    [DefaultExecutionOrder(-110)]
    public sealed class DedicatedWebSocketHost : MonoBehaviour
    {
        /// <summary>
        /// Shape of the first text message a client sends; Handle rejects it unless ticket is
        /// non-empty and at most 2048 characters.
        /// </summary>
        [Serializable] private sealed class Admission { public string ticket; }
        /// <summary>
        /// JSON body posted to the consume route, tying the client's ticket to this room id and
        /// generation so the backend can check it against the room the ticket was issued for.
        /// </summary>
        [Serializable] private sealed class ConsumeRequest
        {
            public string ticket;
            public string roomId;
            public uint generation;
        }
        /// <summary>
        /// Reply from the consume route, parsed with JsonUtility; the same object is serialized
        /// back unchanged as the body of the heartbeat and release posts. Handle checks roomId,
        /// generation, slots (1 to 4) and GUID-shaped user and lease ids before the peer is queued.
        /// </summary>
        [Serializable] private sealed class Reservation
        {
            public string userId;
            public string roomId;
            public uint generation;
            public int slots;
            public int protocol;
            public string leaseId;
            public string configurationHash;
            public string contentVersion;
            public ushort[] assignedSeats;
            /// <summary>
            /// Read by ReadConsumedCampaignLease060; zero or negative means no usable lease, and a
            /// value outside DateTimeOffset's range is treated the same way.
            /// </summary>
            public long leaseExpiresAtUnixMilliseconds;
            public NativeSignedFighter056[] fighterEntitlements;
        }
        /// <summary>
        /// Serialized with JsonUtility and sent once per admission as a control packet whose first
        /// byte is the Welcome packet type; seats and lives are parallel arrays, one entry per
        /// bound seat.
        /// </summary>
        [Serializable] private sealed class Welcome
        {
            public int protocol = 2;
            public ulong audioSeed;
            public bool clockRunning;
            public string roomId;
            public string contentVersion;
            public uint generation, level, tick;
            public ushort[] seats;
            public uint[] lives;
            /// <summary>
            /// connectionEpoch is filled with the peer id at send time, while mappingEpoch keeps
            /// its default of 1.
            /// </summary>
            public ulong connectionEpoch, mappingEpoch = 1;
        }
        /// <summary>
        /// Body posted to the receipts/ack route, one per owned fighter, copied from the committed
        /// entitlement record.
        /// </summary>
        [Serializable] private sealed class FighterAck056
        {
            public string receiptId,ownerUserId,roomId,leaseId,configurationHash;
            public uint generation,actualLife;
            public int localSlot,globalSeat;
            public ulong authorityEpoch;
        }
        /// <summary>
        /// Echo expected from the ack route; AcknowledgeOwnedFighters056 fails the peer unless
        /// receiptId, authorityEpoch and actualLife all equal the values that were posted.
        /// </summary>
        [Serializable] private sealed class FighterAckReply056
        {
            public string receiptId;
            public ulong authorityEpoch;
            public uint actualLife;
        }
        /// <summary>
        /// Per-connection state of the legacy transport. The socket tasks and the frame update both
        /// touch the snapshot, dynamic, evidence and witness fields, so those are read and written
        /// under sync.
        /// </summary>
        private sealed class Peer
        {
            public long id;
            public WebSocket socket;
            public Reservation reservation;
            public bool admitted;
            public byte[] snapshot;
            public uint transfer;
            public double heartbeat;
            public CancellationTokenSource cancel;
            public uint fullSnapshotLevel;
            public uint dynamicLevel;
            public ulong audioCursor;
            public byte[] onlineDynamic;
            public uint onlineDynamicTransfer;
            public CampaignFullEvidence060 snapshotEvidence060;
            public readonly CampaignEmittedHistory060 emittedHistory060 = new CampaignEmittedHistory060();
            public CampaignFullConfirmation060 pendingWitness060;
            public double witnessDeadline060;
            /// <summary>
            /// Holds applied-full confirmations until the frame update drains them; 608 is eight
            /// times the 76-byte confirmation length.
            /// </summary>
            public readonly BoundedPacketQueue fullConfirmations060 = new BoundedPacketQueue(8, 608, 76);
            public NativeFighterEntitlement056[] ownerEntitlements056;
            /// <summary>
            /// Set when the owner fighters are committed; a non-null value also marks that the
            /// peer's second pass through arrivals should admit it to the roster.
            /// </summary>
            public NativeFighterEntitlement056[] ownerAck056;
            public ushort[] ownedSeats056;
            /// <summary>
            /// Only used in log lines, so a failure can be traced to the step the connection had
            /// reached.
            /// </summary>
            public string phase = "upgrade";
            public readonly BoundedPacketQueue input = new BoundedPacketQueue(128, 8192, OnlineInputCodec.Bytes);
            public readonly BoundedPacketQueue control = new BoundedPacketQueue(4, 16384, 4096);
            public readonly object sync = new object();
            public readonly AttemptDeliveryBarrier attemptBarrier = new AttemptDeliveryBarrier();
            public readonly DepartureReconciliation departureReady = new DepartureReconciliation();
            public bool loggedControl, loggedState;
        }
        /// <summary>
        /// Per-connection state of the clean transport. The socket task waits on Ready, which the
        /// frame update completes with the prepared driver, an exception, or cancellation;
        /// RunContinuationsAsynchronously keeps that socket task's continuation from running inline
        /// on the frame update.
        /// </summary>
        private sealed class CleanPeer060
        {
            internal long Id;
            internal WebSocket Socket;
            internal CancellationTokenSource Cancel;
            internal ConsumedSocketAdmission060 Admission;
            internal Syvotix.Online060.DedicatedPeerTransport060 Driver;
            internal bool NativePrepared;
            internal readonly TaskCompletionSource<Syvotix.Online060.DedicatedPeerTransport060> Ready=new TaskCompletionSource<Syvotix.Online060.DedicatedPeerTransport060>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
        /// <summary>
        /// Validates a start decision against the collected witnesses and commits the resulting
        /// plan; TryActivateCampaignDecision060 uses it last, after the session has accepted the
        /// authorization.
        /// </summary>
        private readonly CampaignStartWitnessGate060 campaignStartGate060 = new CampaignStartWitnessGate060();
        private CampaignPendingOutbox060 campaignPendingOutbox060;
        /// <summary>
        /// Set in Begin to ReadConsumedCampaignLease060. Every witness path treats a null result as
        /// no lease, so while this delegate is null no confirmation can become a witness.
        /// </summary>
        internal Func<CampaignFullEvidence060, DateTimeOffset?> CurrentCampaignLeaseExpiry060;
        internal event Action<CampaignPendingResult060> CampaignPendingReceiptObserved060;
        /// <summary>
        /// At most one start-check request is in flight; the task, its cancellation source and the
        /// context it was asked about are cleared together when it completes.
        /// </summary>
        private Task<CampaignStartDecision060> campaignStartRequest060;
        private CancellationTokenSource campaignStartCancel060;
        private CampaignDecisionContext060 campaignRequestedContext060;
        /// <summary>
        /// Earliest EvidenceClock060 time for the next start-check attempt, pushed one second ahead
        /// after each completed request.
        /// </summary>
        private double campaignStartNext060;
        private bool ownedHumanRoom056;
        private NativeFighterHmac056 ownerVerifier056;
        /// <summary>
        /// Admission limits copied from the session in Begin; restricted and owned rooms compare
        /// each reservation against these values.
        /// </summary>
        private bool restrictedHumanRoom055;
        private string restrictedConfigurationHash055, restrictedContent055;
        private int restrictedCapacity055;
        /// <summary>
        /// Must run after backend and shutdown exist, because the outbox is built from them;
        /// calling it a second time throws instead of creating a second outbox.
        /// </summary>
        private void BeginCampaignPendingBroker060()
        {
            if (campaignPendingOutbox060 != null) throw new InvalidOperationException("Broker already begun");
            campaignPendingOutbox060 = new CampaignPendingOutbox060(backend, shutdown.Token);
            CampaignFullLocallyConfirmed060 += OfferCampaignPending060;
        }
        /// <summary>
        /// Handler for locally confirmed fulls. The evidence is approved again against the peer's
        /// current witness, and the remaining lease time in seconds is passed as the budget; a
        /// lease ending 45 seconds from now gives 45.
        /// </summary>
        private void OfferCampaignPending060(CampaignFullConfirmation060 confirmation)
        {
            CampaignFullEvidence060 matched;
            if (campaignPendingOutbox060 == null || !TryApproveCampaignFull060(confirmation.Evidence, out matched)) return;
            DateTimeOffset? expiry = CurrentCampaignLeaseExpiry060?.Invoke(matched);
            if (!expiry.HasValue) return;
            campaignPendingOutbox060.Offer(matched, EvidenceClock060, confirmation.EmittedAt, (expiry.Value - DateTimeOffset.UtcNow).TotalSeconds);
        }
        /// <summary>
        /// Gives the outbox a way to re-approve evidence on each tick and forwards receipt results
        /// to CampaignPendingReceiptObserved060 subscribers.
        /// </summary>
        private void TickCampaignPendingBroker060()
        {
            campaignPendingOutbox060?.Tick(EvidenceClock060,
                delegate(CampaignFullEvidence060 e) { CampaignFullEvidence060 approved; return TryApproveCampaignFull060(e, out approved); },
                delegate(CampaignPendingResult060 result) { CampaignPendingReceiptObserved060?.Invoke(result); });
        }
        /// <summary>
        /// Unsubscribes first so no new offers arrive while the outbox stops; without an outbox the
        /// returned task is already complete.
        /// </summary>
        private Task StopCampaignPendingBroker060()
        {
            CampaignFullLocallyConfirmed060 -= OfferCampaignPending060;
            return campaignPendingOutbox060?.Stop() ?? Task.CompletedTask;
        }
        internal event Action<CampaignFullConfirmation060> CampaignFullLocallyConfirmed060;
        /// <summary>
        /// Monotonic seconds taken from Stopwatch ticks, used for emission times and witness
        /// deadlines; lease expiries are compared with DateTimeOffset.UtcNow instead, so the two
        /// clocks are kept apart.
        /// </summary>
        private static double EvidenceClock060
        {
            get { return Stopwatch.GetTimestamp() / (double)Stopwatch.Frequency; }
        }
        /// <summary>
        /// Builds the fighter group a peer currently speaks for, or returns null. Each owned seat
        /// at index i needs a durable binding on this connection at local slot i whose receipt,
        /// epoch, life, owner and lease equal the acknowledged entitlement, and all seats must
        /// share one owner and lease. With owned seats {2,3}, slot 0 is seat 2 and slot 1 is seat
        /// 3.
        /// </summary>
        private CampaignEvidenceFighter060[] CurrentEvidenceGroup060(Peer peer, out Guid owner, out Guid lease)
        {
            owner=lease=Guid.Empty;
            if(!ownedHumanRoom056||!peer.admitted||peer.cancel.IsCancellationRequested||peer.ownerAck056==null||peer.ownedSeats056==null||peer.ownerAck056.Length!=peer.ownedSeats056.Length||peer.ownedSeats056.Length<1||peer.ownedSeats056.Length>4)return null;
            CampaignEvidenceFighter060[] group=new CampaignEvidenceFighter060[peer.ownedSeats056.Length];
            HashSet<int> seen=new HashSet<int>();
            for(int i=0;i<group.Length;i++)
            {
                int seat=peer.ownedSeats056[i];NativeFighterEntitlement056 a=peer.ownerAck056[i];CampaignInitialStartLatch060.Binding b=session.CurrentCampaignBinding060(seat);Guid receipt,ownerUser,leaseId;
                // The "D" format accepts only the hyphenated 36-character GUID form, and a seat
                // that appears twice fails seen.Add, so duplicates void the group.
                if(a==null||b==null||!b.DurableAck||b.Connection!=peer.id||b.LocalSlot!=i||a.localSlot!=i||a.globalSeat!=seat||!seen.Add(seat)||b.Life==0U||b.AuthorityEpoch==0UL||!Guid.TryParseExact(a.receiptId,"D",out receipt)||receipt!=b.Receipt||a.authorityEpoch!=b.AuthorityEpoch||a.life!=b.Life||!Guid.TryParseExact(a.ownerUserId,"D",out ownerUser)||ownerUser!=b.Owner||!Guid.TryParseExact(a.leaseId,"D",out leaseId)||leaseId!=b.Lease)return null;
                if(i==0){owner=b.Owner;lease=b.Lease;}else if(b.Owner!=owner||b.Lease!=lease)return null;
                group[i]=new CampaignEvidenceFighter060(b.Receipt,i,seat,b.AuthorityEpoch,b.Life);
            }
            // The roster must hold exactly as many seats for this connection as the group has; an
            // extra roster seat bound to the peer makes the result null.
            int current=0;
            for(int seat=0;seat<4;seat++) if(session.OnlineRoster.Get(seat).Connection==peer.id)current++;
            return current==group.Length?group:null;
        }
        /// <summary>
        /// Produces evidence only while the initial campaign is held, its start phase is "waiting",
        /// and the level and roster epochs match the session. Each fighter needs exactly one alive
        /// actor on its seat with the same life. The digest binds the evidence to these exact
        /// encoded bytes, and sequence is the full transfer number.
        /// </summary>
        private CampaignFullEvidence060 CaptureFullEvidence060(Peer peer,OnlineRoomSnapshot state,byte[] bytes,uint sequence)
        {
            if(!session.OnlineInitialCampaignHeld060||state.campaignStart060==null||state.campaignStart060.phase!="waiting"||state.level!=session.OnlineInputs.Level||state.campaignStart060.levelEpoch!=state.level||state.campaignStart060.rosterEpoch!=session.OnlineRosterEpoch060)return null;
            Guid owner,lease;CampaignEvidenceFighter060[] group=CurrentEvidenceGroup060(peer,out owner,out lease);if(group==null)return null;
            foreach(CampaignEvidenceFighter060 f in group)
            {
                OnlineActorState actor=null;foreach(OnlineActorState candidate in state.actors)if(candidate.seat==f.GlobalSeat){if(actor!=null)return null;actor=candidate;}
                if(actor==null||actor.life!=f.ActualLife||!actor.alive)return null;
            }
            return new CampaignFullEvidence060(Guid.NewGuid(),Guid.Parse(state.roomId),state.generation,state.configurationHash,state.contentVersion,state.levelId,state.level,state.campaignStart060.rosterEpoch,owner,lease,peer.id,sequence,CampaignFullEvidence060.Digest(bytes),group);
        }
        /// <summary>
        /// Called by the writer once a full has been sent. Evidence whose connection, sequence or
        /// level differs from the transfer throws, and the exception ends that writer.
        /// </summary>
        private void RecordEmittedFull060(Peer peer,StateTransfer060 transfer)
        {
            if(peer.cancel.IsCancellationRequested||!(transfer.OpaqueEvidence is CampaignFullEvidence060 evidence))return;
            if(evidence.Connection!=peer.id||evidence.FullSequence!=transfer.Id||evidence.LevelEpoch!=transfer.Level)throw new InvalidDataException("Original emitted metadata mismatch");
            peer.emittedHistory060.Emitted(evidence,EvidenceClock060);
        }
        /// <summary>
        /// Drains at most eight applied-full confirmations per frame. A held witness is dropped
        /// when its lease is gone, its deadline has passed or its group is no longer current;
        /// otherwise its deadline is cut to the lease end. A confirmation that is not the held
        /// witness must match the emitted history, and the first one confirmed becomes the witness
        /// with deadline min(120 seconds after emission, lease remaining). Emitted at 100, now 130,
        /// lease 60 seconds: min(90, 60) gives a deadline of 190. Any failure cancels the peer.
        /// </summary>
        private void ProcessFullConfirmations060(Peer peer)
        {
            // Re-evaluated at confirmation time, so evidence stops counting as soon as the
            // session's room, level, roster epoch or the peer's fighter group changes.
            Func<CampaignFullEvidence060,bool> CurrentForPeer060=delegate(CampaignFullEvidence060 evidence)
            {
                if(!session.OnlineInitialCampaignHeld060)return false;
                CampaignEvidenceFighter060[] group=CurrentEvidenceGroup060(peer,out Guid owner,out Guid lease);
                return evidence.SameCurrent(session.OnlineInputs.Room,session.OnlineInputs.Generation,session.TrustedRoomConfigurationHash,session.OnlineContentVersion,session.Layout.LevelId,session.OnlineInputs.Level,session.OnlineRosterEpoch060,owner,lease,peer.id,group);
            };
            for(int drained=0;drained<8&&!peer.cancel.IsCancellationRequested&&DequeueObserved060(NetMetric060.ConfirmationQueue,peer.fullConfirmations060,out byte[] bytes);drained++)
            {
                try
                {
                    CampaignAppliedFullIntent060 intent=CampaignAppliedFullCodec060.Decode(bytes);CampaignFullConfirmation060 confirmation;bool locallyConfirmed;
                    lock(peer.sync)
                    {
                        double now=EvidenceClock060;
                        if(peer.pendingWitness060!=null)
                        {
                            DateTimeOffset? pendingExpiry=CurrentCampaignLeaseExpiry060?.Invoke(peer.pendingWitness060.Evidence);DateTimeOffset wallNow=DateTimeOffset.UtcNow;
                            if(!pendingExpiry.HasValue||pendingExpiry.Value<=wallNow||now>=peer.witnessDeadline060||!CurrentForPeer060(peer.pendingWitness060.Evidence))peer.pendingWitness060=null;
                            else peer.witnessDeadline060=Math.Min(peer.witnessDeadline060,now+(pendingExpiry.Value-wallNow).TotalSeconds);
                        }
                        // A repeat of the held witness is returned as is and raises no second
                        // local-confirmation event.
                        if(peer.pendingWitness060!=null&&peer.pendingWitness060.Evidence.Matches(intent))
                        {
                            confirmation=peer.pendingWitness060;locallyConfirmed=false;
                        }
                        else
                        {
                            if(!peer.emittedHistory060.Confirm(intent,now,CurrentForPeer060,out confirmation,out locallyConfirmed))throw new InvalidDataException("Unemitted/stale/current group mismatch");
                            // While a witness is held, a different valid confirmation is accepted
                            // by the history but does not replace the witness and raises no event.
                            if(peer.pendingWitness060!=null){locallyConfirmed=false;}
                            else if(locallyConfirmed)
                            {
                            DateTimeOffset? expiry=CurrentCampaignLeaseExpiry060?.Invoke(confirmation.Evidence);
                            if(!expiry.HasValue||expiry.Value<=DateTimeOffset.UtcNow)locallyConfirmed=false;
                            else
                            {
                            double remaining=Math.Min(120-(now-confirmation.EmittedAt),(expiry.Value-DateTimeOffset.UtcNow).TotalSeconds);
                            if(remaining<=0)locallyConfirmed=false;
                            else{peer.pendingWitness060=confirmation;peer.witnessDeadline060=now+remaining;}
                            }
                            }
                        }
                    }
                    // Raised after the lock is released; subscribers such as
                    // OfferCampaignPending060 re-read the witness through
                    // TryReadCampaignWitness060.
                    if(locallyConfirmed)CampaignFullLocallyConfirmed060?.Invoke(confirmation);
                }
                catch (Exception error) when (!(error is OutOfMemoryException))
                {
                    Cancel(peer);break;
                }
            }
        }
        /// <summary>
        /// Approves supplied evidence only when its canonical bytes equal, byte for byte, those of
        /// the current witness held for the same connection; the stored instance is returned so
        /// callers act on the host's copy.
        /// </summary>
        internal bool TryApproveCampaignFull060(CampaignFullEvidence060 supplied,out CampaignFullEvidence060 matched)
        {
            matched=null;
            if(supplied==null||!TryReadCampaignWitness060(supplied.Connection,out CampaignFullConfirmation060 confirmation))return false;
            byte[] actual=confirmation.Evidence.CanonicalBytes(),candidate=supplied.CanonicalBytes();
            if(actual.Length!=candidate.Length)return false;
            for(int i=0;i<actual.Length;i++)if(actual[i]!=candidate[i])return false;
            matched=confirmation.Evidence;return true;
        }
        /// <summary>
        /// Returns a peer's held witness after checking it again against the live session; a
        /// witness that has expired or no longer matches is cleared here, and a valid one has its
        /// deadline shortened to the lease end.
        /// </summary>
        internal bool TryReadCampaignWitness060(long connection,out CampaignFullConfirmation060 confirmation)
        {
            confirmation=null;
            if(session==null||session.OnlineInputs==null||session.Layout==null||!session.OnlineInitialCampaignHeld060||!peers.TryGetValue(connection,out Peer peer)||peer.cancel.IsCancellationRequested)return false;
            lock(peer.sync)
            {
                CampaignFullConfirmation060 candidate=peer.pendingWitness060;if(candidate==null)return false;
                CampaignFullEvidence060 evidence=candidate.Evidence;CampaignEvidenceFighter060[] group=CurrentEvidenceGroup060(peer,out Guid owner,out Guid lease);
                DateTimeOffset? expiry=CurrentCampaignLeaseExpiry060?.Invoke(evidence);double now=EvidenceClock060;DateTimeOffset wallNow=DateTimeOffset.UtcNow;
                if(now>=peer.witnessDeadline060||expiry==null||expiry.Value<=wallNow||!evidence.SameCurrent(session.OnlineInputs.Room,session.OnlineInputs.Generation,session.TrustedRoomConfigurationHash,session.OnlineContentVersion,session.Layout.LevelId,session.OnlineInputs.Level,session.OnlineRosterEpoch060,owner,lease,peer.id,group)){peer.pendingWitness060=null;return false;}
                peer.witnessDeadline060=Math.Min(peer.witnessDeadline060,now+(expiry.Value-wallNow).TotalSeconds);
                confirmation=candidate;return true;
            }
        }
        /// <summary>
        /// Polled each frame for owned rooms. A completed request is cleared first, its decision
        /// applied when it ran to completion, and a fault is read so it counts as observed; in both
        /// cases the next attempt waits one second. A new request starts only when the witnesses
        /// cover every required seat, with a two-second limit linked to shutdown.
        /// </summary>
        private void TickCampaignStartBroker060()
        {
            if(stopping||session==null||!ownedHumanRoom056)return;
            if(campaignStartRequest060!=null&&campaignStartRequest060.IsCompleted)
            {
                Task<CampaignStartDecision060> completed=campaignStartRequest060;CampaignDecisionContext060 requested=campaignRequestedContext060;
                campaignStartRequest060=null;campaignStartCancel060=null;campaignRequestedContext060=null;
                if(completed.Status==TaskStatus.RanToCompletion)TryActivateCampaignDecision060(completed.Result,requested);
                else if(completed.IsFaulted){var ignored=completed.Exception;}
                campaignStartNext060=EvidenceClock060+1;
            }
            if(campaignStartRequest060!=null||EvidenceClock060<campaignStartNext060)return;
            CampaignDecisionContext060 context=session.ReadCurrentCampaignDecisionContext060();
            string[] roles=session.ReadCurrentCampaignRoles060();
            if(context==null||!TryCollectCampaignWitnesses060(context,roles,out _))return;
            CancellationTokenSource cancel=CancellationTokenSource.CreateLinkedTokenSource(shutdown.Token);cancel.CancelAfter(TimeSpan.FromSeconds(2));
            campaignStartCancel060=cancel;campaignRequestedContext060=context;
            campaignStartRequest060=ReadCampaignStartDecision060(context,cancel);
        }
        /// <summary>
        /// Requires four roles; seats that are localHuman or onlineVacancy form the required mask,
        /// empty seats are skipped, and any other role fails. Each peer with a witness must match
        /// the context and approve, and each fighter seat must be required and unseen. Roles
        /// [localHuman, empty, onlineVacancy, empty] give required 1|4 = 5, so witnesses for seats
        /// 0 and 2 succeed. A mask of zero never succeeds.
        /// </summary>
        private bool TryCollectCampaignWitnesses060(CampaignDecisionContext060 expected,string[] roles,out CampaignCurrentWitness060[] witnesses)
        {
            witnesses=null;
            if(expected==null||roles==null||roles.Length!=4)return false;
            int required=0;for(int seat=0;seat<roles.Length;seat++)
            {
                if(roles[seat]=="localHuman"||roles[seat]=="onlineVacancy")required|=1<<seat;
                else if(roles[seat]!="empty")return false;
            }
            int represented=0;List<CampaignCurrentWitness060> collected=new List<CampaignCurrentWitness060>();DateTimeOffset now=DateTimeOffset.UtcNow;
            foreach(Peer peer in peers.Values)
            {
                if(!TryReadCampaignWitness060(peer.id,out CampaignFullConfirmation060 confirmation))continue;
                CampaignFullEvidence060 evidence=confirmation.Evidence;DateTimeOffset? expiry=CurrentCampaignLeaseExpiry060?.Invoke(evidence);
                if(expiry==null||expiry.Value<=now||!expected.Matches(evidence)||!TryApproveCampaignFull060(evidence,out _))return false;
                foreach(CampaignEvidenceFighter060 fighter in evidence.Fighters)
                {
                    int bit=1<<fighter.GlobalSeat;if((required&bit)==0||(represented&bit)!=0)return false;represented|=bit;
                }
                collected.Add(new CampaignCurrentWitness060(evidence,expiry.Value));
            }
            if(required==0||represented!=required||collected.Count<1||collected.Count>4)return false;
            witnesses=collected.ToArray();return true;
        }
        /// <summary>
        /// Applies a start decision only if the context read now is the one the request was made
        /// for and the gate validates the decision against freshly collected witnesses. The
        /// bindings for each planned group are marked applied and indexed by seat, so a seat named
        /// twice throws from Dictionary.Add.
        /// </summary>
        private bool TryActivateCampaignDecision060(CampaignStartDecision060 decision,CampaignDecisionContext060 requested)
        {
            CampaignDecisionContext060 current=session.ReadCurrentCampaignDecisionContext060();
            string[] roles=session.ReadCurrentCampaignRoles060();
            if(current==null||requested==null||!current.Same(requested)||!TryCollectCampaignWitnesses060(current,roles,out CampaignCurrentWitness060[] witnesses)||!campaignStartGate060.Validate(decision,current,roles,witnesses,DateTimeOffset.UtcNow,delegate(CampaignFullEvidence060 evidence){ CampaignFullEvidence060 approved;return TryApproveCampaignFull060(evidence,out approved);},out CampaignStartValidatedPlan060 plan))return false;
            List<CampaignInitialStartLatch060.Binding[]> appliedGroups=new List<CampaignInitialStartLatch060.Binding[]>();Dictionary<int,CampaignInitialStartLatch060.Binding> bySeat=new Dictionary<int,CampaignInitialStartLatch060.Binding>();
            foreach(CampaignFullEvidence060 evidence in plan.Groups)
            {
                List<CampaignInitialStartLatch060.Binding> group=new List<CampaignInitialStartLatch060.Binding>();
                foreach(CampaignEvidenceFighter060 fighter in evidence.Fighters)
                {
                    CampaignInitialStartLatch060.Binding binding=session.CurrentCampaignBinding060(fighter.GlobalSeat);
                    if(binding==null||binding.Owner!=evidence.Owner||binding.Lease!=evidence.Lease||binding.Connection!=evidence.Connection||binding.Receipt!=fighter.Receipt||binding.LocalSlot!=fighter.LocalSlot||binding.AuthorityEpoch!=fighter.AuthorityEpoch||binding.Life!=fighter.ActualLife||!binding.DurableAck)return false;
                    binding.AppliedFull=true;group.Add(binding);bySeat.Add(binding.Seat,binding);
                }
                appliedGroups.Add(group.ToArray());
            }
            // Orders the bindings as the grant's frozen roster lists its seats.
            CampaignInitialStartLatch060.Binding[] frozenRoster=plan.Grant.FrozenRoster.Select(fact=>bySeat[fact.Seat]).ToArray();
            CampaignDecisionContext060 activeContext=session.ReadCurrentCampaignDecisionContext060();
            // All expiry checks below use this one instant: the grant must expire after it and no
            // later than any group's lease, and each frozen fact must have been observed by then
            // and still be within its applied and ready windows.
            DateTimeOffset preActivationNow=DateTimeOffset.UtcNow;
            if(activeContext==null||!activeContext.Same(current)||plan.Grant.ExpiresAt<=preActivationNow)return false;
            foreach(CampaignFullEvidence060 evidence in plan.Groups)
            {
                DateTimeOffset? expiry=CurrentCampaignLeaseExpiry060?.Invoke(evidence);
                if(expiry==null||expiry.Value<=preActivationNow||plan.Grant.ExpiresAt>expiry.Value||!TryApproveCampaignFull060(evidence,out _))return false;
            }
            foreach(CampaignFrozenFact060 fact in plan.Grant.FrozenRoster)if(fact.AppliedObservedAt>preActivationNow||fact.AppliedExpiresAt<=preActivationNow||fact.ReadyExpiresAt<=preActivationNow)return false;
            // Each group is recorded before the authorization, and the context is read again
            // afterwards so a level or roster change in between stops activation.
            foreach(CampaignInitialStartLatch060.Binding[] group in appliedGroups)
                if(!session.RecordCampaignAppliedGroup060(current.LevelEpoch,current.RosterEpoch,group))return false;
            activeContext=session.ReadCurrentCampaignDecisionContext060();
            if(activeContext==null||!activeContext.Same(current))return false;
            CampaignStartGrant060 grant=plan.Grant;
            if(!session.ApplyCampaignStartAuthorization060(
                current.Room,current.Generation,current.ConfigurationHash,current.ContentVersion,current.LevelEpoch,current.LevelId,current.RosterEpoch,
                grant.Authorization,grant.BarrierEpoch,grant.RosterHash,grant.ExpiresAt,DateTimeOffset.UtcNow,frozenRoster))return false;
            // The gate commits only after the session has accepted the authorization.
            return campaignStartGate060.Commit(plan);
        }
        /// <summary>
        /// Writes the start-check body by hand with invariant numbers, for example
        /// {"roomId":"…","generation":3,…,"rosterEpoch":7}; the encoder throws on invalid UTF-16
        /// instead of substituting characters.
        /// </summary>
        private static byte[] CampaignContextBytes060(CampaignDecisionContext060 c)
        {
            return new UTF8Encoding(false,true).GetBytes(
                "{\"roomId\":\""+c.Room.ToString("D")+"\",\"generation\":"+c.Generation.ToString(CultureInfo.InvariantCulture)+
                ",\"configurationHash\":\""+c.ConfigurationHash+"\",\"contentVersion\":\""+c.ContentVersion+
                "\",\"levelId\":\""+c.LevelId+"\",\"levelEpoch\":"+c.LevelEpoch.ToString(CultureInfo.InvariantCulture)+
                ",\"rosterEpoch\":"+c.RosterEpoch.ToString(CultureInfo.InvariantCulture)+"}");
        }
        /// <summary>
        /// Owns cancel and disposes it when done. The reply must be status 200, application/json
        /// with no charset or utf-8, no content encoding, and a declared length of at most 16 KiB;
        /// the body is then read in 1 KiB pieces and rejected once it would pass 16384 bytes, even
        /// without a declared length.
        /// </summary>
        private async Task<CampaignStartDecision060> ReadCampaignStartDecision060(CampaignDecisionContext060 context,CancellationTokenSource cancel)
        {
            try
            {
                using(var request=new HttpRequestMessage(HttpMethod.Post,"/internal/campaign060/"+context.Room.ToString("D")+"/start-check"))
                {
                    request.Content=new ByteArrayContent(CampaignContextBytes060(context));
                    request.Content.Headers.ContentType=new MediaTypeHeaderValue("application/json");
                    using(HttpResponseMessage response=await backend.SendAsync(request,HttpCompletionOption.ResponseHeadersRead,cancel.Token).ConfigureAwait(false))
                    {
                        MediaTypeHeaderValue media=response.Content.Headers.ContentType;
                        if((int)response.StatusCode!=200||media?.MediaType!="application/json"||
                            !((media.CharSet==null)||string.Equals(media.CharSet,"utf-8",StringComparison.OrdinalIgnoreCase))||
                            response.Content.Headers.ContentLength>(long)16*1024||response.Content.Headers.ContentEncoding.Count!=0)
                            throw new InvalidDataException("Campaign start reply boundary");
                        using (Stream stream=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (MemoryStream memory=new MemoryStream())
                        {
                            byte[] buffer=new byte[1024];int got;
                            while((got=await stream.ReadAsync(buffer,0,buffer.Length,cancel.Token).ConfigureAwait(false))>0)
                            {
                                if(memory.Length+got>(long)16*1024)throw new InvalidDataException("Campaign start reply budget");
                                memory.Write(buffer,0,got);
                            }
                            return CampaignStartDecisionCodec060.Read(memory.ToArray());
                        }
                    }
                }
            }
            finally { cancel.Dispose(); }
        }
        /// <summary>
        /// The request may already have disposed its own source, so ObjectDisposedException is
        /// ignored; the returned task lets shutdown wait for the in-flight request.
        /// </summary>
        private Task StopCampaignStartBroker060()
        {
            try { campaignStartCancel060?.Cancel(); } catch (ObjectDisposedException) { }
            return CampaignBrokerDrain060.Observe(campaignStartRequest060);
        }
        /// <summary>
        /// Reads the lease expiry from the reservation consumed by the evidence's connection.
        /// Protocol, generation, configuration, content, room, owner and lease must all match the
        /// evidence, and the room must also be the session's. A non-positive, out-of-range or
        /// already passed expiry yields null.
        /// </summary>
        private DateTimeOffset? ReadConsumedCampaignLease060(CampaignFullEvidence060 evidence)
        {
            if(evidence==null||stopping||session==null||session.OnlineInputs==null||!ownedHumanRoom056||!peers.TryGetValue(evidence.Connection,out Peer peer)||!peer.admitted||peer.cancel.IsCancellationRequested)return null;
            Reservation r=peer.reservation;if(r==null||r.leaseExpiresAtUnixMilliseconds<=0||r.protocol!=2||r.generation!=evidence.Generation||
                r.configurationHash!=evidence.ConfigurationHash||r.contentVersion!=evidence.ContentVersion||
                !Guid.TryParseExact(r.roomId,"D",out Guid room)||room!=evidence.Room||room!=session.OnlineInputs.Room||
                !Guid.TryParseExact(r.userId,"D",out Guid user)||user!=evidence.Owner||
                !Guid.TryParseExact(r.leaseId,"D",out Guid lease)||lease!=evidence.Lease)return null;
            try
            {
                DateTimeOffset expiry=DateTimeOffset.FromUnixTimeMilliseconds(r.leaseExpiresAtUnixMilliseconds);
                return expiry>DateTimeOffset.UtcNow?expiry:null;
            }
            catch (ArgumentOutOfRangeException) { return null; }
        }

        /// <summary>
        /// onlineHostEpoch is the last level TickOnlineEpoch saw; onlineDynamicTransfer numbers
        /// dynamic snapshots; onlineDynamicAt is the next time one may be captured.
        /// </summary>
        private uint onlineHostEpoch,onlineDynamicTransfer;private double onlineDynamicAt;
        private string roomId;
        private uint generation;
        private PrototypeGameSession session;
        /// <summary>
        /// Admitted legacy peers by id; entries are added and removed only in the frame update.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long,Peer> peers=new System.Collections.Generic.Dictionary<long,Peer>();
        /// <summary>
        /// Hand-off queues from socket tasks to the frame update; a peer may pass through arrivals
        /// twice in owned rooms.
        /// </summary>
        private readonly ConcurrentQueue<Peer> arrivals=new ConcurrentQueue<Peer>(),departures=new ConcurrentQueue<Peer>();
        private readonly HandleLifetime handleLifetime=new HandleLifetime();
        private TcpListener listener;
        private CancellationTokenSource shutdown;
        private HttpClient backend;
        /// <summary>
        /// Source of connection ids for both transports, incremented atomically so ids differ
        /// across concurrent accepts.
        /// </summary>
        private long connectionCounter;
        /// <summary>
        /// Live connection count, raised on accept and lowered when a handler ends or cannot start.
        /// </summary>
        private int connections;
        /// <summary>
        /// Full snapshot sequence; it is incremented with checked arithmetic, so overflow throws
        /// into the snapshot catch and stops further fulls.
        /// </summary>
        private uint transfer;
        private double snapshotAt;
        private bool stopping;
        private readonly object stopSync=new object();
        private Task stopTask;
        /// <summary>
        /// Set by StopAcceptingAndCancel so StopAsync can wait for both campaign brokers.
        /// </summary>
        private Task campaignBrokerDrain060=Task.CompletedTask;
        private Func<Guid,Guid,Task> capturedLeaseRelease;
        private bool cleanRunning060;
        private int cleanMaximumConnections060;
        /// <summary>
        /// Clean-transport callbacks supplied to BeginCleanTransport060, used for ticket
        /// consumption, native preparation on the frame update, and release after a socket ends.
        /// </summary>
        private Func<long,string,CancellationToken,Task<ConsumedSocketAdmission060>> cleanConsume060;
        private Func<long,ConsumedSocketAdmission060,Syvotix.Online060.DedicatedPeerTransport060> cleanPrepareNative060;
        private Func<long,ConsumedSocketAdmission060,Task> cleanReconcileRelease060;
        private readonly Dictionary<long,CleanPeer060> cleanPeers060=new Dictionary<long,CleanPeer060>();
        private readonly ConcurrentQueue<CleanPeer060> cleanArrivals060=new ConcurrentQueue<CleanPeer060>(),cleanDepartures060=new ConcurrentQueue<CleanPeer060>();

        /// <summary>Begins after ordered setup has attached authoritative state and arrived ready; never constructs alternate national state.</summary>
        public void Begin(PrototypeGameSession authoritative)
        { if(!Application.isBatchMode||authoritative==null||authoritative.OnlineInputs==null||!authoritative.DedicatedCompletionLifetimeReady)throw new InvalidOperationException("Authoritative headless room required");
            // Owned rooms take their capacity from the owned-room setting, other rooms from the
            // user-human setting; the trust values copied here are compared with every reservation
            // later.
            ownedHumanRoom056=authoritative.OwnedHumanRoom056;
            session=authoritative;restrictedHumanRoom055=session.UserCreatedHumanRoom055;restrictedConfigurationHash055=session.TrustedRoomConfigurationHash;restrictedContent055=session.OnlineContentVersion;restrictedCapacity055=ownedHumanRoom056?session.OwnedHumanAdmissionCapacity056:session.UserHumanAdmissionCapacity055;
            capturedLeaseRelease=session.GetCapturedLeaseReleaseTask;
            session.InitializeOnlineContentIdentity();
            roomId=session.OnlineInputs.Room.ToString();generation=session.OnlineInputs.Generation;
            // The API address and key come from the environment; a relative or non-HTTP address,
            // or an empty key, stops startup.
            string apiText=System.Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_API");string key=System.Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_KEY");
            if(!Uri.TryCreate(apiText,UriKind.Absolute,out Uri api)||(api.Scheme!="http"&&api.Scheme!="https")||string.IsNullOrEmpty(key))throw new InvalidOperationException("Missing private API configuration");
            // Owned rooms accept only one exact API address and a key of at least 32 characters,
            // and the same key builds the HMAC verifier for fighter entitlements.
            if(ownedHumanRoom056){if(api.AbsoluteUri!="http://backend:8080/"||key.Length<32)throw new InvalidOperationException("Exact private owned-room boundary required");ownerVerifier056=new NativeFighterHmac056(key);}
            // The port must parse as an unsigned 16-bit value of at least 1024.
            if(!ushort.TryParse(System.Environment.GetEnvironmentVariable("SYVOTIX_ROOM_PORT"),out ushort port)||port<1024)throw new InvalidOperationException("Invalid private room port");
            // No proxy and no redirect following, so requests and the key header go only to the
            // configured base address; each request has eight seconds.
            backend=new HttpClient(new HttpClientHandler{UseProxy=false,AllowAutoRedirect=false}){BaseAddress=api,Timeout=TimeSpan.FromSeconds(8)};
            backend.DefaultRequestHeaders.Add("X-Internal-Key",key);
            // Defaults to loopback when no bind address is set; a value that is not an IP literal
            // stops startup.
            string bind=System.Environment.GetEnvironmentVariable("SYVOTIX_ROOM_BIND_ADDRESS")??"127.0.0.1";
            if(!IPAddress.TryParse(bind,out IPAddress bindAddress))throw new InvalidOperationException("Room bind must be a trusted IP address");
            string bindDisplay=bindAddress.AddressFamily==AddressFamily.InterNetworkV6?"["+bind+"]":bind;
            shutdown=new CancellationTokenSource();
            // Listens with a backlog of 16, the same number AcceptLoop allows as concurrent
            // connections.
            listener=new TcpListener(bindAddress,port);listener.Start(16);
            int actors=0;foreach(PrototypeActor a in PrototypeActor.All)if(a!=null&&a.Alive&&a.transform.IsChildOf(session.transform))actors++;
            UnityEngine.Debug.Log("SYVOTIX_ROOM_LISTENING protocol=2 contentVersion="+session.OnlineContentVersion+" room="+roomId+" generation="+generation+" bind="+bindDisplay+":"+port+" actors="+actors+" playing="+session.Playing);
            // A full snapshot is captured and encoded before accepting, so a room whose first
            // state exceeds 4 MiB (4194304 bytes) fails at startup instead of on the first client.
            OnlineRoomSnapshot states=CaptureMeasured060(true);byte[] firstState=EncodeMeasured060(states,true);
            if(firstState.Length>4194304)throw new InvalidOperationException("Initial snapshot budget exceeded");
            UnityEngine.Debug.Log("SYVOTIX_SNAPSHOT_READY protocol=2 contentVersion="+session.OnlineContentVersion+" room="+roomId+" generation="+generation+" tick="+session.OnlineTick+" actors="+states.actors.Length+" world="+states.world.width+"x"+states.world.height+" bytes="+firstState.Length);
            // The lease reader must be set before any confirmation arrives. AcceptLoop is started
            // without awaiting and runs until shutdown or until the listener stops.
            CurrentCampaignLeaseExpiry060=ReadConsumedCampaignLease060;
            BeginCampaignPendingBroker060();AcceptLoop();
        }
        /// <summary>
        /// Stopping or disposing the listener surfaces as a socket or disposal exception, which
        /// ends the loop. A seventeenth concurrent connection is closed immediately and the count
        /// restored.
        /// </summary>
        private async Task AcceptLoop()
        { while(!shutdown.IsCancellationRequested)
          { TcpClient context;
            try{context=await listener.AcceptTcpClientAsync().ConfigureAwait(false);}catch(SocketException){break;}catch(ObjectDisposedException){break;}
            if(Interlocked.Increment(ref connections)>16){Interlocked.Decrement(ref connections);context.Close();continue;}
            StartTrackedHandle(context);}
        }
        /// <summary>
        /// Runs one legacy connection through upgrade, admission read, ticket consumption and
        /// validation under a five-second deadline, then queues the peer and clears the deadline.
        /// When it ends, the peer is cancelled, the socket and TCP client closed, the departure
        /// queued and the count lowered; if a reservation was consumed, the release post waits for
        /// main-thread reconciliation and the captured lease release.
        /// </summary>
        private async Task Handle(TcpClient context)
        { Peer peer=new Peer{id=Interlocked.Increment(ref connectionCounter),cancel=CancellationTokenSource.CreateLinkedTokenSource(shutdown.Token)};
          try
          { UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase=upgrade");peer.cancel.CancelAfter(TimeSpan.FromSeconds(5));
            peer.socket=await PrivateWebSocketUpgrade.AcceptAsync(context,peer.cancel.Token,delegate(string line){UnityEngine.Debug.Log(line);}).ConfigureAwait(false);
            peer.phase="admission-read";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase="+peer.phase);
            // One text message of at most 4096 bytes; anything else fails admission.
            byte[] firstBytes=await ReceiveMessage(peer.socket,4096,WebSocketMessageType.Text,peer.cancel.Token).ConfigureAwait(false);
            Admission admission=JsonUtility.FromJson<Admission>(Encoding.UTF8.GetString(firstBytes));
            if(admission==null||string.IsNullOrEmpty(admission.ticket)||admission.ticket.Length>2048)throw new InvalidDataException();
            peer.phase="consume";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase="+peer.phase);
            string requestText=JsonUtility.ToJson(new ConsumeRequest{ticket=admission.ticket,roomId=roomId,generation=generation});
            // Owned, restricted and other rooms each consume tickets at their own route.
            using(HttpResponseMessage response=await backend.PostAsync(ownedHumanRoom056?"/internal/human-rooms056/tickets/consume":restrictedHumanRoom055?"/internal/human-rooms/tickets/consume":"/internal/tickets/consume",new StringContent(requestText,Encoding.UTF8,"application/json"),peer.cancel.Token).ConfigureAwait(false))
            {
                UnityEngine.Debug.Log("SYVOTIX_WS_HTTP connection="+peer.id+" phase=consume status="+(int)response.StatusCode);
                if(!response.IsSuccessStatusCode)throw new InvalidDataException();
                // Owned-room replies are read with a 32 KiB cap and strict UTF-8; other replies
                // are read whole.
                string replyJson=ownedHumanRoom056?await ReadBoundedOwnedReply056(response,32768,peer.cancel.Token).ConfigureAwait(false):await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                peer.reservation=JsonUtility.FromJson<Reservation>(replyJson);
            }
            peer.phase="validate";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase="+peer.phase);
            // A reservation for another room or generation, with slots outside 1 to 4, or with a
            // malformed user or lease id, ends the connection.
            if(peer.reservation==null||peer.reservation.roomId!=roomId||peer.reservation.generation!=generation||peer.reservation.slots<1||peer.reservation.slots>4||!Guid.TryParse(peer.reservation.userId,out _)||!Guid.TryParse(peer.reservation.leaseId,out _))throw new InvalidDataException();
            // Restricted and owned rooms also require protocol 2, this room's content and
            // configuration, one assigned seat per slot, and no more slots than the room's
            // capacity.
            if(restrictedHumanRoom055||ownedHumanRoom056){if(peer.reservation.protocol!=2||peer.reservation.contentVersion!=restrictedContent055||peer.reservation.configurationHash!=restrictedConfigurationHash055||peer.reservation.assignedSeats==null||peer.reservation.assignedSeats.Length!=peer.reservation.slots||peer.reservation.slots>restrictedCapacity055)throw new InvalidDataException();}
            // Owned rooms need one signed entitlement per slot, and each must decode through the
            // HMAC verifier.
            if(ownedHumanRoom056){if(peer.reservation.fighterEntitlements==null||peer.reservation.fighterEntitlements.Length!=peer.reservation.slots)throw new InvalidDataException();peer.ownerEntitlements056=new NativeFighterEntitlement056[peer.reservation.slots];for(int i=0;i<peer.reservation.slots;i++)if(!ownerVerifier056.TryDecode(peer.reservation.fighterEntitlements[i],out peer.ownerEntitlements056[i]))throw new InvalidDataException();}
            peer.phase="await-welcome";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase="+peer.phase);
            // From here the frame update owns admission, so the handshake deadline is replaced by
            // an infinite one.
            arrivals.Enqueue(peer);peer.cancel.CancelAfter(System.Threading.Timeout.InfiniteTimeSpan);
            // Each loop cancels peer.cancel when it ends, so the other stops and both complete
            // before cleanup.
            await Task.WhenAll(ReceiveInput(peer),SendState(peer)).ConfigureAwait(false);
          }
          catch(Exception ex) when(ex is OperationCanceledException||ex is WebSocketException||ex is InvalidDataException||ex is HttpRequestException||ex is HttpListenerException)
          { UnityEngine.Debug.LogWarning("SYVOTIX_WS_FAILED connection="+peer.id+" phase="+peer.phase+" type="+ex.GetType().Name); }
          catch(Exception ex) { UnityEngine.Debug.LogError("SYVOTIX_WS_FAILED connection="+peer.id+" phase="+peer.phase+" type="+ex.GetType().Name); }
          finally
          { peer.cancel.Cancel();peer.socket?.Abort();peer.socket?.Dispose();context.Close();departures.Enqueue(peer);Interlocked.Decrement(ref connections);if(peer.reservation!=null){await AwaitReconciledLeaseRelease(peer).ConfigureAwait(false);await ReservationRequest("/internal/reservations/release",peer.reservation).ConfigureAwait(false);}peer.cancel.Dispose();}
        }
        /// <summary>
        /// Reassembles one message from fragments into a buffer of min(limit, 4096) bytes. A
        /// fragment of the wrong type, a total above the limit, or an empty message throws
        /// InvalidDataException. With limit 76 the buffer is 76 bytes and a 77-byte message fails.
        /// </summary>
        private static async Task<byte[]> ReceiveMessage(WebSocket socket,int limit,WebSocketMessageType expected,CancellationToken token)
        { byte[] chunk=new byte[Math.Min(limit,4096)];using(MemoryStream message=new MemoryStream())
          { WebSocketReceiveResult result;do
            { result=await socket.ReceiveAsync(new ArraySegment<byte>(chunk),token).ConfigureAwait(false);if(result.MessageType!=expected||message.Length+result.Count>limit)throw new InvalidDataException();
              message.Write(chunk,0,result.Count);}while(!result.EndOfMessage);if(message.Length==0)throw new InvalidDataException();return message.ToArray();}
        }
        /// <summary>
        /// Reads binary packets until cancelled. Because empty messages are rejected, packet[0]
        /// always exists. Any failure is logged and rethrown, and the finally cancels the peer so
        /// SendState stops too.
        /// </summary>
        private async Task ReceiveInput(Peer peer)
        { try
            { while(!peer.cancel.IsCancellationRequested)
              { byte[] packet=await ReceiveMessage(peer.socket,76,WebSocketMessageType.Binary,peer.cancel.Token).ConfigureAwait(false);
                // Applied-full confirmations must be exactly 76 bytes. All other input may be at
                // most 70 bytes (an input). A full queue drops the connection instead of discarding packets.
                if(packet[0]==(byte)NetworkProtocol.Packet.CampaignAppliedFull)
                {
                    // Both queues are bounded, and a rejected enqueue is treated as a protocol
                    // error.
                    if(packet.Length!=76||!EnqueueObserved060(NetMetric060.ConfirmationQueue,peer.fullConfirmations060,packet))throw new InvalidDataException();
                }
                else if(packet.Length>OnlineInputCodec.Bytes||!EnqueueObserved060(NetMetric060.InputQueue,peer.input,packet))throw new InvalidDataException();
              }
            }
            catch(Exception ex){UnityEngine.Debug.LogWarning("SYVOTIX_WS_LOOP_FAILED connection="+peer.id+" phase="+peer.phase+" type="+ex.GetType().Name);throw;}
            finally{peer.cancel.Cancel();}
        }
        /// <summary>
        /// Writer callback: takes the newest full and clears it, so a full replaced before sending
        /// is never sent; its evidence moves with it. The first take logs the state phase.
        /// </summary>
        private StateTransfer060 TakeFull060(Peer peer)
        { lock(peer.sync){if(peer.snapshot==null)return null;var state=new StateTransfer060(peer.snapshot,peer.transfer,peer.fullSnapshotLevel,peer.snapshotEvidence060);peer.snapshotEvidence060=null;peer.snapshot=null;ObservePendingTaken060(true);if(!peer.loggedState){peer.loggedState=true;peer.phase="state";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase=state bytes="+state.Bytes.Length);}return state;}}
        /// <summary>
        /// Drives the shared writer with callbacks for fulls, dynamics and control packets, a
        /// binary send, an abort that cancels the peer and aborts the socket, a stopwatch clock,
        /// and a hook that records each emitted full.
        /// </summary>
        private async Task SendState(Peer peer)
        { Stopwatch clock=Stopwatch.StartNew();
          try{await new OnlineStateWriter060(peer.sync,peer.attemptBarrier,()=>TakeFull060(peer),()=>TakeDynamic060(peer),
                delegate{byte[] packet;return DequeueObserved060(NetMetric060.ControlQueue,peer.control,out packet)?packet:null;},
                (packet,token)=>peer.socket.SendAsync(new ArraySegment<byte>(packet),WebSocketMessageType.Binary,true,token),
                delegate{Cancel(peer);try{peer.socket.Abort();}catch(ObjectDisposedException){}},
                () => clock.Elapsed.TotalSeconds,
                9d,20,
                delegate(StateTransfer060 transfer){RecordEmittedFull060(peer,transfer);}).RunAsync(peer.cancel.Token).ConfigureAwait(false);}
        catch(Exception ex){UnityEngine.Debug.LogWarning("SYVOTIX_WS_LOOP_FAILED connection="+peer.id+" phase="+peer.phase+" type="+ex.GetType().Name);throw;}
        finally{Cancel(peer);}
        }
        /// <summary>
        /// Posts the reservation unchanged. Rejections and failures are only logged, and no
        /// cancellation token is passed, so the release still posts after the peer's own source has
        /// been cancelled.
        /// </summary>
        private async Task ReservationRequest(string route,Reservation reservation)
        { try{using(HttpResponseMessage response=await backend.PostAsync(route,new StringContent(JsonUtility.ToJson(reservation),Encoding.UTF8,"application/json")).ConfigureAwait(false))if(!response.IsSuccessStatusCode)UnityEngine.Debug.LogWarning("Reservation update rejected");}
          catch(Exception){UnityEngine.Debug.LogWarning("Reservation update unavailable");}
        }
        /// <summary>
        /// Handle's finally disposes the source, so a cancel that arrives later is ignored.
        /// </summary>
        private static void Cancel(Peer peer){try{peer.cancel.Cancel();}catch(ObjectDisposedException){} }
        private void Update()
        {
            UpdateMeasuredCore060();
        }
        /// <summary>
        /// In clean mode only the clean transport runs. Otherwise each frame ticks level epoch,
        /// dynamic state and audio, admits arrivals, reconciles departures, ticks both campaign
        /// brokers, drains each peer's confirmations and input, then captures a full snapshot when
        /// due.
        /// </summary>
        private void UpdateMeasuredCore060()
        {
            if(cleanRunning060){UpdateCleanTransport060();return;}
        if(session==null||shutdown==null||stopping)return;
        double now1=Time.realtimeSinceStartupAsDouble;
        TickOnlineEpoch();
        TickOnlineDynamic(now1);TickOnlineAudio();
        while(arrivals.TryDequeue(out Peer peer)){if(peer.cancel.IsCancellationRequested)continue;
            // First pass for an owned-room peer: prepare fighters, bind exactly the assigned
            // seats, commit, then acknowledge with the backend; a success puts the peer back in
            // arrivals for admission. A failure after binding disconnects with no reserve time.
            if(ownedHumanRoom056&&peer.ownerAck056==null)
            { if(!session.PrepareOwnerFighters056(Guid.Parse(roomId),generation,Guid.Parse(peer.reservation.userId),Guid.Parse(peer.reservation.leaseId),peer.reservation.assignedSeats,peer.ownerEntitlements056,ownerVerifier056,DateTimeOffset.UtcNow,out OwnerFighterAuthority056.Prepared prepared)){Cancel(peer);continue;}
                if(!session.OnlineInputs.TryBindExactPlaces(Guid.Parse(peer.reservation.userId),Guid.Parse(peer.reservation.leaseId),peer.id,peer.reservation.assignedSeats,now1,out ushort[] boundSeats)){Cancel(peer);continue;}
                try{peer.ownedSeats056=boundSeats;peer.ownerAck056=session.CommitOwnerFighters056(prepared,boundSeats);peer.phase="fighter-ack";AcknowledgeOwnedFighters056(peer);}catch(Exception){session.OnlineInputs.Disconnect(peer.id,now1,0d);Cancel(peer);}
                continue;
            }
            // Owned rooms reuse acknowledged seats, restricted rooms bind the exact assigned
            // places, and other rooms bind any `slots` places for the user.
            ushort[] seats=ownedHumanRoom056?(UseAcknowledgedOwnedSeats056(peer,out ushort[] ownerSeats)?ownerSeats:null):restrictedHumanRoom055?(session.OnlineInputs.TryBindExactPlaces(Guid.Parse(peer.reservation.userId),Guid.Parse(peer.reservation.leaseId),peer.id,peer.reservation.assignedSeats,now1,out ushort[] exactSeats)?exactSeats:null):(session.OnlineInputs.TryBindPlaces(Guid.Parse(peer.reservation.userId),peer.id,peer.reservation.slots,now1,out ushort[] s)?s:null);
            // The audio cursor starts at the latest event, so a new peer receives no earlier
            // audio, and the first heartbeat is due 30 seconds after admission.
            if(seats==null){Cancel(peer);continue;}peer.phase="welcome";UnityEngine.Debug.Log("SYVOTIX_WS_PHASE connection="+peer.id+" phase="+peer.phase);if(!session.AdmitOnlineRoster(Guid.Parse(peer.reservation.userId),Guid.Parse(peer.reservation.leaseId),peer.id,seats)){session.OnlineInputs.Disconnect(peer.id,now1,0d);Cancel(peer);continue;}peer.audioCursor=session.OnlineAudio.Latest;peer.admitted=true;peer.heartbeat=now1+30;peers.Add(peer.id,peer);
            uint[] welcomeLives=new uint[seats.Length];for(int i=0;i<seats.Length;i++){welcomeLives[i]=session.OnlineInputs.Life(seats[i]);session.OnlineInputs.BindTransport060(seats[i],peer.id,(ulong)peer.id,1UL,seats[i]);}
            byte[] welcomeJson=Encoding.UTF8.GetBytes(JsonUtility.ToJson(new Welcome{audioSeed=session.OnlineAudio.Latest,clockRunning=session.OnlineClockRunning,contentVersion=session.OnlineContentVersion,roomId=roomId,generation=generation,level=session.OnlineInputs.Level,tick=session.OnlineTick,seats=seats,lives=welcomeLives,connectionEpoch=(ulong)peer.id}));
            // Welcome layout: one packet-type byte followed by the UTF-8 JSON.
            byte[] welcome=new byte[welcomeJson.Length+1];welcome[0]=(byte)NetworkProtocol.Packet.Welcome;Buffer.BlockCopy(welcomeJson,0,welcome,1,welcomeJson.Length);
            // Zeroing snapshotAt makes this frame capture a full snapshot for the new peer.
            EnqueueObserved060(NetMetric060.ControlQueue,peer.control,welcome);snapshotAt=0;
        }
        // Evidence and witness state are cleared under the lock so writer and broker calls see
        // nothing stale, then the seats are released with the reserve time for this room kind and
        // admission state; Reconciled lets Handle's release proceed.
        while(departures.TryDequeue(out Peer peer)){peers.Remove(peer.id);lock(peer.sync){peer.emittedHistory060.Clear();peer.snapshotEvidence060=null;peer.pendingWitness060=null;peer.fullConfirmations060.Clear();}
            session.OnlineInputs.Disconnect(peer.id,now1,OwnedAdmissionCleanup056.ReserveSeconds(ownedHumanRoom056,peer.admitted));
            session.DisconnectOnlineRoster(peer.id);peer.departureReady.Reconciled();}
        TickCampaignPendingBroker060();
        TickCampaignStartBroker060();
        foreach(Peer peer in peers.Values)
        {
            if(peer.cancel.IsCancellationRequested)continue;
            // Commands are queued by reader threads but validated here, before
            // any mutation of national simulator/session state.
            ProcessFullConfirmations060(peer);
            // Up to 32 packets per peer per frame. 42-byte personal and construction commands go
            // to their own session handlers and everything else is decoded as input; an invalid
            // packet cancels the peer and stops its draining.
            for(int drained=0;drained<32&&!peer.cancel.IsCancellationRequested&&DequeueObserved060(NetMetric060.InputQueue,peer.input,out byte[] packet);drained++)
            try{
                if(packet.Length==42&&packet[0]==(byte)NetworkProtocol.Packet.PersonalCommand)session.ApplyOnlinePersonal(peer.id,PersonalCommandCodec.Decode(packet),now1);
                else if(packet.Length==42&&packet[0]==(byte)NetworkProtocol.Packet.ConstructionCommand)session.ApplyOnlineConstruction(peer.id,ConstructionCommandCodec.Decode(packet),now1);
                else AcceptInputObserved060(peer.id,OnlineInputCodec.Decode(packet),session.OnlineTick,now1);
                }catch(InvalidDataException){Cancel(peer);break;}
            // Heartbeats post every 30 seconds without being awaited, so a slow backend does not
            // delay the frame.
            if(now1>=peer.heartbeat){peer.heartbeat=now1+30;ReservationRequest("/internal/reservations/heartbeat",peer.reservation);}
        }
        // At most once per second while any peer exists. The same encoded bytes go to every peer,
        // each with its own evidence, and replace any full not yet taken.
        if(peers.Count>0&&now1>=snapshotAt)
        { snapshotAt=now1+1;
          try{OnlineRoomSnapshot state=CaptureMeasured060(true);byte[] bytes=EncodeMeasured060(state,true);if(bytes.Length>4194304)throw new InvalidDataException("Snapshot budget");transfer=checked(transfer+1U);
              foreach(Peer peer in peers.Values)
              {
                  CampaignFullEvidence060 evidence=CaptureFullEvidence060(peer,state,bytes,transfer);
                  lock(peer.sync)
                  {ObservePending060(peer,true,bytes.Length);peer.snapshot=bytes;peer.transfer=transfer;peer.fullSnapshotLevel=state.level;peer.snapshotEvidence060=evidence;}
              }
            }
          catch(Exception){UnityEngine.Debug.LogError("Authoritative snapshot exceeds development budget or capture failed");} }
        }
        /// <summary>
        /// Both stop paths run, so whichever transport was started is shut down.
        /// </summary>
        private void OnDestroy(){StopCleanTransport060();DestroyHostFallback();}
        private OnlineRoomSnapshot CaptureMeasured060(bool full){return full?session.CaptureOnlineSnapshot():session.CaptureOnlineFastSnapshot();}
        private byte[] EncodeMeasured060(OnlineRoomSnapshot state,bool full){return OnlineSnapshotWireCodec.Encode(state,full);}
        private void ObserveQueue060(NetMetric060 metric,BoundedPacketQueue queue){
        }
        private bool EnqueueObserved060(NetMetric060 metric,BoundedPacketQueue queue,byte[] packet)
        {bool result=queue.TryEnqueue(packet);ObserveQueue060(metric,queue);return result;}
        private bool DequeueObserved060(NetMetric060 metric,BoundedPacketQueue queue,out byte[] packet)
        {bool result=queue.TryDequeue(out packet);if(result)ObserveQueue060(metric,queue);return result;}
        private bool AcceptInputObserved060(long peer,OnlineInput input,uint tick,double now)
        {return session.OnlineInputs.Accept(peer,input,tick,now);}
        private void ObservePending060(Peer peer,bool full,int newBytes){}
        private void ObservePendingTaken060(bool full){}
        /// <summary>
        /// Checks both the declared length and the streamed byte count against maximum; strict
        /// decoding throws on invalid UTF-8.
        /// </summary>
        private static async Task<string> ReadBoundedOwnedReply056(HttpResponseMessage response,int maximum,CancellationToken cancel)
        {
            if(response.Content.Headers.ContentLength>maximum)throw new InvalidDataException();
            using(Stream stream=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))using(MemoryStream bytes=new MemoryStream())
            {byte[] buffer=new byte[4096];int count;while((count=await stream.ReadAsync(buffer,0,buffer.Length,cancel).ConfigureAwait(false))>0){if(bytes.Length+count>maximum)throw new InvalidDataException();bytes.Write(buffer,0,count);}
             return new UTF8Encoding(false,true).GetString(bytes.ToArray());
            }
        }
        /// <summary>
        /// Hands back the acknowledged seats, valid only while the peer is live and both ack and
        /// seats are set.
        /// </summary>
        private static bool UseAcknowledgedOwnedSeats056(Peer peer,out ushort[] seats)
        {
            seats=peer.ownedSeats056;return peer.ownerAck056!=null&&seats!=null&&!peer.cancel.IsCancellationRequested;
        }
        /// <summary>
        /// Acknowledges each owned fighter in turn and requires an exact echo of receipt, epoch and
        /// life, reading at most 2048 bytes per reply. After the last one, a live peer is queued
        /// again for admission; any failure cancels it.
        /// </summary>
        private async Task AcknowledgeOwnedFighters056(Peer peer)
        {
            try
            {
                foreach (NativeFighterEntitlement056 record in peer.ownerAck056)
                {
                    FighterAck056 ack=new FighterAck056{receiptId=record.receiptId,ownerUserId=record.ownerUserId,roomId=record.roomId,generation=record.generation,leaseId=record.leaseId,configurationHash=record.configurationHash,localSlot=record.localSlot,globalSeat=record.globalSeat,authorityEpoch=record.authorityEpoch,actualLife=record.life};
                    using(HttpResponseMessage response=await backend.PostAsync("/internal/human-rooms056/receipts/ack",new StringContent(JsonUtility.ToJson(ack),Encoding.UTF8,"application/json"),peer.cancel.Token).ConfigureAwait(false))
                    {
                        if(!response.IsSuccessStatusCode)throw new InvalidDataException();
                        FighterAckReply056 reply=JsonUtility.FromJson<FighterAckReply056>(await ReadBoundedOwnedReply056(response,2048,peer.cancel.Token).ConfigureAwait(false));
                        if(reply==null||reply.receiptId!=record.receiptId||reply.authorityEpoch!=record.authorityEpoch||reply.actualLife!=record.life)throw new InvalidDataException();
                    }
                }
                if(!peer.cancel.IsCancellationRequested)arrivals.Enqueue(peer);
            }
            catch(Exception){Cancel(peer);}
        }
        /// <summary>
        /// True between listener start and the start of shutdown.
        /// </summary>
        public bool RuntimeListenerReady060{get{return listener!=null&&shutdown!=null&&!shutdown.IsCancellationRequested&&!stopping;}}
        /// <summary>
        /// On a level change, pending fulls and dynamics from the old level are dropped and both
        /// captures are forced on this frame. The epoch starts at zero, so the first nonzero level
        /// also triggers.
        /// </summary>
        private void TickOnlineEpoch()
        { uint level=session.OnlineInputs.Level;if(onlineHostEpoch==level)return;onlineHostEpoch=level;snapshotAt=0;onlineDynamicAt=0;foreach(Peer p in peers.Values)lock(p.sync){p.onlineDynamic=null;p.snapshot=null;} }
        /// <summary>
        /// Sends audio only once the peer's attempt barrier allows dynamic traffic for the current
        /// level, at most 32 events per frame, and moves the cursor to the last event id in the
        /// batch.
        /// </summary>
        private void TickOnlineAudio()
        { foreach(Peer peer in peers.Values)
            { bool ready;lock(peer.sync)ready=peer.attemptBarrier.AllowsDynamic(session.OnlineInputs.Level);if(!ready)continue;
              OnlineAudioEvent[] batch=session.OnlineAudio.After(peer.audioCursor,32);if(batch.Length==0)continue;
              byte[] body=AudioEventCodec.Encode(new OnlineAudioBatch{Room=session.OnlineInputs.Room,Generation=generation,Level=session.OnlineInputs.Level,Events=batch});
              peer.control.TryEnqueue(body);peer.audioCursor=batch[batch.Length-1].Id;
            } }
        /// <summary>
        /// Captures a fast snapshot at most every 0.05 seconds, about 20 per second, with a 256 KiB
        /// limit; each peer keeps only the newest.
        /// </summary>
        private void TickOnlineDynamic(double now)
        { if(peers.Count==0||now<onlineDynamicAt)return;onlineDynamicAt=now+0.05;
          try{byte[] bytes=EncodeMeasured060(CaptureMeasured060(false),false);if(bytes.Length>262144)throw new InvalidOperationException("Dynamic state budget");onlineDynamicTransfer=checked(onlineDynamicTransfer+1U);
              foreach(Peer peer in peers.Values)lock(peer.sync){ObservePending060(peer,false,bytes.Length);peer.onlineDynamic=bytes;peer.onlineDynamicTransfer=onlineDynamicTransfer;peer.dynamicLevel=session.OnlineInputs.Level;}
          }catch(Exception){UnityEngine.Debug.LogError("Dynamic snapshot capture failed or exceeded budget");}
        }
        /// <summary>
        /// Dynamic transfers carry no evidence, unlike fulls.
        /// </summary>
        private StateTransfer060 TakeDynamic060(Peer peer){lock(peer.sync){if(peer.onlineDynamic==null)return null;var state=new StateTransfer060(peer.onlineDynamic,peer.onlineDynamicTransfer,peer.dynamicLevel,null);peer.onlineDynamic=null;ObservePendingTaken060(false);return state;}}
        /// <summary>
        /// After HandleLifetime has stopped, a new connection is closed at once and its count
        /// restored.
        /// </summary>
        private void StartTrackedHandle(TcpClient context)
        {
            if(!handleLifetime.TryStart(()=>Handle(context))){context.Close();Interlocked.Decrement(ref connections);}
        }
        /// <summary>
        /// Stops new handlers, cancels shutdown and the listener, starts draining both brokers, and
        /// cancels and aborts each admitted peer; StopAsync requires this first.
        /// </summary>
        public void StopAcceptingAndCancel()
        {
            handleLifetime.Stop();stopping=true;shutdown?.Cancel();listener?.Stop();
            campaignBrokerDrain060=Task.WhenAll(StopCampaignPendingBroker060(),StopCampaignStartBroker060());
            foreach(Peer peer in peers.Values){Cancel(peer);peer.socket?.Abort();}
        }
        /// <summary>
        /// The limit must be above zero and at most 60 seconds; repeated calls return the same
        /// task.
        /// </summary>
        public Task StopAsync(TimeSpan maximum)
        {
            if(maximum<=TimeSpan.Zero||maximum>TimeSpan.FromSeconds(60))throw new ArgumentOutOfRangeException("maximum");
            if(!handleLifetime.IsStopped)throw new InvalidOperationException("Main-thread stop required");
            lock(stopSync)return stopTask??(stopTask=DrainAndDispose(maximum));
        }
        /// <summary>
        /// The HTTP client is disposed through the callback handed to the bounded drain, after
        /// handlers and brokers have been waited for.
        /// </summary>
        private Task DrainAndDispose(TimeSpan maximum)
        {
            return BoundedLifetimeDisposal.Drain(Task.WhenAll(handleLifetime.Drain(),campaignBrokerDrain060),maximum,delegate{backend?.Dispose();});
        }
        /// <summary>
        /// A drain that times out is ignored here, since nothing awaits this task.
        /// </summary>
        private async Task ObserveDestroyStop()
        {
            try{await StopAsync(TimeSpan.FromSeconds(10)).ConfigureAwait(false);}catch(TimeoutException){}
        }
        private void DestroyHostFallback()
        {
            StopAcceptingAndCancel();
            _=ObserveDestroyStop();
        }
        /// <summary>
        /// Waits for the frame update to reconcile the departure, then for the captured lease
        /// release, sharing one 60-second budget; if the first wait takes 15 seconds, the second
        /// gets 45. It returns early on shutdown, and errors are only logged.
        /// </summary>
        private async Task AwaitReconciledLeaseRelease(Peer peer)
        {
            Stopwatch elapsed=Stopwatch.StartNew();
            try
            {
                await BoundedReleaseWait.Wait(peer.departureReady.Ready,shutdown.Token,TimeSpan.FromSeconds(60)).ConfigureAwait(false);
                if(!peer.departureReady.Ready.IsCompleted||shutdown.IsCancellationRequested)return;
                TimeSpan remaining=TimeSpan.FromSeconds(60)-elapsed.Elapsed;if(remaining<=TimeSpan.Zero)return;
                await BoundedReleaseWait.Wait(capturedLeaseRelease(Guid.Parse(peer.reservation.userId),Guid.Parse(peer.reservation.leaseId)),shutdown.Token,remaining).ConfigureAwait(false);
            }
            catch(Exception error)
            {
                UnityEngine.Debug.LogWarning("SYVOTIX_LEASE_RELEASE_GATE type="+error.GetType().Name);
            }
        }
        public event Action<long,Syvotix.Online060.RecoveryRequest060> CleanRecoveryRequired060;
        public event Action<long,Syvotix.Online060.AppliedAck060> CleanApplied060;
        /// <summary>Dedicated thread enters the 0.60 native listener.</summary>
        public void BeginCleanTransport060(PrototypeGameSession authoritative,IPAddress trustedBind,int port,int maximumConnections,Func<long,string,CancellationToken,Task<ConsumedSocketAdmission060>> confirmedPrivateConsume,Func<long,ConsumedSocketAdmission060,Syvotix.Online060.DedicatedPeerTransport060> prepareNativeOnSimulationThread,Func<long,ConsumedSocketAdmission060,Task> originalReconcileAndRelease)
        {
            // Requires a ready authoritative batch-mode session, a bind address, a port from 1 to
            // 65535, 1 to 50 connections, all three callbacks, and no listener yet.
            if(!Application.isBatchMode||authoritative==null||authoritative.OnlineInputs==null||!authoritative.DedicatedCompletionLifetimeReady||trustedBind==null||port<1||port>65535||maximumConnections<1||maximumConnections>50||confirmedPrivateConsume==null||prepareNativeOnSimulationThread==null||originalReconcileAndRelease==null||listener!=null)
                throw new InvalidOperationException("Complete clean authoritative startup required");
            // The backlog equals the connection limit; setting cleanRunning060 makes Update run
            // only the clean transport.
            session=authoritative;cleanConsume060=confirmedPrivateConsume;cleanPrepareNative060=prepareNativeOnSimulationThread;cleanReconcileRelease060=originalReconcileAndRelease;cleanMaximumConnections060=maximumConnections;cleanRunning060=true;shutdown=new CancellationTokenSource();listener=new TcpListener(trustedBind,port);listener.Start(maximumConnections);AcceptCleanLoop060();
        }
        /// <summary>
        /// Same accept pattern as AcceptLoop, but the cap is the configured maximum and handlers
        /// start directly.
        /// </summary>
        private async Task AcceptCleanLoop060()
        {while(!shutdown.IsCancellationRequested)
        {TcpClient tcp;try{tcp=await listener.AcceptTcpClientAsync().ConfigureAwait(false);}catch(SocketException){break;}catch(ObjectDisposedException){break;}
        if(Interlocked.Increment(ref connections)>cleanMaximumConnections060){Interlocked.Decrement(ref connections);tcp.Close();continue;}
        HandleCleanSocket060(tcp);}}
        /// <summary>
        /// Upgrade, admission read, consumption and the wait for a prepared driver share a
        /// five-second deadline; the registration cancels Ready if the peer is cancelled first. On
        /// exit the driver and socket close, the departure is queued and the release callback runs
        /// with whatever Admission holds, which is null when consumption failed.
        /// </summary>
        private async Task HandleCleanSocket060(TcpClient tcp)
        {
            var peer=new CleanPeer060{Id=Interlocked.Increment(ref connectionCounter),Cancel=CancellationTokenSource.CreateLinkedTokenSource(shutdown.Token)};
            try
            {
                // Rejects non-positive ids, which an overflowing counter would produce.
                if(peer.Id<=0)throw new Syvotix.Contracts060.ContractException060("context_conflict");
                peer.Cancel.CancelAfter(TimeSpan.FromSeconds(5));
                peer.Socket=await PrivateWebSocketUpgrade.AcceptAsync(tcp,peer.Cancel.Token,delegate(string _){}).ConfigureAwait(false);
                // Admission messages may be up to 2061 bytes of text.
                string ticket=Syvotix.Online060.ControlJson060.ReadAdmission(await ReceiveMessage(peer.Socket,2048+13,WebSocketMessageType.Text,peer.Cancel.Token).ConfigureAwait(false));
                peer.Admission=await cleanConsume060(peer.Id,ticket,peer.Cancel.Token).ConfigureAwait(false);
                if(peer.Admission==null)throw new Syvotix.Contracts060.ContractException060("authority_unavailable");
                using(peer.Cancel.Token.Register(()=>peer.Ready.TrySetCanceled()))
                {
                    cleanArrivals060.Enqueue(peer);peer.Driver=await peer.Ready.Task.ConfigureAwait(false);
                }
                if(peer.Driver==null)throw new Syvotix.Contracts060.ContractException060("authority_unavailable");
                peer.Cancel.CancelAfter(System.Threading.Timeout.InfiniteTimeSpan);
                await Task.WhenAll(ReadCleanSocket060(peer),WriteCleanSocket060(peer)).ConfigureAwait(false);
            }
            catch(Exception){}
            finally
            {
                peer.Cancel.Cancel();peer.Driver?.Close();peer.Socket?.Abort();peer.Socket?.Dispose();tcp.Close();
                cleanDepartures060.Enqueue(peer);Interlocked.Decrement(ref connections);
                try{await cleanReconcileRelease060(peer.Id,peer.Admission).ConfigureAwait(false);}catch(Exception){UnityEngine.Debug.LogWarning("Clean original admission reconciliation remains pending");}
                peer.Cancel.Dispose();
            }
        }
        /// <summary>
        /// Passes each binary packet of at most 4193 bytes to the driver. Contract and format
        /// errors go to the driver for rejection and end the loop without rethrowing; other errors
        /// cancel the peer and rethrow.
        /// </summary>
        private async Task ReadCleanSocket060(CleanPeer060 peer)
        {
            try
            {
                while(!peer.Cancel.IsCancellationRequested)
                {
                    byte[] packet=await ReceiveMessage(peer.Socket,4193,WebSocketMessageType.Binary,peer.Cancel.Token).ConfigureAwait(false);
                    peer.Driver.Receive(packet);
                }
            }
            catch(Syvotix.Contracts060.ContractException060 error){peer.Driver.RejectCurrentPacket060(error);}
            catch(FormatException error){peer.Driver.RejectCurrentPacket060(error);}
            catch{peer.Cancel.Cancel();throw;}
        }
        /// <summary>
        /// Polls the driver every 5 ms and opens a new send-budget slice every 20 ms. A full's
        /// first chunk starts a budget of ceil(TotalBytes / 32768) parts, so 70000 bytes gives 3,
        /// and a publication offer for another transfer abandons the pending full.
        /// </summary>
        private async Task WriteCleanSocket060(CleanPeer060 peer)
        {
            Stopwatch clock=Stopwatch.StartNew();AttemptDeliveryBarrier barrier=new AttemptDeliveryBarrier();PeerSendBudget060 budget=new PeerSendBudget060(barrier,131072,2,2,10d,97);double sliceAt=0;ulong fullTransfer=0;
            try
            {
                while(!peer.Cancel.IsCancellationRequested)
                {
                    double now=clock.Elapsed.TotalSeconds;if(now>=sliceAt){budget.BeginSlice();sliceAt=now+.02;}
                    byte[] packet=peer.Driver.NextPacket(now);
                    if(packet==null){await Task.Delay(5,peer.Cancel.Token).ConfigureAwait(false);continue;}
                    FrameHeader060 header=FrameHeader060.Decode(packet,Syvotix.Contracts060.TransportDirection060.DedicatedToClient);
                    bool full=header.Kind==Syvotix.Contracts060.FrameKind060.Full,fast=header.Kind==Syvotix.Contracts060.FrameKind060.Fast;
                    if(header.Kind==Syvotix.Contracts060.FrameKind060.ServerPublicationOffer&&header.TransferId!=fullTransfer&&budget.FullPending)budget.AbandonFull();
                    if(full&&header.Offset==0&&!budget.FullPending){budget.BeginFull(header.LevelEpoch,(int)((header.TotalBytes+32767u)/32768u));fullTransfer=header.TransferId;}
                    // Control bytes are counted only when the packet is neither full nor fast.
                    PeerSendKind060 choice=budget.Select(full||fast?0:packet.Length,fast?packet.Length:0,header.LevelEpoch,full?packet.Length:0,now);
                    if(choice==PeerSendKind060.Disconnect)throw new TimeoutException("Bounded publication writer deadline");
                    if(choice==PeerSendKind060.Wait)await Task.Delay(5,peer.Cancel.Token).ConfigureAwait(false);
                    else
                    {
                        // Each send races a delay equal to the driver's remaining write time;
                        // losing the race aborts the socket and observes the write's fault so it
                        // is not left unobserved.
                        double remainingWrite=peer.Driver.RemainingWriteSeconds;if(remainingWrite<=0d)throw new TimeoutException("Publication deadline");
                        using(CancellationTokenSource operation=CancellationTokenSource.CreateLinkedTokenSource(peer.Cancel.Token))
                        {
                            Task write=peer.Socket.SendAsync(new ArraySegment<byte>(packet),WebSocketMessageType.Binary,true,operation.Token);
                            Task timeout=Task.Delay(TimeSpan.FromSeconds(remainingWrite),operation.Token);
                            if(await Task.WhenAny(write,timeout).ConfigureAwait(false)!=write){operation.Cancel();peer.Socket.Abort();write.ContinueWith(t=>{var ignored=t.Exception;},CancellationToken.None,TaskContinuationOptions.OnlyOnFaulted,TaskScheduler.Default);throw new TimeoutException("Bounded socket write deadline");}
                            operation.Cancel();await write.ConfigureAwait(false);
                        }
                        // Budget and driver both learn of a send only after it completed; a fatal
                        // error packet ends the writer.
                        budget.Commit(choice,packet.Length,clock.Elapsed.TotalSeconds);peer.Driver.Sent(packet,clock.Elapsed.TotalSeconds);
                        if(peer.Driver.FatalErrorSent){peer.Cancel.Cancel();return;}
                    }
                }
            }
            finally{peer.Cancel.Cancel();}
        }
        /// <summary>
        /// Prepares arriving drivers on the frame update, forwarding their recovery and applied
        /// events with the connection id; a failure completes Ready with the error and frees the
        /// peer's seats with no reserve. Departed peers that were prepared give up their seats with
        /// a 30-second reserve, and live drivers are drained each frame.
        /// </summary>
        private void UpdateCleanTransport060()
        {
            double clock=Time.realtimeSinceStartupAsDouble;
            while(cleanArrivals060.TryDequeue(out CleanPeer060 peer))
            {
                if(peer.Cancel.IsCancellationRequested){peer.Ready.TrySetCanceled();continue;}
                try
                {
                    var driver=cleanPrepareNative060(peer.Id,peer.Admission);
                    if(driver==null)throw new Syvotix.Contracts060.ContractException060("authority_unavailable");
                    peer.Driver=driver;peer.NativePrepared=true;
                    driver.RecoveryRequired+=r=>CleanRecoveryRequired060?.Invoke(peer.Id,r);
                    driver.Applied+=a=>CleanApplied060?.Invoke(peer.Id,a);
                    cleanPeers060.Add(peer.Id,peer);peer.Ready.TrySetResult(driver);
                }
                catch(Exception error){peer.Ready.TrySetException(error);peer.Cancel.Cancel();session.OnlineInputs.Disconnect(peer.Id,clock,0d);session.DisconnectOnlineRoster(peer.Id);}
            }
            while(cleanDepartures060.TryDequeue(out CleanPeer060 peer))
            {
                cleanPeers060.Remove(peer.Id);
                if(!peer.NativePrepared)continue;
                session.OnlineInputs.Disconnect(peer.Id,clock,30d);session.DisconnectOnlineRoster(peer.Id);
            }
            foreach(CleanPeer060 peer in cleanPeers060.Values)
            {
                if(peer.Cancel.IsCancellationRequested)continue;
                try{peer.Driver.DrainOnSimulationThread(clock,session.OnlineTick);}
                catch(Syvotix.Contracts060.ContractException060 error){peer.Driver.RejectCurrentPacket060(error);}
                catch(FormatException error){peer.Driver.RejectCurrentPacket060(error);}
                catch(Exception){peer.Cancel.Cancel();}
            }
        }
        /// <summary>Publishes an immutable 0.60 frame to one native peer writer without touching simulation state elsewhere.</summary>
        public void PublishClean060(long connectionId,Syvotix.Online060.PublicationTransfer060 publication)
        {
            // Throws context_conflict when the clean transport is off or the connection is unknown
            // or cancelled.
            if(!cleanRunning060||!cleanPeers060.TryGetValue(connectionId,out CleanPeer060 peer)||peer.Cancel.IsCancellationRequested)throw new Syvotix.Contracts060.ContractException060("context_conflict");
            peer.Driver.Publish(publication);
        }
        /// <summary>
        /// False when the clean transport is off or the connection is not registered.
        /// </summary>
        public bool CleanInitialFullApplied060(long connectionId) {return cleanRunning060&&cleanPeers060.TryGetValue(connectionId,out CleanPeer060 peer)&&peer.Driver.InitialFullApplied;}
        /// <summary>Idle clean-transport shutdown.</summary>
        public void StopCleanTransport060(){if(!cleanRunning060)return;cleanRunning060=false;shutdown?.Cancel();listener?.Stop();foreach(CleanPeer060 peer in cleanPeers060.Values){peer.Driver.Close();peer.Cancel.Cancel();}}
        /// <summary>
        /// Formats any IFormattable value with the default format and the invariant culture.
        /// </summary>
        internal static string InvariantText<T>(T n)where T:IFormattable{return n.ToString(null,System.Globalization.CultureInfo.InvariantCulture);}
    }
}
