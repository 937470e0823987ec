/*
 * Reads a companion's excavation step: an action string, start, target and obstacle points, and
 * move and duration floats. It has the same fields as SaveData0_HeroNavigationStep and reuses that
 * type's point wrappers, so the two can be read the same way.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/excavationStep.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_excavationStep : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_excavationStep(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/excavationStep", value, lifetime) { }
        public string action => Field("action").AsString();
        /// <summary>
        /// A new point wrapper is built on every read and shares this object's Lifetime. Keep a
        /// local reference if the point is used several times.
        /// </summary>
        public SaveData0_HeroNavigationStep_start start => new SaveData0_HeroNavigationStep_start(Field("start"), Lifetime);
        public SaveData0_HeroNavigationStep_target target => new SaveData0_HeroNavigationStep_target(Field("target"), Lifetime);
        public SaveData0_HeroNavigationStep_obstacle obstacle => new SaveData0_HeroNavigationStep_obstacle(Field("obstacle"), Lifetime);
        /// <summary>
        /// Both floats are read through AsSingle with full float bounds, so no narrower range is
        /// enforced at this level.
        /// </summary>
        public float move => Field("move").AsSingle(float.MinValue, float.MaxValue);
        public float duration => Field("duration").AsSingle(float.MinValue, float.MaxValue);
    }
}
