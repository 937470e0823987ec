/*
 * Wraps parsed JSON save data in read-only views, each tagged with a schema pointer, covering
 * enemy action and tactical state, portal-monster actions and civilian pilot snapshots. Each class
 * passes its base a JSON Schema pointer under doc3's $defs, the backing JsonValue060 and an
 * optional lease. Every property reads its field from that value on each access instead of storing
 * it. Nested objects and lists are wrapped anew on every get and receive the parent's Lifetime, so
 * a whole tree of views shares one lease. Nullable members come back null when the field is null
 * or JSON null, and the allOf if/then/else views read through OptionalField with fallbacks.
 */
using Syvotix.Contracts060;

namespace Syvotix.Save060 {
public sealed class SaveData3_TargetMvpEnemyActionState : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyActionState(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyActionState",value,lifetime,false){}
/// <summary>
/// Required string: the result of Field goes straight to AsString with no null or JSON-null check,
/// unlike the optional members further down.
/// </summary>
public string CatalogId { get { return Field("CatalogId").AsString(); } }
public string BehaviorId { get { return Field("BehaviorId").AsString(); } }
/// <summary>
/// The bounds passed span the whole int range, so this call adds no tighter range than the type's
/// own. Every other AsInt32 call in these classes uses the same bounds.
/// </summary>
public int Phase { get { return Field("Phase").AsInt32(int.MinValue,int.MaxValue); } }
public int Magazine { get { return Field("Magazine").AsInt32(int.MinValue,int.MaxValue); } }
public int Reserve { get { return Field("Reserve").AsInt32(int.MinValue,int.MaxValue); } }
public int Capacity { get { return Field("Capacity").AsInt32(int.MinValue,int.MaxValue); } }
public int ActionHits { get { return Field("ActionHits").AsInt32(int.MinValue,int.MaxValue); } }
public int PatrolSide { get { return Field("PatrolSide").AsInt32(int.MinValue,int.MaxValue); } }
/// <summary>
/// The float bounds run from float.MinValue to float.MaxValue, so no range beyond the float type is
/// asked for here. The same holds for every AsSingle call below.
/// </summary>
public float PhaseRemaining { get { return Field("PhaseRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float SearchRemaining { get { return Field("SearchRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float MemoryRemaining { get { return Field("MemoryRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float PatrolElapsed { get { return Field("PatrolElapsed").AsSingle(float.MinValue,float.MaxValue); } }
public float ShieldHealth { get { return Field("ShieldHealth").AsSingle(float.MinValue,float.MaxValue); } }
public float FlightElapsed { get { return Field("FlightElapsed").AsSingle(float.MinValue,float.MaxValue); } }
/// <summary>
/// Builds a new wrapper on each read and passes this object's Lifetime, so the child view shares
/// the parent's lease. Callers that read LastSeen twice get two distinct objects over the same
/// JSON.
/// </summary>
public SaveData3_TargetMvpEnemyActionState_LastSeen LastSeen { get { return new SaveData3_TargetMvpEnemyActionState_LastSeen(Field("LastSeen"),Lifetime); } }
public SaveData3_TargetMvpEnemyActionState_Spawn Spawn { get { return new SaveData3_TargetMvpEnemyActionState_Spawn(Field("Spawn"),Lifetime); } }
public SaveData3_TargetMvpEnemyActionState_LockedAim LockedAim { get { return new SaveData3_TargetMvpEnemyActionState_LockedAim(Field("LockedAim"),Lifetime); } }
public bool InFlight { get { return Field("InFlight").AsBoolean(); } }
/// <summary>
/// The schema gives Tactical as an anyOf. Only branch 0 is wrapped, and only when the field is
/// non-null and not JSON null. Otherwise the getter returns default, which is null for this class
/// type.
/// </summary>
public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 Tactical { get { var c=Field("Tactical"); return c!=null && c.Kind!=JsonKind060.Null ? new SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(c,Lifetime) : default(SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0); } }
}
/// <summary>
/// Two-float x/y view. LastSeen, Spawn and LockedAim each have their own class, and all three
/// declare the same two members.
/// </summary>
public sealed class SaveData3_TargetMvpEnemyActionState_LastSeen : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyActionState_LastSeen(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyActionState/properties/LastSeen",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
public sealed class SaveData3_TargetMvpEnemyActionState_Spawn : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyActionState_Spawn(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyActionState/properties/Spawn",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
public sealed class SaveData3_TargetMvpEnemyActionState_LockedAim : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyActionState_LockedAim(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyActionState/properties/LockedAim",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
/// <summary>
/// Tactical branch 0 declares the same members and types as SaveData3_TargetMvpEnemyTacticalState,
/// but it reports its own anyOf/0 pointer to the base.
/// </summary>
public sealed class SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyActionState/properties/Tactical/anyOf/0",value,lifetime,false){}
public int Mode { get { return Field("Mode").AsInt32(int.MinValue,int.MaxValue); } }
public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue,float.MaxValue); } }
public float DecisionRemaining { get { return Field("DecisionRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float ReportRemaining { get { return Field("ReportRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float ObservationAge { get { return Field("ObservationAge").AsSingle(float.MinValue,float.MaxValue); } }
public float HoldRemaining { get { return Field("HoldRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public bool HasObservation { get { return Field("HasObservation").AsBoolean(); } }
/// <summary>
/// The nested wrappers reuse the TargetMvpEnemyTacticalState classes, so their pointers name that
/// definition's properties rather than this anyOf branch.
/// </summary>
public SaveData3_TargetMvpEnemyTacticalState_Goal Goal { get { return new SaveData3_TargetMvpEnemyTacticalState_Goal(Field("Goal"),Lifetime); } }
public SaveData3_TargetMvpEnemyTacticalState_Observed Observed { get { return new SaveData3_TargetMvpEnemyTacticalState_Observed(Field("Observed"),Lifetime); } }
public SaveData3_TargetMvpEnemyTacticalState_CoverFeet CoverFeet { get { return new SaveData3_TargetMvpEnemyTacticalState_CoverFeet(Field("CoverFeet"),Lifetime); } }
/// <summary>
/// Optional string: the getter returns null when the field is null or JSON null, and calls AsString
/// only after that check.
/// </summary>
public string AllyId { get { var c=Field("AllyId"); return c!=null && c.Kind!=JsonKind060.Null ? c.AsString() : default(string); } }
}
/// <summary>
/// Standalone view of the tactical definition. Its members and nested types match the Tactical
/// anyOf branch one for one, so a change to one usually needs the same change in the other.
/// </summary>
public sealed class SaveData3_TargetMvpEnemyTacticalState : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyTacticalState(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyTacticalState",value,lifetime,false){}
public int Mode { get { return Field("Mode").AsInt32(int.MinValue,int.MaxValue); } }
public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue,float.MaxValue); } }
public float DecisionRemaining { get { return Field("DecisionRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float ReportRemaining { get { return Field("ReportRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float ObservationAge { get { return Field("ObservationAge").AsSingle(float.MinValue,float.MaxValue); } }
public float HoldRemaining { get { return Field("HoldRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public bool HasObservation { get { return Field("HasObservation").AsBoolean(); } }
public SaveData3_TargetMvpEnemyTacticalState_Goal Goal { get { return new SaveData3_TargetMvpEnemyTacticalState_Goal(Field("Goal"),Lifetime); } }
public SaveData3_TargetMvpEnemyTacticalState_Observed Observed { get { return new SaveData3_TargetMvpEnemyTacticalState_Observed(Field("Observed"),Lifetime); } }
public SaveData3_TargetMvpEnemyTacticalState_CoverFeet CoverFeet { get { return new SaveData3_TargetMvpEnemyTacticalState_CoverFeet(Field("CoverFeet"),Lifetime); } }
public string AllyId { get { var c=Field("AllyId"); return c!=null && c.Kind!=JsonKind060.Null ? c.AsString() : default(string); } }
}
/// <summary>
/// Two-float view for Goal. Observed and CoverFeet below have the same x/y shape under their own
/// pointers.
/// </summary>
public sealed class SaveData3_TargetMvpEnemyTacticalState_Goal : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyTacticalState_Goal(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyTacticalState/properties/Goal",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
public sealed class SaveData3_TargetMvpEnemyTacticalState_Observed : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyTacticalState_Observed(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyTacticalState/properties/Observed",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
public sealed class SaveData3_TargetMvpEnemyTacticalState_CoverFeet : FrozenSaveDto060 { public SaveData3_TargetMvpEnemyTacticalState_CoverFeet(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetMvpEnemyTacticalState/properties/CoverFeet",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
/// <summary>
/// Position and Velocity under TargetCurrentHeroMissionEnemyState are plain x/y float pairs. Each
/// is read afresh from the JSON on every access.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_Position : FrozenSaveDto060 { public SaveData3_TargetCurrentHeroMissionEnemyState_Position(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCurrentHeroMissionEnemyState/properties/Position",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_Velocity : FrozenSaveDto060 { public SaveData3_TargetCurrentHeroMissionEnemyState_Velocity(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCurrentHeroMissionEnemyState/properties/Velocity",value,lifetime,false){}
public float x { get { return Field("x").AsSingle(float.MinValue,float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue,float.MaxValue); } }
}
/// <summary>
/// Brain branch 0 has the same members as SaveData3_TargetMvpEnemyActionState, and its nested
/// properties build the TargetMvpEnemyActionState wrapper types.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0 : FrozenSaveDto060 { public SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCurrentHeroMissionEnemyState/properties/Brain/anyOf/0",value,lifetime,false){}
public string CatalogId { get { return Field("CatalogId").AsString(); } }
public string BehaviorId { get { return Field("BehaviorId").AsString(); } }
public int Phase { get { return Field("Phase").AsInt32(int.MinValue,int.MaxValue); } }
public int Magazine { get { return Field("Magazine").AsInt32(int.MinValue,int.MaxValue); } }
public int Reserve { get { return Field("Reserve").AsInt32(int.MinValue,int.MaxValue); } }
public int Capacity { get { return Field("Capacity").AsInt32(int.MinValue,int.MaxValue); } }
public int ActionHits { get { return Field("ActionHits").AsInt32(int.MinValue,int.MaxValue); } }
public int PatrolSide { get { return Field("PatrolSide").AsInt32(int.MinValue,int.MaxValue); } }
public float PhaseRemaining { get { return Field("PhaseRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float SearchRemaining { get { return Field("SearchRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float MemoryRemaining { get { return Field("MemoryRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float PatrolElapsed { get { return Field("PatrolElapsed").AsSingle(float.MinValue,float.MaxValue); } }
public float ShieldHealth { get { return Field("ShieldHealth").AsSingle(float.MinValue,float.MaxValue); } }
public float FlightElapsed { get { return Field("FlightElapsed").AsSingle(float.MinValue,float.MaxValue); } }
/// <summary>
/// The wrapper is built with the ActionState property pointer even though this object is reached
/// through Brain's anyOf branch.
/// </summary>
public SaveData3_TargetMvpEnemyActionState_LastSeen LastSeen { get { return new SaveData3_TargetMvpEnemyActionState_LastSeen(Field("LastSeen"),Lifetime); } }
public SaveData3_TargetMvpEnemyActionState_Spawn Spawn { get { return new SaveData3_TargetMvpEnemyActionState_Spawn(Field("Spawn"),Lifetime); } }
public SaveData3_TargetMvpEnemyActionState_LockedAim LockedAim { get { return new SaveData3_TargetMvpEnemyActionState_LockedAim(Field("LockedAim"),Lifetime); } }
public bool InFlight { get { return Field("InFlight").AsBoolean(); } }
/// <summary>
/// Same null rule as the other Tactical getter: a null or JSON-null field gives null, and anything
/// else is wrapped as anyOf branch 0.
/// </summary>
public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 Tactical { get { var c=Field("Tactical"); return c!=null && c.Kind!=JsonKind060.Null ? new SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(c,Lifetime) : default(SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0); } }
}
/// <summary>
/// Portal action branch 0 carries catalog, phase, ammunition, timer and hit flag values. It draws
/// its Anchor and LockedAim classes from the TargetPortalMonsterActionState060 definition.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0 : FrozenSaveDto060 { public SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCurrentHeroMissionEnemyState/properties/PortalAction/anyOf/0",value,lifetime,false){}
public string CatalogId { get { return Field("CatalogId").AsString(); } }
public int Phase { get { return Field("Phase").AsInt32(int.MinValue,int.MaxValue); } }
public int Ammunition { get { return Field("Ammunition").AsInt32(int.MinValue,int.MaxValue); } }
public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue,float.MaxValue); } }
public bool HitSpent { get { return Field("HitSpent").AsBoolean(); } }
/// <summary>
/// A new Anchor wrapper is made per read and shares this view's lease.
/// </summary>
public SaveData3_TargetPortalMonsterActionState060_Anchor Anchor { get { return new SaveData3_TargetPortalMonsterActionState060_Anchor(Field("Anchor"),Lifetime); } }
public SaveData3_TargetPortalMonsterActionState060_LockedAim LockedAim { get { return new SaveData3_TargetPortalMonsterActionState060_LockedAim(Field("LockedAim"),Lifetime); } }
}
/// <summary>
/// One element of the snapshot's Npcs array. Its members and nested types are the same as
/// SaveData3_TargetCivilianPilotSnapshot, so both views read identical JSON shapes.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items : FrozenSaveDto060 { public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Npcs/items",value,lifetime,false){}
public string Id { get { return Field("Id").AsString(); } }
/// <summary>
/// CatalogId is optional here, and null or JSON null gives null. The allOf if/then/else views below
/// are tied to this field.
/// </summary>
public string CatalogId { get { var c=Field("CatalogId"); return c!=null && c.Kind!=JsonKind060.Null ? c.AsString() : default(string); } }
public SaveData3_TargetCivilianPilotSnapshot_Position Position { get { return new SaveData3_TargetCivilianPilotSnapshot_Position(Field("Position"),Lifetime); } }
public SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity { get { return new SaveData3_TargetCivilianPilotSnapshot_Velocity(Field("Velocity"),Lifetime); } }
public float Health { get { return Field("Health").AsSingle(float.MinValue,float.MaxValue); } }
public int Style { get { return Field("Style").AsInt32(int.MinValue,int.MaxValue); } }
public int AlphaSupplies { get { return Field("AlphaSupplies").AsInt32(int.MinValue,int.MaxValue); } }
public bool Opportunistic { get { return Field("Opportunistic").AsBoolean(); } }
/// <summary>
/// Actions is read as anyOf branch 0 when present and non-null, and as null otherwise.
/// </summary>
public SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions { get { var c=Field("Actions"); return c!=null && c.Kind!=JsonKind060.Null ? new SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(c,Lifetime) : default(SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0); } }
/// <summary>
/// Each read makes a new SaveMappedList060 over the Decoys items and maps each item into a
/// Decoys_items view that shares this Lifetime. Keep the list rather than re-reading Decoys to
/// avoid building new lists.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys { get { return new SaveMappedList060<SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(Field("Decoys").Items,x=>new SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x,Lifetime)); } }
}
/// <summary>
/// View of a civilian pilot snapshot. Position and Velocity use this definition's own property
/// classes, which the Npcs item view also uses.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot : FrozenSaveDto060 { public SaveData3_TargetCivilianPilotSnapshot(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCivilianPilotSnapshot",value,lifetime,false){}
public string Id { get { return Field("Id").AsString(); } }
public string CatalogId { get { var c=Field("CatalogId"); return c!=null && c.Kind!=JsonKind060.Null ? c.AsString() : default(string); } }
public SaveData3_TargetCivilianPilotSnapshot_Position Position { get { return new SaveData3_TargetCivilianPilotSnapshot_Position(Field("Position"),Lifetime); } }
public SaveData3_TargetCivilianPilotSnapshot_Velocity Velocity { get { return new SaveData3_TargetCivilianPilotSnapshot_Velocity(Field("Velocity"),Lifetime); } }
public float Health { get { return Field("Health").AsSingle(float.MinValue,float.MaxValue); } }
public int Style { get { return Field("Style").AsInt32(int.MinValue,int.MaxValue); } }
public int AlphaSupplies { get { return Field("AlphaSupplies").AsInt32(int.MinValue,int.MaxValue); } }
public bool Opportunistic { get { return Field("Opportunistic").AsBoolean(); } }
public SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0 Actions { get { var c=Field("Actions"); return c!=null && c.Kind!=JsonKind060.Null ? new SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0(c,Lifetime) : default(SaveData3_TargetCivilianPilotSnapshot_Actions_anyOf_Branch0); } }
/// <summary>
/// The same mapping as the Npcs item's Decoys: a new list per get, with items wrapped under the
/// parent lease.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData3_TargetCivilianPilotSnapshot_Decoys_items> Decoys { get { return new SaveMappedList060<SaveData3_TargetCivilianPilotSnapshot_Decoys_items>(Field("Decoys").Items,x=>new SaveData3_TargetCivilianPilotSnapshot_Decoys_items(x,Lifetime)); } }
}
/// <summary>
/// The JSON Schema "if" part of the snapshot's first allOf entry. It exposes only CatalogId, so its
/// condition is tested against that field.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_if : FrozenSaveDto060 { public SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCivilianPilotSnapshot/allOf/0/if",value,lifetime,false){}
/// <summary>
/// Returned as the raw JsonValue060 with no conversion, so the caller sees whatever kind the field
/// holds.
/// </summary>
public JsonValue060 CatalogId { get { return Field("CatalogId"); } }
}
/// <summary>
/// The "then" part, which applies when the if condition matches. Its fields are read through
/// OptionalField, so absent members get fallbacks instead of going through Field.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_then : FrozenSaveDto060 { public SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCivilianPilotSnapshot/allOf/0/then",value,lifetime,false){}
/// <summary>
/// Falls back to 0 when OptionalField returns null. Otherwise the value goes through the same
/// full-range AsInt32 as the required fields.
/// </summary>
public int AlphaSupplies { get { var c=OptionalField("AlphaSupplies"); return c==null ? 0 : c.AsInt32(int.MinValue,int.MaxValue); } }
/// <summary>
/// Hands back the raw JsonValue060 when present and null when OptionalField finds nothing.
/// </summary>
public JsonValue060 Actions { get { var c=OptionalField("Actions"); return c==null ? null : c; } }
}
/// <summary>
/// The "else" part, used when the if condition does not match. Here CatalogId and a typed Actions
/// object are both optional.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else : FrozenSaveDto060 { public SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCivilianPilotSnapshot/allOf/0/else",value,lifetime,false){}
/// <summary>
/// Null when OptionalField finds nothing. Otherwise the value is converted with AsString.
/// </summary>
public string CatalogId { get { var c=OptionalField("CatalogId"); return c==null ? null : c.AsString(); } }
/// <summary>
/// Wraps the field in the else-branch Actions view, sharing this Lifetime, or returns null when
/// OptionalField finds nothing.
/// </summary>
public SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else_Actions Actions { get { var c=OptionalField("Actions"); return c==null ? null : new SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else_Actions(c,Lifetime); } }
}
/// <summary>
/// Action state used under the else branch. Its members are required and read with Field, apart
/// from AggressorId, which takes the null check.
/// </summary>
public sealed class SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else_Actions : FrozenSaveDto060 { public SaveData3_TargetCivilianPilotSnapshot_allOf_Branch0_else_Actions(JsonValue060 value, SaveDtoLease060 lifetime=null):base("doc3#/\u0024defs/TargetCivilianPilotSnapshot/allOf/0/else/properties/Actions",value,lifetime,false){}
public int Supplies { get { return Field("Supplies").AsInt32(int.MinValue,int.MaxValue); } }
public int Tools { get { return Field("Tools").AsInt32(int.MinValue,int.MaxValue); } }
public int MischiefRemaining { get { return Field("MischiefRemaining").AsInt32(int.MinValue,int.MaxValue); } }
public int ActionSequence { get { return Field("ActionSequence").AsInt32(int.MinValue,int.MaxValue); } }
/// <summary>
/// Each item is mapped with AsString on access, and a new list object is returned on each read.
/// </summary>
public System.Collections.Generic.IReadOnlyList<string> TradedIds { get { return new SaveMappedList060<string>(Field("TradedIds").Items,x=>x.AsString()); } }
/// <summary>
/// Optional: null or JSON null gives null, and any other value goes through AsString.
/// </summary>
public string AggressorId { get { var c=Field("AggressorId"); return c!=null && c.Kind!=JsonKind060.Null ? c.AsString() : default(string); } }
/// <summary>
/// Memory entries are wrapped in TargetAlphaNpcActionSnapshot classes, one new wrapper per item,
/// all sharing this lease.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items> Memories { get { return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Memories_items>(Field("Memories").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Memories_items(x,Lifetime)); } }
public int Reaction { get { return Field("Reaction").AsInt32(int.MinValue,int.MaxValue); } }
public float ReactionRemaining { get { return Field("ReactionRemaining").AsSingle(float.MinValue,float.MaxValue); } }
public float ActionCooldown { get { return Field("ActionCooldown").AsSingle(float.MinValue,float.MaxValue); } }
public float MischiefCooldown { get { return Field("MischiefCooldown").AsSingle(float.MinValue,float.MaxValue); } }
public bool EscortActive { get { return Field("EscortActive").AsBoolean(); } }
public bool CourierActive { get { return Field("CourierActive").AsBoolean(); } }
/// <summary>
/// A new TravelTarget wrapper is made each time, using the TargetAlphaNpcActionSnapshot
/// definition's class.
/// </summary>
public SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget TravelTarget { get { return new SaveData3_TargetAlphaNpcActionSnapshot_TravelTarget(Field("TravelTarget"),Lifetime); } }
/// <summary>
/// Like Memories, this list is rebuilt on every get, and each structure item is wrapped with the
/// shared Lifetime.
/// </summary>
public System.Collections.Generic.IReadOnlyList<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items> Structures { get { return new SaveMappedList060<SaveData3_TargetAlphaNpcActionSnapshot_Structures_items>(Field("Structures").Items,x=>new SaveData3_TargetAlphaNpcActionSnapshot_Structures_items(x,Lifetime)); } }
}
}
