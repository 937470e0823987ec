/*
 * Declares the bot layer's shared vocabulary and three interfaces. The enums name action kinds,
 * body types, clocks, decision modes, failures, interrupt policies, outcomes, priorities and
 * target kinds. The durable store keys both TryRead and TryConsumeEdge on a BotStamp060 binding
 * plus an action id string, and CommitOutcome takes the original alongside its outcome. The native
 * gateway starts and cancels actions, each returning a BotOutcome060, and CancelSafe takes a
 * BotFailure060 as its reason.
 */
using System.Collections.Generic;

namespace Syvotix.Bots060
{
    public enum BotActionKind060
    {
        Walk,
        Jump,
        Climb,
        Breach,
        FireNative,
        FireHeldWeapon,
        UseSuper,
        Melee,
        Interact,
        Drop,
        Build,
        Mount,
        Dismount,
        Drive,
        Fly,
        Glide,
        Wait,
        Guard,
        Investigate,
        Service,
        BossAttack,
        Cancel
    }

    public enum BotBody060
    {
        Hero,
        Invader,
        OrdinaryEnemy,
        Boss,
        Npc,
        PortalMonster
    }

    public enum BotClock060
    {
        Game,
        Control
    }

    public enum BotDecisionMode060
    {
        Idle,
        Continue,
        Start,
        Cancel
    }

    /// <summary>
    /// None is 0, so a default-initialised failure field reads as no failure.
    /// </summary>
    public enum BotFailure060
    {
        None,
        InvalidPayload,
        BindingStale,
        ObservationStale,
        ProfileMismatch,
        CapabilityMissing,
        TargetUnavailable,
        Unsafe,
        ResourceMissing,
        Reserved,
        Busy,
        MissionBlocked,
        ActionExpired,
        ConflictingReplay,
        Cancelled,
        BudgetExhausted,
        RestoreMismatch
    }

    /// <summary>
    /// ImmediateSafe is 0, so an unset interrupt value permits immediate interruption rather than
    /// DoNotInterrupt.
    /// </summary>
    public enum BotInterrupt060
    {
        ImmediateSafe,
        FinishLockedStage,
        DoNotInterrupt
    }

    /// <summary>
    /// Accepted is 0 and is therefore the default outcome kind, not Running or Completed.
    /// </summary>
    public enum BotOutcomeKind060
    {
        Accepted,
        Running,
        Completed,
        Rejected,
        Interrupted,
        TimedOut
    }

    /// <summary>
    /// Values rise in declared order, from Optional at 0 to Danger at 4, so reordering members
    /// changes any stored or compared integer.
    /// </summary>
    public enum BotPriority060
    {
        Optional,
        Combat,
        Command,
        Mission,
        Danger
    }

    public enum BotTargetKind060
    {
        None,
        Position,
        KnownContact,
        KnownEntity
    }

    public interface IBotDurableOriginalStore060
    {
        void CommitOriginal(BotOriginalAction060 original);
        void CommitOutcome(BotOriginalAction060 original, BotOutcome060 outcome);
        bool TryRead(BotStamp060 binding, string actionId, out BotOriginalAction060 original);
        bool TryConsumeEdge(BotStamp060 binding, string actionId, string edgeId, string exactEdgeFingerprint);
    }

    public interface IBotNativeGateway060
    {
        BotStamp060 Binding { get; }
        bool MotorLocked { get; }
        IReadOnlyDictionary<string, BotCapability060> CaptureActualCapabilities();
        void CaptureKnownObservations(BotMemory060 memory, BotClockFrame060 clock);
        string MissionReference { get; }
        BotOutcome060 StartOriginal(BotAction060 action);
        BotOutcome060 CancelSafe(BotAction060 action, BotFailure060 reason);
        void ContinueHeld(BotAction060 action, BotClockFrame060 clock);
    }

    public interface IScenarioNativePlanner060
    {
        bool Supports(BotBody060 body, string scenarioId);
        bool TryPlan(ScenarioDefinition060 scenario, ScenarioPlanningContext060 context, out BotCandidate060 candidate);
    }
}
