/*
 * Reads a companion objective: a kind string, an optional key that may be JSON null, a float
 * position and an interaction radius.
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
    /// Generated typed DTO from doc0#/$defs/CompanionObjective.
    /// </summary>
    public sealed class SaveData0_CompanionObjective : FrozenSaveDto060
    {
        public SaveData0_CompanionObjective(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionObjective", value, lifetime) { }
        public string kind => Field("kind").AsString();
        /// <summary>
        /// Returns null for a missing or explicit JSON null key. Any other value is read with
        /// AsString.
        /// </summary>
        public string key { get { var value = Field("key"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        public SaveData0_CompanionObjective_position position => new SaveData0_CompanionObjective_position(Field("position"), Lifetime);
        /// <summary>
        /// The radius is read with full float bounds, so this getter does not reject negative or
        /// zero values.
        /// </summary>
        public float interactionRadius => Field("interactionRadius").AsSingle(float.MinValue, float.MaxValue);
    }
}
