/*
 * Reads an invader's navigation state. It has the same fields as SaveData0_GridNavigation: route,
 * cursor, planRemaining, dirty and complete flags, body size and restore policy. It reuses that
 * type's route item and body size wrappers.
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
    /// Generated typed DTO from doc0#/$defs/InvaderContinuation/properties/navigation.
    /// </summary>
    public sealed class SaveData0_InvaderContinuation_navigation : FrozenSaveDto060
    {
        public SaveData0_InvaderContinuation_navigation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/InvaderContinuation/properties/navigation", value, lifetime) { }
        /// <summary>
        /// Creates a new mapped list on each read. Each route element becomes a
        /// SaveData0_GridNavigation_route_items sharing this object's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_GridNavigation_route_items> route => new SaveMappedList060<SaveData0_GridNavigation_route_items>(Field("route").Items, x => new SaveData0_GridNavigation_route_items(x, Lifetime));
        /// <summary>
        /// The cursor uses full int32 bounds and is not checked against the route length here.
        /// </summary>
        public int cursor => Field("cursor").AsInt32(int.MinValue, int.MaxValue);
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        public bool dirty => Field("dirty").AsBoolean();
        public bool complete => Field("complete").AsBoolean();
        /// <summary>
        /// bodySize reuses the GridNavigation body size wrapper, and a new instance is built on
        /// every access.
        /// </summary>
        public SaveData0_GridNavigation_bodySize bodySize => new SaveData0_GridNavigation_bodySize(Field("bodySize"), Lifetime);
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
