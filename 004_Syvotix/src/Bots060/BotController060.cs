/*
 * Runs one bot tick in a fixed order: observations go into memory, the planner builds candidates
 * from a fresh context, the engine decides, and the decision is applied through the native
 * gateway. Outcomes of starting or cancelling go back to the engine.
 */
using System;

namespace Syvotix.Bots060
{
    public sealed class BotController060
    {
        private readonly IBotNativeGateway060 gateway;
        private readonly ScenarioPlanner060 planner;
        private readonly BotDecisionEngine060 engine;
        private readonly BotBody060 body;
        public BotDecisionEngine060 Engine => engine;
        public BotController060(IBotNativeGateway060 native, ScenarioPlanner060 scenarios,
            BotProfile060 profile, BotBody060 bodyKind)
        {
            gateway = native ?? throw new ArgumentNullException();
            planner = scenarios ?? throw new ArgumentNullException();
            // The engine gets the gateway's binding at construction, and OnBindingInvalidated
            // tells it when that binding is no longer valid.
            engine = new BotDecisionEngine060(native.Binding, profile);
            body = bodyKind;
        }
        public BotDecision060 Tick(BotClockFrame060 clock)
        {
            // Captured first, so the memory the planner reads already holds this tick's
            // observations.
            gateway.CaptureKnownObservations(engine.Memory, clock);
            ScenarioPlanningContext060 context = new ScenarioPlanningContext060(
                gateway.Binding, body, engine.Profile, clock, engine.Memory, gateway.MissionReference);
            BotCandidate060[] candidates = planner.Plan(context);
            BotDecision060 decision = engine.Decide(gateway.Binding, clock, candidates,
                gateway.CaptureActualCapabilities(), gateway.MissionReference, gateway.MotorLocked);
            // Start and Cancel feed their outcome back to the engine; Continue reports none, and
            // any other mode leaves the gateway untouched.
            if (decision.Mode == BotDecisionMode060.Start)
                engine.OnOutcome(gateway.StartOriginal(decision.Action), clock);
            else if (decision.Mode == BotDecisionMode060.Cancel)
                engine.OnOutcome(gateway.CancelSafe(decision.Action, decision.Failure), clock);
            else if (decision.Mode == BotDecisionMode060.Continue)
                gateway.ContinueHeld(decision.Action, clock);
            return decision;
        }
        public bool OnNativeOutcome(BotOutcome060 outcome, BotClockFrame060 clock)
            => engine.OnOutcome(outcome, clock);
        public void OnBindingInvalidated() => engine.InvalidateBinding();
    }
}
