/*
 * Typed, read-only views over JSON values of one auth contract schema, each class tied to a single
 * entry under $defs. Each class passes its value and its schema reference to ContractModel060. Its
 * static Decode turns raw bytes into a value through FrozenSchema060.Decode against that same
 * reference, under a byte cap the caller supplies. Properties read the wrapped value by field name
 * on every access and convert it, and object fields come back wrapped in their own model class.
 * Union definitions expose AsVariantN methods that rewrap the same node as one member type and
 * leave the choice of variant to the caller.
 */
using Syvotix.Contracts060;

namespace Syvotix.Client060
{
    /// <summary>
    /// The six models from here through AuthValidity060 add no accessors of their own, so their
    /// value can only be read through ContractModel060. They act as typed wrappers and as targets
    /// for nested fields, as AuthFlowReply060.Generation does with the PositiveI64 model.
    /// </summary>
    public sealed class AuthUuid060 : ContractModel060
    {
        /// <summary>
        /// The part after '#' is a JSON Pointer to an entry under $defs. The constructor and Decode
        /// both pass this same string, so a model built either way is bound to one definition.
        /// Every class below repeats this pattern with its own definition name.
        /// </summary>
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Uuid";
        public AuthUuid060(JsonValue060 value) : base(value, Reference) { }
        /// <summary>
        /// The caller's maximumBytes is passed through unchanged. The last argument is the same
        /// constant in every Decode in this file, so keep them matching when editing one class.
        /// </summary>
        public static AuthUuid060 Decode(byte[] bytes, int maximumBytes) => new AuthUuid060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    public sealed class AuthUtc7060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Utc7";
        public AuthUtc7060(JsonValue060 value) : base(value, Reference) { }
        public static AuthUtc7060 Decode(byte[] bytes, int maximumBytes) => new AuthUtc7060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    public sealed class AuthPositiveI64060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/PositiveI64";
        public AuthPositiveI64060(JsonValue060 value) : base(value, Reference) { }
        public static AuthPositiveI64060 Decode(byte[] bytes, int maximumBytes) => new AuthPositiveI64060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    public sealed class AuthSecret43060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Secret43";
        public AuthSecret43060(JsonValue060 value) : base(value, Reference) { }
        public static AuthSecret43060 Decode(byte[] bytes, int maximumBytes) => new AuthSecret43060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    public sealed class AuthKind060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Kind";
        public AuthKind060(JsonValue060 value) : base(value, Reference) { }
        public static AuthKind060 Decode(byte[] bytes, int maximumBytes) => new AuthKind060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    public sealed class AuthValidity060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Validity";
        public AuthValidity060(JsonValue060 value) : base(value, Reference) { }
        public static AuthValidity060 Decode(byte[] bytes, int maximumBytes) => new AuthValidity060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    /// <summary>
    /// Flat profile record that both AuthGuestResult060.Profile and AuthVerifyResult060.Profile
    /// wrap their field in, so a change to these accessors affects both outcomes.
    /// </summary>
    public sealed class AuthProfileSummary060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/ProfileSummary";
        public AuthProfileSummary060(JsonValue060 value) : base(value, Reference) { }
        public static AuthProfileSummary060 Decode(byte[] bytes, int maximumBytes) => new AuthProfileSummary060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// Each accessor calls Field and converts the result on every read, with no caching. A
        /// missing field or one of another JSON kind is handled inside Field and
        /// AsString/AsBoolean, not in this class.
        /// </summary>
        public string Id => Field("id").AsString();
        public string Nickname => Field("nickname").AsString();
        public bool Guest => Field("guest").AsBoolean();
    }
    public sealed class AuthFlowReply060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/FlowReply";
        public AuthFlowReply060(JsonValue060 value) : base(value, Reference) { }
        public static AuthFlowReply060 Decode(byte[] bytes, int maximumBytes) => new AuthFlowReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string FlowId => Field("flowId").AsString();
        /// <summary>
        /// Builds a new AuthPositiveI64060 around the field node on each access, with that model's
        /// own reference passed to the base constructor, instead of reading a plain number here.
        /// </summary>
        public AuthPositiveI64060 Generation => new AuthPositiveI64060(Field("generation"));
        /// <summary>
        /// The expiry comes back as the raw JSON string. No date parsing happens in this class, and
        /// the same holds for every time field in this file.
        /// </summary>
        public string ExpiresAt => Field("expiresAt").AsString();
        public string CsrfToken => Field("csrfToken").AsString();
    }
    /// <summary>
    /// Request whose only field may be JSON null.
    /// </summary>
    public sealed class AuthGuestRequest060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/GuestRequest";
        public AuthGuestRequest060(JsonValue060 value) : base(value, Reference) { }
        public static AuthGuestRequest060 Decode(byte[] bytes, int maximumBytes) => new AuthGuestRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// A JSON null maps to a C# null, and anything else goes through AsString. Field is called
        /// twice, once for the kind check and once for the value.
        /// </summary>
        public string Nickname => Field("nickname").Kind == JsonKind060.Null ? null : Field("nickname").AsString();
    }
    public sealed class AuthEmailRequest060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/EmailRequest";
        public AuthEmailRequest060(JsonValue060 value) : base(value, Reference) { }
        public static AuthEmailRequest060 Decode(byte[] bytes, int maximumBytes) => new AuthEmailRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Email => Field("email").AsString();
        public bool LinkGuest => Field("linkGuest").AsBoolean();
    }
    public sealed class AuthVerifyRequest060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/VerifyRequest";
        public AuthVerifyRequest060(JsonValue060 value) : base(value, Reference) { }
        public static AuthVerifyRequest060 Decode(byte[] bytes, int maximumBytes) => new AuthVerifyRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string ChallengeId => Field("challengeId").AsString();
        public string Code => Field("code").AsString();
    }
    public sealed class AuthLogoutRequest060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/LogoutRequest";
        public AuthLogoutRequest060(JsonValue060 value) : base(value, Reference) { }
        public static AuthLogoutRequest060 Decode(byte[] bytes, int maximumBytes) => new AuthLogoutRequest060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
    }
    /// <summary>
    /// Union of two states with no fields of its own. AuthMutationReply060.Current and
    /// AuthOperationObservation060.Current wrap their field in it.
    /// </summary>
    public sealed class AuthCurrentAuth060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/CurrentAuth";
        public AuthCurrentAuth060(JsonValue060 value) : base(value, Reference) { }
        public static AuthCurrentAuth060 Decode(byte[] bytes, int maximumBytes) => new AuthCurrentAuth060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// Neither method checks which variant the node actually holds. Both wrap the same Node, so
        /// the caller must already know which one applies before reading properties.
        /// </summary>
        public AuthCurrentAuthActive060 AsVariant0() => new AuthCurrentAuthActive060(Node);
        public AuthCurrentAuthTerminal060 AsVariant1() => new AuthCurrentAuthTerminal060(Node);
    }
    public sealed class AuthGuestResult060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/GuestResult";
        public AuthGuestResult060(JsonValue060 value) : base(value, Reference) { }
        public static AuthGuestResult060 Decode(byte[] bytes, int maximumBytes) => new AuthGuestResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Tag => Field("tag").AsString();
        /// <summary>
        /// Same field layout as AuthVerifyResult060 (tag, profile, originalCredentialExpiry), but
        /// the two classes are bound to different references.
        /// </summary>
        public AuthProfileSummary060 Profile => new AuthProfileSummary060(Field("profile"));
        public string OriginalCredentialExpiry => Field("originalCredentialExpiry").AsString();
    }
    public sealed class AuthEmailResult060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/EmailResult";
        public AuthEmailResult060(JsonValue060 value) : base(value, Reference) { }
        public static AuthEmailResult060 Decode(byte[] bytes, int maximumBytes) => new AuthEmailResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Tag => Field("tag").AsString();
        public string ChallengeId => Field("challengeId").AsString();
        public string OriginalExpiresAt => Field("originalExpiresAt").AsString();
        public string DispatchId => Field("dispatchId").AsString();
    }
    public sealed class AuthVerifyResult060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/VerifyResult";
        public AuthVerifyResult060(JsonValue060 value) : base(value, Reference) { }
        public static AuthVerifyResult060 Decode(byte[] bytes, int maximumBytes) => new AuthVerifyResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Tag => Field("tag").AsString();
        public AuthProfileSummary060 Profile => new AuthProfileSummary060(Field("profile"));
        public string OriginalCredentialExpiry => Field("originalCredentialExpiry").AsString();
    }
    public sealed class AuthVerifyRejectedResult060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/VerifyRejectedResult";
        public AuthVerifyRejectedResult060(JsonValue060 value) : base(value, Reference) { }
        public static AuthVerifyRejectedResult060 Decode(byte[] bytes, int maximumBytes) => new AuthVerifyRejectedResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Tag => Field("tag").AsString();
        public string Code => Field("code").AsString();
        public bool AttemptConsumed => Field("attemptConsumed").AsBoolean();
    }
    public sealed class AuthLogoutResult060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/LogoutResult";
        public AuthLogoutResult060(JsonValue060 value) : base(value, Reference) { }
        public static AuthLogoutResult060 Decode(byte[] bytes, int maximumBytes) => new AuthLogoutResult060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Tag => Field("tag").AsString();
    }
    /// <summary>
    /// Union over the five result shapes.
    /// </summary>
    public sealed class AuthOriginalOutcome060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/OriginalOutcome";
        public AuthOriginalOutcome060(JsonValue060 value) : base(value, Reference) { }
        public static AuthOriginalOutcome060 Decode(byte[] bytes, int maximumBytes) => new AuthOriginalOutcome060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// The index order is guest, email, verify, rejected verify, logout. The number in each
        /// method name is the only link to its type, so inserting a variant would shift the later
        /// methods for every caller.
        /// </summary>
        public AuthGuestResult060 AsVariant0() => new AuthGuestResult060(Node);
        public AuthEmailResult060 AsVariant1() => new AuthEmailResult060(Node);
        public AuthVerifyResult060 AsVariant2() => new AuthVerifyResult060(Node);
        public AuthVerifyRejectedResult060 AsVariant3() => new AuthVerifyRejectedResult060(Node);
        public AuthLogoutResult060 AsVariant4() => new AuthLogoutResult060(Node);
    }
    public sealed class AuthOriginalCommitted060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/OriginalCommitted";
        public AuthOriginalCommitted060(JsonValue060 value) : base(value, Reference) { }
        public static AuthOriginalCommitted060 Decode(byte[] bytes, int maximumBytes) => new AuthOriginalCommitted060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// Four variants: guest, email request, email verify and logout. Each method wraps the
        /// whole node, which carries operationId, committedAt, result and kind.
        /// </summary>
        public AuthGuestOriginal060 AsVariant0() => new AuthGuestOriginal060(Node);
        public AuthEmailRequestOriginal060 AsVariant1() => new AuthEmailRequestOriginal060(Node);
        public AuthEmailVerifyOriginal060 AsVariant2() => new AuthEmailVerifyOriginal060(Node);
        public AuthLogoutOriginal060 AsVariant3() => new AuthLogoutOriginal060(Node);
    }
    public sealed class AuthMutationReply060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/MutationReply";
        public AuthMutationReply060(JsonValue060 value) : base(value, Reference) { }
        public static AuthMutationReply060 Decode(byte[] bytes, int maximumBytes) => new AuthMutationReply060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        /// <summary>
        /// Both accessors build fresh wrappers on each call, and each returned union still needs
        /// its AsVariantN choice before its fields can be read.
        /// </summary>
        public AuthOriginalCommitted060 Original => new AuthOriginalCommitted060(Field("original"));
        public AuthCurrentAuth060 Current => new AuthCurrentAuth060(Field("current"));
    }
    /// <summary>
    /// Unlike AuthMutationReply060, original and delivery may be JSON null here, and both are
    /// handed back as untyped nodes rather than models.
    /// </summary>
    public sealed class AuthOperationObservation060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/OperationObservation";
        public AuthOperationObservation060(JsonValue060 value) : base(value, Reference) { }
        public static AuthOperationObservation060 Decode(byte[] bytes, int maximumBytes) => new AuthOperationObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string OperationId => Field("operationId").AsString();
        public string Kind => Field("kind").AsString();
        public string State => Field("state").AsString();
        /// <summary>
        /// Returns a C# null for a JSON null and otherwise the raw node, so callers must null-check
        /// before wrapping it, for example in AuthOriginalCommitted060.
        /// </summary>
        public JsonValue060 Original => Field("original").Kind == JsonKind060.Null ? null : Field("original");
        public AuthCurrentAuth060 Current => new AuthCurrentAuth060(Field("current"));
        /// <summary>
        /// Same null rule as Original, and a non-null node is left untyped for the caller to
        /// interpret.
        /// </summary>
        public JsonValue060 Delivery => Field("delivery").Kind == JsonKind060.Null ? null : Field("delivery");
    }
    public sealed class AuthDeliveryObservation060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/DeliveryObservation";
        public AuthDeliveryObservation060(JsonValue060 value) : base(value, Reference) { }
        public static AuthDeliveryObservation060 Decode(byte[] bytes, int maximumBytes) => new AuthDeliveryObservation060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string ChallengeId => Field("challengeId").AsString();
        public string DeliveryState => Field("deliveryState").AsString();
        public string ObservedAt => Field("observedAt").AsString();
        public string ExpiresAt => Field("expiresAt").AsString();
    }
    /// <summary>
    /// Operation error body. Only operationId and retryAfterSeconds are treated as nullable, while
    /// code, retryable and outcomeKnowledge are read without a null check.
    /// </summary>
    public sealed class AuthError060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/Error";
        public AuthError060(JsonValue060 value) : base(value, Reference) { }
        public static AuthError060 Decode(byte[] bytes, int maximumBytes) => new AuthError060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string Code => Field("code").AsString();
        public bool Retryable => Field("retryable").AsBoolean();
        /// <summary>
        /// The bounds passed span the whole Int32 range, so this call imposes no narrower range. A
        /// field of 30 yields 30, and a JSON null yields an empty int?.
        /// </summary>
        public int? RetryAfterSeconds => Field("retryAfterSeconds").Kind == JsonKind060.Null ? default(int?) : Field("retryAfterSeconds").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Same nullable pattern as AuthGuestRequest060.Nickname.
        /// </summary>
        public string OperationId => Field("operationId").Kind == JsonKind060.Null ? null : Field("operationId").AsString();
        public string OutcomeKnowledge => Field("outcomeKnowledge").AsString();
    }
    /// <summary>
    /// The four *Original060 classes share operationId, committedAt and kind and differ only in how
    /// Result is exposed. Kind is read as a plain string and is not checked against the class.
    /// </summary>
    public sealed class AuthGuestOriginal060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/GuestOriginal";
        public AuthGuestOriginal060(JsonValue060 value) : base(value, Reference) { }
        public static AuthGuestOriginal060 Decode(byte[] bytes, int maximumBytes) => new AuthGuestOriginal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string OperationId => Field("operationId").AsString();
        public string CommittedAt => Field("committedAt").AsString();
        public AuthGuestResult060 Result => new AuthGuestResult060(Field("result"));
        public string Kind => Field("kind").AsString();
    }
    public sealed class AuthEmailRequestOriginal060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/EmailRequestOriginal";
        public AuthEmailRequestOriginal060(JsonValue060 value) : base(value, Reference) { }
        public static AuthEmailRequestOriginal060 Decode(byte[] bytes, int maximumBytes) => new AuthEmailRequestOriginal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string OperationId => Field("operationId").AsString();
        public string CommittedAt => Field("committedAt").AsString();
        public AuthEmailResult060 Result => new AuthEmailResult060(Field("result"));
        public string Kind => Field("kind").AsString();
    }
    public sealed class AuthEmailVerifyOriginal060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/EmailVerifyOriginal";
        public AuthEmailVerifyOriginal060(JsonValue060 value) : base(value, Reference) { }
        public static AuthEmailVerifyOriginal060 Decode(byte[] bytes, int maximumBytes) => new AuthEmailVerifyOriginal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string OperationId => Field("operationId").AsString();
        public string CommittedAt => Field("committedAt").AsString();
        /// <summary>
        /// Unlike its three siblings, Result here is the untyped field node rather than a wrapped
        /// model, so the caller decides which model to read it as.
        /// </summary>
        public JsonValue060 Result => Field("result");
        public string Kind => Field("kind").AsString();
    }
    public sealed class AuthLogoutOriginal060 : ContractModel060
    {
        public const string Reference = "server060-auth-public-schema-successor2--contract.schema.draft.json#/$defs/LogoutOriginal";
        public AuthLogoutOriginal060(JsonValue060 value) : base(value, Reference) { }
        public static AuthLogoutOriginal060 Decode(byte[] bytes, int maximumBytes) => new AuthLogoutOriginal060(FrozenSchema060.Decode(bytes, Reference, maximumBytes, 16));
        public string OperationId => Field("operationId").AsString();
        public string CommittedAt => Field("committedAt").AsString();
        public AuthLogoutResult060 Result => new AuthLogoutResult060(Field("result"));
        public string Kind => Field("kind").AsString();
    }
}
