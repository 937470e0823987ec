/*
 * Describes a capture boundary nested under NpcServiceRequest, read from a frozen JSON value:
 * identifiers, epochs, revisions, ticks and content hashes, plus a modeIdentity view built with
 * this object's Lifetime. Optional fields return null when Field yields null or a JSON null;
 * required ones are converted with no such check.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcServiceRequest_boundary : FrozenSaveDto060 {
        public SaveData6_NpcServiceRequest_boundary(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceRequest/properties/boundary", value, lifetime, false) { }
        public Guid captureId { get { return ContractDomains060.Uuid(Field("captureId").AsString()); } }
        /// <summary>
        /// runId and roomId map an absent value or JSON null to an empty Guid?, and otherwise parse
        /// through ContractDomains060.Uuid.
        /// </summary>
        public Nullable<Guid> runId { get { JsonValue060 x=Field("runId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Nullable<Guid> roomId { get { JsonValue060 x=Field("roomId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        /// <summary>
        /// roomGeneration is optional too and is read as Int32 over its full range when present.
        /// </summary>
        public Nullable<int> roomGeneration { get { JsonValue060 x=Field("roomGeneration"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public Guid worldInstanceId { get { return ContractDomains060.Uuid(Field("worldInstanceId").AsString()); } }
        /// <summary>
        /// Unsigned fields pass 0 as the lower bound and the type maximum as the upper bound, which
        /// is exactly the range of UInt32 or UInt64, so the bounds add no extra restriction.
        /// </summary>
        public UInt32 levelEpoch { get { return Field("levelEpoch").AsUInt32(0,System.UInt32.MaxValue); } }
        public UInt64 nativeTickEpoch { get { return Field("nativeTickEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt32 simulationTick { get { return Field("simulationTick").AsUInt32(0,System.UInt32.MaxValue); } }
        public String configurationSha256 { get { return Field("configurationSha256").AsString(); } }
        public String contentSha256 { get { return Field("contentSha256").AsString(); } }
        public String sourceSha256 { get { return Field("sourceSha256").AsString(); } }
        public String catalogSha256 { get { return Field("catalogSha256").AsString(); } }
        public UInt64 terrainRevision { get { return Field("terrainRevision").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 originRevision { get { return Field("originRevision").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 rosterEpoch { get { return Field("rosterEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 mappingEpoch { get { return Field("mappingEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public Guid checkpointMomentId { get { return ContractDomains060.Uuid(Field("checkpointMomentId").AsString()); } }
        /// <summary>
        /// modeIdentity reuses the SaveData6_CaptureBoundary_modeIdentity wrapper, created anew on
        /// each get.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity { get { return new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"), Lifetime); } }
    }
}
