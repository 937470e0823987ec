using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property personalMemory/items. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>bounded npc observation memory entry</summary>
    public sealed class SaveData0_NpcPart_personalMemory_items : FrozenSaveDto060
    {
        public SaveData0_NpcPart_personalMemory_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/personalMemory/items", value, lifetime, false) { }
        /// <summary>string</summary>
        public string knownEquipmentOwnerId => Field("knownEquipmentOwnerId").AsString();
        /// <summary>string</summary>
        public string source => Field("source").AsString();
        /// <summary>number</summary>
        public float confidence => Field("confidence").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>number</summary>
        public float observedAgeSeconds => Field("observedAgeSeconds").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>integer</summary>
        public int aggressionCount => Field("aggressionCount").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>string</summary>
        public string attitude => Field("attitude").AsString();
        /// <summary>number</summary>
        public float forgetRemainingSeconds => Field("forgetRemainingSeconds").AsSingle(float.MinValue, float.MaxValue);
    }
}
