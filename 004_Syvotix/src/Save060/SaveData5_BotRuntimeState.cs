/*
 * Read-only typed views over parsed save-document JSON, where each class wraps one JsonValue060
 * node and hands a schema location string to FrozenSaveDto060. The getters store nothing. Each
 * read looks up its field through the base class and converts it again, building fresh wrapper or
 * list objects every time. Nested objects and list elements are given the parent's Lifetime, so
 * one lease is shared across a whole tree of views. Optional data takes two forms: Field results
 * checked for JSON null, and OptionalField results where a missing key gives null.
 */
#nullable disable
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of one element of a bot runtime state's contacts array;
    /// SaveData6_Participant_botRuntimeState_anyOf_Branch0.contacts builds one of these per array
    /// item. It reads the same field names with the same conversions as SaveData5_SavedContact, so
    /// a change to how a contact field is read has to be made in both classes to keep them alike.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_contacts_items : FrozenSaveDto060
    {
        /// <summary>
        /// The first base argument is the schema location of this node. The lifetime argument goes
        /// to the base, and the getters below pass the base's Lifetime on to every nested view they
        /// create.
        /// </summary>
        public SaveData5_BotRuntimeState_contacts_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/contacts/items", value, lifetime, false) {}
        public string contactId { get => Field("contactId").AsString(); }
        /// <summary>
        /// A JSON null for catalogId gives null without calling AsString; only a non-null value is
        /// converted to a string.
        /// </summary>
        public string? catalogId { get => Field("catalogId") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        public string relation { get => Field("relation").AsString(); }
        /// <summary>
        /// position is wrapped with no null check, unlike observedVelocity below, and a new wrapper
        /// is created on every read, so callers that read it repeatedly can keep the instance
        /// instead.
        /// </summary>
        public SaveData5_SavedContact_position position { get => new SaveData5_SavedContact_position(Field("position"), Lifetime); }
        /// <summary>
        /// observedVelocity may be JSON null, in which case the property is null. Otherwise the
        /// value is read through the anyOf branch 0 view, which exposes x and y.
        /// </summary>
        public SaveData5_SavedContact_observedVelocity_anyOf_Branch0? observedVelocity { get => Field("observedVelocity") is JsonValue060 f && f.Kind != JsonKind060.Null ? new SaveData5_SavedContact_observedVelocity_anyOf_Branch0(f, Lifetime) : null; }
        public bool visibleNow { get => Field("visibleNow").AsBoolean(); }
        public string source { get => Field("source").AsString(); }
        /// <summary>
        /// The bounds passed span the whole float range, so the call itself sets no narrower limit;
        /// the same holds for every other float field read in these classes.
        /// </summary>
        public float confidence { get => Field("confidence").AsSingle(float.MinValue, float.MaxValue); }
        public float uncertaintyRadius { get => Field("uncertaintyRadius").AsSingle(float.MinValue, float.MaxValue); }
        /// <summary>
        /// Each read builds a new SaveMappedList060 over the interactionKinds items, mapping every
        /// element to a string with AsString.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<System.String> interactionKinds { get => new SaveMappedList060<System.String>(Field("interactionKinds").Items, x => x.AsString()); }
        public float observedAgeSeconds { get => Field("observedAgeSeconds").AsSingle(float.MinValue, float.MaxValue); }
        public float expiresRemainingSeconds { get => Field("expiresRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); }
    }

    /// <summary>
    /// Standalone view at the SavedContact definition, with the same fields and conversions as the
    /// contacts item view above. Both views share the nested position and observedVelocity types.
    /// </summary>
    public sealed class SaveData5_SavedContact : FrozenSaveDto060
    {
        public SaveData5_SavedContact(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/SavedContact", value, lifetime, false) {}
        public string contactId { get => Field("contactId").AsString(); }
        public string? catalogId { get => Field("catalogId") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        public string relation { get => Field("relation").AsString(); }
        public SaveData5_SavedContact_position position { get => new SaveData5_SavedContact_position(Field("position"), Lifetime); }
        public SaveData5_SavedContact_observedVelocity_anyOf_Branch0? observedVelocity { get => Field("observedVelocity") is JsonValue060 f && f.Kind != JsonKind060.Null ? new SaveData5_SavedContact_observedVelocity_anyOf_Branch0(f, Lifetime) : null; }
        public bool visibleNow { get => Field("visibleNow").AsBoolean(); }
        public string source { get => Field("source").AsString(); }
        public float confidence { get => Field("confidence").AsSingle(float.MinValue, float.MaxValue); }
        public float uncertaintyRadius { get => Field("uncertaintyRadius").AsSingle(float.MinValue, float.MaxValue); }
        public System.Collections.Generic.IReadOnlyList<System.String> interactionKinds { get => new SaveMappedList060<System.String>(Field("interactionKinds").Items, x => x.AsString()); }
        public float observedAgeSeconds { get => Field("observedAgeSeconds").AsSingle(float.MinValue, float.MaxValue); }
        public float expiresRemainingSeconds { get => Field("expiresRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); }
    }

    /// <summary>
    /// Position of a contact, used by both contact views; x and y are converted to float on each
    /// access, with full-range bounds.
    /// </summary>
    public sealed class SaveData5_SavedContact_position : FrozenSaveDto060
    {
        public SaveData5_SavedContact_position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/SavedContact/properties/position", value, lifetime, false) {}
        public float x { get => Field("x").AsSingle(float.MinValue, float.MaxValue); }
        public float y { get => Field("y").AsSingle(float.MinValue, float.MaxValue); }
    }

    /// <summary>
    /// View of the non-null branch of observedVelocity. The contact getters check for JSON null
    /// themselves, so this class is only built for an actual object.
    /// </summary>
    public sealed class SaveData5_SavedContact_observedVelocity_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData5_SavedContact_observedVelocity_anyOf_Branch0(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/SavedContact/properties/observedVelocity/anyOf/0", value, lifetime, false) {}
        public float x { get => Field("x").AsSingle(float.MinValue, float.MaxValue); }
        public float y { get => Field("y").AsSingle(float.MinValue, float.MaxValue); }
    }

    /// <summary>
    /// One element of a runtime state's history array. It reads the same five fields as
    /// SaveData5_HistoryEntry with identical conversions, so the two have to be kept in step.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_history_items : FrozenSaveDto060
    {
        public SaveData5_BotRuntimeState_history_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/history/items", value, lifetime, false) {}
        public string actionId { get => Field("actionId").AsString(); }
        public string scenarioId { get => Field("scenarioId").AsString(); }
        /// <summary>
        /// ageSeconds is a float with full-range bounds.
        /// </summary>
        public float ageSeconds { get => Field("ageSeconds").AsSingle(float.MinValue, float.MaxValue); }
        public string outcome { get => Field("outcome").AsString(); }
        public string reason { get => Field("reason").AsString(); }
    }

    /// <summary>
    /// Standalone view at the HistoryEntry definition, matching the history item view field for
    /// field.
    /// </summary>
    public sealed class SaveData5_HistoryEntry : FrozenSaveDto060
    {
        public SaveData5_HistoryEntry(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/HistoryEntry", value, lifetime, false) {}
        public string actionId { get => Field("actionId").AsString(); }
        public string scenarioId { get => Field("scenarioId").AsString(); }
        public float ageSeconds { get => Field("ageSeconds").AsSingle(float.MinValue, float.MaxValue); }
        public string outcome { get => Field("outcome").AsString(); }
        public string reason { get => Field("reason").AsString(); }
    }

    /// <summary>
    /// One timer entry of a bot runtime state: a timer id, a domain string and the seconds
    /// remaining, read as a float with full-range bounds.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_timers_items : FrozenSaveDto060
    {
        public SaveData5_BotRuntimeState_timers_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/timers/items", value, lifetime, false) {}
        public string timerId { get => Field("timerId").AsString(); }
        public string domain { get => Field("domain").AsString(); }
        public float remainingSeconds { get => Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); }
    }

    /// <summary>
    /// Else branch of the fourth allOf rule on Participant. Here botRuntimeState is handed back as
    /// the raw JsonValue060 with no conversion, and it is null when OptionalField finds no such
    /// key.
    /// </summary>
    public sealed class SaveData6_Participant_allOf_Branch4_else : FrozenSaveDto060
    {
        public SaveData6_Participant_allOf_Branch4_else(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/Participant/allOf/4/else", value, lifetime, false) {}
        public JsonValue060? botRuntimeState { get => OptionalField("botRuntimeState"); }
    }

    /// <summary>
    /// Non-null branch of a participant's native body blob reference, holding the blob's identity,
    /// kind, schema and content hashes, byte length, ownership fields, a required flag and a
    /// revision.
    /// </summary>
    public sealed class SaveData6_Participant_nativeBodyBlob_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData6_Participant_nativeBodyBlob_anyOf_Branch0(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/Participant/properties/nativeBodyBlob/anyOf/0", value, lifetime, false) {}
        /// <summary>
        /// blobId is stored as a string and turned into a Guid by ContractDomains060.Uuid on every
        /// read.
        /// </summary>
        public Guid blobId { get => ContractDomains060.Uuid(Field("blobId").AsString()); }
        public string kind { get => Field("kind").AsString(); }
        public string schemaRef { get => Field("schemaRef").AsString(); }
        public string schemaSha256 { get => Field("schemaSha256").AsString(); }
        public string blobSha256 { get => Field("blobSha256").AsString(); }
        /// <summary>
        /// byteLength is read as an int, and the bounds passed cover the whole int range.
        /// </summary>
        public int byteLength { get => Field("byteLength").AsInt32(int.MinValue, int.MaxValue); }
        /// <summary>
        /// ownerId and actorId may each be JSON null, giving null. A present ownerId string goes
        /// through ContractDomains060.Uuid like blobId.
        /// </summary>
        public Guid? ownerId { get => Field("ownerId") is JsonValue060 f && f.Kind != JsonKind060.Null ? ContractDomains060.Uuid(f.AsString()) : null; }
        public string? actorId { get => Field("actorId") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        /// <summary>
        /// The @ prefix keeps required usable as a member name; the JSON key read is plain
        /// required.
        /// </summary>
        public bool @required { get => Field("required").AsBoolean(); }
        /// <summary>
        /// revision is read with AsInt64Decimal across the whole long range.
        /// </summary>
        public long revision { get => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue); }
    }

    /// <summary>
    /// Bot continuation blob reference with the same fields and conversions as the native body blob
    /// view. The two classes differ only in the schema location they pass to the base.
    /// </summary>
    public sealed class SaveData6_Participant_botContinuationBlob_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData6_Participant_botContinuationBlob_anyOf_Branch0(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/Participant/properties/botContinuationBlob/anyOf/0", value, lifetime, false) {}
        public Guid blobId { get => ContractDomains060.Uuid(Field("blobId").AsString()); }
        public string kind { get => Field("kind").AsString(); }
        public string schemaRef { get => Field("schemaRef").AsString(); }
        public string schemaSha256 { get => Field("schemaSha256").AsString(); }
        public string blobSha256 { get => Field("blobSha256").AsString(); }
        public int byteLength { get => Field("byteLength").AsInt32(int.MinValue, int.MaxValue); }
        public Guid? ownerId { get => Field("ownerId") is JsonValue060 f && f.Kind != JsonKind060.Null ? ContractDomains060.Uuid(f.AsString()) : null; }
        public string? actorId { get => Field("actorId") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        public bool @required { get => Field("required").AsBoolean(); }
        public long revision { get => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue); }
    }

    /// <summary>
    /// Non-null branch of a participant's humanPreferences: owner id, profile and settings
    /// revisions, a preference blob view, an authorization hash string and the accepted session
    /// generation.
    /// </summary>
    public sealed class SaveData6_Participant_humanPreferences_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData6_Participant_humanPreferences_anyOf_Branch0(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/Participant/properties/humanPreferences/anyOf/0", value, lifetime, false) {}
        public Guid ownerId { get => ContractDomains060.Uuid(Field("ownerId").AsString()); }
        public long profileRevision { get => Field("profileRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        public long settingsRevision { get => Field("settingsRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        /// <summary>
        /// preferenceBlob is wrapped with no null check and shares this view's Lifetime.
        /// </summary>
        public SaveData6_PreferenceOwnerRef_preferenceBlob preferenceBlob { get => new SaveData6_PreferenceOwnerRef_preferenceBlob(Field("preferenceBlob"), Lifetime); }
        public string authorizationPublicationSha256 { get => Field("authorizationPublicationSha256").AsString(); }
        public long acceptedSessionGeneration { get => Field("acceptedSessionGeneration").AsInt64Decimal(long.MinValue, long.MaxValue); }
    }

    /// <summary>
    /// Non-null branch of a participant's botRuntimeState. Its nested objects and list elements use
    /// the document-5 BotRuntimeState views, so this class is where the participant data reaches
    /// the contact, history and timer views above.
    /// </summary>
    public sealed class SaveData6_Participant_botRuntimeState_anyOf_Branch0 : FrozenSaveDto060
    {
        public SaveData6_Participant_botRuntimeState_anyOf_Branch0(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/Participant/properties/botRuntimeState/anyOf/0", value, lifetime, false) {}
        public string stateId { get => Field("stateId").AsString(); }
        public SaveData5_BotRuntimeState_sourceBinding sourceBinding { get => new SaveData5_BotRuntimeState_sourceBinding(Field("sourceBinding"), Lifetime); }
        /// <summary>
        /// captureTick is read as an unsigned 32-bit value; the lower bound 0 is already uint's own
        /// minimum.
        /// </summary>
        public uint captureTick { get => Field("captureTick").AsUInt32(0u, uint.MaxValue); }
        public string profileRef { get => Field("profileRef").AsString(); }
        public string contentRef { get => Field("contentRef").AsString(); }
        public SaveData5_BotRuntimeState_spaceAtCapture spaceAtCapture { get => new SaveData5_BotRuntimeState_spaceAtCapture(Field("spaceAtCapture"), Lifetime); }
        /// <summary>
        /// strategyId, currentAction and nativeContinuationRef may each be JSON null. The two
        /// object fields then return null instead of a view.
        /// </summary>
        public string? strategyId { get => Field("strategyId") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        public SaveData5_BotRuntimeState_currentAction_anyOf_Branch0? currentAction { get => Field("currentAction") is JsonValue060 f && f.Kind != JsonKind060.Null ? new SaveData5_BotRuntimeState_currentAction_anyOf_Branch0(f, Lifetime) : null; }
        public SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0? nativeContinuationRef { get => Field("nativeContinuationRef") is JsonValue060 f && f.Kind != JsonKind060.Null ? new SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0(f, Lifetime) : null; }
        public string restorePolicy { get => Field("restorePolicy").AsString(); }
        /// <summary>
        /// contacts, history and timers each give a fresh list on every read, and every element
        /// view in them is built with this view's Lifetime.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<SaveData5_BotRuntimeState_contacts_items> contacts { get => new SaveMappedList060<SaveData5_BotRuntimeState_contacts_items>(Field("contacts").Items, x => new SaveData5_BotRuntimeState_contacts_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<SaveData5_BotRuntimeState_history_items> history { get => new SaveMappedList060<SaveData5_BotRuntimeState_history_items>(Field("history").Items, x => new SaveData5_BotRuntimeState_history_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<SaveData5_BotRuntimeState_timers_items> timers { get => new SaveMappedList060<SaveData5_BotRuntimeState_timers_items>(Field("timers").Items, x => new SaveData5_BotRuntimeState_timers_items(x, Lifetime)); }
        /// <summary>
        /// randomState is returned as the stored string with no further conversion.
        /// </summary>
        public string randomState { get => Field("randomState").AsString(); }
        /// <summary>
        /// consumedEdgeIds maps each array element to a string with AsString.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<System.String> consumedEdgeIds { get => new SaveMappedList060<System.String>(Field("consumedEdgeIds").Items, x => x.AsString()); }
    }

    /// <summary>
    /// Manifest view at the AccountGroupManifest definition of document 0. It reads the same fields
    /// with the same conversions as SaveData6_GroupManifest and uses the document-6 boundary,
    /// participant, part and npc head views for its nested data.
    /// </summary>
    public sealed class SaveData0_AccountGroupManifest : FrozenSaveDto060
    {
        public SaveData0_AccountGroupManifest(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc0#/$defs/AccountGroupManifest", value, lifetime, false) {}
        public Guid manifestId { get => ContractDomains060.Uuid(Field("manifestId").AsString()); }
        public Guid groupId { get => ContractDomains060.Uuid(Field("groupId").AsString()); }
        public Guid ownerId { get => ContractDomains060.Uuid(Field("ownerId").AsString()); }
        public Guid operationId { get => ContractDomains060.Uuid(Field("operationId").AsString()); }
        public string originalRequestSha256 { get => Field("originalRequestSha256").AsString(); }
        /// <summary>
        /// expectedGroupRevision and resultGroupRevision are both read with AsInt64Decimal over the
        /// full long range.
        /// </summary>
        public long expectedGroupRevision { get => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        public long resultGroupRevision { get => Field("resultGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        public string gameKind { get => Field("gameKind").AsString(); }
        /// <summary>
        /// lifeMode may be JSON null, giving null; otherwise it is read as a string.
        /// </summary>
        public string? lifeMode { get => Field("lifeMode") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        /// <summary>
        /// slot is an int bounded only by the int range.
        /// </summary>
        public int slot { get => Field("slot").AsInt32(int.MinValue, int.MaxValue); }
        public SaveData6_GroupManifest_boundary boundary { get => new SaveData6_GroupManifest_boundary(Field("boundary"), Lifetime); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_participants_items> participants { get => new SaveMappedList060<SaveData6_GroupManifest_participants_items>(Field("participants").Items, x => new SaveData6_GroupManifest_participants_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_parts_items> parts { get => new SaveMappedList060<SaveData6_GroupManifest_parts_items>(Field("parts").Items, x => new SaveData6_GroupManifest_parts_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<System.String> mandatoryPartKinds { get => new SaveMappedList060<System.String>(Field("mandatoryPartKinds").Items, x => x.AsString()); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_npcDurableHeads_items> npcDurableHeads { get => new SaveMappedList060<SaveData6_GroupManifest_npcDurableHeads_items>(Field("npcDurableHeads").Items, x => new SaveData6_GroupManifest_npcDurableHeads_items(x, Lifetime)); }
        /// <summary>
        /// createdAt is stored as a string and converted to a DateTime by ContractDomains060.Utc7
        /// on each read.
        /// </summary>
        public DateTime createdAt { get => ContractDomains060.Utc7(Field("createdAt").AsString()); }
        public int totalDecodedBytes { get => Field("totalDecodedBytes").AsInt32(int.MinValue, int.MaxValue); }
        public string requiredPartsSha256 { get => Field("requiredPartsSha256").AsString(); }
    }

    /// <summary>
    /// Manifest view at the GroupManifest definition of document 6; its members match the account
    /// group manifest view one for one.
    /// </summary>
    public sealed class SaveData6_GroupManifest : FrozenSaveDto060
    {
        public SaveData6_GroupManifest(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/GroupManifest", value, lifetime, false) {}
        public Guid manifestId { get => ContractDomains060.Uuid(Field("manifestId").AsString()); }
        public Guid groupId { get => ContractDomains060.Uuid(Field("groupId").AsString()); }
        public Guid ownerId { get => ContractDomains060.Uuid(Field("ownerId").AsString()); }
        public Guid operationId { get => ContractDomains060.Uuid(Field("operationId").AsString()); }
        public string originalRequestSha256 { get => Field("originalRequestSha256").AsString(); }
        public long expectedGroupRevision { get => Field("expectedGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        public long resultGroupRevision { get => Field("resultGroupRevision").AsInt64Decimal(long.MinValue, long.MaxValue); }
        public string gameKind { get => Field("gameKind").AsString(); }
        public string? lifeMode { get => Field("lifeMode") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsString() : null; }
        public int slot { get => Field("slot").AsInt32(int.MinValue, int.MaxValue); }
        public SaveData6_GroupManifest_boundary boundary { get => new SaveData6_GroupManifest_boundary(Field("boundary"), Lifetime); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_participants_items> participants { get => new SaveMappedList060<SaveData6_GroupManifest_participants_items>(Field("participants").Items, x => new SaveData6_GroupManifest_participants_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_parts_items> parts { get => new SaveMappedList060<SaveData6_GroupManifest_parts_items>(Field("parts").Items, x => new SaveData6_GroupManifest_parts_items(x, Lifetime)); }
        public System.Collections.Generic.IReadOnlyList<System.String> mandatoryPartKinds { get => new SaveMappedList060<System.String>(Field("mandatoryPartKinds").Items, x => x.AsString()); }
        public System.Collections.Generic.IReadOnlyList<SaveData6_GroupManifest_npcDurableHeads_items> npcDurableHeads { get => new SaveMappedList060<SaveData6_GroupManifest_npcDurableHeads_items>(Field("npcDurableHeads").Items, x => new SaveData6_GroupManifest_npcDurableHeads_items(x, Lifetime)); }
        public DateTime createdAt { get => ContractDomains060.Utc7(Field("createdAt").AsString()); }
        public int totalDecodedBytes { get => Field("totalDecodedBytes").AsInt32(int.MinValue, int.MaxValue); }
        public string requiredPartsSha256 { get => Field("requiredPartsSha256").AsString(); }
    }

    /// <summary>
    /// If part of the first allOf rule on GroupManifest. gameKind is optional here: when
    /// OptionalField returns null, the ?. skips AsString and the property is null.
    /// </summary>
    public sealed class SaveData6_GroupManifest_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/GroupManifest/allOf/0/if", value, lifetime, false) {}
        public string? gameKind { get => OptionalField("gameKind")?.AsString(); }
    }

    /// <summary>
    /// Then part of the same rule. When lifeMode is present it is read as a string; when it is
    /// absent the property is null.
    /// </summary>
    public sealed class SaveData6_GroupManifest_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/GroupManifest/allOf/0/then", value, lifetime, false) {}
        public string? lifeMode { get => OptionalField("lifeMode")?.AsString(); }
    }

    /// <summary>
    /// Else part of the same rule. Unlike the then branch, lifeMode is returned as the raw
    /// JsonValue060 with no string conversion.
    /// </summary>
    public sealed class SaveData6_GroupManifest_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/GroupManifest/allOf/0/else", value, lifetime, false) {}
        public JsonValue060? lifeMode { get => OptionalField("lifeMode"); }
    }

    /// <summary>
    /// Capture boundary of a group manifest: ids, epochs, ticks, revisions and content hashes
    /// describing the point of capture, plus a mode identity view.
    /// </summary>
    public sealed class SaveData6_GroupManifest_boundary : FrozenSaveDto060
    {
        public SaveData6_GroupManifest_boundary(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc6#/$defs/GroupManifest/properties/boundary", value, lifetime, false) {}
        public Guid captureId { get => ContractDomains060.Uuid(Field("captureId").AsString()); }
        /// <summary>
        /// runId, roomId and roomGeneration may each be JSON null and then read as null;
        /// roomGeneration is an int with full-range bounds when present.
        /// </summary>
        public Guid? runId { get => Field("runId") is JsonValue060 f && f.Kind != JsonKind060.Null ? ContractDomains060.Uuid(f.AsString()) : null; }
        public Guid? roomId { get => Field("roomId") is JsonValue060 f && f.Kind != JsonKind060.Null ? ContractDomains060.Uuid(f.AsString()) : null; }
        public int? roomGeneration { get => Field("roomGeneration") is JsonValue060 f && f.Kind != JsonKind060.Null ? f.AsInt32(int.MinValue, int.MaxValue) : null; }
        public Guid worldInstanceId { get => ContractDomains060.Uuid(Field("worldInstanceId").AsString()); }
        /// <summary>
        /// levelEpoch and simulationTick are read as uint with bounds 0 to uint.MaxValue.
        /// </summary>
        public uint levelEpoch { get => Field("levelEpoch").AsUInt32(0u, uint.MaxValue); }
        /// <summary>
        /// nativeTickEpoch and the ulong revision and epoch fields below are read with
        /// AsUInt64Decimal across the whole ulong range.
        /// </summary>
        public ulong nativeTickEpoch { get => Field("nativeTickEpoch").AsUInt64Decimal(0ul, ulong.MaxValue); }
        public uint simulationTick { get => Field("simulationTick").AsUInt32(0u, uint.MaxValue); }
        /// <summary>
        /// The four hash fields are returned as the stored strings, with no conversion in these
        /// getters.
        /// </summary>
        public string configurationSha256 { get => Field("configurationSha256").AsString(); }
        public string contentSha256 { get => Field("contentSha256").AsString(); }
        public string sourceSha256 { get => Field("sourceSha256").AsString(); }
        public string catalogSha256 { get => Field("catalogSha256").AsString(); }
        public ulong terrainRevision { get => Field("terrainRevision").AsUInt64Decimal(0ul, ulong.MaxValue); }
        public ulong originRevision { get => Field("originRevision").AsUInt64Decimal(0ul, ulong.MaxValue); }
        public ulong rosterEpoch { get => Field("rosterEpoch").AsUInt64Decimal(0ul, ulong.MaxValue); }
        public ulong mappingEpoch { get => Field("mappingEpoch").AsUInt64Decimal(0ul, ulong.MaxValue); }
        public Guid checkpointMomentId { get => ContractDomains060.Uuid(Field("checkpointMomentId").AsString()); }
        /// <summary>
        /// modeIdentity is wrapped with no null check and with this boundary's Lifetime, like the
        /// other nested views.
        /// </summary>
        public SaveData6_CaptureBoundary_modeIdentity modeIdentity { get => new SaveData6_CaptureBoundary_modeIdentity(Field("modeIdentity"), Lifetime); }
    }
}
