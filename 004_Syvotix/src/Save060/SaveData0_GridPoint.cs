/*
 * Reads a grid point as integer x and y coordinates.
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
    /// Generated typed DTO from doc0#/$defs/GridPoint.
    /// </summary>
    public sealed class SaveData0_GridPoint : FrozenSaveDto060
    {
        public SaveData0_GridPoint(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridPoint", value, lifetime) { }
        /// <summary>
        /// Both coordinates pass full int32 bounds, so AsInt32 applies no narrower range.
        /// </summary>
        public int x => Field("x").AsInt32(int.MinValue, int.MaxValue);
        public int y => Field("y").AsInt32(int.MinValue, int.MaxValue);
    }
}
