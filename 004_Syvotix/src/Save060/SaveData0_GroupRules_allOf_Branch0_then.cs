/*
 * View over the then part of GroupRules allOf/0, where lifeMode is optional and read as a string.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupRules_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_GroupRules_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/GroupRules/allOf/0/then", value, lifetime, false) { }

        public String lifeMode
        {
            get
            {
                // Unlike GroupRules.lifeMode, absence is detected through OptionalField, and any
                // entry it returns goes straight to AsString with no JSON-null check.
                JsonValue060 field = OptionalField("lifeMode");
                return field == null ? null : field.AsString();
            }
        }
    }
}
