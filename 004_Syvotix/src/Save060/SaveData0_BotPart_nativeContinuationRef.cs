/*
 * Wraps a bot's native continuation reference, a value that takes one of seven shapes listed under
 * the NativeContinuationRegistry oneOf pointers 0 to 6. Callers test the shape with an IsBranch
 * property and then take the matching typed view with the AsBranch method of the same number. Each
 * AsBranch call runs FrozenSaveShape060.Require on the same pointer, then builds a new wrapper
 * over this Value and Lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_nativeContinuationRef : FrozenSaveDto060
    {

        /// <summary>
        /// The base pointer names the BotPart property, while the branch checks below use the
        /// registry pointers, so each shape is checked against the shared registry definitions.
        /// </summary>
        public SaveData0_BotPart_nativeContinuationRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/nativeContinuationRef", value, lifetime, false) { }

        /// <summary>
        /// Is only reports whether Value matches branch 0 and builds no wrapper, so callers can
        /// test each branch in turn before choosing one.
        /// </summary>
        public bool IsBranch0 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch0 AsBranch0()
        {
            // The check comes before construction, so a branch-0 view is only built after Value
            // has been checked against that branch's pointer.
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/0", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch0(Value, Lifetime);
        }
        public bool IsBranch1 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1 AsBranch1()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/1", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch1(Value, Lifetime);
        }
        public bool IsBranch2 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2 AsBranch2()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/2", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch2(Value, Lifetime);
        }
        public bool IsBranch3 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3 AsBranch3()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/3", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch3(Value, Lifetime);
        }
        public bool IsBranch4 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4 AsBranch4()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/4", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch4(Value, Lifetime);
        }
        public bool IsBranch5 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch5 AsBranch5()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/5", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch5(Value, Lifetime);
        }
        public bool IsBranch6 => FrozenSaveShape060.Is("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value);
        public SaveData0_NativeContinuationRegistry_oneOf_Branch6 AsBranch6()
        {
            FrozenSaveShape060.Require("doc0#/$defs/NativeContinuationRegistry/oneOf/6", Value);
            return new SaveData0_NativeContinuationRegistry_oneOf_Branch6(Value, Lifetime);
        }
    }

}
