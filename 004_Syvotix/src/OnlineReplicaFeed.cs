/*
 * Client side of an online room. It admits the player, receives authoritative state and audio,
 * estimates the current gameplay tick, and sends per-slot inputs and commands over one
 * CrossPlatformSocket. There are two receive paths. In the legacy path, Receive reads the first
 * byte and routes the packet to audio, dynamic state, a JSON welcome, or chunked full snapshots.
 * When cleanClientMode060 is set, framed packets go to ReceiveClean060 and a
 * PublicationReceiver060, which produces applied acknowledgements and recovery requests. Both
 * paths share baseTick, baseTime and onlineClockRunning, which drive EstimatedGameplayTick.
 * ConfigureClientBinding must run before connecting. Any receive error stops the socket and raises
 * Disconnected.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Syvotix.Networking;
using Syvotix.Online;
using Syvotix.Online060;
using Syvotix.Contracts060;
using Syvotix.Online.Client;

namespace Syvotix
{
    /// <summary>
    /// Awake relies on this attribute, because GetComponent must find the socket on the same
    /// GameObject.
    /// </summary>
    [RequireComponent(typeof(CrossPlatformSocket))]
    public sealed class OnlineReplicaFeed : MonoBehaviour
    {
        /// <summary>
        /// Records the per-wire-index seat binding as it stood when a campaign FULL arrived.
        /// CampaignCandidateCurrent060 compares against it later, so the applied-full intent is
        /// only sent while nothing in that binding has changed. Every array is indexed by wire
        /// index and sized to welcome.seats.Length.
        /// </summary>
        private sealed class AppliedCandidate060
        {
            /// <summary>
            /// The message body that CampaignAppliedFullCodec060 encodes once the FULL has been
            /// applied.
            /// </summary>
            public CampaignAppliedFullIntent060 Intent;
            public int[] LocalSlots;
            public int[] Seats;
            public uint[] Lives;
            public string[] Devices;
        }

        /// <summary>
        /// Serialized with JsonUtility in Connect; the lower-case field name becomes the JSON key
        /// of the connection ticket.
        /// </summary>
        [Serializable]
        private sealed class Ticket
        {
            public string ticket;
        }

        /// <summary>
        /// CompletedFull is called for each applied full snapshot, and AllowsDynamic then decides
        /// per level whether dynamic state and audio are taken.
        /// </summary>
        private readonly AttemptDeliveryBarrier onlineReceiveBarrier = new AttemptDeliveryBarrier();
        /// <summary>
        /// Raised once for each audio event that onlineAudioDedup accepts at the current estimated
        /// tick.
        /// </summary>
        public event Action<OnlineAudioEvent> AudioAccepted;
        private readonly AudioEventDedup onlineAudioDedup = new AudioEventDedup();
        /// <summary>
        /// Per-wire-index counters for construction commands. Pre-increment makes the first command
        /// in a slot carry 1. Four entries cover the largest seat count a welcome may carry.
        /// </summary>
        private readonly uint[] constructionCommandSequence = new uint[4];
        /// <summary>
        /// Reassembles dynamic-state packets and yields a payload only when one is complete.
        /// </summary>
        private readonly DynamicReceiver onlineDynamicReceiver = new DynamicReceiver();
        private readonly uint[] personalCommandSequence = new uint[4];
        /// <summary>
        /// Tracks the loaded level and the last dynamic tick. Its answers gate snapshots only when
        /// a seat plan (clientSeats) is configured.
        /// </summary>
        private readonly OnlineReplicaTimeline clientTimeline = new OnlineReplicaTimeline();
        /// <summary>
        /// Room or generation mismatches and audio before admission throw, so Receive's catch
        /// closes the connection. A level mismatch, or a level the barrier does not yet allow,
        /// drops the batch without closing.
        /// </summary>
        private void ReceiveOnlineAudio(byte[] packet)
        {
            if (welcome == null)
                throw new System.IO.InvalidDataException("Audio before welcome");
            OnlineAudioBatch batch = AudioEventCodec.Decode(packet);
            // roomId already passed Guid.TryParse at admission, so this parse cannot fail for an
            // admitted welcome.
            if (batch.Room != Guid.Parse(welcome.roomId) || batch.Generation != welcome.generation)
                throw new System.IO.InvalidDataException("Audio room");
            if (batch.Level != welcome.level ||
                !onlineReceiveBarrier.AllowsDynamic(batch.Level))
                return;
            // Every event in the batch is checked against the same tick, so the dedup sees one
            // consistent time for the batch.
            uint tick = EstimatedGameplayTick;
            foreach (OnlineAudioEvent ev in batch.Events)
                if (onlineAudioDedup.Accept(ev, tick)) AudioAccepted?.Invoke(ev);
        }
        /// <summary>
        /// Written by the welcome, by each accepted dynamic or full snapshot, and by each applied
        /// clean acknowledgement.
        /// </summary>
        private bool onlineClockRunning;

        public uint LastAuthoritativeTick => baseTick;
        /// <summary>
        /// The clock only counts as running once the active mode has admitted the client. In clean
        /// mode that also needs a baseline and a queued ack.
        /// </summary>
        public bool ClockRunning => (cleanClientMode060 ? CleanReady060 : welcome != null) && onlineClockRunning;
        /// <summary>
        /// The base tick plus elapsed real seconds times 60, floored, with negative spans clamped
        /// to zero. Example: baseTick 1000 and 0.51 s since baseTime gives floor(30.6)=30, so 1030.
        /// While the clock is stopped the value stays at baseTick. The checked context makes both
        /// the double-to-uint cast and the addition throw OverflowException rather than wrap.
        /// </summary>
        public uint EstimatedGameplayTick => checked(
            baseTick + (ClockRunning
                ? (uint)Math.Max(0d, Math.Floor(
                    (Time.realtimeSinceStartupAsDouble - baseTime) * 60.0))
                : 0u));
        /// <summary>
        /// Returns false without sending if not admitted, if the wire index is out of range, if the
        /// material index is above 2, if the clock is stopped, or while the seat-plan world is
        /// still pending. The command is stamped with the last authoritative tick, not the
        /// estimate, and with the life currently recorded for that wire index.
        /// </summary>
        public bool SendConstruction(int wireIndex, byte materialIndex)
        {
            if (welcome == null || wireIndex < 0 || wireIndex >= welcome.seats.Length ||
                materialIndex > 2 || !ClockRunning || ClientWorldPending)
                return false;
            CrossPlatformSocket target = socket;
            // The sequence is incremented before Send, so a failed send still uses up that number.
            var command = new Online.ConstructionCommand
            {
                Room = Guid.Parse(welcome.roomId),
                Generation = welcome.generation,
                Level = welcome.level,
                Life = welcome.lives[wireIndex],
                Sequence = ++constructionCommandSequence[wireIndex],
                Tick = LastAuthoritativeTick,
                Seat = welcome.seats[wireIndex],
                MaterialIndex = materialIndex
            };
            return target.Send(Online.ConstructionCommandCodec.Encode(command));
        }
        /// <summary>
        /// Called from Connect so that partial dynamic transfers from an earlier connection cannot
        /// complete into the new one.
        /// </summary>
        private void ResetOnlineDynamicFeed()
        {
            onlineDynamicReceiver.Reset();
        }
        /// <summary>
        /// Returns quietly until the receiver has a complete payload. Broken context throws, which
        /// closes the connection. Snapshots refused by AcceptClientSnapshot or the barrier are
        /// dropped. An accepted one advances the level, clock anchor and lives, then reaches
        /// Snapshot subscribers.
        /// </summary>
        private void ReceiveOnlineDynamic(byte[] packet)
        {
            if (welcome == null)
                throw new System.IO.InvalidDataException("Dynamic state before admission");
            if (!onlineDynamicReceiver.Add(packet, Time.realtimeSinceStartupAsDouble,
                    out byte[] complete))
                return;
            OnlineRoomSnapshot snapshot = DecodeMeasured060(complete, false);
            // The level may be ahead of the admitted level but never behind it. Actor and visual
            // counts are capped at 512 and 2048.
            if (snapshot == null ||
                snapshot.contentVersion != expectedContentVersion ||
                snapshot.protocol != 2 || snapshot.roomId != welcome.roomId ||
                snapshot.generation != welcome.generation ||
                snapshot.level < welcome.level ||
                snapshot.actors == null || snapshot.actors.Length > 512 ||
                snapshot.visuals == null || snapshot.visuals.Length > 2048)
                throw new System.IO.InvalidDataException("Dynamic context");
            if (!AcceptClientSnapshot(snapshot) ||
                !onlineReceiveBarrier.AllowsDynamic(snapshot.level))
                return;
            // The admitted level only moves forward after both the seat-plan check and the barrier
            // accept the snapshot.
            welcome.level = snapshot.level;
            onlineClockRunning = snapshot.clockRunning;
            // Re-anchors the estimate. ClientTick keeps the base from moving below the last
            // dynamic tick when a seat plan exists.
            baseTick = ClientTick(snapshot.tick);
            baseTime = Time.realtimeSinceStartupAsDouble;
            // Copies each positive actor life into the matching local seat. A zero life never
            // overwrites a recorded one.
            foreach (OnlineActorState actor in snapshot.actors)
                for (int i = 0; i < welcome.seats.Length; i++)
                    if (actor.seat == welcome.seats[i] && actor.life != 0u)
                        welcome.lives[i] = actor.life;
            InvokeFastMeasured060(snapshot, complete.Length);
        }
        /// <summary>
        /// Only checks admission and slot range. SendOwnedPersonal adds the seat-plan and
        /// pending-world checks. The tick is the last authoritative tick, taken once before the
        /// command is built.
        /// </summary>
        public bool SendPersonal(int localSlot, PersonalAction action)
        {
            if (welcome == null || localSlot < 0 || localSlot >= welcome.seats.Length)
                return false;
            uint tick = baseTick;
            CrossPlatformSocket target = socket;
            var command = new PersonalCommand
            {
                Room = Guid.Parse(welcome.roomId),
                Generation = welcome.generation,
                Level = welcome.level,
                Life = welcome.lives[localSlot],
                Sequence = ++personalCommandSequence[localSlot],
                Tick = tick,
                Seat = welcome.seats[localSlot],
                Action = action
            };
            return target.Send(PersonalCommandCodec.Encode(command));
        }
        public event Action<OnlineWelcome> Admitted;
        public event Action<OnlineRoomSnapshot> Snapshot;
        public event Action<string> Disconnected;
        /// <summary>
        /// Reflects admission in whichever mode is active, not the socket state.
        /// </summary>
        public bool Connected => !cleanClientMode060 ? welcome != null : cleanWelcome060 != null;
        /// <summary>
        /// When true, every full snapshot is rejected unless RequiredFullApply060 is set, and
        /// campaign FULLs become candidates for an applied-full intent.
        /// </summary>
        public bool RequireFullApply060;
        // Null is rejected while full apply is required.
        public Func<OnlineRoomSnapshot, bool> RequiredFullApply060;
        /// <summary>
        /// Set when an applied-full intent is queued, before it is actually sent. Reset to 0 on
        /// connect and close.
        /// </summary>
        public uint LastAppliedCampaignFullSequence060 { get; private set; }
        public string LastAppliedCampaignFullSha256060 { get; private set; }
        /// <summary>
        /// Encoded intent waiting for a successful send. Cleared after the send succeeds, at the
        /// deadline, or once the candidate no longer matches the live binding.
        /// </summary>
        private byte[] pendingAppliedFull060;
        private AppliedCandidate060 pendingAppliedCandidate060;
        /// <summary>
        /// Real-time deadline, 8 seconds after the intent is queued.
        /// </summary>
        private double appliedIntentDeadline060;

        /// <summary>
        /// Runs on Connect and Closed. The deadline is left as is because it is only read while an
        /// intent is pending.
        /// </summary>
        private void ResetCampaignAppliedFull060()
        {
            pendingAppliedFull060 = null;
            pendingAppliedCandidate060 = null;
            LastAppliedCampaignFullSequence060 = 0;
            LastAppliedCampaignFullSha256060 = null;
        }

        /// <summary>
        /// Receive calls this before AcceptClientSnapshot, which can overwrite actors and campaign
        /// fields with preserved dynamic data, so the capture sees the FULL as sent and hashes its
        /// raw bytes. Returns null when no intent applies: not required, no seat plan, no campaign
        /// facts, already started, or any seat not ready or inconsistent. Contradictory context
        /// throws.
        /// </summary>
        private AppliedCandidate060 CaptureCampaignFullCandidate060(
            OnlineRoomSnapshot original, byte[] originalBytes, uint sequenceId)
        {
            if (!RequireFullApply060 || clientSeats == null ||
                original.campaignStart060 == null)
                return null;
            OnlineCampaignStartSnapshot060 facts = original.campaignStart060;
            // The game kind must be campaign_heroes and the configuration hash must equal the
            // expected one. The level epoch must match, and the roster epoch and transfer sequence
            // must be nonzero.
            if (original.gameKind != "campaign_heroes" ||
                original.configurationHash != expectedClientConfigurationHash ||
                facts.levelEpoch != original.level ||
                facts.rosterEpoch == 0u ||
                sequenceId == 0u)
                throw new System.IO.InvalidDataException(
                    "Campaign FULL applied context");
            // An already started campaign is a valid state with nothing to report, so it returns
            // null instead of throwing.
            if (facts.phase == "started")
                return null;
            // Any phase other than waiting, a running clock, or a nonzero authorization epoch is
            // fatal for this FULL.
            if (facts.phase != "waiting" || original.clockRunning ||
                facts.authorizationEpoch != 0L)
                throw new System.IO.InvalidDataException(
                    "Campaign FULL initial phase");
            // Safe to read welcome here, because Receive rejects snapshots that arrive before
            // admission.
            int count = welcome.seats.Length;
            var candidate = new AppliedCandidate060
            {
                LocalSlots = new int[count],
                Seats = new int[count],
                Lives = new uint[count],
                Devices = new string[count]
            };
            // For each wire index, the seat plan's local slot must map back to the same server
            // seat, and the device currently bound to that slot must be ready.
            for (int wire = 0; wire < count; wire++)
            {
                int local = clientSeats.LocalSlotForWireIndex(wire);
                int seat = welcome.seats[wire];
                if (local < 0 || clientSeats.ServerSeat(local) != seat ||
                    currentClientDevice == null ||
                    !clientSeats.Ready(local, currentClientDevice(local)))
                    return null;
                // Exactly one actor per seat. A second actor for the same seat abandons the
                // candidate instead of guessing.
                OnlineActorState actor = null;
                foreach (OnlineActorState value in original.actors)
                {
                    if (value.seat != seat)
                        continue;
                    if (actor != null)
                        return null;
                    actor = value;
                }
                // The seat's actor must be alive with a nonzero life to be reported as applied.
                if (actor == null || !actor.alive || actor.life == 0u)
                    return null;
                // The owner-fighter list may be absent, but a seat without exactly one fighter
                // entry still yields no candidate.
                OnlineOwnerFighter056 fighter = null;
                if (original.ownerFighters056 != null)
                    foreach (OnlineOwnerFighter056 value in
                        original.ownerFighters056)
                    {
                        if (value.seat != seat)
                            continue;
                        if (fighter != null)
                            return null;
                        fighter = value;
                    }
                // The fighter's localSlot must equal the wire index, its authority epoch must be
                // nonzero, and its current life must agree with the actor's life.
                if (fighter == null || fighter.localSlot != wire ||
                    fighter.authorityEpoch == 0u ||
                    fighter.currentLife != actor.life)
                    return null;
                candidate.LocalSlots[wire] = local;
                candidate.Seats[wire] = seat;
                candidate.Lives[wire] = actor.life;
                // The device string is stored so that a later device change on this slot makes the
                // candidate stale.
                candidate.Devices[wire] = currentClientDevice(local);
            }
            // BitConverter gives upper-case pairs separated by hyphens. Removing the hyphens and
            // lower-casing yields the 64-character lower-case hex SHA-256 of the compressed FULL
            // bytes.
            string first;
            using (SHA256 sha = SHA256.Create())
                first = BitConverter.ToString(sha.ComputeHash(originalBytes)).Replace("-", "").ToLowerInvariant();
            candidate.Intent = new CampaignAppliedFullIntent060
            {
                Room = Guid.Parse(original.roomId),
                Generation = original.generation,
                LevelEpoch = original.level,
                LevelId = original.levelId,
                RosterEpoch = facts.rosterEpoch,
                FullSequence = sequenceId,
                FullSha256 = first
            };
            return candidate;
        }

        /// <summary>
        /// True only while the seat plan still matches the candidate's room, generation and content
        /// version, the admitted level is unchanged, and each wire index keeps the same local slot,
        /// server seat, life, device and readiness. Any difference stops the pending intent.
        /// </summary>
        private bool CampaignCandidateCurrent060(AppliedCandidate060 candidate)
        {
            if (candidate == null || welcome == null || clientSeats == null ||
                !clientSeats.MatchesConnectedContext(
                    candidate.Intent.Room.ToString("D"),
                    candidate.Intent.Generation, expectedContentVersion) ||
                welcome.level != candidate.Intent.LevelEpoch ||
                clientSeats.Count != candidate.LocalSlots.Length ||
                currentClientDevice == null)
                return false;
            for (int wire = 0; wire < candidate.LocalSlots.Length; wire++)
            {
                int local = candidate.LocalSlots[wire];
                if (clientSeats.LocalSlotForWireIndex(wire) != local ||
                    clientSeats.ServerSeat(local) != candidate.Seats[wire] ||
                    clientSeats.Life(local) != candidate.Lives[wire] ||
                    currentClientDevice(local) != candidate.Devices[wire] ||
                    !clientSeats.Ready(local, candidate.Devices[wire]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs after the FULL has been applied and published. The applied snapshot must still be a
        /// waiting campaign on the captured level, level id and roster epoch. Preservation in
        /// AcceptClientSnapshot can replace campaignStart060 with newer dynamic data, so the check
        /// is made on what was applied.
        /// </summary>
        private void CompleteCampaignFullCandidate060(
            AppliedCandidate060 candidate, OnlineRoomSnapshot applied)
        {
            if (candidate == null || !CampaignCandidateCurrent060(candidate) ||
                applied.level != candidate.Intent.LevelEpoch ||
                applied.levelId != candidate.Intent.LevelId ||
                applied.campaignStart060 == null ||
                applied.campaignStart060.phase != "waiting" ||
                applied.campaignStart060.rosterEpoch !=
                candidate.Intent.RosterEpoch)
                return;
            pendingAppliedFull060 =
                CampaignAppliedFullCodec060.Encode(candidate.Intent);
            pendingAppliedCandidate060 = candidate;
            // The intent stays retryable for 8 real-time seconds. Update calls
            // TrySendCampaignAppliedFull060 each frame until then.
            appliedIntentDeadline060 = Time.realtimeSinceStartupAsDouble + 8d;
            LastAppliedCampaignFullSequence060 = candidate.Intent.FullSequence;
            LastAppliedCampaignFullSha256060 = candidate.Intent.FullSha256;
            // First send attempt. If the socket refuses, the bytes stay pending for Update.
            TrySendCampaignAppliedFull060();
        }

        /// <summary>
        /// Drops the intent once the deadline has passed or the binding has moved on. A failed send
        /// keeps it pending, so the next frame tries again.
        /// </summary>
        private void TrySendCampaignAppliedFull060()
        {
            if (pendingAppliedFull060 == null)
                return;
            if (Time.realtimeSinceStartupAsDouble >= appliedIntentDeadline060 ||
                !CampaignCandidateCurrent060(pendingAppliedCandidate060))
            {
                pendingAppliedFull060 = null;
                pendingAppliedCandidate060 = null;
                return;
            }
            // Uses Unity's object truth test, so a destroyed socket component counts as absent.
            if (socket && socket.Send(pendingAppliedFull060))
            {
                pendingAppliedFull060 = null;
                pendingAppliedCandidate060 = null;
            }
        }
        /// <summary>
        /// Clean mode only needs its receive deadlines polled, and legacy mode only needs the
        /// pending applied-full intent retried.
        /// </summary>
        private void Update()
        {
            if (cleanClientMode060)
                PollCleanDeadlines060();
            else
                TrySendCampaignAppliedFull060();
        }
        /// <summary>
        /// Always false without a seat plan, so plain clients are never held back by the timeline.
        /// </summary>
        public bool ClientWorldPending =>
            clientSeats != null && clientTimeline.WaitingForWorld;

        private OnlineClientSeatPlan clientSeats;
        /// <summary>
        /// Maps a local slot to the device identifier currently bound to it. Admission and
        /// candidate checks compare these strings.
        /// </summary>
        private Func<int, string> currentClientDevice;
        /// <summary>
        /// Latest accepted dynamic snapshot. A later full snapshot of the same level can take its
        /// dynamic fields instead of older ones.
        /// </summary>
        private OnlineRoomSnapshot latestClientDynamic;
        private string loadedClientMap;
        /// <summary>
        /// Null disables the configuration-hash check for full snapshots.
        /// </summary>
        private string expectedClientConfigurationHash;

        /// <summary>
        /// Must be called while disconnected, with a roster-locked seat plan and a device lookup,
        /// otherwise it throws. An optional expected hash must pass TrustedRoomConfiguration.Hash.
        /// Connect does not clear the binding. Closed disconnects the plan but keeps it assigned.
        /// </summary>
        public void ConfigureClientBinding(
            OnlineClientSeatPlan seats, Func<int, string> actualDevice,
            string expectedConfigurationHash = null)
        {
            if (Connected || seats == null || !seats.RosterLocked ||
                actualDevice == null)
                throw new InvalidOperationException(
                    "Client admission is not prepared");
            if (expectedConfigurationHash != null &&
                !TrustedRoomConfiguration.Hash(expectedConfigurationHash))
                throw new ArgumentException("Expected configuration hash");
            clientSeats = seats;
            currentClientDevice = actualDevice;
            expectedClientConfigurationHash = expectedConfigurationHash;
        }

        /// <summary>
        /// Without a seat plan this accepts any welcome. Otherwise the plan must bind to the
        /// welcome's room, generation, protocol, content version, seats and lives, or admission
        /// fails.
        /// </summary>
        private void ValidateClientWelcome(OnlineWelcome value)
        {
            if (clientSeats != null && !clientSeats.BindWelcome(
                    value.roomId, value.generation, value.protocol,
                    value.contentVersion, value.seats, value.lives,
                    currentClientDevice))
                throw new System.IO.InvalidDataException(
                    "Client admission mismatch");
        }

        /// <summary>
        /// Full snapshots with a world must carry the expected configuration hash when one is set.
        /// Without a seat plan everything else is accepted. With one, the snapshot passes the guard
        /// and level checks, needs four-entry personal, roster and construction arrays, and the
        /// timeline decides whether it is applied. False means drop without error.
        /// </summary>
        private bool AcceptClientSnapshot(OnlineRoomSnapshot snapshot)
        {
            if (expectedClientConfigurationHash != null &&
                snapshot.world != null &&
                snapshot.configurationHash != expectedClientConfigurationHash)
                throw new System.IO.InvalidDataException(
                    "Authoritative configuration mismatch before FULL admission/application");
            if (clientSeats == null) return true;
            OnlineClientSnapshotGuard.Check(snapshot);
            // The level id must be a valid client level. For the level already loaded, the map
            // must not change between snapshots.
            if (!OnlineClientContract.IsLevel(snapshot.levelId) ||
                (snapshot.level == clientTimeline.LoadedLevel && loadedClientMap !=
                 null && snapshot.levelId != loadedClientMap))
                throw new System.IO.InvalidDataException(
                    "Authoritative map/attempt mismatch");
            if (snapshot.personal == null || snapshot.personal.Length != 4 ||
                snapshot.roster == null || snapshot.roster.Length != 4 ||
                snapshot.construction == null || snapshot.construction.Length != 4)
                throw new System.IO.InvalidDataException(
                    "Authoritative seat/personal state required");
            // A dynamic snapshot is kept as the latest dynamic only if the timeline accepts its
            // level and tick.
            if (snapshot.world == null)
            {
                if (!clientTimeline.Dynamic(snapshot.level, snapshot.tick))
                    return false;
                latestClientDynamic = snapshot;
                UpdateClientLives(snapshot);
                return true;
            }
            // Computed before Full is called, so it reflects the timeline state from before this
            // snapshot.
            bool preserve = clientTimeline.PreserveLatestActors(
                snapshot.level, snapshot.tick);
            // Moving to another level discards the buffered button edges of every slot.
            if (snapshot.level != clientTimeline.LoadedLevel)
                Array.Clear(pendingPresses, 0, pendingPresses.Length);
            if (!clientTimeline.Full(snapshot.level, snapshot.tick))
                return false;
            loadedClientMap = snapshot.levelId;
            // When preserving, the FULL keeps its world, while actors, visuals, HUD, personal,
            // roster, construction, clock, campaign and fighter fields come from the latest
            // dynamic snapshot of the same level. A dynamic snapshot from another level is
            // discarded instead.
            if (preserve && latestClientDynamic != null &&
                latestClientDynamic.level == snapshot.level)
            {
                snapshot.actors = latestClientDynamic.actors;
                snapshot.visuals = latestClientDynamic.visuals;
                snapshot.hud = latestClientDynamic.hud;
                snapshot.equipment = latestClientDynamic.equipment;
                snapshot.rescued = latestClientDynamic.rescued;
                snapshot.kills = latestClientDynamic.kills;
                snapshot.missingVisualAssets =
                    latestClientDynamic.missingVisualAssets;
                snapshot.playing = latestClientDynamic.playing;
                snapshot.won = latestClientDynamic.won;
                snapshot.defeat = latestClientDynamic.defeat;
                snapshot.status = latestClientDynamic.status;
                snapshot.personal = latestClientDynamic.personal;
                snapshot.roster = latestClientDynamic.roster;
                snapshot.construction = latestClientDynamic.construction;
                snapshot.clockRunning = latestClientDynamic.clockRunning;
                snapshot.campaignStart060 =
                    latestClientDynamic.campaignStart060;
                snapshot.ownerFighters056 =
                    latestClientDynamic.ownerFighters056;
            }
            else if (latestClientDynamic != null &&
                     latestClientDynamic.level != snapshot.level)
                latestClientDynamic = null;
            // Lives are taken from the actors actually kept, which may be the preserved dynamic
            // ones.
            UpdateClientLives(snapshot);
            return true;
        }
        /// <summary>
        /// For each actor with a seat and a positive life, finds the index whose mapped slot has
        /// that server seat, and lets the seat plan record the life. UpdateLife returning false
        /// throws as a regression. A changed life clears buffered edges at that index, so presses
        /// from the previous life are not sent. Example: seat 2 going from life 5 to 6 clears
        /// pendingPresses at its index.
        /// </summary>
        private void UpdateClientLives(OnlineRoomSnapshot snapshot)
        {
            foreach (OnlineActorState actor in snapshot.actors)
                if (actor.seat >= 0 && actor.life > 0u)
                    for (int local = 0; local < clientSeats.Count; local++)
                    {
                        int global =
                            clientSeats.LocalSlotForWireIndex(local);
                        if (clientSeats.ServerSeat(global) == actor.seat)
                        {
                            uint before = clientSeats.Life(global);
                            if (!clientSeats.UpdateLife(
                                    actor.seat, actor.life))
                                throw new System.IO.InvalidDataException(
                                    "Owned life regressed");
                            if (before != actor.life)
                                pendingPresses[local] =
                                    OnlineButtons.None;
                            break;
                        }
                    }
        }
        /// <summary>
        /// Adds the seat-plan and pending-world checks to SendPersonal, and discards buffered input
        /// edges for the slot before sending.
        /// </summary>
        public bool SendOwnedPersonal(int wireIndex, PersonalAction action)
        {
            if (clientSeats == null || ClientWorldPending || wireIndex < 0 ||
                wireIndex >= clientSeats.Count)
                return false;
            pendingPresses[wireIndex] = OnlineButtons.None;
            return SendPersonal(wireIndex, action);
        }

        /// <summary>
        /// With a seat plan, a full snapshot cannot pull the base tick behind dynamic state already
        /// seen. Example: FULL tick 900 with last dynamic tick 950 anchors at 950.
        /// </summary>
        private uint ClientTick(uint tick)
        {
            return clientSeats == null
                ? tick
                : Math.Max(tick, clientTimeline.LastDynamicTick);
        }
        /// <summary>
        /// Drops the seat plan's connection and all timeline and map tracking, but keeps
        /// clientSeats assigned for the next connection.
        /// </summary>
        private void ClearClientAuthority()
        {
            clientSeats?.Disconnect();
            clientTimeline.Reset();
            latestClientDynamic = null;
            loadedClientMap = null;
        }
        /// <summary>
        /// Reassembles full-snapshot chunks. Its LastCompletedTransfer serves as the campaign FULL
        /// sequence id.
        /// </summary>
        private readonly SnapshotReceiver assembler = new SnapshotReceiver();
        /// <summary>
        /// Per-slot input sequence numbers, cleared on each Connect.
        /// </summary>
        private readonly uint[] sequence = new uint[4];
        /// <summary>
        /// Last tick sent per slot. It limits each slot to one input per estimated tick.
        /// </summary>
        private readonly uint[] lastSentTick = new uint[4];
        /// <summary>
        /// Button edges gathered between sends. They are merged into the next input that actually
        /// goes out.
        /// </summary>
        private readonly OnlineButtons[] pendingPresses = new OnlineButtons[4];
        private CrossPlatformSocket socket;
        private OnlineWelcome welcome;
        private string expectedContentVersion;
        /// <summary>
        /// baseTick and baseTime together anchor EstimatedGameplayTick, and every accepted
        /// authoritative state updates both.
        /// </summary>
        private uint baseTick;
        private double baseTime;

        /// <summary>
        /// Subscribes once for the component's lifetime. OnDestroy removes the same handlers.
        /// </summary>
        private void Awake()
        {
            socket = GetComponent<CrossPlatformSocket>();
            socket.Packet += Receive;
            socket.Closed += Closed;
        }
        /// <summary>
        /// The content version must be non-blank and at most 128 characters. All legacy
        /// per-connection state is reset and clean mode is switched off before the socket opens.
        /// The ticket is sent as JSON with a single "ticket" field.
        /// </summary>
        public void Connect(string url, string ticket, string contentVersion)
        {
            if (string.IsNullOrWhiteSpace(contentVersion) ||
                contentVersion.Length > 128)
                throw new ArgumentException("Expected content identity required");
            expectedContentVersion = contentVersion;
            welcome = null;
            cleanClientMode060 = false;
            assembler.Reset();
            ResetOnlineDynamicFeed();
            onlineReceiveBarrier.Reset();
            Array.Clear(sequence, 0, 4);
            Array.Clear(lastSentTick, 0, 4);
            Array.Clear(pendingPresses, 0, 4);
            ResetCampaignAppliedFull060();
            socket.Connect(url, JsonUtility.ToJson(new Ticket { ticket = ticket }));
        }
        /// <summary>
        /// Clears both modes' state and the pending intent, then raises Disconnected. Receive's
        /// catch also calls it after stopping the socket.
        /// </summary>
        private void Closed(string reason)
        {
            ResetClean060();
            ClearClientAuthority();
            welcome = null;
            assembler.Reset();
            ResetCampaignAppliedFull060();
            Disconnected?.Invoke(reason);
        }
        private void Receive(byte[] packet)
        {
            // Clean mode has its own framing and error handling, so legacy parsing never sees
            // those packets.
            if (cleanClientMode060) { ReceiveClean060(packet); return; }
            try
            {
                if (packet == null || packet.Length == 0)
                    throw new System.IO.InvalidDataException("Empty packet");
                // The first byte names the transport kind. Any kind not handled below is treated
                // as a full-snapshot chunk.
                if (packet[0] == (byte)OnlineTransportKind.AudioEvent)
                {
                    ReceiveOnlineAudio(packet);
                    return;
                }
                if (packet[0] == (byte)OnlineTransportKind.DynamicState)
                {
                    ReceiveOnlineDynamic(packet);
                    return;
                }
                // The welcome body is UTF-8 JSON following the kind byte.
                if (packet[0] == (byte)OnlineTransportKind.Welcome)
                {
                    // A second welcome on the same connection is fatal.
                    if (welcome != null)
                        throw new System.IO.InvalidDataException("Repeated admission");
                    var value = JsonUtility.FromJson<OnlineWelcome>(
                        Encoding.UTF8.GetString(packet, 1, packet.Length - 1));
                    // Between one and four seats, a lives entry for every seat, nonzero generation
                    // and level, matching content version, protocol 2 and a parseable room id are
                    // required.
                    if (value == null || value.contentVersion != expectedContentVersion ||
                        value.protocol != 2 || !Guid.TryParse(value.roomId, out _) ||
                        value.generation == 0u ||
                        value.level == 0u || value.seats == null ||
                        value.seats.Length < 1 || value.seats.Length > 4 ||
                        value.lives == null || value.lives.Length != value.seats.Length)
                        throw new System.IO.InvalidDataException("Admission context");
                    // Each seat index must be at most 3, and each life must be nonzero.
                    for (int i = 0; i < value.seats.Length; i++)
                        if (value.seats[i] > 3 || value.lives[i] == 0u)
                            throw new System.IO.InvalidDataException("Admission seat");
                    // Audio dedup restarts from the welcome's seed on every admission.
                    onlineAudioDedup.Reset(value.audioSeed);
                    // Runs before welcome is assigned, so a failed seat binding leaves the client
                    // unadmitted when the catch closes the connection.
                    ValidateClientWelcome(value);
                    welcome = value;
                    onlineClockRunning = value.clockRunning;
                    baseTick = value.tick;
                    baseTime = Time.realtimeSinceStartupAsDouble;
                    Admitted?.Invoke(value);
                    return;
                }
                // From here on the packet is a full-snapshot chunk, which is only valid after
                // admission.
                if (welcome == null)
                    throw new System.IO.InvalidDataException("Snapshot before admission");
                // Returns quietly until all chunks of a transfer have arrived.
                if (!assembler.Add(packet,
                        Time.realtimeSinceStartupAsDouble, out byte[] compressed))
                    return;
                OnlineRoomSnapshot value060 =
                    DecodeMeasured060(compressed, true);
                // A FULL must carry a world and at most 512 actors, and may not go back to a level
                // before the admitted one.
                if (value060 == null || value060.contentVersion != expectedContentVersion ||
                    value060.protocol != 2 || value060.roomId != welcome.roomId ||
                    value060.generation != welcome.generation || value060.level < welcome.level ||
                    value060.world == null || value060.actors == null || value060.actors.Length > 512)
                    throw new System.IO.InvalidDataException("Snapshot context");
                // With full apply required, a missing apply callback rejects the connection
                // instead of skipping the apply.
                if (RequireFullApply060 && RequiredFullApply060 == null)
                    throw new System.IO.InvalidDataException(
                        "Required production FULL Apply missing");
                // Captured before AcceptClientSnapshot can replace fields with preserved dynamic
                // data.
                AppliedCandidate060 campaignCandidate = CaptureCampaignFullCandidate060(value060, compressed, assembler.LastCompletedTransfer);
                if (!AcceptClientSnapshot(value060))
                    return;
                // An apply callback that returns false closes the connection.
                if (RequiredFullApply060 != null &&
                    !ApplyRequiredMeasured060(value060, compressed.Length))
                    throw new System.IO.InvalidDataException(
                        "Required production FULL Apply rejected");
                // Subscribers see the snapshot before the barrier records that this level's FULL
                // completed.
                Snapshot?.Invoke(value060);
                onlineReceiveBarrier.CompletedFull(value060.level);
                welcome.level = value060.level;
                onlineClockRunning = value060.clockRunning;
                baseTick = ClientTick(value060.tick);
                baseTime = Time.realtimeSinceStartupAsDouble;
                foreach (OnlineActorState actor in value060.actors)
                    for (int i = 0; i < welcome.seats.Length; i++)
                        if (actor.seat == welcome.seats[i] && actor.life != 0u)
                            welcome.lives[i] = actor.life;
                // Runs last, after the level, clock and lives have been updated, so the candidate
                // check sees current state.
                CompleteCampaignFullCandidate060(campaignCandidate, value060);
            }
            catch (Exception)
            {
                // Every error in legacy receiving ends the connection the same way.
                socket.Stop();
                Closed("Protocol rejected");
            }
        }
        /// <summary>
        /// Edge bits, meaning all except the held bits and Jump, are collected on every call. At
        /// most one input goes out per slot per estimated tick. An edge sampled on a frame whose
        /// tick was already sent is kept and merged into the next sent input.
        /// </summary>
        public bool SendInput(int localSlot, HeroInput sampled)
        {
            if (cleanClientMode060) return SendCleanInput060(localSlot, sampled);
            if (welcome == null || localSlot < 0 || localSlot >= welcome.seats.Length)
                return false;
            uint tick = EstimatedGameplayTick;
            Vector2 aim = sampled.AimDirection.normalized;
            OnlineButtons presses = OnlineClientInputEncoding.Buttons(sampled);
            pendingPresses[localSlot] |= presses &
                ~(OnlineButtons.JumpHeld | OnlineButtons.FireHeld | OnlineButtons.SecondaryFireHeld |
                  OnlineButtons.Jump);
            if (tick <= lastSentTick[localSlot]) return false;
            presses |= pendingPresses[localSlot];
            // The aim is normalized before being split into X and Y. The sequence is incremented
            // before sending, so a refused send uses up the number.
            OnlineInput input = new OnlineInput
            {
                Room = Guid.Parse(welcome.roomId),
                Generation = welcome.generation,
                Level = welcome.level,
                Life = welcome.lives[localSlot],
                Seat = welcome.seats[localSlot],
                Sequence = ++sequence[localSlot],
                Tick = tick,
                Move = sampled.Move,
                AimX = aim.x,
                AimY = aim.y,
                Buttons = presses,
                ConnectionEpoch = welcome.connectionEpoch,
                MappingEpoch = welcome.mappingEpoch
            };
            // The sent tick and the edge buffer only change on a successful send, so a refused
            // send is retried next frame with the edges kept.
            if (!socket.Send(OnlineInputCodec.Encode(input))) return false;
            lastSentTick[localSlot] = tick;
            pendingPresses[localSlot] = OnlineButtons.None;
            return true;
        }
        private void OnDestroy()
        {
            if (socket)
            {
                socket.Packet -= Receive;
                socket.Closed -= Closed;
                socket.Stop();
            }
        }

        /// <summary>
        /// The flag picks full or dynamic decoding of the same wire format.
        /// </summary>
        private OnlineRoomSnapshot DecodeMeasured060(
            byte[] bytes, bool full)
        {
            return OnlineSnapshotWireCodec.Decode(bytes, full);
        }

        /// <summary>
        /// Passes the snapshot straight to the required apply callback.
        /// </summary>
        private bool ApplyRequiredMeasured060(
            OnlineRoomSnapshot state, int bytes)
        {
            return RequiredFullApply060(state);
        }

        /// <summary>
        /// Raises Snapshot for an accepted dynamic snapshot.
        /// </summary>
        private void InvokeFastMeasured060(
            OnlineRoomSnapshot state, int bytes)
        {
            Snapshot?.Invoke(state);
        }

        /// <summary>
        /// Holds encoded clean inputs per slot and sequence, so a retry resends exactly the same
        /// bytes.
        /// </summary>
        private readonly ClientInputRetention060 cleanRetention060 = new ClientInputRetention060();
        private bool cleanClientMode060;
        /// <summary>
        /// Set when an ack with Applied is sent, and cleared whenever recovery is requested.
        /// CleanReady060 depends on it.
        /// </summary>
        private bool cleanAckQueued060;
        private Welcome060 cleanWelcome060;
        private PublicationReceiver060 cleanReceiver060;
        private OwnedBinding060[] cleanBindings060;
        public Func<Welcome060, bool> RequiredCleanWelcomeAdmission060;
        public Func<CompositeForApply060, NativeApplyReceipt060> RequiredCleanNativeApply060;

        /// <summary>
        /// The most recent encoded input per slot. RetryLastCleanInput060 reads its sequence back
        /// from these bytes.
        /// </summary>
        private readonly byte[][] cleanLastInput060 = new byte[4][];
        private readonly double[] cleanLastInputAt060 = new double[4];
        private readonly uint[] cleanSequence060 = new uint[4], cleanSentTick060 = new uint[4];
        private readonly OnlineButtons[] cleanPendingEdges060 = new OnlineButtons[4];
        public event Action<Welcome060> CleanAdmitted060;
        // Complete only after the current FULL, bindings, and baseline ACK are accepted.
        public bool CleanReady060 => cleanClientMode060 && cleanWelcome060 != null && cleanReceiver060 != null && cleanReceiver060.HasBaseline && cleanAckQueued060;
        /// <summary>
        /// Both callbacks are required. State from an earlier clean session is reset before the
        /// mode flag is set and the admission text is sent.
        /// </summary>
        public void ConnectClean060(string url, string grantedTicket, Func<Welcome060, bool> trustedWelcomeAdmission, Func<CompositeForApply060, NativeApplyReceipt060> nativeApply)
        {
            if (trustedWelcomeAdmission == null || nativeApply == null) throw new ArgumentException("Trusted admission and actual native Apply required");
            ResetClean060(); cleanClientMode060 = true; RequiredCleanWelcomeAdmission060 = trustedWelcomeAdmission; RequiredCleanNativeApply060 = nativeApply;
            // Covers a call made before Awake has cached the socket.
            if (socket == null) socket = GetComponent<CrossPlatformSocket>();
            socket.Connect(url, Encoding.UTF8.GetString(ControlJson060.Admission(grantedTicket)));
        }
        /// <summary>
        /// Cancels the receiver and clears the welcome, bindings, readiness, retention and per-slot
        /// input state.
        /// </summary>
        private void ResetClean060()
        {
            cleanReceiver060?.Cancel(); cleanReceiver060 = null; cleanWelcome060 = null; cleanBindings060 = null; cleanAckQueued060 = false;
            cleanRetention060.Reset();
            Array.Clear(cleanLastInput060, 0, 4); Array.Clear(cleanSequence060, 0, 4); Array.Clear(cleanSentTick060, 0, 4); Array.Clear(cleanPendingEdges060, 0, 4);
        }
        /// <summary>
        /// The first frame must be a welcome. Every later frame is checked against the welcome's
        /// context and handled by kind. A recovery_required error with a live receiver asks for
        /// recovery. Any other failure stops the socket and raises Disconnected directly, without
        /// Closed.
        /// </summary>
        private void ReceiveClean060(byte[] packet)
        {
            try
            {
                // Frames are decoded for the dedicated-to-client direction only.
                FrameHeader060 header = FrameHeader060.Decode(packet, TransportDirection060.DedicatedToClient);
                byte[] body = PublicationSender060.Payload(packet);
                double now = Time.realtimeSinceStartupAsDouble;
                // A welcome is accepted once per session, and only when both required callbacks
                // are present.
                if (header.Kind == FrameKind060.Welcome)
                {
                    if (cleanWelcome060 != null || RequiredCleanWelcomeAdmission060 == null ||
                        RequiredCleanNativeApply060 == null) throw new ContractException060("context_conflict");
                    Welcome060 value = Welcome060.Read(body);
                    // The header must agree with the context the welcome itself declares.
                    PublicationReceiver060.HeaderContext(header, value.Context);
                    // The frame's transfer id must name the required baseline, and the admission
                    // callback must approve the welcome.
                    if (header.TransferId != value.RequiredBaseline.TransferId ||
                        !RequiredCleanWelcomeAdmission060(value)) throw new ContractException060("context_conflict");
                    cleanWelcome060 = value; cleanBindings060 = value.OwnedBindings;
                    // The receiver starts at the welcome's mapping epoch and required baseline,
                    // and applies through the native apply callback.
                    cleanReceiver060 = new PublicationReceiver060(value.Context, value.MappingEpoch, value.RequiredBaseline)
                    { RequiredNativeApply = RequiredCleanNativeApply060 };
                    CleanAdmitted060?.Invoke(value);
                }
                else if (cleanReceiver060 == null)
                    throw new ContractException060("context_conflict");
                else
                {
                    // Later frames must carry the admitted context.
                    PublicationReceiver060.HeaderContext(header, cleanWelcome060.Context);
                    if (header.Kind == FrameKind060.ServerPublicationOffer)
                        cleanReceiver060.Offer(header, body, now);
                    else if (header.Kind == FrameKind060.ProtocolError)
                    {
                        // The error body is parsed as strict JSON within the JsonLimits060 bounds.
                        // A fatal error ends the session, and any other error triggers recovery.
                        ProtocolError060 error = ProtocolError060.Read(StrictJson060.Parse(body, new JsonLimits060(4_096, 12, 256, 512, 4, 32)), cleanWelcome060.Context.ConnectionEpoch, cleanWelcome060.Context);
                        if (error.Fatal) throw new ContractException060(CommonError060.CodeName(error.Error.Code));
                        QueueCleanRecovery060("ApplyFailed", now);
                    }
                    else if (header.Kind == FrameKind060.Full || header.Kind == FrameKind060.Fast)
                    {
                        // Null means no acknowledgement is due yet, for example while chunks are
                        // still arriving.
                        AppliedAck060 ack = cleanReceiver060.Chunk(header, body, now);
                        if (ack == null) return;
                        // The ack is sent whether or not the apply succeeded, and a refused send
                        // is fatal.
                        if (!socket.Send(FrameFactory060.Control(cleanWelcome060.Context, FrameKind060.AppliedAck, ack.Descriptor.TransferId, ack.Encode(), TransportDirection060.ClientToDedicated)))
                            throw new ContractException060("dependency_unavailable");
                        // A successful apply marks the client ready and anchors the tick estimate
                        // on the applied tick and clock state.
                        if (ack.Applied) { cleanAckQueued060 = true; baseTick = cleanReceiver060.LastAppliedTick; baseTime = now; onlineClockRunning = cleanReceiver060.LastAppliedClockRunning; }
                        else QueueCleanRecovery060("ApplyFailed", now);
                    }
                    else throw new ContractException060("invalid_request");
                }
            }
            catch (ContractException060 ex)
            {
                // Only recovery_required with a live receiver is recoverable. Every other contract
                // error disconnects.
                if (ex.Code == "recovery_required" && cleanReceiver060 != null)
                    QueueCleanRecovery060("RevisionGap", Time.realtimeSinceStartupAsDouble);
                else { socket.Stop(); ResetClean060(); Disconnected?.Invoke("Protocol rejected"); }
            }
            catch (Exception)
            { socket.Stop(); ResetClean060(); Disconnected?.Invoke("Protocol rejected"); }
        }
        /// <summary>
        /// Clears readiness first, so inputs stop until a new applied ack. A null request means
        /// nothing is sent. The frame names the last applied baseline's transfer, or the welcome's
        /// required baseline if nothing has been applied.
        /// </summary>
        private void QueueCleanRecovery060(string reason, double now)
        {
            cleanAckQueued060 = false;  // A recovery request must never be confused with fast-tick readiness.
            RecoveryRequest060 request = cleanReceiver060.RequestRecovery(reason, now);
            if (request == null) return;
            ulong transfer = request.LastAppliedBaseline == null ? cleanWelcome060.RequiredBaseline.TransferId : request.LastAppliedBaseline.TransferId;
            if (!socket.Send(FrameFactory060.Control(cleanWelcome060.Context, FrameKind060.Recovery, transfer, request.Encode(), TransportDirection060.ClientToDedicated)))
                { socket.Stop(); ResetClean060(); Disconnected?.Invoke("Recovery unavailable"); }
        }
        /// <summary>
        /// Update calls this every frame in clean mode. A timeout queues recovery, and any
        /// exception ends the session.
        /// </summary>
        public void PollCleanDeadlines060()
        {
            if (!cleanClientMode060 || cleanReceiver060 == null) return;
            try { if (cleanReceiver060.TimedOut(Time.realtimeSinceStartupAsDouble)) QueueCleanRecovery060("RevisionGap", Time.realtimeSinceStartupAsDouble); }
            catch (Exception) { socket.Stop(); ResetClean060(); Disconnected?.Invoke("Recovery expired"); }
        }
        /// <summary>
        /// Uses the same edge merging and one-send-per-tick rule as SendInput. Here the sequence,
        /// sent tick, retention and edge buffer are updated before sending, so a refused send can
        /// only be repeated through the retry methods.
        /// </summary>
        private bool SendCleanInput060(int localSlot, HeroInput sampled)
        {
            if (!CleanReady060 || localSlot < 0 || localSlot >= cleanBindings060.Length) return false;
            uint tick = EstimatedGameplayTick;
            OnlineButtons presses = OnlineClientInputEncoding.Buttons(sampled);
            cleanPendingEdges060[localSlot] |= presses & ~(OnlineButtons.JumpHeld | OnlineButtons.FireHeld | OnlineButtons.SecondaryFireHeld | OnlineButtons.Jump);
            if (tick <= cleanSentTick060[localSlot]) return false;
            presses |= cleanPendingEdges060[localSlot]; Vector2 aim = sampled.AimDirection.normalized; OwnedBinding060 binding = cleanBindings060[localSlot]; ReceiverContext060 ctx = cleanWelcome060.Context;
            // Level, room and epochs come from the admitted context. Life and wire index come from
            // the slot's current binding.
            byte[] raw = RawInput70Codec060.Encode(new RawInput70Value060(ctx.RoomId, ctx.Generation, ctx.LevelEpoch, binding.Life, ++cleanSequence060[localSlot], tick, binding.WireIndex, sampled.Move, aim.x, aim.y, (InputButtons060)presses, ctx.ConnectionEpoch, cleanWelcome060.MappingEpoch));
            double now = Time.realtimeSinceStartupAsDouble;
            cleanRetention060.Retain(localSlot, raw, now);
            cleanLastInput060[localSlot] = raw;
            cleanLastInputAt060[localSlot] = now; cleanSentTick060[localSlot] = tick; cleanPendingEdges060[localSlot] = OnlineButtons.None;
            return socket.Send(raw);
        }
        /// <summary>
        /// Reads the sequence back from the stored bytes and asks retention for exactly those
        /// bytes. If nothing is retained, the result is false.
        /// </summary>
        public bool RetryLastCleanInput060(int localSlot)
        {
            if (!CleanReady060 || localSlot < 0 || localSlot > 3 || cleanLastInput060[localSlot] == null) return false;
            uint sequence = RawInput70Codec060.Decode(cleanLastInput060[localSlot]).Sequence;
            byte[] same = cleanRetention060.Retry(localSlot, sequence, Time.realtimeSinceStartupAsDouble);
            return same != null && socket.Send(same);
        }

        /// <summary>
        /// Resends a retained input by explicit sequence. Unknown or resolved sequences return
        /// false.
        /// </summary>
        public bool RetryCleanInput060(int localSlot, uint originalSequence)
        {
            if (!CleanReady060 || localSlot < 0 || localSlot >= cleanBindings060.Length) return false;
            byte[] same = cleanRetention060.Retry(localSlot, originalSequence, Time.realtimeSinceStartupAsDouble);
            return same != null && socket.Send(same);
        }
        /// <summary>
        /// Throws for a slot outside 0..3 or a null observation. The stored last input is only
        /// cleared once its own sequence is no longer unresolved.
        /// </summary>
        public void ObserveCleanProcessedInput060(int localSlot, ProcessedInputState060 observed)
        {
            if (localSlot < 0 || localSlot > 3 || observed == null) throw new ArgumentException();
            cleanRetention060.Observe(localSlot, observed);
            byte[] last = cleanLastInput060[localSlot];
            if (last != null)
            {
                // A newer sequence owns the one stored raw buffer. Never clear it
                // merely because an older exact retry is now resolved.
                uint lastSequence = RawInput70Codec060.Decode(last).Sequence;
                if (!cleanRetention060.HasUnresolved(localSlot, lastSequence))
                    cleanLastInput060[localSlot] = null;
            }
        }

        /// <summary>
        /// The new life must be strictly greater than the bound one, otherwise it throws. Example:
        /// life 3 to 4 rebinds the slot, and its next input or intent carries sequence 1.
        /// </summary>
        public void UpdateCleanOwnedLife060(int localSlot, string authoritativeActorId, uint authoritativeLife)
        {
            if (cleanBindings060 == null || localSlot < 0 || localSlot >= cleanBindings060.Length) throw new ContractException060("context_conflict");
            OwnedBinding060 old = cleanBindings060[localSlot];
            if (authoritativeLife <= old.Life) throw new ContractException060("context_conflict");
            cleanBindings060[localSlot] = new OwnedBinding060(localSlot, old.GlobalSeat, old.WireIndex, authoritativeActorId, authoritativeLife);
            // A new life epoch restarts the per-life sequence and invalidates stale unsent edges.
            cleanSequence060[localSlot] = cleanSentTick060[localSlot] = 0u;
            cleanRetention060.ResetSlot(localSlot);
            cleanPendingEdges060[localSlot] = OnlineButtons.None; cleanLastInput060[localSlot] = null;
        }

        /// <summary>
        /// Intents share the per-slot sequence with inputs. The caller supplies the tick, and the
        /// intent's sequence goes where other control frames pass a transfer id.
        /// </summary>
        public bool SendCleanIntent060(int localSlot, uint clientTick, string action, string material = null)
        {
            if (!CleanReady060 || localSlot < 0 || localSlot >= cleanBindings060.Length) return false;
            ReceiverContext060 ctx = cleanWelcome060.Context; ulong mapping = cleanWelcome060.MappingEpoch; OwnedBinding060 b = cleanBindings060[localSlot];
            OwnedIntent060 intent = new OwnedIntent060(ctx, mapping, b, ++cleanSequence060[localSlot], clientTick, action, material);
            return socket.Send(FrameFactory060.Control(cleanWelcome060.Context, intent.Kind, intent.Sequence, intent.Encode(), TransportDirection060.ClientToDedicated));
        }
    }
}
