using System;
using System.Collections.Generic;

namespace Syvotix.Online
{
    /// <summary>One arena seat: who controls it, which local slot and owner hold it, and the native hero body.</summary>
    internal sealed class ArenaParticipant060
    {
        internal readonly int GlobalSeat, LocalSlot;
        internal readonly ArenaControllerKind060 Kind;
        internal readonly Guid Owner, Lease;
        internal readonly long Connection;
        internal uint Life;
        internal UnityEngine.Component NativeBody;
        internal ArenaParticipant060(int globalSeat, ArenaControllerKind060 kind, int localSlot, Guid owner, Guid lease, long connection, uint life, UnityEngine.Component nativeBody)
        {
            if (globalSeat < 0 || globalSeat > 49 || localSlot < -1 || localSlot > 3) throw new ArgumentOutOfRangeException(nameof(globalSeat));
            GlobalSeat = globalSeat; Kind = kind; LocalSlot = localSlot; Owner = owner; Lease = lease; Connection = connection; Life = life; NativeBody = nativeBody;
        }
    }

    /// <summary>The arena's seats by global seat; a remote input is owned only by the exact owner, lease, connection, slot and life.</summary>
    internal sealed class ArenaParticipantRegistry060
    {
        private readonly Dictionary<int, ArenaParticipant060> rows = new Dictionary<int, ArenaParticipant060>();
        internal void Register(ArenaParticipant060 row) { if (row == null || rows.ContainsKey(row.GlobalSeat)) throw new InvalidOperationException("Arena seat already registered"); rows.Add(row.GlobalSeat, row); }
        internal bool TryGet(int globalSeat, out ArenaParticipant060 row) => rows.TryGetValue(globalSeat, out row);
        internal IEnumerable<ArenaParticipant060> Rows => rows.Values;
        internal bool OwnsHumanInput(int globalSeat, uint life, Guid owner, Guid lease, long connection, int localSlot)
        {
            return rows.TryGetValue(globalSeat, out ArenaParticipant060 row) && row.Kind != ArenaControllerKind060.ScriptedBot &&
                row.Owner != Guid.Empty && row.Owner == owner && row.Lease == lease && row.Connection == connection && connection > 0 &&
                row.LocalSlot == localSlot && row.Life == life && life != 0;
        }
    }

    /// <summary>The identity an arena frame is captured under: room, generation, level epoch and tick.</summary>
    internal sealed class ArenaCaptureContext060
    {
        internal readonly Guid Room; internal readonly uint Generation, LevelEpoch, Tick;
        internal ArenaCaptureContext060(Guid room, uint generation, uint levelEpoch, uint tick) { Room = room; Generation = generation; LevelEpoch = levelEpoch; Tick = tick; }
        internal bool Same(ArenaCaptureContext060 other) => other != null && Room == other.Room && Generation == other.Generation && LevelEpoch == other.LevelEpoch && Tick == other.Tick;
    }

    /// <summary>The frame a publisher selected independently of any capture: its context and sequence.</summary>
    internal sealed class ArenaFrameSelection060
    {
        internal readonly ArenaCaptureContext060 Context; internal readonly ulong Sequence;
        internal ArenaFrameSelection060(ArenaCaptureContext060 context, ulong sequence) { Context = context; Sequence = sequence; }
        internal bool Same(ArenaFrameSelection060 other) => other != null && Sequence == other.Sequence && Context != null && Context.Same(other.Context);
    }

    /// <summary>A captured arena frame: its selection stamp and the actor rows read at that moment.</summary>
    internal sealed class ArenaCapturedFrame060
    {
        internal readonly ArenaFrameSelection060 Stamp; internal readonly OnlineActorState[] Actors; internal readonly bool[] Dynamic;
        internal ArenaCapturedFrame060(ArenaFrameSelection060 stamp, OnlineActorState[] actors, bool[] dynamic)
        {
            if (stamp == null || actors == null || dynamic == null || dynamic.Length != actors.Length) throw new ArgumentException("Complete captured frame required");
            Stamp = stamp; Actors = (OnlineActorState[])actors.Clone(); Dynamic = (bool[])dynamic.Clone();
        }
    }

    /// <summary>The actor rows of one transport portion (all actors for FULL, the moving ones for FAST).</summary>
    internal sealed class ArenaActorPortion060
    {
        internal readonly ArenaFrameSelection060 Stamp; internal readonly OnlineActorState[] Actors;
        internal ArenaActorPortion060(ArenaFrameSelection060 stamp, OnlineActorState[] actors) { Stamp = stamp; Actors = actors; }
    }

    /// <summary>Resolves a captured frame against the independently selected one and projects its actor portions.</summary>
    internal sealed class ArenaFrameResolver060
    {
        private readonly ArenaCapturedFrame060 captured;
        internal ArenaFrameSelection060 Stamp => captured.Stamp;
        private ArenaFrameResolver060(ArenaCapturedFrame060 frame) { captured = frame; }
        internal static bool TryCreate(ArenaCapturedFrame060 captured, ArenaFrameSelection060 selected, out ArenaFrameResolver060 resolver)
        {
            resolver = captured != null && captured.Stamp.Same(selected) ? new ArenaFrameResolver060(captured) : null;
            return resolver != null;
        }
        internal bool MatchesSelected(ArenaFrameSelection060 selected) => captured.Stamp.Same(selected);
        internal bool TryProjectFullActors(ArenaFrameSelection060 selected, out ArenaActorPortion060 portion)
        {
            portion = MatchesSelected(selected) ? new ArenaActorPortion060(captured.Stamp, (OnlineActorState[])captured.Actors.Clone()) : null;
            return portion != null;
        }
        internal bool TryProjectFastActors(ArenaFrameSelection060 selected, out ArenaActorPortion060 portion)
        {
            portion = null;
            if (!MatchesSelected(selected)) return false;
            var moving = new List<OnlineActorState>();
            for (int n = 0; n < captured.Actors.Length; n++) if (captured.Dynamic[n]) moving.Add(captured.Actors[n]);
            portion = new ArenaActorPortion060(captured.Stamp, moving.ToArray());
            return true;
        }
    }

    /// <summary>Selects the seats one peer owns in a published frame.</summary>
    internal sealed class ArenaOwnedSelector060
    {
        internal readonly long Connection; internal readonly int[] Seats;
        internal ArenaOwnedSelector060(long connection, int[] seats) { Connection = connection; Seats = (int[])seats.Clone(); }
    }

    /// <summary>One owned seat as projected to its peer: the actor and life in that frame.</summary>
    internal sealed class ArenaOwnedProjection060
    {
        internal readonly int GlobalSeat; internal readonly uint Life; internal readonly OnlineActorState Actor;
        internal ArenaOwnedProjection060(int globalSeat, uint life, OnlineActorState actor) { GlobalSeat = globalSeat; Life = life; Actor = actor; }
    }
}

namespace Syvotix
{
    /// <summary>A native object the checkpoint required to be registered, and whether it was seen.</summary>
    internal sealed class NativeRegistrationObservation060
    {
        internal readonly string Id; internal readonly UnityEngine.Object Native; internal bool Observed;
        internal NativeRegistrationObservation060(string id, UnityEngine.Object native) { Id = id; Native = native; }
    }
}
