/*
 * Reads a doc6 NpcServiceRequest from a frozen JSON value without copying it into fields: every
 * getter calls Field on access and converts the result. Guids go through ContractDomains060.Uuid,
 * times through ContractDomains060.Utc7, and the npc, boundary and target objects become nested
 * wrappers that share this Lifetime.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcServiceRequest : FrozenSaveDto060 {
        public SaveData6_NpcServiceRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceRequest", value, lifetime, false) { }
        public Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public Guid requesterOwnerId { get { return ContractDomains060.Uuid(Field("requesterOwnerId").AsString()); } }
        public String requesterActorId { get { return Field("requesterActorId").AsString(); } }
        public String requesterEquipmentUserId { get { return Field("requesterEquipmentUserId").AsString(); } }
        public Guid groupId { get { return ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public SaveData6_NpcServiceRequest_npc npc { get { return new SaveData6_NpcServiceRequest_npc(Field("npc"), Lifetime); } }
        public String serviceRole { get { return Field("serviceRole").AsString(); } }
        /// <summary>
        /// The bounds passed are Int64.MinValue and Int64.MaxValue, the full range of the type, so
        /// no narrower check is requested here.
        /// </summary>
        public Int64 expectedStockRevision { get { return Field("expectedStockRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public SaveData6_NpcServiceRequest_boundary boundary { get { return new SaveData6_NpcServiceRequest_boundary(Field("boundary"), Lifetime); } }
        public SaveData6_NpcServiceRequest_target target { get { return new SaveData6_NpcServiceRequest_target(Field("target"), Lifetime); } }
        /// <summary>
        /// incomingItemId and incomingItemStateSha256 are the only optional strings here: a null
        /// from Field or a JSON null returns null instead of calling AsString.
        /// </summary>
        public String incomingItemId { get { JsonValue060 x=Field("incomingItemId"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String incomingItemStateSha256 { get { JsonValue060 x=Field("incomingItemStateSha256"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String serviceSourceSha256 { get { return Field("serviceSourceSha256").AsString(); } }
        /// <summary>
        /// requestedAt and deadlineAt are parsed separately, and nothing here compares them.
        /// </summary>
        public DateTime requestedAt { get { return ContractDomains060.Utc7(Field("requestedAt").AsString()); } }
        public DateTime deadlineAt { get { return ContractDomains060.Utc7(Field("deadlineAt").AsString()); } }
    }
}
