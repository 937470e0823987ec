using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Syvotix.Progression
{
    /// <summary>
    /// An invaders (Conquest) campaign: the hero-style run that carries level, mode and roster, the
    /// native fighter chosen for each player slot and for each AI companion, the captured maps and
    /// the portal on the current map.
    /// </summary>
    [Serializable]
    public sealed class ConquestRunState
    {
        public static readonly string[] NativeIds = { "E03-1", "E05-2", "E09-2", "E13-8", "E17-2", "E04-7" };
        /// <summary>
        /// The Iron starting heroes of MvpRunState in seat order; slot N of an Iron run starts with
        /// entry N.
        /// </summary>
        static readonly string[] IronSeats = { "H09", "H01", "H02", "H13" };
        public MvpRunState Campaign;
        public string[] NativeCharacters = Array.Empty<string>();
        public string[] CompanionCharacters = Array.Empty<string>();
        public List<int> CapturedMaps = new List<int>();
        public ConquestPortalState Portal = new ConquestPortalState();
        public string MapContentVersion;
        public bool Completed;
        public int Revision;

        public static bool Supported(string id) => Array.IndexOf(NativeIds, id) >= 0;
        public int CurrentMap => Campaign == null ? -1 : Campaign.LevelIndex;
        /// <summary>
        /// Only Iron runs lose participants for good: a slot is lost once the hero it was seated
        /// with is in the run's lost roster.
        /// </summary>
        public bool IsParticipantPermanentlyLost(int slot) => Campaign != null && Campaign.Mode == MvpLifeMode.Iron && slot >= 0 && slot < Campaign.PlayerCount && Campaign.LostHeroIds.Contains(IronSeats[slot]);

        public bool Valid()
        {
            return Campaign != null && Campaign.IsValid() && NativeCharacters != null && NativeCharacters.Length == Campaign.PlayerCount && NativeCharacters.All(Supported) &&
                CapturedMaps != null && CapturedMaps.All(i => i >= 0 && i < MvpRunState.MapCount) && CapturedMaps.Distinct().Count() == CapturedMaps.Count &&
                Portal != null && Portal.Valid() && MapContentVersion != null && Revision >= 0;
        }
    }

    [Serializable]
    public sealed class ConquestPortalState
    {
        public int MapIndex, ZoneIndex, WaveIndex, WaveSize, SpawnedInWave, ConfirmedHeroDeaths, AlliesPurchased;
        public ConquestPortalStage Stage;
        public Vector2 Position;
        public float Health, WaveDelay;
        public string[] LiveDefenderIds = Array.Empty<string>();

        internal bool Valid() => Enum.IsDefined(typeof(ConquestPortalStage), Stage) && MapIndex >= 0 && MapIndex < MvpRunState.MapCount && ZoneIndex >= 0 && WaveIndex >= 0 && WaveSize >= 0 &&
            SpawnedInWave >= 0 && ConfirmedHeroDeaths >= 0 && AlliesPurchased >= 0 && float.IsFinite(Position.x) && float.IsFinite(Position.y) && float.IsFinite(Health) && Health >= 0 &&
            float.IsFinite(WaveDelay) && WaveDelay >= 0 && LiveDefenderIds != null && LiveDefenderIds.All(id => !string.IsNullOrEmpty(id)) && LiveDefenderIds.Distinct().Count() == LiveDefenderIds.Length;
    }

    public static class ConquestBrowserStorage
    {
        public static IMvpSaveBackend ForConquest(IMvpSaveBackend backend) => backend ?? throw new ArgumentNullException(nameof(backend));
    }
}
