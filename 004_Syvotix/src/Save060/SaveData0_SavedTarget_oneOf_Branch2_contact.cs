/*
 * Wraps the contact embedded in SavedTarget branch 2, with the same fields, types and null
 * handling as a BotPart contacts item. Required strings and floats are converted directly on each
 * access. The equipment owner, the catalog identifier and the observed velocity return null when
 * absent or JSON null.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch2_contact : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch2_contact(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/2/properties/contact", value, lifetime, false) { }

        public string contactId => Field("contactId").AsString();

        public string knownEquipmentOwnerId
        {
            get
            {
                JsonValue060 value = Field("knownEquipmentOwnerId");
                // Absent and explicit JSON null are treated alike, and both yield null.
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

        /// <summary>
        /// position reuses the SavedContact position wrapper and builds it anew on each read.
        /// </summary>
        public SaveData0_SavedContact_position position => new SaveData0_SavedContact_position(Field("position"), Lifetime);

        public SaveData0_SavedContact_observedVelocity_anyOf_Branch1 observedVelocity
        {
            get
            {
                JsonValue060 value = Field("observedVelocity");
                // Only a present, non-null velocity gets a wrapper.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return new SaveData0_SavedContact_observedVelocity_anyOf_Branch1(value, Lifetime);
            }
        }

        public string source => Field("source").AsString();

        /// <summary>
        /// confidence is bounded only by plus and minus float.MaxValue, so this getter enforces no
        /// narrower range.
        /// </summary>
        public float confidence => Field("confidence").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float uncertaintyRadius => Field("uncertaintyRadius").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float observedAgeSeconds => Field("observedAgeSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float expiresRemainingSeconds => Field("expiresRemainingSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

    }

}
