/*
 * Provides read-only, typed views over JSON save data for conquest equipment, hazards, portal
 * ambient entities and a castle world scene. Each class passes a JsonValue060 and its schema
 * location to FrozenSaveDto060. Each property looks up its field through Field only when it is
 * read, then converts it with AsString, AsSingle, AsInt32, AsInt64Decimal or AsBoolean. Nested
 * objects and arrays become new wrapper instances that receive the parent's Lifetime, so a tree of
 * views built from one root shares one lease. Nothing here reads a field ahead of time, so no
 * value is converted until its property is read.
 */
namespace Syvotix.Save060 {
/// <summary>
/// Wraps one element of the Equipment array under TargetConquestRuntimeMain. The string passed to
/// the base names this element's schema location.
/// </summary>
public sealed class SaveData3_TargetConquestRuntimeMain_Equipment_items : FrozenSaveDto060 {
/// <summary>
/// lifetime defaults to null, so a root view can be built without a lease, and nested views receive
/// whatever Lifetime the base exposes. The final false is passed unchanged to the base.
/// </summary>
public SaveData3_TargetConquestRuntimeMain_Equipment_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestRuntimeMain/properties/Equipment/items", value, lifetime, false) { }
public string DefinitionId => Field("DefinitionId").AsString();
public string StyleId => Field("StyleId").AsString();
public string PaletteId => Field("PaletteId").AsString();
/// <summary>
/// The bounds given are the whole range of float, so this call sets no limit narrower than the type
/// itself. The same holds for every AsSingle, AsInt32 and AsInt64Decimal call in this document.
/// </summary>
public float Health => Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Fuel => Field("Fuel").AsSingle(float.MinValue,float.MaxValue);
public int Ammo => Field("Ammo").AsInt32(int.MinValue,int.MaxValue);
public int VariantSeed => Field("VariantSeed").AsInt32(int.MinValue,int.MaxValue);
public int Facing => Field("Facing").AsInt32(int.MinValue,int.MaxValue);
/// <summary>
/// Revision is read through AsInt64Decimal with the full long range as bounds, unlike the int
/// fields around it.
/// </summary>
public long Revision => Field("Revision").AsInt64Decimal(long.MinValue,long.MaxValue);
/// <summary>
/// Each read builds a new SaveMappedList060 over the Occupants items. An element that is C# null or
/// a JSON null maps to a null string instead of going through AsString, so callers must expect null
/// entries.
/// </summary>
public System.Collections.Generic.IReadOnlyList<string> Occupants => new SaveMappedList060<string>(Field("Occupants").Items,x=>x is null || x.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : x.AsString());
/// <summary>
/// Position and Velocity use the wrapper classes of TargetConquestEquipmentState, not classes tied
/// to this item path. Each read makes a fresh wrapper, so keep it in a local when it is read
/// several times.
/// </summary>
public SaveData3_TargetConquestEquipmentState_Position Position => new SaveData3_TargetConquestEquipmentState_Position(Field("Position"),Lifetime);
public SaveData3_TargetConquestEquipmentState_Velocity Velocity => new SaveData3_TargetConquestEquipmentState_Velocity(Field("Velocity"),Lifetime);
public float ShotRemaining => Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);
public float JumpRemaining => Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue); }
/// <summary>
/// Hazards array element: an Id plus a nested State that uses the same wrapper as
/// TargetConquestHazardState, so both ways of reaching a hazard yield one State type.
/// </summary>
public sealed class SaveData3_TargetConquestRuntimeMain_Hazards_items : FrozenSaveDto060 {
public SaveData3_TargetConquestRuntimeMain_Hazards_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestRuntimeMain/properties/Hazards/items", value, lifetime, false) { }
public string Id => Field("Id").AsString();
public SaveData3_TargetConquestHazardState_State State => new SaveData3_TargetConquestHazardState_State(Field("State"),Lifetime); }
/// <summary>
/// Standalone hazard definition with the same two keys, Id and State, as the Hazards item view
/// above. Renaming a key string in one class without the other makes the two views read different
/// keys.
/// </summary>
public sealed class SaveData3_TargetConquestHazardState : FrozenSaveDto060 {
public SaveData3_TargetConquestHazardState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestHazardState", value, lifetime, false) { }
public string Id => Field("Id").AsString();
public SaveData3_TargetConquestHazardState_State State => new SaveData3_TargetConquestHazardState_State(Field("State"),Lifetime); }
/// <summary>
/// Detailed hazard state: several float values, boolean flags, an optional Debris object, and
/// nested cell and position wrappers typed from TargetMapHazardState.
/// </summary>
public sealed class SaveData3_TargetConquestHazardState_State : FrozenSaveDto060 {
public SaveData3_TargetConquestHazardState_State(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestHazardState/properties/State", value, lifetime, false) { }
public float Clock => Field("Clock").AsSingle(float.MinValue,float.MaxValue);
public float Warning => Field("Warning").AsSingle(float.MinValue,float.MaxValue);
public float Puddle => Field("Puddle").AsSingle(float.MinValue,float.MaxValue);
/// <summary>
/// AsBoolean takes no bounds. Collapsed and StorySuppressed are read independently of each other
/// and of the float fields.
/// </summary>
public bool Collapsed => Field("Collapsed").AsBoolean();
public bool StorySuppressed => Field("StorySuppressed").AsBoolean();
/// <summary>
/// Debris is optional: when Field returns null or a value of JSON null kind, the getter yields null
/// instead of a wrapper, so callers need a null check. Any other kind is wrapped as the first anyOf
/// branch without checking its shape here.
/// </summary>
public SaveData3_TargetMapHazardState_Debris_anyOf_Branch0 Debris { get{var debris=Field("Debris");return debris is null || debris.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData3_TargetMapHazardState_Debris_anyOf_Branch0(debris,Lifetime);} }
public bool HasDamageState => Field("HasDamageState").AsBoolean();
public bool HasSourceSupport => Field("HasSourceSupport").AsBoolean();
public float SourceHealth => Field("SourceHealth").AsSingle(float.MinValue,float.MaxValue);
public float EmissionAngle => Field("EmissionAngle").AsSingle(float.MinValue,float.MaxValue);
public float SupportHealth => Field("SupportHealth").AsSingle(float.MinValue,float.MaxValue);
public float AuthoredMaximum => Field("AuthoredMaximum").AsSingle(float.MinValue,float.MaxValue);
/// <summary>
/// Unlike Debris, SourceSupportCell and PuddlePosition pass Field's result straight to their
/// constructors with no null test. How a missing field behaves then is up to FrozenSaveDto060.
/// </summary>
public SaveData3_TargetMapHazardState_SourceSupportCell SourceSupportCell => new SaveData3_TargetMapHazardState_SourceSupportCell(Field("SourceSupportCell"),Lifetime);
public SaveData3_TargetMapHazardState_PuddlePosition PuddlePosition => new SaveData3_TargetMapHazardState_PuddlePosition(Field("PuddlePosition"),Lifetime); }
/// <summary>
/// PortalAmbient060 array element with the same keys as TargetConquestPortalAmbientState060.
/// Position, Velocity and PortalAction reuse that definition's wrapper classes, so both views
/// return identical nested types.
/// </summary>
public sealed class SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items : FrozenSaveDto060 {
public SaveData3_TargetConquestRuntimeMain_PortalAmbient060_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestRuntimeMain/properties/PortalAmbient060/items", value, lifetime, false) { }
public string Id => Field("Id").AsString();
public string OwnerId => Field("OwnerId").AsString();
public string CatalogId => Field("CatalogId").AsString();
public int Archetype => Field("Archetype").AsInt32(int.MinValue,int.MaxValue);
public SaveData3_TargetConquestPortalAmbientState060_Position Position => new SaveData3_TargetConquestPortalAmbientState060_Position(Field("Position"),Lifetime);
public SaveData3_TargetConquestPortalAmbientState060_Velocity Velocity => new SaveData3_TargetConquestPortalAmbientState060_Velocity(Field("Velocity"),Lifetime);
public float Health => Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Armor => Field("Armor").AsSingle(float.MinValue,float.MaxValue);
public int PortalPoint => Field("PortalPoint").AsInt32(int.MinValue,int.MaxValue);
public SaveData3_TargetConquestPortalAmbientState060_PortalAction PortalAction => new SaveData3_TargetConquestPortalAmbientState060_PortalAction(Field("PortalAction"),Lifetime); }
/// <summary>
/// Standalone portal ambient state: three string ids, integer Archetype and PortalPoint, float
/// Health and Armor, and nested position, velocity and action views.
/// </summary>
public sealed class SaveData3_TargetConquestPortalAmbientState060 : FrozenSaveDto060 {
public SaveData3_TargetConquestPortalAmbientState060(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestPortalAmbientState060", value, lifetime, false) { }
public string Id => Field("Id").AsString();
public string OwnerId => Field("OwnerId").AsString();
public string CatalogId => Field("CatalogId").AsString();
public int Archetype => Field("Archetype").AsInt32(int.MinValue,int.MaxValue);
public SaveData3_TargetConquestPortalAmbientState060_Position Position => new SaveData3_TargetConquestPortalAmbientState060_Position(Field("Position"),Lifetime);
public SaveData3_TargetConquestPortalAmbientState060_Velocity Velocity => new SaveData3_TargetConquestPortalAmbientState060_Velocity(Field("Velocity"),Lifetime);
public float Health => Field("Health").AsSingle(float.MinValue,float.MaxValue);
public float Armor => Field("Armor").AsSingle(float.MinValue,float.MaxValue);
public int PortalPoint => Field("PortalPoint").AsInt32(int.MinValue,int.MaxValue);
public SaveData3_TargetConquestPortalAmbientState060_PortalAction PortalAction => new SaveData3_TargetConquestPortalAmbientState060_PortalAction(Field("PortalAction"),Lifetime); }
/// <summary>
/// Two-component float value read from keys x and y. Velocity below has the identical shape under a
/// different schema path.
/// </summary>
public sealed class SaveData3_TargetConquestPortalAmbientState060_Position : FrozenSaveDto060 {
public SaveData3_TargetConquestPortalAmbientState060_Position(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestPortalAmbientState060/properties/Position", value, lifetime, false) { }
/// <summary>
/// Each property read calls Field again, so reading x and then y makes two separate lookups.
/// </summary>
public float x => Field("x").AsSingle(float.MinValue,float.MaxValue);
public float y => Field("y").AsSingle(float.MinValue,float.MaxValue); }
public sealed class SaveData3_TargetConquestPortalAmbientState060_Velocity : FrozenSaveDto060 {
public SaveData3_TargetConquestPortalAmbientState060_Velocity(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestPortalAmbientState060/properties/Velocity", value, lifetime, false) { }
public float x => Field("x").AsSingle(float.MinValue,float.MaxValue);
public float y => Field("y").AsSingle(float.MinValue,float.MaxValue); }
/// <summary>
/// Action state inside a portal ambient entry. Its Anchor and LockedAim wrappers are typed from
/// TargetPortalMonsterActionState060, while the scalar fields are read directly here.
/// </summary>
public sealed class SaveData3_TargetConquestPortalAmbientState060_PortalAction : FrozenSaveDto060 {
public SaveData3_TargetConquestPortalAmbientState060_PortalAction(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc3#/$defs/TargetConquestPortalAmbientState060/properties/PortalAction", value, lifetime, false) { }
public string CatalogId => Field("CatalogId").AsString();
public int Phase => Field("Phase").AsInt32(int.MinValue,int.MaxValue);
public int Ammunition => Field("Ammunition").AsInt32(int.MinValue,int.MaxValue);
public float Remaining => Field("Remaining").AsSingle(float.MinValue,float.MaxValue);
public bool HitSpent => Field("HitSpent").AsBoolean();
public SaveData3_TargetPortalMonsterActionState060_Anchor Anchor => new SaveData3_TargetPortalMonsterActionState060_Anchor(Field("Anchor"),Lifetime);
public SaveData3_TargetPortalMonsterActionState060_LockedAim LockedAim => new SaveData3_TargetPortalMonsterActionState060_LockedAim(Field("LockedAim"),Lifetime); }
/// <summary>
/// Branch at index 2 of the NativeScenePart oneOf in doc0: a kind string beside a state object.
/// This view reads kind but does not itself choose the branch from it.
/// </summary>
public sealed class SaveData0_NativeScenePart_oneOf_Branch2 : FrozenSaveDto060 {
public SaveData0_NativeScenePart_oneOf_Branch2(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/NativeScenePart/oneOf/2", value, lifetime, false) { }
/// <summary>
/// kind comes back as a plain string, and nothing in this class compares it to an expected value.
/// </summary>
public string kind => Field("kind").AsString();
public SaveData0_NativeScenePart_oneOf_Branch2_state state => new SaveData0_NativeScenePart_oneOf_Branch2_state(Field("state"),Lifetime); }
/// <summary>
/// Scene state for that branch, reading the same keys with the same wrapper types as
/// SaveData0_CastleWorld, so both classes produce the same nested views.
/// </summary>
public sealed class SaveData0_NativeScenePart_oneOf_Branch2_state : FrozenSaveDto060 {
public SaveData0_NativeScenePart_oneOf_Branch2_state(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/NativeScenePart/oneOf/2/properties/state", value, lifetime, false) { }
public SaveData0_CastleWorld_native native => new SaveData0_CastleWorld_native(Field("native"),Lifetime);
public int seed => Field("seed").AsInt32(int.MinValue,int.MaxValue);
/// <summary>
/// runId is held as a string and converted to a Guid by ContractDomains060.Uuid each time the
/// property is read.
/// </summary>
public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
/// <summary>
/// originHeight and maxReachedFloor are read as long through AsInt64Decimal with the full long
/// range as bounds.
/// </summary>
public long originHeight => Field("originHeight").AsInt64Decimal(long.MinValue,long.MaxValue);
public long maxReachedFloor => Field("maxReachedFloor").AsInt64Decimal(long.MinValue,long.MaxValue);
/// <summary>
/// Each of the three lists maps every array item to a new wrapper sharing this object's Lifetime.
/// Because the property builds a fresh list on every read, take it once into a local before
/// indexing it repeatedly.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_segments_items> segments => new SaveMappedList060<SaveData0_CastleWorld_segments_items>(Field("segments").Items,x=>new SaveData0_CastleWorld_segments_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_enemies_items> enemies => new SaveMappedList060<SaveData0_CastleWorld_enemies_items>(Field("enemies").Items,x=>new SaveData0_CastleWorld_enemies_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_revivePoints_items> revivePoints => new SaveMappedList060<SaveData0_CastleWorld_revivePoints_items>(Field("revivePoints").Items,x=>new SaveData0_CastleWorld_revivePoints_items(x,Lifetime)); }
/// <summary>
/// Castle world definition: a native scene block, an int seed, a Guid run id, two long values, and
/// lists of segments, enemies and revive points.
/// </summary>
public sealed class SaveData0_CastleWorld : FrozenSaveDto060 {
public SaveData0_CastleWorld(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/CastleWorld", value, lifetime, false) { }
public SaveData0_CastleWorld_native native => new SaveData0_CastleWorld_native(Field("native"),Lifetime);
public int seed => Field("seed").AsInt32(int.MinValue,int.MaxValue);
public System.Guid runId => Syvotix.Contracts060.ContractDomains060.Uuid(Field("runId").AsString());
public long originHeight => Field("originHeight").AsInt64Decimal(long.MinValue,long.MaxValue);
public long maxReachedFloor => Field("maxReachedFloor").AsInt64Decimal(long.MinValue,long.MaxValue);
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_segments_items> segments => new SaveMappedList060<SaveData0_CastleWorld_segments_items>(Field("segments").Items,x=>new SaveData0_CastleWorld_segments_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_enemies_items> enemies => new SaveMappedList060<SaveData0_CastleWorld_enemies_items>(Field("enemies").Items,x=>new SaveData0_CastleWorld_enemies_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_CastleWorld_revivePoints_items> revivePoints => new SaveMappedList060<SaveData0_CastleWorld_revivePoints_items>(Field("revivePoints").Items,x=>new SaveData0_CastleWorld_revivePoints_items(x,Lifetime)); }
/// <summary>
/// The native block of CastleWorld reuses wrapper types from the NoncampaignScene definition, so
/// its entries have the same shapes as that scene's entries.
/// </summary>
public sealed class SaveData0_CastleWorld_native : FrozenSaveDto060 {
public SaveData0_CastleWorld_native(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime=null) : base("doc0#/$defs/CastleWorld/properties/native", value, lifetime, false) { }
public string GeometryVersion => Field("GeometryVersion").AsString();
public string GeometryFingerprint => Field("GeometryFingerprint").AsString();
/// <summary>
/// Lifts, Transports and Platforms each wrap array items in NoncampaignScene item views bound to
/// this Lifetime.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Lifts_items> Lifts => new SaveMappedList060<SaveData0_NoncampaignScene_Lifts_items>(Field("Lifts").Items,x=>new SaveData0_NoncampaignScene_Lifts_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Transports_items> Transports => new SaveMappedList060<SaveData0_NoncampaignScene_Transports_items>(Field("Transports").Items,x=>new SaveData0_NoncampaignScene_Transports_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Platforms_items> Platforms => new SaveMappedList060<SaveData0_NoncampaignScene_Platforms_items>(Field("Platforms").Items,x=>new SaveData0_NoncampaignScene_Platforms_items(x,Lifetime));
public bool BossDead => Field("BossDead").AsBoolean();
public bool PortalClosed => Field("PortalClosed").AsBoolean();
public SaveData0_NoncampaignScene_Spawn Spawn => new SaveData0_NoncampaignScene_Spawn(Field("Spawn"),Lifetime);
/// <summary>
/// Spawn and World are single nested objects, not lists, and are wrapped with no null test.
/// </summary>
public SaveData0_NoncampaignScene_World World => new SaveData0_NoncampaignScene_World(Field("World"),Lifetime);
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Heroes_items> Heroes => new SaveMappedList060<SaveData0_NoncampaignScene_Heroes_items>(Field("Heroes").Items,x=>new SaveData0_NoncampaignScene_Heroes_items(x,Lifetime));
/// <summary>
/// DeadSlots maps each item straight to int with AsInt32 and does not test items for JSON null,
/// unlike Occupants above.
/// </summary>
public System.Collections.Generic.IReadOnlyList<int> DeadSlots => new SaveMappedList060<int>(Field("DeadSlots").Items,x=>x.AsInt32(int.MinValue,int.MaxValue));
/// <summary>
/// ReviveRemaining and DeadSlots are separate lists, and nothing here links their lengths.
/// </summary>
public System.Collections.Generic.IReadOnlyList<float> ReviveRemaining => new SaveMappedList060<float>(Field("ReviveRemaining").Items,x=>x.AsSingle(float.MinValue,float.MaxValue));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Enemies_items> Enemies => new SaveMappedList060<SaveData0_NoncampaignScene_Enemies_items>(Field("Enemies").Items,x=>new SaveData0_NoncampaignScene_Enemies_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Npcs_items> Npcs => new SaveMappedList060<SaveData0_NoncampaignScene_Npcs_items>(Field("Npcs").Items,x=>new SaveData0_NoncampaignScene_Npcs_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Weapons_items> Weapons => new SaveMappedList060<SaveData0_NoncampaignScene_Weapons_items>(Field("Weapons").Items,x=>new SaveData0_NoncampaignScene_Weapons_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Equipment_items> Equipment => new SaveMappedList060<SaveData0_NoncampaignScene_Equipment_items>(Field("Equipment").Items,x=>new SaveData0_NoncampaignScene_Equipment_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Hazards_items> Hazards => new SaveMappedList060<SaveData0_NoncampaignScene_Hazards_items>(Field("Hazards").Items,x=>new SaveData0_NoncampaignScene_Hazards_items(x,Lifetime));
/// <summary>
/// Bushes is a list of floats, with each item converted by AsSingle when it is accessed.
/// </summary>
public System.Collections.Generic.IReadOnlyList<float> Bushes => new SaveMappedList060<float>(Field("Bushes").Items,x=>x.AsSingle(float.MinValue,float.MaxValue));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Underground_items> Underground => new SaveMappedList060<SaveData0_NoncampaignScene_Underground_items>(Field("Underground").Items,x=>new SaveData0_NoncampaignScene_Underground_items(x,Lifetime));
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Cables_items> Cables => new SaveMappedList060<SaveData0_NoncampaignScene_Cables_items>(Field("Cables").Items,x=>new SaveData0_NoncampaignScene_Cables_items(x,Lifetime));
/// <summary>
/// Boss follows the same optional rule as Debris: null or JSON null gives null, and anything else
/// becomes the first anyOf branch. HasBoss and BossHealth are read separately, and nothing here
/// checks them against whether Boss is null.
/// </summary>
public SaveData0_NoncampaignScene_Boss_anyOf_Branch0 Boss { get{var boss=Field("Boss");return boss is null || boss.Kind==Syvotix.Contracts060.JsonKind060.Null ? null : new SaveData0_NoncampaignScene_Boss_anyOf_Branch0(boss,Lifetime);} }
public bool HasBoss => Field("HasBoss").AsBoolean();
public float BossHealth => Field("BossHealth").AsSingle(float.MinValue,float.MaxValue);
/// <summary>
/// content is wrapped without a null test, unlike Boss.
/// </summary>
public SaveData0_NoncampaignScene_content content => new SaveData0_NoncampaignScene_content(Field("content"),Lifetime);
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_participants_items> participants => new SaveMappedList060<SaveData0_NoncampaignScene_participants_items>(Field("participants").Items,x=>new SaveData0_NoncampaignScene_participants_items(x,Lifetime));
/// <summary>
/// Invaders, like participants, builds a new mapped list of item wrappers on each read.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData0_NoncampaignScene_Invaders_items> Invaders => new SaveMappedList060<SaveData0_NoncampaignScene_Invaders_items>(Field("Invaders").Items,x=>new SaveData0_NoncampaignScene_Invaders_items(x,Lifetime)); }
}
