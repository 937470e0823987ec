/*
 * Reads branch 1 of the NativeContinuationRegistry oneOf schema as a kind string and a nested
 * state object.
 */
using Syvotix;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Contracts060;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix.Save060
{
    /// <summary>
    /// Generated typed DTO from doc0#/$defs/NativeContinuationRegistry/oneOf/1.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/1", value, lifetime) { }
        /// <summary>
        /// kind is read with AsString and is not compared against any value inside this class.
        /// </summary>
        public string kind => Field("kind").AsString();
        /// <summary>
        /// state is wrapped in a new SaveData0_NativeContinuationRegistry_oneOf_Branch1_state on
        /// every access and receives this object's Lifetime.
        /// </summary>
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1_state state => new SaveData0_NativeContinuationRegistry_oneOf_Branch1_state(Field("state"), Lifetime);
    }
}
