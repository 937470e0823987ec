/*
 * Reads the state object of native continuation registry branch 1. Its fields match
 * SaveData0_InvaderContinuation one for one: native combat state, grid navigation, optional target
 * and loot, navigation flags and timers, dash parameters, dash hit owners, restore policy and
 * action clock. It also reuses the invader wrappers for the nested native, navigation, dash
 * direction and action clock objects, so code written against either type reads the same shapes.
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
    /// Generated typed DTO from doc0#/$defs/NativeContinuationRegistry/oneOf/1/properties/state.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch1_state : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch1_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/1/properties/state", value, lifetime) { }
        /// <summary>
        /// native and navigation reuse the InvaderContinuation wrappers. New instances are built on
        /// each access and share this object's Lifetime.
        /// </summary>
        public SaveData0_InvaderContinuation_native native => new SaveData0_InvaderContinuation_native(Field("native"), Lifetime);
        public SaveData0_InvaderContinuation_navigation navigation => new SaveData0_InvaderContinuation_navigation(Field("navigation"), Lifetime);
        /// <summary>
        /// target and loot return null for a missing or JSON null field. Any other kind is read
        /// with AsString.
        /// </summary>
        public string target { get { var value = Field("target"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        public string loot { get { var value = Field("loot"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        /// <summary>
        /// Both navigation flags are read with AsBoolean and have no null fallback.
        /// </summary>
        public bool navigationFlight => Field("navigationFlight").AsBoolean();
        public bool navigationLeftGround => Field("navigationLeftGround").AsBoolean();
        public float navigationAge => Field("navigationAge").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// planRemaining, jumpRemaining and the dash floats all pass full float bounds, so AsSingle
        /// applies no narrower range to any of them.
        /// </summary>
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float jumpRemaining => Field("jumpRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float dashRemaining => Field("dashRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float dashSpeed => Field("dashSpeed").AsSingle(float.MinValue, float.MaxValue);
        public float dashDamage => Field("dashDamage").AsSingle(float.MinValue, float.MaxValue);
        public float dashRange => Field("dashRange").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// dashDirection reuses the invader dash direction wrapper and is rebuilt on every read.
        /// </summary>
        public SaveData0_InvaderContinuation_dashDirection dashDirection => new SaveData0_InvaderContinuation_dashDirection(Field("dashDirection"), Lifetime);
        /// <summary>
        /// Each owner entry is converted with AsString inside a fresh mapped list. Items get no
        /// JSON null check, unlike target and loot.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> dashHitOwners => new SaveMappedList060<string>(Field("dashHitOwners").Items, x => x.AsString());
        public string restorePolicy => Field("restorePolicy").AsString();
        /// <summary>
        /// actionClock reuses the invader action clock wrapper and passes this object's Lifetime
        /// down to it.
        /// </summary>
        public SaveData0_InvaderContinuation_actionClock actionClock => new SaveData0_InvaderContinuation_actionClock(Field("actionClock"), Lifetime);
    }
}
