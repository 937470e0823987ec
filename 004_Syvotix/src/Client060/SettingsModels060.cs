/*
 * Read-only typed views over decoded JSON for profile settings and for settings write requests and
 * snapshots. Each model's static Decode passes bytes, its own Reference and a caller-chosen byte
 * cap to FrozenSchema060.Decode, and wraps the result. Accessors then read named fields from the
 * held value each time they are called, so nothing is cached. Composite models wrap child values
 * in new view objects on every access: SettingsPut leads to ProfileSettingsPut, and
 * SettingsSnapshot leads to ProfileSettingsGet, and each then branches into audio, graphics,
 * gameplay, controls and preferences. The Put and Get variants differ only in their graphics type.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>
    /// Level and mute are separate keys, so a muted channel still carries its own level value.
    /// </summary>
    public sealed class ProfileSettingsAudio060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsAudio";
        public ProfileSettingsAudio060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// The cap applies only to the outer bytes given here. Nested models elsewhere are built
        /// from already parsed values through their constructors and never pass through Decode.
        /// </summary>
        public static ProfileSettingsAudio060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsAudio060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        /// <summary>
        /// The bounds span every finite Single, so this call sets no narrower range. Any tighter
        /// limit has to come from the schema or from code that uses the value.
        /// </summary>
        public float Master { get { return Field("master").AsSingle(float.MinValue, float.MaxValue); } }
        public float Music { get { return Field("music").AsSingle(float.MinValue, float.MaxValue); } }
        public float Effects { get { return Field("effects").AsSingle(float.MinValue, float.MaxValue); } }
        public float Commentator { get { return Field("commentator").AsSingle(float.MinValue, float.MaxValue); } }
        public float Voices { get { return Field("voices").AsSingle(float.MinValue, float.MaxValue); } }
        public bool MasterMuted { get { return Field("masterMuted").AsBoolean(); } }
        public bool MusicMuted { get { return Field("musicMuted").AsBoolean(); } }
        public bool EffectsMuted { get { return Field("effectsMuted").AsBoolean(); } }
        public bool CommentatorMuted { get { return Field("commentatorMuted").AsBoolean(); } }
        public bool VoicesMuted { get { return Field("voicesMuted").AsBoolean(); } }
    }

    /// <summary>
    /// The write-side graphics model reads width and height as Int32. The read-side model below
    /// returns the same keys as raw values.
    /// </summary>
    public sealed class ProfileSettingsGraphicsPut060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsGraphicsPut";
        public ProfileSettingsGraphicsPut060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsGraphicsPut060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsGraphicsPut060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int Width { get { return Field("width").AsInt32(int.MinValue, int.MaxValue); } }
        public int Height { get { return Field("height").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Returned raw, so the caller decides how to interpret it. Its JSON kind is not fixed by
        /// this accessor.
        /// </summary>
        public JsonValue060 ScreenMode { get { return Field("screenMode"); } }
    }

    /// <summary>
    /// Every accessor returns a raw JsonValue060, so code that reads a snapshot cannot rely on the
    /// Int32 accessors of the Put model.
    /// </summary>
    public sealed class ProfileSettingsGraphicsGet060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsGraphicsGet";
        public ProfileSettingsGraphicsGet060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsGraphicsGet060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsGraphicsGet060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public JsonValue060 Width { get { return Field("width"); } }
        public JsonValue060 Height { get { return Field("height"); } }
        public JsonValue060 ScreenMode { get { return Field("screenMode"); } }
    }

    /// <summary>
    /// Seven Boolean flags and one Single. Each getter reads its key again on every call.
    /// </summary>
    public sealed class ProfileSettingsGameplay060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsGameplay";
        public ProfileSettingsGameplay060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsGameplay060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsGameplay060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public bool Subtitles { get { return Field("subtitles").AsBoolean(); } }
        public bool FriendlyPush { get { return Field("friendlyPush").AsBoolean(); } }
        public bool FriendlyFire { get { return Field("friendlyFire").AsBoolean(); } }
        public bool FriendlyBlastImpulse { get { return Field("friendlyBlastImpulse").AsBoolean(); } }
        public bool AllowBotOnlyTests { get { return Field("allowBotOnlyTests").AsBoolean(); } }
        public bool Assistance { get { return Field("assistance").AsBoolean(); } }
        public bool Vibration { get { return Field("vibration").AsBoolean(); } }
        public float ScreenShake { get { return Field("screenShake").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Four Single values. Controls uses this type for each touch area and for both sticks.
    /// </summary>
    public sealed class ProfileSettingsArea060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsArea";
        public ProfileSettingsArea060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsArea060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsArea060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public float X { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float Y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
        public float Width { get { return Field("width").AsSingle(float.MinValue, float.MaxValue); } }
        public float Height { get { return Field("height").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Uses the same four keys as SettingsArea but returns them raw. No accessor in these models
    /// returns this type.
    /// </summary>
    public sealed class ProfileZeroArea060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ZeroArea";
        public ProfileZeroArea060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileZeroArea060 Decode(byte[] bytes, int maximumBytes) { return new ProfileZeroArea060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public JsonValue060 X { get { return Field("x"); } }
        public JsonValue060 Y { get { return Field("y"); } }
        public JsonValue060 Width { get { return Field("width"); } }
        public JsonValue060 Height { get { return Field("height"); } }
    }

    /// <summary>
    /// Has no field accessors, so its content is reached only through the wrapped value held by the
    /// base class.
    /// </summary>
    public sealed class ProfileInputBinding060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/InputBinding";
        public ProfileInputBinding060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileInputBinding060 Decode(byte[] bytes, int maximumBytes) { return new ProfileInputBinding060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }

    /// <summary>
    /// Mixes typed fields with raw ones. serialHash and preset come back as JsonValue060, so their
    /// shape is left to the caller.
    /// </summary>
    public sealed class ProfileSettingsDevice060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsDevice";
        public ProfileSettingsDevice060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsDevice060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsDevice060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string DeviceKey { get { return Field("deviceKey").AsString(); } }
        public string Kind { get { return Field("kind").AsString(); } }
        public string Fingerprint { get { return Field("fingerprint").AsString(); } }
        public JsonValue060 SerialHash { get { return Field("serialHash"); } }
        public string Alias { get { return Field("alias").AsString(); } }
        public int Ordinal { get { return Field("ordinal").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Each element of the bindings array is mapped through AsString. The list is rebuilt on
        /// every read of the property.
        /// </summary>
        public IReadOnlyList<string> Bindings { get { return Array(Field("bindings"), delegate(JsonValue060 v) { return v.AsString(); }); } }
        public JsonValue060 Preset { get { return Field("preset"); } }
    }

    /// <summary>
    /// Nests devices, touch areas and two stick areas under one object. Each nested value is
    /// wrapped again on every access.
    /// </summary>
    public sealed class ProfileSettingsControls060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsControls";
        public ProfileSettingsControls060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsControls060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsControls060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int TouchMode { get { return Field("touchMode").AsInt32(int.MinValue, int.MaxValue); } }
        public bool ForceTouch { get { return Field("forceTouch").AsBoolean(); } }
        /// <summary>
        /// Each access builds a new list of new wrappers, so hold the result in a local rather than
        /// reading Devices inside a loop.
        /// </summary>
        public IReadOnlyList<ProfileSettingsDevice060> Devices { get { return Array(Field("devices"), delegate(JsonValue060 v) { return new ProfileSettingsDevice060(v); }); } }
        public IReadOnlyList<ProfileSettingsArea060> TouchAreas { get { return Array(Field("touchAreas"), delegate(JsonValue060 v) { return new ProfileSettingsArea060(v); }); } }
        public JsonValue060 TouchLayoutVersion { get { return Field("touchLayoutVersion"); } }
        /// <summary>
        /// MoveStick and AimStick each return a new wrapper per call. Comparing two reads by
        /// reference will not show them as the same object.
        /// </summary>
        public ProfileSettingsArea060 MoveStick { get { return new ProfileSettingsArea060(Field("moveStick")); } }
        public ProfileSettingsArea060 AimStick { get { return new ProfileSettingsArea060(Field("aimStick")); } }
    }

    /// <summary>
    /// The keys read here start with a capital letter, unlike the lowercase-initial keys of most
    /// other models, so any change must keep the exact spelling.
    /// </summary>
    public sealed class ProfileSettingsPartyMatch060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsPartyMatch";
        public ProfileSettingsPartyMatch060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsPartyMatch060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsPartyMatch060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int Mode { get { return Field("Mode").AsInt32(int.MinValue, int.MaxValue); } }
        public int Duration { get { return Field("Duration").AsInt32(int.MinValue, int.MaxValue); } }
        public int Difficulty { get { return Field("Difficulty").AsInt32(int.MinValue, int.MaxValue); } }
        public bool FriendlyFire { get { return Field("FriendlyFire").AsBoolean(); } }
        public int SupplyDrops { get { return Field("SupplyDrops").AsInt32(int.MinValue, int.MaxValue); } }
        public string MapKey { get { return Field("MapKey").AsString(); } }
        /// <summary>
        /// A JSON null maps to a C# null. Any other kind goes to AsString, and the field is looked
        /// up twice.
        /// </summary>
        public string CustomMapId { get { return Field("CustomMapId").Kind == JsonKind060.Null ? null : Field("CustomMapId").AsString(); } }
    }

    /// <summary>
    /// One seat of a local party. DeviceIdentity may be JSON null, and every other field is read
    /// through a typed accessor.
    /// </summary>
    public sealed class ProfileSettingsPartySeat060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsPartySeat";
        public ProfileSettingsPartySeat060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsPartySeat060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsPartySeat060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string ProfileId { get { return Field("ProfileId").AsString(); } }
        public string Name { get { return Field("Name").AsString(); } }
        public string CharacterId { get { return Field("CharacterId").AsString(); } }
        /// <summary>
        /// Same null pattern as CustomMapId: null gives null, and anything else must pass AsString.
        /// </summary>
        public string DeviceIdentity { get { return Field("DeviceIdentity").Kind == JsonKind060.Null ? null : Field("DeviceIdentity").AsString(); } }
        public bool RandomCharacter { get { return Field("RandomCharacter").AsBoolean(); } }
        public int Role { get { return Field("Role").AsInt32(int.MinValue, int.MaxValue); } }
        public int DesiredInput { get { return Field("DesiredInput").AsInt32(int.MinValue, int.MaxValue); } }
        public int Team { get { return Field("Team").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Pairs the match settings with the list of seats, and both are wrapped on every read.
    /// </summary>
    public sealed class ProfileSettingsParty060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsParty";
        public ProfileSettingsParty060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsParty060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsParty060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ProfileSettingsPartyMatch060 Settings { get { return new ProfileSettingsPartyMatch060(Field("Settings")); } }
        public IReadOnlyList<ProfileSettingsPartySeat060> Seats { get { return Array(Field("Seats"), delegate(JsonValue060 v) { return new ProfileSettingsPartySeat060(v); }); } }
    }

    /// <summary>
    /// Context is required as a string, but DeviceIdentity and CharacterId may each be JSON null,
    /// which is returned as a C# null.
    /// </summary>
    public sealed class ProfileSettingsChoice060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsChoice";
        public ProfileSettingsChoice060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsChoice060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsChoice060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Context { get { return Field("Context").AsString(); } }
        public string DeviceIdentity { get { return Field("DeviceIdentity").Kind == JsonKind060.Null ? null : Field("DeviceIdentity").AsString(); } }
        public string CharacterId { get { return Field("CharacterId").Kind == JsonKind060.Null ? null : Field("CharacterId").AsString(); } }
        public int Input { get { return Field("Input").AsInt32(int.MinValue, int.MaxValue); } }
        public int Ordinal { get { return Field("Ordinal").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Holds numeric preferences plus a nested local party and a list of campaign choices.
    /// </summary>
    public sealed class ProfileSettingsPreferences060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsPreferences";
        public ProfileSettingsPreferences060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsPreferences060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsPreferences060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public int SaveSlot { get { return Field("saveSlot").AsInt32(int.MinValue, int.MaxValue); } }
        public int CameraMode { get { return Field("cameraMode").AsInt32(int.MinValue, int.MaxValue); } }
        public ProfileSettingsParty060 LocalParty { get { return new ProfileSettingsParty060(Field("localParty")); } }
        /// <summary>
        /// Each element becomes a new ProfileSettingsChoice060, and the list is rebuilt on every
        /// access.
        /// </summary>
        public IReadOnlyList<ProfileSettingsChoice060> CampaignChoices { get { return Array(Field("campaignChoices"), delegate(JsonValue060 v) { return new ProfileSettingsChoice060(v); }); } }
    }

    /// <summary>
    /// The settings body of a write request. Its Graphics property uses the Put graphics model, and
    /// the other sections share types with the Get model.
    /// </summary>
    public sealed class ProfileProfileSettingsPut060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileSettingsPut";
        public ProfileProfileSettingsPut060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileSettingsPut060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProfileSettingsPut060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Language { get { return Field("language").AsString(); } }
        public ProfileSettingsAudio060 Audio { get { return new ProfileSettingsAudio060(Field("audio")); } }
        public ProfileSettingsGraphicsPut060 Graphics { get { return new ProfileSettingsGraphicsPut060(Field("graphics")); } }
        public ProfileSettingsGameplay060 Gameplay { get { return new ProfileSettingsGameplay060(Field("gameplay")); } }
        public ProfileSettingsControls060 Controls { get { return new ProfileSettingsControls060(Field("controls")); } }
        public ProfileSettingsPreferences060 Preferences { get { return new ProfileSettingsPreferences060(Field("preferences")); } }
    }

    /// <summary>
    /// The settings body of a snapshot. It differs from the Put model only in using
    /// ProfileSettingsGraphicsGet060 for graphics.
    /// </summary>
    public sealed class ProfileProfileSettingsGet060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileSettingsGet";
        public ProfileProfileSettingsGet060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileSettingsGet060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProfileSettingsGet060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Language { get { return Field("language").AsString(); } }
        public ProfileSettingsAudio060 Audio { get { return new ProfileSettingsAudio060(Field("audio")); } }
        public ProfileSettingsGraphicsGet060 Graphics { get { return new ProfileSettingsGraphicsGet060(Field("graphics")); } }
        public ProfileSettingsGameplay060 Gameplay { get { return new ProfileSettingsGameplay060(Field("gameplay")); } }
        public ProfileSettingsControls060 Controls { get { return new ProfileSettingsControls060(Field("controls")); } }
        public ProfileSettingsPreferences060 Preferences { get { return new ProfileSettingsPreferences060(Field("preferences")); } }
    }

    /// <summary>
    /// Envelope of a settings write. requestId is read as a string, while schemaVersion and
    /// expectedRevision stay raw.
    /// </summary>
    public sealed class ProfileSettingsPut060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsPut";
        public ProfileSettingsPut060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsPut060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsPut060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public JsonValue060 SchemaVersion { get { return Field("schemaVersion"); } }
        public string RequestId { get { return Field("requestId").AsString(); } }
        /// <summary>
        /// Returned raw, so its numeric or other form is read by the caller.
        /// </summary>
        public JsonValue060 ExpectedRevision { get { return Field("expectedRevision"); } }
        public ProfileProfileSettingsPut060 Settings { get { return new ProfileProfileSettingsPut060(Field("settings")); } }
    }

    /// <summary>
    /// Envelope of a settings read. The revision stays raw, and the settings are wrapped in the Get
    /// model.
    /// </summary>
    public sealed class ProfileSettingsSnapshot060 : ContractModel060 { public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsSnapshot";
        public ProfileSettingsSnapshot060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsSnapshot060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsSnapshot060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public JsonValue060 SchemaVersion { get { return Field("schemaVersion"); } }
        public JsonValue060 Revision { get { return Field("revision"); } }
        public ProfileProfileSettingsGet060 Settings { get { return new ProfileProfileSettingsGet060(Field("settings")); } }
    }
}
