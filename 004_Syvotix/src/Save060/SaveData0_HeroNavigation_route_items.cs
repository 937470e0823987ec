/*
 * Reads one entry of a hero navigation route. It has the same fields as
 * SaveData0_HeroNavigationStep: action, start, target, obstacle, move and duration.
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
    /// Generated typed DTO from doc0#/$defs/HeroNavigation/properties/route/items.
    /// </summary>
    public sealed class SaveData0_HeroNavigation_route_items : FrozenSaveDto060
    {
        public SaveData0_HeroNavigation_route_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HeroNavigation/properties/route/items", value, lifetime) { }
        public string action => Field("action").AsString();
        /// <summary>
        /// Point wrappers reuse the HeroNavigationStep types, so route entries and standalone steps
        /// expose identical coordinate shapes. Each read builds a new wrapper sharing this object's
        /// Lifetime.
        /// </summary>
        public SaveData0_HeroNavigationStep_start start => new SaveData0_HeroNavigationStep_start(Field("start"), Lifetime);
        public SaveData0_HeroNavigationStep_target target => new SaveData0_HeroNavigationStep_target(Field("target"), Lifetime);
        public SaveData0_HeroNavigationStep_obstacle obstacle => new SaveData0_HeroNavigationStep_obstacle(Field("obstacle"), Lifetime);
        /// <summary>
        /// move and duration pass full float bounds, so AsSingle applies no narrower range here.
        /// </summary>
        public float move => Field("move").AsSingle(float.MinValue, float.MaxValue);
        public float duration => Field("duration").AsSingle(float.MinValue, float.MaxValue);
    }
}
