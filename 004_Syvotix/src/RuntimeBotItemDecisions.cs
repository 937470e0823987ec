/*
 * Scores weapon options with a fixed formula and picks a pickup only when it beats the actor's
 * current attack by the profile's margin. AttackValue blends reach, damage rate, ammo sustain and
 * loaded state into a value from 0 to 1. ChooseUpgrade applies hard vetoes, subtracts distance and
 * risk penalties and keeps the best candidate, breaking near ties by ordinal id.
 */
using System;
using Syvotix.Progression;

namespace Syvotix
{
    public struct BotItemCandidate
    {
        public string Id;
        public bool Visible, LineOfSight, Reachable, Unowned;
        public float Distance, Range, Damage, Interval, ReloadSeconds, Risk, FriendlyBlastRisk;
        public int Pellets, Magazine, Reserve, Capacity;
        /// <summary>
        /// Unlimited stays false, so a candidate is always judged on its own ammo counts.
        /// </summary>
        public BotAttackResources Attack => new BotAttackResources { Range=Range, Damage=Damage, Interval=Interval, ReloadSeconds=ReloadSeconds, Pellets=Pellets, Magazine=Magazine, Reserve=Reserve, Capacity=Capacity };
    }
    public readonly struct BotItemDecision
    {
        public readonly string Id;public readonly string Reason;public readonly float Score,Improvement;
        public bool HasChoice => Id!=null;
        public BotItemDecision(string id,float score,float improvement,string reason){Id=id;Score=score;Improvement=improvement;Reason=reason;}
    }
    public static class RuntimeBotItemDecisions
    {
        static bool Finite(float x)=>!float.IsNaN(x)&&!float.IsInfinity(x);
        static float Clamp(float x)=>Math.Max(0,Math.Min(1,x));
        public static float AttackValue(BotAttackResources a,float targetDistance)
        {
            // A plan has never sampled an unknown target: NaN/Infinity cannot be treated as an ordinary unreachable gap.
            if(!Finite(targetDistance)||targetDistance<0||!Finite(a.Range)||!Finite(a.Damage)||
                !Finite(a.Interval)||!Finite(a.ReloadSeconds)||a.Range<=0||a.Damage<=0||a.Interval<=0||a.ReloadSeconds<0||
                !a.Unlimited&&(a.Magazine+a.Reserve<=0||a.Capacity<=0))return 0;
            // Reload time is spread across the magazine: interval 0.5, reload 2 and capacity 10
            // give a cycle of 0.7 seconds.
            float cycle=a.Interval+a.ReloadSeconds/Math.Max(1,a.Capacity);
            float dps=Clamp(a.Damage*Math.Max(1,a.Pellets)/cycle/250);
            // Out of range, the reach term is scaled down to at most 0.35: range 8 at distance 16
            // gives 0.5 × 0.35 = 0.175.
            float reach= targetDistance<=a.Range ? 1 : Clamp(a.Range/Math.Max(.01f,targetDistance))*.35f;
            float sustain=a.Unlimited?1:Clamp((a.Magazine+a.Reserve)/(float)(Math.Max(1,a.Capacity)*4.0f));
            float loaded=a.Unlimited||a.Magazine>0?1:0;
            // Continuing the example with damage 30 and one pellet, dps is 30 / 0.7 / 250 ≈ 0.17;
            // in range with 40 rounds against a capacity of 10, the value is 0.35 + 0.068 + 0.15 +
            // 0.1 ≈ 0.67.
            return .35f*reach+.4f*dps*reach+.15f*sustain+.1f*loaded;
        }
        public static BotItemDecision ChooseUpgrade(RuntimeBotProfile profile,RuntimeBotCapabilities capabilities,BotItemCandidate[] candidates,float targetDistance)
        {
            if(profile==null||candidates==null||!Finite(targetDistance)||!capabilities.CanCarryWeapon||capabilities.Stationary||capabilities.Equipment.Mounted)return new BotItemDecision(null,0,0,"mobility-or-capability");
            // Both the native attack and the held weapon are valued at the current distance; mounted actors never get here.
            float current=AttackValue(capabilities.NativeAttack,targetDistance);
            if(capabilities.HasCurrentWeapon)current=Math.Max(current,AttackValue(capabilities.CurrentWeapon,targetDistance));
            // A candidate must exceed the current value plus the margin by more than 1e-5; a tie
            // only displaces an earlier winner with a larger id, so a score exactly at the
            // threshold never wins on its own.
            string best=null;float bestScore=current+profile.UpgradeMargin;
            foreach(var c in candidates)
            {
                if(string.IsNullOrEmpty(c.Id)||!c.Visible||!c.LineOfSight||!c.Reachable||!c.Unowned||!Finite(c.Distance)||c.Distance<0||c.Distance>profile.SearchBudget||!Finite(c.Risk)||!Finite(c.FriendlyBlastRisk)||c.Risk>profile.RiskTolerance||c.FriendlyBlastRisk>profile.RiskTolerance||c.Magazine+c.Reserve<=0)continue;
                // The upgrade margin is a hysteresis threshold. Reachability/visibility/risk remain hard vetoes, and
                // equally good item choices are ordered by id.
                float score=AttackValue(c.Attack,targetDistance)-.08f*Clamp(c.Distance/profile.SearchBudget)-.2f*Clamp(c.Risk)-.4f*Clamp(c.FriendlyBlastRisk);
                if(score>bestScore+1e-5f||(best!=null&&Math.Abs(score-bestScore)<=1e-5f&&StringComparer.Ordinal.Compare(c.Id,best)<0)){best=c.Id;bestScore=score;}
            }
            // With no choice, the score reports the current value and the improvement is zero.
            return new BotItemDecision(best,best==null?current:bestScore,best==null?0:bestScore-current,best==null?"keep-native-or-held":"useful-upgrade");
        }
    }
}
