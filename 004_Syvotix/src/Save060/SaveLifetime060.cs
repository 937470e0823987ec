/*
 * Gives read-only typed views over parsed JSON save data, one sealed class per schema shape, each
 * built on FrozenSaveDto060 with a schema pointer string that names its shape. Each property
 * getter looks up its JSON member by name through Field on every read and converts it then, so
 * nothing is cached in these classes. Nested objects and array elements are wrapped in further
 * view classes that receive the same Lifetime lease as their parent, so a whole tree of views
 * shares one lease. Optional members return null when the member is absent or JSON null. RunPart
 * is a union view: callers test a branch with IsBranchN and then take the typed view with
 * AsBranchN.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of the native part of an editor world, whose nested lists and objects are wrapped in
    /// the NoncampaignScene view types, so editor worlds and non-campaign scenes share element
    /// readers.
    /// </summary>
    public sealed class SaveData0_EditorWorld_native : FrozenSaveDto060
    {
        /// <summary>
        /// The pointer string passed to the base names the schema shape this view reads, and the
        /// optional lease is stored and handed on to every child view created below.
        /// </summary>
        public SaveData0_EditorWorld_native(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorWorld/properties/native", value, lifetime, false) { }
        public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
        public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
        /// <summary>
        /// Each read builds a new SaveMappedList060 over the Lifts array items, with a lambda that
        /// wraps an element in a view carrying this object's Lifetime, so two reads return
        /// different list objects over the same JSON.
        /// </summary>
        public IReadOnlyList<SaveData0_NoncampaignScene_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Lifts_items>(Field("Lifts").Items, x => new SaveData0_NoncampaignScene_Lifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Transports_items> Transports { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Transports_items>(Field("Transports").Items, x => new SaveData0_NoncampaignScene_Transports_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Platforms_items>(Field("Platforms").Items, x => new SaveData0_NoncampaignScene_Platforms_items(x, Lifetime)); } }
        public bool BossDead { get { return Field("BossDead").AsBoolean(); } }
        public bool PortalClosed { get { return Field("PortalClosed").AsBoolean(); } }
        public SaveData0_NoncampaignScene_Spawn Spawn { get { return new SaveData0_NoncampaignScene_Spawn(Field("Spawn"), Lifetime); } }
        /// <summary>
        /// The World and Spawn getters construct a fresh wrapper on each call, so comparing two
        /// reads by reference gives false even when they read the same JSON node.
        /// </summary>
        public SaveData0_NoncampaignScene_World World { get { return new SaveData0_NoncampaignScene_World(Field("World"), Lifetime); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Heroes_items> Heroes { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Heroes_items>(Field("Heroes").Items, x => new SaveData0_NoncampaignScene_Heroes_items(x, Lifetime)); } }
        /// <summary>
        /// Elements are read with the full Int32 range as bounds, so the bounds passed here accept
        /// any value that fits in an int.
        /// </summary>
        public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(Int32.MinValue, Int32.MaxValue)); } }
        /// <summary>
        /// Floats use Single.MinValue and Single.MaxValue as bounds, which leaves the stored value
        /// unlimited within float range; the same pattern holds for Bushes and BossHealth.
        /// </summary>
        public IReadOnlyList<float> ReviveRemaining { get { return new SaveMappedList060<float>(Field("ReviveRemaining").Items, x => x.AsSingle(Single.MinValue, Single.MaxValue)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Enemies_items> Enemies { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Enemies_items>(Field("Enemies").Items, x => new SaveData0_NoncampaignScene_Enemies_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Npcs_items> Npcs { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Npcs_items>(Field("Npcs").Items, x => new SaveData0_NoncampaignScene_Npcs_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Weapons_items> Weapons { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Weapons_items>(Field("Weapons").Items, x => new SaveData0_NoncampaignScene_Weapons_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Equipment_items> Equipment { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Equipment_items>(Field("Equipment").Items, x => new SaveData0_NoncampaignScene_Equipment_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Hazards_items> Hazards { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Hazards_items>(Field("Hazards").Items, x => new SaveData0_NoncampaignScene_Hazards_items(x, Lifetime)); } }
        public IReadOnlyList<float> Bushes { get { return new SaveMappedList060<float>(Field("Bushes").Items, x => x.AsSingle(Single.MinValue, Single.MaxValue)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Underground_items> Underground { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Underground_items>(Field("Underground").Items, x => new SaveData0_NoncampaignScene_Underground_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Cables_items> Cables { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Cables_items>(Field("Cables").Items, x => new SaveData0_NoncampaignScene_Cables_items(x, Lifetime)); } }
        /// <summary>
        /// Boss is optional in the schema, so this getter can return null instead of a view.
        /// </summary>
        public SaveData0_NoncampaignScene_Boss_anyOf_Branch0 Boss
        {
            get
            {
                var item = Field("Boss");
                // For example, a missing Boss member or "Boss": null both give null here, while
                // any other kind of node is wrapped as the anyOf branch 0 view with this object's
                // lease.
                return item != null && item.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData0_NoncampaignScene_Boss_anyOf_Branch0(item, Lifetime) : null;
            }
        }
        /// <summary>
        /// HasBoss is read from its own member and is not computed from Boss, so code that needs
        /// both must read both.
        /// </summary>
        public bool HasBoss { get { return Field("HasBoss").AsBoolean(); } }
        public float BossHealth { get { return Field("BossHealth").AsSingle(Single.MinValue, Single.MaxValue); } }
        /// <summary>
        /// Lower-case content and participants match their JSON member names, because Field looks
        /// members up by the exact string given.
        /// </summary>
        public SaveData0_NoncampaignScene_content content { get { return new SaveData0_NoncampaignScene_content(Field("content"), Lifetime); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_participants_items> participants { get { return new SaveMappedList060<SaveData0_NoncampaignScene_participants_items>(Field("participants").Items, x => new SaveData0_NoncampaignScene_participants_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Invaders_items> Invaders { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Invaders_items>(Field("Invaders").Items, x => new SaveData0_NoncampaignScene_Invaders_items(x, Lifetime)); } }
    }
    /// <summary>
    /// Element view of the portals array; it reads the same four members as EditorPortal but is
    /// tied to a different schema pointer, so the two types cannot stand in for each other.
    /// </summary>
    public sealed class SaveData0_EditorWorld_portals_items : FrozenSaveDto060
    {
        public SaveData0_EditorWorld_portals_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorWorld/properties/portals/items", value, lifetime, false) { }
        public string id { get { return Field("id").AsString(); } }
        /// <summary>
        /// health and remaining are floats bounded only by float range, while waves is read as a
        /// whole Int32.
        /// </summary>
        public float health { get { return Field("health").AsSingle(Single.MinValue, Single.MaxValue); } }
        public int waves { get { return Field("waves").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public float remaining { get { return Field("remaining").AsSingle(Single.MinValue, Single.MaxValue); } }
    }
    /// <summary>
    /// Standalone portal definition view with id, health, waves and remaining read on demand.
    /// </summary>
    public sealed class SaveData0_EditorPortal : FrozenSaveDto060
    {
        public SaveData0_EditorPortal(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPortal", value, lifetime, false) { }
        public string id { get { return Field("id").AsString(); } }
        public float health { get { return Field("health").AsSingle(Single.MinValue, Single.MaxValue); } }
        public int waves { get { return Field("waves").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public float remaining { get { return Field("remaining").AsSingle(Single.MinValue, Single.MaxValue); } }
    }
    /// <summary>
    /// Element view of the actorTints array, pairing an equipment user id with a tint object, with
    /// the same members as EditorTint.
    /// </summary>
    public sealed class SaveData0_EditorWorld_actorTints_items : FrozenSaveDto060
    {
        public SaveData0_EditorWorld_actorTints_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorWorld/properties/actorTints/items", value, lifetime, false) { }
        public string equipmentUserId { get { return Field("equipmentUserId").AsString(); } }
        /// <summary>
        /// The tint wrapper reuses the EditorTint_tint view type and this element's lease, so
        /// actorTints items and EditorTint share one color reader.
        /// </summary>
        public SaveData0_EditorTint_tint tint { get { return new SaveData0_EditorTint_tint(Field("tint"), Lifetime); } }
    }
    /// <summary>
    /// Standalone tint definition view with the same members as an actorTints element but its own
    /// schema pointer.
    /// </summary>
    public sealed class SaveData0_EditorTint : FrozenSaveDto060
    {
        public SaveData0_EditorTint(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTint", value, lifetime, false) { }
        public string equipmentUserId { get { return Field("equipmentUserId").AsString(); } }
        public SaveData0_EditorTint_tint tint { get { return new SaveData0_EditorTint_tint(Field("tint"), Lifetime); } }
    }
    /// <summary>
    /// Color components r, g, b and a read as floats; since full float bounds are passed, nothing
    /// here limits them to a 0 to 1 range.
    /// </summary>
    public sealed class SaveData0_EditorTint_tint : FrozenSaveDto060
    {
        public SaveData0_EditorTint_tint(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTint/properties/tint", value, lifetime, false) { }
        public float r { get { return Field("r").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float g { get { return Field("g").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float b { get { return Field("b").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float a { get { return Field("a").AsSingle(Single.MinValue, Single.MaxValue); } }
    }
    /// <summary>
    /// Color definition view with the same four components as EditorTint_tint, bound to the Color
    /// schema pointer.
    /// </summary>
    public sealed class SaveData0_Color : FrozenSaveDto060
    {
        public SaveData0_Color(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/Color", value, lifetime, false) { }
        public float r { get { return Field("r").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float g { get { return Field("g").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float b { get { return Field("b").AsSingle(Single.MinValue, Single.MaxValue); } }
        public float a { get { return Field("a").AsSingle(Single.MinValue, Single.MaxValue); } }
    }
    /// <summary>
    /// Describes the stored content of an editor world: blob id, hashes, schema reference, size,
    /// map ids and source and geometry markers.
    /// </summary>
    public sealed class SaveData0_EditorWorld_content : FrozenSaveDto060
    {
        public SaveData0_EditorWorld_content(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorWorld/properties/content", value, lifetime, false) { }
        /// <summary>
        /// The blobId string is turned into a Guid by ContractDomains060.Uuid on each read, so it
        /// is parsed again every time the property is read.
        /// </summary>
        public Guid blobId { get { return Syvotix.Contracts060.ContractDomains060.Uuid(Field("blobId").AsString()); } }
        public string sha256 { get { return Field("sha256").AsString(); } }
        public string schemaRef { get { return Field("schemaRef").AsString(); } }
        public string schemaSha256 { get { return Field("schemaSha256").AsString(); } }
        /// <summary>
        /// byteCount is a plain Int32 read with full range bounds, so the range of accepted sizes
        /// is whatever fits in an int.
        /// </summary>
        public int byteCount { get { return Field("byteCount").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public string sourceMapId { get { return Field("sourceMapId").AsString(); } }
        /// <summary>
        /// customMapId is the only optional member of this view; every other string here is read
        /// straight through AsString.
        /// </summary>
        public string customMapId
        {
            get
            {
                var item = Field("customMapId");
                // Both an absent customMapId and an explicit JSON null give null, so callers
                // cannot tell the two apart through this property.
                return item != null && item.Kind != Syvotix.Contracts060.JsonKind060.Null ? item.AsString() : null;
            }
        }
        public string sourceFingerprint { get { return Field("sourceFingerprint").AsString(); } }
        public string geometryVersion { get { return Field("geometryVersion").AsString(); } }
        public string geometryFingerprint { get { return Field("geometryFingerprint").AsString(); } }
    }
    /// <summary>
    /// Union view over one JSON value that may match one of six oneOf branches; it holds no members
    /// of its own and exposes the value only through branch views.
    /// </summary>
    public sealed class SaveData0_RunPart : FrozenSaveDto060
    {
        public SaveData0_RunPart(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart", value, lifetime, false) { }
        /// <summary>
        /// IsBranch0 asks FrozenSaveShape060 whether the raw Value matches branch 0's shape,
        /// without building a view.
        /// </summary>
        public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/0", Value); } }
        /// <summary>
        /// Require is called on the same Value before the branch view is built, so the typed view
        /// is created only after that shape check has run; testing IsBranch0 first lets callers
        /// pick a branch without depending on Require.
        /// </summary>
        public SaveData0_RunPart_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/0", Value); return new SaveData0_RunPart_oneOf_Branch0(Value, Lifetime); }
        public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/1", Value); } }
        /// <summary>
        /// Every AsBranchN wraps the same Value and Lifetime as this union view, so the branch view
        /// reads the same JSON node rather than a copy made here.
        /// </summary>
        public SaveData0_RunPart_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/1", Value); return new SaveData0_RunPart_oneOf_Branch1(Value, Lifetime); }
        public bool IsBranch2 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/2", Value); } }
        public SaveData0_RunPart_oneOf_Branch2 AsBranch2() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/2", Value); return new SaveData0_RunPart_oneOf_Branch2(Value, Lifetime); }
        public bool IsBranch3 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/3", Value); } }
        public SaveData0_RunPart_oneOf_Branch3 AsBranch3() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/3", Value); return new SaveData0_RunPart_oneOf_Branch3(Value, Lifetime); }
        public bool IsBranch4 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/4", Value); } }
        public SaveData0_RunPart_oneOf_Branch4 AsBranch4() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/4", Value); return new SaveData0_RunPart_oneOf_Branch4(Value, Lifetime); }
        public bool IsBranch5 { get { return FrozenSaveShape060.Is("doc0#/$defs/RunPart/oneOf/5", Value); } }
        /// <summary>
        /// Branch 5 is the last branch this view offers; a value matching none of the six has no
        /// typed view here.
        /// </summary>
        public SaveData0_RunPart_oneOf_Branch5 AsBranch5() { FrozenSaveShape060.Require("doc0#/$defs/RunPart/oneOf/5", Value); return new SaveData0_RunPart_oneOf_Branch5(Value, Lifetime); }
    }
    /// <summary>
    /// Branch 0 of RunPart holds a kind string next to a state object.
    /// </summary>
    public sealed class SaveData0_RunPart_oneOf_Branch0 : FrozenSaveDto060
    {
        public SaveData0_RunPart_oneOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/0", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        /// <summary>
        /// state is wrapped with this branch's lease, and its nested members reuse the
        /// TargetMvpRunState view types from another schema document.
        /// </summary>
        public SaveData0_RunPart_oneOf_Branch0_state state { get { return new SaveData0_RunPart_oneOf_Branch0_state(Field("state"), Lifetime); } }
    }
    /// <summary>
    /// Campaign run state for RunPart branch 0, with the same member set as CampaignHeroesRun but
    /// tied to the branch 0 state pointer.
    /// </summary>
    public sealed class SaveData0_RunPart_oneOf_Branch0_state : FrozenSaveDto060
    {
        public SaveData0_RunPart_oneOf_Branch0_state(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/RunPart/oneOf/0/properties/state", value, lifetime, false) { }
        public string campaignRunId { get { return Field("campaignRunId").AsString(); } }
        /// <summary>
        /// missionSnapshot is optional and returns null when the member is absent or JSON null.
        /// </summary>
        public SaveData3_TargetMvpRunState_missionSnapshot_anyOf_Branch0 missionSnapshot
        {
            get
            {
                var item = Field("missionSnapshot");
                return item != null && item.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetMvpRunState_missionSnapshot_anyOf_Branch0(item, Lifetime) : null;
            }
        }
        /// <summary>
        /// hasMissionSnapshot is its own stored boolean and is not derived from whether
        /// missionSnapshot is null.
        /// </summary>
        public bool hasMissionSnapshot { get { return Field("hasMissionSnapshot").AsBoolean(); } }
        public SaveData3_TargetMvpRunState_resources resources { get { return new SaveData3_TargetMvpRunState_resources(Field("resources"), Lifetime); } }
        public int campaignRevision { get { return Field("campaignRevision").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public string mapGeometryVersion { get { return Field("mapGeometryVersion").AsString(); } }
        /// <summary>
        /// completedMaps and companionSlots are int lists rebuilt on each read, with each element
        /// converted by AsInt32 at full Int32 bounds.
        /// </summary>
        public IReadOnlyList<int> completedMaps { get { return new SaveMappedList060<int>(Field("completedMaps").Items, x => x.AsInt32(Int32.MinValue, Int32.MaxValue)); } }
        public IReadOnlyList<int> companionSlots { get { return new SaveMappedList060<int>(Field("companionSlots").Items, x => x.AsInt32(Int32.MinValue, Int32.MaxValue)); } }
        /// <summary>
        /// detachedMask is read as a plain Int32; any bit meaning is left to the caller.
        /// </summary>
        public int detachedMask { get { return Field("detachedMask").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int difficulty { get { return Field("difficulty").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int mode { get { return Field("mode").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int playerCount { get { return Field("playerCount").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int levelIndex { get { return Field("levelIndex").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int encounterSeed { get { return Field("encounterSeed").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public bool completed { get { return Field("completed").AsBoolean(); } }
        public bool failed { get { return Field("failed").AsBoolean(); } }
        /// <summary>
        /// players, selectedCampaignHeroIds, alive and lost are string lists whose elements are
        /// each converted with AsString.
        /// </summary>
        public IReadOnlyList<string> players { get { return new SaveMappedList060<string>(Field("players").Items, x => x.AsString()); } }
        public IReadOnlyList<string> selectedCampaignHeroIds { get { return new SaveMappedList060<string>(Field("selectedCampaignHeroIds").Items, x => x.AsString()); } }
        public IReadOnlyList<string> alive { get { return new SaveMappedList060<string>(Field("alive").Items, x => x.AsString()); } }
        public IReadOnlyList<string> lost { get { return new SaveMappedList060<string>(Field("lost").Items, x => x.AsString()); } }
        /// <summary>
        /// rescueDrops, rifts, stories and npcResources wrap each array element in a
        /// TargetMvpRunState element view that carries this object's lease.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetMvpRunState_rescueDrops_items> rescueDrops { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_rescueDrops_items>(Field("rescueDrops").Items, x => new SaveData3_TargetMvpRunState_rescueDrops_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_rifts_items> rifts { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_rifts_items>(Field("rifts").Items, x => new SaveData3_TargetMvpRunState_rifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_stories_items> stories { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_stories_items>(Field("stories").Items, x => new SaveData3_TargetMvpRunState_stories_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_npcResources_items> npcResources { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_npcResources_items>(Field("npcResources").Items, x => new SaveData3_TargetMvpRunState_npcResources_items(x, Lifetime)); } }
    }
    /// <summary>
    /// Standalone campaign run view with the same members and getters as RunPart branch 0 state but
    /// its own schema pointer, so data read through one type is not available as the other.
    /// </summary>
    public sealed class SaveData0_CampaignHeroesRun : FrozenSaveDto060
    {
        public SaveData0_CampaignHeroesRun(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CampaignHeroesRun", value, lifetime, false) { }
        public string campaignRunId { get { return Field("campaignRunId").AsString(); } }
        /// <summary>
        /// Same null rule as branch 0 state: an absent or JSON null missionSnapshot gives null,
        /// anything else is wrapped.
        /// </summary>
        public SaveData3_TargetMvpRunState_missionSnapshot_anyOf_Branch0 missionSnapshot
        {
            get
            {
                var item = Field("missionSnapshot");
                return item != null && item.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetMvpRunState_missionSnapshot_anyOf_Branch0(item, Lifetime) : null;
            }
        }
        /// <summary>
        /// As in branch 0 state, this flag is read separately from missionSnapshot, so code that
        /// needs both must read both.
        /// </summary>
        public bool hasMissionSnapshot { get { return Field("hasMissionSnapshot").AsBoolean(); } }
        public SaveData3_TargetMvpRunState_resources resources { get { return new SaveData3_TargetMvpRunState_resources(Field("resources"), Lifetime); } }
        public int campaignRevision { get { return Field("campaignRevision").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public string mapGeometryVersion { get { return Field("mapGeometryVersion").AsString(); } }
        public IReadOnlyList<int> completedMaps { get { return new SaveMappedList060<int>(Field("completedMaps").Items, x => x.AsInt32(Int32.MinValue, Int32.MaxValue)); } }
        public IReadOnlyList<int> companionSlots { get { return new SaveMappedList060<int>(Field("companionSlots").Items, x => x.AsInt32(Int32.MinValue, Int32.MaxValue)); } }
        /// <summary>
        /// Integer members here all pass Int32.MinValue and Int32.MaxValue, so no narrower range is
        /// imposed by this view.
        /// </summary>
        public int detachedMask { get { return Field("detachedMask").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int difficulty { get { return Field("difficulty").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int mode { get { return Field("mode").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int playerCount { get { return Field("playerCount").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int levelIndex { get { return Field("levelIndex").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public int encounterSeed { get { return Field("encounterSeed").AsInt32(Int32.MinValue, Int32.MaxValue); } }
        public bool completed { get { return Field("completed").AsBoolean(); } }
        public bool failed { get { return Field("failed").AsBoolean(); } }
        public IReadOnlyList<string> players { get { return new SaveMappedList060<string>(Field("players").Items, x => x.AsString()); } }
        public IReadOnlyList<string> selectedCampaignHeroIds { get { return new SaveMappedList060<string>(Field("selectedCampaignHeroIds").Items, x => x.AsString()); } }
        public IReadOnlyList<string> alive { get { return new SaveMappedList060<string>(Field("alive").Items, x => x.AsString()); } }
        public IReadOnlyList<string> lost { get { return new SaveMappedList060<string>(Field("lost").Items, x => x.AsString()); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_rescueDrops_items> rescueDrops { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_rescueDrops_items>(Field("rescueDrops").Items, x => new SaveData3_TargetMvpRunState_rescueDrops_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_rifts_items> rifts { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_rifts_items>(Field("rifts").Items, x => new SaveData3_TargetMvpRunState_rifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetMvpRunState_stories_items> stories { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_stories_items>(Field("stories").Items, x => new SaveData3_TargetMvpRunState_stories_items(x, Lifetime)); } }
        /// <summary>
        /// Like the other list getters, npcResources builds a new mapped list per read, so callers
        /// that iterate it repeatedly may keep the returned list rather than reading the property
        /// again.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetMvpRunState_npcResources_items> npcResources { get { return new SaveMappedList060<SaveData3_TargetMvpRunState_npcResources_items>(Field("npcResources").Items, x => new SaveData3_TargetMvpRunState_npcResources_items(x, Lifetime)); } }
    }

}
