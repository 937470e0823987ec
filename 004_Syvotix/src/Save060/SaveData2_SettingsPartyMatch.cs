/*
 * View of party match settings at doc2#/$defs/SettingsPartyMatch. Each getter reads its field
 * afresh, and integer reads use the full Int32 range as bounds.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData2_SettingsPartyMatch : FrozenSaveDto060
    {
        public SaveData2_SettingsPartyMatch(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc2#/$defs/SettingsPartyMatch", value, lifetime, false) { }

        public Int32 Mode { get { return Field("Mode").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Duration { get { return Field("Duration").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Difficulty { get { return Field("Difficulty").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        /// <summary>
        /// FriendlyFire is a single Boolean, read with AsBoolean and no null path.
        /// </summary>
        public Boolean FriendlyFire { get { return Field("FriendlyFire").AsBoolean(); } }

        public Int32 SupplyDrops { get { return Field("SupplyDrops").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        /// <summary>
        /// MapKey is required and read with AsString, whereas CustomMapId below may be missing or
        /// JSON null and then returns null.
        /// </summary>
        public String MapKey { get { return Field("MapKey").AsString(); } }

        public String CustomMapId
        {
            get
            {
                JsonValue060 field = Field("CustomMapId");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }
    }
}
