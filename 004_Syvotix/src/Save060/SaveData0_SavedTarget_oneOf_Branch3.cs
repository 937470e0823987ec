/*
 * Wraps SavedTarget branch 3, an observed entity reference with an identifier, an optional
 * equipment owner, an observed position, a source and an observed age. Scalar fields are converted
 * from the JSON value on each access, and the position getter builds a new wrapper under the same
 * Lifetime.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch3 : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch3(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/3", value, lifetime, false) { }

        public string kind => Field("kind").AsString();

        public string entityId => Field("entityId").AsString();

        public string equipmentOwnerId
        {
            get
            {
                JsonValue060 value = Field("equipmentOwnerId");
                // A missing or JSON-null owner returns null rather than reaching AsString.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public SaveData0_SavedTarget_oneOf_Branch3_observedPosition observedPosition => new SaveData0_SavedTarget_oneOf_Branch3_observedPosition(Field("observedPosition"), Lifetime);

        public string source => Field("source").AsString();

        public float observedAge => Field("observedAge").AsSingle(-3.402823466e38f, 3.402823466e38f);

    }

}
