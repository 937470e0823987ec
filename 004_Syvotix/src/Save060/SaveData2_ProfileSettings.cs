/*
 * Typed read-only views over JSON save data for profile preferences and settings. Each sealed
 * class wraps a JsonValue060 together with a schema pointer string and an optional
 * SaveDtoLease060, and its properties look up a named field on every access and convert it with an
 * As* reader. Nested objects and arrays are not copied out: a property builds a fresh child
 * wrapper, or a SaveMappedList060 that maps items through a lambda, around the field's value and
 * hands down the parent's Lifetime, so a whole tree of views shares one lease. The doc0 types
 * describe a stored preference part whose owner is a oneOf choice tested through
 * FrozenSaveShape060, and whose settings reuse the doc2 ProfileSettingsPut child views. Many doc2
 * types repeat the same field set under two schema pointers, one under a property path and one
 * under a $defs entry.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Syvotix.Contracts060;

namespace Syvotix.Save060 {
/// <summary>
/// View of a stored settings payload reference: a blob id, a format reference, hash text and a
/// size, each read from the wrapped JSON object on demand.
/// </summary>
public sealed class SaveData0_PreferenceRef_settingsPayload : FrozenSaveDto060 {
    /// <summary>
    /// The pointer string names the schema location this view stands for. Lifetime defaults to
    /// null, and every constructor here passes false as the last base argument.
    /// </summary>
    public SaveData0_PreferenceRef_settingsPayload(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/PreferenceRef/properties/settingsPayload", value, lifetime, false) {}
    /// <summary>
    /// The id is read as a string first and then passed to ContractDomains060.Uuid to get a Guid,
    /// so the conversion runs again on every read.
    /// </summary>
    public Guid blobId { get { return ContractDomains060.Uuid(this.Field("blobId").AsString()); } }
    public string formatRef { get { return this.Field("formatRef").AsString(); } }
    /// <summary>
    /// Returned as the stored text only; the getter hashes and compares nothing, so any check
    /// against the payload bytes has to happen in the caller.
    /// </summary>
    public string sha256 { get { return this.Field("sha256").AsString(); } }
    /// <summary>
    /// The bounds given to AsInt32 are the full int range, so they do not exclude a negative count;
    /// the only limit is what fits in an Int32.
    /// </summary>
    public int byteCount { get { return this.Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// View of the captureClock object: a 32-bit tick, four 64-bit counters, a step length and a paused
/// flag.
/// </summary>
public sealed class SaveData0_PreferenceRef_captureClock : FrozenSaveDto060 {
    public SaveData0_PreferenceRef_captureClock(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/PreferenceRef/properties/captureClock", value, lifetime, false) {}
    /// <summary>
    /// Bounds 0..uint.MaxValue are the type's whole range, e.g. 4294967295 is accepted, and
    /// anything larger cannot be held in the result.
    /// </summary>
    public uint tick { get { return this.Field("tick").AsUInt32(0u, uint.MaxValue); } }
    /// <summary>
    /// The 64-bit counters use AsUInt64Decimal rather than a plain numeric reader, with bounds that
    /// again cover the whole ulong range, so 18446744073709551615 is allowed.
    /// </summary>
    public ulong tickEpoch { get { return this.Field("tickEpoch").AsUInt64Decimal(0ul, ulong.MaxValue); } }
    public ulong terrainRevision { get { return this.Field("terrainRevision").AsUInt64Decimal(0ul, ulong.MaxValue); } }
    public ulong originRevision { get { return this.Field("originRevision").AsUInt64Decimal(0ul, ulong.MaxValue); } }
    public ulong rosterRevision { get { return this.Field("rosterRevision").AsUInt64Decimal(0ul, ulong.MaxValue); } }
    /// <summary>
    /// Any float between float.MinValue and float.MaxValue passes these bounds, so a zero or
    /// negative step is not excluded here.
    /// </summary>
    public float stepSeconds { get { return this.Field("stepSeconds").AsSingle(float.MinValue, float.MaxValue); } }
    public bool paused { get { return this.Field("paused").AsBoolean(); } }
}
/// <summary>
/// Stored preference entry tying together an owner, a revision number and a full settings object.
/// </summary>
public sealed class SaveData0_PreferencePart : FrozenSaveDto060 {
    public SaveData0_PreferencePart(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/PreferencePart", value, lifetime, false) {}
    /// <summary>
    /// Each read builds a new owner view over the owner field and passes this view's Lifetime, so
    /// the child and the parent share one lease.
    /// </summary>
    public SaveData0_PreferencePart_owner owner { get { return new SaveData0_PreferencePart_owner(Field("owner"), Lifetime); } }
    /// <summary>
    /// Read with AsInt64Decimal over the full long range, so negative revisions pass these bounds.
    /// </summary>
    public long preferenceRevision { get { return this.Field("preferenceRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
    /// <summary>
    /// Settings sub-view; its groups are read through the doc2 ProfileSettingsPut child views.
    /// </summary>
    public SaveData0_PreferencePart_settings settings { get { return new SaveData0_PreferencePart_settings(Field("settings"), Lifetime); } }
}
/// <summary>
/// The owner is a oneOf choice: callers test IsBranch0 or IsBranch1 and then call the matching
/// AsBranch method to get a typed view.
/// </summary>
public sealed class SaveData0_PreferencePart_owner : FrozenSaveDto060 {
    public SaveData0_PreferencePart_owner(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/PreferencePart/properties/owner", value, lifetime, false) {}
    /// <summary>
    /// Tests the whole owner value against the first ProfileOwner alternative, not a sub-field; the
    /// pointer used is under ProfileOwner, while this view's own pointer is under PreferencePart.
    /// </summary>
    public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/0", this.Value); } }
    /// <summary>
    /// Require runs before the branch view is constructed, so the shape check comes first; the
    /// branch view wraps the same Value and Lifetime rather than a nested field.
    /// </summary>
    public SaveData0_ProfileOwner_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/0", this.Value); return new SaveData0_ProfileOwner_oneOf_Branch0(this.Value, this.Lifetime); }
    /// <summary>
    /// Computed independently of IsBranch0, so callers decide for themselves what to do when
    /// neither or both flags are true.
    /// </summary>
    public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/ProfileOwner/oneOf/1", this.Value); } }
    /// <summary>
    /// Same order as AsBranch0: Require against the second alternative, then a view over the same
    /// Value and Lifetime.
    /// </summary>
    public SaveData0_ProfileOwner_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/ProfileOwner/oneOf/1", this.Value); return new SaveData0_ProfileOwner_oneOf_Branch1(this.Value, this.Lifetime); }
}
/// <summary>
/// Settings stored inside a doc0 preference part; language is read directly, and each group goes
/// through a doc2 ProfileSettingsPut child view, whose pointer is a doc2 one even when reached from
/// here.
/// </summary>
public sealed class SaveData0_PreferencePart_settings : FrozenSaveDto060 {
    public SaveData0_PreferencePart_settings(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/PreferencePart/properties/settings", value, lifetime, false) {}
    public string language { get { return this.Field("language").AsString(); } }
    public SaveData2_ProfileSettingsPut_audio audio { get { return new SaveData2_ProfileSettingsPut_audio(Field("audio"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_graphics graphics { get { return new SaveData2_ProfileSettingsPut_graphics(Field("graphics"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_gameplay gameplay { get { return new SaveData2_ProfileSettingsPut_gameplay(Field("gameplay"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_controls controls { get { return new SaveData2_ProfileSettingsPut_controls(Field("controls"), Lifetime); } }
    /// <summary>
    /// Each group getter creates a new wrapper, so reading settings.audio twice does two Field
    /// lookups and yields two distinct objects.
    /// </summary>
    public SaveData2_ProfileSettingsPut_preferences preferences { get { return new SaveData2_ProfileSettingsPut_preferences(Field("preferences"), Lifetime); } }
}

/// <summary>
/// Top-level settings update with the same six groups as the doc0 settings view; both share the
/// same child types, so a change to one child type affects both paths.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut", value, lifetime, false) {}
    /// <summary>
    /// Language comes back as the raw stored text, with no normalization.
    /// </summary>
    public string language { get { return this.Field("language").AsString(); } }
    public SaveData2_ProfileSettingsPut_audio audio { get { return new SaveData2_ProfileSettingsPut_audio(Field("audio"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_graphics graphics { get { return new SaveData2_ProfileSettingsPut_graphics(Field("graphics"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_gameplay gameplay { get { return new SaveData2_ProfileSettingsPut_gameplay(Field("gameplay"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_controls controls { get { return new SaveData2_ProfileSettingsPut_controls(Field("controls"), Lifetime); } }
    public SaveData2_ProfileSettingsPut_preferences preferences { get { return new SaveData2_ProfileSettingsPut_preferences(Field("preferences"), Lifetime); } }
}
/// <summary>
/// Audio group under the ProfileSettingsPut property path; SaveData2_SettingsAudio reads the same
/// ten fields under the SettingsAudio definition.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut_audio : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut_audio(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut/properties/audio", value, lifetime, false) {}
    /// <summary>
    /// Volumes are bounded only by the float range, so values above 1 or below 0 pass these bounds.
    /// </summary>
    public float master { get { return this.Field("master").AsSingle(float.MinValue, float.MaxValue); } }
    public float music { get { return this.Field("music").AsSingle(float.MinValue, float.MaxValue); } }
    public float effects { get { return this.Field("effects").AsSingle(float.MinValue, float.MaxValue); } }
    public float commentator { get { return this.Field("commentator").AsSingle(float.MinValue, float.MaxValue); } }
    public float voices { get { return this.Field("voices").AsSingle(float.MinValue, float.MaxValue); } }
    /// <summary>
    /// Mute flags are fields separate from the volumes: a channel can be muted while holding a
    /// non-zero volume, and these getters do not combine the two.
    /// </summary>
    public bool masterMuted { get { return this.Field("masterMuted").AsBoolean(); } }
    public bool musicMuted { get { return this.Field("musicMuted").AsBoolean(); } }
    public bool effectsMuted { get { return this.Field("effectsMuted").AsBoolean(); } }
    public bool commentatorMuted { get { return this.Field("commentatorMuted").AsBoolean(); } }
    public bool voicesMuted { get { return this.Field("voicesMuted").AsBoolean(); } }
}
/// <summary>
/// Same field names and readers as the ProfileSettingsPut audio view, but pointing at the
/// SettingsAudio definition.
/// </summary>
public sealed class SaveData2_SettingsAudio : FrozenSaveDto060 {
    public SaveData2_SettingsAudio(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsAudio", value, lifetime, false) {}
    public float master { get { return this.Field("master").AsSingle(float.MinValue, float.MaxValue); } }
    public float music { get { return this.Field("music").AsSingle(float.MinValue, float.MaxValue); } }
    public float effects { get { return this.Field("effects").AsSingle(float.MinValue, float.MaxValue); } }
    public float commentator { get { return this.Field("commentator").AsSingle(float.MinValue, float.MaxValue); } }
    public float voices { get { return this.Field("voices").AsSingle(float.MinValue, float.MaxValue); } }
    public bool masterMuted { get { return this.Field("masterMuted").AsBoolean(); } }
    public bool musicMuted { get { return this.Field("musicMuted").AsBoolean(); } }
    public bool effectsMuted { get { return this.Field("effectsMuted").AsBoolean(); } }
    public bool commentatorMuted { get { return this.Field("commentatorMuted").AsBoolean(); } }
    public bool voicesMuted { get { return this.Field("voicesMuted").AsBoolean(); } }
}
/// <summary>
/// Display group holding width, height and screenMode as Int32 values.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut_graphics : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut_graphics(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut/properties/graphics", value, lifetime, false) {}
    /// <summary>
    /// Full int bounds, so zero or negative sizes pass, e.g. a stored width of -1 is read as -1.
    /// </summary>
    public int width { get { return this.Field("width").AsInt32(int.MinValue, int.MaxValue); } }
    public int height { get { return this.Field("height").AsInt32(int.MinValue, int.MaxValue); } }
    /// <summary>
    /// screenMode is returned as a plain int, with no enum mapping in this view.
    /// </summary>
    public int screenMode { get { return this.Field("screenMode").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Same three fields as the graphics property view, under the SettingsGraphicsPut definition.
/// </summary>
public sealed class SaveData2_SettingsGraphicsPut : FrozenSaveDto060 {
    public SaveData2_SettingsGraphicsPut(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsGraphicsPut", value, lifetime, false) {}
    public int width { get { return this.Field("width").AsInt32(int.MinValue, int.MaxValue); } }
    public int height { get { return this.Field("height").AsInt32(int.MinValue, int.MaxValue); } }
    public int screenMode { get { return this.Field("screenMode").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Gameplay group: seven boolean switches and a screenShake float.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut_gameplay : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut_gameplay(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut/properties/gameplay", value, lifetime, false) {}
    public bool subtitles { get { return this.Field("subtitles").AsBoolean(); } }
    public bool friendlyPush { get { return this.Field("friendlyPush").AsBoolean(); } }
    public bool friendlyFire { get { return this.Field("friendlyFire").AsBoolean(); } }
    public bool friendlyBlastImpulse { get { return this.Field("friendlyBlastImpulse").AsBoolean(); } }
    public bool allowBotOnlyTests { get { return this.Field("allowBotOnlyTests").AsBoolean(); } }
    public bool assistance { get { return this.Field("assistance").AsBoolean(); } }
    public bool vibration { get { return this.Field("vibration").AsBoolean(); } }
    /// <summary>
    /// screenShake accepts any float in range; this getter applies no 0..1 clamp.
    /// </summary>
    public float screenShake { get { return this.Field("screenShake").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Same eight fields as the gameplay property view, under the SettingsGameplay definition.
/// </summary>
public sealed class SaveData2_SettingsGameplay : FrozenSaveDto060 {
    public SaveData2_SettingsGameplay(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsGameplay", value, lifetime, false) {}
    public bool subtitles { get { return this.Field("subtitles").AsBoolean(); } }
    public bool friendlyPush { get { return this.Field("friendlyPush").AsBoolean(); } }
    public bool friendlyFire { get { return this.Field("friendlyFire").AsBoolean(); } }
    public bool friendlyBlastImpulse { get { return this.Field("friendlyBlastImpulse").AsBoolean(); } }
    public bool allowBotOnlyTests { get { return this.Field("allowBotOnlyTests").AsBoolean(); } }
    public bool assistance { get { return this.Field("assistance").AsBoolean(); } }
    public bool vibration { get { return this.Field("vibration").AsBoolean(); } }
    public float screenShake { get { return this.Field("screenShake").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Controls group: devices and touchAreas are arrays exposed as mapped lists, and the two stick
/// rectangles are nested objects.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut_controls : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut_controls(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut/properties/controls", value, lifetime, false) {}
    public int touchMode { get { return this.Field("touchMode").AsInt32(int.MinValue, int.MaxValue); } }
    public bool forceTouch { get { return this.Field("forceTouch").AsBoolean(); } }
    /// <summary>
    /// SaveMappedList060 receives the field's Items and a lambda that wraps each item with this
    /// view's Lifetime, so list elements share the parent's lease.
    /// </summary>
    public IReadOnlyList<SaveData2_SettingsControls_devices_items> devices { get { return new SaveMappedList060<SaveData2_SettingsControls_devices_items>(Field("devices").Items, x=>new SaveData2_SettingsControls_devices_items(x,Lifetime)); } }
    public IReadOnlyList<SaveData2_SettingsControls_touchAreas_items> touchAreas { get { return new SaveMappedList060<SaveData2_SettingsControls_touchAreas_items>(Field("touchAreas").Items, x=>new SaveData2_SettingsControls_touchAreas_items(x,Lifetime)); } }
    /// <summary>
    /// touchLayoutVersion is read here as a plain int; the SettingsControls allOf/0 if and then
    /// views model a condition on this field together with the stick objects.
    /// </summary>
    public int touchLayoutVersion { get { return this.Field("touchLayoutVersion").AsInt32(int.MinValue, int.MaxValue); } }
    /// <summary>
    /// moveStick and aimStick here use the SettingsControls property views, not the allOf
    /// then-branch views.
    /// </summary>
    public SaveData2_SettingsControls_moveStick moveStick { get { return new SaveData2_SettingsControls_moveStick(Field("moveStick"), Lifetime); } }
    public SaveData2_SettingsControls_aimStick aimStick { get { return new SaveData2_SettingsControls_aimStick(Field("aimStick"), Lifetime); } }
}
/// <summary>
/// Same fields and child views as the ProfileSettingsPut controls view, under the SettingsControls
/// definition.
/// </summary>
public sealed class SaveData2_SettingsControls : FrozenSaveDto060 {
    public SaveData2_SettingsControls(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls", value, lifetime, false) {}
    public int touchMode { get { return this.Field("touchMode").AsInt32(int.MinValue, int.MaxValue); } }
    public bool forceTouch { get { return this.Field("forceTouch").AsBoolean(); } }
    public IReadOnlyList<SaveData2_SettingsControls_devices_items> devices { get { return new SaveMappedList060<SaveData2_SettingsControls_devices_items>(Field("devices").Items, x=>new SaveData2_SettingsControls_devices_items(x,Lifetime)); } }
    public IReadOnlyList<SaveData2_SettingsControls_touchAreas_items> touchAreas { get { return new SaveMappedList060<SaveData2_SettingsControls_touchAreas_items>(Field("touchAreas").Items, x=>new SaveData2_SettingsControls_touchAreas_items(x,Lifetime)); } }
    public int touchLayoutVersion { get { return this.Field("touchLayoutVersion").AsInt32(int.MinValue, int.MaxValue); } }
    public SaveData2_SettingsControls_moveStick moveStick { get { return new SaveData2_SettingsControls_moveStick(Field("moveStick"), Lifetime); } }
    public SaveData2_SettingsControls_aimStick aimStick { get { return new SaveData2_SettingsControls_aimStick(Field("aimStick"), Lifetime); } }
}
}

namespace Syvotix.Save060 {
/// <summary>
/// Models the if part of SettingsControls allOf/0 and exposes only touchLayoutVersion.
/// </summary>
public sealed class SaveData2_SettingsControls_allOf_Branch0_if : FrozenSaveDto060 {
    public SaveData2_SettingsControls_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/allOf/0/if", value, lifetime, false) {}
    public int touchLayoutVersion { get { return this.Field("touchLayoutVersion").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Then part of the same allOf entry, exposing moveStick and aimStick through their own then-branch
/// views.
/// </summary>
public sealed class SaveData2_SettingsControls_allOf_Branch0_then : FrozenSaveDto060 {
    public SaveData2_SettingsControls_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/allOf/0/then", value, lifetime, false) {}
    public SaveData2_SettingsControls_allOf_Branch0_then_moveStick moveStick { get { return new SaveData2_SettingsControls_allOf_Branch0_then_moveStick(Field("moveStick"), Lifetime); } }
    public SaveData2_SettingsControls_allOf_Branch0_then_aimStick aimStick { get { return new SaveData2_SettingsControls_allOf_Branch0_then_aimStick(Field("aimStick"), Lifetime); } }
}
/// <summary>
/// Rectangle of x, y, width and height floats; several other types here read the same four fields
/// under other pointers.
/// </summary>
public sealed class SaveData2_SettingsControls_allOf_Branch0_then_moveStick : FrozenSaveDto060 {
    public SaveData2_SettingsControls_allOf_Branch0_then_moveStick(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/allOf/0/then/properties/moveStick", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    /// <summary>
    /// Within these bounds, width and height may be zero or negative, and the getter does not check
    /// them.
    /// </summary>
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// SettingsArea rectangle definition; the stick and touch-area views repeat its four fields but do
/// not refer to this type.
/// </summary>
public sealed class SaveData2_SettingsArea : FrozenSaveDto060 {
    public SaveData2_SettingsArea(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsArea", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Aim-stick rectangle for the then branch, with the same four floats as the move-stick view.
/// </summary>
public sealed class SaveData2_SettingsControls_allOf_Branch0_then_aimStick : FrozenSaveDto060 {
    public SaveData2_SettingsControls_allOf_Branch0_then_aimStick(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/allOf/0/then/properties/aimStick", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// One entry of the devices array: identity strings, a raw serialHash, an ordinal, a list of
/// binding strings and a preset number.
/// </summary>
public sealed class SaveData2_SettingsControls_devices_items : FrozenSaveDto060 {
    public SaveData2_SettingsControls_devices_items(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/properties/devices/items", value, lifetime, false) {}
    public string deviceKey { get { return this.Field("deviceKey").AsString(); } }
    public string kind { get { return this.Field("kind").AsString(); } }
    public string fingerprint { get { return this.Field("fingerprint").AsString(); } }
    /// <summary>
    /// serialHash is handed back as the raw JsonValue060 without conversion, so callers inspect its
    /// Kind themselves; it is the only unconverted field in the device views.
    /// </summary>
    public JsonValue060 serialHash { get { return this.Field("serialHash"); } }
    public string alias { get { return this.Field("alias").AsString(); } }
    /// <summary>
    /// Full int bounds; each item is read on its own, so duplicate ordinals across devices are not
    /// detected here.
    /// </summary>
    public int ordinal { get { return this.Field("ordinal").AsInt32(int.MinValue, int.MaxValue); } }
    /// <summary>
    /// Each bindings item is mapped with AsString, and no Lifetime is passed because the results
    /// are strings, not views.
    /// </summary>
    public IReadOnlyList<string> bindings { get { return new SaveMappedList060<string>(Field("bindings").Items, x=>x.AsString()); } }
    public int preset { get { return this.Field("preset").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Same eight fields as a devices item, under the SettingsDevice definition.
/// </summary>
public sealed class SaveData2_SettingsDevice : FrozenSaveDto060 {
    public SaveData2_SettingsDevice(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsDevice", value, lifetime, false) {}
    public string deviceKey { get { return this.Field("deviceKey").AsString(); } }
    public string kind { get { return this.Field("kind").AsString(); } }
    public string fingerprint { get { return this.Field("fingerprint").AsString(); } }
    public JsonValue060 serialHash { get { return this.Field("serialHash"); } }
    public string alias { get { return this.Field("alias").AsString(); } }
    public int ordinal { get { return this.Field("ordinal").AsInt32(int.MinValue, int.MaxValue); } }
    public IReadOnlyList<string> bindings { get { return new SaveMappedList060<string>(Field("bindings").Items, x=>x.AsString()); } }
    public int preset { get { return this.Field("preset").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Element of touchAreas, read as the same four rectangle floats.
/// </summary>
public sealed class SaveData2_SettingsControls_touchAreas_items : FrozenSaveDto060 {
    public SaveData2_SettingsControls_touchAreas_items(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/properties/touchAreas/items", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// moveStick rectangle under the SettingsControls property path, built by the controls views.
/// </summary>
public sealed class SaveData2_SettingsControls_moveStick : FrozenSaveDto060 {
    public SaveData2_SettingsControls_moveStick(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/properties/moveStick", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
public sealed class SaveData2_SettingsControls_aimStick : FrozenSaveDto060 {
    public SaveData2_SettingsControls_aimStick(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsControls/properties/aimStick", value, lifetime, false) {}
    public float x { get { return this.Field("x").AsSingle(float.MinValue, float.MaxValue); } }
    public float y { get { return this.Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    public float width { get { return this.Field("width").AsSingle(float.MinValue, float.MaxValue); } }
    public float height { get { return this.Field("height").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Preferences group: two ints, a nested local party object and a list of campaign choices.
/// </summary>
public sealed class SaveData2_ProfileSettingsPut_preferences : FrozenSaveDto060 {
    public SaveData2_ProfileSettingsPut_preferences(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/ProfileSettingsPut/properties/preferences", value, lifetime, false) {}
    /// <summary>
    /// Not range-checked beyond Int32, so a slot of -1 or 1000 passes these bounds.
    /// </summary>
    public int saveSlot { get { return this.Field("saveSlot").AsInt32(int.MinValue, int.MaxValue); } }
    public int cameraMode { get { return this.Field("cameraMode").AsInt32(int.MinValue, int.MaxValue); } }
    public SaveData2_SettingsPreferences_localParty localParty { get { return new SaveData2_SettingsPreferences_localParty(Field("localParty"), Lifetime); } }
    /// <summary>
    /// Items become campaign choice views that share this view's Lifetime, and a new list is built
    /// on every read.
    /// </summary>
    public IReadOnlyList<SaveData2_SettingsPreferences_campaignChoices_items> campaignChoices { get { return new SaveMappedList060<SaveData2_SettingsPreferences_campaignChoices_items>(Field("campaignChoices").Items, x=>new SaveData2_SettingsPreferences_campaignChoices_items(x,Lifetime)); } }
}
/// <summary>
/// Same four members as the preferences property view, under the SettingsPreferences definition.
/// </summary>
public sealed class SaveData2_SettingsPreferences : FrozenSaveDto060 {
    public SaveData2_SettingsPreferences(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsPreferences", value, lifetime, false) {}
    public int saveSlot { get { return this.Field("saveSlot").AsInt32(int.MinValue, int.MaxValue); } }
    public int cameraMode { get { return this.Field("cameraMode").AsInt32(int.MinValue, int.MaxValue); } }
    public SaveData2_SettingsPreferences_localParty localParty { get { return new SaveData2_SettingsPreferences_localParty(Field("localParty"), Lifetime); } }
    public IReadOnlyList<SaveData2_SettingsPreferences_campaignChoices_items> campaignChoices { get { return new SaveMappedList060<SaveData2_SettingsPreferences_campaignChoices_items>(Field("campaignChoices").Items, x=>new SaveData2_SettingsPreferences_campaignChoices_items(x,Lifetime)); } }
}
/// <summary>
/// Field names at this level are capitalized (Settings, Seats) and are looked up with that exact
/// spelling; both members go through the SettingsParty child views.
/// </summary>
public sealed class SaveData2_SettingsPreferences_localParty : FrozenSaveDto060 {
    public SaveData2_SettingsPreferences_localParty(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsPreferences/properties/localParty", value, lifetime, false) {}
    public SaveData2_SettingsParty_Settings Settings { get { return new SaveData2_SettingsParty_Settings(Field("Settings"), Lifetime); } }
    public IReadOnlyList<SaveData2_SettingsParty_Seats_items> Seats { get { return new SaveMappedList060<SaveData2_SettingsParty_Seats_items>(Field("Seats").Items, x=>new SaveData2_SettingsParty_Seats_items(x,Lifetime)); } }
}
/// <summary>
/// Same two members as the localParty view, under the SettingsParty definition.
/// </summary>
public sealed class SaveData2_SettingsParty : FrozenSaveDto060 {
    public SaveData2_SettingsParty(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsParty", value, lifetime, false) {}
    public SaveData2_SettingsParty_Settings Settings { get { return new SaveData2_SettingsParty_Settings(Field("Settings"), Lifetime); } }
    public IReadOnlyList<SaveData2_SettingsParty_Seats_items> Seats { get { return new SaveMappedList060<SaveData2_SettingsParty_Seats_items>(Field("Seats").Items, x=>new SaveData2_SettingsParty_Seats_items(x,Lifetime)); } }
}
/// <summary>
/// Party rules: mode, duration, difficulty and supply drops as ints, a friendly-fire flag and two
/// map identifiers.
/// </summary>
public sealed class SaveData2_SettingsParty_Settings : FrozenSaveDto060 {
    public SaveData2_SettingsParty_Settings(JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc2#/$defs/SettingsParty/properties/Settings", value, lifetime, false) {}
    public int Mode { get { return this.Field("Mode").AsInt32(int.MinValue, int.MaxValue); } }
    public int Duration { get { return this.Field("Duration").AsInt32(int.MinValue, int.MaxValue); } }
    public int Difficulty { get { return this.Field("Difficulty").AsInt32(int.MinValue, int.MaxValue); } }
    public bool FriendlyFire { get { return this.Field("FriendlyFire").AsBoolean(); } }
    public int SupplyDrops { get { return this.Field("SupplyDrops").AsInt32(int.MinValue, int.MaxValue); } }
    /// <summary>
    /// Read with AsString directly, unlike CustomMapId, which allows a null.
    /// </summary>
    public string MapKey { get { return this.Field("MapKey").AsString(); } }
    /// <summary>
    /// Returns null both when Field gives back a null reference and when the JSON value is an
    /// explicit null; the null test runs first so Kind is never read on a null reference, and any
    /// other kind goes to AsString.
    /// </summary>
    public string CustomMapId { get { JsonValue060 v=this.Field("CustomMapId"); return v==null||v.Kind==JsonKind060.Null?null:v.AsString(); } }
}
}
