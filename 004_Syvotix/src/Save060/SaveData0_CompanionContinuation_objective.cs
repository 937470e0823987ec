/*
 * Reads a companion's current objective: a kind string, an optional key, a position and an
 * interaction radius. It mirrors SaveData0_CompanionObjective and reuses that type's position
 * wrapper.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/objective.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_objective : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_objective(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/objective", value, lifetime) { }
        public string kind => Field("kind").AsString();
        /// <summary>
        /// key reads as null when it is missing or JSON null. kind, by contrast, calls AsString
        /// without that check.
        /// </summary>
        public string key { get { var value = Field("key"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        public SaveData0_CompanionObjective_position position => new SaveData0_CompanionObjective_position(Field("position"), Lifetime);
        /// <summary>
        /// The radius is read with full float bounds, so negative values are not rejected here.
        /// </summary>
        public float interactionRadius => Field("interactionRadius").AsSingle(float.MinValue, float.MaxValue);
    }
}
