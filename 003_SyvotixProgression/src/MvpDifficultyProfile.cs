/*
 * Holds three fixed tuning presets, each bundling enemy timing multipliers, portal spawn limits,
 * an authored-enemy keep ratio, a held-fire pause and bot parameters. For hands out the shared
 * preset for a difficulty. WithAssistance derives a new, easier instance by stretching timings and
 * lowering bot risk. IncludeAuthoredEnemy turns the stored ratio into a repeating keep/skip
 * pattern over enemy indices.
 */
using System;

namespace Syvotix.Progression
{
    // Bounded, numeric timings and integers only. Enemy/portal timing and
    // density become progressively more forgiving on easier settings. Bot skill
    // alters knowledge/search.
    public sealed class MvpDifficultyProfile
    {
        public readonly float AttackInterval;
        public readonly float GuardTelegraph;
        public readonly float WindupMultiplier;
        public readonly float RecoveryMultiplier;
        public readonly int PortalEnemyCap;
        public readonly int PortalWaveSize;
        public readonly float PortalPeriod;
        // Definition-order remainder assignment. Easy keeps five of every nine,
        // Normal three of every four and Hard all.
        public readonly float AuthoredDensity;
        // Delay before a held trigger can emit a second weapon shot.
        public readonly float HeldShotPause;
        public readonly float BotReaction, BotPlanning, BotRisk, BotUpgradeMargin,
            BotSearchBudget;
        /// <summary>
        /// Kept as integers so IncludeAuthoredEnemy can test a remainder exactly; AuthoredDensity
        /// is only the float view of the same ratio.
        /// </summary>
        private readonly int densityNumerator;
        private readonly int densityDenominator;
        /// <summary>
        /// Set by field initializers, so every profile, assisted copies included, gives encounter
        /// selection the same armored and explosive limits.
        /// </summary>
        public readonly int ArmoredCap = 2, ExplosiveCap = 1;
        private MvpDifficultyProfile(float attack, float tell, float windup, float recovery,
            int cap, float period, int numerator, int denominator, float heldPause,
            float reaction, float planning, float risk, float margin, float search)
        {
            AttackInterval = attack; GuardTelegraph = tell; WindupMultiplier = windup;
            RecoveryMultiplier = recovery; PortalEnemyCap = cap; PortalPeriod = period;
            // Wave size is fixed at one for every preset, since no constructor argument sets it.
            PortalWaveSize = 1; densityNumerator=numerator; densityDenominator=denominator;
            AuthoredDensity = (float)numerator / denominator;
            HeldShotPause = heldPause;
            BotReaction = reaction; BotPlanning = planning; BotRisk = risk;
            BotUpgradeMargin = margin; BotSearchBudget = search;
        }
        public static MvpDifficultyProfile For(MvpDifficulty difficulty)
        {
            // Returns a shared static instance, so repeated calls for one difficulty yield the
            // same object; any other value throws.
            switch (difficulty)
            {
                case MvpDifficulty.Easy: return Easy;
                case MvpDifficulty.Normal: return Normal;
                case MvpDifficulty.Hard: return Hard;
                default: throw new ArgumentOutOfRangeException(nameof(difficulty));
            }
        }
        public bool IncludeAuthoredEnemy(int index)
        {
            if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
            // The index's place within each group of denominator entries decides inclusion: with
            // Easy's 5/9, indices 0-4 are kept, 5-8 skipped and 9 starts the next group; Hard's
            // 1/1 keeps every index.
            return index % densityDenominator < densityNumerator;
        }
        // Deterministic automatic assistance. Amount stays within 0..0.35, and
        // only telegraphs/tempo/knowledge move; caps and density remain unchanged.
        public MvpDifficultyProfile WithAssistance(float amount)
        {
            if (!float.IsFinite(amount) || amount < 0f || amount > 0.35f) throw new ArgumentOutOfRangeException(nameof(amount));
            if (amount == 0f) return this;
            // Example: Normal with amount 0.2 gives scale 1.2, so AttackInterval 0.9 becomes 1.08,
            // HeldShotPause 0.12 becomes 0.144 and BotRisk 0.3 becomes 0.3 × 0.9 = 0.27.
            float scale = 1f + amount;
            return new MvpDifficultyProfile(AttackInterval * scale, GuardTelegraph * scale,
                WindupMultiplier * scale, RecoveryMultiplier * scale, PortalEnemyCap,
                PortalPeriod * scale, densityNumerator, densityDenominator,
                HeldShotPause + .12f * amount, BotReaction * scale, BotPlanning * scale,
                BotRisk * (1f - amount * .5f), BotUpgradeMargin, BotSearchBudget);
        }

        /// <summary>
        /// Argument order: attack, telegraph, windup, recovery, portal cap, portal period, density
        /// numerator and denominator, held pause, then bot reaction, planning, risk, margin and
        /// search.
        /// </summary>
        private static readonly MvpDifficultyProfile Easy = new MvpDifficultyProfile(
            1.2f, .35f, 1.8f, 1.7f, 2, 14f,
            5, 9, .22f,
            .45f, .6f, .2f, .2f, 3.5f);
        private static readonly MvpDifficultyProfile Normal = new MvpDifficultyProfile(
            .9f, .24f, 1.4f, 1.35f, 3, 11f,
            3, 4, .12f,
            .3f, .45f, .3f, .16f, 5);
        private static readonly MvpDifficultyProfile Hard = new MvpDifficultyProfile(
            .62f, .15f, 1f, 1f, 4, 8f,
            1, 1, 0f,
            .2f, .3f, .45f, .13f, 6);
    }
}
