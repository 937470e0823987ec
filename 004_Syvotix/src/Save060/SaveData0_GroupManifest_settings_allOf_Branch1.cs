using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property settings/allOf/1. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_GroupManifest_settings_allOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_settings_allOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/settings/allOf/1", value, lifetime, false) { }
        /// <summary>string</summary>
        public string sectionKind { get { JsonValue060 value = OptionalField("sectionKind"); return value is null ? null : value.AsString(); } }
    }
}
