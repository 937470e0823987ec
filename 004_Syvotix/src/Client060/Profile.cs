/*
 * Typed read views over profile-related JSON values. Each sealed class pairs a schema reference
 * string with a ContractModel060 wrapper around a JsonValue060. Raw bytes come in through a static
 * Decode, which passes the caller's byte limit, that class's Reference and a fixed 16 to
 * FrozenSchema060.Decode and wraps what it returns; a value that is already parsed can be wrapped
 * directly with the public constructor. The properties keep no cached state: each read looks up a
 * camelCase key through Field and converts it, and nested models and lists are built as new
 * wrappers on every access. Several models nest others, for example the owner profile inside the
 * import reply and the protected-fighters response.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/HeroProgress.</summary>
    public sealed class ProfileHeroProgress060 : ContractModel060
    {
        /// <summary>
        /// This reference string is used in two places: it is passed to the base constructor and to
        /// FrozenSchema060.Decode. Each class in this file follows the same pattern with its own
        /// Reference, so editing the string changes which definition both paths use.
        /// </summary>
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/HeroProgress";
        /// <summary>
        /// The JsonValue060 is passed to the base unchanged, with this type's Reference. Use this
        /// constructor when a parent model already holds the parsed value; the nested properties in
        /// this file build their wrappers this way.
        /// </summary>
        public ProfileHeroProgress060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// Decode makes a single call to FrozenSchema060.Decode with the input bytes, this type's
        /// Reference, the caller's maximumBytes and the fixed 16 that every Decode in this file
        /// passes, then wraps the result. It adds no handling of its own, so any limit or failure
        /// behaviour comes from FrozenSchema060.Decode.
        /// </summary>
        public static ProfileHeroProgress060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileHeroProgress060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string CharacterId => Field("characterId").AsString();
        public bool Available => Field("available").AsBoolean();
        /// <summary>
        /// The bounds cover the whole Int32 range, so this accessor sets no range narrower than
        /// Int32. The same full-range pattern appears for every AsInt32 call in this file.
        /// </summary>
        public int DamageRank => Field("damageRank").AsInt32(int.MinValue, int.MaxValue);
        public int ArmorRank => Field("armorRank").AsInt32(int.MinValue, int.MaxValue);
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/OwnerProfile.</summary>
    public sealed class ProfileOwnerProfile060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/OwnerProfile";
        public ProfileOwnerProfile060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileOwnerProfile060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileOwnerProfile060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string OwnerUserId => Field("ownerUserId").AsString();
        /// <summary>
        /// Revision is not converted to a number. It comes back as a plain ContractModel060 tied to
        /// the common PositiveInt64Decimal definition. Each access builds a new wrapper, and the
        /// caller reads the value through the base type, because no typed accessor is offered here.
        /// </summary>
        public ContractModel060 Revision => new ContractModel060(Field("revision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveInt64Decimal");
        public string Provenance => Field("provenance").AsString();
        public string SnapshotHash => Field("snapshotHash").AsString();
        /// <summary>
        /// The heroes here are wrapped as ProfileCatalogHeroProgress060.
        /// ProfileSourceOwnerProfile060 wraps its heroes as ProfileHeroProgress060 instead, so the
        /// two owner-profile shapes produce different element types even though their fields match.
        /// Each access of the property builds a new list of wrappers.
        /// </summary>
        public IReadOnlyList<ProfileCatalogHeroProgress060> Heroes => Array(Field("heroes"), v => new ProfileCatalogHeroProgress060(v));
        public string CatalogHash => Field("catalogHash").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileGet.</summary>
    public sealed class ProfileProfileGet060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileGet";
        public ProfileProfileGet060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileGet060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileProfileGet060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public bool Initialized => Field("initialized").AsBoolean();
        /// <summary>
        /// Here Revision is left as a raw JsonValue060. It is not wrapped against the
        /// PositiveInt64Decimal reference, unlike ProfileOwnerProfile060.Revision.
        /// </summary>
        public JsonValue060 Revision => Field("revision");
        /// <summary>
        /// Profile returns null when the JSON field is an explicit null, and the raw JsonValue060
        /// otherwise. It is not wrapped in ProfileOwnerProfile060, so a caller that wants typed
        /// access must construct that wrapper from the returned value.
        /// </summary>
        public JsonValue060 Profile { get { var value = Field("profile"); return value.Kind == JsonKind060.Null ? null : value; } }
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ImportOwnerProfile.</summary>
    public sealed class ProfileImportOwnerProfile060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ImportOwnerProfile";
        public ProfileImportOwnerProfile060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileImportOwnerProfile060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileImportOwnerProfile060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string OperationId => Field("operationId").AsString();
        /// <summary>
        /// ExpectedRevision is read as a string in this import request. The source import variant
        /// exposes the same key as a raw JsonValue060, so a change to one does not carry over to
        /// the other.
        /// </summary>
        public string ExpectedRevision => Field("expectedRevision").AsString();
        /// <summary>
        /// FormatVersion is passed through as a raw JsonValue060 with no conversion, so the caller
        /// decides how to interpret it.
        /// </summary>
        public JsonValue060 FormatVersion => Field("formatVersion");
        public IReadOnlyList<ProfileCatalogHeroProgress060> Heroes => Array(Field("heroes"), v => new ProfileCatalogHeroProgress060(v));
        public string CatalogHash => Field("catalogHash").AsString();
        /// <summary>
        /// ExplicitConsent is read as a boolean on every access. It is not cached, so two reads of
        /// the same instance each look up the field again.
        /// </summary>
        public bool ExplicitConsent => Field("explicitConsent").AsBoolean();
        public string SourceProvenance => Field("sourceProvenance").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileImportReply.</summary>
    public sealed class ProfileProfileImportReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileImportReply";
        public ProfileProfileImportReply060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileImportReply060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileProfileImportReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string OperationId => Field("operationId").AsString();
        public ContractModel060 Revision => new ContractModel060(Field("revision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveInt64Decimal");
        /// <summary>
        /// The nested profile is wrapped as ProfileOwnerProfile060 under that type's own Reference.
        /// Its Heroes list therefore comes out as catalog hero entries.
        /// </summary>
        public ProfileOwnerProfile060 Profile => new ProfileOwnerProfile060(Field("profile"));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/CampaignProjection.</summary>
    public sealed class ProfileCampaignProjection060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/CampaignProjection";
        public ProfileCampaignProjection060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileCampaignProjection060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileCampaignProjection060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// Each element of completedLevelIds is converted with AsString. An empty JSON array gives
        /// an empty list, and the order of the array is kept.
        /// </summary>
        public IReadOnlyList<string> CompletedLevelIds => Array(Field("completedLevelIds"), v => v.AsString());
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileSummary3.</summary>
    public sealed class ProfileProfileSummary3060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileSummary3";
        public ProfileProfileSummary3060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileSummary3060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileProfileSummary3060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// Id, Nickname and Guest are the three fields this summary exposes.
        /// ProfileSourceProfile060 exposes the same three keys and adds progress and role.
        /// </summary>
        public string Id => Field("id").AsString();
        public string Nickname => Field("nickname").AsString();
        public bool Guest => Field("guest").AsBoolean();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceProfile.</summary>
    public sealed class ProfileSourceProfile060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceProfile";
        public ProfileSourceProfile060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSourceProfile060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSourceProfile060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string Id => Field("id").AsString();
        public string Nickname => Field("nickname").AsString();
        public bool Guest => Field("guest").AsBoolean();
        /// <summary>
        /// Progress is read as a string here. No structure is exposed for it beyond that.
        /// </summary>
        public string Progress => Field("progress").AsString();
        public string Role => Field("role").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/RoomGeneration.</summary>
    public sealed class ProfileRoomGeneration060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/RoomGeneration";
        /// <summary>
        /// This model declares no field accessors. After construction or Decode, the wrapped value
        /// can only be reached through the members of ContractModel060.
        /// </summary>
        public ProfileRoomGeneration060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileRoomGeneration060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileRoomGeneration060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProtectedFighter.</summary>
    public sealed class ProfileProtectedFighter060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProtectedFighter";
        public ProfileProtectedFighter060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProtectedFighter060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileProtectedFighter060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// These string accessors and the rank fields largely mirror ProfilePrebindFighterSource060
        /// key for key. Several shared keys differ in type between the two, as noted at generation,
        /// profileRevision, authorityEpoch and the expiry field.
        /// </summary>
        public string ReceiptId => Field("receiptId").AsString();
        public string OwnerUserId => Field("ownerUserId").AsString();
        public string DeploymentId => Field("deploymentId").AsString();
        public string RunId => Field("runId").AsString();
        public string RoomId => Field("roomId").AsString();
        /// <summary>
        /// Generation is wrapped as ProfileRoomGeneration060, which exposes no accessors. The
        /// prebind source reads the same key directly as a UInt32.
        /// </summary>
        public ProfileRoomGeneration060 Generation => new ProfileRoomGeneration060(Field("generation"));
        public string LeaseId => Field("leaseId").AsString();
        public string ConfigurationHash => Field("configurationHash").AsString();
        public string ContentVersion => Field("contentVersion").AsString();
        /// <summary>
        /// LocalSlot and GlobalSeat are plain Int32 reads over the full range, so any range rule
        /// for a slot or a seat is not enforced by these accessors.
        /// </summary>
        public int LocalSlot => Field("localSlot").AsInt32(int.MinValue, int.MaxValue);
        public int GlobalSeat => Field("globalSeat").AsInt32(int.MinValue, int.MaxValue);
        public string CharacterId => Field("characterId").AsString();
        /// <summary>
        /// ProfileRevision is a ContractModel060 tied to PositiveInt64Decimal. The prebind source
        /// reads profileRevision as an Int32 instead.
        /// </summary>
        public ContractModel060 ProfileRevision => new ContractModel060(Field("profileRevision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveInt64Decimal");
        public string ProfileHash => Field("profileHash").AsString();
        public string Provenance => Field("provenance").AsString();
        public int DamageRank => Field("damageRank").AsInt32(int.MinValue, int.MaxValue);
        public int ArmorRank => Field("armorRank").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// AuthorityEpoch is tied to the common PositiveUInt64Decimal definition. The prebind
        /// source reads authorityEpoch as an Int32 instead.
        /// </summary>
        public ContractModel060 AuthorityEpoch => new ContractModel060(Field("authorityEpoch"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveUInt64Decimal");
        /// <summary>
        /// Life is returned as a raw JsonValue060 with no conversion.
        /// </summary>
        public JsonValue060 Life => Field("life");
        /// <summary>
        /// ExpiresAt is a string here. The prebind source instead carries expiresAtUnixMilliseconds
        /// as an Int64 and has no string form.
        /// </summary>
        public string ExpiresAt => Field("expiresAt").AsString();
        /// <summary>
        /// KeyId and Signature are exposed as strings only. No verification happens in these
        /// accessors.
        /// </summary>
        public string KeyId => Field("keyId").AsString();
        public string Signature => Field("signature").AsString();
        public string CatalogHash => Field("catalogHash").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SignedFighterEnvelopeSource.</summary>
    public sealed class ProfileSignedFighterEnvelopeSource060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SignedFighterEnvelopeSource";
        public ProfileSignedFighterEnvelopeSource060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSignedFighterEnvelopeSource060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSignedFighterEnvelopeSource060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// The envelope carries three strings: a signed payload, a key id and a signature. These
        /// accessors only read them and do not decode or check the payload.
        /// </summary>
        public string SignedPayload => Field("signedPayload").AsString();
        public string KeyId => Field("keyId").AsString();
        public string Signature => Field("signature").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/PrebindFighterSource.</summary>
    public sealed class ProfilePrebindFighterSource060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/PrebindFighterSource";
        public ProfilePrebindFighterSource060(JsonValue060 value) : base(value, Reference) { }
        public static ProfilePrebindFighterSource060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfilePrebindFighterSource060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string ReceiptId => Field("receiptId").AsString();
        public string OwnerUserId => Field("ownerUserId").AsString();
        public string RoomId => Field("roomId").AsString();
        /// <summary>
        /// Generation is read with the bounds 0 and UInt32.MaxValue, which is the full UInt32
        /// range, so no narrower limit applies.
        /// </summary>
        public UInt32 Generation => Field("generation").AsUInt32(0, UInt32.MaxValue);
        public string LeaseId => Field("leaseId").AsString();
        public string ConfigurationHash => Field("configurationHash").AsString();
        public string ContentVersion => Field("contentVersion").AsString();
        public int LocalSlot => Field("localSlot").AsInt32(int.MinValue, int.MaxValue);
        public int GlobalSeat => Field("globalSeat").AsInt32(int.MinValue, int.MaxValue);
        public string CharacterId => Field("characterId").AsString();
        /// <summary>
        /// ProfileRevision is an Int32 here. The protected fighter tracks the same key as a
        /// PositiveInt64Decimal model, so values above Int32.MaxValue are not representable through
        /// this accessor.
        /// </summary>
        public int ProfileRevision => Field("profileRevision").AsInt32(int.MinValue, int.MaxValue);
        public string ProfileHash => Field("profileHash").AsString();
        public string Provenance => Field("provenance").AsString();
        public int DamageRank => Field("damageRank").AsInt32(int.MinValue, int.MaxValue);
        public int ArmorRank => Field("armorRank").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// AuthorityEpoch is an Int32 read here, in contrast with the PositiveUInt64Decimal model
        /// used on ProfileProtectedFighter060.
        /// </summary>
        public int AuthorityEpoch => Field("authorityEpoch").AsInt32(int.MinValue, int.MaxValue);
        public JsonValue060 Life => Field("life");
        /// <summary>
        /// Life and FormatVersion are passed through as raw JsonValue060 values.
        /// </summary>
        public JsonValue060 FormatVersion => Field("formatVersion");
        /// <summary>
        /// This is read as Int64 within the full Int64 range. A millisecond value larger than Int64
        /// can hold fails to read rather than being truncated.
        /// </summary>
        public long ExpiresAtUnixMilliseconds => Field("expiresAtUnixMilliseconds").AsInt64(long.MinValue, long.MaxValue);
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsConflict.</summary>
    public sealed class ProfileSettingsConflict060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsConflict";
        public ProfileSettingsConflict060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsConflict060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSettingsConflict060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// Error is wrapped against the common CommonError definition rather than ProfileError060,
        /// so it uses that shared reference.
        /// </summary>
        public ContractModel060 Error => new ContractModel060(Field("error"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/CommonError");
        public string RequestId => Field("requestId").AsString();
        /// <summary>
        /// CurrentRevision stays a raw JsonValue060 with no conversion applied.
        /// </summary>
        public JsonValue060 CurrentRevision => Field("currentRevision");
        /// <summary>
        /// Current wraps the nested value as ProfileSettingsSnapshot060, building a new wrapper on
        /// each access.
        /// </summary>
        public ProfileSettingsSnapshot060 Current => new ProfileSettingsSnapshot060(Field("current"));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionConflict.</summary>
    public sealed class ProfileProgressionConflict060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionConflict";
        public ProfileProgressionConflict060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProgressionConflict060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileProgressionConflict060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public ContractModel060 Error => new ContractModel060(Field("error"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/CommonError");
        public string OperationId => Field("operationId").AsString();
        public JsonValue060 CurrentRevision => Field("currentRevision");
        /// <summary>
        /// Current is wrapped as ProfileProfileGet060. That means the conflict carries the same
        /// view that a profile get returns, including its nullable Profile.
        /// </summary>
        public ProfileProfileGet060 Current => new ProfileProfileGet060(Field("current"));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/FightersProtectedResponse.</summary>
    public sealed class ProfileFightersProtectedResponse060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/FightersProtectedResponse";
        public ProfileFightersProtectedResponse060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileFightersProtectedResponse060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileFightersProtectedResponse060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public ProfileOwnerProfile060 Profile => new ProfileOwnerProfile060(Field("profile"));
        /// <summary>
        /// CurrentBindingSha256 is read as a string only. Nothing in this file computes or compares
        /// it.
        /// </summary>
        public string CurrentBindingSha256 => Field("currentBindingSha256").AsString();
        /// <summary>
        /// Each fighters element becomes a ProfileProtectedFighter060. A new list is built on each
        /// access, and an empty array yields an empty list.
        /// </summary>
        public IReadOnlyList<ProfileProtectedFighter060> Fighters => Array(Field("fighters"), v => new ProfileProtectedFighter060(v));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceSettingsControls.</summary>
    public sealed class ProfileSourceSettingsControls060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceSettingsControls";
        public ProfileSourceSettingsControls060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSourceSettingsControls060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSourceSettingsControls060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// TouchMode is a full-range Int32. No enumeration of valid modes is applied by this
        /// accessor.
        /// </summary>
        public int TouchMode => Field("touchMode").AsInt32(int.MinValue, int.MaxValue);
        public bool ForceTouch => Field("forceTouch").AsBoolean();
        /// <summary>
        /// Devices and TouchAreas wrap each array element in ProfileSettingsDevice060 and
        /// ProfileSettingsArea060 respectively.
        /// </summary>
        public IReadOnlyList<ProfileSettingsDevice060> Devices => Array(Field("devices"), v => new ProfileSettingsDevice060(v));
        public IReadOnlyList<ProfileSettingsArea060> TouchAreas => Array(Field("touchAreas"), v => new ProfileSettingsArea060(v));
        /// <summary>
        /// TouchLayoutVersion, MoveStick and AimStick return null for an explicit JSON null and the
        /// raw value otherwise. Callers therefore need to check for null before reading any of
        /// them.
        /// </summary>
        public JsonValue060 TouchLayoutVersion { get { var value = Field("touchLayoutVersion"); return value.Kind == JsonKind060.Null ? null : value; } }
        public JsonValue060 MoveStick { get { var value = Field("moveStick"); return value.Kind == JsonKind060.Null ? null : value; } }
        public JsonValue060 AimStick { get { var value = Field("aimStick"); return value.Kind == JsonKind060.Null ? null : value; } }
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceOwnerProfile.</summary>
    public sealed class ProfileSourceOwnerProfile060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceOwnerProfile";
        public ProfileSourceOwnerProfile060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSourceOwnerProfile060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSourceOwnerProfile060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string OwnerUserId => Field("ownerUserId").AsString();
        public ContractModel060 Revision => new ContractModel060(Field("revision"), "release060-root-whole-decisions2--common.schema.proposal.json#/$defs/PositiveInt64Decimal");
        public string Provenance => Field("provenance").AsString();
        public string SnapshotHash => Field("snapshotHash").AsString();
        /// <summary>
        /// The heroes here use ProfileHeroProgress060, which has the same four keys as the catalog
        /// variant but a different Reference.
        /// </summary>
        public IReadOnlyList<ProfileHeroProgress060> Heroes => Array(Field("heroes"), v => new ProfileHeroProgress060(v));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceImportOwnerProfile.</summary>
    public sealed class ProfileSourceImportOwnerProfile060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SourceImportOwnerProfile";
        public ProfileSourceImportOwnerProfile060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSourceImportOwnerProfile060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSourceImportOwnerProfile060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string OperationId => Field("operationId").AsString();
        /// <summary>
        /// ExpectedRevision is returned raw here, whereas ProfileImportOwnerProfile060 reads the
        /// same key with AsString.
        /// </summary>
        public JsonValue060 ExpectedRevision => Field("expectedRevision");
        public JsonValue060 FormatVersion => Field("formatVersion");
        public IReadOnlyList<ProfileHeroProgress060> Heroes => Array(Field("heroes"), v => new ProfileHeroProgress060(v));
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/CatalogHeroProgress.</summary>
    public sealed class ProfileCatalogHeroProgress060 : ContractModel060
    {
        /// <summary>
        /// This model has the same four accessors as ProfileHeroProgress060. The only difference is
        /// the Reference passed on construction and decode, which decides which definition the
        /// value is tied to.
        /// </summary>
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/CatalogHeroProgress";
        public ProfileCatalogHeroProgress060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileCatalogHeroProgress060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileCatalogHeroProgress060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string CharacterId => Field("characterId").AsString();
        public bool Available => Field("available").AsBoolean();
        public int DamageRank => Field("damageRank").AsInt32(int.MinValue, int.MaxValue);
        public int ArmorRank => Field("armorRank").AsInt32(int.MinValue, int.MaxValue);
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/Error.</summary>
    public sealed class ProfileError060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/Error";
        public ProfileError060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileError060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileError060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string Code => Field("code").AsString();
        public bool Retryable => Field("retryable").AsBoolean();
        /// <summary>
        /// RetryAfterSeconds returns null when the field is a JSON null. Otherwise it converts the
        /// value with a full-range AsInt32. For example, null gives a null int?, and 30 gives 30.
        /// </summary>
        public int? RetryAfterSeconds { get { var value = Field("retryAfterSeconds"); return value.Kind == JsonKind060.Null ? null : value.AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// OperationId follows the same null rule: an explicit JSON null gives a null string, and
        /// any other value is read with AsString.
        /// </summary>
        public string OperationId { get { var value = Field("operationId"); return value.Kind == JsonKind060.Null ? null : value.AsString(); } }
        /// <summary>
        /// OutcomeKnowledge is read as a plain string with no null handling, unlike the two
        /// accessors above.
        /// </summary>
        public string OutcomeKnowledge => Field("outcomeKnowledge").AsString();
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsOriginalResult.</summary>
    public sealed class ProfileSettingsOriginalResult060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsOriginalResult";
        public ProfileSettingsOriginalResult060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsOriginalResult060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSettingsOriginalResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        public string Family => Field("family").AsString();
        public string Kind => Field("kind").AsString();
        public string RequestId => Field("requestId").AsString();
        public string ReceiptId => Field("receiptId").AsString();
        public string OutcomeKnowledge => Field("outcomeKnowledge").AsString();
        public string ResultState => Field("resultState").AsString();
        /// <summary>
        /// OriginalHttpStatus is a full-range Int32. No HTTP range check is applied here.
        /// </summary>
        public int OriginalHttpStatus => Field("originalHttpStatus").AsInt32(int.MinValue, int.MaxValue);
        public string OriginalCreatedAt => Field("originalCreatedAt").AsString();
        public string OriginalCommitAt => Field("originalCommitAt").AsString();
        /// <summary>
        /// CommittedResult and RejectedResult each return null for an explicit JSON null and the
        /// raw value otherwise. Nothing in this class requires exactly one of them to be set.
        /// </summary>
        public JsonValue060 CommittedResult { get { var value = Field("committedResult"); return value.Kind == JsonKind060.Null ? null : value; } }
        public JsonValue060 RejectedResult { get { var value = Field("rejectedResult"); return value.Kind == JsonKind060.Null ? null : value; } }
    }

    /// <summary>Generated strict client model for server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsCurrentOverlay.</summary>
    public sealed class ProfileSettingsCurrentOverlay060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsCurrentOverlay";
        public ProfileSettingsCurrentOverlay060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsCurrentOverlay060 Decode(byte[] bytes, int maximumBytes)
        {
            return new ProfileSettingsCurrentOverlay060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        }
        /// <summary>
        /// CurrentAuth is wrapped as AuthCurrentAuth060 on every access.
        /// </summary>
        public AuthCurrentAuth060 CurrentAuth => new AuthCurrentAuth060(Field("currentAuth"));
        /// <summary>
        /// Projection returns null for an explicit JSON null and the raw JsonValue060 otherwise. It
        /// is not wrapped as ProfileCampaignProjection060, so a caller must construct that wrapper
        /// to read CompletedLevelIds.
        /// </summary>
        public JsonValue060 Projection { get { var value = Field("projection"); return value.Kind == JsonKind060.Null ? null : value; } }
        public string ObservedAt => Field("observedAt").AsString();
        /// <summary>
        /// IsOriginalCurrentHead is a plain boolean read, and ObservedAt stays a string with no
        /// time parsing applied.
        /// </summary>
        public bool IsOriginalCurrentHead => Field("isOriginalCurrentHead").AsBoolean();
    }
}
