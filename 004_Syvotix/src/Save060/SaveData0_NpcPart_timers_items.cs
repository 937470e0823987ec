using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property timers/items. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>npc timer with explicit offline policy</summary>
    public sealed class SaveData0_NpcPart_timers_items : FrozenSaveDto060
    {
        public SaveData0_NpcPart_timers_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/timers/items", value, lifetime, false) { }
        /// <summary>string</summary>
        public string timerId => Field("timerId").AsString();
        /// <summary>string</summary>
        public string domain => Field("domain").AsString();
        /// <summary>number</summary>
        public float remainingSeconds => Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>string</summary>
        public string elapsedOfflinePolicy => Field("elapsedOfflinePolicy").AsString();
    }
}
