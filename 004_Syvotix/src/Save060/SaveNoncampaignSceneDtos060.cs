using System;
using System.Collections.Generic;
using Syvotix.Contracts060;
// generated SaveData0_NoncampaignScene graph
namespace Syvotix.Save060 {
    /// <summary>
    /// This is a read-only view over one saved scene object. No getter caches anything: each access
    /// reads the stored JSON again and, for lists and nested objects, builds new wrapper objects.
    /// Callers that read the same member in a loop should keep the result. Every nested view gets
    /// this object's Lifetime, so all views made from one scene share its lease.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene : FrozenSaveDto060 {
        /// <summary>
        /// The first argument names the schema location this view binds to. It must match the
        /// location the saved data was written against.
        /// </summary>
        public SaveData0_NoncampaignScene(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene", value, lifetime) { }
        public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
        public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
        /// <summary>
        /// The list maps items lazily. Each element is wrapped when it is read, and the wrapper
        /// shares this scene's Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData0_NoncampaignScene_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Lifts_items>(Field("Lifts").Items, x => new SaveData0_NoncampaignScene_Lifts_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Transports_items> Transports { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Transports_items>(Field("Transports").Items, x => new SaveData0_NoncampaignScene_Transports_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Platforms_items>(Field("Platforms").Items, x => new SaveData0_NoncampaignScene_Platforms_items(x, Lifetime)); } }
        public bool BossDead { get { return Field("BossDead").AsBoolean(); } }
        public bool PortalClosed { get { return Field("PortalClosed").AsBoolean(); } }
        public SaveData0_NoncampaignScene_Spawn Spawn { get { return new SaveData0_NoncampaignScene_Spawn(Field("Spawn"), Lifetime); } }
        public SaveData0_NoncampaignScene_World World { get { return new SaveData0_NoncampaignScene_World(Field("World"), Lifetime); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Heroes_items> Heroes { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Heroes_items>(Field("Heroes").Items, x => new SaveData0_NoncampaignScene_Heroes_items(x, Lifetime)); } }
        /// <summary>
        /// DeadSlots and ReviveRemaining are separate arrays. Nothing here enforces equal lengths
        /// or pairs their entries, so any index matching between them is up to the reader.
        /// </summary>
        public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32()); } }
        public IReadOnlyList<float> ReviveRemaining { get { return new SaveMappedList060<float>(Field("ReviveRemaining").Items, x => x.AsSingle()); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Enemies_items> Enemies { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Enemies_items>(Field("Enemies").Items, x => new SaveData0_NoncampaignScene_Enemies_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Npcs_items> Npcs { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Npcs_items>(Field("Npcs").Items, x => new SaveData0_NoncampaignScene_Npcs_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Weapons_items> Weapons { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Weapons_items>(Field("Weapons").Items, x => new SaveData0_NoncampaignScene_Weapons_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Equipment_items> Equipment { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Equipment_items>(Field("Equipment").Items, x => new SaveData0_NoncampaignScene_Equipment_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Hazards_items> Hazards { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Hazards_items>(Field("Hazards").Items, x => new SaveData0_NoncampaignScene_Hazards_items(x, Lifetime)); } }
        public IReadOnlyList<float> Bushes { get { return new SaveMappedList060<float>(Field("Bushes").Items, x => x.AsSingle()); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Underground_items> Underground { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Underground_items>(Field("Underground").Items, x => new SaveData0_NoncampaignScene_Underground_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Cables_items> Cables { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Cables_items>(Field("Cables").Items, x => new SaveData0_NoncampaignScene_Cables_items(x, Lifetime)); } }
        /// <summary>
        /// Boss is nullable in the schema. A missing field or a JSON null both read as null, so
        /// callers should test for null before using it. HasBoss and BossHealth are read on their
        /// own, and the code does not check them against this value.
        /// </summary>
        public SaveData0_NoncampaignScene_Boss_anyOf_Branch0 Boss { get { var f = Field("Boss"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveData0_NoncampaignScene_Boss_anyOf_Branch0(f, Lifetime); } }
        public bool HasBoss { get { return Field("HasBoss").AsBoolean(); } }
        public float BossHealth { get { return Field("BossHealth").AsSingle(); } }
        public SaveData0_NoncampaignScene_content content { get { return new SaveData0_NoncampaignScene_content(Field("content"), Lifetime); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_participants_items> participants { get { return new SaveMappedList060<SaveData0_NoncampaignScene_participants_items>(Field("participants").Items, x => new SaveData0_NoncampaignScene_participants_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_NoncampaignScene_Invaders_items> Invaders { get { return new SaveMappedList060<SaveData0_NoncampaignScene_Invaders_items>(Field("Invaders").Items, x => new SaveData0_NoncampaignScene_Invaders_items(x, Lifetime)); } }
    }
    /// <summary>
    /// This is the state of one lift. Velocity reuses the campaign elevator velocity view, so both
    /// scene kinds read the same shape from the save.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Lifts_items : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Lifts_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Lifts/items", value, lifetime) { }
        public string Id { get { return Field("Id").AsString(); } }
        public float Y { get { return Field("Y").AsSingle(); } }
        public float Health { get { return Field("Health").AsSingle(); } }
        public float Dwell { get { return Field("Dwell").AsSingle(); } }
        public int CurrentStop { get { return Field("CurrentStop").AsInt32(); } }
        public int TargetStop { get { return Field("TargetStop").AsInt32(); } }
        public bool MotorFailed { get { return Field("MotorFailed").AsBoolean(); } }
        public bool StoryBreaker { get { return Field("StoryBreaker").AsBoolean(); } }
        public SaveData3_TargetCampaignElevatorState_Velocity Velocity { get { return new SaveData3_TargetCampaignElevatorState_Velocity(Field("Velocity"), Lifetime); } }
        /// <summary>
        /// Queue holds stop numbers as ints, in stored order.
        /// </summary>
        public IReadOnlyList<int> Queue { get { return new SaveMappedList060<int>(Field("Queue").Items, x => x.AsInt32()); } }
        public int FallenDebrisId { get { return Field("FallenDebrisId").AsInt32(); } }
    }
    /// <summary>
    /// This is the state of one transport. CellHealth and CellDetached are separate arrays read
    /// independently, and this view does not check that their lengths match.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Transports_items : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Transports_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Transports/items", value, lifetime) { }
        public string Id { get { return Field("Id").AsString(); } }
        public SaveData3_TargetCampaignTransportState_Drive Drive { get { return new SaveData3_TargetCampaignTransportState_Drive(Field("Drive"), Lifetime); } }
        public IReadOnlyList<float> CellHealth { get { return new SaveMappedList060<float>(Field("CellHealth").Items, x => x.AsSingle()); } }
        public IReadOnlyList<bool> CellDetached { get { return new SaveMappedList060<bool>(Field("CellDetached").Items, x => x.AsBoolean()); } }
        public SaveData3_TargetCampaignTransportState_Position Position { get { return new SaveData3_TargetCampaignTransportState_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetCampaignTransportState_Velocity Velocity { get { return new SaveData3_TargetCampaignTransportState_Velocity(Field("Velocity"), Lifetime); } }
        public float Rotation { get { return Field("Rotation").AsSingle(); } }
        public float AngularVelocity { get { return Field("AngularVelocity").AsSingle(); } }
        public IReadOnlyList<int> DebrisIds { get { return new SaveMappedList060<int>(Field("DebrisIds").Items, x => x.AsInt32()); } }
    }
    /// <summary>
    /// This is the state of one platform. Position reuses the campaign platform position view.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Platforms_items : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Platforms_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Platforms/items", value, lifetime) { }
        public string Id { get { return Field("Id").AsString(); } }
        public float Clock { get { return Field("Clock").AsSingle(); } }
        public float Warning { get { return Field("Warning").AsSingle(); } }
        public float Health { get { return Field("Health").AsSingle(); } }
        public bool Collapsed { get { return Field("Collapsed").AsBoolean(); } }
        public bool Suppressed { get { return Field("Suppressed").AsBoolean(); } }
        public SaveData3_TargetCampaignPlatformState_Position Position { get { return new SaveData3_TargetCampaignPlatformState_Position(Field("Position"), Lifetime); } }
        public int FallenDebrisId { get { return Field("FallenDebrisId").AsInt32(); } }
    }
    public sealed class SaveData0_NoncampaignScene_Spawn : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Spawn(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Spawn", value, lifetime) { }
        public float x { get { return Field("x").AsSingle(); } }
        public float y { get { return Field("y").AsSingle(); } }
    }
    /// <summary>
    /// World reuses the world snapshot item views for cells, pending collapses, debris and barrels.
    /// A change to those shared views affects this scene as well.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_World : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_World(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/World", value, lifetime) { }
        public int width { get { return Field("width").AsInt32(); } }
        public int height { get { return Field("height").AsInt32(); } }
        public int nextEntityId { get { return Field("nextEntityId").AsInt32(); } }
        /// <summary>
        /// cells is a flat list. Whether it is checked against width and height is not visible
        /// here.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_cells_items> cells { get { return new SaveMappedList060<SaveData3_TargetWorldSnapshot_cells_items>(Field("cells").Items, x => new SaveData3_TargetWorldSnapshot_cells_items(x, Lifetime)); } }
        public IReadOnlyList<int> foundations { get { return new SaveMappedList060<int>(Field("foundations").Items, x => x.AsInt32()); } }
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_pendingCollapses_items> pendingCollapses { get { return new SaveMappedList060<SaveData3_TargetWorldSnapshot_pendingCollapses_items>(Field("pendingCollapses").Items, x => new SaveData3_TargetWorldSnapshot_pendingCollapses_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_debris_items> debris { get { return new SaveMappedList060<SaveData3_TargetWorldSnapshot_debris_items>(Field("debris").Items, x => new SaveData3_TargetWorldSnapshot_debris_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_barrels_items> barrels { get { return new SaveMappedList060<SaveData3_TargetWorldSnapshot_barrels_items>(Field("barrels").Items, x => new SaveData3_TargetWorldSnapshot_barrels_items(x, Lifetime)); } }
        /// <summary>
        /// liquid follows the same rule as Boss: a missing or null field yields null. Scenes
        /// without liquid therefore restore with no liquid object rather than an empty one.
        /// </summary>
        public SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0 liquid { get { var f = Field("liquid"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0(f, Lifetime); } }
    }
    /// <summary>
    /// Each hero item exposes the same members as SaveData0_NoncampaignHeroActor, but it is bound
    /// to its own schema location. The two getter sets must be changed together so they stay
    /// aligned.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Heroes_items : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Heroes_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Heroes/items", value, lifetime) { }
        public string HeroId { get { return Field("HeroId").AsString(); } }
        public SaveData0_NoncampaignHeroActor_Position Position { get { return new SaveData0_NoncampaignHeroActor_Position(Field("Position"), Lifetime); } }
        public SaveData0_NoncampaignHeroActor_Velocity Velocity { get { return new SaveData0_NoncampaignHeroActor_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(); } }
        public IReadOnlyList<int> Charges { get { return new SaveMappedList060<int>(Field("Charges").Items, x => x.AsInt32()); } }
        public IReadOnlyList<int> Armor { get { return new SaveMappedList060<int>(Field("Armor").Items, x => x.AsInt32()); } }
        public SaveData0_NoncampaignHeroActor_Native Native { get { return new SaveData0_NoncampaignHeroActor_Native(Field("Native"), Lifetime); } }
        public string EquipmentUserId { get { return Field("EquipmentUserId").AsString(); } }
        /// <summary>
        /// localSlot is read as a nullable int. An absent field or JSON null gives null, and only a
        /// present number is converted. globalSeat, just below, has no such guard.
        /// </summary>
        public int? localSlot { get { var f = Field("localSlot"); return f == null || f.Kind == JsonKind060.Null ? null : f.AsInt32(); } }
        public int globalSeat { get { return Field("globalSeat").AsInt32(); } }
        /// <summary>
        /// participantId is stored as text and converted on every read through
        /// ContractDomains060.Uuid. Text that is not a valid identifier surfaces at the point of
        /// the read, not when the scene is loaded.
        /// </summary>
        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public string publicActorId { get { return Field("publicActorId").AsString(); } }
    }
    /// <summary>
    /// This is the standalone hero actor definition. Heroes items expose the same members, and
    /// Position, Velocity and Native are shared view types between them.
    /// </summary>
    public sealed class SaveData0_NoncampaignHeroActor : FrozenSaveDto060 {
        public SaveData0_NoncampaignHeroActor(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignHeroActor", value, lifetime) { }
        public string HeroId { get { return Field("HeroId").AsString(); } }
        public SaveData0_NoncampaignHeroActor_Position Position { get { return new SaveData0_NoncampaignHeroActor_Position(Field("Position"), Lifetime); } }
        public SaveData0_NoncampaignHeroActor_Velocity Velocity { get { return new SaveData0_NoncampaignHeroActor_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(); } }
        public IReadOnlyList<int> Charges { get { return new SaveMappedList060<int>(Field("Charges").Items, x => x.AsInt32()); } }
        public IReadOnlyList<int> Armor { get { return new SaveMappedList060<int>(Field("Armor").Items, x => x.AsInt32()); } }
        public SaveData0_NoncampaignHeroActor_Native Native { get { return new SaveData0_NoncampaignHeroActor_Native(Field("Native"), Lifetime); } }
        public string EquipmentUserId { get { return Field("EquipmentUserId").AsString(); } }
        public int? localSlot { get { var f = Field("localSlot"); return f == null || f.Kind == JsonKind060.Null ? null : f.AsInt32(); } }
        public int globalSeat { get { return Field("globalSeat").AsInt32(); } }
        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }
        public string publicActorId { get { return Field("publicActorId").AsString(); } }
    }
    public sealed class SaveData0_NoncampaignHeroActor_Position : FrozenSaveDto060 {
        public SaveData0_NoncampaignHeroActor_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignHeroActor/properties/Position", value, lifetime) { }
        public float x { get { return Field("x").AsSingle(); } }
        public float y { get { return Field("y").AsSingle(); } }
    }
    public sealed class SaveData0_NoncampaignHeroActor_Velocity : FrozenSaveDto060 {
        public SaveData0_NoncampaignHeroActor_Velocity(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignHeroActor/properties/Velocity", value, lifetime) { }
        public float x { get { return Field("x").AsSingle(); } }
        public float y { get { return Field("y").AsSingle(); } }
    }
    /// <summary>
    /// Native holds weapon state from the hero mission native views. FireRemaining and
    /// MeleeRemaining are plain floats read as stored.
    /// </summary>
    public sealed class SaveData0_NoncampaignHeroActor_Native : FrozenSaveDto060 {
        public SaveData0_NoncampaignHeroActor_Native(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignHeroActor/properties/Native", value, lifetime) { }
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Primary_items> Primary { get { return new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Primary_items>(Field("Primary").Items, x => new SaveData3_TargetHeroMissionNativeState_Primary_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Melee_items> Melee { get { return new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Melee_items>(Field("Melee").Items, x => new SaveData3_TargetHeroMissionNativeState_Melee_items(x, Lifetime)); } }
        public float FireRemaining { get { return Field("FireRemaining").AsSingle(); } }
        public float MeleeRemaining { get { return Field("MeleeRemaining").AsSingle(); } }
    }
    /// <summary>
    /// This is the state of one enemy. Position and Velocity reuse the current hero mission enemy
    /// views. Armor here is a single float, while a hero's Armor is a list of ints.
    /// </summary>
    public sealed class SaveData0_NoncampaignScene_Enemies_items : FrozenSaveDto060 {
        public SaveData0_NoncampaignScene_Enemies_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NoncampaignScene/properties/Enemies/items", value, lifetime) { }
        public string Id { get { return Field("Id").AsString(); } }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        /// <summary>
        /// Archetype is kept as a raw int. This view does not map or range-check it.
        /// </summary>
        public int Archetype { get { return Field("Archetype").AsInt32(); } }
        public SaveData3_TargetCurrentHeroMissionEnemyState_Position Position { get { return new SaveData3_TargetCurrentHeroMissionEnemyState_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetCurrentHeroMissionEnemyState_Velocity Velocity { get { return new SaveData3_TargetCurrentHeroMissionEnemyState_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(); } }
        public float Armor { get { return Field("Armor").AsSingle(); } }
        public int PortalPoint { get { return Field("PortalPoint").AsInt32(); } }
        /// <summary>
        /// Brain is nullable. Enemies saved without a brain state come back as null.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0 Brain { get { var f = Field("Brain"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0(f, Lifetime); } }
        /// <summary>
        /// PortalAction may be absent from the stored object as well as null. OptionalField covers
        /// the missing key, and both cases read as null. Every other accessor here uses Field, so a
        /// new optional member needs the same two checks.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0 PortalAction { get { var f = OptionalField("PortalAction"); if (f == null) { return null; } return f == null || f.Kind == JsonKind060.Null ? null : new SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0(f, Lifetime); } }
    }
}
