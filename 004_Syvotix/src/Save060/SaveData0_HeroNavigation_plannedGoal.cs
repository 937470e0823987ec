/*
 * Reads a navigation plan's planned goal as float x and y coordinates, taken from the JSON value
 * on each access.
 */
using Syvotix;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Contracts060;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix.Save060
{
    /// <summary>
    /// Generated typed DTO from doc0#/$defs/HeroNavigation/properties/plannedGoal.
    /// </summary>
    public sealed class SaveData0_HeroNavigation_plannedGoal : FrozenSaveDto060
    {
        public SaveData0_HeroNavigation_plannedGoal(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HeroNavigation/properties/plannedGoal", value, lifetime) { }
        /// <summary>
        /// Both coordinates use full float bounds, so AsSingle imposes no narrower range.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
