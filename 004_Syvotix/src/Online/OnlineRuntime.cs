/*
 * Gates client traffic for one room. It binds users and connections to numbered seats and checks
 * each movement, construction and personal command against the room, generation, level, seat life,
 * transport epochs, sequence and tick window, keeping only the latest accepted movement input per
 * seat. A seat is claimed with Bind (directly or through TryBindPlaces or TryBindExactPlaces),
 * then mapped from a per-connection wire index by BindTransport060, after which Accept can take
 * input; Disconnect holds the seat for a reservation period and Expire frees it. Edge bits survive
 * between inputs for 0.25 seconds until SampleForSimulation060 hands them to the simulation, and
 * CompleteSimulationSample060 must then record what the rules did before the next sample. Edge
 * changes are logged to a bounded per-seat window that clients read with ReadProcessedInput060 and
 * trim with AcknowledgeEdgeWindow060.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Syvotix.Online
{
    public sealed class RoomInputGate
    {
        /// <summary>
        /// Per-seat state. Connection 0 marks a disconnected seat held until ReservedUntil, and
        /// Life counts incarnations of the seat that every command must quote. The 060 fields hold
        /// the transport epochs set by BindTransport060, per-bit bookkeeping for the six edge bits,
        /// and the observation log.
        /// </summary>
        private sealed class Place
        {
            public Guid User;
            /// <summary>
            /// Zero while disconnected; every command check requires it to equal the caller's
            /// positive connection.
            /// </summary>
            public long Connection;
            /// <summary>
            /// The initializer is overridden by Bind, which starts a new place at the seat's last
            /// expired life plus one.
            /// </summary>
            public uint Life = 1;
            public uint Sequence;
            public uint Tick;
            public bool HasInput;
            /// <summary>
            /// Server time of the last accepted input; Sample treats the input as stale once 0.25
            /// seconds have passed since it.
            /// </summary>
            public double Received;
            /// <summary>
            /// Set by Disconnect; the same user can rebind the seat only before this time, and
            /// Expire removes the place at or after it.
            /// </summary>
            public double ReservedUntil;
            public OnlineInput Input;
            public ulong ConnectionEpoch060;
            public ulong MappingEpoch060;
            /// <summary>
            /// Indexed by edge bit 0..5 (mask 8 &lt;&lt; bit): when the pending press was first
            /// received and which input sequence carried it; a zero sequence means nothing is
            /// pending for that bit.
            /// </summary>
            public readonly double[] EdgeReceived060 = new double[6];
            public readonly uint[] EdgeSequence060 = new uint[6];
            /// <summary>
            /// Sequence and server tick of the last simulation sample, and the sequence last
            /// reported through CompleteSimulationSample060.
            /// </summary>
            public uint SampledSequence060, SampledServerTick060, ProcessedSequence060;
            /// <summary>
            /// Edge sequences handed to the simulation and not yet completed; any nonzero entry
            /// makes SampleForSimulation060 throw.
            /// </summary>
            public readonly uint[] SampledEdgeSequence060 = new uint[6];
            /// <summary>
            /// EdgeOrdinal060 numbers each observation logged for this seat; EdgeAckOrdinal060 is
            /// the highest ordinal the client has acknowledged.
            /// </summary>
            public ulong EdgeOrdinal060, EdgeAckOrdinal060;
            public string Disposition060 = "None";
            /// <summary>
            /// Holds at most 128 observations; ObserveEdge060 drops the oldest when full, which
            /// ReadProcessedInput060 reports as a gap.
            /// </summary>
            public readonly Queue<Syvotix.Online060.EdgeObservation060> EdgeWindow060 =
                new Queue<Syvotix.Online060.EdgeObservation060>();
        }

        /// <summary>
        /// Life of the last expired place per seat, so a seat bound again after expiry keeps
        /// counting upward instead of restarting at 1; uint.MaxValue makes the seat unusable for
        /// exact binding.
        /// </summary>
        private readonly uint[] expiredLife;
        /// <summary>
        /// Occupied seats only; a missing key means the seat is free. Keys stay below capacity
        /// because only Bind adds entries.
        /// </summary>
        private readonly Dictionary<ushort, Place> places = new Dictionary<ushort, Place>();
        private readonly int capacity;
        public Guid Room { get; }
        public uint Generation { get; }
        /// <summary>
        /// Starts at 1 and only grows through NextLevel; commands quoting any other level are
        /// rejected.
        /// </summary>
        public uint Level { get; private set; } = 1;
        /// <summary>
        /// Per-seat ordering and rate state for construction commands, sized for seats 0..3 and
        /// stored with the connection, level and life it belongs to, so a change of any of them
        /// restarts the sequence.
        /// </summary>
        private readonly uint[] constructionSequence = new uint[4];
        private readonly uint[] constructionLevel = new uint[4];
        private readonly uint[] constructionLife = new uint[4];
        private readonly long[] constructionConnection =
            new long[4];
        private readonly double[] constructionNext =
            new double[4];
        /// <summary>
        /// Accepts a construction command only when it validates, matches this room, generation and
        /// level, comes from the connection bound to the seat with the seat's current life, and its
        /// tick lies within the window: with server tick 200, command ticks 80 through 206 pass.
        /// </summary>
        public bool AcceptConstruction(long connection, ConstructionCommand command, uint tick,
                                       double now)
        {
            if (double.IsNaN(now) || double.IsInfinity(now)) return false;
            try { ConstructionCommandCodec.Validate(command); }
            catch (InvalidDataException) { return false; }
            if (command.Room != Room || command.Generation != Generation ||
                command.Level != Level || connection <= 0 ||
                !places.TryGetValue(command.Seat, out Place owner) ||
                owner.Connection != connection || owner.Life != command.Life ||
                (long)tick - command.Tick < -6 || (long)tick - command.Tick > 120) return false;
            // A new connection, level or life starts a fresh sequence space, so the first command
            // after such a change is compared against 0.
            int seat = command.Seat;
            if (constructionConnection[seat] != connection ||
                constructionLevel[seat] != command.Level ||
                constructionLife[seat] != command.Life)
            {
                constructionSequence[seat] = 0;
                constructionNext[seat] = 0;
            }
            // Sequence must strictly increase and at most one command passes per 0.1 seconds:
            // after an acceptance at 5.0, a higher sequence at 5.05 is still rejected. Rejected
            // commands leave the state unchanged.
            if (command.Sequence <= constructionSequence[seat] ||
                now < constructionNext[seat]) return false;
            constructionConnection[seat] = connection;
            constructionLevel[seat] = command.Level;
            constructionLife[seat] = command.Life;
            constructionSequence[seat] = command.Sequence;
            constructionNext[seat] = now + 0.1;
            return true;
        }
        /// <summary>
        /// Same ordering and 0.1-second rate state as the construction arrays, kept separately for
        /// personal commands.
        /// </summary>
        private readonly uint[] personalSequence = new uint[4];
        private readonly uint[] personalLevel = new uint[4];
        private readonly uint[] personalLife = new uint[4];
        private readonly long[] personalConnection = new long[4];
        private readonly double[] personalNext = new double[4];
        /// <summary>
        /// Rejects an empty room id, a generation outside 1..int.MaxValue-1 and a capacity outside
        /// 1..50; expiredLife gets one slot per seat.
        /// </summary>
        public RoomInputGate(Guid room, uint generation, int capacity)
        {
            if (room == Guid.Empty || generation == 0 || generation > int.MaxValue - 1 ||
                capacity < 1 || capacity > 50)
                throw new ArgumentException("Room configuration");
            Room = room; Generation = generation; this.capacity = capacity;
            expiredLife = new uint[capacity];
        }
        /// <summary>
        /// Seat-to-lease ids recorded by TryBindExactPlaces; entries are pruned there once their
        /// seat has expired.
        /// </summary>
        private readonly Dictionary<ushort, Guid> exactLeases = new Dictionary<ushort, Guid>();

        /// <summary>
        /// Yields the full context a client needs for acceptable input, but only for a connected
        /// seat whose epochs BindTransport060 has set; a newly bound, rebound or disconnected seat
        /// has zero epochs and the method returns false.
        /// </summary>
        public bool TryInputBinding060(ushort seat, out OnlineInputBinding060 context)
        {
            context = default;
            if (!places.TryGetValue(seat, out Place owner) || owner.Connection <= 0 ||
                owner.ConnectionEpoch060 == 0 || owner.MappingEpoch060 == 0) return false;
            context = new OnlineInputBinding060(
                Room, Generation, Level, owner.Life, owner.Connection,
                owner.ConnectionEpoch060, owner.MappingEpoch060);
            return true;
        }
        /// <summary>
        /// Per global seat, the encoded original of each recently accepted input keyed by sequence,
        /// used by ReplayPreflight060 to recognise resent inputs.
        /// </summary>
        private readonly Dictionary<ushort, Dictionary<uint, Syvotix.Online060.InputReplayRecord060>>
            inputReplay060 = new Dictionary<ushort, Dictionary<uint, Syvotix.Online060.InputReplayRecord060>>();
        /// <summary>
        /// Per connection, the map from the client's wire index to the global seat, filled by
        /// BindTransport060 and dropped by RetireTransport060.
        /// </summary>
        private readonly Dictionary<long, Dictionary<ushort, ushort>>
            transportSeats060 = new Dictionary<long, Dictionary<ushort, ushort>>();
        /// <summary>
        /// A free seat gets a new place whose life is one above its last expired life (checked, so
        /// uint.MaxValue overflows). An occupied seat can only be taken back by the same user while
        /// disconnected and before its reservation ends; it keeps its life but loses epochs,
        /// sequence and input, so BindTransport060 must run again.
        /// </summary>
        public bool Bind(Guid user, long connection, ushort seat, double now)
        {
            if (user == Guid.Empty || connection <= 0 || seat >= capacity ||
                double.IsNaN(now) || double.IsInfinity(now)) return false;
            if (places.TryGetValue(seat, out Place existing))
            {
                if (existing.Connection != 0 || existing.User != user ||
                    now >= existing.ReservedUntil) return false;
                // Logs the old connection's pending and sampled edges as retired before their
                // slots are cleared.
                InvalidateTransportEdges060(existing, "ContextRetired");
                existing.Connection = connection;
                existing.ConnectionEpoch060 = existing.MappingEpoch060 = 0;
                existing.HasInput = false; existing.Sequence = existing.Tick = 0;
                return true;
            }
            places.Add(seat, new Place { User = user, Connection = connection,
                Life = checked(expiredLife[seat] + 1) });
            return true;
        }
        /// <summary>
        /// Binds count seats for a user in one step. Expire runs first so reservations already past
        /// due cannot make Bind fail later. If the user still holds reserved seats, all must be
        /// disconnected and exactly count of them are reclaimed; otherwise the lowest free seats
        /// are taken, e.g. capacity 4 with seats 0 and 2 occupied and count 2 yields seats 1 and 3.
        /// </summary>
        public bool TryBindPlaces(Guid user, long connection, int count, double now, out ushort[] seats)
        {
            seats = Array.Empty<ushort>();
            if (double.IsNaN(now) || double.IsInfinity(now)) return false;
            Expire(now);
            if (user == Guid.Empty || connection <= 0 || count < 1 || count > capacity)
                return false;
            var candidates = new List<ushort>();
            foreach (var place in places)
            {
                if (place.Value.User != user) continue;
                if (place.Value.Connection != 0) return false;
                candidates.Add(place.Key);
            }
            // Holding some but not count seats fails rather than mixing old and new seats.
            if (candidates.Count != 0 && candidates.Count != count) return false;
            for (ushort seat = 0; candidates.Count < count && seat < capacity; seat++)
                if (!places.ContainsKey(seat)) candidates.Add(seat);
            if (candidates.Count != count) return false;
            // A failure here would leave the earlier seats bound, so it is raised as an exception
            // instead of returned as false.
            foreach (ushort seat in candidates)
                if (!Bind(user, connection, seat, now))
                    throw new InvalidOperationException(
                        "Non-atomic simulation thread allocation");
            seats = candidates.ToArray();
            return true;
        }
        /// <summary>
        /// Drops the connection's wire-index map and replay records, then turns each of its places
        /// into a reservation: connection and epochs become zero, input is cleared and the seat is
        /// held for reserveSeconds, with negative values counting as 0. Sequence and tick are left
        /// for Bind to reset.
        /// </summary>
        public void Disconnect(long connection, double now, double reserveSeconds = 30)
        {
            RetireTransport060(connection);
            foreach (Place place in places.Values)
            {
                if (place.Connection != connection) continue;
                InvalidateTransportEdges060(place, "Disconnected");
                place.Connection = 0;
                place.ConnectionEpoch060 = place.MappingEpoch060 = 0;
                place.HasInput = false;
                place.Input = default; place.ReservedUntil = now + Math.Max(0, reserveSeconds);
            }
        }
        /// <summary>
        /// Frees each disconnected place whose reservation has reached now, remembering its life in
        /// expiredLife. Seats are collected first and removed afterwards because the dictionary
        /// cannot change while it is enumerated.
        /// </summary>
        public void Expire(double now)
        {
            var expired = new List<ushort>();
            foreach (var item in places)
                if (item.Value.Connection == 0 && now >= item.Value.ReservedUntil)
                    expired.Add(item.Key);
            foreach (ushort seat in expired)
            {
                expiredLife[seat] = places[seat].Life;
                places.Remove(seat);
            }
        }
        /// <summary>
        /// Moves the seat to its next life, which makes Accept reject input still quoting the old
        /// one; replay records and pending or sampled edges are discarded and sequence and tick
        /// restart at 0. Throws for a free seat and on life overflow.
        /// </summary>
        public uint Respawn(ushort seat)
        {
            if (!places.TryGetValue(seat, out Place place)) throw new InvalidOperationException("Missing seat");
            ClearReplay060(seat);
            InvalidateTransportEdges060(place, "ContextRetired");
            place.Life = checked(place.Life + 1);
            place.HasInput = false; place.Sequence = place.Tick = 0;
            place.Input = default; return place.Life;
        }
        public bool OwnsSeat(Guid user, ushort seat)
        {
            return user != Guid.Empty && places.TryGetValue(seat, out Place place) && place.User == user;
        }
        /// <summary>
        /// Returns 0 for a free seat; an occupied seat's life is at least 1 because Bind starts at
        /// expiredLife plus one.
        /// </summary>
        public uint Life(ushort seat) => places.TryGetValue(seat, out Place place) ? place.Life : 0;

        /// <summary>
        /// Raises the level, which rejects all commands quoting the previous one, and clears every
        /// seat's replay records, edges, input, sequence and tick; construction and personal state
        /// reset on their next command through their stored level.
        /// </summary>
        public void NextLevel()
        {
            inputReplay060.Clear();
            Level = checked(Level + 1);
            foreach (var place in places.Values)
            {
                InvalidateTransportEdges060(place, "ContextRetired");
                place.HasInput = false; place.Sequence = place.Tick = 0;
                place.Input = default;
            }
        }
        /// <summary>
        /// Stores one movement input for the seat this connection mapped to input.Seat's wire
        /// index, after matching room, generation, level, life and both epochs. A resent input goes
        /// through ReplayPreflight060, which may return true without touching state or throw. A new
        /// input needs a higher sequence and tick than the last one; edge bits still pending from
        /// the previous input are merged in, so a press is kept when a newer input arrives before
        /// sampling.
        /// </summary>
        public bool Accept(long connection, OnlineInput input, uint serverTick, double now)
        {
            if (double.IsNaN(now) || double.IsInfinity(now)) return false;
            try { OnlineInputCodec.Validate(input); }
            catch (InvalidDataException) { return false; }

            ushort seat;
            Place place;
            // input.Seat is a wire index, not a global seat; TryResolveTransportSeat060 translates
            // it through this connection's map.
            if (input.Room != Room || input.Generation != Generation || input.Level != Level ||
                !TryResolveTransportSeat060(connection, input.Seat, out seat) ||
                !places.TryGetValue(seat, out place) ||
                place.Connection != connection || connection <= 0 ||
                input.Life != place.Life ||
                input.ConnectionEpoch != place.ConnectionEpoch060 ||
                input.MappingEpoch != place.MappingEpoch060)
                return false;

            // Returns 1 for an accepted replay, 0 for a rejected one and -1 for an unseen sequence
            // that continues below. It must run before CacheAcceptedOriginal060, which relies on
            // the per-seat record dictionary it creates.
            int replay = ReplayPreflight060(seat, place, input, now);
            if (replay >= 0) return replay == 1;
            // Server tick minus input tick: with server tick 200 the input tick must lie between
            // 80 and 206.
            long ticksAhead = unchecked((long)serverTick - input.Tick);
            // Rejecting a clock that went back past the last acceptance also keeps PendingEdges060
            // from seeing a negative age, since every edge time is at or before Received.
            if (place.HasInput && now < place.Received) return false;
            if (ticksAhead < -6 || ticksAhead > 120 ||
                input.Sequence <= place.Sequence ||
                (place.HasInput && input.Tick <= place.Tick)) return false;
            // The unmerged input is what gets cached, so a resent copy from the client encodes to
            // the same bytes.
            OnlineInput original = input;

            // Collects edge bits of the stored input younger than 0.25 seconds; older ones are
            // removed and logged as expired along the way.
            OnlineButtons pending = place.HasInput ? PendingEdges060(place, now, 0.25) : OnlineButtons.None;
            for (int bit = 0; bit < 6; bit++)
            {
                ushort mask = (ushort)(8 << bit);
                if (((ushort)input.Buttons & mask) == 0) continue;
                // A press on a bit still pending is coalesced: the earlier sequence and receive
                // time stay, so the 0.25-second limit counts from the first press, and only an
                // observation linking the new sequence to the earlier one is logged.
                if (((ushort)pending & mask) != 0)
                    ObserveEdge060(place, input.Sequence, bit, "Coalesced",
                        place.EdgeSequence060[bit], null, null, null);
                else
                {
                    place.EdgeReceived060[bit] = now;
                    place.EdgeSequence060[bit] = input.Sequence;
                    ObserveEdge060(place, input.Sequence, bit, "Pending", null, null, null, null);
                }
            }
            input.Buttons |= pending;

            CacheAcceptedOriginal060(seat, original, now);
            place.Sequence = input.Sequence; place.Tick = input.Tick;
            place.Input = input; place.Received = now; place.HasInput = true;
            return true;
        }

        /// <summary>
        /// Returns the stored input's edge bits younger than timeout and removes the others from
        /// the stored input, logging an Expired observation for each that still had a sequence.
        /// With timeout 0.25, an edge received at 10.0 is returned at 10.2 and dropped at 10.25. A
        /// receive time later than now throws.
        /// </summary>
        private static OnlineButtons PendingEdges060(Place p, double now, double timeout)
        {
            var release = OnlineButtons.None;
            for (int bit = 0; bit < 6; bit++)
            {
                ushort m = (ushort)(8 << bit);
                if (((ushort)p.Input.Buttons & m) == 0) continue;
                double age = now - p.EdgeReceived060[bit];
                if (age < 0) throw new InvalidDataException("Input clock regression");
                if (age < timeout) release = (OnlineButtons)((ushort)release | m);
                else
                {
                    if (p.EdgeSequence060[bit] != 0)
                        ObserveEdge060(p, p.EdgeSequence060[bit], bit, "Expired", null, null, null, "PendingTimeout");
                    p.EdgeSequence060[bit] = 0; p.Input.Buttons &= (OnlineButtons)(ushort)~m;
                }
            }
            return release;
        }
        /// <summary>
        /// Returns default when the seat is free, disconnected, has no input, or the input is 0.25
        /// seconds old or from the future. Held bits pass unchanged; edge bits pass only while
        /// pending and are then stripped from the stored input, so a later sample or Accept no
        /// longer sees them. Any timeout other than 0.25 throws.
        /// </summary>
        public OnlineInput Sample(ushort seat, double now, double timeout = 0.25)
        {
            if (timeout != 0.25)
                throw new ArgumentOutOfRangeException(nameof(timeout), "Frozen edge timeout is250ms");
            if (double.IsNaN(now) || double.IsInfinity(now) ||
                !places.TryGetValue(seat, out Place place) || place.Connection == 0 ||
                !place.HasInput || unchecked(now - place.Received) < 0 ||
                now - place.Received >= timeout)
                return default;
            OnlineInput input = place.Input;
            input.Buttons &= OnlineButtons.JumpHeld | OnlineButtons.FireHeld |
                OnlineButtons.SecondaryFireHeld;
            // PendingEdges060 must run before the stored buttons are masked, because it reads the
            // edge bits from the stored input.
            input.Buttons |= PendingEdges060(place, now, timeout);
            place.Input.Buttons &= OnlineButtons.JumpHeld | OnlineButtons.FireHeld |
                OnlineButtons.SecondaryFireHeld;
            return input;
        }
        /// <summary>
        /// Applies the construction rules (context, tick window, increasing sequence, 0.1-second
        /// rate) to personal commands, for seats 0..3, a nonzero sequence and an action from Open
        /// to Respawn. Acceptance also drops the stored movement input, so Sample returns default
        /// until the next Accept; the movement sequence is kept, so later inputs must still exceed
        /// it.
        /// </summary>
        public bool AcceptPersonal(long connection, PersonalCommand c, uint tick, double now)
        {
            if (double.IsNaN(now) || double.IsInfinity(now) || c.Seat > 3 || c.Room != Room ||
                c.Generation != Generation ||
                c.Level != Level || !places.TryGetValue(c.Seat, out Place place) ||
                connection <= 0 || place.Connection != connection ||
                c.Life != place.Life || c.Sequence == 0 ||
                c.Action < PersonalAction.Open || c.Action > PersonalAction.Respawn ||
                (long)tick - c.Tick < -6 || (long)tick - c.Tick > 120) return false;
            int i = c.Seat;
            if (personalConnection[i] != connection || personalLevel[i] != c.Level ||
                personalLife[i] != c.Life)
            {
                personalSequence[i] = 0; personalNext[i] = 0;
            }
            if (c.Sequence <= personalSequence[i] || now < personalNext[i]) return false;
            personalConnection[i] = connection; personalLevel[i] = c.Level;
            personalLife[i] = c.Life; personalSequence[i] = c.Sequence;
            personalNext[i] = now + 0.1;
            place.HasInput = false; place.Input = default;
            return true;
        }
        /// <summary>
        /// Raises the seat's life to floor when lower, clearing replay records, edges, input,
        /// sequence and tick as Respawn does. A life already at or above floor is left alone and
        /// still returns true; false means the seat is not bound to this user and connection or
        /// floor is 0.
        /// </summary>
        public bool RestoreRetainedLife(Guid user, long connection, ushort seat, uint floor)
        {
            if (user == Guid.Empty || connection <= 0 || floor == 0 ||
                !places.TryGetValue(seat, out Place place) ||
                place.User != user || place.Connection != connection)
                return false;
            if (place.Life < floor)
            {
                place.Life = floor;
                ClearReplay060(seat); InvalidateTransportEdges060(place, "ContextRetired");
                place.HasInput = false;
                place.Input = default;
                place.Sequence = place.Tick = 0;
            }
            return true;
        }
        /// <summary>
        /// Binds exactly the assigned seats under a lease. After expiring reservations and pruning
        /// leases of removed seats, it fails on a repeated or out-of-range seat, a connection that
        /// already holds a seat, or a user seat not requested or not under this lease. Each seat
        /// must be free with an expired life below uint.MaxValue, or disconnected and held by the
        /// same user and lease. On success the leases are stored and a copy of assigned is
        /// returned.
        /// </summary>
        public bool TryBindExactPlaces(Guid user, Guid lease, long connection,
                                       ushort[] assigned, double now,
                                       out ushort[] seats)
        {
            seats = Array.Empty<ushort>();
            if (user == Guid.Empty || lease == Guid.Empty || connection <= 0 ||
                assigned == null || assigned.Length < 1 || assigned.Length > capacity ||
                double.IsNaN(now) || double.IsInfinity(now)) return false;
            Expire(now);
            // Exact leases are not owned by compact Place records.  Prune those
            // references whenever the named seats expire before validating a
            // replacement allocation; an old owner's offline lease must reject,
            // while a fully expired lease must not remain a permanent block.
            var staleLeases = new List<ushort>();
            foreach (var item in exactLeases)
                if (!places.ContainsKey(item.Key)) staleLeases.Add(item.Key);
            foreach (ushort seat in staleLeases) exactLeases.Remove(seat);
            var requested = new HashSet<ushort>();
            foreach (ushort seat in assigned)
            {
                if (seat >= capacity || !requested.Add(seat)) return false;
            }
            foreach (var item in places)
            {
                if (item.Value.Connection == connection) return false;
                if (item.Value.User == user &&
                    (!requested.Contains(item.Key) || !exactLeases.TryGetValue(item.Key, out Guid held) ||
                     held != lease)) return false;
            }
            foreach (ushort seat in assigned)
            {
                if (places.TryGetValue(seat, out Place other))
                {
                    if (other.User != user || other.Connection != 0 ||
                        !exactLeases.TryGetValue(seat, out Guid held) || held != lease)
                        return false;
                }
                // uint.MaxValue is the saturating spent sentinel; a new room must
                // choose another exact seat instead of reusing already-spent life.
                else if (expiredLife[seat] == uint.MaxValue) return false;
            }
            foreach (ushort seat in assigned)
            {
                if (!Bind(user, connection, seat, now))
                    throw new InvalidOperationException("Exact validated allocation failed");
                exactLeases[seat] = lease;
            }
            seats = (ushort[])assigned.Clone();
            return true;
        }
        /// <summary>
        /// True while the sequence still owns a pending or sampled edge, which keeps its replay
        /// record from eviction until the edge is resolved.
        /// </summary>
        private bool ReplayReference060(Place place, uint sequence)
        {
            for (int bit = 0; bit < 6; bit++)
                if (place.EdgeSequence060[bit] == sequence ||
                    place.SampledEdgeSequence060[bit] == sequence) return true;
            return false;
        }
        /// <summary>
        /// A known sequence must encode to exactly the cached bytes or operation_body_conflict is
        /// thrown; it is accepted again only within 2 seconds of first acceptance and while its
        /// attempt count is below 2, changing nothing else. An unknown sequence at or below the
        /// last accepted one is rejected. Otherwise records at least 2 seconds old with resolved
        /// edges are evicted, and if 128 remain rate_limited is thrown.
        /// </summary>
        private int ReplayPreflight060(ushort globalSeat, Place place, OnlineInput input, double now)
        {
            if (!inputReplay060.TryGetValue(globalSeat, out Dictionary<uint, Syvotix.Online060.InputReplayRecord060> records))
            {
                records = new Dictionary<uint, Syvotix.Online060.InputReplayRecord060>();
                inputReplay060.Add(globalSeat, records);
            }
            if (records.TryGetValue(input.Sequence, out Syvotix.Online060.InputReplayRecord060 record))
            {
                if (!Syvotix.Contracts060.ExactHash060.EqualBytes(record.Body, OnlineInputCodec.Encode(input)))
                    throw new Syvotix.Contracts060.ContractException060("operation_body_conflict");
                double age = now - record.FirstAcceptedAt;
                if (age < 0) throw new Syvotix.Contracts060.ContractException060("invalid_metadata");
                if (age >= 2 || record.Attempts >= 2) return 0;
                record.Attempts++; return 1;
            }
            if (input.Sequence <= place.Sequence) return 0;
            var evict = new List<uint>();
            foreach (var item in records)
                if (now - item.Value.FirstAcceptedAt >= 2 && !ReplayReference060(place, item.Key))
                    evict.Add(item.Key);
            foreach (uint sequence in evict) records.Remove(sequence);
            if (records.Count >= 128) throw new Syvotix.Contracts060.ContractException060("rate_limited");
            return -1;
        }
        /// <summary>
        /// Add would throw on a duplicate sequence, but Accept only gets here for a sequence the
        /// preflight found unrecorded.
        /// </summary>
        private void CacheAcceptedOriginal060(ushort globalSeat, OnlineInput input, double now)
        {
            inputReplay060[globalSeat].Add(input.Sequence,
                new Syvotix.Online060.InputReplayRecord060(OnlineInputCodec.Encode(input), now));
        }
        private void ClearReplay060(ushort globalSeat) => inputReplay060.Remove(globalSeat);
        /// <summary>
        /// Appends one observation with the next ordinal (checked, so overflow throws) and the
        /// bit's mask; sequence 0 means there is no edge and nothing is logged.
        /// </summary>
        private static void ObserveEdge060(Place p, uint sequence, int bit, string disposition,
                                           uint? coalesced, uint? sampled, uint? processed, string cause)
        {
            if (sequence == 0) return;
            var observation = new Syvotix.Online060.EdgeObservation060(checked(++p.EdgeOrdinal060),
                sequence, (ushort)(8 << bit), disposition, coalesced, sampled, processed, cause);
            if (p.EdgeWindow060.Count == 128) p.EdgeWindow060.Dequeue();
            p.EdgeWindow060.Enqueue(observation);
        }
        /// <summary>
        /// Maps the connection's wire index to a global seat bound to that connection and starts a
        /// new input context there. A wire index already pointing at another seat, or the seat
        /// already reachable through another index, throws context_conflict; mapping the same pair
        /// again is allowed and resets again. The reset clears replay records, edges, sequences and
        /// input, empties the observation window and restarts ordinals and the acknowledgement at
        /// 0.
        /// </summary>
        public void BindTransport060(ushort globalSeat, long connection, ulong connectionEpoch,
                                           ulong mappingEpoch, ushort wireIndex)
        {
            if (connectionEpoch == 0 || mappingEpoch == 0 || !places.TryGetValue(globalSeat, out Place p) ||
                p.Connection != connection || connection <= 0)
                throw new Syvotix.Contracts060.ContractException060("context_conflict");
            if (!transportSeats060.TryGetValue(connection, out Dictionary<ushort, ushort> map))
            {
                map = new Dictionary<ushort, ushort>(); transportSeats060.Add(connection, map);
            }
            if (map.TryGetValue(wireIndex, out ushort previous) && previous != globalSeat)
                throw new Syvotix.Contracts060.ContractException060("context_conflict");
            foreach (var kvp in map)
                if (kvp.Value == globalSeat && kvp.Key != wireIndex)
                    throw new Syvotix.Contracts060.ContractException060("context_conflict");
            map[wireIndex] = globalSeat;
            ClearReplay060(globalSeat); InvalidateTransportEdges060(p, "ContextRetired");
            p.ConnectionEpoch060 = connectionEpoch; p.MappingEpoch060 = mappingEpoch;
            p.Sequence = p.Tick = 0; p.HasInput = false; p.Input = default;
            p.EdgeWindow060.Clear();
            p.EdgeAckOrdinal060 = p.EdgeOrdinal060 = 0;
            p.SampledSequence060 = p.SampledServerTick060 = p.ProcessedSequence060 = 0;
            p.Disposition060 = "None";
        }
        /// <summary>
        /// Also checks that the mapped seat still has a place bound to this connection, so a stale
        /// map entry does not resolve.
        /// </summary>
        public bool TryResolveTransportSeat060(long connection, ushort wireIndex, out ushort globalSeat)
        {
            globalSeat = 0;
            return connection > 0 && transportSeats060.TryGetValue(connection, out Dictionary<ushort, ushort> map) &&
                map.TryGetValue(wireIndex, out globalSeat) && places.TryGetValue(globalSeat, out Place p) &&
                p.Connection == connection;
        }
        /// <summary>
        /// Forgets the connection's wire-index map and the replay records of each seat it reached;
        /// Disconnect calls it before releasing the places.
        /// </summary>
        public void RetireTransport060(long connection)
        {
            if (transportSeats060.TryGetValue(connection, out Dictionary<ushort, ushort> map))
                foreach (ushort globalSeat in map.Values) ClearReplay060(globalSeat);
            transportSeats060.Remove(connection);
        }
        /// <summary>
        /// Discards the seat's pending and sampled edges with the given cause and drops its stored
        /// input; a cause outside the six listed names or an unknown seat throws invalid_metadata.
        /// </summary>
        public void InvalidateForNativeHold060(ushort globalSeat, string cause)
        {
            if (cause != "DeadBody" && cause != "ContextRetired" && cause != "Disconnected" &&
                cause != "AdmissionHold" && cause != "OwnerMismatch" && cause != "RateLimited" ||
                !places.TryGetValue(globalSeat, out Place p))
                throw new Syvotix.Contracts060.ContractException060("invalid_metadata");
            InvalidateTransportEdges060(p, cause); p.HasInput = false; p.Input = default;
        }
        /// <summary>
        /// Logs each pending and each sampled edge as Invalidated with the cause, sampled ones with
        /// their sample tick, then clears both slots for all six bits. Clearing the sampled slots
        /// also lets SampleForSimulation060 run again without a completion.
        /// </summary>
        private static void InvalidateTransportEdges060(Place p, string cause)
        {
            for (int bit = 0; bit < 6; bit++)
            {
                if (p.EdgeSequence060[bit] != 0)
                    ObserveEdge060(p, p.EdgeSequence060[bit], bit, "Invalidated", null, null, null, cause);
                if (p.SampledEdgeSequence060[bit] != 0)
                    ObserveEdge060(p, p.SampledEdgeSequence060[bit], bit, "Invalidated", null,
                        p.SampledServerTick060, null, cause);
                p.EdgeSequence060[bit] = p.SampledEdgeSequence060[bit] = 0;
            }
        }
        /// <summary>
        /// Samples the seat for one simulation step and moves each delivered edge from pending to
        /// sampled, recording the sample's sequence and server tick. CompleteSimulationSample060
        /// must follow before the next call, which otherwise throws. A stored input received after
        /// now returns default first, before PendingEdges060 could throw on the negative age.
        /// </summary>
        public OnlineInput SampleForSimulation060(ushort seat, double now, uint actualServerTick, double timeout = 0.25)
        {
            if (double.IsNaN(now) || double.IsInfinity(now) ||
                !places.TryGetValue(seat, out Place p) || p.HasInput && unchecked(now - p.Received) < 0)
                return default;
            for (int bit = 0; bit < 6; bit++)
                if (p.SampledEdgeSequence060[bit] != 0)
                    throw new InvalidOperationException("Previous native input sample has no post-rules disposition");
            OnlineInput sample = Sample(seat, now, timeout);
            // Accepted inputs always carry a sequence above 0, so 0 identifies Sample's default;
            // PendingEdges060 still runs then to expire old edges.
            if (sample.Sequence == 0) { PendingEdges060(p, now, timeout); return sample; }
            p.SampledSequence060 = sample.Sequence; p.SampledServerTick060 = actualServerTick;
            for (int bit = 0; bit < 6; bit++)
            {
                if (((ushort)sample.Buttons & (8 << bit)) == 0) continue;
                uint edge = p.EdgeSequence060[bit];
                p.SampledEdgeSequence060[bit] = edge; p.EdgeSequence060[bit] = 0;
                ObserveEdge060(p, edge, bit, "Sampled", null, actualServerTick, null, null);
            }
            return sample;
        }
        /// <summary>
        /// Records what the rules did with the last sample: the sequence must match the sampled one
        /// and the processed tick cannot precede the sampled tick. A submitted sample takes no
        /// cause, a rejected one needs one of the six listed causes. Each sampled edge is logged
        /// with disposition, both ticks and cause, and its slot is cleared, allowing the next
        /// sample.
        /// </summary>
        public void CompleteSimulationSample060(ushort seat, uint sampledSequence,
                                                  uint actualProcessedTick, bool submittedToRules,
                                                  string rejectionCause = null)
        {
            if (!places.TryGetValue(seat, out Place p) || sampledSequence == 0 ||
                sampledSequence != p.SampledSequence060 || actualProcessedTick < p.SampledServerTick060)
                throw new Syvotix.Contracts060.ContractException060("context_conflict");
            if (submittedToRules && rejectionCause != null ||
                !submittedToRules && rejectionCause != "DeadBody" &&
                rejectionCause != "ContextRetired" && rejectionCause != "Disconnected" &&
                rejectionCause != "AdmissionHold" && rejectionCause != "OwnerMismatch" &&
                rejectionCause != "RateLimited") throw new Syvotix.Contracts060.ContractException060("invalid_metadata");
            p.ProcessedSequence060 = sampledSequence;
            p.Disposition060 = submittedToRules ? "SubmittedToRules" : "RejectedByRules";
            for (int bit = 0; bit < 6; bit++)
            {
                uint e = p.SampledEdgeSequence060[bit];
                if (e != 0)
                    ObserveEdge060(p, e, bit, p.Disposition060, null, p.SampledServerTick060,
                        actualProcessedTick, rejectionCause);
                p.SampledEdgeSequence060[bit] = 0;
            }
        }
        /// <summary>
        /// Snapshots the seat's sequence state and observation window. The gap flag is set when the
        /// oldest retained ordinal is more than one above the acknowledged one: with ack 10 and
        /// oldest 13, ordinals 11 and 12 were dropped by the 128-entry limit. An empty window
        /// reports first and last as 0 and no gap.
        /// </summary>
        public Syvotix.Online060.ProcessedInputState060 ReadProcessedInput060(ushort seat)
        {
            if (!places.TryGetValue(seat, out Place p))
                throw new Syvotix.Contracts060.ContractException060("context_conflict");
            var observations = p.EdgeWindow060.ToArray();
            ulong first = observations.Length == 0 ? 0UL : observations[0].ObservationOrdinal;
            ulong last = observations.Length == 0 ? 0UL : observations[observations.Length - 1].ObservationOrdinal;
            return new Syvotix.Online060.ProcessedInputState060(p.Sequence, p.SampledSequence060,
                p.SampledServerTick060, p.ProcessedSequence060, p.Disposition060,
                first > p.EdgeAckOrdinal060 + 1UL, first, last, observations);
        }
        /// <summary>
        /// Accepts an acknowledgement only for the seat's current epochs and life and an ordinal
        /// between the previous acknowledgement and the latest ordinal issued, then drops each
        /// observation up to it; repeating the same ordinal changes nothing.
        /// </summary>
        public void AcknowledgeEdgeWindow060(ushort seat, ulong connectionEpoch, ulong mappingEpoch,
                                               uint life, ulong ordinal)
        {
            if (!places.TryGetValue(seat, out Place p) || connectionEpoch != p.ConnectionEpoch060 ||
                mappingEpoch != p.MappingEpoch060 || life != p.Life ||
                ordinal < p.EdgeAckOrdinal060 || ordinal > p.EdgeOrdinal060)
                throw new Syvotix.Contracts060.ContractException060("context_conflict");
            p.EdgeAckOrdinal060 = ordinal;
            while (p.EdgeWindow060.Count > 0 && p.EdgeWindow060.Peek().ObservationOrdinal <= ordinal)
                p.EdgeWindow060.Dequeue();
        }
    }
    /// <summary>
    /// Immutable snapshot of the context an input must quote, as produced by TryInputBinding060;
    /// omitted epochs default to 0.
    /// </summary>
    public readonly struct OnlineInputBinding060
    {
        public readonly Guid Room;
        public readonly uint Generation;
        public readonly uint Level;
        public readonly uint Life;
        public readonly long Connection;
        public readonly ulong ConnectionEpoch, MappingEpoch;
        public OnlineInputBinding060(Guid room, uint generation, uint level, uint life,
                                     long connection, ulong connectionEpoch = 0,
                                     ulong mappingEpoch = 0)
        { Room = room; Generation = generation; Level = level; Life = life; Connection = connection;
          ConnectionEpoch = connectionEpoch; MappingEpoch = mappingEpoch; }
        /// <summary>
        /// Equal only when all seven fields match.
        /// </summary>
        public bool Same(OnlineInputBinding060 other) =>
            Room == other.Room && Generation == other.Generation && Level == other.Level &&
            Life == other.Life && Connection == other.Connection &&
            ConnectionEpoch == other.ConnectionEpoch && MappingEpoch == other.MappingEpoch;
    }
}
