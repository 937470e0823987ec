/*
 * Reads the action clock nested inside a companion continuation. Its fields match
 * SaveData0_ActorActionClock, and its effect entries reuse that type's item wrapper.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/actionClock.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_actionClock : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_actionClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/actionClock", value, lifetime) { }
        public float animationTime => Field("animationTime").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Each read creates a fresh list wrapper over the effects items. Each item is mapped to
        /// SaveData0_ActorActionClock_effects_items with this object's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_ActorActionClock_effects_items> effects => new SaveMappedList060<SaveData0_ActorActionClock_effects_items>(Field("effects").Items, x => new SaveData0_ActorActionClock_effects_items(x, Lifetime));
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
