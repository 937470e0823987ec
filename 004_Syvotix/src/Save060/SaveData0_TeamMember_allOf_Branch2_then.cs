/*
 * View over the then part of TeamMember allOf/2, where both entries are optional and looked up
 * through OptionalField.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch2_then : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch2_then(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/2/then", value, lifetime, false) { }

        public String botProfileRef
        {
            get
            {
                JsonValue060 field = OptionalField("botProfileRef");
                // botProfileRef is converted with AsString when present, while preferenceRef below
                // is returned as a raw JsonValue060.
                return field == null ? null : field.AsString();
            }
        }

        public JsonValue060 preferenceRef
        {
            get
            {
                JsonValue060 field = OptionalField("preferenceRef");
                return field == null ? null : field;
            }
        }
    }
}
