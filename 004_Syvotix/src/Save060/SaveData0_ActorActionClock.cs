/*
 * Wraps a saved action clock: an animation time, a list of effect entries and a restore policy
 * string, all read from the JSON value on demand.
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
    /// Generated typed DTO from doc0#/$defs/ActorActionClock.
    /// </summary>
    public sealed class SaveData0_ActorActionClock : FrozenSaveDto060
    {
        public SaveData0_ActorActionClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ActorActionClock", value, lifetime) { }
        public float animationTime => Field("animationTime").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Builds a new mapped list on each access. Every item becomes a
        /// SaveData0_ActorActionClock_effects_items that receives this object's Lifetime lease.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_ActorActionClock_effects_items> effects => new SaveMappedList060<SaveData0_ActorActionClock_effects_items>(Field("effects").Items, x => new SaveData0_ActorActionClock_effects_items(x, Lifetime));
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
