using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property allOf/0. Do not edit.
namespace Syvotix.Save060
{
    /// <summary>object</summary>
    public sealed class SaveData0_GroupManifest_allOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_allOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/allOf/0", value, lifetime, false) { }
        /// <summary>object</summary>
        public SaveData0_GroupManifest_allOf_Branch0_compiledContent compiledContent { get { JsonValue060 value = OptionalField("compiledContent"); return value is null ? null : new SaveData0_GroupManifest_allOf_Branch0_compiledContent(value, Lifetime); } }
    }
}
