/*
 * Reads an observed breach cell as integer x and y coordinates, unlike the float-based point
 * wrappers beside it.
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
    /// Generated typed DTO from doc0#/$defs/CompanionContinuation/properties/observedBreachCell.
    /// </summary>
    public sealed class SaveData0_CompanionContinuation_observedBreachCell : FrozenSaveDto060
    {
        public SaveData0_CompanionContinuation_observedBreachCell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CompanionContinuation/properties/observedBreachCell", value, lifetime) { }
        /// <summary>
        /// Full int32 bounds are passed, so AsInt32 applies no narrower range to either coordinate.
        /// </summary>
        public int x => Field("x").AsInt32(int.MinValue, int.MaxValue);
        public int y => Field("y").AsInt32(int.MinValue, int.MaxValue);
    }
}
