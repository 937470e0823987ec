/*
 * Declares online-play value types and enums. The input, construction and personal command structs
 * share the same identity fields: room, generation, level, life, sequence, tick and seat.
 * Alongside them are audio events, button flags, network metrics and outcomes, send kinds and
 * requirement targets.
 */
using System;

namespace Syvotix.Online
{
    public enum ArenaControllerKind060
    {
        Human,
        ScriptedBot
    }

    internal enum ArenaNativeFactoryKind060
    {
        PrototypeHero
    }

    internal enum ArenaTransportProvenance060
    {
        SelectedGlobalActorFrame
    }

    /// <summary>
    /// MaterialIndex is a byte, so only indices 0 to 255 fit.
    /// </summary>
    public struct ConstructionCommand
    {
        public Guid Room;
        public uint Generation;
        public uint Level;
        public uint Life;
        public uint Sequence;
        public uint Tick;
        public ushort Seat;
        public byte MaterialIndex;
    }

    public interface IOwnerFighterEntitlementVerifier056
    {
        bool Verify(NativeFighterEntitlement056 entitlement);
    }

    /// <summary>
    /// Count is 36, one past MetadataPublish, so it equals the number of metrics only while new
    /// members are added above it.
    /// </summary>
    public enum NetMetric060
    {
        FullCapture,
        FullEncode,
        FullDecode,
        FullMandatoryApply,
        FastCapture,
        FastEncode,
        FastDecode,
        FastObservers,
        HostUpdate,
        HeroUncachedSample,
        InvaderBotInput,
        FullFragmentCommitted,
        FastFragmentCommitted,
        ControlMessageCommitted,
        FullPendingQueue,
        FastPendingQueue,
        FullActiveQueue,
        FastActiveQueue,
        InputQueue,
        ControlQueue,
        ConfirmationQueue,
        FullPendingReplace,
        FastPendingReplace,
        FastBarrierDiscard,
        QueueRefusal,
        InputAccepted,
        InputRejected,
        ServerInputProtocolRejected,
        ClientProtocolRejected,
        RequiredFullApplyMissing,
        StateWriterException,
        ObserverClientDiagnostic,
        ObserverServerDiagnostic,
        ObserverNetExport,
        MetadataSerialize,
        MetadataPublish,
        Count
    }

    public enum NetOutcome060
    {
        Observed,
        Success,
        Rejected,
        Exception
    }

    /// <summary>
    /// Kind uses OnlineAudioKind, whose values 1 to 10 match AudioKind060 name for name.
    /// </summary>
    public struct OnlineAudioEvent
    {
        public ulong Id;
        public uint Tick;
        public uint Actor;
        public OnlineAudioKind Kind;
        public ushort Sound;
    }

    /// <summary>
    /// No member is 0, so default(OnlineAudioKind) matches no named kind.
    /// </summary>
    public enum OnlineAudioKind : byte
    {
        Shot = 1,
        Hit = 2,
        Death = 3,
        Explosion = 4,
        Rescue = 5,
        Extraction = 6,
        Shield = 7,
        Ability = 8,
        Equipment = 9,
        Melee = 10
    }

    /// <summary>
    /// Bit values match InputButtons060 name for name, so a ushort cast between the two keeps each
    /// flag; 9 of the 16 bits are used.
    /// </summary>
    [Flags]
    public enum OnlineButtons : ushort
    {
        None = 0,
        JumpHeld = 1,
        FireHeld = 2,
        SecondaryFireHeld = 4,
        Jump = 8,
        Super = 16,
        Melee = 32,
        Interact = 64,
        Drop = 128,
        Build = 256
    }

    /// <summary>
    /// Beyond the shared identity fields, it carries float Move, AimX and AimY, the button set and
    /// two ulong epochs.
    /// </summary>
    public struct OnlineInput
    {
        public Guid Room;
        public uint Generation;
        public uint Level;
        public uint Life;
        public uint Sequence;
        public uint Tick;
        public ushort Seat;
        public float Move;
        public float AimX;
        public float AimY;
        public OnlineButtons Buttons;
        public ulong ConnectionEpoch;
        public ulong MappingEpoch;
    }

    public enum OnlineLocalBank
    {
        None,
        General,
        HeroPrimary,
        HeroSuper,
        Equipment
    }

    /// <summary>
    /// Wait is 0 and the default send kind.
    /// </summary>
    public enum PeerSendKind060
    {
        Wait,
        Control,
        Fast,
        Full,
        Disconnect
    }

    /// <summary>
    /// Values 1 to 3 match PersonalAction060, and 0 has no name.
    /// </summary>
    public enum PersonalAction : byte
    {
        Open = 1,
        Close = 2,
        Respawn = 3
    }

    public struct PersonalCommand
    {
        public Guid Room;
        public uint Generation;
        public uint Level;
        public uint Life;
        public uint Sequence;
        public uint Tick;
        public ushort Seat;
        public PersonalAction Action;
    }

    public enum RequirementsTargetV2060
    {
        Windows,
        WebGL,
        Dedicated
    }
}
