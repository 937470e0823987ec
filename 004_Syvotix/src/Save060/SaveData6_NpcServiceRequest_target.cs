/*
 * Reads the target object nested in an NpcServiceRequest from a frozen JSON value. Only kind is
 * required; every other field returns null when Field gives null or a JSON null. Its fields match
 * SaveData6_NpcTarget.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcServiceRequest_target : FrozenSaveDto060 {
        public SaveData6_NpcServiceRequest_target(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcServiceRequest/properties/target", value, lifetime, false) { }
        public String kind { get { return Field("kind").AsString(); } }
        public String targetId { get { JsonValue060 x=Field("targetId"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String targetEquipmentOwner { get { JsonValue060 x=Field("targetEquipmentOwner"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        /// <summary>
        /// cellX and cellY are checked independently, so one can be null while the other holds a
        /// value.
        /// </summary>
        public Nullable<int> cellX { get { JsonValue060 x=Field("cellX"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public Nullable<int> cellY { get { JsonValue060 x=Field("cellY"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public String targetSourceSha256 { get { JsonValue060 x=Field("targetSourceSha256"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        /// <summary>
        /// A present recipientOwnerId is parsed by ContractDomains060.Uuid into a Guid?.
        /// </summary>
        public Nullable<Guid> recipientOwnerId { get { JsonValue060 x=Field("recipientOwnerId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
    }
}
