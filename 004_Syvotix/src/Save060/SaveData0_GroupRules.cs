/*
 * Read-only view over one JSON object of group rules, bound to the schema location
 * doc0#/$defs/GroupRules. Each property looks up its field on every access and converts it, and
 * nothing is cached between reads. Numeric getters pass the full range of their type as bounds, so
 * the converter gets no narrower limit than the type itself.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupRules : FrozenSaveDto060
    {
        public SaveData0_GroupRules(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/GroupRules", value, lifetime, false) { }

        public String gameKind { get { return Field("gameKind").AsString(); } }

        public String lifeMode
        {
            get
            {
                JsonValue060 field = Field("lifeMode");
                // A missing field and an explicit JSON null both come back as null here, while the
                // other string getters call AsString on whatever Field returns.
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
        /// Uses AsUInt64Decimal rather than a plain integer read, with bounds from 0 to
        /// UInt64.MaxValue.
        /// </summary>
        public UInt64 decisionSeed { get { return Field("decisionSeed").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public String configurationRef { get { return Field("configurationRef").AsString(); } }

        public String missionProfileRef { get { return Field("missionProfileRef").AsString(); } }
    }
}
