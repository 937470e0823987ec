/*
 * Declares protocol enums, input button flags and fixed version numbers and sizes. The enums with
 * explicit byte values have no zero member, so their default value matches no name.
 */
using System;

namespace Syvotix.Contracts060
{
    public enum AudioKind060 : byte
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

    public enum CampaignLifeMode060
    {
        Normal,
        Iron
    }

    public enum Difficulty060
    {
        Easy,
        Normal,
        Hard
    }

    /// <summary>
    /// InvalidRequest is 0 and the default error code.
    /// </summary>
    public enum ErrorCode060
    {
        InvalidRequest,
        InvalidJson,
        DuplicateMember,
        UnknownMember,
        InvalidMetadata,
        CredentialRequired,
        CredentialExpired,
        PurposeDenied,
        OriginDenied,
        CsrfDenied,
        ResourceNotFound,
        OperationBodyConflict,
        RevisionConflict,
        ContextConflict,
        ScopeRetired,
        BodyLimitExceeded,
        UnsupportedMedia,
        UnsupportedEncoding,
        RateLimited,
        QuotaExceeded,
        DependencyUnavailable,
        AuthorityUnavailable,
        CommitOutcomeUnknown,
        RecoveryRequired
    }

    /// <summary>
    /// Values skip 2, 6 and 8, so a byte holding one of those casts to an unnamed FrameKind060 that
    /// Enum.IsDefined rejects.
    /// </summary>
    public enum FrameKind060 : byte
    {
        Welcome = 1,
        Full = 3,
        Fast = 4,
        Personal = 5,
        Construction = 7,
        AppliedAck = 9,
        Recovery = 10,
        ProtocolError = 11,
        ServerPublicationOffer = 12
    }

    public enum GameKind060
    {
        CampaignHeroes,
        CampaignInvaders,
        ArenaFfa,
        ArenaTeam,
        EndlessCastle,
        EditorTest
    }

    /// <summary>
    /// Each member is a single bit from 1 to 256, so flags combine by OR; for example, Jump |
    /// JumpHeld is 9 and FireHeld | SecondaryFireHeld is 6.
    /// </summary>
    [Flags]
    public enum InputButtons060 : ushort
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

    public enum JsonKind060
    {
        Null,
        Boolean,
        Number,
        String,
        Array,
        Object
    }

    /// <summary>
    /// NoMutation is 0, so a default-initialised value claims no mutation rather than Unknown.
    /// </summary>
    public enum OutcomeKnowledge060
    {
        NoMutation,
        Committed,
        Unknown,
        NotApplicable
    }

    public enum PersonalAction060 : byte
    {
        Open = 1,
        Close = 2,
        Respawn = 3
    }

    /// <summary>
    /// At SimulationTickRate 60, one tick lasts 1/60 s, about 16.7 ms, so 120 ticks span two
    /// seconds.
    /// </summary>
    public static class ProtocolVersions060
    {
        public const byte Frame = 3;
        public const ushort RawInput = 2;
        public const int RawInputBytes = 70;
        public const int Composite = 3;
        public const int CellPacking = 1;
        public const int PersonalPayload = 3;
        public const int ConstructionPayload = 3;
        public const int Room = 1;
        public const int Descriptor = 2;
        public const int Content = 1;
        public const int RequirementsProtocol = 2;
        public const int SimulationTickRate = 60;
    }

    public enum TransportDirection060
    {
        ClientToDedicated,
        DedicatedToClient
    }
}
