/*
 * Read-only view of one team member at doc0#/$defs/TeamMember. Required fields such as seatKey,
 * globalSeat and controlSource are converted directly. The nullable fields first check Field's
 * result for null or JSON null and return null in either case. participantId goes through
 * ContractDomains060.Uuid, and preferenceRef, when set, is wrapped in a new anyOf/1 view that
 * shares this member's Lifetime. Nothing is cached between reads.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember : FrozenSaveDto060
    {
        public SaveData0_TeamMember(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember", value, lifetime, false) { }

        public String seatKey { get { return Field("seatKey").AsString(); } }

        public Int32? localSlot
        {
            get
            {
                JsonValue060 field = Field("localSlot");
                // A null or JSON-null localSlot yields an empty Int32?; otherwise the value is
                // converted with the full Int32 range as bounds.
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsInt32(Int32.MinValue, Int32.MaxValue);
            }
        }

        public Int32 globalSeat { get { return Field("globalSeat").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Guid? participantId
        {
            get
            {
                JsonValue060 field = Field("participantId");
                // The null check runs before the Uuid conversion, so a JSON null never reaches
                // ContractDomains060.Uuid.
                return field == null || field.Kind == JsonKind060.Null ? null : ContractDomains060.Uuid(field.AsString());
            }
        }

        public String controlSource { get { return Field("controlSource").AsString(); } }

        public String displayName
        {
            get
            {
                JsonValue060 field = Field("displayName");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public String selectedCharacterId
        {
            get
            {
                JsonValue060 field = Field("selectedCharacterId");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        /// <summary>
        /// selectedCharacterWasRandom has no null path: it is always passed to AsBoolean, even when
        /// selectedCharacterId is null.
        /// </summary>
        public Boolean selectedCharacterWasRandom { get { return Field("selectedCharacterWasRandom").AsBoolean(); } }

        public String teamKey
        {
            get
            {
                JsonValue060 field = Field("teamKey");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public String gameplayRole
        {
            get
            {
                JsonValue060 field = Field("gameplayRole");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public String botProfileRef
        {
            get
            {
                JsonValue060 field = Field("botProfileRef");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public SaveData0_TeamMember_preferenceRef_anyOf_Branch1 preferenceRef
        {
            get
            {
                JsonValue060 field = Field("preferenceRef");
                // Only a non-null entry is wrapped. The wrapper is the anyOf branch 1 view, and a
                // new one is made on every access.
                return field == null || field.Kind == JsonKind060.Null ? null : new SaveData0_TeamMember_preferenceRef_anyOf_Branch1(field, Lifetime);
            }
        }

        public String preferredInput { get { return Field("preferredInput").AsString(); } }

        public String preferredDeviceKey
        {
            get
            {
                JsonValue060 field = Field("preferredDeviceKey");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        /// <summary>
        /// availability is required here, while the allOf branch views read it through
        /// OptionalField.
        /// </summary>
        public String availability { get { return Field("availability").AsString(); } }
    }
}
