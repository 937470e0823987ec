/*
 * Validates and serializes fixed-length binary online messages, buffers packets in a bounded
 * queue, and paces outgoing state packets. OnlineStateWriter060 runs in slices: each slice it asks
 * PeerSendBudget060 which packet kind may go next, writes that one packet, then commits it back to
 * the budget, so only one write is ever reserved at a time. A FULL transfer is registered with
 * BeginFull before its fragments are selected. OwnerFighterAuthority056 accepts fighter
 * entitlement receipts in two phases: TryPrepare checks a batch against stored seat and armor
 * state, and Commit stores it once native lives are known. ParticipantBodyTracker reports when a
 * seat's body changes or comes back to life.
 */
using System; using System.Collections.Generic; using System.IO; using System.IO.Compression; using System.Text; using UnityEngine; using UnityEngine.SceneManagement;
namespace Syvotix.Online{
/// <summary>
/// Encode writes 70 bytes: version (2), room Guid (16), five 32-bit counters (20), seat (2), three
/// floats (12), buttons (2) and two 64-bit epochs (16). Values are validated before writing, so the
/// sender cannot produce a packet that Decode would reject.
/// </summary>
public static class OnlineInputCodec{public const ushort Version=2;public const int Bytes=70;public static byte[] Encode(OnlineInput input){Validate(input);using(var m=new MemoryStream(Bytes))using(var w=new BinaryWriter(m)){w.Write(Version);w.Write(input.Room.ToByteArray());w.Write(input.Generation);w.Write(input.Level);w.Write(input.Life);w.Write(input.Sequence);w.Write(input.Tick);w.Write(input.Seat);w.Write(input.Move);w.Write(input.AimX);w.Write(input.AimY);w.Write((ushort)input.Buttons);w.Write(input.ConnectionEpoch);w.Write(input.MappingEpoch);return m.ToArray();}}
/// <summary>
/// Zero in any identifier, sequence or epoch is rejected, as is a generation above int.MaxValue -
/// 1. Move and aim must be finite and within -1..1. Buttons may use only the low nine bits: for
/// example, 0x0200 fails the mask test.
/// </summary>
static bool Finite(float value){return !float.IsNaN(value)&&!float.IsInfinity(value);}public static void Validate(OnlineInput input){if(input.Room==Guid.Empty||input.Generation==0||input.Generation>int.MaxValue-1||input.Level==0||input.Life==0||input.Sequence==0||input.ConnectionEpoch==0||input.MappingEpoch==0||!Finite(input.Move)||Math.Abs(input.Move)>1||!Finite(input.AimX)||!Finite(input.AimY)||Math.Abs(input.AimX)>1||Math.Abs(input.AimY)>1||((ushort)input.Buttons&~0x01FF)!=0){throw new InvalidDataException("Input values");}}
/// <summary>
/// Length is checked before reading, so a short or long buffer never reaches BinaryReader. Only
/// version 2 is accepted. The decoded value goes through the same Validate as Encode, so any packet
/// Decode returns satisfies the same bounds.
/// </summary>
public static OnlineInput Decode(byte[] bytes){if(bytes==null||bytes.Length!=Bytes){throw new InvalidDataException("Input length");}OnlineInput i;using(var r=new BinaryReader(new MemoryStream(bytes,false))){if(r.ReadUInt16()!=2){throw new InvalidDataException("Input version");}i=new OnlineInput{Room=new Guid(r.ReadBytes(16)),Generation=r.ReadUInt32(),Level=r.ReadUInt32(),Life=r.ReadUInt32(),Sequence=r.ReadUInt32(),Tick=r.ReadUInt32(),Seat=r.ReadUInt16(),Move=r.ReadSingle(),AimX=r.ReadSingle(),AimY=r.ReadSingle(),Buttons=(OnlineButtons)r.ReadUInt16(),ConnectionEpoch=r.ReadUInt64(),MappingEpoch=r.ReadUInt64()};Validate(i);}return i;}}

/// <summary>
/// All state is guarded by sync. bytes tracks the total length of queued packets, so both the count
/// limit and the byte limit can be enforced at enqueue time.
/// </summary>
public sealed class BoundedPacketQueue{readonly int countLimit,bytesLimit,packetLimit;int bytes;readonly Queue<byte[]> queue=new Queue<byte[]>();readonly object sync=new object();public BoundedPacketQueue(int countLimit=128,int bytesLimit=1048576,int packetLimit=65536){if(countLimit<1||bytesLimit<1||packetLimit<1){throw new System.ArgumentOutOfRangeException();}this.countLimit=countLimit;this.bytesLimit=bytesLimit;this.packetLimit=packetLimit;}
/// <summary>
/// Packets that are empty or larger than packetLimit are refused without taking the lock. Writing
/// the byte test as packet.Length &gt; bytesLimit - bytes avoids overflowing the sum: with 1048000
/// bytes queued, a 600-byte packet fails against the remaining 576. The queue stores a clone, so
/// later changes to the caller's array do not alter what is queued.
/// </summary>
public bool TryEnqueue(byte[] packet){if(packet==null||packet.Length==0||packet.Length>packetLimit){return false;}lock(sync){if(queue.Count>=countLimit||packet.Length>bytesLimit-bytes){return false;}queue.Enqueue((byte[])packet.Clone());bytes+=packet.Length;return true;}}
/// <summary>
/// The dequeued length is subtracted, which keeps bytes equal to the sum of the queued packets.
/// </summary>
public bool TryDequeue(out byte[] packet){lock(sync){if(queue.Count==0){packet=null;return false;}packet=queue.Dequeue();bytes-=packet.Length;return true;}}
/// <summary>
/// Both values are read under one lock, so count and queuedBytes come from the same moment.
/// </summary>
public void ReadDiagnostics(out int count,out int queuedBytes){lock(sync){count=queue.Count;queuedBytes=bytes;}}
public void Clear(){lock(sync){queue.Clear();bytes=0;}}}

/// <summary>Complete bounded state export. BYTES/ID/LEVEL are mandatory; evidence stays opaque.</summary>
public sealed class StateTransfer060{public readonly byte[]Bytes;public readonly uint Id,Level;public readonly object OpaqueEvidence;public StateTransfer060(byte[]bytes,uint id,uint level,object opaqueEvidence=null){Bytes=bytes;Id=id;Level=level;OpaqueEvidence=opaqueEvidence;}}

/// <summary>One ordered writer for control, fast and full state packets under a per-slice budget and a delivery deadline.</summary>
public sealed class OnlineStateWriter060{readonly object sync;readonly AttemptDeliveryBarrier barrier;readonly PeerSendBudget060 budget;readonly Func<StateTransfer060>full,fast;readonly Func<byte[]>control;readonly Func<byte[],System.Threading.CancellationToken,System.Threading.Tasks.Task>send;readonly Action abort;readonly Func<double>clock;readonly double deadline;readonly int sliceDelayMs;readonly Action<StateTransfer060>fullCommitted;
/// <summary>
/// Holds one transfer being sent: Packet is the current fragment from the split enumerator, or null
/// once it is exhausted. Started stays -1 until the first fragment is chosen, and Remaining
/// measures the deadline from that point. Advance disposes the enumerator when it runs out.
/// </summary>
sealed class Active{public readonly StateTransfer060 Transfer;public readonly IEnumerator<byte[]>Packets;public byte[]Packet;public double Started=-1;public Active(StateTransfer060 transfer,bool fast){Transfer=transfer;Packets=(fast?DynamicPackets.Split(transfer.Bytes,transfer.Id):SnapshotPackets.Split(transfer.Bytes,transfer.Id)).GetEnumerator();Advance();}public bool Advance(){if(!Packets.MoveNext()){Packet=null;Packets.Dispose();return false;}Packet=Packets.Current;return true;}}
/// <summary>
/// The budget is built with 131072 bytes per slice, two FULL fragments per slice and two control
/// packets per slice. It shares this writer's deadline, so both enforce the same FULL time limit.
/// </summary>
public OnlineStateWriter060(object sync,AttemptDeliveryBarrier barrier,Func<StateTransfer060>full,Func<StateTransfer060>fast,Func<byte[]>control,Func<byte[],System.Threading.CancellationToken,System.Threading.Tasks.Task>send,Action abort,Func<double>clock,double deadlineSeconds=9,int sliceDelayMs=20,Action<StateTransfer060>fullCommitted=null){if(sync==null||barrier==null||full==null||fast==null||control==null||send==null||abort==null||clock==null||sliceDelayMs<1){throw new ArgumentException("Writer dependencies");}this.sync=sync;this.barrier=barrier;this.full=full;this.fast=fast;this.control=control;this.send=send;this.abort=abort;this.clock=clock;this.deadline=deadlineSeconds;this.sliceDelayMs=sliceDelayMs;budget=new PeerSendBudget060(barrier,131072,2,2,deadlineSeconds);this.fullCommitted=fullCommitted;}
/// <summary>
/// Fast transfers are limited to 262144 bytes and full transfers to 4194304 bytes. A zero id or
/// level is rejected before any packet is split.
/// </summary>
static void Validate(StateTransfer060 transfer,bool dynamic){if(transfer.Bytes==null||transfer.Bytes.Length<1||transfer.Bytes.Length>(dynamic?262144:4194304)||transfer.Id==0||transfer.Level==0){throw new InvalidOperationException("Transfer bounds");}}
/// <summary>
/// A transfer that is absent or not yet started reports the whole deadline. Otherwise the result is
/// the deadline minus the time since its first fragment was selected.
/// </summary>
double Remaining(Active active,double now){return active==null||active.Started<0?deadline:deadline-(now-active.Started);}
/// <summary>
/// Races the send against a delay on a linked token. On timeout it cancels the send, calls abort,
/// and attaches a fault-only continuation that reads the exception so a late failure is observed.
/// It then throws OperationCanceledException if the peer token was cancelled, or TimeoutException
/// otherwise. On success the delay is cancelled and the send is awaited so its own exception
/// surfaces.
/// </summary>
async System.Threading.Tasks.Task Write(byte[]packet,double seconds,System.Threading.CancellationToken peerToken){if(seconds<=0){throw new System.TimeoutException("State transfer deadline");}using(var operation=System.Threading.CancellationTokenSource.CreateLinkedTokenSource(peerToken)){var timeout=System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(seconds),operation.Token);var writing=send(packet,operation.Token);if(await System.Threading.Tasks.Task.WhenAny(writing,timeout).ConfigureAwait(false)!=writing){operation.Cancel();abort();writing.ContinueWith(t=>{var ignored=t.Exception;},System.Threading.CancellationToken.None,System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted,System.Threading.Tasks.TaskScheduler.Default);peerToken.ThrowIfCancellationRequested();throw new System.TimeoutException("Peer write deadline");}operation.Cancel();await writing.ConfigureAwait(false);}}
/// <summary>
/// A new full transfer is taken only when no full or fast transfer is active. Its fragment count
/// rounds up to whole 32768-byte fragments: 70000 bytes gives (70000 + 32767) / 32768 = 3. The
/// 4194304-byte maximum gives 128, the largest count BeginFull accepts.
/// </summary>
public async System.Threading.Tasks.Task RunAsync(System.Threading.CancellationToken token){Active activeFull=null,activeFast=null;byte[]pendingControl=null;try{while(!token.IsCancellationRequested){if(activeFull==null&&activeFast==null){var value=full();if(value!=null){Validate(value,false);activeFull=new Active(value,false);budget.BeginFull(value.Level,checked(value.Bytes.Length+32767)/32768);}}
// A fast transfer starts only if the barrier allows its level and, when a full transfer is active,
// only at that same level. The decision is made under sync so it agrees with the barrier's current
// state.
if(activeFast==null){var value=fast();if(value!=null){Validate(value,true);bool start;lock(sync){start=barrier.AllowsDynamic(value.Level)&&(activeFull==null||activeFull.Transfer.Level==value.Level);}if(start){activeFast=new Active(value,true);}}}
// Each slice sends packets until Select returns Wait, checking both transfer deadlines before and
// after every write. A control packet fetched but not yet chosen stays pending into later
// iterations instead of being fetched again. The write gets the smaller of the two remaining
// times, so neither transfer can overrun its deadline.
budget.BeginSlice();while(true){var now=clock();if(Remaining(activeFull,now)<=0||Remaining(activeFast,now)<=0){throw new System.TimeoutException("State reassembly deadline");}if(pendingControl==null){pendingControl=control();}if(pendingControl!=null&&(pendingControl.Length<1||pendingControl.Length>4096)){throw new InvalidOperationException("Control bounds");}PeerSendKind060 kind;lock(sync){kind=budget.Select(pendingControl==null?0:pendingControl.Length,activeFast==null?0:activeFast.Packet.Length,activeFast==null?0:activeFast.Transfer.Level,activeFull==null?0:activeFull.Packet.Length,now);}if(kind==PeerSendKind060.Wait){break;}if(kind==PeerSendKind060.Disconnect){throw new System.TimeoutException("FULL delivery deadline");}var packet=kind==PeerSendKind060.Control?pendingControl:(kind==PeerSendKind060.Fast?activeFast.Packet:activeFull.Packet);if(kind==PeerSendKind060.Full&&activeFull.Started<0){activeFull.Started=now;}if(kind==PeerSendKind060.Fast&&activeFast.Started<0){activeFast.Started=now;}await Write(packet,Math.Min(Remaining(activeFull,now),Remaining(activeFast,now)),token).ConfigureAwait(false);var completed=clock();if(Remaining(activeFull,completed)<=0||Remaining(activeFast,completed)<=0){throw new System.TimeoutException("Late state write completion");}
// Commit must match the reservation made by Select, so it runs before any transfer state changes.
// fullCommitted fires only after the last fragment of a full transfer commits. A finished fast
// transfer is simply dropped.
lock(sync){budget.Commit(kind,packet.Length,completed);if(kind==PeerSendKind060.Control){pendingControl=null;continue;}if(kind==PeerSendKind060.Full){if(activeFull.Advance()){continue;}fullCommitted?.Invoke(activeFull.Transfer);activeFull=null;continue;}if(kind==PeerSendKind060.Fast&&!activeFast.Advance()){activeFast=null;}}}
// Sleeping between slices lets the budget refill. Cancelling the token ends the delay with an
// exception, which goes through the catch path and marks the budget failed.
await System.Threading.Tasks.Task.Delay(sliceDelayMs,token).ConfigureAwait(false);}}
catch{budget.FailWrite();abort();throw;}
finally{activeFull?.Packets.Dispose();activeFast?.Packets.Dispose();}}}
/// <summary>
/// Returns 0 seconds for an owned room that was not admitted, and 30 seconds in every other case.
/// </summary>
public static class OwnedAdmissionCleanup056{public static double ReserveSeconds(bool ownedRoom,bool admitted){return ownedRoom&&!admitted?0:30;}}
/// <summary>
/// Copy is a memberwise clone; every field is a string or a value type, so a copy shares no mutable
/// state with its source.
/// </summary>
[Serializable]public sealed class NativeFighterEntitlement056{public string receiptId,ownerUserId,roomId,leaseId,configurationHash,contentVersion,characterId,profileHash,provenance,expiresAt,signatureKeyId,signature,signedPayload;public uint generation,life;public int localSlot,globalSeat,damageRank,armorRank;public long profileRevision;public ulong authorityEpoch;public NativeFighterEntitlement056 Copy(){return (NativeFighterEntitlement056)MemberwiseClone();}}
/// <summary>Replaceable verified fighter snapshots plus monotonic armor. Rejoin updates, never resets or duplicates.</summary>
public sealed class OwnerFighterAuthority056{readonly Dictionary<string,Budget>budgets=new Dictionary<string,Budget>();readonly NativeFighterEntitlement056[]seats=new NativeFighterEntitlement056[4];readonly uint[]lives=new uint[4];static string Key(string owner,int localSlot,string hero){return owner+"/"+localSlot+"/"+hero;}static bool Id(string s,Guid expected){return Guid.TryParseExact(s,"D",out Guid v)&&v!=Guid.Empty&&v==expected&&s==v.ToString("D");}
/// <summary>
/// A ticket from TryPrepare holding the verified records for one owner and lease. Commit accepts it
/// only from the authority that issued it and only once.
/// </summary>
public sealed class Prepared{internal NativeFighterEntitlement056[]Records;internal Guid Owner,Lease;internal OwnerFighterAuthority056 Authority;internal bool Consumed;}
/// <summary>
/// Per owner, slot and hero: Armor is the spendable amount, and Rank, ProfileRevision and
/// ProfileHash are the last committed values.
/// </summary>
sealed class Budget{public int Armor,Rank;public long ProfileRevision;public string ProfileHash;}
/// <summary>
/// Rejects the whole batch on any bad receipt; nothing is stored here. Room, owner and lease IDs
/// must be canonical lowercase "D" Guids equal to the expected values. Seats must be distinct and
/// below config.Humans, and localSlot must equal the receipt's index. Receipt IDs must be unique,
/// life must still be 0, expiry must be after now, and ranks must lie in 0..5 for damage and 0..3
/// for armor.
/// </summary>
public bool TryPrepare(Guid room,uint generation,Guid owner,Guid lease,string hash,string content,NativeUserHumanConfig056 config,ushort[]orderedSeats,NativeFighterEntitlement056[]receipts,IOwnerFighterEntitlementVerifier056 verifier,DateTimeOffset now,out Prepared prepared){prepared=null;if(config==null||!config.Valid()||verifier==null||room==Guid.Empty||generation==0||owner==Guid.Empty||lease==Guid.Empty||config.ConfigurationHash()!=hash||config.contentVersion!=content||orderedSeats==null||receipts==null||orderedSeats.Length<1||orderedSeats.Length>4||receipts.Length!=orderedSeats.Length){return false;}var seen=new HashSet<ushort>();var ids=new HashSet<Guid>();var checkedRecords=new NativeFighterEntitlement056[receipts.Length];var cards=config.OrderedSeats();for(int i=0;i<receipts.Length;i++){var receipt=receipts[i];if(receipt==null||!seen.Add(orderedSeats[i])||orderedSeats[i]>=config.Humans||receipt.localSlot!=i||receipt.globalSeat!=orderedSeats[i]||!Id(receipt.roomId,room)||!Id(receipt.ownerUserId,owner)||!Id(receipt.leaseId,lease)||receipt.generation!=generation||receipt.configurationHash!=hash||receipt.contentVersion!=content||!Guid.TryParseExact(receipt.receiptId,"D",out Guid id)||id==Guid.Empty||receipt.receiptId!=id.ToString("D")||!ids.Add(id)||!NativeUserHumanConfig056.Hero(receipt.characterId)||receipt.profileRevision<1||!TrustedRoomConfiguration.Hash(receipt.profileHash)||receipt.provenance!="ExplicitOwnerLocalImport"||receipt.damageRank<0||receipt.damageRank>5||receipt.armorRank<0||receipt.armorRank>3||receipt.authorityEpoch==0||receipt.life!=0||!DateTimeOffset.TryParse(receipt.expiresAt,System.Globalization.CultureInfo.InvariantCulture,System.Globalization.DateTimeStyles.RoundtripKind,out var expiry)||expiry<=now||string.IsNullOrEmpty(receipt.signatureKeyId)||receipt.signatureKeyId.Length>64||string.IsNullOrEmpty(receipt.signature)||receipt.signature.Length>512){return false;}
// In campaign_heroes games a seat may only carry the hero its configured card requires.
if(config.gameKind=="campaign_heroes"&&cards[receipt.globalSeat].requiredHero!=receipt.characterId){return false;}
// For the same owner on an occupied seat, an older authority epoch is refused. The same epoch is
// accepted only if every stored field matches, so a rejoin at an unchanged epoch cannot alter the
// fighter.
var current=seats[receipt.globalSeat];if(current!=null&&current.ownerUserId==receipt.ownerUserId){if(receipt.authorityEpoch<current.authorityEpoch||(receipt.authorityEpoch==current.authorityEpoch&&(current.characterId!=receipt.characterId||current.profileRevision!=receipt.profileRevision||current.profileHash!=receipt.profileHash||current.damageRank!=receipt.damageRank||current.armorRank!=receipt.armorRank))){return false;}}
// Profile revision may not go backward for an owner, slot and hero. At an equal revision, the
// armor rank and hash must match the stored values.
if(budgets.TryGetValue(Key(receipt.ownerUserId,receipt.localSlot,receipt.characterId),out var budget)&&(receipt.profileRevision<budget.ProfileRevision||(receipt.profileRevision==budget.ProfileRevision&&(budget.Rank!=receipt.armorRank||budget.ProfileHash!=receipt.profileHash)))){return false;}
// The verifier receives a separate copy, so whatever it does to its argument cannot change the
// record that gets stored.
var candidate=receipt.Copy();if(!verifier.Verify(candidate.Copy())){return false;}
checkedRecords[i]=candidate;}
// All receipts in a batch must share one profile hash and revision. Two receipts for the same
// character must also agree on both ranks.
for(int i=0;i<checkedRecords.Length;i++){for(int j=0;j<i;j++){if(checkedRecords[i].profileHash!=checkedRecords[j].profileHash||checkedRecords[i].profileRevision!=checkedRecords[j].profileRevision||(checkedRecords[i].characterId==checkedRecords[j].characterId&&(checkedRecords[i].armorRank!=checkedRecords[j].armorRank||checkedRecords[i].damageRank!=checkedRecords[j].damageRank))){return false;}}}
prepared=new Prepared{Records=checkedRecords,Owner=owner,Lease=lease,Authority=this};return true;}
/// <summary>Old claims prove verification; actual lives come from current native state after bind.</summary>
public NativeFighterEntitlement056[]Commit(Prepared prepared,uint[]actualLives){if(prepared==null||!ReferenceEquals(prepared.Authority,this)||prepared.Consumed||actualLives==null||actualLives.Length!=prepared.Records.Length){throw new ArgumentException("Native binding lives");}
// Life 0 is refused because lives must come from native state after binding.
foreach(var life in actualLives){if(life==0){throw new ArgumentException("Life is native postbind only");}}
// Seats are checked again because another Commit may have stored newer data since TryPrepare. A
// higher epoch or profile revision, or any differing field at the same epoch, throws before
// anything is written.
foreach(var receipt in prepared.Records){var current=seats[receipt.globalSeat];if(current!=null&&current.ownerUserId==receipt.ownerUserId&&(current.authorityEpoch>receipt.authorityEpoch||current.profileRevision>receipt.profileRevision||(current.authorityEpoch==receipt.authorityEpoch&&(current.characterId!=receipt.characterId||current.profileRevision!=receipt.profileRevision||current.profileHash!=receipt.profileHash||current.damageRank!=receipt.damageRank||current.armorRank!=receipt.armorRank)))){throw new InvalidOperationException("Prepared owner snapshot became stale");}}
// Consumed is set before any state changes, so the ticket cannot be reused. Existing armor only
// moves down while Rank takes the new rank: spent armor 1 with a new rank of 3 keeps Armor at 1
// until BeginAuthoritativeBoundary. Callers receive copies with life filled in.
prepared.Consumed=true;var accepted=new NativeFighterEntitlement056[actualLives.Length];for(int i=0;i<accepted.Length;i++){var r=prepared.Records[i].Copy();var key=Key(r.ownerUserId,r.localSlot,r.characterId);if(!budgets.ContainsKey(key)){budgets.Add(key,new Budget{Armor=r.armorRank,Rank=r.armorRank,ProfileRevision=r.profileRevision,ProfileHash=r.profileHash});}else{var budget=budgets[key];budget.Armor=Math.Min(budget.Armor,r.armorRank);budget.Rank=r.armorRank;budget.ProfileRevision=r.profileRevision;budget.ProfileHash=r.profileHash;}seats[r.globalSeat]=r;lives[r.globalSeat]=actualLives[i];accepted[i]=r.Copy();accepted[i].life=actualLives[i];}
return accepted;}
/// <summary>
/// Clears budgets, seats and lives together, so a Seat lookup cannot find a record whose armor
/// budget is gone.
/// </summary>
public void Clear(){budgets.Clear();Array.Clear(seats,0,seats.Length);Array.Clear(lives,0,lives.Length);}
/// <summary>
/// Seats outside 0..3 give null, and a stored record is returned only as a copy.
/// </summary>
public NativeFighterEntitlement056 Seat(int seat){return seat<0||seat>=4?null:seats[seat]?.Copy();}
public uint ActualLife(int seat){return seat<0||seat>=4?0:lives[seat];}
/// <summary>
/// The budget key uses the seat's owner and slot with the hero passed in, not the seat's own
/// character. Returns 0 when there is no record or budget.
/// </summary>
public int Armor(int seat,string hero){var e=Seat(seat);return e!=null&&budgets.TryGetValue(Key(e.ownerUserId,e.localSlot,hero),out var b)?b.Armor:0;}
/// <summary>
/// Armor can only decrease here; a negative remaining value or a missing budget leaves it
/// unchanged.
/// </summary>
public void SpendArmor(int seat,string hero,int remaining){var e=Seat(seat);if(e!=null&&remaining>=0&&budgets.TryGetValue(Key(e.ownerUserId,e.localSlot,hero),out var b)){b.Armor=Math.Min(b.Armor,remaining);}}
/// <summary>
/// Each damage rank adds 20%: rank 5 gives 1 + 0.2 × 5 = 2.0. Any other hero, or an empty seat,
/// gets 1.
/// </summary>
public float DamageMultiplier(int seat,string hero){var e=Seat(seat);return e==null||e.characterId!=hero?1f:1f+0.2f*e.damageRank;}
/// <summary>
/// Restores every spendable armor value to its committed rank.
/// </summary>
public void BeginAuthoritativeBoundary(){foreach(var budget in budgets.Values){budget.Armor=budget.Rank;}}}
/// <summary>
/// Stores one body identity and one alive flag per seat, for seats 0..3. Identity 0 means the seat
/// has not been observed yet.
/// </summary>
public sealed class ParticipantBodyTracker{readonly int[]bodies=new int[4];readonly bool[]alive=new bool[4];
/// <summary>Returns true when the seat's body identity changed or a dead body is seen living again; owner death is recorded via Dead.</summary>
public bool Observe(int seat,int identity,bool living){if(seat<0||seat>3||identity==0){throw new ArgumentException();}var destroyed=bodies[seat]!=0&&(bodies[seat]!=identity||(!alive[seat]&&living));bodies[seat]=identity;alive[seat]=living;return destroyed;}
/// <summary>
/// Only marks the seat dead. The next Observe of the same identity while living then reports a
/// change.
/// </summary>
public void Dead(int seat){if(seat<0||seat>3){throw new ArgumentException();}alive[seat]=false;}}

/// <summary>Slice budget with one outstanding write, per-slice CONTROL and FULL quotas,
/// one FAST packet per slice and a FULL delivery deadline of at most 10 seconds.</summary>
public sealed class PeerSendBudget060{readonly AttemptDeliveryBarrier barrier;readonly int sliceBytes,fullQuota,controlQuota,headerBytes;readonly double fullDeadline;int remainingBytes,fullSent,controlSent,remainingFragments;bool fastSent,reserved,failed;uint level;double started=-1,lastNow=-1;
/// <summary>
/// A FULL transfer counts as pending while any of its fragments remain uncommitted.
/// </summary>
public bool FullPending{get{return remainingFragments>0;}}
/// <summary>
/// The kind and size handed out by Select, which Commit must match exactly.
/// </summary>
PeerSendKind060 reservation;int reservationBytes;
/// <summary>
/// The slice size must fit at least one maximal fragment: 32768 payload bytes plus the frame
/// header. The deadline must be positive and at most 10 seconds.
/// </summary>
public PeerSendBudget060(AttemptDeliveryBarrier barrier,int sliceBytes,int fullFragmentsPerSlice,int controlsPerSlice,double fullDeadlineSeconds,int frameHeaderBytes=13){if(barrier==null||frameHeaderBytes<1||sliceBytes<32768+frameHeaderBytes||fullFragmentsPerSlice<1||controlsPerSlice<0||fullDeadlineSeconds<=0||fullDeadlineSeconds>10){throw new ArgumentException("Bounded policy below receiver10s required");}headerBytes=frameHeaderBytes;this.barrier=barrier;this.sliceBytes=sliceBytes;this.fullQuota=fullFragmentsPerSlice;this.controlQuota=controlsPerSlice;this.fullDeadline=fullDeadlineSeconds;}
/// <summary>
/// Registers a FULL transfer of 1..128 fragments. Its deadline clock starts only when the first
/// fragment is selected.
/// </summary>
public void BeginFull(uint fullLevel,int fragmentCount){if(reserved||FullPending||failed||fullLevel==0||fragmentCount<1||fragmentCount>128){throw new InvalidOperationException("Do not replace an active transfer");}level=fullLevel;remainingFragments=fragmentCount;started=-1;}
/// <summary>
/// Resets the byte and per-kind counts for a new slice. It throws while a write is still reserved.
/// </summary>
public void BeginSlice(){if(reserved){throw new InvalidOperationException("Concurrent writer or uncommitted send");}remainingBytes=sliceBytes;fullSent=controlSent=0;fastSent=false;}
public void AbandonFull(){if(reserved){throw new InvalidOperationException("Cannot abandon an outstanding write");}remainingFragments=0;started=-1;}
/// <summary>
/// Once failed or past the FULL deadline, Select keeps returning Disconnect. Priority is control,
/// then fast, then FULL. For example, with 131072 bytes per slice and a 32781-byte first FULL
/// fragment still unsent, control and fast together may use only 98291 bytes. After the first
/// fragment in a slice commits, nothing more is held back. A FULL fragment must be 14 to 32781
/// bytes when the header is 13.
/// </summary>
public PeerSendKind060 Select(int controlBytes,int fastBytes,uint fastLevel,int fullBytes,double now){if(reserved){throw new InvalidOperationException("Only one outstanding write");}CheckTime(now);if(failed||(started>=0&&now-started>=fullDeadline)){failed=true;return PeerSendKind060.Disconnect;}if(controlBytes<0||fastBytes<0||fullBytes<0||(FullPending&&(fullBytes<headerBytes+1||fullBytes>32768+headerBytes))){throw new ArgumentException("Frame budget");}var required=FullPending&&fullSent==0?fullBytes:0;var kind=PeerSendKind060.Wait;int size=0;
// While FULL is pending, control and fast packets may spend only what remains after the slice's first FULL fragment is reserved.
if(controlBytes>0&&controlSent<controlQuota&&controlBytes<=remainingBytes-required){kind=PeerSendKind060.Control;size=controlBytes;}
else if(fastBytes>0&&!fastSent&&barrier.AllowsDynamic(fastLevel)&&(!FullPending||fastLevel==level)&&fastBytes<=remainingBytes-required){kind=PeerSendKind060.Fast;size=fastBytes;}
else if(FullPending&&fullSent<fullQuota&&fullBytes<=remainingBytes){kind=PeerSendKind060.Full;size=fullBytes;}
// A non-Wait choice reserves the budget until Commit or FailWrite. The FULL clock starts at its
// first selected fragment.
if(kind==PeerSendKind060.Wait){return kind;}reserved=true;reservation=kind;reservationBytes=size;if(kind==PeerSendKind060.Full&&started<0){started=now;}return kind;}
/// <summary>
/// The deadline is checked at completion as well as at selection, so a write that finishes late
/// fails the budget even though it was sent. When the last fragment commits, the barrier learns the
/// level is complete and the deadline clock stops.
/// </summary>
public void Commit(PeerSendKind060 kind,int bytes,double now){if(!reserved||reservation!=kind||reservationBytes!=bytes){throw new InvalidOperationException("Wrong or duplicate completion");}CheckTime(now);reserved=false;if(started>=0&&now-started>=fullDeadline){failed=true;throw new TimeoutException("FULL delivery deadline; close peer");}remainingBytes-=bytes;if(kind==PeerSendKind060.Control){controlSent++;}else if(kind==PeerSendKind060.Fast){fastSent=true;}else if(kind==PeerSendKind060.Full){fullSent++;remainingFragments--;if(remainingFragments==0){barrier.CompletedFull(level);started=-1;}}}
/// <summary>
/// Time must be finite, non-negative and never decrease between calls.
/// </summary>
void CheckTime(double now){if(now<0||double.IsNaN(now)||double.IsInfinity(now)||now<lastNow){throw new ArgumentException("Finite monotonic clock required");}lastNow=now;}
/// <summary>
/// Clears the reservation and leaves the budget permanently failed, so every later Select returns
/// Disconnect.
/// </summary>
public void FailWrite(){failed=true;reserved=false;}}
/// <summary>
/// The 42 bytes are kind (1), version (2), room Guid (16), five 32-bit counters (20), seat (2) and
/// action (1).
/// </summary>
public static class PersonalCommandCodec{public const byte Kind=5;public const int Bytes=42;public static byte[]Encode(PersonalCommand c){Validate(c);using(var m=new MemoryStream()){using(var w=new BinaryWriter(m)){w.Write(Kind);w.Write((ushort)2);w.Write(c.Room.ToByteArray());w.Write(c.Generation);w.Write(c.Level);w.Write(c.Life);w.Write(c.Sequence);w.Write(c.Tick);w.Write(c.Seat);w.Write((byte)c.Action);return m.ToArray();}}}
/// <summary>
/// Seat must be 0..3 and the action code 1..3; zero identifiers and sequence are rejected.
/// </summary>
static void Validate(PersonalCommand c){if(c.Room==Guid.Empty||c.Generation==0||c.Level==0||c.Life==0||c.Sequence==0||c.Seat>3||(byte)c.Action<1||(byte)c.Action>3){throw new InvalidDataException("Personal command values");}}
/// <summary>
/// Both the kind byte and version 2 must match before any field is read, and the decoded command is
/// validated again.
/// </summary>
public static PersonalCommand Decode(byte[] bytes){if(bytes==null||bytes.Length!=Bytes){throw new InvalidDataException("Personal command length");}PersonalCommand c;using(var r=new BinaryReader(new MemoryStream(bytes,false))){if(r.ReadByte()!=Kind||r.ReadUInt16()!=2){throw new InvalidDataException("Personal command header");}c=new PersonalCommand{Room=new Guid(r.ReadBytes(16)),Generation=r.ReadUInt32(),Level=r.ReadUInt32(),Life=r.ReadUInt32(),Sequence=r.ReadUInt32(),Tick=r.ReadUInt32(),Seat=r.ReadUInt16(),Action=(PersonalAction)r.ReadByte()};Validate(c);}return c;}}
}
