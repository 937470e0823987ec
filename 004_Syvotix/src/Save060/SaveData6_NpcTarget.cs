/*
 * Standalone doc6 NpcTarget wrapper over a frozen JSON value, with the same field reads as the
 * target object nested in NpcServiceRequest but bound to the doc6 NpcTarget schema pointer.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_NpcTarget : FrozenSaveDto060 {
        public SaveData6_NpcTarget(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/NpcTarget", value, lifetime, false) { }
        /// <summary>
        /// kind is the one required field, and it is read with AsString and no null check.
        /// </summary>
        public String kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// Each optional getter reads its field once into x, then returns null for an absent value
        /// or a JSON null and converts the value otherwise.
        /// </summary>
        public String targetId { get { JsonValue060 x=Field("targetId"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public String targetEquipmentOwner { get { JsonValue060 x=Field("targetEquipmentOwner"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public Nullable<int> cellX { get { JsonValue060 x=Field("cellX"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public Nullable<int> cellY { get { JsonValue060 x=Field("cellY"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsInt32(System.Int32.MinValue,System.Int32.MaxValue) : null; } }
        public String targetSourceSha256 { get { JsonValue060 x=Field("targetSourceSha256"); return x!=null && x.Kind!=JsonKind060.Null ? x.AsString() : null; } }
        public Nullable<Guid> recipientOwnerId { get { JsonValue060 x=Field("recipientOwnerId"); return x!=null && x.Kind!=JsonKind060.Null ? ContractDomains060.Uuid(x.AsString()) : null; } }
    }
}
