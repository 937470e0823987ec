/*
 * Reads a companion's active jump: an action string, start, target and obstacle points, and move
 * and duration floats. Its shape matches SaveData0_HeroNavigationStep, and it reuses that type's
 * start, target and obstacle wrappers for the point properties.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/activeJump.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_activeJump : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_activeJump(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/activeJump", value, lifetime) { }
        public string action => Field("action").AsString();
        /// <summary>
        /// Each access constructs a new wrapper over the start field and passes this object's
        /// Lifetime down to it.
        /// </summary>
        public SaveData0_HeroNavigationStep_start start => new SaveData0_HeroNavigationStep_start(Field("start"), Lifetime);
        public SaveData0_HeroNavigationStep_target target => new SaveData0_HeroNavigationStep_target(Field("target"), Lifetime);
        public SaveData0_HeroNavigationStep_obstacle obstacle => new SaveData0_HeroNavigationStep_obstacle(Field("obstacle"), Lifetime);
        /// <summary>
        /// move and duration pass the full float range as bounds, so any finite float is accepted
        /// here.
        /// </summary>
        public float move => Field("move").AsSingle(float.MinValue, float.MaxValue);
        public float duration => Field("duration").AsSingle(float.MinValue, float.MaxValue);
    }
}
