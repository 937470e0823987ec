using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property queuedServices/items. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>all of</summary>
    public sealed class SaveData0_NpcPart_queuedServices_items : FrozenSaveDto060
    {
        public SaveData0_NpcPart_queuedServices_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/queuedServices/items", value, lifetime, false) { }
    }
}
