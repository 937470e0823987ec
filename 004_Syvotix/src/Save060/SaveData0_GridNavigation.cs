/*
 * Reads a saved grid navigation state: a route of grid steps, a cursor, remaining plan time, dirty
 * and complete flags, a body size and a restore policy. The route items and body size are wrapped
 * in their own DTO types, and those types share this object's Lifetime.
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
    /// Generated typed DTO from doc0#/$defs/GridNavigation.
    /// </summary>
    public sealed class SaveData0_GridNavigation : FrozenSaveDto060
    {
        public SaveData0_GridNavigation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigation", value, lifetime) { }
        /// <summary>
        /// Creates a new mapped list on each read. Each route element becomes a
        /// SaveData0_GridNavigation_route_items with this object's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData0_GridNavigation_route_items> route => new SaveMappedList060<SaveData0_GridNavigation_route_items>(Field("route").Items, x => new SaveData0_GridNavigation_route_items(x, Lifetime));
        /// <summary>
        /// The cursor is read with full int32 bounds and is not checked against the route length
        /// here.
        /// </summary>
        public int cursor => Field("cursor").AsInt32(int.MinValue, int.MaxValue);
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        public bool dirty => Field("dirty").AsBoolean();
        public bool complete => Field("complete").AsBoolean();
        /// <summary>
        /// bodySize is rebuilt as a fresh wrapper on every access.
        /// </summary>
        public SaveData0_GridNavigation_bodySize bodySize => new SaveData0_GridNavigation_bodySize(Field("bodySize"), Lifetime);
        public string restorePolicy => Field("restorePolicy").AsString();
    }
}
