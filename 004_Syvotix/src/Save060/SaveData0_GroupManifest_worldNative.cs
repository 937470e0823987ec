using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property worldNative. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_worldNative : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_worldNative(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/worldNative", value, lifetime, false) { }
    }
}
