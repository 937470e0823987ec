/*
 * Holds the saved state of one enemy's behaviour as serializable fields: catalog and behaviour
 * ids, phase, ammunition, timers, remembered positions, shield and flight data, and tactical
 * state.
 */
using UnityEngine;
using Syvotix.Campaign;
using Syvotix.Progression;
using Syvotix.World;

namespace Syvotix
{
    [System.Serializable]
    public sealed class AlphaEnemyBrainSnapshot
    {
        public string CatalogId; public string BehaviorId; public int Phase, Magazine, Reserve, Capacity, ActionHits;
        public float PhaseRemaining, SearchRemaining, MemoryRemaining, PatrolElapsed;
        public Vector2 LastSeen, Spawn, LockedAim; public float ShieldHealth, FlightElapsed; public bool InFlight;
        public int PatrolSide; public float StepSoundRemaining; public MvpEnemyTacticalState Tactical;
    }
}
