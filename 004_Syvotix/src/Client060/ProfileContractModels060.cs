/*
 * Typed read-only views over JSON nodes from the profile contract. Each class passes its Reference
 * to the ContractModel060 base, which binds the wrapped JsonValue060 to one schema definition, and
 * its properties read named fields on demand. Bytes enter only through the static Decode methods,
 * which hand the payload, the schema reference, the caller's byte ceiling and a fixed 16 to
 * FrozenSchema060.Decode, then wrap the returned node. Nested objects come back as new wrapper
 * instances built from Field results, so nothing is cached and the wrapped node is the only state.
 * Some optional fields become C# null when their JSON kind is Null, while the rest are converted
 * directly.
 */
using System.Security.Cryptography;
using Syvotix.Contracts060;
using Syvotix.World;

namespace Syvotix.Client060
{
    /// <summary>
    /// Reads the "original" and "current" sub-objects through their own wrapper types. Each getter
    /// builds a fresh wrapper on every access, so a caller that reads many fields should keep the
    /// returned object rather than re-read the property.
    /// </summary>
    public sealed class ProfileSettingsObservation060 : ContractModel060
    {
        /// <summary>
        /// The schema location is handed both to the base constructor and to
        /// FrozenSchema060.Decode. The part after '#' selects the definition inside the profile
        /// schema file, so editing it retargets every instance of this class, including ones built
        /// by parent getters.
        /// </summary>
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsObservation";
        public ProfileSettingsObservation060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// maximumBytes is passed through unchanged. The trailing 16 is the same fixed argument
        /// used by every Decode in these models. The decoded node goes straight into the
        /// constructor, so a decoded instance and a wrapped instance are bound to the same
        /// Reference.
        /// </summary>
        public static ProfileSettingsObservation060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ProfileSettingsOriginalResult060 Original { get { return new ProfileSettingsOriginalResult060(Field("original")); } }
        public ProfileSettingsCurrentOverlay060 Current { get { return new ProfileSettingsCurrentOverlay060(Field("current")); } }
    }
    /// <summary>
    /// Has the same original/current shape as ProfileSettingsObservation060 but is bound to the
    /// mutation-reply definition. Code that treats both alike must use the shared property names,
    /// not a common base type, because none is shared here apart from ContractModel060.
    /// </summary>
    public sealed class ProfileSettingsMutationReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/SettingsMutationReply";
        public ProfileSettingsMutationReply060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileSettingsMutationReply060 Decode(byte[] bytes, int maximumBytes) { return new ProfileSettingsMutationReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ProfileSettingsOriginalResult060 Original { get { return new ProfileSettingsOriginalResult060(Field("original")); } }
        public ProfileSettingsCurrentOverlay060 Current { get { return new ProfileSettingsCurrentOverlay060(Field("current")); } }
    }
    /// <summary>
    /// Flat record of one progression result. Most fields are strings returned exactly as stored.
    /// The two result bodies may be JSON null and are mapped to C# null.
    /// </summary>
    public sealed class ProfileProgressionOriginalResult060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionOriginalResult";
        public ProfileProgressionOriginalResult060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProgressionOriginalResult060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProgressionOriginalResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public string Family { get { return Field("family").AsString(); } }
        public string Kind { get { return Field("kind").AsString(); } }
        public string OperationId { get { return Field("operationId").AsString(); } }
        public string ReceiptId { get { return Field("receiptId").AsString(); } }
        public string OutcomeKnowledge { get { return Field("outcomeKnowledge").AsString(); } }
        public string ResultState { get { return Field("resultState").AsString(); } }
        /// <summary>
        /// The bounds passed are int.MinValue and int.MaxValue, so any value that fits in Int32 is
        /// accepted. A status such as 409 comes back as 409 with no range narrowing here.
        /// </summary>
        public int OriginalHttpStatus { get { return Field("originalHttpStatus").AsInt32(int.MinValue, int.MaxValue); } }
        public string OriginalCreatedAt { get { return Field("originalCreatedAt").AsString(); } }
        public string OriginalCommitAt { get { return Field("originalCommitAt").AsString(); } }
        /// <summary>
        /// Field is read twice: once to test the kind and once to return the node. A JSON null
        /// yields C# null rather than a Null-kind node, so callers must test for null before use.
        /// </summary>
        public JsonValue060 CommittedResult { get { return Field("committedResult").Kind != JsonKind060.Null ? Field("committedResult") : null; } }
        /// <summary>
        /// Uses the same null mapping as CommittedResult. Nothing here ties the two together, so a
        /// caller cannot assume that exactly one of them is non-null.
        /// </summary>
        public JsonValue060 RejectedResult { get { return Field("rejectedResult").Kind != JsonKind060.Null ? Field("rejectedResult") : null; } }
    }
    /// <summary>
    /// Pairs the caller's current auth view with an optional projection and a flag comparing the
    /// original result against the current head.
    /// </summary>
    public sealed class ProfileProgressionCurrentOverlay060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionCurrentOverlay";
        public ProfileProgressionCurrentOverlay060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProgressionCurrentOverlay060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProgressionCurrentOverlay060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        /// <summary>
        /// Wraps the "currentAuth" node in the auth contract's AuthCurrentAuth060 type, so its
        /// fields are read through that class.
        /// </summary>
        public AuthCurrentAuth060 CurrentAuth { get { return new AuthCurrentAuth060(Field("currentAuth")); } }
        /// <summary>
        /// Returns C# null when "projection" is JSON null, otherwise the raw node with no typed
        /// wrapper.
        /// </summary>
        public JsonValue060 Projection { get { return Field("projection").Kind != JsonKind060.Null ? Field("projection") : null; } }
        public string ObservedAt { get { return Field("observedAt").AsString(); } }
        /// <summary>
        /// AsBoolean is applied directly with no null branch, unlike Projection.
        /// </summary>
        public bool IsOriginalCurrentHead { get { return Field("isOriginalCurrentHead").AsBoolean(); } }
    }
    /// <summary>
    /// Same original/current pairing as the settings types, using the progression-specific wrappers
    /// for both halves.
    /// </summary>
    public sealed class ProfileProgressionObservation060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionObservation";
        public ProfileProgressionObservation060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProgressionObservation060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProgressionObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ProfileProgressionOriginalResult060 Original { get { return new ProfileProgressionOriginalResult060(Field("original")); } }
        public ProfileProgressionCurrentOverlay060 Current { get { return new ProfileProgressionCurrentOverlay060(Field("current")); } }
    }
    /// <summary>
    /// Mirrors ProfileProgressionObservation060 but is bound to the mutation-reply definition.
    /// </summary>
    public sealed class ProfileProgressionMutationReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProgressionMutationReply";
        public ProfileProgressionMutationReply060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProgressionMutationReply060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProgressionMutationReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public ProfileProgressionOriginalResult060 Original { get { return new ProfileProgressionOriginalResult060(Field("original")); } }
        public ProfileProgressionCurrentOverlay060 Current { get { return new ProfileProgressionCurrentOverlay060(Field("current")); } }
    }
    /// <summary>
    /// Has no accessors and only ties a value to the OperationFamily definition, so callers read
    /// the underlying value through the base class.
    /// </summary>
    public sealed class ProfileOperationFamily060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/OperationFamily";
        public ProfileOperationFamily060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileOperationFamily060 Decode(byte[] bytes, int maximumBytes) { return new ProfileOperationFamily060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Like ProfileOperationFamily060, it only binds and decodes a value against its definition.
    /// </summary>
    public sealed class ProfileOperationKindUnion060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/OperationKindUnion";
        public ProfileOperationKindUnion060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileOperationKindUnion060 Decode(byte[] bytes, int maximumBytes) { return new ProfileOperationKindUnion060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Has no typed getters, so any fields of the dispatcher reply have to be read through the base
    /// class.
    /// </summary>
    public sealed class ProfileCommonOperationDispatcherReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/CommonOperationDispatcherReply";
        public ProfileCommonOperationDispatcherReply060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileCommonOperationDispatcherReply060 Decode(byte[] bytes, int maximumBytes) { return new ProfileCommonOperationDispatcherReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
    }
    /// <summary>
    /// Reply to a profile read. It mixes typed getters with raw JsonValue060 fields and wrappers
    /// defined in other schema files.
    /// </summary>
    public sealed class ProfileProfileGetReply060 : ContractModel060
    {
        public const string Reference = "server060-whole-party-consolidation1--control-auth--profile.schema.proposal.json#/$defs/ProfileGetReply";
        public ProfileProfileGetReply060(JsonValue060 value) : base(value, Reference) { }
        public static ProfileProfileGetReply060 Decode(byte[] bytes, int maximumBytes) { return new ProfileProfileGetReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16)); }
        public bool Initialized { get { return Field("initialized").AsBoolean(); } }
        /// <summary>
        /// Returned as the raw node with no null mapping, so a JSON null arrives as a Null-kind
        /// JsonValue060 rather than C# null.
        /// </summary>
        public JsonValue060 Revision { get { return Field("revision"); } }
        /// <summary>
        /// A JSON null "profile" becomes C# null. Any other value is returned untyped.
        /// </summary>
        public JsonValue060 Profile { get { return Field("profile").Kind != JsonKind060.Null ? Field("profile") : null; } }
        public AuthProfileSummary060 OwnerSummary { get { return new AuthProfileSummary060(Field("ownerSummary")); } }
        /// <summary>
        /// Builds a plain ContractModel060 bound to a definition in the separate availability
        /// schema. The reference is written inline here instead of in a named constant.
        /// </summary>
        public ContractModel060 Availability { get { return new ContractModel060(Field("availability"), "server060-whole-party-consolidation1--control-auth--availability.schema.proposal.json#/$defs/ProfileAvailability"); } }
    }
}
