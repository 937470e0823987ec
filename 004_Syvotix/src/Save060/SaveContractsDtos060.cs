/*
 * Typed, read-only views over save data held as JsonValue060 trees, with one class per location in
 * two schema documents, doc5 and doc6. Each constructor passes its schema location string, the
 * value and an optional SaveDtoLease060 to FrozenSaveDto060. Each property looks up a named field
 * each time it is read, then either converts it with AsString, AsInt32, AsUInt32, AsSingle or
 * AsBoolean or wraps it in another class from this file. Nested wrappers and list elements receive
 * the parent's Lifetime, so every view reached from one root shares that root's lease.
 */
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of the then part of Participant's allOf entry 3 in doc6. Every field here is read
    /// through OptionalField, so an absent field yields null. ownerId, publicActorId,
    /// equipmentUserId, nativeBodyBlob, botContinuationBlob and humanPreferences come back as the
    /// raw JsonValue060 with no conversion, so callers must check the kind themselves. life returns
    /// 0 when absent, which means a missing life and a stored 0 read the same. A present value goes
    /// to AsInt32 with the full int range as its bounds.
    /// </summary>
    public sealed class SaveData6_Participant_allOf_Branch3_then : FrozenSaveDto060 { public SaveData6_Participant_allOf_Branch3_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/Participant/allOf/3/then", value, lifetime, false) { } public string presence { get { var value = OptionalField("presence"); return value == null ? null : value.AsString(); } } public Syvotix.Contracts060.JsonValue060 ownerId { get { var value = OptionalField("ownerId"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 publicActorId { get { var value = OptionalField("publicActorId"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 equipmentUserId { get { var value = OptionalField("equipmentUserId"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 nativeBodyBlob { get { var value = OptionalField("nativeBodyBlob"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 botContinuationBlob { get { var value = OptionalField("botContinuationBlob"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 humanPreferences { get { var value = OptionalField("humanPreferences"); return value == null ? null : value; } } public int life { get { var value = OptionalField("life"); return value == null ? 0 : value.AsInt32(int.MinValue, int.MaxValue); } } }
    /// <summary>
    /// View of the if part of Participant's allOf entry 4. It carries only memberKind, read through
    /// OptionalField, so an absent field gives null rather than a string.
    /// </summary>
    public sealed class SaveData6_Participant_allOf_Branch4_if : FrozenSaveDto060 { public SaveData6_Participant_allOf_Branch4_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/Participant/allOf/4/if", value, lifetime, false) { } public string memberKind { get { var value = OptionalField("memberKind"); return value == null ? null : value.AsString(); } } }
    /// <summary>
    /// View of the then part of Participant's allOf entry 4. botRuntimeState is optional: absent
    /// gives null. When present, each read constructs a new wrapper over the value with this
    /// object's Lifetime, so two reads return different instances for the same JSON.
    /// </summary>
    public sealed class SaveData6_Participant_allOf_Branch4_then : FrozenSaveDto060 { public SaveData6_Participant_allOf_Branch4_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/Participant/allOf/4/then", value, lifetime, false) { } public SaveData6_Participant_allOf_Branch4_then_botRuntimeState botRuntimeState { get { var value = OptionalField("botRuntimeState"); return value == null ? null : new SaveData6_Participant_allOf_Branch4_then_botRuntimeState(value, Lifetime); } } }
    /// <summary>
    /// Inline botRuntimeState object under Participant in doc6. It has the same members and
    /// conversions as SaveData5_BotRuntimeState but is a separate type with its own schema
    /// location, so one cannot be passed where the other is expected. Its nested members reuse the
    /// doc5 types. strategyId, currentAction and nativeContinuationRef return null both when Field
    /// gives null and when the stored value is JSON null. Each list property builds a new
    /// SaveMappedList060 over the field's Items on every read, using a projection that wraps or
    /// converts each element with this Lifetime.
    /// </summary>
    public sealed class SaveData6_Participant_allOf_Branch4_then_botRuntimeState : FrozenSaveDto060 { public SaveData6_Participant_allOf_Branch4_then_botRuntimeState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/Participant/allOf/4/then/properties/botRuntimeState", value, lifetime, false) { } public string stateId { get { return Field("stateId").AsString(); } } public SaveData5_BotRuntimeState_sourceBinding sourceBinding { get { return new SaveData5_BotRuntimeState_sourceBinding(Field("sourceBinding"), Lifetime); } } public uint captureTick { get { return Field("captureTick").AsUInt32(0, uint.MaxValue); } } public string profileRef { get { return Field("profileRef").AsString(); } } public string contentRef { get { return Field("contentRef").AsString(); } } public SaveData5_BotRuntimeState_spaceAtCapture spaceAtCapture { get { return new SaveData5_BotRuntimeState_spaceAtCapture(Field("spaceAtCapture"), Lifetime); } } public string strategyId { get { var value = Field("strategyId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public SaveData5_BotRuntimeState_currentAction_anyOf_Branch0 currentAction { get { var value = Field("currentAction"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_BotRuntimeState_currentAction_anyOf_Branch0(value, Lifetime); } } public SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0 nativeContinuationRef { get { var value = Field("nativeContinuationRef"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0(value, Lifetime); } } public string restorePolicy { get { return Field("restorePolicy").AsString(); } } public IReadOnlyList<SaveData5_BotRuntimeState_contacts_items> contacts { get { return new SaveMappedList060<SaveData5_BotRuntimeState_contacts_items>(Field("contacts").Items, x => new SaveData5_BotRuntimeState_contacts_items(x, Lifetime)); } } public IReadOnlyList<SaveData5_BotRuntimeState_history_items> history { get { return new SaveMappedList060<SaveData5_BotRuntimeState_history_items>(Field("history").Items, x => new SaveData5_BotRuntimeState_history_items(x, Lifetime)); } } public IReadOnlyList<SaveData5_BotRuntimeState_timers_items> timers { get { return new SaveMappedList060<SaveData5_BotRuntimeState_timers_items>(Field("timers").Items, x => new SaveData5_BotRuntimeState_timers_items(x, Lifetime)); } } public string randomState { get { return Field("randomState").AsString(); } } public IReadOnlyList<string> consumedEdgeIds { get { return new SaveMappedList060<string>(Field("consumedEdgeIds").Items, x => x.AsString()); } } }
    /// <summary>
    /// View of doc5's BotRuntimeState definition, the root from which the action, binding, timer
    /// and blob views below are reached. Reading state.currentAction.target.position.x walks four
    /// wrappers. Each is constructed during that read and shares state's lease. currentAction
    /// yields null at the first step if the stored value is JSON null. captureTick is bounded to 0
    /// through uint.MaxValue, so a negative stored number is outside its range. consumedEdgeIds
    /// maps each element with AsString.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState : FrozenSaveDto060 { public SaveData5_BotRuntimeState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BotRuntimeState", value, lifetime, false) { } public string stateId { get { return Field("stateId").AsString(); } } public SaveData5_BotRuntimeState_sourceBinding sourceBinding { get { return new SaveData5_BotRuntimeState_sourceBinding(Field("sourceBinding"), Lifetime); } } public uint captureTick { get { return Field("captureTick").AsUInt32(0, uint.MaxValue); } } public string profileRef { get { return Field("profileRef").AsString(); } } public string contentRef { get { return Field("contentRef").AsString(); } } public SaveData5_BotRuntimeState_spaceAtCapture spaceAtCapture { get { return new SaveData5_BotRuntimeState_spaceAtCapture(Field("spaceAtCapture"), Lifetime); } } public string strategyId { get { var value = Field("strategyId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public SaveData5_BotRuntimeState_currentAction_anyOf_Branch0 currentAction { get { var value = Field("currentAction"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_BotRuntimeState_currentAction_anyOf_Branch0(value, Lifetime); } } public SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0 nativeContinuationRef { get { var value = Field("nativeContinuationRef"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0(value, Lifetime); } } public string restorePolicy { get { return Field("restorePolicy").AsString(); } } public IReadOnlyList<SaveData5_BotRuntimeState_contacts_items> contacts { get { return new SaveMappedList060<SaveData5_BotRuntimeState_contacts_items>(Field("contacts").Items, x => new SaveData5_BotRuntimeState_contacts_items(x, Lifetime)); } } public IReadOnlyList<SaveData5_BotRuntimeState_history_items> history { get { return new SaveMappedList060<SaveData5_BotRuntimeState_history_items>(Field("history").Items, x => new SaveData5_BotRuntimeState_history_items(x, Lifetime)); } } public IReadOnlyList<SaveData5_BotRuntimeState_timers_items> timers { get { return new SaveMappedList060<SaveData5_BotRuntimeState_timers_items>(Field("timers").Items, x => new SaveData5_BotRuntimeState_timers_items(x, Lifetime)); } } public string randomState { get { return Field("randomState").AsString(); } } public IReadOnlyList<string> consumedEdgeIds { get { return new SaveMappedList060<string>(Field("consumedEdgeIds").Items, x => x.AsString()); } } }
    /// <summary>
    /// Inline sourceBinding object of BotRuntimeState, with eight required fields. generation is
    /// signed with the full int range. levelEpoch and life are unsigned, with a lower bound of 0.
    /// For example, a stored -1 is inside generation's bounds but below the bound passed for
    /// levelEpoch or life. worldKey, roomId and sourceEpoch stay as strings.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_sourceBinding : FrozenSaveDto060 { public SaveData5_BotRuntimeState_sourceBinding(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/sourceBinding", value, lifetime, false) { } public string simulationId { get { return Field("simulationId").AsString(); } } public string worldKey { get { return Field("worldKey").AsString(); } } public string actorInstanceId { get { return Field("actorInstanceId").AsString(); } } public string roomId { get { return Field("roomId").AsString(); } } public int generation { get { return Field("generation").AsInt32(int.MinValue, int.MaxValue); } } public uint levelEpoch { get { return Field("levelEpoch").AsUInt32(0, uint.MaxValue); } } public uint life { get { return Field("life").AsUInt32(0, uint.MaxValue); } } public string sourceEpoch { get { return Field("sourceEpoch").AsString(); } } }
    /// <summary>
    /// View of doc5's SavedBinding definition, with the same fields and bounds as the inline
    /// sourceBinding object. The two classes share no code, so editing one leaves the other as it
    /// was.
    /// </summary>
    public sealed class SaveData5_SavedBinding : FrozenSaveDto060 { public SaveData5_SavedBinding(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedBinding", value, lifetime, false) { } public string simulationId { get { return Field("simulationId").AsString(); } } public string worldKey { get { return Field("worldKey").AsString(); } } public string actorInstanceId { get { return Field("actorInstanceId").AsString(); } } public string roomId { get { return Field("roomId").AsString(); } } public int generation { get { return Field("generation").AsInt32(int.MinValue, int.MaxValue); } } public uint levelEpoch { get { return Field("levelEpoch").AsUInt32(0, uint.MaxValue); } } public uint life { get { return Field("life").AsUInt32(0, uint.MaxValue); } } public string sourceEpoch { get { return Field("sourceEpoch").AsString(); } } }
    /// <summary>
    /// Inline spaceAtCapture object of BotRuntimeState: three required strings. terrainRevision and
    /// originRevision are returned as strings without any parsing.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_spaceAtCapture : FrozenSaveDto060 { public SaveData5_BotRuntimeState_spaceAtCapture(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/spaceAtCapture", value, lifetime, false) { } public string worldKey { get { return Field("worldKey").AsString(); } } public string terrainRevision { get { return Field("terrainRevision").AsString(); } } public string originRevision { get { return Field("originRevision").AsString(); } } }
    /// <summary>
    /// View of doc5's SpaceStamp definition, with the same three required strings as
    /// spaceAtCapture, held as a separate type.
    /// </summary>
    public sealed class SaveData5_SpaceStamp : FrozenSaveDto060 { public SaveData5_SpaceStamp(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SpaceStamp", value, lifetime, false) { } public string worldKey { get { return Field("worldKey").AsString(); } } public string terrainRevision { get { return Field("terrainRevision").AsString(); } } public string originRevision { get { return Field("originRevision").AsString(); } } }
    /// <summary>
    /// Non-null branch of BotRuntimeState.currentAction. The parent returns null for a stored JSON
    /// null and builds this view otherwise. strategyId is required here, while
    /// BotRuntimeState.strategyId may be null. capabilityId and reacquireResourceId are the only
    /// nullable strings. target, originalBody and deadlineRemaining are required objects, each
    /// wrapped anew on every read. committedEffectReceiptIds maps each element with AsString.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_currentAction_anyOf_Branch0 : FrozenSaveDto060 { public SaveData5_BotRuntimeState_currentAction_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/currentAction/anyOf/0", value, lifetime, false) { } public string actionId { get { return Field("actionId").AsString(); } } public string strategyId { get { return Field("strategyId").AsString(); } } public string scenarioId { get { return Field("scenarioId").AsString(); } } public string actionKind { get { return Field("actionKind").AsString(); } } public SaveData5_SavedAction_target target { get { return new SaveData5_SavedAction_target(Field("target"), Lifetime); } } public string capabilityId { get { var value = Field("capabilityId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public string capabilityRef { get { return Field("capabilityRef").AsString(); } } public string missionRef { get { return Field("missionRef").AsString(); } } public string profileRef { get { return Field("profileRef").AsString(); } } public string interruptPolicy { get { return Field("interruptPolicy").AsString(); } } public string requestFingerprint { get { return Field("requestFingerprint").AsString(); } } public SaveData5_SavedAction_originalBody originalBody { get { return new SaveData5_SavedAction_originalBody(Field("originalBody"), Lifetime); } } public SaveData5_SavedAction_deadlineRemaining deadlineRemaining { get { return new SaveData5_SavedAction_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } } public string reacquireResourceId { get { var value = Field("reacquireResourceId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public string committedNativeStage { get { return Field("committedNativeStage").AsString(); } } public IReadOnlyList<string> committedEffectReceiptIds { get { return new SaveMappedList060<string>(Field("committedEffectReceiptIds").Items, x => x.AsString()); } } }
    /// <summary>
    /// View of doc5's SavedAction definition. Its members, nullability and nested types match the
    /// currentAction branch one for one, but as a distinct class.
    /// </summary>
    public sealed class SaveData5_SavedAction : FrozenSaveDto060 { public SaveData5_SavedAction(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedAction", value, lifetime, false) { } public string actionId { get { return Field("actionId").AsString(); } } public string strategyId { get { return Field("strategyId").AsString(); } } public string scenarioId { get { return Field("scenarioId").AsString(); } } public string actionKind { get { return Field("actionKind").AsString(); } } public SaveData5_SavedAction_target target { get { return new SaveData5_SavedAction_target(Field("target"), Lifetime); } } public string capabilityId { get { var value = Field("capabilityId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public string capabilityRef { get { return Field("capabilityRef").AsString(); } } public string missionRef { get { return Field("missionRef").AsString(); } } public string profileRef { get { return Field("profileRef").AsString(); } } public string interruptPolicy { get { return Field("interruptPolicy").AsString(); } } public string requestFingerprint { get { return Field("requestFingerprint").AsString(); } } public SaveData5_SavedAction_originalBody originalBody { get { return new SaveData5_SavedAction_originalBody(Field("originalBody"), Lifetime); } } public SaveData5_SavedAction_deadlineRemaining deadlineRemaining { get { return new SaveData5_SavedAction_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } } public string reacquireResourceId { get { var value = Field("reacquireResourceId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public string committedNativeStage { get { return Field("committedNativeStage").AsString(); } } public IReadOnlyList<string> committedEffectReceiptIds { get { return new SaveMappedList060<string>(Field("committedEffectReceiptIds").Items, x => x.AsString()); } } }
    /// <summary>
    /// Inline target object of SavedAction. kind is required. position and referenceId are
    /// nullable, and each is read independently, so this class does not enforce which of them is
    /// set for a given kind. radius is a required single bounded by float.MinValue and
    /// float.MaxValue. position is wrapped as SaveData5_Target_position_anyOf_Branch0.
    /// </summary>
    public sealed class SaveData5_SavedAction_target : FrozenSaveDto060 { public SaveData5_SavedAction_target(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedAction/properties/target", value, lifetime, false) { } public string kind { get { return Field("kind").AsString(); } } public SaveData5_Target_position_anyOf_Branch0 position { get { var value = Field("position"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_Target_position_anyOf_Branch0(value, Lifetime); } } public string referenceId { get { var value = Field("referenceId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public float radius { get { return Field("radius").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// View of doc5's Target definition, with the same shape as SavedAction's target. The per-kind
    /// rules in Target's allOf entries have their own classes below, and this class does not check
    /// them.
    /// </summary>
    public sealed class SaveData5_Target : FrozenSaveDto060 { public SaveData5_Target(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target", value, lifetime, false) { } public string kind { get { return Field("kind").AsString(); } } public SaveData5_Target_position_anyOf_Branch0 position { get { var value = Field("position"); return value == null || value.Kind == JsonKind060.Null ? null : new SaveData5_Target_position_anyOf_Branch0(value, Lifetime); } } public string referenceId { get { var value = Field("referenceId"); return value == null || value.Kind == JsonKind060.Null ? null : value.AsString(); } } public float radius { get { return Field("radius").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// If part of Target's allOf entry 0. It holds only kind, read through OptionalField, so an
    /// absent kind gives null.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch0_if : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch0_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/0/if", value, lifetime, false) { } public string kind { get { var value = OptionalField("kind"); return value == null ? null : value.AsString(); } } }
    /// <summary>
    /// Then part of Target's allOf entry 0. position and referenceId are optional and returned as
    /// raw JsonValue060. radius is read with AsInt32 and returns 0 when absent, while Target.radius
    /// reads the same field name with AsSingle. The two views therefore convert one JSON field
    /// through different calls and need not give the same number.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch0_then : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch0_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/0/then", value, lifetime, false) { } public Syvotix.Contracts060.JsonValue060 position { get { var value = OptionalField("position"); return value == null ? null : value; } } public Syvotix.Contracts060.JsonValue060 referenceId { get { var value = OptionalField("referenceId"); return value == null ? null : value; } } public int radius { get { var value = OptionalField("radius"); return value == null ? 0 : value.AsInt32(int.MinValue, int.MaxValue); } } }
    /// <summary>
    /// If part of Target's allOf entry 1. It holds only kind, optional, with null when absent.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch1_if : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch1_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/1/if", value, lifetime, false) { } public string kind { get { var value = OptionalField("kind"); return value == null ? null : value.AsString(); } } }
    /// <summary>
    /// Then part of Target's allOf entry 1. position is optional and, when present, is wrapped in
    /// its own nested class with this Lifetime. referenceId is optional and returned raw.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch1_then : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch1_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/1/then", value, lifetime, false) { } public SaveData5_Target_allOf_Branch1_then_position position { get { var value = OptionalField("position"); return value == null ? null : new SaveData5_Target_allOf_Branch1_then_position(value, Lifetime); } } public Syvotix.Contracts060.JsonValue060 referenceId { get { var value = OptionalField("referenceId"); return value == null ? null : value; } } }
    /// <summary>
    /// Inline position object in Target's allOf entry 1. The enclosing position is optional, but
    /// once it is present, x and y are both required and read as singles over the full finite float
    /// range.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch1_then_position : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch1_then_position(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/1/then/properties/position", value, lifetime, false) { } public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } } public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// View of doc5's Vec2 definition: required x and y singles with the same bounds as the other
    /// position classes.
    /// </summary>
    public sealed class SaveData5_Vec2 : FrozenSaveDto060 { public SaveData5_Vec2(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Vec2", value, lifetime, false) { } public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } } public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// If part of Target's allOf entry 2. It holds only kind, optional, with null when absent.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch2_if : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch2_if(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/2/if", value, lifetime, false) { } public string kind { get { var value = OptionalField("kind"); return value == null ? null : value.AsString(); } } }
    /// <summary>
    /// Then part of Target's allOf entry 2. Unlike entries 0 and 1, referenceId here is converted
    /// with AsString when present rather than returned raw. Absent gives null.
    /// </summary>
    public sealed class SaveData5_Target_allOf_Branch2_then : FrozenSaveDto060 { public SaveData5_Target_allOf_Branch2_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/allOf/2/then", value, lifetime, false) { } public string referenceId { get { var value = OptionalField("referenceId"); return value == null ? null : value.AsString(); } } }
    /// <summary>
    /// Non-null branch of a Target position. Both Target.position and
    /// SaveData5_SavedAction_target.position build this class when the stored value is not JSON
    /// null. x and y are required singles.
    /// </summary>
    public sealed class SaveData5_Target_position_anyOf_Branch0 : FrozenSaveDto060 { public SaveData5_Target_position_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/Target/properties/position/anyOf/0", value, lifetime, false) { } public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } } public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// Inline originalBody object of SavedAction, with five required fields. sha256 is returned as
    /// a string with no length or format check in this class. byteCount is bounded by the full int
    /// range, so these bounds do not exclude negative counts. required is converted with AsBoolean.
    /// </summary>
    public sealed class SaveData5_SavedAction_originalBody : FrozenSaveDto060 { public SaveData5_SavedAction_originalBody(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedAction/properties/originalBody", value, lifetime, false) { } public string blobId { get { return Field("blobId").AsString(); } } public string formatRef { get { return Field("formatRef").AsString(); } } public string sha256 { get { return Field("sha256").AsString(); } } public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } } public bool required { get { return Field("required").AsBoolean(); } } }
    /// <summary>
    /// View of doc5's RequiredBlobRef definition. Its fields and bounds are identical to
    /// originalBody's, but it is a separate type.
    /// </summary>
    public sealed class SaveData5_RequiredBlobRef : FrozenSaveDto060 { public SaveData5_RequiredBlobRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/RequiredBlobRef", value, lifetime, false) { } public string blobId { get { return Field("blobId").AsString(); } } public string formatRef { get { return Field("formatRef").AsString(); } } public string sha256 { get { return Field("sha256").AsString(); } } public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } } public bool required { get { return Field("required").AsBoolean(); } } }
    /// <summary>
    /// Inline deadlineRemaining object of SavedAction: timerId and domain as strings, plus
    /// remainingSeconds as a single. The bounds float.MinValue through float.MaxValue do not
    /// exclude negative seconds.
    /// </summary>
    public sealed class SaveData5_SavedAction_deadlineRemaining : FrozenSaveDto060 { public SaveData5_SavedAction_deadlineRemaining(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedAction/properties/deadlineRemaining", value, lifetime, false) { } public string timerId { get { return Field("timerId").AsString(); } } public string domain { get { return Field("domain").AsString(); } } public float remainingSeconds { get { return Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// View of doc5's SavedTimer definition, with the same three fields as deadlineRemaining.
    /// BotRuntimeState.timers maps its elements to SaveData5_BotRuntimeState_timers_items, not to
    /// this class.
    /// </summary>
    public sealed class SaveData5_SavedTimer : FrozenSaveDto060 { public SaveData5_SavedTimer(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/SavedTimer", value, lifetime, false) { } public string timerId { get { return Field("timerId").AsString(); } } public string domain { get { return Field("domain").AsString(); } } public float remainingSeconds { get { return Field("remainingSeconds").AsSingle(float.MinValue, float.MaxValue); } } }
    /// <summary>
    /// Non-null branch of BotRuntimeState.nativeContinuationRef. The parent returns null for JSON
    /// null and otherwise builds this view, whose five blob fields are all required.
    /// </summary>
    public sealed class SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0 : FrozenSaveDto060 { public SaveData5_BotRuntimeState_nativeContinuationRef_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BotRuntimeState/properties/nativeContinuationRef/anyOf/0", value, lifetime, false) { } public string blobId { get { return Field("blobId").AsString(); } } public string formatRef { get { return Field("formatRef").AsString(); } } public string sha256 { get { return Field("sha256").AsString(); } } public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } } public bool required { get { return Field("required").AsBoolean(); } } }
    /// <summary>
    /// View of doc5's BlobRef definition. Its field set and bounds match RequiredBlobRef and the
    /// two inline blob objects, while the schema location passed to the base differs.
    /// </summary>
    public sealed class SaveData5_BlobRef : FrozenSaveDto060 { public SaveData5_BlobRef(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc5#/$defs/BlobRef", value, lifetime, false) { } public string blobId { get { return Field("blobId").AsString(); } } public string formatRef { get { return Field("formatRef").AsString(); } } public string sha256 { get { return Field("sha256").AsString(); } } public int byteCount { get { return Field("byteCount").AsInt32(int.MinValue, int.MaxValue); } } public bool required { get { return Field("required").AsBoolean(); } } }
}
