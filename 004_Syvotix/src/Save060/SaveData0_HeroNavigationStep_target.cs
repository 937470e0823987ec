/*
 * Reads a navigation step's target point as float x and y coordinates, taken from the JSON value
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
    /// Generated typed DTO from doc0#/$defs/HeroNavigationStep/properties/target.
    /// </summary>
    public sealed class SaveData0_HeroNavigationStep_target : FrozenSaveDto060
    {
        public SaveData0_HeroNavigationStep_target(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HeroNavigationStep/properties/target", value, lifetime) { }
        /// <summary>
        /// Both coordinates use full float bounds, so AsSingle imposes no narrower range.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
