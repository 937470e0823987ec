/*
 * Exposes the newBoundary object of a RestoreCommitRequest as typed properties over a frozen JSON
 * value, with the same fields and conversions as the NpcServiceRequest boundary but bound to its
 * own schema pointer. Every getter re-reads its field through Field, so repeated calls convert
 * again, and each modeIdentity view is a new object sharing this Lifetime.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_RestoreCommitRequest_newBoundary : FrozenSaveDto060 {
        public SaveData6_RestoreCommitRequest_newBoundary(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/RestoreCommitRequest/properties/newBoundary", value, lifetime, false) { }
        public Guid captureId { get { return ContractDomains060.Uuid(Field("captureId").AsString()); } }
        /// <summary>
        /// runId, roomId and roomGeneration are the optional fields: a null from Field or a JSON
        /// null returns null and skips conversion.
        /// </summary>
        public Nullable<Guid> runId { get { JsonValue060 x=Field("runId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Nullable<Guid> roomId { get { JsonValue060 x=Field("roomId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Nullable<int> roomGeneration { get { JsonValue060 x=Field("roomGeneration"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        /// <summary>
        /// worldInstanceId, captureId and checkpointMomentId are required and are parsed by
        /// ContractDomains060.Uuid without a null check.
        /// </summary>
        public Guid worldInstanceId { get { return ContractDomains060.Uuid(Field("worldInstanceId").AsString()); } }
        public UInt32 levelEpoch { get { return Field("levelEpoch").AsUInt32(0,System.UInt32.MaxValue); } }
        public UInt64 nativeTickEpoch { get { return Field("nativeTickEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt32 simulationTick { get { return Field("simulationTick").AsUInt32(0,System.UInt32.MaxValue); } }
        /// <summary>
        /// The four hash fields come back as raw strings, and nothing here checks their length or
        /// format.
        /// </summary>
        public String configurationSha256 { get { return Field("configurationSha256").AsString(); } }
        public String contentSha256 { get { return Field("contentSha256").AsString(); } }
        public String sourceSha256 { get { return Field("sourceSha256").AsString(); } }
        public String catalogSha256 { get { return Field("catalogSha256").AsString(); } }
        /// <summary>
        /// Revisions and epochs are read as UInt64 over 0 to UInt64.MaxValue, the type's full
        /// range.
        /// </summary>
        public UInt64 terrainRevision { get { return Field("terrainRevision").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 originRevision { get { return Field("originRevision").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 rosterEpoch { get { return Field("rosterEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public UInt64 mappingEpoch { get { return Field("mappingEpoch").AsUInt64Decimal(0,System.UInt64.MaxValue); } }
        public Guid checkpointMomentId { get { return ContractDomains060.Uuid(Field("checkpointMomentId").AsString()); } }
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity { get { return new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"), Lifetime); } }
    }
}
