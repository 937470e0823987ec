/*
 * Reads the newBoundary object of a RestorePrepared value from a frozen JSON value, with the same
 * fields and conversions as SaveData6_RestoreCommitRequest_newBoundary under the doc6
 * RestorePrepared pointer. Nothing is cached: each property calls Field and converts on access,
 * and modeIdentity is a new wrapper on each get that shares this Lifetime.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_RestorePrepared_newBoundary : FrozenSaveDto060 {
        public SaveData6_RestorePrepared_newBoundary(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/RestorePrepared/properties/newBoundary", value, lifetime, false) { }
        public Guid captureId { get { return ContractDomains060.Uuid(Field("captureId").AsString()); } }
        /// <summary>
        /// These ids are optional: when Field returns null or the value is a JSON null, the Guid?
        /// has no value; otherwise the string goes to ContractDomains060.Uuid.
        /// </summary>
        public Nullable<Guid> runId { get { JsonValue060 x=Field("runId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        public Nullable<Guid> roomId { get { JsonValue060 x=Field("roomId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
        /// <summary>
        /// roomGeneration is a nullable Int32, read over the full Int32 range when present.
        /// </summary>
        public Nullable<int> roomGeneration { get { JsonValue060 x=Field("roomGeneration"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public Guid worldInstanceId { get { return ContractDomains060.Uuid(Field("worldInstanceId").AsString()); } }
        public UInt32 levelEpoch { get { return Field("levelEpoch").AsUInt32(0,System.UInt32.MaxValue); } }
        /// <summary>
        /// nativeTickEpoch is read with AsUInt64Decimal, while levelEpoch and simulationTick use
        /// AsUInt32, each bounded from 0 to its type maximum.
        /// </summary>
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
        /// <summary>
        /// checkpointMomentId is required and is parsed without a null check.
        /// </summary>
        public Guid checkpointMomentId { get { return ContractDomains060.Uuid(Field("checkpointMomentId").AsString()); } }
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity { get { return new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"), Lifetime); } }
    }
}
