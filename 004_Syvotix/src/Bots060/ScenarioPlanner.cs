/*
 * Holds scenario definitions, the context passed to planners, and a registry that maps each
 * scenario family to one planner. Register accepts only families that appear in
 * ScenarioCatalog060.Rows. Plan walks those rows in catalog order, asks the family's planner for a
 * candidate, checks it, and collects at most the profile's MaxCandidates. Every family of a
 * permitted row must be registered before Plan is called, or Plan throws.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Bots060
{
    /// <summary>
    /// An immutable catalog row that ties a scenario id to its family and minimum level, plus the
    /// rule text and the place it was written.
    /// </summary>
    public sealed class ScenarioDefinition060
    {
        public readonly string Id, Family, AuthoredRule, SourcePath;
        public readonly int MinimumLevel, SourceLine;
        public ScenarioDefinition060(string id, string family, int minimum, string rule, string path, int line)
        {
            Id = id; Family = family; MinimumLevel = minimum; AuthoredRule = rule; SourcePath = path; SourceLine = line;
        }
    }
    /// Immutable observation and native mission refs supplied to planners.
    public readonly struct ScenarioPlanningContext060
    {
        public readonly BotStamp060 Binding;
        public readonly BotBody060 Body;
        public readonly BotProfile060 Profile;
        public readonly BotClockFrame060 Clock;
        public readonly BotMemory060 Memory;
        public readonly string MissionReference;
        public ScenarioPlanningContext060(BotStamp060 binding, BotBody060 body, BotProfile060 profile, BotClockFrame060 clock, BotMemory060 memory, string mission)
        {
            Binding = binding; Body = body;
            // Profile, memory and mission are required; binding, body and clock are stored without
            // checks.
            Profile = profile ?? throw new ArgumentNullException();
            Clock = clock; Memory = memory ?? throw new ArgumentNullException();
            MissionReference = mission ?? throw new ArgumentNullException();
        }
    }
    public sealed class ScenarioPlanner060
    {
        private readonly Dictionary<string, IScenarioNativePlanner060> families =
            new Dictionary<string, IScenarioNativePlanner060>(StringComparer.Ordinal);
        public void Register(string family, IScenarioNativePlanner060 planner)
        {
            // Null planners, empty family names and duplicate families are all rejected with the
            // same exception.
            if (planner == null || string.IsNullOrEmpty(family) || families.ContainsKey(family))
                throw new ArgumentException("Exactly one native planner owner per scenario family");
            bool known = false;
            // The whole catalog is scanned, with no early exit, to confirm the family exists.
            foreach (ScenarioDefinition060 definition in ScenarioCatalog060.Rows)
                known |= definition.Family == family;
            if (!known) throw new ArgumentException("Unknown scenario family");
            families.Add(family, planner);
        }
        public BotCandidate060[] Plan(ScenarioPlanningContext060 context)
        {
            List<BotCandidate060> result = new List<BotCandidate060>(context.Profile.MaxCandidates);
            foreach (ScenarioDefinition060 definition in ScenarioCatalog060.Rows)
            {
                // Rows the profile does not permit are skipped before the registry is consulted,
                // so their families need no planner.
                if (!context.Profile.Permits(definition.Id)) continue;
                if (!families.TryGetValue(definition.Family, out IScenarioNativePlanner060 planner))
                    throw new InvalidOperationException("Missing required native planner for " + definition.Family);
                // An unsupported body or a planner that declines simply skips the row.
                if (!planner.Supports(context.Body, definition.Id) ||
                    !planner.TryPlan(definition, context, out BotCandidate060 candidate)) continue;
                // A candidate must echo this row's id and the context's mission, and report its
                // predicates as satisfied.
                if (candidate == null || candidate.ScenarioId != definition.Id ||
                    candidate.MissionReference != context.MissionReference ||
                    !candidate.AuthoredPredicatesSatisfied)
                    throw new InvalidOperationException("Native planner produced mismatched scenario");
                // Going over the budget throws instead of truncating: with MaxCandidates 2, a
                // third accepted candidate fails the whole Plan call.
                if (result.Count == context.Profile.MaxCandidates)
                    throw new InvalidOperationException("Scenario candidate budget exhausted");
                result.Add(candidate);
            }
            return result.ToArray();
        }
    }
}
