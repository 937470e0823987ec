/*
 * Reads a saved hero navigation state: a route of steps, a cursor index, a goalReached flag, a
 * planRemaining float, a planned goal point, an expandedNodes count and a restore policy. Nested
 * route items and the goal point are wrapped lazily on each property access.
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
    /// Generated typed DTO from doc0#/$defs/HeroNavigation.
    /// </summary>
    public sealed class SaveData0_HeroNavigation : FrozenSaveDto060
    {
        public SaveData0_HeroNavigation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HeroNavigation", value, lifetime) { }
        /// <summary>
        /// Each read produces a new list wrapper that maps the route items to
        /// SaveData0_HeroNavigation_route_items sharing this object's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_HeroNavigation_route_items> route => new SaveMappedList060<SaveData0_HeroNavigation_route_items>(Field("route").Items, x => new SaveData0_HeroNavigation_route_items(x, Lifetime));
        /// <summary>
        /// The cursor uses full int32 bounds, so this getter does not tie it to the route length.
        /// </summary>
        public int cursor => Field("cursor").AsInt32(int.MinValue, int.MaxValue);
        public bool goalReached => Field("goalReached").AsBoolean();
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// A fresh plannedGoal wrapper is built on every access.
        /// </summary>
        public SaveData0_HeroNavigation_plannedGoal plannedGoal => new SaveData0_HeroNavigation_plannedGoal(Field("plannedGoal"), Lifetime);
        public int expandedNodes => Field("expandedNodes").AsInt32(int.MinValue, int.MaxValue);
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
