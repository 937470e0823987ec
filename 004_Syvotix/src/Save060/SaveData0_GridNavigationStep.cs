/*
 * Gives read-only typed views over parsed save JSON. Each sealed class wraps one JsonValue060 node
 * and passes its schema path and lease to FrozenSaveDto060. Its getters look up a key with Field
 * and convert it again on every read. Nested objects come back as new wrappers built from the
 * child node with the same Lifetime, so a tree read from one root shares one lease. Arrays are
 * exposed through SaveMappedList060 with a per-element lambda, and keys that may hold JSON null
 * give a C# null instead of a wrapper.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// Root view of a grid navigation step with three point-shaped children and one flag. start,
    /// target and launch have the same x/y shape but are three distinct classes bound to different
    /// schema paths, so one cannot be passed where another is expected.
    /// </summary>
    public sealed class SaveData0_GridNavigationStep : FrozenSaveDto060
    {
        /// <summary>
        /// The first argument is the schema location this wrapper is bound to. lifetime defaults to
        /// null, so a step can be built without a lease, and whatever is passed here is what every
        /// child getter forwards through Lifetime.
        /// </summary>
        public SaveData0_GridNavigationStep(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigationStep", value, lifetime, false) { }
        /// <summary>
        /// Each read builds a new wrapper from the current "start" node, so two reads give two
        /// different objects that see the same data; compare their x and y values, not the
        /// references.
        /// </summary>
        public SaveData0_GridNavigationStep_start start { get { return new SaveData0_GridNavigationStep_start(Field("start"), Lifetime); } }
        public SaveData0_GridNavigationStep_target target { get { return new SaveData0_GridNavigationStep_target(Field("target"), Lifetime); } }
        public SaveData0_GridNavigationStep_launch launch { get { return new SaveData0_GridNavigationStep_launch(Field("launch"), Lifetime); } }
        /// <summary>
        /// Read straight through AsBoolean with no null check, unlike the nullable getters further
        /// down that test for JsonKind060.Null before converting.
        /// </summary>
        public bool jump { get { return Field("jump").AsBoolean(); } }
    }

    /// <summary>
    /// Wraps only the start point; x and y are converted from the node each time they are read.
    /// </summary>
    public sealed class SaveData0_GridNavigationStep_start : FrozenSaveDto060
    {
        public SaveData0_GridNavigationStep_start(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigationStep/properties/start", value, lifetime, false) { }
        /// <summary>
        /// The bounds passed are the whole float range, so no game-specific range is enforced here;
        /// any limit on coordinates has to be checked by the caller.
        /// </summary>
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Target point of the step, with the same two-float layout as start but its own schema path.
    /// </summary>
    public sealed class SaveData0_GridNavigationStep_target : FrozenSaveDto060
    {
        public SaveData0_GridNavigationStep_target(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigationStep/properties/target", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Launch point of the step, read exactly like start and target.
    /// </summary>
    public sealed class SaveData0_GridNavigationStep_launch : FrozenSaveDto060
    {
        public SaveData0_GridNavigationStep_launch(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigationStep/properties/launch", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// This size pair is bound to the GridNavigation definition, not to GridNavigationStep, even
    /// though it sits beside the step types.
    /// </summary>
    public sealed class SaveData0_GridNavigation_bodySize : FrozenSaveDto060
    {
        public SaveData0_GridNavigation_bodySize(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/GridNavigation/properties/bodySize", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Holds a dash direction as two raw floats. Nothing here normalises the vector or rejects a
    /// zero length, so (0, 0) is returned as stored.
    /// </summary>
    public sealed class SaveData0_InvaderContinuation_dashDirection : FrozenSaveDto060
    {
        public SaveData0_InvaderContinuation_dashDirection(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/InvaderContinuation/properties/dashDirection", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    /// <summary>
    /// Action clock for the invader continuation: one float, a list of effects and a policy string.
    /// </summary>
    public sealed class SaveData0_InvaderContinuation_actionClock : FrozenSaveDto060
    {
        public SaveData0_InvaderContinuation_actionClock(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/InvaderContinuation/properties/actionClock", value, lifetime, false) { }
        public float animationTime { get { return Field("animationTime").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// The element wrapper comes from the ActorActionClock definition, so this clock shares its
        /// effect item type with that definition. The lambda captures Lifetime, so every element
        /// built from the list uses the same lease as this clock.
        /// </summary>
        public IReadOnlyList<SaveData0_ActorActionClock_effects_items> effects { get { return new SaveMappedList060<SaveData0_ActorActionClock_effects_items>(Field("effects").Items, (JsonValue060 x) => new SaveData0_ActorActionClock_effects_items(x, Lifetime)); } }
        /// <summary>
        /// Returned as a raw string with no mapping to an enum, so callers compare against the
        /// stored text, and an unknown value passes through unchanged.
        /// </summary>
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
    }

    /// <summary>
    /// Bound to the third alternative of the registry's oneOf (index 2, counting from zero). The
    /// class does not check that kind matches this branch; it reads whatever string is stored.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch2 : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/2", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// Builds the branch's state wrapper on each read, sharing this object's Lifetime.
        /// </summary>
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2_state state { get { return new SaveData0_NativeContinuationRegistry_oneOf_Branch2_state(Field("state"), Lifetime); } }
    }

    /// <summary>
    /// State for oneOf branch 2. It mixes integers, floats and flags with nested wrappers whose
    /// types come from SaveData3 definitions, so its structure is tied to those classes.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch2_state : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch2_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/2/properties/state", value, lifetime, false) { }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public string BehaviorId { get { return Field("BehaviorId").AsString(); } }
        /// <summary>
        /// Phase is returned as a plain int over the full Int32 range; no check ties it to a known
        /// set of phases.
        /// </summary>
        public int Phase { get { return Field("Phase").AsInt32(int.MinValue, int.MaxValue); } }
        public int Magazine { get { return Field("Magazine").AsInt32(int.MinValue, int.MaxValue); } }
        public int Reserve { get { return Field("Reserve").AsInt32(int.MinValue, int.MaxValue); } }
        public int Capacity { get { return Field("Capacity").AsInt32(int.MinValue, int.MaxValue); } }
        public int ActionHits { get { return Field("ActionHits").AsInt32(int.MinValue, int.MaxValue); } }
        public int PatrolSide { get { return Field("PatrolSide").AsInt32(int.MinValue, int.MaxValue); } }
        public float PhaseRemaining { get { return Field("PhaseRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float SearchRemaining { get { return Field("SearchRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float MemoryRemaining { get { return Field("MemoryRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float PatrolElapsed { get { return Field("PatrolElapsed").AsSingle(float.MinValue, float.MaxValue); } }
        public float ShieldHealth { get { return Field("ShieldHealth").AsSingle(float.MinValue, float.MaxValue); } }
        public float FlightElapsed { get { return Field("FlightElapsed").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Each of LastSeen, Spawn and LockedAim always builds a wrapper, even when the stored node
        /// is null; only Tactical below filters null.
        /// </summary>
        public SaveData3_TargetMvpEnemyActionState_LastSeen LastSeen { get { return new SaveData3_TargetMvpEnemyActionState_LastSeen(Field("LastSeen"), Lifetime); } }
        public SaveData3_TargetMvpEnemyActionState_Spawn Spawn { get { return new SaveData3_TargetMvpEnemyActionState_Spawn(Field("Spawn"), Lifetime); } }
        public SaveData3_TargetMvpEnemyActionState_LockedAim LockedAim { get { return new SaveData3_TargetMvpEnemyActionState_LockedAim(Field("LockedAim"), Lifetime); } }
        public bool InFlight { get { return Field("InFlight").AsBoolean(); } }
        /// <summary>
        /// Returns null both when Field yields no node and when the node is JSON null. For example,
        /// "Tactical": null gives null, while an object gives a wrapper bound to anyOf branch 0 of
        /// the SaveData3 definition.
        /// </summary>
        public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 Tactical { get { JsonValue060 item = Field("Tactical"); return item != null && item.Kind != JsonKind060.Null ? new SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(item, Lifetime) : null; } }
    }

    /// <summary>
    /// Bound to oneOf index 3, the fourth alternative of the registry, and read the same way as
    /// branch 2: a kind string plus a state object.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch3 : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/3", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3_state state { get { return new SaveData0_NativeContinuationRegistry_oneOf_Branch3_state(Field("state"), Lifetime); } }
    }

    /// <summary>
    /// State for oneOf branch 3. Nested pose and target wrappers come from SaveData3 snapshot
    /// definitions, and several lists are mapped element by element.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch3_state : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch3_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/3/properties/state", value, lifetime, false) { }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public SaveData3_TargetAlphaBossSnapshot_Kernel Kernel { get { return new SaveData3_TargetAlphaBossSnapshot_Kernel(Field("Kernel"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_LockedTarget LockedTarget { get { return new SaveData3_TargetAlphaBossSnapshot_LockedTarget(Field("LockedTarget"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_Home Home { get { return new SaveData3_TargetAlphaBossSnapshot_Home(Field("Home"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyPosition BodyPosition { get { return new SaveData3_TargetAlphaBossSnapshot_BodyPosition(Field("BodyPosition"), Lifetime); } }
        public SaveData3_TargetAlphaBossSnapshot_BodyVelocity BodyVelocity { get { return new SaveData3_TargetAlphaBossSnapshot_BodyVelocity(Field("BodyVelocity"), Lifetime); } }
        public float BodyRotation { get { return Field("BodyRotation").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// ShotsRemaining is accepted over the full Int32 range, so a negative count read from the
        /// save is returned unchanged.
        /// </summary>
        public int ShotsRemaining { get { return Field("ShotsRemaining").AsInt32(int.MinValue, int.MaxValue); } }
        public int ChainDebrisId { get { return Field("ChainDebrisId").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Read as a signed Int32 with full-range bounds, so the stored number must already fit in
        /// int. An unsigned value above int.MaxValue, such as 4294967295, falls outside the bounds
        /// passed here.
        /// </summary>
        public int PersistentNodeMask { get { return Field("PersistentNodeMask").AsInt32(int.MinValue, int.MaxValue); } }
        public bool ChainAttached { get { return Field("ChainAttached").AsBoolean(); } }
        public bool PersistentValveBroken { get { return Field("PersistentValveBroken").AsBoolean(); } }
        public float ShotDelay { get { return Field("ShotDelay").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Each element is converted with the same full float bounds as the scalar fields; the
        /// list's length comes straight from the stored array.
        /// </summary>
        public IReadOnlyList<float> NodeHealth { get { return new SaveMappedList060<float>(Field("NodeHealth").Items, (JsonValue060 x) => x.AsSingle(float.MinValue, float.MaxValue)); } }
        /// <summary>
        /// Limbs and Bombs map their elements to SaveData3 item wrappers, each built with this
        /// object's Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Limbs_items> Limbs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Limbs_items>(Field("Limbs").Items, (JsonValue060 x) => new SaveData3_TargetAlphaBossSnapshot_Limbs_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Bombs_items> Bombs { get { return new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Bombs_items>(Field("Bombs").Items, (JsonValue060 x) => new SaveData3_TargetAlphaBossSnapshot_Bombs_items(x, Lifetime)); } }
        public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection AdvancedDirection { get { return new SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(Field("AdvancedDirection"), Lifetime); } }
        public bool AdvancedHit { get { return Field("AdvancedHit").AsBoolean(); } }
        /// <summary>
        /// CannonMode is a plain int with no mapping to named modes in this code.
        /// </summary>
        public int CannonMode { get { return Field("CannonMode").AsInt32(int.MinValue, int.MaxValue); } }
    }

    /// <summary>
    /// Bound to oneOf index 4, the fifth alternative, with the same kind and state pair as the
    /// other branches.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch4 : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/4", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4_state state { get { return new SaveData0_NativeContinuationRegistry_oneOf_Branch4_state(Field("state"), Lifetime); } }
    }

    /// <summary>
    /// Exposes the same six keys, with the same property types, as SaveData0_NpcWorkContinuation.
    /// It is still a separate class bound to a different schema path, so changing one does not
    /// change the other.
    /// </summary>
    public sealed class SaveData0_NativeContinuationRegistry_oneOf_Branch4_state : FrozenSaveDto060
    {
        public SaveData0_NativeContinuationRegistry_oneOf_Branch4_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeContinuationRegistry/oneOf/4/properties/state", value, lifetime, false) { }
        public SaveData0_NpcWorkContinuation_native native { get { return new SaveData0_NpcWorkContinuation_native(Field("native"), Lifetime); } }
        /// <summary>
        /// Null for a missing node or JSON null; otherwise wrapped as anyOf branch 1 of the service
        /// definition.
        /// </summary>
        public SaveData0_NpcWorkContinuation_service_anyOf_Branch1 service { get { JsonValue060 item = Field("service"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_NpcWorkContinuation_service_anyOf_Branch1(item, Lifetime) : null; } }
        public IReadOnlyList<SaveData0_NpcWorkContinuation_queuedServices_items> queuedServices { get { return new SaveMappedList060<SaveData0_NpcWorkContinuation_queuedServices_items>(Field("queuedServices").Items, (JsonValue060 x) => new SaveData0_NpcWorkContinuation_queuedServices_items(x, Lifetime)); } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        public SaveData0_NpcWorkContinuation_stage stage { get { return new SaveData0_NpcWorkContinuation_stage(Field("stage"), Lifetime); } }
        public SaveData0_NpcWorkContinuation_actionClock actionClock { get { return new SaveData0_NpcWorkContinuation_actionClock(Field("actionClock"), Lifetime); } }
    }

    /// <summary>
    /// The NPC work continuation as its own definition, with the same getters as the registry's
    /// branch 4 state.
    /// </summary>
    public sealed class SaveData0_NpcWorkContinuation : FrozenSaveDto060
    {
        public SaveData0_NpcWorkContinuation(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation", value, lifetime, false) { }
        public SaveData0_NpcWorkContinuation_native native { get { return new SaveData0_NpcWorkContinuation_native(Field("native"), Lifetime); } }
        public SaveData0_NpcWorkContinuation_service_anyOf_Branch1 service { get { JsonValue060 item = Field("service"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_NpcWorkContinuation_service_anyOf_Branch1(item, Lifetime) : null; } }
        /// <summary>
        /// Queued services are mapped one per stored array element, keeping the array's order.
        /// </summary>
        public IReadOnlyList<SaveData0_NpcWorkContinuation_queuedServices_items> queuedServices { get { return new SaveMappedList060<SaveData0_NpcWorkContinuation_queuedServices_items>(Field("queuedServices").Items, (JsonValue060 x) => new SaveData0_NpcWorkContinuation_queuedServices_items(x, Lifetime)); } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        /// <summary>
        /// stage and actionClock always build wrappers; unlike service, they have no null check.
        /// </summary>
        public SaveData0_NpcWorkContinuation_stage stage { get { return new SaveData0_NpcWorkContinuation_stage(Field("stage"), Lifetime); } }
        public SaveData0_NpcWorkContinuation_actionClock actionClock { get { return new SaveData0_NpcWorkContinuation_actionClock(Field("actionClock"), Lifetime); } }
    }

    /// <summary>
    /// Native NPC state: counters, cooldowns, flags, id lists and nested SaveData3 snapshot items.
    /// </summary>
    public sealed class SaveData0_NpcWorkContinuation_native : FrozenSaveDto060
    {
        public SaveData0_NpcWorkContinuation_native(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation/properties/native", value, lifetime, false) { }
        public int Supplies { get { return Field("Supplies").AsInt32(int.MinValue, int.MaxValue); } }
        public int Tools { get { return Field("Tools").AsInt32(int.MinValue, int.MaxValue); } }
        public int MischiefRemaining { get { return Field("MischiefRemaining").AsInt32(int.MinValue, int.MaxValue); } }
        public int ActionSequence { get { return Field("ActionSequence").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// Each element is read with AsString and no null check, unlike AggressorId, so a JSON null
        /// inside this array is not turned into a C# null here.
        /// </summary>
        public IReadOnlyList<string> TradedIds { get { return new SaveMappedList060<string>(Field("TradedIds").Items, (JsonValue060 x) => x.AsString()); } }
        /// <summary>
        /// Gives null when the key yields no node or holds JSON null, so "no aggressor" can be
        /// stored as null.
        /// </summary>
        public string AggressorId { get { JsonValue060 item = Field("AggressorId"); return item != null && item.Kind != JsonKind060.Null ? item.AsString() : null; } }
        /// <summary>
        /// Memories and Structures reuse item wrappers from the SaveData3 NPC action snapshot
        /// definition, each built with this object's Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items> Memories { get { return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items>(Field("Memories").Items, (JsonValue060 x) => new SaveData3_TargetAlphaNpcActionSnapshot_Memories_items(x, Lifetime)); } }
        public int Reaction { get { return Field("Reaction").AsInt32(int.MinValue, int.MaxValue); } }
        /// <summary>
        /// The three float timers accept any float, including negative values.
        /// </summary>
        public float ReactionRemaining { get { return Field("ReactionRemaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float ActionCooldown { get { return Field("ActionCooldown").AsSingle(float.MinValue, float.MaxValue); } }
        public float MischiefCooldown { get { return Field("MischiefCooldown").AsSingle(float.MinValue, float.MaxValue); } }
        public bool EscortActive { get { return Field("EscortActive").AsBoolean(); } }
        public bool CourierActive { get { return Field("CourierActive").AsBoolean(); } }
        public SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget TravelTarget { get { return new SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget(Field("TravelTarget"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items> Structures { get { return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items>(Field("Structures").Items, (JsonValue060 x) => new SaveData3_TargetAlphaNpcActionSnapshot_Structures_items(x, Lifetime)); } }
    }

    /// <summary>
    /// Bound to anyOf index 1 (the second alternative) of the service property. It reads the same
    /// keys with the same getters as SaveData0_SavedService.
    /// </summary>
    public sealed class SaveData0_NpcWorkContinuation_service_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_NpcWorkContinuation_service_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NpcWorkContinuation/properties/service/anyOf/1", value, lifetime, false) { }
        public SaveData0_SavedService_request request { get { return new SaveData0_SavedService_request(Field("request"), Lifetime); } }
        public SaveData0_SavedService_originalBody originalBody { get { return new SaveData0_SavedService_originalBody(Field("originalBody"), Lifetime); } }
        /// <summary>
        /// phase is a raw string; this class does not switch on it.
        /// </summary>
        public string phase { get { return Field("phase").AsString(); } }
        public float prepareRemainingSeconds { get { return Field("prepareRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData0_SavedService_receipt_anyOf_Branch1 receipt { get { JsonValue060 item = Field("receipt"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_SavedService_receipt_anyOf_Branch1(item, Lifetime) : null; } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        public SaveData0_SavedService_nativeStageRef_anyOf_Branch1 nativeStageRef { get { JsonValue060 item = Field("nativeStageRef"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_SavedService_nativeStageRef_anyOf_Branch1(item, Lifetime) : null; } }
        public SaveData0_SavedService_deadlineRemaining deadlineRemaining { get { return new SaveData0_SavedService_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } }
    }

    /// <summary>
    /// Saved service record. Its receipt and nativeStageRef can be absent or null, while request,
    /// originalBody and deadlineRemaining are always wrapped.
    /// </summary>
    public sealed class SaveData0_SavedService : FrozenSaveDto060
    {
        public SaveData0_SavedService(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService", value, lifetime, false) { }
        public SaveData0_SavedService_request request { get { return new SaveData0_SavedService_request(Field("request"), Lifetime); } }
        public SaveData0_SavedService_originalBody originalBody { get { return new SaveData0_SavedService_originalBody(Field("originalBody"), Lifetime); } }
        public string phase { get { return Field("phase").AsString(); } }
        public float prepareRemainingSeconds { get { return Field("prepareRemainingSeconds").AsSingle(float.MinValue, float.MaxValue); } }
        /// <summary>
        /// Null for no node or JSON null; otherwise the receipt is wrapped as anyOf branch 1 of the
        /// receipt definition.
        /// </summary>
        public SaveData0_SavedService_receipt_anyOf_Branch1 receipt { get { JsonValue060 item = Field("receipt"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_SavedService_receipt_anyOf_Branch1(item, Lifetime) : null; } }
        public string restorePolicy { get { return Field("restorePolicy").AsString(); } }
        public SaveData0_SavedService_nativeStageRef_anyOf_Branch1 nativeStageRef { get { JsonValue060 item = Field("nativeStageRef"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_SavedService_nativeStageRef_anyOf_Branch1(item, Lifetime) : null; } }
        /// <summary>
        /// Always builds the wrapper, so a null stored here is still handed to the constructor
        /// rather than turned into a C# null.
        /// </summary>
        public SaveData0_SavedService_deadlineRemaining deadlineRemaining { get { return new SaveData0_SavedService_deadlineRemaining(Field("deadlineRemaining"), Lifetime); } }
    }

    /// <summary>
    /// Wraps the "if" part of the first allOf entry of SavedService and exposes only phase, the key
    /// that condition reads.
    /// </summary>
    public sealed class SaveData0_SavedService_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_SavedService_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/allOf/0/if", value, lifetime, false) { }
        public string phase { get { return Field("phase").AsString(); } }
    }

    /// <summary>
    /// Wraps the matching "then" part; its only property is the receipt it describes.
    /// </summary>
    public sealed class SaveData0_SavedService_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData0_SavedService_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/allOf/0/then", value, lifetime, false) { }
        /// <summary>
        /// Uses OptionalField, so only a missing key gives null. A key that is present but holds
        /// JSON null is not filtered by this check and would be passed to the wrapper.
        /// </summary>
        public SaveData0_SavedService_allOf_Branch0_then_receipt receipt { get { JsonValue060 item = OptionalField("receipt"); return item == null ? null : new SaveData0_SavedService_allOf_Branch0_then_receipt(item, Lifetime); } }
    }

    /// <summary>
    /// Receipt shape from the "then" branch: ids, revisions, hashes, lists and a commit time.
    /// </summary>
    public sealed class SaveData0_SavedService_allOf_Branch0_then_receipt : FrozenSaveDto060
    {
        public SaveData0_SavedService_allOf_Branch0_then_receipt(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedService/allOf/0/then/properties/receipt", value, lifetime, false) { }
        /// <summary>
        /// The string is converted with ContractDomains060.Uuid on every read, so a bad value
        /// surfaces only when this getter is called.
        /// </summary>
        public Guid receiptId { get { return ContractDomains060.Uuid(Field("receiptId").AsString()); } }
        public Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        /// <summary>
        /// Returned as the stored text; this class neither decodes nor verifies the hash.
        /// </summary>
        public string originalBodySha256 { get { return Field("originalBodySha256").AsString(); } }
        public string nativeSourceEquipmentOwnerId { get { return Field("nativeSourceEquipmentOwnerId").AsString(); } }
        /// <summary>
        /// The revision and boundary numbers are read with AsInt64Decimal over the full long range.
        /// </summary>
        public long sourceBoundaryId { get { return Field("sourceBoundaryId").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockBaseRevision { get { return Field("stockBaseRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        public long stockResultRevision { get { return Field("stockResultRevision").AsInt64Decimal(long.MinValue, long.MaxValue); } }
        /// <summary>
        /// Each array element is converted from string to Guid through the same Uuid helper as
        /// receiptId.
        /// </summary>
        public IReadOnlyList<Guid> effectReceiptIds { get { return new SaveMappedList060<Guid>(Field("effectReceiptIds").Items, (JsonValue060 x) => ContractDomains060.Uuid(x.AsString())); } }
        public IReadOnlyList<string> resultEntityIds { get { return new SaveMappedList060<string>(Field("resultEntityIds").Items, (JsonValue060 x) => x.AsString()); } }
        /// <summary>
        /// The stored string is converted to DateTime through ContractDomains060.Utc7 each time the
        /// getter runs.
        /// </summary>
        public DateTime committedAt { get { return ContractDomains060.Utc7(Field("committedAt").AsString()); } }
        public string durabilityScope { get { return Field("durabilityScope").AsString(); } }
        /// <summary>
        /// Null when the node is missing or JSON null; otherwise wrapped as anyOf branch 1 of the
        /// protected receipt reference.
        /// </summary>
        public SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1 protectedOriginalReceiptRef { get { JsonValue060 item = Field("protectedOriginalReceiptRef"); return item != null && item.Kind != JsonKind060.Null ? new SaveData0_ServiceReceipt_protectedOriginalReceiptRef_anyOf_Branch1(item, Lifetime) : null; } }
    }
}
