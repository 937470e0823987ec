/*
 * Reads the clock snapshot nested under a bot record: a tick counter, revision numbers, the step
 * length and a paused flag. Each is converted on every access, with bounds that span the full
 * range of its C# type.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_captureClock : FrozenSaveDto060
    {

        public SaveData0_BotPart_captureClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/captureClock", value, lifetime, false) { }

        /// <summary>
        /// 4294967295 is uint.MaxValue, the top of the uint range.
        /// </summary>
        public uint tick => Field("tick").AsUInt32(0u, 4294967295u);

        public ulong tickEpoch => Field("tickEpoch").AsUInt64Decimal(0u, 18446744073709551615u);

        public ulong terrainRevision => Field("terrainRevision").AsUInt64Decimal(0u, 18446744073709551615u);

        public ulong originRevision => Field("originRevision").AsUInt64Decimal(0u, 18446744073709551615u);

        public ulong rosterRevision => Field("rosterRevision").AsUInt64Decimal(0u, 18446744073709551615u);

        public float stepSeconds => Field("stepSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public bool paused => Field("paused").AsBoolean();

    }

}
