/*
 * Carries dynamic frames in the snapshot packet format. Split reuses snapshot slicing and stamps
 * byte 0 with the Dynamic kind. DynamicReceiver checks that kind and a 14-byte minimum, then
 * passes a copy restamped as Current to an inner SnapshotReceiver, leaving the caller's packet
 * unchanged.
 */
namespace Syvotix.Online
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public static class DynamicPackets
    {
        public static IEnumerable<byte[]> Split(byte[] frame, uint transfer) { foreach (byte[] slice in SnapshotPackets.Split(frame, transfer)) { slice[0] = (byte)OnlineBarrierKind.Dynamic; yield return slice; } }
    }

    public sealed class DynamicReceiver
    {
        private readonly SnapshotReceiver receiver = new SnapshotReceiver();
        public void Reset() { receiver.Reset(); }
        public bool Add(byte[] packet, double now, out byte[] complete)
        {
            if (packet == null || packet.Length < 14 || packet[0] != (byte)OnlineBarrierKind.Dynamic) throw new InvalidDataException("Dynamic packet");
            byte[] envelope = (byte[])packet.Clone(); envelope[0] = (byte)OnlineBarrierKind.Current;
            return receiver.Add(envelope, now, out complete);
        }
    }
}
