/*
 * Reads one grid navigation route entry: start, target and launch values, plus a jump flag. Each
 * nested value is wrapped in its own DTO type.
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
    /// Generated typed DTO from doc0#/$defs/GridNavigation/properties/route/items.
    /// </summary>
    public sealed class SaveData0_GridNavigation_route_items : FrozenSaveDto060
    {
        public SaveData0_GridNavigation_route_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigation/properties/route/items", value, lifetime) { }
        /// <summary>
        /// Each point property constructs a new wrapper on every read and passes this object's
        /// Lifetime to it.
        /// </summary>
        public SaveData0_GridNavigationStep_start start => new SaveData0_GridNavigationStep_start(Field("start"), Lifetime);
        public SaveData0_GridNavigationStep_target target => new SaveData0_GridNavigationStep_target(Field("target"), Lifetime);
        public SaveData0_GridNavigationStep_launch launch => new SaveData0_GridNavigationStep_launch(Field("launch"), Lifetime);
        /// <summary>
        /// jump is read directly with AsBoolean, with no fallback for a missing value.
        /// </summary>
        public bool jump => Field("jump").AsBoolean();
    }
}
