using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property captureClock. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_GroupManifest_captureClock : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_captureClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/captureClock", value, lifetime, false) { }
        /// <summary>integer uint32</summary>
        public uint tick => Field("tick").AsUInt32(0u, uint.MaxValue);
        /// <summary>integer uint64</summary>
        public ulong tickEpoch => Field("tickEpoch").AsUInt64Decimal(0ul, ulong.MaxValue);
        /// <summary>integer uint64</summary>
        public ulong terrainRevision => Field("terrainRevision").AsUInt64Decimal(0ul, ulong.MaxValue);
        /// <summary>integer uint64</summary>
        public ulong originRevision => Field("originRevision").AsUInt64Decimal(0ul, ulong.MaxValue);
        /// <summary>integer uint64</summary>
        public ulong rosterRevision => Field("rosterRevision").AsUInt64Decimal(0ul, ulong.MaxValue);
        /// <summary>number</summary>
        public float stepSeconds => Field("stepSeconds").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>boolean</summary>
        public bool paused => Field("paused").AsBoolean();
    }
}
