/*
 * Wraps one element of a bot's contacts array, with the same field names, types and null handling
 * as the SavedTarget branch-2 contact wrapper. Nested position and velocity reads reuse the
 * SavedContact wrapper types and hand them this object's Lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_contacts_items : FrozenSaveDto060
    {

        public SaveData0_BotPart_contacts_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/contacts/items", value, lifetime, false) { }

        public string contactId => Field("contactId").AsString();

        public string knownEquipmentOwnerId
        {
            get
            {
                JsonValue060 value = Field("knownEquipmentOwnerId");
                // Absent and JSON-null values both become null, so callers cannot tell those two
                // cases apart here.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public string catalogId
        {
            get
            {
                JsonValue060 value = Field("catalogId");
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public string relation => Field("relation").AsString();

        public SaveData0_SavedContact_position position => new SaveData0_SavedContact_position(Field("position"), Lifetime);

        public SaveData0_SavedContact_observedVelocity_anyOf_Branch1 observedVelocity
        {
            get
            {
                JsonValue060 value = Field("observedVelocity");
                // observedVelocity is optional: a null or missing value returns null, and only a
                // present value is wrapped.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return new SaveData0_SavedContact_observedVelocity_anyOf_Branch1(value, Lifetime);
            }
        }

        public string source => Field("source").AsString();

        /// <summary>
        /// The bounds are plus and minus float.MaxValue, the full finite float range, so this
        /// getter enforces no narrower range for a confidence value.
        /// </summary>
        public float confidence => Field("confidence").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float uncertaintyRadius => Field("uncertaintyRadius").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float observedAgeSeconds => Field("observedAgeSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float expiresRemainingSeconds => Field("expiresRemainingSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

    }

}
