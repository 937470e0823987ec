/*
 * Wraps SavedTarget branch 0, whose only field read here is the kind string, fetched from the JSON
 * value on each access.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch0 : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/0", value, lifetime, false) { }

        public string kind => Field("kind").AsString();

    }

}
