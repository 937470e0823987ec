/*
 * Wraps SavedTarget branch 2, which pairs a kind string with a contact object; the contact getter
 * builds a new wrapper under the same Lifetime on each access.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch2 : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch2(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/2", value, lifetime, false) { }

        public string kind => Field("kind").AsString();

        public SaveData0_SavedTarget_oneOf_Branch2_contact contact => new SaveData0_SavedTarget_oneOf_Branch2_contact(Field("contact"), Lifetime);

    }

}
