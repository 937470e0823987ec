/*
 * Reads one entry of an action clock's effects array. It has the same four fields as
 * SaveData0_ActionClockEffect: owner id, effect id, factor and remaining.
 */
using System;
using Syvotix;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Contracts060;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix.Save060
{
    /// <summary>
    /// Generated typed DTO from doc0#/$defs/ActorActionClock/properties/effects/items.
    /// </summary>
    public sealed class SaveData0_ActorActionClock_effects_items : FrozenSaveDto060
    {
        public SaveData0_ActorActionClock_effects_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ActorActionClock/properties/effects/items", value, lifetime) { }
        /// <summary>
        /// Returns null when Field yields no value and also when the stored JSON is an explicit
        /// null. Any other kind goes through AsString.
        /// </summary>
        public string sourceOwnerId { get { var value = Field("sourceOwnerId"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        /// <summary>
        /// Converts the stored string to a Guid through ContractDomains060.Uuid instead of parsing
        /// it here.
        /// </summary>
        public Guid sourceEffectId => ContractDomains060.Uuid(Field("sourceEffectId").AsString());
        public float factor => Field("factor").AsSingle(float.MinValue, float.MaxValue);
        public float remaining => Field("remaining").AsSingle(float.MinValue, float.MaxValue);
    }
}
