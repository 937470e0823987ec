/*
 * Reads a companion's known material area as a pair of float coordinates, x and y, taken from the
 * JSON value on each access.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/knownMaterialArea.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_knownMaterialArea : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_knownMaterialArea(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/knownMaterialArea", value, lifetime) { }
        /// <summary>
        /// Bounds of float.MinValue and float.MaxValue leave the full float range accepted by
        /// AsSingle for both coordinates.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
