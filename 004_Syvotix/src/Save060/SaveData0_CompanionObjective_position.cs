/*
 * Reads an objective's position as float x and y coordinates, taken from the JSON value on each
 * access.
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
    /// Generated typed DTO from doc0#/$defs/CompanionObjective/properties/position.
    /// </summary>
    public sealed class SaveData0_CompanionObjective_position : FrozenSaveDto060
    {
        public SaveData0_CompanionObjective_position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionObjective/properties/position", value, lifetime) { }
        /// <summary>
        /// Both coordinates are read with full float bounds, so AsSingle imposes no narrower range
        /// than float itself.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
