/*
 * Picks one bot action at a time from supplied candidates and follows it until a terminal outcome
 * clears it. Decide checks the binding stamp and budgets, expires memory and old history, then
 * keeps the active action, asks for its cancellation, or ranks valid candidates and starts the
 * winner once the planning and reaction delays allow. OnOutcome feeds results back by setting the
 * lock and commit flags and recording terminal outcomes in history. Decide counts rejected or
 * timed-out entries in that history to limit retries. CaptureHistory and RestoreHistory save and
 * reload the history and the action counter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Syvotix.Bots060
{
/// Deterministic planning and transactional control.
public sealed class BotDecisionEngine060
{
    private BotStamp060        stamp;
    private BotProfile060      profile;
    private BotAction060       active;
    /// <summary>
    /// Mirrors the NativeLocked flag of the latest matching outcome; while it is set, Decide skips
    /// validation and planning entirely.
    /// </summary>
    private bool               locked;
    /// <summary>
    /// Sticky: once any outcome reports committed effects, it stays set until a terminal outcome or
    /// a reset.
    /// </summary>
    private bool               committed;
    private float              startedAt;
    private float              nextPlan;
    /// <summary>
    /// Zero means no reaction delay is armed yet; Decide arms it on the first start attempt and
    /// after a cancel.
    /// </summary>
    private float              reactAt;
    /// <summary>
    /// Pre-incremented when an action is created, so the first id is "action:1"; InvalidateBinding
    /// leaves it untouched, so ids keep rising.
    /// </summary>
    private ulong              sequence;
    private List<BotHistory060> history=new List<BotHistory060>();
    public BotAction060 Active{get{return active;}}
    public BotProfile060 Profile{get{return profile;}}
    public BotMemory060 Memory{get;private set;}
    public BotDecisionEngine060(BotStamp060 binding,BotProfile060 policy)
    {
        stamp=binding; profile=policy ?? throw new ArgumentNullException(); Memory=new BotMemory060(policy.MaxContacts);
    }
    public void ChangePolicy(BotProfile060 policy)
    {
        profile=policy ?? throw new ArgumentNullException();
        // The new policy drops the active action only if it is neither locked nor committed and
        // its scenario is no longer permitted.
        if(active!=null && !profile.Permits(active.Candidate.ScenarioId) && !locked && !committed)active=null;
    }
    public void InvalidateBinding()
    {
        active=null;locked=committed=false;nextPlan=reactAt=0;history.Clear();Memory=new BotMemory060(profile.MaxContacts);
    }
    /// <summary>
    /// Returns the first failing check in a fixed order (profile, mission, deadline, risk, target,
    /// capability), so callers see one reason only.
    /// </summary>
    private BotFailure060 Validate(BotCandidate060 c,BotClockFrame060 clock,IReadOnlyDictionary<string,BotCapability060> capabilities,string mission)
    {
        if(!profile.Permits(c.ScenarioId) || !c.AuthoredPredicatesSatisfied)return BotFailure060.ProfileMismatch;
        if(c.MissionReference!=mission)return BotFailure060.MissionBlocked;
        if(clock.Now(c.DeadlineClock)>=c.Deadline)return BotFailure060.ActionExpired;
        // Immediate danger lets a candidate exceed the risk tolerance.
        if(c.Risk>profile.RiskTolerance && !c.ImmediateDanger)return BotFailure060.Unsafe;
        if(c.Target.Kind==BotTargetKind060.KnownContact || c.Target.Kind==BotTargetKind060.KnownEntity)
        {
            if(!Memory.TryKnown(c.Target.KnownId,clock.Game,out _))return BotFailure060.TargetUnavailable;
        }
        if(c.CapabilityId!=null)
        {
            BotCapability060 cap;
            // The capability must exist and match both the candidate's action kind and its
            // reference, not just its id.
            if(!capabilities.TryGetValue(c.CapabilityId,out cap) || cap.Action!=c.Action || cap.Reference!=c.CapabilityReference)return BotFailure060.CapabilityMissing;
            if(!cap.CanConsume(c.ResourceCost))return BotFailure060.ResourceMissing;
        }
        else if(c.Action==BotActionKind060.FireNative || c.Action==BotActionKind060.FireHeldWeapon ||
                c.Action==BotActionKind060.UseSuper || c.Action==BotActionKind060.BossAttack ||
                c.Action==BotActionKind060.Service || c.Action==BotActionKind060.Build)
        {
            // An unowned or unauthorized primitive must not inject input.
            return BotFailure060.CapabilityMissing;
        }
        return BotFailure060.None;
    }
    public BotDecision060 Decide(BotStamp060 binding,BotClockFrame060 clock,IReadOnlyList<BotCandidate060> candidates,IReadOnlyDictionary<string,BotCapability060> capabilities,string mission,bool motorLocked)
    {
        if(!stamp.Equals(binding))return new BotDecision060(BotDecisionMode060.Idle,null,BotFailure060.BindingStale);
        if(candidates==null || capabilities==null || candidates.Count>profile.MaxCandidates)
            return new BotDecision060(BotDecisionMode060.Idle,active,BotFailure060.BudgetExhausted);
        Memory.Expire(clock.Game);
        // With MemorySeconds 10, an entry recorded at 5 is dropped once game time passes 15.
        for(int i=history.Count-1;i>=0;i--)if(clock.Game-history[i].At>profile.MemorySeconds)history.RemoveAt(i);
        if(motorLocked || locked)return new BotDecision060(active==null?BotDecisionMode060.Idle:BotDecisionMode060.Continue,active,BotFailure060.None);
        var current=active==null?BotFailure060.None:Validate(active.Candidate,clock,capabilities,mission);
        // A failing active action that has committed effects keeps running; otherwise the caller
        // is told to cancel, with the failure as the reason.
        if(active!=null && current!=BotFailure060.None)return new BotDecision060(committed?BotDecisionMode060.Continue:BotDecisionMode060.Cancel,active,current);
        BotCandidate060 best=null;
        for(int i=0;i<candidates.Count;i++)
        {
            var candidate=candidates[i];
            if(candidate==null || Validate(candidate,clock,capabilities,mission)!=BotFailure060.None)continue;
            int attempts=0;
            for(int j=0;j<history.Count;j++)
            {
                var record=history[j];
                if(record.ScenarioId==candidate.ScenarioId &&
                   (record.Outcome==BotOutcomeKind060.Rejected || record.Outcome==BotOutcomeKind060.TimedOut))
                {
                    attempts++;
                }
            }
            // Urgency deliberately outranks retry exhaustion.
            if(attempts>profile.MaxRetries && !candidate.ImmediateDanger)continue;
            // Ranking is higher priority, then higher utility, then the ordinally smaller scenario
            // id, so equal candidates always resolve the same way regardless of list order.
            if(best==null || (int)candidate.Priority>(int)best.Priority ||
               (candidate.Priority==best.Priority && (candidate.Utility>best.Utility ||
                (candidate.Utility==best.Utility && string.CompareOrdinal(candidate.ScenarioId,best.ScenarioId)<0))))
                best=candidate;
        }
        if(best==null)return new BotDecision060(active==null?BotDecisionMode060.Idle:BotDecisionMode060.Continue,active,BotFailure060.None);
        bool urgent=best.ImmediateDanger || (active!=null && (int)best.Priority>(int)active.Candidate.Priority);
        // Non-urgent replanning waits until nextPlan; urgent picks ignore the throttle and still
        // push it forward.
        if(!urgent && clock.Game<nextPlan)return new BotDecision060(active==null?BotDecisionMode060.Idle:BotDecisionMode060.Continue,active,BotFailure060.None);
        nextPlan=clock.Game+profile.PlanningSeconds;
        if(active!=null)
        {
            if(best.ScenarioId==active.Candidate.ScenarioId && best.Target.KnownId==active.Candidate.Target.KnownId)return new BotDecision060(BotDecisionMode060.Continue,active,BotFailure060.None);
            if(committed || active.Candidate.Interrupt==BotInterrupt060.DoNotInterrupt)return new BotDecision060(BotDecisionMode060.Continue,active,BotFailure060.None);
            // With SwitchMargin 0.2 and active utility 0.5, a non-urgent rival needs at least 0.7,
            // and only after HoldSeconds have passed since the start.
            if(!urgent && (clock.Game-startedAt<profile.HoldSeconds || best.Utility<active.Candidate.Utility+profile.SwitchMargin))return new BotDecision060(BotDecisionMode060.Continue,active,BotFailure060.None);
            reactAt=clock.Game+profile.ReactionSeconds;
            // Cancelling does not start the replacement; it arms the reaction delay, and a later
            // Decide after the terminal outcome starts the new action.
            return new BotDecision060(BotDecisionMode060.Cancel,active,BotFailure060.Cancelled);
        }
        if(reactAt==0)
        {
            reactAt=clock.Game+profile.ReactionSeconds;
            // With a positive reaction time, the first call that finds a winner only arms the
            // delay and returns Idle.
            if(profile.ReactionSeconds>0)return new BotDecision060(BotDecisionMode060.Idle,null,BotFailure060.None);
        }
        if(clock.Game<reactAt)return new BotDecision060(BotDecisionMode060.Idle,null,BotFailure060.None);
        if(sequence==ulong.MaxValue)throw new InvalidOperationException("Bot logical action namespace exhausted");
        active=new BotAction060("action:"+(++sequence).ToString(CultureInfo.InvariantCulture),best,stamp,profile.Reference);
        startedAt=clock.Game;reactAt=0;committed=locked=false;
        return new BotDecision060(BotDecisionMode060.Start,active,BotFailure060.None);
    }
    public bool OnOutcome(BotOutcome060 outcome,BotClockFrame060 clock)
    {
        // Outcomes for any other action id are ignored and reported as false.
        if(active==null || active.Id!=outcome.ActionId)return false;
        locked=outcome.NativeLocked;
        committed|=outcome.EffectsCommitted;
        if(outcome.Terminal)
        {
            history.Add(new BotHistory060(active.Candidate.ScenarioId,active.Id,outcome.Kind,outcome.Failure,clock.Game));
            // The oldest entry is dropped once history exceeds MaxHistory.
            if(history.Count>profile.MaxHistory)history.RemoveAt(0);
            active=null;locked=committed=false;reactAt=0;
        }
        return true;
    }
    public BotHistory060[] CaptureHistory(){return history.ToArray();}
    public ulong CaptureActionSequence(){return sequence;}
    public void RestoreHistory(BotHistory060[] saved,ulong actionSequence)
    {
        if(saved==null || saved.Length>profile.MaxHistory)throw new ArgumentException("History budget");
        history.Clear();
        // Each entry must name a scenario that ScenarioCatalog060.Require accepts and carry a
        // finite timestamp.
        for(int i=0;i<saved.Length;i++){ScenarioCatalog060.Require(saved[i].ScenarioId);BotPoint060.RequireFinite(saved[i].At);history.Add(saved[i]);}
        // No action survives a restore, and planning and reaction timers restart from zero.
        sequence=actionSequence;active=null;locked=committed=false;reactAt=nextPlan=0;
    }
}
}
