using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property queuedServices/items/allOf/1. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_NpcPart_queuedServices_items_allOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NpcPart_queuedServices_items_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/queuedServices/items/allOf/1", value, lifetime, false) { }
        /// <summary>string</summary>
        public string phase { get { JsonValue060 value = OptionalField("phase"); return value is null ? null : value.AsString(); } }
    }
}
