using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property team. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_team : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_team(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/team", value, lifetime, false) { }
    }
}
