/*
 * Moves room snapshots and socket packets between the dedicated host and the client. A sender
 * encodes a snapshot with OnlineSnapshotWireCodec.Encode (gzip of Unity JSON), cuts it with
 * SnapshotPackets.Split under a nonzero transfer id, and the client feeds each slice to
 * SnapshotReceiver.Add, then decodes the finished frame with Decode using the same full flag.
 * CrossPlatformSocket runs the WebSocket on background tasks and hands packets to Unity's main
 * thread through a concurrent inbox and a bounded outbox. A session counter, bumped by Connect and
 * Stop, keeps a stopped connection's loop from delivering packets or setting the close reason.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Syvotix.Online;
using UnityEngine;

namespace Syvotix.Online
{
    /// <summary>
    /// First byte of every room packet. Inputs start with their ushort version 2, personal commands
    /// with 5, construction commands with 7, audio batches with 6 and applied-FULL confirmations
    /// with 8; the values below stay clear of those.
    /// </summary>
    public enum OnlineBarrierKind : byte { Current = 1, Dynamic = 4 }

    /// <summary>The same packet kinds as the dedicated host names them.</summary>
    public static class NetworkProtocol
    {
        /// <summary>
        /// Welcome is 3 here and in OnlineTransportKind; the other members take their values from
        /// the codecs' Kind constants, so the enum follows the codecs.
        /// </summary>
        public enum Packet : byte
        {
            Welcome = 3,
            PersonalCommand = PersonalCommandCodec.Kind,
            ConstructionCommand = ConstructionCommandCodec.Kind,
            CampaignAppliedFull = CampaignAppliedFullCodec060.Kind
        }
    }

    /// <summary>
    /// A frame is cut into slices of at most 32768 bytes, each behind a 13-byte header:
    /// kind 1 + transfer 4 + index 2 + count 2 + total 4.
    /// </summary>
    public static class SnapshotPackets
    {
        /// <summary>
        /// 4194304 bytes is exactly 128 slices of 32768, so the slice count and index always fit
        /// the 2-byte header fields.
        /// </summary>
        public const int HeaderBytes = 13, SliceBytes = 32768, MaxFrameBytes = 4194304;
        public static IEnumerable<byte[]> Split(byte[] frame, uint transfer)
        {
            // Transfer 0 is refused because SnapshotReceiver throws on id 0 and treats 0 as
            // "nothing completed yet". As an iterator, this check runs on the first MoveNext, not
            // when Split is called.
            if (frame == null || frame.Length < 1 || frame.Length > MaxFrameBytes || transfer == 0)
                throw new InvalidDataException("Snapshot frame");
            // Ceiling division: a 70000-byte frame gives (70000 + 32767) / 32768 = 3 slices.
            int count = (frame.Length + SliceBytes - 1) / SliceBytes;
            for (int index = 0; index < count; index++)
            {
                // Every slice but the last is full; for 70000 bytes the lengths are 32768, 32768
                // and 70000 - 65536 = 4464.
                int offset = index * SliceBytes, length = Math.Min(SliceBytes, frame.Length - offset);
                byte[] slice = new byte[HeaderBytes + length];
                slice[0] = (byte)OnlineBarrierKind.Current;
                // BitConverter writes in the machine's byte order, and SnapshotReceiver reads with
                // BitConverter too, so both ends must share that order. The spans are sized
                // exactly, so the writes succeed.
                BitConverter.TryWriteBytes(new Span<byte>(slice, 1, 4), transfer);
                BitConverter.TryWriteBytes(new Span<byte>(slice, 5, 2), (ushort)index);
                BitConverter.TryWriteBytes(new Span<byte>(slice, 7, 2), (ushort)count);
                BitConverter.TryWriteBytes(new Span<byte>(slice, 9, 4), (uint)frame.Length);
                Buffer.BlockCopy(frame, offset, slice, HeaderBytes, length);
                // Each slice is a fresh array, so the caller may keep or send it without copying.
                yield return slice;
            }
        }
    }

    /// <summary>
    /// Reassembles one transfer at a time. A slice of a newer transfer replaces an unfinished older
    /// one; slices of older or already completed transfers are ignored; a transfer that stays
    /// incomplete for 10 seconds is dropped.
    /// </summary>
    public sealed class SnapshotReceiver
    {
        /// <summary>
        /// Id of the transfer being assembled; only meaningful while frame is non-null.
        /// </summary>
        private uint transfer;
        private byte[] frame;
        private bool[] received;
        /// <summary>
        /// Count of slices still missing; the frame completes when it reaches zero.
        /// </summary>
        private int remaining;
        /// <summary>
        /// Time of the transfer's first slice, in the same units as the now argument.
        /// </summary>
        private double started;
        /// <summary>
        /// Ids at or below this are ignored, so transfer ids must rise from one frame to the next.
        /// </summary>
        public uint LastCompletedTransfer { get; private set; }

        public void Reset() { transfer = 0; frame = null; received = null; remaining = 0; LastCompletedTransfer = 0; }

        /// <summary>
        /// Returns true only when the last missing slice arrives, with the whole frame in complete.
        /// Malformed headers throw; stale, duplicate or not-yet-final slices return false.
        /// </summary>
        public bool Add(byte[] packet, double now, out byte[] complete)
        {
            complete = null;
            if (packet == null || packet.Length <= SnapshotPackets.HeaderBytes || packet[0] != (byte)OnlineBarrierKind.Current)
                throw new InvalidDataException("Snapshot packet");
            uint id = BitConverter.ToUInt32(packet, 1);
            int index = BitConverter.ToUInt16(packet, 5), count = BitConverter.ToUInt16(packet, 7);
            // The total is clamped before the int cast so a huge field, such as 0xFFFFFFFF, fails
            // the MaxFrameBytes check instead of turning negative.
            int total = (int)Math.Min(BitConverter.ToUInt32(packet, 9), int.MaxValue);
            int length = packet.Length - SnapshotPackets.HeaderBytes;
            // Each slice must agree with its own header. For total 70000, count must be 3, and
            // index 2 must carry min(32768, 70000 - 65536) = 4464 bytes.
            if (id == 0 || count < 1 || index >= count || total < 1 || total > SnapshotPackets.MaxFrameBytes ||
                count != (total + SnapshotPackets.SliceBytes - 1) / SnapshotPackets.SliceBytes ||
                length != Math.Min(SnapshotPackets.SliceBytes, total - index * SnapshotPackets.SliceBytes))
                throw new InvalidDataException("Snapshot slice");
            // The timeout runs only when a further slice arrives: a partial frame older than 10 is
            // dropped before the new slice is considered.
            if (frame != null && now - started > 10) frame = null;
            // Late copies of an already delivered transfer are ignored here without touching the
            // frame in progress.
            if (id <= LastCompletedTransfer) return false;
            // A newer id discards the unfinished frame. With no frame in progress, any id above
            // LastCompletedTransfer starts fresh, including one older than a transfer dropped by
            // the timeout.
            if (frame == null || id > transfer)
            {
                transfer = id; frame = new byte[total]; received = new bool[count]; remaining = count; started = now;
            }
            else if (id < transfer) return false;
            // A slice with the current id but a different total or count throws rather than mixing
            // two shapes.
            if (frame.Length != total || received.Length != count) throw new InvalidDataException("Snapshot slice shape");
            if (received[index]) return false;
            received[index] = true; remaining--;
            Buffer.BlockCopy(packet, SnapshotPackets.HeaderBytes, frame, index * SnapshotPackets.SliceBytes, length);
            if (remaining > 0) return false;
            // The buffer itself goes to the caller and the receiver forgets it, so the caller owns
            // the array.
            complete = frame; LastCompletedTransfer = transfer; frame = null; received = null;
            return true;
        }
    }

    /// <summary>Room snapshots on the wire: Unity JSON of the snapshot, gzip-compressed.</summary>
    public static class OnlineSnapshotWireCodec
    {
        /// <summary>
        /// 64 MiB bound on the decompressed JSON text.
        /// </summary>
        private const int MaxJsonBytes = 64 * 1048576;
        [Serializable] private sealed class PortalCandidate060
        {
            public OnlineRoomSnapshot snapshot;
            public OnlinePortalInventoryReadonly060 inventory;
        }

        /// <summary>
        /// The full flag only demands a world here; a non-full encode still serializes whatever
        /// world the state holds.
        /// </summary>
        public static byte[] Encode(OnlineRoomSnapshot state, bool full)
        {
            if (state == null || (full && state.world == null)) throw new InvalidDataException("Snapshot state");
            return Compress(JsonUtility.ToJson(state));
        }

        public static OnlineRoomSnapshot Decode(byte[] bytes, bool full)
        {
            OnlineRoomSnapshot state = JsonUtility.FromJson<OnlineRoomSnapshot>(Decompress(bytes));
            if (state == null || (full && state.world == null)) throw new InvalidDataException("Snapshot state");
            // Non-full decodes drop the world, so a partial snapshot never carries one to the
            // caller.
            if (!full) state.world = null;
            Absent(state);
            return state;
        }

        /// <summary>
        /// Unity's JsonUtility writes a null object field as an empty object; the parts of a
        /// snapshot that may be absent (the world's liquid, the campaign start facts) come back as
        /// absent when they were sent empty.
        /// </summary>
        private static void Absent(OnlineRoomSnapshot state)
        {
            // The liquid counts as absent only when both dimensions are zero and it has no cells.
            var liquid = state.world?.liquid;
            if (liquid != null && liquid.Width == 0 && liquid.Height == 0 && (liquid.Cells == null || liquid.Cells.Length == 0))
                state.world.liquid = null;
            if (state.campaignStart060 != null && string.IsNullOrEmpty(state.campaignStart060.phase)) state.campaignStart060 = null;
        }

        internal static byte[] EncodePortalReadonlyCandidate060(OnlineRoomSnapshot state, OnlinePortalInventoryReadonly060 inventory,
            OnlinePortalSelectedDescriptor060 descriptor, bool full)
        {
            if (state == null || inventory == null || descriptor == null || (full && state.world == null))
                throw new InvalidDataException("Portal candidate");
            // The serialization marker 2 is set on the value CopyForWire returns, and
            // DecodePortalReadonlyCandidate060 refuses any candidate without it.
            OnlineRoomSnapshot copy = state.CopyForWire();
            copy.snapshotSerialization = 2;
            return Compress(JsonUtility.ToJson(new PortalCandidate060 { snapshot = copy, inventory = inventory }));
        }

        internal static bool DecodePortalReadonlyCandidate060(byte[] bytes, OnlinePortalSelectedDescriptor060 descriptor, bool full,
            out OnlineRoomSnapshot state, out OnlinePortalInventoryReadonly060 inventory)
        {
            state = null; inventory = null;
            if (descriptor == null) return false;
            PortalCandidate060 candidate = JsonUtility.FromJson<PortalCandidate060>(Decompress(bytes));
            // Shape problems give false instead of throwing; bad gzip, bad UTF-8 or the size bound
            // in Decompress still throw.
            if (candidate?.snapshot == null || candidate.inventory == null || candidate.snapshot.snapshotSerialization != 2 ||
                (full && candidate.snapshot.world == null)) return false;
            state = candidate.snapshot; inventory = candidate.inventory; Absent(state);
            return true;
        }

        private static byte[] Compress(string json)
        {
            using (var output = new MemoryStream())
            {
                // leaveOpen keeps the MemoryStream usable after the gzip stream is disposed;
                // disposing it writes the gzip trailer, so ToArray must come after this block.
                using (var zip = new GZipStream(output, CompressionLevel.Fastest, true))
                {
                    // No BOM, and invalid text such as a lone surrogate throws instead of being
                    // replaced.
                    byte[] raw = new UTF8Encoding(false, true).GetBytes(json);
                    zip.Write(raw, 0, raw.Length);
                }
                return output.ToArray();
            }
        }

        private static string Decompress(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 1) throw new InvalidDataException("Snapshot bytes");
            using (var zip = new GZipStream(new MemoryStream(bytes, false), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                byte[] buffer = new byte[81920]; int read;
                while ((read = zip.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The bound is checked before each write, so a small compressed input cannot
                    // expand memory past 64 MiB.
                    if (output.Length + read > MaxJsonBytes) throw new InvalidDataException("Snapshot bound");
                    output.Write(buffer, 0, read);
                }
                // GetBuffer avoids a copy; the length limits decoding to the written bytes, since
                // the buffer may be larger.
                return new UTF8Encoding(false, true).GetString(output.GetBuffer(), 0, (int)output.Length);
            }
        }
    }

}

namespace Syvotix.Networking
{
    /// <summary>Server-to-client packet kinds as the client reads them.</summary>
    public enum OnlineTransportKind : byte
    {
        Welcome = NetworkProtocol.Packet.Welcome,
        AudioEvent = AudioEventCodec.Kind,
        DynamicState = OnlineBarrierKind.Dynamic,
        Snapshot = OnlineBarrierKind.Current
    }

    /// <summary>
    /// The client's WebSocket. It connects, sends the admission text as the first message, and then
    /// exchanges binary messages; received packets and the close reason are raised on the main
    /// thread from Update.
    /// </summary>
    public sealed class CrossPlatformSocket : MonoBehaviour
    {
        /// <summary>
        /// Raised from Update on the main thread, once per received binary message.
        /// </summary>
        public event Action<byte[]> Packet;
        public event Action<string> Closed;

        /// <summary>
        /// Filled by the background receive loop, drained by Update.
        /// </summary>
        private readonly ConcurrentQueue<byte[]> inbox = new ConcurrentQueue<byte[]>();
        /// <summary>
        /// Recreated for every connection; Stop completes and drops it.
        /// </summary>
        private BlockingCollection<byte[]> outbox;
        private ClientWebSocket socket;
        private CancellationTokenSource cancel;
        private string closeReason;
        /// <summary>
        /// Captured by each Run; a loop whose value no longer matches neither enqueues packets nor
        /// sets closeReason.
        /// </summary>
        private int session;

        public bool Open => socket != null && socket.State == WebSocketState.Open && closeReason == null;

        public void Connect(string url, string firstTextMessage)
        {
            // The host override is applied before the scheme check, so a replaced address must
            // itself be ws or wss.
            url = Syvotix.Online.Client.OnlineHostOverride.Socket(url);
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "ws" && uri.Scheme != "wss"))
                throw new ArgumentException("WebSocket address required");
            // Stop bumps the session so the previous loop goes quiet; Connect bumps it again for
            // the new one.
            Stop();
            closeReason = null;
            int current = ++session;
            cancel = new CancellationTokenSource();
            socket = new ClientWebSocket();
            // Bound 256: TryAdd returns false at once when 256 packets wait, so Send drops rather
            // than blocks.
            outbox = new BlockingCollection<byte[]>(new ConcurrentQueue<byte[]>(), 256);
            // Started without await; Run catches its own failures and reports them through
            // closeReason.
            Run(current, uri, Encoding.UTF8.GetBytes(firstTextMessage ?? ""), socket, outbox, cancel.Token);
        }

        public bool Send(byte[] packet)
        {
            if (packet == null || packet.Length == 0 || closeReason != null || outbox == null || outbox.IsAddingCompleted) return false;
            // The clone lets the caller reuse its buffer at once. TryAdd throws
            // InvalidOperationException if Stop completed adding in the meantime.
            try { return outbox.TryAdd((byte[])packet.Clone()); }
            catch (InvalidOperationException) { return false; }
        }

        public void Stop()
        {
            // Bumped first so the running loop's finally cannot overwrite closeReason with
            // "Stopped". closeReason itself is left as it was.
            session++;
            try { cancel?.Cancel(); } catch (ObjectDisposedException) { }
            try { outbox?.CompleteAdding(); } catch (ObjectDisposedException) { }
            try { socket?.Abort(); socket?.Dispose(); } catch (Exception) { }
            socket = null; outbox = null; cancel = null;
            // Drops packets already received so none reach Packet handlers after Stop.
            while (inbox.TryDequeue(out _)) { }
        }

        private async void Run(int current, Uri uri, byte[] admission, ClientWebSocket client, BlockingCollection<byte[]> queue, CancellationToken token)
        {
            string reason = "Closed";
            try
            {
                await client.ConnectAsync(uri, token).ConfigureAwait(false);
                // The admission text goes out before the send task starts, so it is always the
                // first message.
                await client.SendAsync(new ArraySegment<byte>(admission), WebSocketMessageType.Text, true, token).ConfigureAwait(false);
                // Sends run on their own task so they overlap with receives; each side keeps one
                // operation at a time. The loop ends on CompleteAdding or cancellation.
                Task sending = Task.Run(async () =>
                {
                    foreach (byte[] packet in queue.GetConsumingEnumerable(token))
                        await client.SendAsync(new ArraySegment<byte>(packet), WebSocketMessageType.Binary, true, token).ConfigureAwait(false);
                }, token);
                // Messages longer than the buffer are assembled from several receives until
                // EndOfMessage.
                byte[] buffer = new byte[65536];
                while (!token.IsCancellationRequested)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                            // A close frame ends the loop with the peer's description, or "Closed"
                            // when it gives none.
                            if (result.MessageType == WebSocketMessageType.Close) { reason = result.CloseStatusDescription ?? "Closed"; return; }
                            // Messages above 8 MiB end the connection with this error as the close
                            // reason.
                            if (message.Length + result.Count > 8 * 1048576) throw new InvalidDataException("Message bound");
                            message.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);
                        // Text messages are read and dropped; only binary ones reach the inbox.
                        if (result.MessageType == WebSocketMessageType.Binary && session == current) inbox.Enqueue(message.ToArray());
                    }
                }
                await sending.ConfigureAwait(false);
            }
            catch (Exception error) { reason = error is OperationCanceledException ? "Stopped" : error.Message; }
            finally
            {
                // Only the current session publishes its reason; Update reports it.
                if (session == current) closeReason = reason;
            }
        }

        private void Update()
        {
            while (inbox.TryDequeue(out byte[] packet))
            {
                Packet?.Invoke(packet);
                // A handler that stopped the socket after a close reason was already recorded ends
                // dispatch, so the close block below is not run for it.
                if (closeReason != null && socket == null) return;
            }
            // The close is reported once: Stop clears socket, so later Updates skip this block.
            if (closeReason != null && socket != null)
            {
                string reason = closeReason;
                Stop();
                // Restored after Stop so Open stays false and Send keeps refusing until the next
                // Connect.
                closeReason = reason;
                Closed?.Invoke(reason);
            }
        }

        /// <summary>
        /// Stops the connection when the component is destroyed.
        /// </summary>
        private void OnDestroy() { Stop(); }
    }
}
