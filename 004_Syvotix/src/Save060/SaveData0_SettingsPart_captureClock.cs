/*
 * Clock snapshot nested under SettingsPart.captureClock. Each getter reads its field afresh and
 * converts it; unsigned counters use zero as the lower bound and the type's maximum as the upper
 * bound.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SettingsPart_captureClock : FrozenSaveDto060
    {
        public SaveData0_SettingsPart_captureClock(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/SettingsPart/properties/captureClock", value, lifetime, false) { }

        /// <summary>
        /// tick is read as 32-bit through AsUInt32, while the epoch and revision counters below go
        /// through AsUInt64Decimal.
        /// </summary>
        public UInt32 tick { get { return Field("tick").AsUInt32(0U, UInt32.MaxValue); } }

        public UInt64 tickEpoch { get { return Field("tickEpoch").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public UInt64 terrainRevision { get { return Field("terrainRevision").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public UInt64 originRevision { get { return Field("originRevision").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public UInt64 rosterRevision { get { return Field("rosterRevision").AsUInt64Decimal(0UL, UInt64.MaxValue); } }

        public Single stepSeconds { get { return Field("stepSeconds").AsSingle(Single.MinValue, Single.MaxValue); } }

        public Boolean paused { get { return Field("paused").AsBoolean(); } }
    }
}
