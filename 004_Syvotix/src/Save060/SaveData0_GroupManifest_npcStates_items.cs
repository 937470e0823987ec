using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property npcStates/items. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_npcStates_items : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_npcStates_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/npcStates/items", value, lifetime, false) { }
    }
}
