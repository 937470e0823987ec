#nullable disable
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;


namespace Syvotix.Save060;

/// <summary>
/// The schema path passed to the base constructor is used as this view's identity, so it has to
/// stay the same as the path inside the schema document.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch3_state : FrozenSaveDto060
{
    public SaveData0_RunPart_oneOf_Branch3_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/3/properties/state", value, lifetime) { }
    /// <summary>
    /// Nullable members (remainingSeconds, resultOriginalOperation, resultOriginalBody) yield null
    /// only when the field's Kind is Null; every other member converts its field directly, so a
    /// Null there is not mapped to a default here. Each getter re-reads the stored JSON on every
    /// access and returns a new wrapper or list, so cache a result rather than reading it
    /// repeatedly in a loop.
    /// </summary>
    public System.Guid matchId => ContractDomains060.Uuid(Field("matchId").AsString()); public string mapHash => Field("mapHash").AsString(); public long mapRevision => Field("mapRevision").AsInt64Decimal(); public float elapsedSeconds => Field("elapsedSeconds").AsSingle(); public System.Nullable<float> remainingSeconds => Field("remainingSeconds") is { Kind: not JsonKind060.Null } __v ? __v.AsSingle() : null; public bool ended => Field("ended").AsBoolean(); public bool training => Field("training").AsBoolean(); public bool rosterChanged => Field("rosterChanged").AsBoolean(); public IReadOnlyList<SaveData0_ArenaRun_scores_items> scores => new SaveMappedList060<SaveData0_ArenaRun_scores_items>(Field("scores").Items, x => new SaveData0_ArenaRun_scores_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_timings_items> timings => new SaveMappedList060<SaveData0_ArenaRun_timings_items>(Field("timings").Items, x => new SaveData0_ArenaRun_timings_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_portals_items> portals => new SaveMappedList060<SaveData0_ArenaRun_portals_items>(Field("portals").Items, x => new SaveData0_ArenaRun_portals_items(x, Lifetime)); public IReadOnlyList<string> deathReceipts => new SaveMappedList060<string>(Field("deathReceipts").Items, x => x.AsString()); public System.Nullable<System.Guid> resultOriginalOperation => Field("resultOriginalOperation") is { Kind: not JsonKind060.Null } __v1 ? ContractDomains060.Uuid(__v1.AsString()) : null; public SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1 resultOriginalBody => Field("resultOriginalBody") is { Kind: not JsonKind060.Null } __v2 ? new SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1(__v2, Lifetime) : null; public float resultRetryRemaining => Field("resultRetryRemaining").AsSingle(); public ulong randomState => Field("randomState").AsUInt64Decimal()
        ;
}

/// <summary>
/// Arena match view: scores, per-participant respawn timings, portals, and an optional recorded
/// result body.
/// </summary>
public sealed class SaveData0_ArenaRun : FrozenSaveDto060
{
    public SaveData0_ArenaRun(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaRun", value, lifetime) { }
    /// <summary>
    /// Members match the RunPart branch 3 and branch 4 state views one for one, but the three
    /// classes are unrelated types, so code that accepts one of them does not accept the others. A
    /// change to a field name or conversion here has to be repeated in both branch state classes.
    /// </summary>
    public System.Guid matchId => ContractDomains060.Uuid(Field("matchId").AsString()); public string mapHash => Field("mapHash").AsString(); public long mapRevision => Field("mapRevision").AsInt64Decimal(); public float elapsedSeconds => Field("elapsedSeconds").AsSingle(); public System.Nullable<float> remainingSeconds => Field("remainingSeconds") is { Kind: not JsonKind060.Null } __v ? __v.AsSingle() : null; public bool ended => Field("ended").AsBoolean(); public bool training => Field("training").AsBoolean(); public bool rosterChanged => Field("rosterChanged").AsBoolean(); public IReadOnlyList<SaveData0_ArenaRun_scores_items> scores => new SaveMappedList060<SaveData0_ArenaRun_scores_items>(Field("scores").Items, x => new SaveData0_ArenaRun_scores_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_timings_items> timings => new SaveMappedList060<SaveData0_ArenaRun_timings_items>(Field("timings").Items, x => new SaveData0_ArenaRun_timings_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_portals_items> portals => new SaveMappedList060<SaveData0_ArenaRun_portals_items>(Field("portals").Items, x => new SaveData0_ArenaRun_portals_items(x, Lifetime)); public IReadOnlyList<string> deathReceipts => new SaveMappedList060<string>(Field("deathReceipts").Items, x => x.AsString()); public System.Nullable<System.Guid> resultOriginalOperation => Field("resultOriginalOperation") is { Kind: not JsonKind060.Null } __v1 ? ContractDomains060.Uuid(__v1.AsString()) : null; public SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1 resultOriginalBody => Field("resultOriginalBody") is { Kind: not JsonKind060.Null } __v2 ? new SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1(__v2, Lifetime) : null; public float resultRetryRemaining => Field("resultRetryRemaining").AsSingle(); public ulong randomState => Field("randomState").AsUInt64Decimal();

}

public sealed class SaveData0_ArenaRun_scores_items : FrozenSaveDto060
{
    public SaveData0_ArenaRun_scores_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaRun/properties/scores/items", value, lifetime) { }
    /// <summary>
    /// Score rows use AsInt32, so points, kills and deaths are limited to the int range; values
    /// outside it are left to AsInt32 to handle.
    /// </summary>
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString()); public int points => Field("points").AsInt32(); public int kills => Field("kills").AsInt32(); public int deaths => Field("deaths").AsInt32();

}

public sealed class SaveData0_ArenaScore : FrozenSaveDto060
{
    public SaveData0_ArenaScore(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaScore", value, lifetime) { }
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString()); public int points => Field("points").AsInt32(); public int kills => Field("kills").AsInt32(); public int deaths => Field("deaths").AsInt32();

}

public sealed class SaveData0_ArenaRun_timings_items : FrozenSaveDto060
{
    public SaveData0_ArenaRun_timings_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaRun/properties/timings/items", value, lifetime) { }
    /// <summary>
    /// deathPoint is always wrapped, even when the stored value is null, so reading x or y is where
    /// a Null surfaces, not this getter.
    /// </summary>
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString()); public float respawnRemaining => Field("respawnRemaining").AsSingle(); public float protectionRemaining => Field("protectionRemaining").AsSingle(); public float spawnWaitingAge => Field("spawnWaitingAge").AsSingle(); public SaveData0_ArenaSeatTiming_deathPoint deathPoint => new SaveData0_ArenaSeatTiming_deathPoint(Field("deathPoint"), Lifetime); public int lastPortal => Field("lastPortal").AsInt32();

}

public sealed class SaveData0_ArenaSeatTiming : FrozenSaveDto060
{
    public SaveData0_ArenaSeatTiming(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaSeatTiming", value, lifetime) { }
    public System.Guid participantId => ContractDomains060.Uuid(Field("participantId").AsString()); public float respawnRemaining => Field("respawnRemaining").AsSingle(); public float protectionRemaining => Field("protectionRemaining").AsSingle(); public float spawnWaitingAge => Field("spawnWaitingAge").AsSingle(); public SaveData0_ArenaSeatTiming_deathPoint deathPoint => new SaveData0_ArenaSeatTiming_deathPoint(Field("deathPoint"), Lifetime); public int lastPortal => Field("lastPortal").AsInt32();

}

public sealed class SaveData0_ArenaSeatTiming_deathPoint : FrozenSaveDto060
{
    public SaveData0_ArenaSeatTiming_deathPoint(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaSeatTiming/properties/deathPoint", value, lifetime) { }
    public float x => Field("x").AsSingle(); public float y => Field("y").AsSingle();

}

public sealed class SaveData0_ArenaRun_portals_items : FrozenSaveDto060
{
    public SaveData0_ArenaRun_portals_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaRun/properties/portals/items", value, lifetime) { }
    public float x => Field("x").AsSingle(); public float y => Field("y").AsSingle();

}

/// <summary>
/// Describes a stored body by its blob id, format reference, SHA-256 string and byte count.
/// byteCount is an int, so sizes are limited to the int range.
/// </summary>
public sealed class SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1 : FrozenSaveDto060
{
    public SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ArenaRun/properties/resultOriginalBody/anyOf/1", value, lifetime) { }
    public System.Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString()); public string formatRef => Field("formatRef").AsString(); public string sha256 => Field("sha256").AsString(); public int byteCount => Field("byteCount").AsInt32();

}

/// <summary>
/// kind is read as a plain string; nothing here checks that it matches this branch.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch4 : FrozenSaveDto060
{
    public SaveData0_RunPart_oneOf_Branch4(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/4", value, lifetime) { }
    public string kind => Field("kind").AsString(); public SaveData0_RunPart_oneOf_Branch4_state state => new SaveData0_RunPart_oneOf_Branch4_state(Field("state"), Lifetime);

}

public sealed class SaveData0_RunPart_oneOf_Branch4_state : FrozenSaveDto060
{
    public SaveData0_RunPart_oneOf_Branch4_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/4/properties/state", value, lifetime) { }
    /// <summary>
    /// Same shape as SaveData0_ArenaRun and the branch 3 state. mapRevision and randomState are
    /// read with the Decimal variants (AsInt64Decimal, AsUInt64Decimal) rather than as plain JSON
    /// numbers, so both are stored in the form those readers accept.
    /// </summary>
    public System.Guid matchId => ContractDomains060.Uuid(Field("matchId").AsString()); public string mapHash => Field("mapHash").AsString(); public long mapRevision => Field("mapRevision").AsInt64Decimal(); public float elapsedSeconds => Field("elapsedSeconds").AsSingle(); public System.Nullable<float> remainingSeconds => Field("remainingSeconds") is { Kind: not JsonKind060.Null } __v ? __v.AsSingle() : null; public bool ended => Field("ended").AsBoolean(); public bool training => Field("training").AsBoolean(); public bool rosterChanged => Field("rosterChanged").AsBoolean(); public IReadOnlyList<SaveData0_ArenaRun_scores_items> scores => new SaveMappedList060<SaveData0_ArenaRun_scores_items>(Field("scores").Items, x => new SaveData0_ArenaRun_scores_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_timings_items> timings => new SaveMappedList060<SaveData0_ArenaRun_timings_items>(Field("timings").Items, x => new SaveData0_ArenaRun_timings_items(x, Lifetime)); public IReadOnlyList<SaveData0_ArenaRun_portals_items> portals => new SaveMappedList060<SaveData0_ArenaRun_portals_items>(Field("portals").Items, x => new SaveData0_ArenaRun_portals_items(x, Lifetime)); public IReadOnlyList<string> deathReceipts => new SaveMappedList060<string>(Field("deathReceipts").Items, x => x.AsString()); public System.Nullable<System.Guid> resultOriginalOperation => Field("resultOriginalOperation") is { Kind: not JsonKind060.Null } __v1 ? ContractDomains060.Uuid(__v1.AsString()) : null; public SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1 resultOriginalBody => Field("resultOriginalBody") is { Kind: not JsonKind060.Null } __v2 ? new SaveData0_ArenaRun_resultOriginalBody_anyOf_Branch1(__v2, Lifetime) : null; public float resultRetryRemaining => Field("resultRetryRemaining").AsSingle(); public ulong randomState => Field("randomState").AsUInt64Decimal()
        ;
}

/// <summary>
/// kind is read as a plain string; nothing here checks that it matches this branch.
/// </summary>
public sealed class SaveData0_RunPart_oneOf_Branch5 : FrozenSaveDto060
{
    public SaveData0_RunPart_oneOf_Branch5(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/5", value, lifetime) { }
    public string kind => Field("kind").AsString(); public SaveData0_RunPart_oneOf_Branch5_state state => new SaveData0_RunPart_oneOf_Branch5_state(Field("state"), Lifetime);

}

public sealed class SaveData0_RunPart_oneOf_Branch5_state : FrozenSaveDto060
{
    public SaveData0_RunPart_oneOf_Branch5_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/5/properties/state", value, lifetime) { }
    /// <summary>
    /// Field set matches SaveData0_EditorRun exactly; content is always wrapped, so an absent
    /// content object only shows up when its members are read.
    /// </summary>
    public System.Guid testId => ContractDomains060.Uuid(Field("testId").AsString()); public SaveData0_EditorRun_content content => new SaveData0_EditorRun_content(Field("content"), Lifetime); public int activeCheckpoint => Field("activeCheckpoint").AsInt32(); public int kills => Field("kills").AsInt32(); public int rescued => Field("rescued").AsInt32(); public bool bossDead => Field("bossDead").AsBoolean(); public bool portalClosed => Field("portalClosed").AsBoolean(); public bool won => Field("won").AsBoolean(); public float extractionRemaining => Field("extractionRemaining").AsSingle(); public float defeatPresentationRemaining => Field("defeatPresentationRemaining").AsSingle(); public bool playing => Field("playing").AsBoolean(); public bool noProgression => Field("noProgression").AsBoolean();

}

/// <summary>
/// Editor test run view: content reference, checkpoint, counters and end-of-run flags.
/// </summary>
public sealed class SaveData0_EditorRun : FrozenSaveDto060
{
    public SaveData0_EditorRun(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorRun", value, lifetime) { }
    public System.Guid testId => ContractDomains060.Uuid(Field("testId").AsString()); public SaveData0_EditorRun_content content => new SaveData0_EditorRun_content(Field("content"), Lifetime); public int activeCheckpoint => Field("activeCheckpoint").AsInt32(); public int kills => Field("kills").AsInt32(); public int rescued => Field("rescued").AsInt32(); public bool bossDead => Field("bossDead").AsBoolean(); public bool portalClosed => Field("portalClosed").AsBoolean(); public bool won => Field("won").AsBoolean(); public float extractionRemaining => Field("extractionRemaining").AsSingle(); public float defeatPresentationRemaining => Field("defeatPresentationRemaining").AsSingle(); public bool playing => Field("playing").AsBoolean(); public bool noProgression => Field("noProgression").AsBoolean();

}

public sealed class SaveData0_EditorRun_content : FrozenSaveDto060
{
    public SaveData0_EditorRun_content(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorRun/properties/content", value, lifetime) { }
    /// <summary>
    /// customMapId is the only optional member; it returns null when the stored Kind is Null, while
    /// sourceMapId and the fingerprint and version strings are converted without a null check.
    /// </summary>
    public System.Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString()); public string sha256 => Field("sha256").AsString(); public string schemaRef => Field("schemaRef").AsString(); public string schemaSha256 => Field("schemaSha256").AsString(); public int byteCount => Field("byteCount").AsInt32(); public string sourceMapId => Field("sourceMapId").AsString(); public string customMapId => Field("customMapId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null; public string sourceFingerprint => Field("sourceFingerprint").AsString(); public string geometryVersion => Field("geometryVersion").AsString(); public string geometryFingerprint => Field("geometryFingerprint").AsString();

}

public sealed class SaveData0_SavedContact : FrozenSaveDto060
{
    public SaveData0_SavedContact(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedContact", value, lifetime) { }
    /// <summary>
    /// knownEquipmentOwnerId, catalogId and observedVelocity return null for a Null field; position
    /// is always wrapped. The timing members are plain floats here with no unit conversion.
    /// </summary>
    public string contactId => Field("contactId").AsString(); public string knownEquipmentOwnerId => Field("knownEquipmentOwnerId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null; public string catalogId => Field("catalogId") is { Kind: not JsonKind060.Null } __v1 ? __v1.AsString() : null; public string relation => Field("relation").AsString(); public SaveData0_SavedContact_position position => new SaveData0_SavedContact_position(Field("position"), Lifetime); public SaveData0_SavedContact_observedVelocity_anyOf_Branch1 observedVelocity => Field("observedVelocity") is { Kind: not JsonKind060.Null } __v2 ? new SaveData0_SavedContact_observedVelocity_anyOf_Branch1(__v2, Lifetime) : null; public string source => Field("source").AsString(); public float confidence => Field("confidence").AsSingle(); public float uncertaintyRadius => Field("uncertaintyRadius").AsSingle(); public float observedAgeSeconds => Field("observedAgeSeconds").AsSingle(); public float expiresRemainingSeconds => Field("expiresRemainingSeconds").AsSingle();

}

public sealed class SaveData0_SavedContact_position : FrozenSaveDto060
{
    public SaveData0_SavedContact_position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedContact/properties/position", value, lifetime) { }
    public float x => Field("x").AsSingle(); public float y => Field("y").AsSingle();

}

/// <summary>
/// Only present when observedVelocity is not Null.
/// </summary>
public sealed class SaveData0_SavedContact_observedVelocity_anyOf_Branch1 : FrozenSaveDto060
{
    public SaveData0_SavedContact_observedVelocity_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedContact/properties/observedVelocity/anyOf/1", value, lifetime) { }
    public float x => Field("x").AsSingle(); public float y => Field("y").AsSingle();

}

public sealed class SaveData0_SavedAction : FrozenSaveDto060
{
    public SaveData0_SavedAction(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedAction", value, lifetime) { }
    /// <summary>
    /// reacquireResourceId and committedNativeContinuation are the only members mapped to null;
    /// originalBody, deadlineRemaining and target are always wrapped, whatever Kind their stored
    /// value has.
    /// </summary>
    public string actionId => Field("actionId").AsString(); public string strategyId => Field("strategyId").AsString(); public string scenarioId => Field("scenarioId").AsString(); public string actionKind => Field("actionKind").AsString(); public string capabilityRef => Field("capabilityRef").AsString(); public string missionRef => Field("missionRef").AsString(); public string profileRef => Field("profileRef").AsString(); public SaveData0_SavedAction_originalBody originalBody => new SaveData0_SavedAction_originalBody(Field("originalBody"), Lifetime); public string requestFingerprint => Field("requestFingerprint").AsString(); public SaveData0_SavedAction_deadlineRemaining deadlineRemaining => new SaveData0_SavedAction_deadlineRemaining(Field("deadlineRemaining"), Lifetime); public string interruptPolicy => Field("interruptPolicy").AsString(); public string reacquireResourceId => Field("reacquireResourceId") is { Kind: not JsonKind060.Null } __v ? __v.AsString() : null; public string committedNativeStage => Field("committedNativeStage").AsString(); public IReadOnlyList<string> committedEffectReceiptIds => new SaveMappedList060<string>(Field("committedEffectReceiptIds").Items, x => x.AsString()); public SaveData0_SavedAction_target target => new SaveData0_SavedAction_target(Field("target"), Lifetime); public SaveData0_SavedAction_committedNativeContinuation_anyOf_Branch1 committedNativeContinuation => Field("committedNativeContinuation") is { Kind: not JsonKind060.Null } __v1 ? new SaveData0_SavedAction_committedNativeContinuation_anyOf_Branch1(__v1, Lifetime) : null;

}

/// <summary>
/// Same field set as the resultOriginalBody branch, but the two are separate types.
/// </summary>
public sealed class SaveData0_SavedAction_originalBody : FrozenSaveDto060
{
    public SaveData0_SavedAction_originalBody(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedAction/properties/originalBody", value, lifetime) { }
    public System.Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString()); public string formatRef => Field("formatRef").AsString(); public string sha256 => Field("sha256").AsString(); public int byteCount => Field("byteCount").AsInt32();

}
