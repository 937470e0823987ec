/*
 * Group rules as nested under SettingsPart.groupRules, bound to their own schema path but with the
 * same fields and conversions as SaveData0_GroupRules. Values are read from the JSON on every
 * access.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SettingsPart_groupRules : FrozenSaveDto060
    {
        public SaveData0_SettingsPart_groupRules(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/SettingsPart/properties/groupRules", value, lifetime, false) { }

        public String gameKind { get { return Field("gameKind").AsString(); } }

        public String lifeMode
        {
            get
            {
                JsonValue060 field = Field("lifeMode");
                // Returns null both when Field gives null and when the stored value is JSON null,
                // so a string is read only from a non-null entry.
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public Int32 difficulty { get { return Field("difficulty").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Single roundRemainingSeconds { get { return Field("roundRemainingSeconds").AsSingle(Single.MinValue, Single.MaxValue); } }

        public Boolean friendlyFire { get { return Field("friendlyFire").AsBoolean(); } }

        public Boolean friendlyPush { get { return Field("friendlyPush").AsBoolean(); } }

        public Boolean friendlyBlastImpulse { get { return Field("friendlyBlastImpulse").AsBoolean(); } }

        public Int32 supplyDrops { get { return Field("supplyDrops").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Boolean assistance { get { return Field("assistance").AsBoolean(); } }

        /// <summary>
        /// decisionSeed uses AsUInt64Decimal with bounds 0 to UInt64.MaxValue, whereas difficulty
        /// and supplyDrops pass the full Int32 range.
        /// </summary>
        public UInt64 decisionSeed { get { return Field("decisionSeed").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public String configurationRef { get { return Field("configurationRef").AsString(); } }

        public String missionProfileRef { get { return Field("missionProfileRef").AsString(); } }
    }
}
