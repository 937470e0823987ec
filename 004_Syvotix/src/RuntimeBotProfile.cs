using System;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Bot tuning for one difficulty level: reaction, planning, risk, upgrade margin and search budget, plus
    /// planning capabilities that grow with the level.</summary>
    public sealed class RuntimeBotProfile
    {
        public readonly int Difficulty;public readonly int PlanningDepth;public readonly int GoalSide;
        public readonly BotGoal Goal;public readonly float ReactionSeconds,PlanningSeconds,RiskTolerance,UpgradeMargin,SearchBudget;
        public readonly BotPlanningCapabilities PlanningCapabilities;
        public RuntimeBotProfile(int difficulty,BotGoal goal=BotGoal.Engage,int goalSide=0,Syvotix.Progression.MvpDifficultyProfile balance=null)
        {
            // Difficulty is clamped to 0 through 2 and the goal side to -1, 0 or 1.
            Difficulty=Math.Max(0,Math.Min(2,difficulty));Goal=goal;GoalSide=Math.Sign(goalSide);
            // Without an explicit tuning the parameters come from this profile's own difficulty.
            balance=balance ?? Syvotix.Progression.MvpDifficultyProfile.For((Syvotix.Progression.MvpDifficulty)Difficulty);
            ReactionSeconds=balance.BotReaction;PlanningSeconds=balance.BotPlanning;
            PlanningDepth=Difficulty+1;RiskTolerance=balance.BotRisk;UpgradeMargin=balance.BotUpgradeMargin;SearchBudget=balance.BotSearchBudget;
            // Capability bits accumulate: bit 1 always, bit 2 from difficulty 1, bit 4 at
            // difficulty 2.
            PlanningCapabilities = (BotPlanningCapabilities)(1 | (Difficulty>0?2:0) | (Difficulty>1?4:0));
        }
        public static RuntimeBotProfile ForDifficulty(int difficulty)=>new RuntimeBotProfile(difficulty);
    }
}
