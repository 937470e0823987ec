using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property settings. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_settings : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_settings(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/settings", value, lifetime, false) { }
    }
}
