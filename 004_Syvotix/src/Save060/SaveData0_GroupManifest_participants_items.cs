using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property participants/items. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_participants_items : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_participants_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/participants/items", value, lifetime, false) { }
    }
}
