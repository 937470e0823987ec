using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property durableResourceLedger. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>nullable object</summary>
    public sealed class SaveData0_NpcPart_durableResourceLedger : FrozenSaveDto060
    {
        public SaveData0_NpcPart_durableResourceLedger(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/durableResourceLedger", value, lifetime, false) { }
        /// <summary>object</summary>
        public SaveData0_NpcLedger_owner owner => new(Field("owner"), Lifetime);
        /// <summary>uuid</summary>
        public Guid runId => ContractDomains060.Uuid(Field("runId").AsString());
        /// <summary>string</summary>
        public string mapKey => Field("mapKey").AsString();
        /// <summary>string</summary>
        public string npcEquipmentUserId => Field("npcEquipmentUserId").AsString();
        /// <summary>nullable string</summary>
        public string npcCatalogId { get { JsonValue060 value = Field("npcCatalogId"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        /// <summary>integer</summary>
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
        /// <summary>nullable object</summary>
        public SaveData0_NpcLedger_resources_anyOf_Branch1 resources { get { JsonValue060 value = Field("resources"); return value is not null && value.Kind != JsonKind060.Null ? new SaveData0_NpcLedger_resources_anyOf_Branch1(value, Lifetime) : null; } }
        /// <summary>array</summary>
        public IReadOnlyList<SaveData0_NpcLedger_committedServiceReceipts_items> committedServiceReceipts => new SaveMappedList060<SaveData0_NpcLedger_committedServiceReceipts_items>(Field("committedServiceReceipts").Items, x => new SaveData0_NpcLedger_committedServiceReceipts_items(x, Lifetime));
        /// <summary>nullable string</summary>
        public string lastReconciledReceiptSha256 { get { JsonValue060 value = Field("lastReconciledReceiptSha256"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
    }
}
