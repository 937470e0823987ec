/*
 * Wraps SavedTarget branch 1, which pairs a kind string with a position; each position access
 * builds a new wrapper under the same Lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch1 : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/1", value, lifetime, false) { }

        public string kind => Field("kind").AsString();

        public SaveData0_SavedTarget_oneOf_Branch1_position position => new SaveData0_SavedTarget_oneOf_Branch1_position(Field("position"), Lifetime);

    }

}
