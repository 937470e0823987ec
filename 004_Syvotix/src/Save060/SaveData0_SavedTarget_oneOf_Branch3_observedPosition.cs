/*
 * Wraps the observed position of SavedTarget branch 3 as x and y floats, with the same bounds and
 * per-access conversion as the branch 1 position wrapper.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedTarget_oneOf_Branch3_observedPosition : FrozenSaveDto060
    {

        public SaveData0_SavedTarget_oneOf_Branch3_observedPosition(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedTarget/oneOf/3/properties/observedPosition", value, lifetime, false) { }

        public float x => Field("x").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public float y => Field("y").AsSingle(-3.402823466e38f, 3.402823466e38f);

    }

}
