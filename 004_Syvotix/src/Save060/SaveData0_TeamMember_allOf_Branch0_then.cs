/*
 * View over the then part of TeamMember allOf/0. Every property is read through OptionalField, and
 * most return the raw JsonValue060 so the caller decides how to interpret it. Only
 * selectedCharacterWasRandom, availability and preferredInput convert their values. A missing
 * entry yields null, or false for the Boolean.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/0/then", value, lifetime, false) { }

        public JsonValue060 participantId
        {
            get
            {
                JsonValue060 field = OptionalField("participantId");
                // Returns whatever OptionalField gives, with no kind check or conversion, so any
                // distinction between a missing entry and a stored null is left to OptionalField
                // and the caller.
                return field == null ? null : field;
            }
        }

        public JsonValue060 displayName
        {
            get
            {
                JsonValue060 field = OptionalField("displayName");
                return field == null ? null : field;
            }
        }

        public JsonValue060 selectedCharacterId
        {
            get
            {
                JsonValue060 field = OptionalField("selectedCharacterId");
                return field == null ? null : field;
            }
        }

        public Boolean selectedCharacterWasRandom
        {
            get
            {
                JsonValue060 field = OptionalField("selectedCharacterWasRandom");
                // A missing entry yields false without calling AsBoolean, so false is returned
                // both when the entry is absent and when it stores false.
                return field != null && field.AsBoolean();
            }
        }

        public JsonValue060 teamKey
        {
            get
            {
                JsonValue060 field = OptionalField("teamKey");
                return field == null ? null : field;
            }
        }

        public JsonValue060 gameplayRole
        {
            get
            {
                JsonValue060 field = OptionalField("gameplayRole");
                return field == null ? null : field;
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

        public String availability
        {
            get
            {
                JsonValue060 field = OptionalField("availability");
                // availability is converted with AsString when present, unlike the raw
                // JsonValue060 getters around it.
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

        public String preferredInput
        {
            get
            {
                JsonValue060 field = OptionalField("preferredInput");
                // preferredInput follows the same pattern: AsString when present, null when
                // OptionalField finds nothing.
                return field == null ? null : field.AsString();
            }
        }

        public JsonValue060 preferredDeviceKey
        {
            get
            {
                JsonValue060 field = OptionalField("preferredDeviceKey");
                return field == null ? null : field;
            }
        }
    }
}
