/*
 * Defines a departure record that pairs a departure kind with a target map key and an exit zone.
 */
using UnityEngine;

namespace Syvotix.Campaign
{
    public enum CampaignDepartureKind
    {
        /// <summary>
        /// None is zero, so a default-initialized CampaignDeparture has Kind None.
        /// </summary>
        None = 0,
        Neighbor = 1,
        Helicopter = 2,
    }

    public struct CampaignDeparture
    {
        public CampaignDepartureKind Kind;
        public string TargetMapKey;
        public CampaignExitZone Zone;
    }
}
