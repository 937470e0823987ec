/*
 * Collects the shared names and contracts used to turn decoded save data into native save parts. A
 * static class holds string constants, each a JSON-pointer style fragment under $defs inside one
 * document, so code can name a schema definition without repeating the literal. Three interfaces
 * shape the pipeline. A reservation call takes retained-byte, node-count and depth limits. A codec
 * builds a part from an already decoded frozen DTO plus a preparation context. Each part exposes a
 * blob id and section kind and checks its references against a string-keyed dictionary of parts;
 * parts are disposable, so whoever holds them has to dispose them.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Save060
{
    /// <summary>
    /// Every value is the text doc0#/$defs/ followed by exactly the constant's own identifier, and
    /// a new member is expected to keep that match. Because these are const, the compiler copies
    /// the strings into each caller, so a changed value reaches another assembly only once that
    /// assembly is rebuilt.
    /// </summary>
    public static class GroupSaveRoots060
    {
        /// <summary>
        /// The list opens with small shared shapes such as a vector, owner, clock and references,
        /// which the later, larger definitions can build on.
        /// </summary>
        public const string Vec2 = "doc0#/$defs/Vec2";
        public const string ProfileOwner = "doc0#/$defs/ProfileOwner";
        public const string ContentContext = "doc0#/$defs/ContentContext";
        public const string CaptureClock = "doc0#/$defs/CaptureClock";
        public const string SectionRef = "doc0#/$defs/SectionRef";
        public const string RawBodyRef = "doc0#/$defs/RawBodyRef";
        public const string RawRequestRef = "doc0#/$defs/RawRequestRef";
        public const string Operation = "doc0#/$defs/Operation";
        public const string OriginalRequestRecord = "doc0#/$defs/OriginalRequestRecord";
        public const string PreferenceRef = "doc0#/$defs/PreferenceRef";
        public const string PreferencePart = "doc0#/$defs/PreferencePart";
        public const string GroupRules = "doc0#/$defs/GroupRules";
        public const string SettingsPart = "doc0#/$defs/SettingsPart";
        public const string TeamMember = "doc0#/$defs/TeamMember";
        public const string TeamPart = "doc0#/$defs/TeamPart";
        public const string NativeScenePart = "doc0#/$defs/NativeScenePart";
        public const string RunPart = "doc0#/$defs/RunPart";
        public const string NativeActorRef = "doc0#/$defs/NativeActorRef";
        public const string ParticipantPart = "doc0#/$defs/ParticipantPart";
        public const string SavedTimer = "doc0#/$defs/SavedTimer";
        public const string SavedContact = "doc0#/$defs/SavedContact";
        public const string SavedAction = "doc0#/$defs/SavedAction";
        public const string HistoryEntry = "doc0#/$defs/HistoryEntry";
        public const string BotPart = "doc0#/$defs/BotPart";
        public const string NpcMemory = "doc0#/$defs/NpcMemory";
        public const string ServiceRequest = "doc0#/$defs/ServiceRequest";
        public const string ServiceReceipt = "doc0#/$defs/ServiceReceipt";
        public const string SavedService = "doc0#/$defs/SavedService";
        public const string NpcLedger = "doc0#/$defs/NpcLedger";
        public const string NpcPart = "doc0#/$defs/NpcPart";
        public const string GroupManifest = "doc0#/$defs/GroupManifest";
        public const string UploadPart = "doc0#/$defs/UploadPart";
        /// <summary>
        /// Prepare and Commit are bare definition names here; they share a word with, but are
        /// separate from, the Prepare method declared on the codec interface below.
        /// </summary>
        public const string Prepare = "doc0#/$defs/Prepare";
        public const string Commit = "doc0#/$defs/Commit";
        public const string GroupCommitReceipt = "doc0#/$defs/GroupCommitReceipt";
        public const string ProfileCheckpointHead = "doc0#/$defs/ProfileCheckpointHead";
        public const string RestorePrepare = "doc0#/$defs/RestorePrepare";
        public const string PreparedRestore = "doc0#/$defs/PreparedRestore";
        public const string Completion = "doc0#/$defs/Completion";
        public const string PartPayload = "doc0#/$defs/PartPayload";
        public const string AccountBlobRef = "doc0#/$defs/AccountBlobRef";
        public const string AccountCaptureBoundary = "doc0#/$defs/AccountCaptureBoundary";
        public const string AccountPreferenceOwnerRef = "doc0#/$defs/AccountPreferenceOwnerRef";
        public const string AccountParticipant = "doc0#/$defs/AccountParticipant";
        public const string AccountGroupManifest = "doc0#/$defs/AccountGroupManifest";
        /// <summary>
        /// The Account-prefixed names run together from AccountBlobRef to
        /// AccountParticipantContinuation, and four more Account names appear later beside the Npc
        /// records.
        /// </summary>
        public const string AccountGroupSavePrepareRequest = "doc0#/$defs/AccountGroupSavePrepareRequest";
        public const string AccountGroupSaveCommitRequest = "doc0#/$defs/AccountGroupSaveCommitRequest";
        public const string AccountGroupSaveReceipt = "doc0#/$defs/AccountGroupSaveReceipt";
        public const string AccountGroupSaveReply = "doc0#/$defs/AccountGroupSaveReply";
        public const string AccountRestorePrepareRequest = "doc0#/$defs/AccountRestorePrepareRequest";
        public const string AccountRestorePrepared = "doc0#/$defs/AccountRestorePrepared";
        public const string AccountRestoreCommitRequest = "doc0#/$defs/AccountRestoreCommitRequest";
        public const string AccountNpcStockHead = "doc0#/$defs/AccountNpcStockHead";
        public const string AccountNpcServiceRequest = "doc0#/$defs/AccountNpcServiceRequest";
        public const string AccountNpcServiceCommitRequest = "doc0#/$defs/AccountNpcServiceCommitRequest";
        public const string AccountNpcServiceReceipt = "doc0#/$defs/AccountNpcServiceReceipt";
        public const string AccountNpcEffectMarker = "doc0#/$defs/AccountNpcEffectMarker";
        public const string AccountNpcServiceReply = "doc0#/$defs/AccountNpcServiceReply";
        public const string AccountParticipantContinuation = "doc0#/$defs/AccountParticipantContinuation";
        public const string GridPoint = "doc0#/$defs/GridPoint";
        public const string Color = "doc0#/$defs/Color";
        public const string ImmutableContentRef = "doc0#/$defs/ImmutableContentRef";
        public const string NoncampaignScene = "doc0#/$defs/NoncampaignScene";
        public const string CastleSpawn = "doc0#/$defs/CastleSpawn";
        public const string CastleSegment = "doc0#/$defs/CastleSegment";
        public const string CastleShrine = "doc0#/$defs/CastleShrine";
        public const string CastleWorld = "doc0#/$defs/CastleWorld";
        public const string CastlePendingReward = "doc0#/$defs/CastlePendingReward";
        public const string CastleRun = "doc0#/$defs/CastleRun";
        public const string ArenaScore = "doc0#/$defs/ArenaScore";
        public const string ArenaSeatTiming = "doc0#/$defs/ArenaSeatTiming";
        public const string ArenaRun = "doc0#/$defs/ArenaRun";
        public const string EditorPortal = "doc0#/$defs/EditorPortal";
        public const string EditorTint = "doc0#/$defs/EditorTint";
        public const string EditorWorld = "doc0#/$defs/EditorWorld";
        public const string EditorRun = "doc0#/$defs/EditorRun";

        /// <summary>
        /// The blank line only separates the campaign, navigation, continuation and editor layout
        /// names from the group above and has no effect on any value.
        /// </summary>
        public const string CampaignHeroesScene = "doc0#/$defs/CampaignHeroesScene";
        public const string CampaignInvadersScene = "doc0#/$defs/CampaignInvadersScene";
        public const string CampaignHeroesRun = "doc0#/$defs/CampaignHeroesRun";
        public const string CampaignInvadersRun = "doc0#/$defs/CampaignInvadersRun";
        public const string HeroNavigationStep = "doc0#/$defs/HeroNavigationStep";
        public const string GridNavigationStep = "doc0#/$defs/GridNavigationStep";
        public const string HeroNavigation = "doc0#/$defs/HeroNavigation";
        public const string GridNavigation = "doc0#/$defs/GridNavigation";
        public const string CompanionObjective = "doc0#/$defs/CompanionObjective";
        public const string CompanionContinuation = "doc0#/$defs/CompanionContinuation";
        public const string InvaderContinuation = "doc0#/$defs/InvaderContinuation";
        public const string NpcWorkContinuation = "doc0#/$defs/NpcWorkContinuation";
        public const string NativeContinuationRegistry = "doc0#/$defs/NativeContinuationRegistry";
        public const string EditorPlacement = "doc0#/$defs/EditorPlacement";
        public const string EditorStoryBeat = "doc0#/$defs/EditorStoryBeat";
        public const string EditorStoryObject = "doc0#/$defs/EditorStoryObject";
        public const string EditorStory = "doc0#/$defs/EditorStory";
        public const string EditorModulePlacement = "doc0#/$defs/EditorModulePlacement";
        public const string EditorBackdrop = "doc0#/$defs/EditorBackdrop";
        public const string EditorEnvironment = "doc0#/$defs/EditorEnvironment";
        public const string EditorExitZone = "doc0#/$defs/EditorExitZone";
        public const string EditorRegionTransition = "doc0#/$defs/EditorRegionTransition";
        public const string EditorSection = "doc0#/$defs/EditorSection";
        public const string EditorConnection = "doc0#/$defs/EditorConnection";
        public const string EditorElevatorCall = "doc0#/$defs/EditorElevatorCall";
        public const string EditorElevator = "doc0#/$defs/EditorElevator";
        public const string EditorTransportCell = "doc0#/$defs/EditorTransportCell";
        public const string EditorTransport = "doc0#/$defs/EditorTransport";
        public const string EditorBreaker = "doc0#/$defs/EditorBreaker";
        public const string EditorPlatform = "doc0#/$defs/EditorPlatform";
        public const string EditorReservoir = "doc0#/$defs/EditorReservoir";
        public const string EditorEnemySpawn = "doc0#/$defs/EditorEnemySpawn";
        public const string EditorProp = "doc0#/$defs/EditorProp";
        public const string EditorHazard = "doc0#/$defs/EditorHazard";
        public const string EditorLight = "doc0#/$defs/EditorLight";
        public const string EditorLightingZone = "doc0#/$defs/EditorLightingZone";
        public const string EditorEquipment = "doc0#/$defs/EditorEquipment";
        public const string EditorLoot = "doc0#/$defs/EditorLoot";
        public const string EditorAuthoredRoute = "doc0#/$defs/EditorAuthoredRoute";
        public const string EditorCellProperties = "doc0#/$defs/EditorCellProperties";
        public const string EditorObjectProperties = "doc0#/$defs/EditorObjectProperties";
        public const string EditorPortalDefinition = "doc0#/$defs/EditorPortalDefinition";
        public const string EditorLayout = "doc0#/$defs/EditorLayout";
        public const string EditorCompiledContent = "doc0#/$defs/EditorCompiledContent";
        public const string SavedTarget = "doc0#/$defs/SavedTarget";
        public const string NoncampaignHeroActor = "doc0#/$defs/NoncampaignHeroActor";
        public const string PreparedNamespace = "doc0#/$defs/PreparedNamespace";
        /// <summary>
        /// The Npc, action-clock and protected-receipt names that follow are mixed in with the
        /// later Account names rather than grouped with the earlier Npc block.
        /// </summary>
        public const string NpcNativeStage = "doc0#/$defs/NpcNativeStage";
        public const string ActionClockEffect = "doc0#/$defs/ActionClockEffect";
        public const string ActorActionClock = "doc0#/$defs/ActorActionClock";
        public const string ProtectedNpcServiceOriginalReceipt = "doc0#/$defs/ProtectedNpcServiceOriginalReceipt";
        public const string AccountNpcServiceOriginalRecord = "doc0#/$defs/AccountNpcServiceOriginalRecord";
        public const string AccountNpcStockHeadRecord = "doc0#/$defs/AccountNpcStockHeadRecord";
        public const string AccountNpcEffectMarkerRecord = "doc0#/$defs/AccountNpcEffectMarkerRecord";
        /// <summary>
        /// Wrapped onto two lines only for width; the value still follows the
        /// prefix-plus-identifier rule of the class.
        /// </summary>
        public const string AccountNpcSignedReceiptDelivery =
            "doc0#/$defs/AccountNpcSignedReceiptDelivery";
        public const string NoncampaignInvaderActor = "doc0#/$defs/NoncampaignInvaderActor";
        public const string ParticipantContinuationPart =
            "doc0#/$defs/ParticipantContinuationPart";
    }

    /// <summary>
    /// Takes its three limits as plain int values with no range enforced at this level, and returns
    /// an IDisposable so a caller can scope the reservation with a using block.
    /// </summary>
    public interface ISaveDecodeReservation060
    {
        IDisposable Reserve(int retainedBytes, int maximumNodes, int maximumDepth);
    }

    /// <summary>
    /// A part extends IDisposable, so the code that receives one from a codec owns it and is
    /// responsible for disposing it.
    /// </summary>
    public interface INativeSavePart060 : IDisposable
    {
        string BlobId
        {
            get;
        }

        string SectionKind
        {
            get;
        }

        /// <summary>
        /// Receives the prepared parts as a read-only dictionary keyed by string, so a part can
        /// look up the others it refers to but cannot add or remove entries through this reference,
        /// and each key maps to at most one part.
        /// </summary>
        void ValidateReferences(
            IReadOnlyDictionary<string, INativeSavePart060> parts);
    }

    /// <summary>
    /// A codec exposes its section kind and a SHA-256-named schema string as get-only properties,
    /// then builds a part through Prepare. Decoding has already happened before Prepare runs, since
    /// the method receives a decoded DTO rather than raw bytes.
    /// </summary>
    public interface INativeSavePartCodec060
    {
        string SectionKind
        {
            get;
        }

        string SchemaSha256
        {
            get;
        }

        /// <summary>
        /// The result is typed as the part interface, so callers see only BlobId, SectionKind,
        /// ValidateReferences and Dispose on whatever the codec returns.
        /// </summary>
        INativeSavePart060 Prepare(
            FrozenSaveDto060 decoded,
            SavePreparationContext060 context);
    }
}
