/*
 * Carries 0.60 publications and control messages between a dedicated host and a client.
 * PublicationSender060 sends each publication as an offer frame followed by chunk frames of at
 * most 32768 bytes and waits for an AppliedAck; PublicationReceiver060 takes the offer, gathers
 * the chunks at their offsets, checks the whole against the descriptor, runs RequiredNativeApply
 * and builds the AppliedAck. Both ends are bound to one ReceiverContext060 and mapping epoch. The
 * receiver accepts only the required FULL until a baseline is applied, and a Fast publication only
 * against the applied baseline; otherwise a Recovery request asks for a new FULL. The file also
 * holds the Welcome, AppliedAck, Recovery and owned-intent JSON, the 70-byte input adapter and the
 * client's retention of sent inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Syvotix.Contracts060;
using Syvotix.Online;

namespace Syvotix.Online060
{
    /// <summary>Builds 0.60 frames: a 97-byte FrameHeader060 and its payload.</summary>
    public static class FrameFactory060
    {
        /// <summary>
        /// Both FrameFactory060.Chunks and PublicationReceiver060 use this size, since the receiver
        /// turns a chunk's offset into its index.
        /// </summary>
        public const int ChunkBytes = 32768;
        /// <summary>
        /// Turns the 64-digit hex contract hash into 32 bytes, two digits per byte; a leading "0a"
        /// gives a first byte of 10.
        /// </summary>
        static byte[] Hash(string hex)
        {
            ContractDomains060.Sha256(hex);
            var bytes = new byte[32];
            for (int n = 0; n < 32; n++) bytes[n] = byte.Parse(hex.Substring(n * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }
        /// <summary>
        /// The checked cast makes a payload above 65535 bytes throw OverflowException instead of
        /// wrapping; chunks never exceed 32768, so only large control payloads can reach it.
        /// </summary>
        static FrameHeader060 Header(ReceiverContext060 context, FrameKind060 kind, ulong transfer, uint total, uint offset, int payload)
        {
            return new FrameHeader060 { Kind = kind, ContractHash = Hash(context.ContractSha256), RoomId = context.RoomId, WorldId = context.WorldInstanceId, Generation = context.Generation, LevelEpoch = context.LevelEpoch, TransferId = transfer, TotalBytes = total, Offset = offset, PayloadBytes = checked((ushort)payload) };
        }
        /// <summary>
        /// A control frame is a single frame: its total is the payload length and its offset is 0.
        /// </summary>
        public static byte[] Control(ReceiverContext060 context, FrameKind060 kind, ulong transferId, byte[] payload, TransportDirection060 direction)
        {
            if (context == null || payload == null) throw new ContractException060("invalid_metadata");
            return Header(context, kind, transferId, (uint)payload.Length, 0, payload.Length).Encode(payload, direction);
        }
        /// <summary>A Full or Fast body cut into chunks of at most 32768 bytes.</summary>
        public static List<byte[]> Chunks(ReceiverContext060 context, FrameKind060 kind, ulong transferId, byte[] body)
        {
            var frames = new List<byte[]>();
            // An empty body yields no frames. Each chunk carries the full body length and its own
            // offset; 70000 bytes give offsets 0, 32768 and 65536 with lengths 32768, 32768 and
            // 4464.
            for (int offset = 0; offset < body.Length; offset += ChunkBytes)
            {
                int length = Math.Min(ChunkBytes, body.Length - offset);
                var payload = new byte[length];
                Buffer.BlockCopy(body, offset, payload, 0, length);
                frames.Add(Header(context, kind, transferId, (uint)body.Length, (uint)offset, length).Encode(payload, TransportDirection060.DedicatedToClient));
            }
            return frames;
        }
    }

    /// <summary>One publication as sent: an 8-byte prefix (public and pocket lengths), the public JSON and the owned pocket JSON.</summary>
    public sealed class PublicationTransfer060
    {
        public readonly PublicationDescriptor060 Descriptor;
        readonly byte[] bytes;
        public PublicationTransfer060(PublicationDescriptor060 descriptor, byte[] publicUtf8, byte[] pocketUtf8)
        {
            // Each part must match its descriptor's length and hash, and the joined bytes must
            // match the full hash, so a transfer can only be built for the exact publication its
            // descriptor names.
            if (descriptor == null || publicUtf8 == null || pocketUtf8 == null || publicUtf8.Length != descriptor.PublicLength || pocketUtf8.Length != descriptor.PocketLength ||
                ExactHash060.Sha256(publicUtf8) != descriptor.PublicSha256 || ExactHash060.Sha256(pocketUtf8) != descriptor.PocketSha256)
                throw new ContractException060("invalid_metadata");
            bytes = CompositeForApply060.Join(publicUtf8, pocketUtf8);
            if (ExactHash060.Sha256(bytes) != descriptor.FullSha256) throw new ContractException060("invalid_metadata");
            Descriptor = descriptor;
        }
        /// <summary>
        /// A clone on every call, so callers cannot change the stored composite.
        /// </summary>
        public byte[] Bytes() { return (byte[])bytes.Clone(); }
    }

    /// <summary>A completely received publication, checked against its descriptor, handed to the native apply.</summary>
    public sealed class CompositeForApply060
    {
        public readonly PublicationDescriptor060 Descriptor;
        readonly byte[] bytes;
        /// <summary>
        /// Layout: bytes 0 to 3 hold the public length, 4 to 7 the pocket length, both in
        /// BitConverter's machine order, then the public bytes, then the pocket bytes. A 10-byte
        /// public and 4-byte pocket give 22 bytes with the pocket at offset 18.
        /// </summary>
        internal static byte[] Join(byte[] publicUtf8, byte[] pocketUtf8)
        {
            var joined = new byte[8 + publicUtf8.Length + pocketUtf8.Length];
            BitConverter.TryWriteBytes(new Span<byte>(joined, 0, 4), publicUtf8.Length);
            BitConverter.TryWriteBytes(new Span<byte>(joined, 4, 4), pocketUtf8.Length);
            Buffer.BlockCopy(publicUtf8, 0, joined, 8, publicUtf8.Length);
            Buffer.BlockCopy(pocketUtf8, 0, joined, 8 + publicUtf8.Length, pocketUtf8.Length);
            return joined;
        }
        public CompositeForApply060(PublicationDescriptor060 descriptor, byte[] composite)
        {
            // The total length, both prefix lengths and the full hash are checked before the bytes
            // are kept.
            if (descriptor == null || composite == null || composite.Length != descriptor.TotalBytes ||
                BitConverter.ToInt32(composite, 0) != descriptor.PublicLength || BitConverter.ToInt32(composite, 4) != descriptor.PocketLength ||
                ExactHash060.Sha256(composite) != descriptor.FullSha256)
                throw new ContractException060("invalid_metadata");
            // The clone keeps the apply independent of the receiver's reassembly buffer; the part
            // hashes are checked on the kept copy.
            Descriptor = descriptor; bytes = (byte[])composite.Clone();
            if (ExactHash060.Sha256(PublicUtf8()) != descriptor.PublicSha256 || ExactHash060.Sha256(PocketUtf8()) != descriptor.PocketSha256)
                throw new ContractException060("invalid_metadata");
        }
        /// <summary>
        /// Each call returns a new copy of the public part, starting after the 8-byte prefix.
        /// </summary>
        public byte[] PublicUtf8() { var b = new byte[Descriptor.PublicLength]; Buffer.BlockCopy(bytes, 8, b, 0, b.Length); return b; }
        public byte[] PocketUtf8() { var b = new byte[Descriptor.PocketLength]; Buffer.BlockCopy(bytes, 8 + Descriptor.PublicLength, b, 0, b.Length); return b; }
    }

    /// <summary>What the client's native apply did with a publication.</summary>
    public sealed class NativeApplyReceipt060
    {
        public readonly bool Applied, ClockRunning;
        public readonly ulong WorldRevision;
        public readonly uint Tick;
        public readonly EdgeReceipt060[] EdgeReceipts;
        public readonly string FailureReason;
        public NativeApplyReceipt060(bool applied, ulong worldRevision, uint tick, bool clockRunning, EdgeReceipt060[] edgeReceipts, string failureReason)
        {
            // The failure reason must be "ApplyFailed" or "RevisionGap" even when applied is true;
            // a zero world revision is refused.
            if (worldRevision == 0 || edgeReceipts == null || (failureReason != "ApplyFailed" && failureReason != "RevisionGap"))
                throw new ContractException060("invalid_metadata");
            Applied = applied; WorldRevision = worldRevision; Tick = tick; ClockRunning = clockRunning; EdgeReceipts = (EdgeReceipt060[])edgeReceipts.Clone(); FailureReason = failureReason;
        }
    }

    /// <summary>One owned seat of a connection: local slot, global seat, wire index, actor and life.</summary>
    public sealed class OwnedBinding060
    {
        public readonly int LocalSlot, GlobalSeat;
        public readonly ushort WireIndex;
        public readonly string ActorId;
        public readonly uint Life;
        public OwnedBinding060(int localSlot, int globalSeat, ushort wireIndex, string actorId, uint life)
        {
            // Local slots 0 to 3 match the four owned bindings a Welcome may carry; global seats 0
            // to 49 stay below the largest declared capacity of 50.
            if (localSlot < 0 || localSlot > 3 || globalSeat < 0 || globalSeat > 49 || life == 0) throw new ContractException060("invalid_metadata");
            LocalSlot = localSlot; GlobalSeat = globalSeat; WireIndex = wireIndex; ActorId = ContractDomains060.ActorId(actorId); Life = life;
        }
        /// <summary>
        /// Equal only when all five fields match.
        /// </summary>
        public bool Same(OwnedBinding060 b) { return b != null && LocalSlot == b.LocalSlot && GlobalSeat == b.GlobalSeat && WireIndex == b.WireIndex && ActorId == b.ActorId && Life == b.Life; }
        /// <summary>
        /// Fixed member order, so equal bindings always encode to the same text.
        /// </summary>
        internal string Json() { return "{\"localSlot\":" + LocalSlot + ",\"globalSeat\":" + GlobalSeat + ",\"wireIndex\":" + WireIndex + ",\"actorId\":" + ControlJson060.Q(ActorId) + ",\"life\":" + ControlJson060.N(Life) + "}"; }
        public static OwnedBinding060 Read(JsonValue060 value)
        {
            var r = new JsonObjectReader060(value);
            // The reader's ranges mirror the constructor's checks; the wire index is read as 0 to
            // 65535 before the cast.
            var b = new OwnedBinding060(r.Required("localSlot").AsInt32(0, 3), r.Required("globalSeat").AsInt32(0, 49), (ushort)r.Required("wireIndex").AsInt32(0, ushort.MaxValue), r.Required("actorId").AsString(), r.Required("life").AsUInt32(1, uint.MaxValue));
            r.Complete(); return b;
        }
    }

    /// <summary>The admission of a 0.60 connection: its context, mapping epoch, required baseline and owned seats.</summary>
    public sealed class Welcome060
    {
        public readonly ReceiverContext060 Context;
        public readonly ulong MappingEpoch;
        public readonly PublicationDescriptor060 RequiredBaseline;
        public readonly int DeclaredCapacity;
        readonly OwnedBinding060[] bindings;
        /// <summary>
        /// Returns a copy, so callers cannot reorder or replace the bindings.
        /// </summary>
        public OwnedBinding060[] OwnedBindings { get { return (OwnedBinding060[])bindings.Clone(); } }
        public Welcome060(ReceiverContext060 context, ulong mappingEpoch, PublicationDescriptor060 requiredBaseline, int declaredCapacity, OwnedBinding060[] ownedBindings)
        {
            // The required baseline must be a FULL for the same context and mapping epoch, with
            // capacity 1 to 50 and one to four bindings.
            if (context == null || mappingEpoch == 0 || requiredBaseline == null || requiredBaseline.Kind != FrameKind060.Full || !requiredBaseline.Context.SameContext(context) ||
                requiredBaseline.MappingEpoch != mappingEpoch || declaredCapacity < 1 || declaredCapacity > 50 || ownedBindings == null || ownedBindings.Length < 1 || ownedBindings.Length > 4)
                throw new ContractException060("invalid_metadata");
            // Bindings must sit at the index of their own local slot, 0, 1, 2 in order, and each
            // global seat must be below the declared capacity.
            for (int slot = 0; slot < ownedBindings.Length; slot++)
                if (ownedBindings[slot] == null || ownedBindings[slot].LocalSlot != slot || ownedBindings[slot].GlobalSeat >= declaredCapacity) throw new ContractException060("invalid_metadata");
            // The owned-group digest ties the required baseline to exactly these bindings; any
            // change in a binding makes the digests differ.
            if (OwnedGroupDigest060.Compute(context, mappingEpoch, ownedBindings) != requiredBaseline.OwnedGroupDigest) throw new ContractException060("invalid_metadata");
            Context = context; MappingEpoch = mappingEpoch; RequiredBaseline = requiredBaseline; DeclaredCapacity = declaredCapacity; bindings = (OwnedBinding060[])ownedBindings.Clone();
        }
        public byte[] Encode()
        {
            var owned = new StringBuilder("[");
            for (int n = 0; n < bindings.Length; n++) { if (n != 0) owned.Append(','); owned.Append(bindings[n].Json()); }
            return ControlJson060.Bytes("{\"logicalKind\":\"Welcome\",\"context\":" + ControlJson060.Context(Context) + ",\"mappingEpoch\":" + ControlJson060.U(MappingEpoch) +
                ",\"declaredCapacity\":" + DeclaredCapacity + ",\"requiredBaseline\":" + ControlJson060.Descriptor(RequiredBaseline) + ",\"ownedBindings\":" + owned.Append(']') + "}");
        }
        /// <summary>
        /// Parsed fields are handed to the constructor, which runs every Welcome check again.
        /// </summary>
        public static Welcome060 Read(byte[] raw)
        {
            var r = new JsonObjectReader060(StrictJson060.Parse(raw, new JsonLimits060(4096, 12, 256, 512, 4, 32)));
            if (r.Required("logicalKind").AsString() != "Welcome") throw new ContractException060("invalid_metadata");
            var context = ReceiverContext060.Read(r.Required("context"));
            ulong mapping = r.Required("mappingEpoch").AsUInt64Decimal(1, ulong.MaxValue);
            int capacity = r.Required("declaredCapacity").AsInt32(1, 50);
            var baseline = PublicationDescriptor060.Read(r.Required("requiredBaseline"));
            var items = r.Required("ownedBindings").AsArray(4);
            var owned = new OwnedBinding060[items.Count];
            for (int n = 0; n < owned.Length; n++) owned[n] = OwnedBinding060.Read(items[n]);
            r.Complete();
            return new Welcome060(context, mapping, baseline, capacity, owned);
        }
    }

    public static partial class ControlJson060
    {
        internal static string Descriptor(PublicationDescriptor060 d)
        {
            // Any Kind other than Full is written as "Fast".
            return "{\"context\":" + Context(d.Context) + ",\"logicalKind\":" + Q(d.Kind == FrameKind060.Full ? "Full" : "Fast") + ",\"transferId\":" + U(d.TransferId) +
                ",\"publicationSequence\":" + U(d.PublicationSequence) + ",\"publicLength\":" + d.PublicLength + ",\"pocketLength\":" + d.PocketLength + ",\"totalBytes\":" + d.TotalBytes +
                ",\"publicSha256\":" + Q(d.PublicSha256) + ",\"pocketSha256\":" + Q(d.PocketSha256) + ",\"fullSha256\":" + Q(d.FullSha256) + ",\"baseline\":" + Baseline(d.Baseline) +
                ",\"mappingEpoch\":" + U(d.MappingEpoch) + ",\"ownedGroupDigest\":" + Q(d.OwnedGroupDigest) + "}";
        }
        /// <summary>
        /// The shared limits for AppliedAck, Recovery and owned-intent payloads, the same as the
        /// Welcome reader uses.
        /// </summary>
        internal static JsonValue060 Parse(byte[] raw) { return StrictJson060.Parse(raw, new JsonLimits060(4096, 12, 256, 512, 4, 32)); }
    }

    /// <summary>The client's answer to one complete publication: applied or not, with its edge receipts.</summary>
    public sealed class AppliedAck060
    {
        public readonly PublicationDescriptor060 Descriptor;
        public readonly bool Applied;
        public readonly ulong WorldRevision;
        readonly EdgeReceipt060[] receipts;
        public EdgeReceipt060[] EdgeReceipts { get { return (EdgeReceipt060[])receipts.Clone(); } }
        public AppliedAck060(PublicationDescriptor060 descriptor, bool applied, ulong worldRevision, EdgeReceipt060[] edgeReceipts)
        {
            // At most four edge receipts; a zero world revision is refused.
            if (descriptor == null || worldRevision == 0 || edgeReceipts == null || edgeReceipts.Length > 4) throw new ContractException060("invalid_metadata");
            Descriptor = descriptor; Applied = applied; WorldRevision = worldRevision; receipts = (EdgeReceipt060[])edgeReceipts.Clone();
        }
        public byte[] Encode()
        {
            var edges = new StringBuilder("[");
            // Receipts are written in array order, each with its local slot, epochs, life and
            // acknowledged observation ordinal.
            for (int n = 0; n < receipts.Length; n++)
            {
                var e = receipts[n]; if (n != 0) edges.Append(',');
                edges.Append("{\"localSlot\":" + e.LocalSlot + ",\"connectionEpoch\":" + ControlJson060.U(e.ConnectionEpoch) + ",\"mappingEpoch\":" + ControlJson060.U(e.MappingEpoch) +
                    ",\"life\":" + ControlJson060.N(e.Life) + ",\"edgeObservationAckOrdinal\":" + ControlJson060.U(e.Ordinal) + "}");
            }
            return ControlJson060.Bytes("{\"logicalKind\":\"AppliedAck\",\"descriptor\":" + ControlJson060.Descriptor(Descriptor) + ",\"applied\":" + (Applied ? "true" : "false") +
                ",\"worldRevision\":" + ControlJson060.U(WorldRevision) + ",\"edgeReceipts\":" + edges.Append(']') + "}");
        }
        public static AppliedAck060 Read(byte[] raw)
        {
            var r = new JsonObjectReader060(ControlJson060.Parse(raw));
            if (r.Required("logicalKind").AsString() != "AppliedAck") throw new ContractException060("invalid_metadata");
            var descriptor = PublicationDescriptor060.Read(r.Required("descriptor"));
            bool applied = r.Required("applied").AsBoolean();
            ulong revision = r.Required("worldRevision").AsUInt64Decimal(1, ulong.MaxValue);
            // At most four receipts are read, matching the constructor's limit.
            var items = r.Required("edgeReceipts").AsArray(4);
            var edges = new EdgeReceipt060[items.Count];
            for (int n = 0; n < edges.Length; n++) edges[n] = EdgeReceipt060.Read(items[n]);
            r.Complete();
            return new AppliedAck060(descriptor, applied, revision, edges);
        }
    }

    /// <summary>A request for a new FULL after a gap or a failed apply.</summary>
    public sealed class RecoveryRequest060
    {
        public readonly ReceiverContext060 Context;
        public readonly ulong MappingEpoch, WorldRevision;
        public readonly BaselineIdentity060 LastAppliedBaseline;
        public readonly string Reason;
        public RecoveryRequest060(ReceiverContext060 context, ulong mappingEpoch, BaselineIdentity060 lastAppliedBaseline, ulong worldRevision, string reason)
        {
            // The last applied baseline may be null when no FULL has been applied yet; it is then
            // written as JSON null.
            if (context == null || mappingEpoch == 0 || (reason != "ApplyFailed" && reason != "RevisionGap")) throw new ContractException060("invalid_metadata");
            Context = context; MappingEpoch = mappingEpoch; LastAppliedBaseline = lastAppliedBaseline; WorldRevision = worldRevision; Reason = reason;
        }
        public byte[] Encode()
        {
            return ControlJson060.Bytes("{\"logicalKind\":\"Recovery\",\"context\":" + ControlJson060.Context(Context) + ",\"mappingEpoch\":" + ControlJson060.U(MappingEpoch) +
                ",\"lastAppliedBaseline\":" + (LastAppliedBaseline == null ? "null" : ControlJson060.Baseline(LastAppliedBaseline)) + ",\"worldRevision\":" + ControlJson060.U(WorldRevision) +
                ",\"reason\":" + ControlJson060.Q(Reason) + "}");
        }
        public static RecoveryRequest060 Read(byte[] raw, ReceiverContext060 expected)
        {
            var r = new JsonObjectReader060(ControlJson060.Parse(raw));
            if (r.Required("logicalKind").AsString() != "Recovery") throw new ContractException060("invalid_metadata");
            var context = ReceiverContext060.Read(r.Required("context"));
            // A foreign context throws context_conflict before the rest is read; other shape
            // errors throw invalid_metadata.
            if (!context.SameContext(expected)) throw new ContractException060("context_conflict");
            ulong mapping = r.Required("mappingEpoch").AsUInt64Decimal(1, ulong.MaxValue);
            var baseline = r.Required("lastAppliedBaseline");
            // Zero is allowed here, since the receiver reports revision 0 before any apply.
            ulong revision = r.Required("worldRevision").AsUInt64Decimal(0, ulong.MaxValue);
            string reason = r.Required("reason").AsString();
            r.Complete();
            return new RecoveryRequest060(context, mapping, baseline.Kind == JsonKind060.Null ? null : BaselineIdentity060.Read(baseline), revision, reason);
        }
    }

    /// <summary>
    /// Dedicated side of publication delivery: each publication goes out as an offer followed by
    /// its chunks; a newer publication replaces one that has not started sending.
    /// </summary>
    public sealed class PublicationSender060
    {
        /// <summary>
        /// The window RemainingWriteSeconds counts down from the first sent packet of a
        /// publication.
        /// </summary>
        public const double DeliverySeconds = 10;
        readonly ReceiverContext060 context;
        readonly ulong mappingEpoch;
        /// <summary>
        /// The current publication's offer followed by its chunks, in send order.
        /// </summary>
        readonly Queue<byte[]> packets = new Queue<byte[]>();
        /// <summary>
        /// pending is the newest publication not yet started; sending is the one whose packets are
        /// queued.
        /// </summary>
        PublicationTransfer060 pending, sending;
        /// <summary>
        /// -1 until the first packet of the current publication is confirmed sent.
        /// </summary>
        double sendingStarted = -1;
        /// <summary>
        /// Descriptors whose last packet was sent, keyed by transfer id, until their AppliedAck
        /// arrives.
        /// </summary>
        readonly Dictionary<ulong, PublicationDescriptor060> delivered = new Dictionary<ulong, PublicationDescriptor060>();
        public BaselineIdentity060 AppliedBaseline { get; private set; }
        public bool InitialFullApplied { get; private set; }
        public PublicationSender060(ReceiverContext060 context, ulong mappingEpoch)
        {
            if (context == null || mappingEpoch == 0) throw new ContractException060("invalid_metadata");
            this.context = context; this.mappingEpoch = mappingEpoch;
        }
        public static byte[] Payload(byte[] packet)
        {
            // A packet must hold at least one payload byte after the header.
            if (packet == null || packet.Length <= FrameHeader060.Bytes) throw new FormatException("Frame payload");
            var payload = new byte[packet.Length - FrameHeader060.Bytes];
            Buffer.BlockCopy(packet, FrameHeader060.Bytes, payload, 0, payload.Length);
            return payload;
        }
        public void Publish(PublicationTransfer060 publication)
        {
            if (publication == null || !publication.Descriptor.Context.SameContext(context) || publication.Descriptor.MappingEpoch != mappingEpoch)
                throw new ContractException060("context_conflict");
            // A newer publication replaces an unstarted one; one already started keeps sending.
            pending = publication;
        }
        void Start(PublicationTransfer060 publication)
        {
            sending = publication; sendingStarted = -1; packets.Clear();
            var d = publication.Descriptor;
            packets.Enqueue(FrameFactory060.Control(context, FrameKind060.ServerPublicationOffer, d.TransferId, ControlJson060.Offer(d), TransportDirection060.DedicatedToClient));
            foreach (var chunk in FrameFactory060.Chunks(context, d.Kind, d.TransferId, publication.Bytes())) packets.Enqueue(chunk);
        }
        public byte[] NextPacket(double now)
        {
            // A pending publication starts only once every packet of the previous one has been
            // sent.
            if (packets.Count == 0 && pending != null) { Start(pending); pending = null; }
            // Returns a copy of the head without removing it; the caller sends it and then calls
            // Sent with the same bytes.
            return packets.Count == 0 ? null : (byte[])packets.Peek().Clone();
        }
        public void Sent(byte[] packet, double now)
        {
            // Sent must confirm the head byte for byte, so packets are confirmed strictly in queue
            // order.
            if (packets.Count == 0 || !ExactHash060.EqualBytes(packets.Peek(), packet)) throw new ContractException060("invalid_metadata");
            if (sendingStarted < 0) sendingStarted = now;
            packets.Dequeue();
            // After the last chunk the publication waits in delivered for its acknowledgement.
            if (packets.Count == 0 && sending != null) { delivered[sending.Descriptor.TransferId] = sending.Descriptor; sending = null; sendingStarted = -1; }
        }
        /// <summary>
        /// Before the first sent packet the full 10 remain; started at 3.0 and asked at 7.5, 5.5
        /// remain, and the value goes negative past the deadline.
        /// </summary>
        public double RemainingWriteSeconds(double now) { return sendingStarted < 0 ? DeliverySeconds : DeliverySeconds - (now - sendingStarted); }
        public AppliedAck060 Acknowledge(byte[] packet, double now)
        {
            var ack = AppliedAck060.Read(Payload(packet));
            // The ack's descriptor must equal a delivered one exactly; it is then removed, so a
            // second ack for the same transfer throws.
            if (!delivered.TryGetValue(ack.Descriptor.TransferId, out var sent) || !sent.Same(ack.Descriptor)) throw new ContractException060("context_conflict");
            delivered.Remove(ack.Descriptor.TransferId);
            // Only an applied FULL moves the baseline; an applied Fast or a refused publication
            // leaves it as it was.
            if (ack.Applied && sent.Kind == FrameKind060.Full) { AppliedBaseline = sent.Baseline; InitialFullApplied = true; }
            return ack;
        }
        public RecoveryRequest060 Recover(byte[] packet)
        {
            var request = RecoveryRequest060.Read(Payload(packet), context);
            // The request must match this sender's context and mapping epoch before anything
            // queued is dropped.
            if (request.MappingEpoch != mappingEpoch) throw new ContractException060("context_conflict");
            CancelForRecovery();
            return request;
        }
        /// <summary>
        /// Drops queued, pending and in-flight publications; delivered ones stay, so their acks can
        /// still be accepted.
        /// </summary>
        public void CancelForRecovery() { packets.Clear(); pending = null; sending = null; sendingStarted = -1; }
    }

    /// <summary>
    /// Client side of publication delivery: takes an offer, gathers its chunks, hands the complete
    /// publication to the native apply and answers with an AppliedAck.
    /// </summary>
    public sealed class PublicationReceiver060
    {
        /// <summary>
        /// Reassembly is limited to 10 from the offer; recovery requests are spaced at least 1
        /// apart.
        /// </summary>
        public const double ReassemblySeconds = 10, RecoverySpacingSeconds = 1;
        readonly ReceiverContext060 context;
        readonly ulong mappingEpoch;
        readonly PublicationDescriptor060 requiredBaseline;
        /// <summary>
        /// The descriptor being reassembled; null when no publication is in progress.
        /// </summary>
        PublicationDescriptor060 offered;
        byte[] buffer;
        bool[] chunks;
        int missing;
        /// <summary>
        /// lastRecovery starts at negative infinity so the first recovery request always goes out.
        /// </summary>
        double offeredAt = -1, lastRecovery = double.NegativeInfinity;
        /// <summary>
        /// The world revision of the last applied publication, reported in recovery requests.
        /// </summary>
        ulong lastRevision;
        /// <summary>
        /// Set by Cancel and never cleared; Offer and Chunk throw afterwards.
        /// </summary>
        bool cancelled;
        /// <summary>
        /// Must be set before the last chunk of a publication arrives; otherwise Chunk throws
        /// dependency_unavailable.
        /// </summary>
        public Func<CompositeForApply060, NativeApplyReceipt060> RequiredNativeApply;
        public bool HasBaseline { get; private set; }
        public BaselineIdentity060 AppliedBaseline { get; private set; }
        public uint LastAppliedTick { get; private set; }
        public bool LastAppliedClockRunning { get; private set; }
        public PublicationReceiver060(ReceiverContext060 context, ulong mappingEpoch, PublicationDescriptor060 requiredBaseline)
        {
            if (context == null || mappingEpoch == 0 || requiredBaseline == null) throw new ContractException060("invalid_metadata");
            this.context = context; this.mappingEpoch = mappingEpoch; this.requiredBaseline = requiredBaseline;
        }
        public static void HeaderContext(FrameHeader060 header, ReceiverContext060 context)
        {
            // Every routing field of the header must equal the context, and the 32-byte contract
            // hash must equal the context's hash as lowercase hex.
            if (header == null || context == null || header.RoomId != context.RoomId || header.Generation != context.Generation || header.LevelEpoch != context.LevelEpoch ||
                header.WorldId != context.WorldInstanceId || ExactHash060.Sha256(header.ContractHash) == null ||
                !string.Equals(Hex(header.ContractHash), context.ContractSha256, StringComparison.Ordinal))
                throw new ContractException060("context_conflict");
        }
        /// <summary>
        /// Two lowercase hex digits per byte, matching the form of ContractSha256.
        /// </summary>
        static string Hex(byte[] bytes) { var text = new StringBuilder(64); foreach (byte b in bytes) text.Append(b.ToString("x2", CultureInfo.InvariantCulture)); return text.ToString(); }
        public void Offer(FrameHeader060 header, byte[] body, double now)
        {
            if (cancelled) throw new ContractException060("context_conflict");
            var d = ControlJson060.ReadOffer(body);
            // The offer's transfer id must equal the one in the frame header carrying it.
            if (!d.Context.SameContext(context) || d.MappingEpoch != mappingEpoch || d.TransferId != header.TransferId) throw new ContractException060("context_conflict");
            // Until the required baseline is applied only that exact FULL is accepted; a Fast frame
            // needs the baseline it names to be the applied one.
            if (!HasBaseline && !d.Same(requiredBaseline)) throw new ContractException060("recovery_required");
            if (d.Kind == FrameKind060.Fast && (AppliedBaseline == null || !AppliedBaseline.Same(d.Baseline))) throw new ContractException060("recovery_required");
            // A new offer silently replaces a half-received one. The chunk count is a ceiling:
            // 70000 bytes need 3 chunks.
            offered = d; buffer = new byte[d.TotalBytes]; chunks = new bool[(d.TotalBytes + FrameFactory060.ChunkBytes - 1) / FrameFactory060.ChunkBytes]; missing = chunks.Length; offeredAt = now;
        }
        public AppliedAck060 Chunk(FrameHeader060 header, byte[] body, double now)
        {
            // The chunk must belong to the offered transfer and kind, carry the same total, start
            // on a 32768-byte boundary and hold exactly the payload its header declares.
            if (cancelled || offered == null || header.TransferId != offered.TransferId || header.Kind != offered.Kind || header.TotalBytes != (uint)offered.TotalBytes ||
                header.Offset % FrameFactory060.ChunkBytes != 0 || body.Length != header.PayloadBytes)
                throw new ContractException060("recovery_required");
            // An offset of 65536 is chunk 2.
            int index = (int)(header.Offset / FrameFactory060.ChunkBytes);
            // A repeated chunk throws instead of being ignored.
            if (chunks[index]) throw new ContractException060("invalid_metadata");
            chunks[index] = true; missing--;
            Buffer.BlockCopy(body, 0, buffer, (int)header.Offset, body.Length);
            if (missing > 0) return null;
            // The offer is cleared before the apply, so a throwing apply leaves no half-finished
            // reassembly behind.
            var d = offered; offered = null; offeredAt = -1;
            // CompositeForApply060 checks the lengths and hashes again and throws on any mismatch.
            var composite = new CompositeForApply060(d, buffer); buffer = null;
            if (RequiredNativeApply == null) throw new ContractException060("dependency_unavailable");
            NativeApplyReceipt060 receipt = RequiredNativeApply(composite);
            if (receipt == null) throw new ContractException060("dependency_unavailable");
            // A refused apply still produces an AppliedAck with applied false, and leaves the
            // baseline, revision and tick unchanged.
            if (receipt.Applied)
            {
                // Only a FULL sets the baseline; a Fast publication only moves the revision, tick
                // and clock state.
                if (d.Kind == FrameKind060.Full) { AppliedBaseline = d.Baseline; HasBaseline = true; }
                lastRevision = receipt.WorldRevision; LastAppliedTick = receipt.Tick; LastAppliedClockRunning = receipt.ClockRunning;
            }
            return new AppliedAck060(d, receipt.Applied, receipt.WorldRevision, receipt.EdgeReceipts);
        }
        public RecoveryRequest060 RequestRecovery(string reason, double now)
        {
            // The reassembly is dropped even when the request itself is held back by the spacing.
            offered = null; buffer = null; offeredAt = -1;
            // With the last request at 4.2, a request at 4.9 returns null and one at 5.2 goes out.
            if (now - lastRecovery < RecoverySpacingSeconds) return null;
            lastRecovery = now;
            return new RecoveryRequest060(context, mappingEpoch, AppliedBaseline, lastRevision, reason);
        }
        /// <summary>
        /// Only reports the timeout; the caller decides what follows, such as a recovery request.
        /// </summary>
        public bool TimedOut(double now) { return offered != null && offeredAt >= 0 && now - offeredAt >= ReassemblySeconds; }
        /// <summary>
        /// Permanent: the receiver refuses every later offer and chunk.
        /// </summary>
        public void Cancel() { cancelled = true; offered = null; buffer = null; }
    }

    /// <summary>The fixed 70-byte 0.60 input (the same layout as OnlineInputCodec).</summary>
    public readonly struct RawInput70Value060
    {
        public readonly Guid Room; public readonly uint Generation, Level, Life, Sequence, Tick; public readonly ushort WireIndex;
        public readonly float Move, AimX, AimY; public readonly InputButtons060 Buttons; public readonly ulong ConnectionEpoch, MappingEpoch;
        public RawInput70Value060(Guid room, uint generation, uint level, uint life, uint sequence, uint tick, ushort wireIndex, float move, float aimX, float aimY, InputButtons060 buttons, ulong connectionEpoch, ulong mappingEpoch)
        { Room = room; Generation = generation; Level = level; Life = life; Sequence = sequence; Tick = tick; WireIndex = wireIndex; Move = move; AimX = aimX; AimY = aimY; Buttons = buttons; ConnectionEpoch = connectionEpoch; MappingEpoch = mappingEpoch; }
    }
    public static class RawInput70Codec060
    {
        public static byte[] Encode(RawInput70Value060 v)
        {
            try
            {
                // Delegates to OnlineInputCodec with the wire index as its Seat; codec errors
                // become invalid_metadata.
                return OnlineInputCodec.Encode(new OnlineInput { Room = v.Room, Generation = v.Generation, Level = v.Level, Life = v.Life, Sequence = v.Sequence, Tick = v.Tick, Seat = v.WireIndex, Move = v.Move, AimX = v.AimX, AimY = v.AimY, Buttons = (OnlineButtons)v.Buttons, ConnectionEpoch = v.ConnectionEpoch, MappingEpoch = v.MappingEpoch });
            }
            catch (InvalidDataException) { throw new ContractException060("invalid_metadata"); }
        }
        public static RawInput70Value060 Decode(byte[] raw)
        {
            OnlineInput i;
            try { i = OnlineInputCodec.Decode(raw); }
            catch (InvalidDataException) { throw new ContractException060("invalid_metadata"); }
            // Buttons are cast between the two flag enums, so their bit values must stay equal.
            return new RawInput70Value060(i.Room, i.Generation, i.Level, i.Life, i.Sequence, i.Tick, i.Seat, i.Move, i.AimX, i.AimY, (InputButtons060)i.Buttons, i.ConnectionEpoch, i.MappingEpoch);
        }
    }

    /// <summary>One button edge as the room saw it: pending, coalesced, sampled, processed, expired or invalidated.</summary>
    public sealed class EdgeObservation060
    {
        public readonly ulong ObservationOrdinal; public readonly uint Sequence; public readonly ushort Bit; public readonly string Disposition, Cause;
        public readonly uint? CoalescedIntoSequence, SampledServerTick, ProcessedServerTick;
        public EdgeObservation060(ulong ordinal, uint sequence, ushort bit, string disposition, uint? coalescedIntoSequence, uint? sampledServerTick, uint? processedServerTick, string cause)
        { ObservationOrdinal = ordinal; Sequence = sequence; Bit = bit; Disposition = disposition; CoalescedIntoSequence = coalescedIntoSequence; SampledServerTick = sampledServerTick; ProcessedServerTick = processedServerTick; Cause = cause; }
    }

    /// <summary>The room's account of one seat's inputs: accepted, sampled and processed sequences and the edge window.</summary>
    public sealed class ProcessedInputState060
    {
        public readonly uint AcceptedSequence, SampledSequence, SampledServerTick, ProcessedSequence; public readonly string Disposition;
        public readonly bool EdgeWindowTruncated; public readonly ulong EdgeWindowFirstOrdinal, EdgeWindowLastOrdinal;
        readonly EdgeObservation060[] observations;
        public EdgeObservation060[] EdgeObservations { get { return (EdgeObservation060[])observations.Clone(); } }
        public ProcessedInputState060(uint accepted, uint sampled, uint sampledServerTick, uint processed, string disposition, bool truncated, ulong first, ulong last, EdgeObservation060[] edgeObservations)
        {
            AcceptedSequence = accepted; SampledSequence = sampled; SampledServerTick = sampledServerTick; ProcessedSequence = processed; Disposition = disposition;
            // A null observation list becomes empty, and the array is copied so callers cannot
            // change it.
            EdgeWindowTruncated = truncated; EdgeWindowFirstOrdinal = first; EdgeWindowLastOrdinal = last; observations = (EdgeObservation060[])(edgeObservations ?? new EdgeObservation060[0]).Clone();
        }
    }

    /// <summary>
    /// Client copy of sent raw inputs, per slot, until the room reports them processed; an exact
    /// retry resends the same bytes once, within 2 seconds of the first send.
    /// </summary>
    public sealed class ClientInputRetention060
    {
        /// <summary>
        /// Attempts starts at 1 for the first send, so one exact retry is allowed.
        /// </summary>
        sealed class Retained { public byte[] Raw; public double SentAt; public int Attempts = 1; }
        /// <summary>
        /// One table per local slot 0 to 3, keyed by input sequence; a slot outside that range
        /// throws.
        /// </summary>
        readonly Dictionary<uint, Retained>[] slots = { new Dictionary<uint, Retained>(), new Dictionary<uint, Retained>(), new Dictionary<uint, Retained>(), new Dictionary<uint, Retained>() };
        public void Reset() { foreach (var slot in slots) slot.Clear(); }
        public void ResetSlot(int slot) { slots[slot].Clear(); }
        public void Retain(int slot, byte[] raw, double now)
        {
            // Decoding both checks the 70-byte input and yields its sequence.
            uint sequence = RawInput70Codec060.Decode(raw).Sequence;
            // At most 128 unresolved inputs per slot; the count is checked before the insert.
            if (slots[slot].Count >= 128) throw new ContractException060("rate_limited");
            // Retaining a sequence again replaces the entry, with a new send time and attempts
            // reset to 1.
            slots[slot][sequence] = new Retained { Raw = (byte[])raw.Clone(), SentAt = now };
        }
        public byte[] Retry(int slot, uint sequence, double now)
        {
            // Sent at 10.0, a retry at 11.5 returns the bytes and uses up the attempt; a second
            // retry, or any retry at 12.0 or later, returns null.
            if (!slots[slot].TryGetValue(sequence, out var kept) || kept.Attempts >= 2 || now - kept.SentAt >= 2) return null;
            kept.Attempts++;
            return (byte[])kept.Raw.Clone();
        }
        public void Observe(int slot, ProcessedInputState060 observed)
        {
            // Sequences are collected first because a Dictionary cannot be changed while its keys
            // are enumerated.
            var resolved = new List<uint>();
            // Every sequence at or below the room's processed sequence counts as resolved.
            foreach (var sequence in slots[slot].Keys) if (sequence <= observed.ProcessedSequence) resolved.Add(sequence);
            foreach (var sequence in resolved) slots[slot].Remove(sequence);
        }
        public bool HasUnresolved(int slot, uint sequence) { return slots[slot].ContainsKey(sequence); }
    }

    /// <summary>An owned Personal or Construction intent of one bound seat.</summary>
    public sealed class OwnedIntent060
    {
        static readonly string[] PersonalActions = { "Retry", "EquipItem", "DiscardItem" };
        public readonly ReceiverContext060 Context; public readonly ulong MappingEpoch; public readonly OwnedBinding060 Binding;
        public readonly uint Sequence, ClientTick; public readonly string Action, Material; public readonly FrameKind060 Kind;
        public OwnedIntent060(ReceiverContext060 context, ulong mappingEpoch, OwnedBinding060 binding, uint sequence, uint clientTick, string action, string material = null)
        {
            // "Build" is the only construction action and needs Wood, Stone or Metal; the three
            // personal actions need a null material.
            bool construction = action == "Build";
            if (context == null || mappingEpoch == 0 || binding == null || sequence == 0 || (construction ? material != "Wood" && material != "Stone" && material != "Metal" : Array.IndexOf(PersonalActions, action) < 0 || material != null))
                throw new ContractException060("invalid_metadata");
            Context = context; MappingEpoch = mappingEpoch; Binding = binding; Sequence = sequence; ClientTick = clientTick; Action = action; Material = material;
            // The frame kind follows from the action, not from a parameter.
            Kind = construction ? FrameKind060.Construction : FrameKind060.Personal;
        }
        public byte[] Encode()
        {
            // logicalKind is the kind's enum name, the same text Read compares against.
            return ControlJson060.Bytes("{\"logicalKind\":" + ControlJson060.Q(Kind.ToString()) + ",\"context\":" + ControlJson060.Context(Context) + ",\"mappingEpoch\":" + ControlJson060.U(MappingEpoch) +
                ",\"binding\":" + Binding.Json() + ",\"sequence\":" + ControlJson060.N(Sequence) + ",\"clientTick\":" + ControlJson060.N(ClientTick) + ",\"action\":" + ControlJson060.Q(Action) +
                ",\"material\":" + (Material == null ? "null" : ControlJson060.Q(Material)) + "}");
        }
        public static OwnedIntent060 Read(byte[] raw, FrameKind060 kind, ReceiverContext060 expected)
        {
            var r = new JsonObjectReader060(ControlJson060.Parse(raw));
            // The logical kind must match the frame kind the caller expects.
            if (r.Required("logicalKind").AsString() != kind.ToString()) throw new ContractException060("invalid_metadata");
            var context = ReceiverContext060.Read(r.Required("context"));
            if (!context.SameContext(expected)) throw new ContractException060("context_conflict");
            ulong mapping = r.Required("mappingEpoch").AsUInt64Decimal(1, ulong.MaxValue);
            var binding = OwnedBinding060.Read(r.Required("binding"));
            uint sequence = r.Required("sequence").AsUInt32(1, uint.MaxValue), tick = r.Required("clientTick").AsUInt32(0, uint.MaxValue);
            string action = r.Required("action").AsString();
            var material = r.Required("material");
            r.Complete();
            var intent = new OwnedIntent060(context, mapping, binding, sequence, tick, action, material.Kind == JsonKind060.Null ? null : material.AsString());
            // The kind derived from the action must match too, so a Build inside a Personal frame
            // is refused.
            if (intent.Kind != kind) throw new ContractException060("invalid_metadata");
            return intent;
        }
    }
}
