using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property runState. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_runState : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_runState(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/runState", value, lifetime, false) { }
    }
}
