/*
 * Reads an invader's native combat counters and timers: magazine, reserve, super charges and armor
 * as integers, plus action, fire, reload, super and jump times as floats.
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
    /// Generated typed DTO from doc0#/$defs/InvaderContinuation/properties/native.
    /// </summary>
    public sealed class SaveData0_InvaderContinuation_native : FrozenSaveDto060
    {
        public SaveData0_InvaderContinuation_native(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/InvaderContinuation/properties/native", value, lifetime) { }
        /// <summary>
        /// The four integer counters pass full int32 bounds, so AsInt32 does not reject negative
        /// values here.
        /// </summary>
        public int Magazine => Field("Magazine").AsInt32(int.MinValue, int.MaxValue);
        public int Reserve => Field("Reserve").AsInt32(int.MinValue, int.MaxValue);
        public int SuperCharges => Field("SuperCharges").AsInt32(int.MinValue, int.MaxValue);
        public int Armor => Field("Armor").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// The five float timers pass full float bounds, so AsSingle imposes no narrower range.
        /// </summary>
        public float ActionTime => Field("ActionTime").AsSingle(float.MinValue, float.MaxValue);
        public float FireRemaining => Field("FireRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float ReloadRemaining => Field("ReloadRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float SuperRemaining => Field("SuperRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float JumpRemaining => Field("JumpRemaining").AsSingle(float.MinValue, float.MaxValue);
    }
}
