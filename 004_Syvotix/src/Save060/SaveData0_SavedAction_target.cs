/*
 * Wraps an action's target, which takes one of four shapes listed under the SavedTarget oneOf
 * pointers 0 to 3. IsBranch properties test a shape without building a wrapper. Each AsBranch
 * method runs Require on the matching pointer before it wraps Value under the same Lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedAction_target : FrozenSaveDto060
    {

        /// <summary>
        /// The base pointer names the SavedAction property, but the branches are checked against
        /// the SavedTarget definitions, so this class and SaveData0_SavedTarget produce the same
        /// branch wrapper types.
        /// </summary>
        public SaveData0_SavedAction_target(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedAction/properties/target", value, lifetime, false) { }

        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/SavedTarget/oneOf/0", Value);
        public SaveData0_SavedTarget_oneOf_Branch0 AsBranch0()
        {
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
