/*
 * Wraps a value against the SavedTarget definition itself and offers the same four branch tests
 * and typed views as the action target wrapper. Branch 0 carries only a kind, branch 1 adds a
 * position, branch 2 adds a contact and branch 3 describes an observed entity.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget : FrozenSaveDto060
    {

        public SaveData0_SavedTarget(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget", value, lifetime, false) { }

        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/SavedTarget/oneOf/0", Value);
        public SaveData0_SavedTarget_oneOf_Branch0 AsBranch0()
        {
            // Require guards each AsBranch call, so a view is only built after Value has been
            // checked against that branch's pointer; calling AsBranch without testing IsBranch
            // first leaves the outcome to Require.
            FrozenSaveShape060.Require("doc0#/$defs/SavedTarget/oneOf/0", Value);
            return new SaveData0_SavedTarget_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/SavedTarget/oneOf/1", Value);
        public SaveData0_SavedTarget_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/SavedTarget/oneOf/1", Value);
            return new SaveData0_SavedTarget_oneOf_Branch1(Value, Lifetime);
        }
        public bool IsBranch2 => FrozenSaveShape060.Is("doc0#/$defs/SavedTarget/oneOf/2", Value);
        public SaveData0_SavedTarget_oneOf_Branch2 AsBranch2()
        {
            FrozenSaveShape060.Require("doc0#/$defs/SavedTarget/oneOf/2", Value);
            return new SaveData0_SavedTarget_oneOf_Branch2(Value, Lifetime);
        }
        public bool IsBranch3 => FrozenSaveShape060.Is("doc0#/$defs/SavedTarget/oneOf/3", Value);
        public SaveData0_SavedTarget_oneOf_Branch3 AsBranch3()
        {
            FrozenSaveShape060.Require("doc0#/$defs/SavedTarget/oneOf/3", Value);
            return new SaveData0_SavedTarget_oneOf_Branch3(Value, Lifetime);
        }
    }

}
