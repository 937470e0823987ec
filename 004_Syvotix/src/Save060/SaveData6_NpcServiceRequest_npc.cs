/*
 * Reads the npc object nested in an NpcServiceRequest from a frozen JSON value, converting ids
 * through ContractDomains060.Uuid and numbers through bounded readers on each access.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcServiceRequest_npc : FrozenSaveDto060 {
        public SaveData6_NpcServiceRequest_npc(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceRequest/properties/npc", value, lifetime, false) { }
        public Guid npcStateId { get { return ContractDomains060.Uuid(Field("npcStateId").AsString()); } }
        public Guid runId { get { return ContractDomains060.Uuid(Field("runId").AsString()); } }
        public Guid worldInstanceId { get { return ContractDomains060.Uuid(Field("worldInstanceId").AsString()); } }
        public String equipmentUserId { get { return Field("equipmentUserId").AsString(); } }
        /// <summary>
        /// catalogId is the only optional field in this view: an absent field or a JSON null yields
        /// null.
        /// </summary>
        public String catalogId { get { JsonValue060 x=Field("catalogId"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String sourceSha256 { get { return Field("sourceSha256").AsString(); } }
        public Guid nativeBindingId { get { return ContractDomains060.Uuid(Field("nativeBindingId").AsString()); } }
        /// <summary>
        /// boundaryId is read as a signed Int64 over its full range, while life is read as a UInt32
        /// from 0 to UInt32.MaxValue.
        /// </summary>
        public Int64 boundaryId { get { return Field("boundaryId").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public UInt32 life { get { return Field("life").AsUInt32(0,System.UInt32.MaxValue); } }
    }
}
