using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property queuedServices/items/allOf/0. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_NpcPart_queuedServices_items_allOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_NpcPart_queuedServices_items_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/queuedServices/items/allOf/0", value, lifetime, false) { }
        /// <summary>object</summary>
        public SaveData0_SavedService_request request => new(Field("request"), Lifetime);
        /// <summary>object</summary>
        public SaveData0_SavedService_originalBody originalBody => new(Field("originalBody"), Lifetime);
        /// <summary>string</summary>
        public string phase => Field("phase").AsString();
        /// <summary>number</summary>
        public float prepareRemainingSeconds => Field("prepareRemainingSeconds").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>nullable object</summary>
        public SaveData0_SavedService_receipt_anyOf_Branch1 receipt { get { JsonValue060 value = Field("receipt"); return value is not null && value.Kind != JsonKind060.Null ? new SaveData0_SavedService_receipt_anyOf_Branch1(value, Lifetime) : null; } }
        /// <summary>string</summary>
        public string restorePolicy => Field("restorePolicy").AsString();
        /// <summary>nullable object</summary>
        public SaveData0_SavedService_nativeStageRef_anyOf_Branch1 nativeStageRef { get { JsonValue060 value = Field("nativeStageRef"); return value is not null && value.Kind != JsonKind060.Null ? new SaveData0_SavedService_nativeStageRef_anyOf_Branch1(value, Lifetime) : null; } }
        /// <summary>object</summary>
        public SaveData0_SavedService_deadlineRemaining deadlineRemaining => new(Field("deadlineRemaining"), Lifetime);
    }
}
