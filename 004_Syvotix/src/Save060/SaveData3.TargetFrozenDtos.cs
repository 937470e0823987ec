/*
 * Typed, read-only views over parsed JSON save values: each class wraps a
 * Syvotix.Contracts060.JsonValue060 and exposes its named fields as int, long, float, bool,
 * string, list or nested-view properties. Every getter looks its field up through Field(name) when
 * it is read and converts it with an As... call, so these getters store nothing. A nested or list
 * property builds a new wrapper on each read. Each nested view receives the parent's Lifetime,
 * which passes one SaveDtoLease060 reference down the whole tree below a root wrapper. Several
 * classes expose the same member set under different schema paths, and nested properties often use
 * a sibling class's type rather than one named for their own path.
 */
using System.Collections.Generic;

namespace Syvotix.Save060
{
/// <summary>
/// Mirrors the TargetAlphaNpcActionSnapshot schema definition.
/// SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 reads the same fields into the same
/// nested types, so a change to the shape here is matched by that class only if it is edited as
/// well.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcActionSnapshot:FrozenSaveDto060
{
/// <summary>
/// Hands the base the schema path this view stands for, in JSON Schema $defs/properties form,
/// together with the raw value and the optional lease. lifetime is null when omitted, and every
/// nested view created below gets whatever Lifetime the base holds.
/// </summary>
public SaveData3_TargetAlphaNpcActionSnapshot(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcActionSnapshot",value,lifetime,false){}
/// <summary>
/// The bounds given are the full int range, so they add no limit beyond what an int can hold. The
/// same is true of every AsInt32, AsSingle and AsInt64Decimal call in this file, since each one
/// passes its type's MinValue and MaxValue.
/// </summary>
public int Supplies{get{return Field("Supplies").AsInt32(int.MinValue,int.MaxValue);}}
public int Tools{get{return Field("Tools").AsInt32(int.MinValue,int.MaxValue);}}
public int MischiefRemaining{get{return Field("MischiefRemaining").AsInt32(int.MinValue,int.MaxValue);}}
public int ActionSequence{get{return Field("ActionSequence").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// Each read wraps the field's Items in a new SaveMappedList060 whose converter calls AsString on
/// each element. Unlike Occupants further down, this converter has no null test, so a JSON null
/// element is passed straight to AsString.
/// </summary>
public IReadOnlyList<string> TradedIds{get{return new SaveMappedList060<string>(Field("TradedIds").Items,x=>x.AsString());}}
/// <summary>
/// Returns null in two cases: when Field hands back null, or when the value's Kind is
/// JsonKind060.Null. Any other kind goes to AsString, so a stored null gives null and a stored
/// string gives that string.
/// </summary>
public string AggressorId{get{var v=Field("AggressorId");if(v==null||v.Kind==Syvotix.Contracts060.JsonKind060.Null)return null;return v.AsString();}}
/// <summary>
/// Each element becomes a Memories_items view bound to this object's Lifetime. Because the list is
/// built anew per read, two reads of the property give two distinct list objects over the same
/// Items.
/// </summary>
public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items> Memories{get{return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items>(Field("Memories").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Memories_items(x,Lifetime));}}
public int Reaction{get{return Field("Reaction").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// ReactionRemaining and the two cooldowns are read as floats, while Reaction and the counters
/// above are read as ints. A stored value has to suit the conversion its getter uses.
/// </summary>
public float ReactionRemaining{get{return Field("ReactionRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float ActionCooldown{get{return Field("ActionCooldown").AsSingle(float.MinValue,float.MaxValue);}}
public float MischiefCooldown{get{return Field("MischiefCooldown").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// Read through AsBoolean with no null test, unlike AggressorId.
/// </summary>
public bool EscortActive{get{return Field("EscortActive").AsBoolean();}}
public bool CourierActive{get{return Field("CourierActive").AsBoolean();}}
/// <summary>
/// Builds a new TravelTarget view on every read. Its x and y are floats, whereas Structures items
/// carry int x and y.
/// </summary>
public SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget TravelTarget{get{return new SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget(Field("TravelTarget"),Lifetime);}}
/// <summary>
/// Each element is wrapped as a Structures_items view that shares this object's Lifetime.
/// </summary>
public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items> Structures{get{return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items>(Field("Structures").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Structures_items(x,Lifetime));}}
}

/// <summary>
/// Element view for each entry of the Memories array. It reads the same three fields as
/// SaveData3_TargetAlphaNpcMemorySnapshot but is built for the array-items schema path.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcActionSnapshot_Memories_items:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcActionSnapshot_Memories_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcActionSnapshot/properties/Memories/items",value,lifetime,false){}
/// <summary>
/// Read with a plain AsString and no null test, so only AggressorId-style getters turn a JSON null
/// into a C# null.
/// </summary>
public string ActorId{get{return Field("ActorId").AsString();}}
public int DeliberateActs{get{return Field("DeliberateActs").AsInt32(int.MinValue,int.MaxValue);}}
public float LastActAge{get{return Field("LastActAge").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Standalone memory view with the same fields and conversions as the Memories array items above.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcMemorySnapshot:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcMemorySnapshot(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcMemorySnapshot",value,lifetime,false){}
public string ActorId{get{return Field("ActorId").AsString();}}
public int DeliberateActs{get{return Field("DeliberateActs").AsInt32(int.MinValue,int.MaxValue);}}
public float LastActAge{get{return Field("LastActAge").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float coordinate pair for the travel target, read on demand like every other view here.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcActionSnapshot/properties/TravelTarget",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Integer coordinate pair for each Structures entry. It has the same fields as
/// SaveData3_TargetGridPoint2, built for a different schema path.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcActionSnapshot_Structures_items:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcActionSnapshot_Structures_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcActionSnapshot/properties/Structures/items",value,lifetime,false){}
public int x{get{return Field("x").AsInt32(int.MinValue,int.MaxValue);}}
public int y{get{return Field("y").AsInt32(int.MinValue,int.MaxValue);}}
}

/// <summary>
/// Integer grid point that shares its shape with the Structures items.
/// </summary>
public sealed class SaveData3_TargetGridPoint2:FrozenSaveDto060
{
public SaveData3_TargetGridPoint2(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetGridPoint2",value,lifetime,false){}
public int x{get{return Field("x").AsInt32(int.MinValue,int.MaxValue);}}
public int y{get{return Field("y").AsInt32(int.MinValue,int.MaxValue);}}
}

/// <summary>
/// Float pair for a civilian pilot's position. Its shape matches the Velocity view below and the
/// decoy and weapon coordinate views.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_Position:FrozenSaveDto060
{
public SaveData3_TargetCivilianPilotSnapshot_Position(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCivilianPilotSnapshot/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float pair for a civilian pilot's velocity, read on demand.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_Velocity:FrozenSaveDto060
{
public SaveData3_TargetCivilianPilotSnapshot_Velocity(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCivilianPilotSnapshot/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// View for the first anyOf branch of the Actions schema. Nothing in this class tests which branch
/// a value matches, so the caller chooses this wrapper.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0:FrozenSaveDto060
{
public SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCivilianPilotSnapshot/properties/Actions/anyOf/0",value,lifetime,false){}
public int Supplies{get{return Field("Supplies").AsInt32(int.MinValue,int.MaxValue);}}
public int Tools{get{return Field("Tools").AsInt32(int.MinValue,int.MaxValue);}}
public int MischiefRemaining{get{return Field("MischiefRemaining").AsInt32(int.MinValue,int.MaxValue);}}
public int ActionSequence{get{return Field("ActionSequence").AsInt32(int.MinValue,int.MaxValue);}}
public IReadOnlyList<string> TradedIds{get{return new SaveMappedList060<string>(Field("TradedIds").Items,x=>x.AsString());}}
/// <summary>
/// Same null mapping as AggressorId in TargetAlphaNpcActionSnapshot: a missing value or a
/// JsonKind060.Null value gives null.
/// </summary>
public string AggressorId{get{var v=Field("AggressorId");if(v==null||v.Kind==Syvotix.Contracts060.JsonKind060.Null)return null;return v.AsString();}}
/// <summary>
/// Elements use the TargetAlphaNpcActionSnapshot Memories item type rather than a type named for
/// this branch, so both views yield the same element class.
/// </summary>
public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items> Memories{get{return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items>(Field("Memories").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Memories_items(x,Lifetime));}}
public int Reaction{get{return Field("Reaction").AsInt32(int.MinValue,int.MaxValue);}}
public float ReactionRemaining{get{return Field("ReactionRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float ActionCooldown{get{return Field("ActionCooldown").AsSingle(float.MinValue,float.MaxValue);}}
public float MischiefCooldown{get{return Field("MischiefCooldown").AsSingle(float.MinValue,float.MaxValue);}}
public bool EscortActive{get{return Field("EscortActive").AsBoolean();}}
public bool CourierActive{get{return Field("CourierActive").AsBoolean();}}
/// <summary>
/// TravelTarget and Structures below also use the TargetAlphaNpcActionSnapshot nested types.
/// </summary>
public SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget TravelTarget{get{return new SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget(Field("TravelTarget"),Lifetime);}}
public IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items> Structures{get{return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items>(Field("Structures").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Structures_items(x,Lifetime));}}
}

/// <summary>
/// Element view for each Decoys entry. Position and Velocity use the TargetAlphaNpcDecoySnapshot
/// coordinate types, so it reads exactly like SaveData3_TargetAlphaNpcDecoySnapshot.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_Decoys_items:FrozenSaveDto060
{
public SaveData3_TargetCivilianPilotSnapshot_Decoys_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCivilianPilotSnapshot/properties/Decoys/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public string OwnerId{get{return Field("OwnerId").AsString();}}
public SaveData3_TargetAlphaNpcDecoySnapshot_Position Position{get{return new SaveData3_TargetAlphaNpcDecoySnapshot_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaNpcDecoySnapshot_Velocity Velocity{get{return new SaveData3_TargetAlphaNpcDecoySnapshot_Velocity(Field("Velocity"),Lifetime);}}
/// <summary>
/// ArmRemaining and LifeRemaining are floats read on demand, and Spent below is a bool with no null
/// test.
/// </summary>
public float ArmRemaining{get{return Field("ArmRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float LifeRemaining{get{return Field("LifeRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public bool Spent{get{return Field("Spent").AsBoolean();}}
}

/// <summary>
/// Standalone decoy view with the same fields and nested types as the Decoys array items.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcDecoySnapshot:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcDecoySnapshot(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcDecoySnapshot",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public string OwnerId{get{return Field("OwnerId").AsString();}}
public SaveData3_TargetAlphaNpcDecoySnapshot_Position Position{get{return new SaveData3_TargetAlphaNpcDecoySnapshot_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetAlphaNpcDecoySnapshot_Velocity Velocity{get{return new SaveData3_TargetAlphaNpcDecoySnapshot_Velocity(Field("Velocity"),Lifetime);}}
public float ArmRemaining{get{return Field("ArmRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float LifeRemaining{get{return Field("LifeRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public bool Spent{get{return Field("Spent").AsBoolean();}}
}

/// <summary>
/// Float position pair used by both decoy views.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcDecoySnapshot_Position:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcDecoySnapshot_Position(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcDecoySnapshot/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float velocity pair used by both decoy views.
/// </summary>
public sealed class SaveData3_TargetAlphaNpcDecoySnapshot_Velocity:FrozenSaveDto060
{
public SaveData3_TargetAlphaNpcDecoySnapshot_Velocity(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaNpcDecoySnapshot/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Element view for each Weapons entry. Position and Velocity come from the
/// TargetWeaponPickupSnapshot types, so it matches SaveData3_TargetWeaponPickupSnapshot member for
/// member.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items:FrozenSaveDto060
{
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Weapons/items",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// OwnerId may be null: a missing or JsonKind060.Null value returns null. Id above has no such
/// test.
/// </summary>
public string OwnerId{get{var v=Field("OwnerId");if(v==null||v.Kind==Syvotix.Contracts060.JsonKind060.Null)return null;return v.AsString();}}
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// Magazine and Reserve are ints, while the two timers below are floats.
/// </summary>
public int Magazine{get{return Field("Magazine").AsInt32(int.MinValue,int.MaxValue);}}
public int Reserve{get{return Field("Reserve").AsInt32(int.MinValue,int.MaxValue);}}
public float ReloadRemaining{get{return Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float ShotRemaining{get{return Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public SaveData3_TargetWeaponPickupSnapshot_Position Position{get{return new SaveData3_TargetWeaponPickupSnapshot_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetWeaponPickupSnapshot_Velocity Velocity{get{return new SaveData3_TargetWeaponPickupSnapshot_Velocity(Field("Velocity"),Lifetime);}}
}

/// <summary>
/// Pickup view with the same fields and nested types as the Weapons array items, including the
/// nullable OwnerId.
/// </summary>
public sealed class SaveData3_TargetWeaponPickupSnapshot:FrozenSaveDto060
{
public SaveData3_TargetWeaponPickupSnapshot(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetWeaponPickupSnapshot",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
/// <summary>
/// Same null mapping as the Weapons items' OwnerId.
/// </summary>
public string OwnerId{get{var v=Field("OwnerId");if(v==null||v.Kind==Syvotix.Contracts060.JsonKind060.Null)return null;return v.AsString();}}
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
public int Magazine{get{return Field("Magazine").AsInt32(int.MinValue,int.MaxValue);}}
public int Reserve{get{return Field("Reserve").AsInt32(int.MinValue,int.MaxValue);}}
public float ReloadRemaining{get{return Field("ReloadRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float ShotRemaining{get{return Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public SaveData3_TargetWeaponPickupSnapshot_Position Position{get{return new SaveData3_TargetWeaponPickupSnapshot_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetWeaponPickupSnapshot_Velocity Velocity{get{return new SaveData3_TargetWeaponPickupSnapshot_Velocity(Field("Velocity"),Lifetime);}}
}

/// <summary>
/// Float position pair used by the pickup view and the Weapons items.
/// </summary>
public sealed class SaveData3_TargetWeaponPickupSnapshot_Position:FrozenSaveDto060
{
public SaveData3_TargetWeaponPickupSnapshot_Position(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetWeaponPickupSnapshot/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float velocity pair used by the pickup view and the Weapons items.
/// </summary>
public sealed class SaveData3_TargetWeaponPickupSnapshot_Velocity:FrozenSaveDto060
{
public SaveData3_TargetWeaponPickupSnapshot_Velocity(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetWeaponPickupSnapshot/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Element view for each Equipment entry. It pairs a Definition with a State and uses the
/// TargetHeroMissionEquipmentState nested types, so it reads the same as that class.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items:FrozenSaveDto060
{
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Equipment/items",value,lifetime,false){}
public SaveData3_TargetHeroMissionEquipmentState_Definition Definition{get{return new SaveData3_TargetHeroMissionEquipmentState_Definition(Field("Definition"),Lifetime);}}
public SaveData3_TargetHeroMissionEquipmentState_State State{get{return new SaveData3_TargetHeroMissionEquipmentState_State(Field("State"),Lifetime);}}
}

/// <summary>
/// Equipment view holding a Definition and a State. Each read of either property builds a new
/// nested wrapper that shares this Lifetime.
/// </summary>
public sealed class SaveData3_TargetHeroMissionEquipmentState:FrozenSaveDto060
{
public SaveData3_TargetHeroMissionEquipmentState(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetHeroMissionEquipmentState",value,lifetime,false){}
public SaveData3_TargetHeroMissionEquipmentState_Definition Definition{get{return new SaveData3_TargetHeroMissionEquipmentState_Definition(Field("Definition"),Lifetime);}}
public SaveData3_TargetHeroMissionEquipmentState_State State{get{return new SaveData3_TargetHeroMissionEquipmentState_State(Field("State"),Lifetime);}}
}

/// <summary>
/// Definition part of an equipment entry. Its Position uses the TargetSharedEquipmentDefinition
/// coordinate type, and its string ids are read without a null test.
/// </summary>
public sealed class SaveData3_TargetHeroMissionEquipmentState_Definition:FrozenSaveDto060
{
public SaveData3_TargetHeroMissionEquipmentState_Definition(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetHeroMissionEquipmentState/properties/Definition",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public string CatalogId{get{return Field("CatalogId").AsString();}}
public string StyleId{get{return Field("StyleId").AsString();}}
public string PaletteId{get{return Field("PaletteId").AsString();}}
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// Position is built from the shared-definition coordinate view, so it has float x and y.
/// </summary>
public SaveData3_TargetSharedEquipmentDefinition_Position Position{get{return new SaveData3_TargetSharedEquipmentDefinition_Position(Field("Position"),Lifetime);}}
public int Style{get{return Field("Style").AsInt32(int.MinValue,int.MaxValue);}}
}

/// <summary>
/// Shared definition view with the same members and Position type as the hero mission Definition
/// view.
/// </summary>
public sealed class SaveData3_TargetSharedEquipmentDefinition:FrozenSaveDto060
{
public SaveData3_TargetSharedEquipmentDefinition(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetSharedEquipmentDefinition",value,lifetime,false){}
public string Id{get{return Field("Id").AsString();}}
public string CatalogId{get{return Field("CatalogId").AsString();}}
public string StyleId{get{return Field("StyleId").AsString();}}
public string PaletteId{get{return Field("PaletteId").AsString();}}
public int Kind{get{return Field("Kind").AsInt32(int.MinValue,int.MaxValue);}}
public SaveData3_TargetSharedEquipmentDefinition_Position Position{get{return new SaveData3_TargetSharedEquipmentDefinition_Position(Field("Position"),Lifetime);}}
public int Style{get{return Field("Style").AsInt32(int.MinValue,int.MaxValue);}}
}

/// <summary>
/// Float position pair used by both definition views.
/// </summary>
public sealed class SaveData3_TargetSharedEquipmentDefinition_Position:FrozenSaveDto060
{
public SaveData3_TargetSharedEquipmentDefinition_Position(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetSharedEquipmentDefinition/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// State part of an equipment entry. Position and Velocity use the TargetConquestEquipmentState
/// types, so it matches that class member for member.
/// </summary>
public sealed class SaveData3_TargetHeroMissionEquipmentState_State:FrozenSaveDto060
{
public SaveData3_TargetHeroMissionEquipmentState_State(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetHeroMissionEquipmentState/properties/State",value,lifetime,false){}
public string DefinitionId{get{return Field("DefinitionId").AsString();}}
public string StyleId{get{return Field("StyleId").AsString();}}
public string PaletteId{get{return Field("PaletteId").AsString();}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
public float Fuel{get{return Field("Fuel").AsSingle(float.MinValue,float.MaxValue);}}
public int Ammo{get{return Field("Ammo").AsInt32(int.MinValue,int.MaxValue);}}
public int VariantSeed{get{return Field("VariantSeed").AsInt32(int.MinValue,int.MaxValue);}}
public int Facing{get{return Field("Facing").AsInt32(int.MinValue,int.MaxValue);}}
/// <summary>
/// Revision is the one field in these views read as a long, through AsInt64Decimal over the full
/// long range. It appears here and in the conquest state.
/// </summary>
public long Revision{get{return Field("Revision").AsInt64Decimal(long.MinValue,long.MaxValue);}}
/// <summary>
/// Each element is mapped on its own: a null reference or JsonKind060.Null gives a null entry, and
/// anything else goes through AsString. For example, items "a" and null yield "a" then null.
/// </summary>
public IReadOnlyList<string> Occupants{get{return new SaveMappedList060<string>(Field("Occupants").Items,x=>x==null||x.Kind==Syvotix.Contracts060.JsonKind060.Null?null:x.AsString());}}
/// <summary>
/// Position and Velocity come from the conquest state types and are built fresh on each read.
/// </summary>
public SaveData3_TargetConquestEquipmentState_Position Position{get{return new SaveData3_TargetConquestEquipmentState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetConquestEquipmentState_Velocity Velocity{get{return new SaveData3_TargetConquestEquipmentState_Velocity(Field("Velocity"),Lifetime);}}
public float ShotRemaining{get{return Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);}}
public float JumpRemaining{get{return Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Equipment state view with the same fields as the hero mission State, including the long Revision
/// and the null-tolerant Occupants list.
/// </summary>
public sealed class SaveData3_TargetConquestEquipmentState:FrozenSaveDto060
{
public SaveData3_TargetConquestEquipmentState(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetConquestEquipmentState",value,lifetime,false){}
public string DefinitionId{get{return Field("DefinitionId").AsString();}}
public string StyleId{get{return Field("StyleId").AsString();}}
public string PaletteId{get{return Field("PaletteId").AsString();}}
public float Health{get{return Field("Health").AsSingle(float.MinValue,float.MaxValue);}}
public float Fuel{get{return Field("Fuel").AsSingle(float.MinValue,float.MaxValue);}}
public int Ammo{get{return Field("Ammo").AsInt32(int.MinValue,int.MaxValue);}}
public int VariantSeed{get{return Field("VariantSeed").AsInt32(int.MinValue,int.MaxValue);}}
public int Facing{get{return Field("Facing").AsInt32(int.MinValue,int.MaxValue);}}
public long Revision{get{return Field("Revision").AsInt64Decimal(long.MinValue,long.MaxValue);}}
/// <summary>
/// Same per-element null mapping as the hero mission State's Occupants.
/// </summary>
public IReadOnlyList<string> Occupants{get{return new SaveMappedList060<string>(Field("Occupants").Items,x=>x==null||x.Kind==Syvotix.Contracts060.JsonKind060.Null?null:x.AsString());}}
public SaveData3_TargetConquestEquipmentState_Position Position{get{return new SaveData3_TargetConquestEquipmentState_Position(Field("Position"),Lifetime);}}
public SaveData3_TargetConquestEquipmentState_Velocity Velocity{get{return new SaveData3_TargetConquestEquipmentState_Velocity(Field("Velocity"),Lifetime);}}
public float ShotRemaining{get{return Field("ShotRemaining").AsSingle(float.MinValue,float.MaxValue);}}
/// <summary>
/// JumpRemaining and ShotRemaining are float timers read on demand.
/// </summary>
public float JumpRemaining{get{return Field("JumpRemaining").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float position pair used by both equipment state views.
/// </summary>
public sealed class SaveData3_TargetConquestEquipmentState_Position:FrozenSaveDto060
{
public SaveData3_TargetConquestEquipmentState_Position(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetConquestEquipmentState/properties/Position",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}

/// <summary>
/// Float velocity pair used by both equipment state views.
/// </summary>
public sealed class SaveData3_TargetConquestEquipmentState_Velocity:FrozenSaveDto060
{
public SaveData3_TargetConquestEquipmentState_Velocity(Syvotix.Contracts060.JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetConquestEquipmentState/properties/Velocity",value,lifetime,false){}
public float x{get{return Field("x").AsSingle(float.MinValue,float.MaxValue);}}
public float y{get{return Field("y").AsSingle(float.MinValue,float.MaxValue);}}
}
}
