/*
 * Wraps the value at doc0#/$defs/GroupRules/allOf/0/else and exposes its lifeMode entry untouched
 * as a JsonValue060, with no string conversion.
 */
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupRules_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData0_GroupRules_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/GroupRules/allOf/0/else", value, lifetime, false) { }

        public JsonValue060 lifeMode
        {
            get
            {
                // OptionalField yields null when the entry is absent, so callers get null instead
                // of a value.
                JsonValue060 field = OptionalField("lifeMode");
                return field == null ? null : field;
            }
        }
    }
}
