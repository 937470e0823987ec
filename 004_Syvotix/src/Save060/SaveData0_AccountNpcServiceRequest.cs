/*
 * Reads an account-level NPC service request out of a frozen JSON value and converts each field
 * when it is read: ids go through ContractDomains060.Uuid, timestamps through
 * ContractDomains060.Utc7, and nested objects become doc6 wrapper views that share this object's
 * Lifetime. Its field set matches SaveData6_NpcServiceRequest; only the schema pointer passed to
 * the base differs.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_AccountNpcServiceRequest : FrozenSaveDto060 {
        public SaveData0_AccountNpcServiceRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcServiceRequest", value, lifetime, false) { }
        public Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public Guid requesterOwnerId { get { return ContractDomains060.Uuid(Field("requesterOwnerId").AsString()); } }
        public String requesterActorId { get { return Field("requesterActorId").AsString(); } }
        public String requesterEquipmentUserId { get { return Field("requesterEquipmentUserId").AsString(); } }
        public Guid groupId { get { return ContractDomains060.Uuid(Field("groupId").AsString()); } }
        public SaveData6_NpcServiceRequest_npc npc { get { return new SaveData6_NpcServiceRequest_npc(Field("npc"), Lifetime); } }
        public String serviceRole { get { return Field("serviceRole").AsString(); } }
        /// <summary>
        /// The bounds passed are Int64.MinValue and Int64.MaxValue, the type's full range, so no
        /// narrower limit is applied here.
        /// </summary>
        public Int64 expectedStockRevision { get { return Field("expectedStockRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public SaveData6_NpcServiceRequest_boundary boundary { get { return new SaveData6_NpcServiceRequest_boundary(Field("boundary"), Lifetime); } }
        public SaveData6_NpcServiceRequest_target target { get { return new SaveData6_NpcServiceRequest_target(Field("target"), Lifetime); } }
        /// <summary>
        /// This field is optional: a null from Field or an explicit JSON null both yield null, and
        /// only other kinds reach AsString.
        /// </summary>
        public String incomingItemId { get { JsonValue060 x=Field("incomingItemId"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String incomingItemStateSha256 { get { JsonValue060 x=Field("incomingItemStateSha256"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String serviceSourceSha256 { get { return Field("serviceSourceSha256").AsString(); } }
        /// <summary>
        /// Unlike incomingItemId, this field gets no null check, so the raw string goes straight to
        /// Utc7.
        /// </summary>
        public DateTime requestedAt { get { return ContractDomains060.Utc7(Field("requestedAt").AsString()); } }
        public DateTime deadlineAt { get { return ContractDomains060.Utc7(Field("deadlineAt").AsString()); } }
    }
}
