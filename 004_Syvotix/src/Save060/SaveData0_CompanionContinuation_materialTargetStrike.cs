/*
 * Reads a companion's material target strike point as float x and y coordinates, taken from the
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/materialTargetStrike.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_materialTargetStrike : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_materialTargetStrike(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/materialTargetStrike", value, lifetime) { }
        /// <summary>
        /// Both coordinates are read with full float bounds, so AsSingle imposes no narrower range
        /// than float itself.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
