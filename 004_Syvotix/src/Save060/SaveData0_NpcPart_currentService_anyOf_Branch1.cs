using Syvotix.Contracts060;

// Generated from NpcPart.schema.json property currentService/anyOf/1. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_NpcPart_currentService_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NpcPart_currentService_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcPart/properties/currentService/anyOf/1", value, lifetime, false) { }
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
