using Syvotix.Contracts060;

// Generated from GroupManifest.schema.json property owner. Do not edit.
namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupManifest_owner : FrozenSaveDto060
    {
        public SaveData0_GroupManifest_owner(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GroupManifest/properties/owner", value, lifetime, false) { }
        /// <summary>Whether this value is ProfileOwner oneOf branch 0.</summary>
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", Value);

        /// <summary>Borrowing view of ProfileOwner oneOf branch 0; retain an explicit clone if ownership must outlive this save lifetime.</summary>
        public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch0(Value, Lifetime);
        }

        /// <summary>Whether this value is ProfileOwner oneOf branch 1.</summary>
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", Value);

        /// <summary>Borrowing view of ProfileOwner oneOf branch 1; retain an explicit clone if ownership must outlive this save lifetime.</summary>
        public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", Value);
            return new SaveData0_ProfileOwner_oneOf_Branch1(Value, Lifetime);
        }
    }
}
