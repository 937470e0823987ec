/*
 * View over the else part of TeamMember allOf/0, where every property is optional: each getter
 * calls OptionalField and treats a null result as absent. Strings come back as null when absent.
 * participantId has a non-nullable Guid type, so it comes back as default(Guid).
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/0/else", value, lifetime, false) { }

        public Guid participantId
        {
            get
            {
                JsonValue060 field = OptionalField("participantId");
                // Because Guid is a value type here, a missing participantId cannot be null;
                // default(Guid) is returned and the Uuid conversion is skipped.
                return field == null ? default(Guid) : ContractDomains060.Uuid(field.AsString());
            }
        }

        public String displayName
        {
            get
            {
                JsonValue060 field = OptionalField("displayName");
                return field == null ? null : field.AsString();
            }
        }

        public String selectedCharacterId
        {
            get
            {
                JsonValue060 field = OptionalField("selectedCharacterId");
                return field == null ? null : field.AsString();
            }
        }

        public String teamKey
        {
            get
            {
                JsonValue060 field = OptionalField("teamKey");
                return field == null ? null : field.AsString();
            }
        }

        public String gameplayRole
        {
            get
            {
                JsonValue060 field = OptionalField("gameplayRole");
                return field == null ? null : field.AsString();
            }
        }

        public String availability
        {
            get
            {
                JsonValue060 field = OptionalField("availability");
                // Every present entry is handed to AsString with no JSON-null check; only a
                // missing entry short-circuits to null.
                return field == null ? null : field.AsString();
            }
        }
    }
}
