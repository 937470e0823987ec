using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property allOf/0/compiledContent. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_allOf_Branch0_compiledContent : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_allOf_Branch0_compiledContent(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/allOf/0/properties/compiledContent", value, lifetime, false) { }
    }
}
