/*
 * Reads a saved invader continuation. It combines a native combat state, a grid navigation state,
 * optional target and loot strings, navigation flags and timers, dash parameters, a list of dash
 * hit owners, a restore policy and an action clock. Every property re-reads the JSON on access,
 * and nested objects are wrapped in their own DTO types that share this object's Lifetime. The
 * same field set appears in SaveData0_NativeContinuationRegistry_oneOf_Branch1_state.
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
    /// Generated typed DTO from doc0#/$defs/InvaderContinuation.
    /// </summary>
    public sealed class SaveData0_InvaderContinuation : FrozenSaveDto060
    {
        public SaveData0_InvaderContinuation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/InvaderContinuation", value, lifetime) { }
        /// <summary>
        /// native and navigation build new wrappers on each access instead of caching them.
        /// </summary>
        public SaveData0_InvaderContinuation_native native => new SaveData0_InvaderContinuation_native(Field("native"), Lifetime);
        public SaveData0_InvaderContinuation_navigation navigation => new SaveData0_InvaderContinuation_navigation(Field("navigation"), Lifetime);
        /// <summary>
        /// target and loot read as null when the field is missing or holds JSON null. Otherwise
        /// they go through AsString.
        /// </summary>
        public string target { get { var value = Field("target"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        public string loot { get { var value = Field("loot"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        /// <summary>
        /// Both flags are read with AsBoolean and have no null fallback.
        /// </summary>
        public bool navigationFlight => Field("navigationFlight").AsBoolean();
        public bool navigationLeftGround => Field("navigationLeftGround").AsBoolean();
        /// <summary>
        /// The navigation, jump and dash timers and the dash values all use full float bounds, so
        /// AsSingle enforces no narrower range for any of them.
        /// </summary>
        public float navigationAge => Field("navigationAge").AsSingle(float.MinValue, float.MaxValue);
        public float planRemaining => Field("planRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float jumpRemaining => Field("jumpRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float dashRemaining => Field("dashRemaining").AsSingle(float.MinValue, float.MaxValue);
        public float dashSpeed => Field("dashSpeed").AsSingle(float.MinValue, float.MaxValue);
        public float dashDamage => Field("dashDamage").AsSingle(float.MinValue, float.MaxValue);
        public float dashRange => Field("dashRange").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// dashDirection is rebuilt as a new wrapper on every read.
        /// </summary>
        public SaveData0_InvaderContinuation_dashDirection dashDirection => new SaveData0_InvaderContinuation_dashDirection(Field("dashDirection"), Lifetime);
        /// <summary>
        /// Each dash hit owner is converted with AsString inside a new mapped list. Unlike target
        /// and loot, items get no JSON null check.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<string> dashHitOwners => new SaveMappedList060<string>(Field("dashHitOwners").Items, x => x.AsString());
        public string restorePolicy => Field("restorePolicy").AsString();
        /// <summary>
        /// actionClock uses its own wrapper type and receives this object's Lifetime.
        /// </summary>
        public SaveData0_InvaderContinuation_actionClock actionClock => new SaveData0_InvaderContinuation_actionClock(Field("actionClock"), Lifetime);
    }
}
