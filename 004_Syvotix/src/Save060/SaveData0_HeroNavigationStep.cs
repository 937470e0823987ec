/*
 * Reads one hero navigation step: an action string, start, target and obstacle points, and move
 * and duration floats. The point types are also used by the companion jump and excavation
 * wrappers.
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
    /// Generated typed DTO from doc0#/$defs/HeroNavigationStep.
    /// </summary>
    public sealed class SaveData0_HeroNavigationStep : FrozenSaveDto060
    {
        public SaveData0_HeroNavigationStep(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HeroNavigationStep", value, lifetime) { }
        public string action => Field("action").AsString();
        /// <summary>
        /// Each point property builds a new wrapper and passes this object's Lifetime along.
        /// </summary>
        public SaveData0_HeroNavigationStep_start start => new SaveData0_HeroNavigationStep_start(Field("start"), Lifetime);
        public SaveData0_HeroNavigationStep_target target => new SaveData0_HeroNavigationStep_target(Field("target"), Lifetime);
        public SaveData0_HeroNavigationStep_obstacle obstacle => new SaveData0_HeroNavigationStep_obstacle(Field("obstacle"), Lifetime);
        /// <summary>
        /// move and duration pass full float bounds, so AsSingle applies no narrower range here.
        /// </summary>
        public float move => Field("move").AsSingle(float.MinValue, float.MaxValue);
        public float duration => Field("duration").AsSingle(float.MinValue, float.MaxValue);
    }
}
