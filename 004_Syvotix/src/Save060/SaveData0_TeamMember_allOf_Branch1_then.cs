/*
 * View over the then part of TeamMember allOf/1, with optional preferenceRef and botProfileRef
 * entries read through OptionalField.
 */
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch1_then : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch1_then(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/1/then", value, lifetime, false) { }

        public SaveData0_TeamMember_allOf_Branch1_then_preferenceRef preferenceRef
        {
            get
            {
                JsonValue060 field = OptionalField("preferenceRef");
                // When present, preferenceRef is wrapped in a new then_preferenceRef view that
                // shares this view's Lifetime; botProfileRef below is returned raw.
                return field == null ? null : new SaveData0_TeamMember_allOf_Branch1_then_preferenceRef(field, Lifetime);
            }
        }

        public JsonValue060 botProfileRef
        {
            get
            {
                JsonValue060 field = OptionalField("botProfileRef");
                return field == null ? null : field;
            }
        }
    }
}
