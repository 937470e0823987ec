/*
 * Serializable per-enemy action snapshot with three checks: IsValid bounds every field before
 * restore, IsEmpty recognises the all-default state, and Clone copies it together with its nested
 * tactical state. Validity needs PatrolSide of ±1 and a positive Capacity while emptiness needs
 * both zero, so no state is both valid and empty.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
    [Serializable] public sealed class MvpEnemyActionState
    {
        public string CatalogId, BehaviorId;
        public int Phase, Magazine, Reserve, Capacity, ActionHits, PatrolSide;
        public float PhaseRemaining, SearchRemaining, MemoryRemaining, PatrolElapsed,
            ShieldHealth,FlightElapsed;
        public Vector2 LastSeen, Spawn, LockedAim;
        public bool InFlight;
        public MvpEnemyTacticalState Tactical;

        /// <summary>
        /// Time fields must be finite and within 0..3600, which also rejects NaN and infinities.
        /// </summary>
        private static bool TimeValue(float x)
        { return float.IsFinite(x) && x>=0f && x<=3600f; }
        private static bool VectorValue(Vector2 v)
        { return float.IsFinite(v.x) && float.IsFinite(v.y); }
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(CatalogId) && CatalogId.Length<=64 &&
                !string.IsNullOrEmpty(BehaviorId) && BehaviorId.Length<=64 &&
                Phase>=0 && Phase<=4 && Capacity>0 && Capacity<=256 &&
                Magazine>=0 && Magazine<=Capacity && Reserve>=0 && Reserve<=4096 &&
                ActionHits>=0 && ActionHits<=1 && (PatrolSide==1 || PatrolSide==-1) &&
                TimeValue(PhaseRemaining) && TimeValue(SearchRemaining) &&
                TimeValue(MemoryRemaining) && TimeValue(PatrolElapsed) &&
                TimeValue(FlightElapsed) && VectorValue(LastSeen) && VectorValue(Spawn) &&
                VectorValue(LockedAim) && float.IsFinite(ShieldHealth) &&
                ShieldHealth>=-1f && ShieldHealth<=10000f &&
                (Tactical==null || Tactical.IsValid());
        }
        public MvpEnemyActionState Clone()
        {
            // MemberwiseClone copies string references and Vector2 values, which are immutable or
            // copied by value, so only Tactical needs its own copy to avoid sharing.
            MvpEnemyActionState copy=(MvpEnemyActionState)MemberwiseClone();
            copy.Tactical=Tactical?.Clone();
            return copy;
        }
        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(CatalogId) && string.IsNullOrEmpty(BehaviorId) &&
                Phase==0 && Magazine==0 && Reserve==0 && Capacity==0 && ActionHits==0 &&
                PatrolSide==0 && PhaseRemaining==0f && SearchRemaining==0f && MemoryRemaining==0f &&
                PatrolElapsed==0f && ShieldHealth==0f && FlightElapsed==0f &&
                LastSeen==Vector2.zero && Spawn==Vector2.zero && LockedAim==Vector2.zero && !InFlight &&
                (Tactical==null || Tactical.IsEmpty());
        }
    }
}
