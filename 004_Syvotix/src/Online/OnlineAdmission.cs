/*
 * Keeps the room's four seats and the strict readiness probe contract. AdmittedRoster records
 * which user, lease and connection hold each seat, admits a set of seats all or nothing, and keeps
 * a disconnected seat reserved for its user until Release frees it; Snapshot turns it into roster
 * records. RuntimeReadyProbeContract060.Read checks the request's member names with a strict
 * parser before JsonUtility fills the record, then checks each value's form.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Syvotix.Online
{
    /// <summary>
    /// Who holds each of the four room seats: the admitted user, lease and connection. A seat stays
    /// with its user after a disconnect (Connection 0) so a reconnect finds it again, until its
    /// reservation expires and Release frees it.
    /// </summary>
    public sealed class AdmittedRoster
    {
        /// <summary>
        /// Connection 0 with a non-empty user marks a seat reserved but disconnected; a default
        /// entry is a free seat.
        /// </summary>
        public readonly struct Entry
        {
            public readonly Guid User, Lease;
            public readonly long Connection;
            public Entry(Guid user, Guid lease, long connection) { User = user; Lease = lease; Connection = connection; }
            public bool Connected => Connection > 0;
        }

        private readonly Entry[] seats = new Entry[4];

        /// <summary>
        /// Seats outside 0 to 3 read as a free, disconnected entry instead of throwing.
        /// </summary>
        public Entry Get(int seat) => seat < 0 || seat >= seats.Length ? default : seats[seat];
        public bool Connected(int seat) => Get(seat).Connected;
        public int ConnectedSeats { get { int count = 0; foreach (Entry entry in seats) if (entry.Connected) count++; return count; } }

        /// <summary>All seats are admitted together or none: each must be free or already the same user's.</summary>
        public bool Admit(Guid user, Guid lease, long connection, ushort[] admitted)
        {
            // At most four seats may be asked for at once; a seat listed twice passes both loops.
            if (user == Guid.Empty || lease == Guid.Empty || connection <= 0 || admitted == null || admitted.Length < 1 || admitted.Length > seats.Length) return false;
            // Checking every seat before writing any means a refused admit leaves the roster
            // unchanged.
            foreach (ushort seat in admitted)
            {
                if (seat >= seats.Length) return false;
                Entry held = seats[seat];
                // A connected seat is refused even to its own user; a disconnected seat of the
                // same user is taken back with the new lease and connection.
                if (held.Connected || (held.User != Guid.Empty && held.User != user)) return false;
            }
            foreach (ushort seat in admitted) seats[seat] = new Entry(user, lease, connection);
            return true;
        }

        /// <summary>Marks every seat of the connection disconnected and returns how many there were.</summary>
        public int Disconnect(long connection)
        {
            int count = 0;
            for (int seat = 0; seat < seats.Length; seat++)
                if (connection > 0 && seats[seat].Connection == connection) { seats[seat] = new Entry(seats[seat].User, seats[seat].Lease, 0); count++; }
            return count;
        }

        /// <summary>Frees a disconnected seat whose holder is gone; returns whether it held one.</summary>
        public bool Release(int seat)
        {
            // Connected and free seats are refused; only a reserved, disconnected seat can be
            // freed.
            if (seat < 0 || seat >= seats.Length || seats[seat].Connected || seats[seat].User == Guid.Empty) return false;
            seats[seat] = default;
            return true;
        }

        public void Clear() { Array.Clear(seats, 0, seats.Length); }

        public OnlineRosterSeat[] Snapshot()
        {
            var roster = new OnlineRosterSeat[seats.Length];
            for (int seat = 0; seat < seats.Length; seat++)
                roster[seat] = new OnlineRosterSeat { seat = seat, userId = seats[seat].User == Guid.Empty ? "" : seats[seat].User.ToString("D"), connected = seats[seat].Connected };
            return roster;
        }
    }

    /// <summary>A socket admission consumed through the private backend for the 0.60 transport.</summary>
    public sealed class ConsumedSocketAdmission060
    {
        public readonly Guid User, Lease, Room;
        public readonly uint Generation;
        public readonly string ConfigurationHash, ContentVersion;
        public readonly ushort[] Seats;
        public ConsumedSocketAdmission060(Guid user, Guid lease, Guid room, uint generation, string configurationHash, string contentVersion, ushort[] seats)
        {
            if (user == Guid.Empty || lease == Guid.Empty || room == Guid.Empty || generation == 0 || seats == null || seats.Length < 1 || seats.Length > 4)
                throw new ArgumentException("Complete consumed admission required");
            // Seats is cloned, so later changes to the caller's array do not reach this record.
            User = user; Lease = lease; Room = room; Generation = generation; ConfigurationHash = configurationHash; ContentVersion = contentVersion; Seats = (ushort[])seats.Clone();
        }
    }

    [Serializable]
    public sealed class RuntimeReadyRequest060
    {
        public string nonce, roomId, configurationHash, contentVersion;
        public uint generation;
        public int protocol;
    }

    [Serializable]
    public sealed class RuntimeReadyResponse060
    {
        public string nonce, roomId, configurationHash, contentVersion, status, levelId;
        public uint generation, levelEpoch;
        public int protocol;
        public ulong rosterEpoch;
    }

    /// <summary>The private readiness probe request: exactly the six members, protocol 2, canonical ids and hashes.</summary>
    public static class RuntimeReadyProbeContract060
    {
        /// <summary>
        /// The exact member set; Read requires all six and no others.
        /// </summary>
        static readonly string[] Members = { "nonce", "roomId", "generation", "configurationHash", "contentVersion", "protocol" };

        /// <summary>
        /// Exactly 64 lowercase hex digits; uppercase letters are refused.
        /// </summary>
        public static bool Hash(string value)
        {
            if (value == null || value.Length != 64) return false;
            foreach (char c in value) if (!(c >= '0' && c <= '9' || c >= 'a' && c <= 'f')) return false;
            return true;
        }

        public static RuntimeReadyRequest060 Read(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 2 || bytes.Length > 8192) throw new InvalidDataException("Runtime ready request bound");
            // The strict encoding throws on invalid UTF-8 instead of replacing bytes.
            string text = new UTF8Encoding(false, true).GetString(bytes);
            // Parsed first because JsonUtility ignores unknown members and fills missing ones with
            // defaults, so it cannot tell the member set.
            var members = Syvotix.Contracts060.StrictJson060.Parse(bytes, new Syvotix.Contracts060.JsonLimits060(8192, 2, 16, 256, 0, 6)).AsObject();
            if (members.Count != Members.Length) throw new InvalidDataException("Runtime ready request members");
            foreach (string name in Members) if (!members.ContainsKey(name)) throw new InvalidDataException("Runtime ready request members");
            RuntimeReadyRequest060 request = JsonUtility.FromJson<RuntimeReadyRequest060>(text);
            // roomId must equal its own "D" formatting, so only the lowercase hyphenated form
            // passes. contentVersion must be "sha256:" followed by 64 lowercase hex digits, and
            // the protocol must be 2.
            if (request == null || !Hash(request.nonce) || !Guid.TryParseExact(request.roomId, "D", out Guid room) || room == Guid.Empty ||
                room.ToString("D") != request.roomId || request.generation == 0 || !Hash(request.configurationHash) ||
                request.contentVersion == null || !request.contentVersion.StartsWith("sha256:", StringComparison.Ordinal) ||
                !Hash(request.contentVersion.Substring(7)) || request.protocol != 2)
                throw new InvalidDataException("Malformed runtime ready request");
            return request;
        }
    }
}
