/*
 * Reads a companion's navigation state. It has the same fields as SaveData0_HeroNavigation: a
 * route of steps, a cursor, a goalReached flag, a planRemaining float, a planned goal point, an
 * expandedNodes count and a restore policy. Each getter reads its field afresh.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/navigation.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_navigation : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_navigation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/navigation", value, lifetime) { }
        /// <summary>
        /// Route items are wrapped as SaveData0_HeroNavigation_route_items, and each is given this
        /// object's Lifetime. A new list wrapper is created on every read.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_HeroNavigation_route_items> route => new SaveMappedList060<SaveData0_HeroNavigation_route_items>(Field("route").Items, x => new SaveData0_HeroNavigation_route_items(x, Lifetime));
        /// <summary>
        /// cursor is read with full int32 bounds, so this getter does not check it against the
        /// route's length.
        /// </summary>
        public int cursor => Field("cursor").AsInt32(int.MinValue, int.MaxValue);
        public bool goalReached => Field("goalReached").AsBoolean();
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// plannedGoal reuses the hero navigation goal wrapper and builds a new instance on each
        /// access.
        /// </summary>
        public SaveData0_HeroNavigation_plannedGoal plannedGoal => new SaveData0_HeroNavigation_plannedGoal(Field("plannedGoal"), Lifetime);
        public int expandedNodes => Field("expandedNodes").AsInt32(int.MinValue, int.MaxValue);
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
