/*
 * Provides read-only typed views over a parsed JSON save document. Each sealed class wraps one
 * JsonValue060 node and passes its base a pointer string naming the JSON Schema location, under
 * doc3's $defs, that the node belongs to. Getters read a named member on every access and either
 * convert it or wrap it in another view that receives Lifetime, so views reached from one root
 * pass the same lease down the tree. Nothing is cached. Classes whose pointers end in if, then or
 * else mirror the conditional subschemas of the mission and boss definitions and expose only the
 * members those subschemas name.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060 {
/// <summary>
/// Top-level view of the mission runtime snapshot. Every property calls Field again and, for views
/// and lists, builds a new object, so reading Heroes twice gives two distinct list objects over the
/// same JSON items; compare contents, not references.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot : FrozenSaveDto060 {
/// <summary>
/// The lease passed here goes to the base, and each child view or list item created below receives
/// the base's Lifetime rather than this parameter directly.
/// </summary>
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot",value,lifetime){}
public int Version => Field("Version").AsInt32();
public int MapIndex => Field("MapIndex").AsInt32();
public int ActiveCheckpoint => Field("ActiveCheckpoint").AsInt32();
public int Kills => Field("Kills").AsInt32();
public string MapKey => Field("MapKey").AsString();
public string RunId => Field("RunId").AsString();
public string GeometryVersion => Field("GeometryVersion").AsString();
public string GeometryFingerprint => Field("GeometryFingerprint").AsString();
/// <summary>
/// Each list getter pairs the member's Items with a converter that wraps one JSON item in its own
/// view carrying Lifetime. The list object is rebuilt on every call, so a loop that reads it
/// repeatedly should keep the returned list in a local.
/// </summary>
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items> Lifts => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items>(Field("Lifts").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items> Transports => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items>(Field("Transports").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items> Platforms => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items>(Field("Platforms").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items(x,Lifetime));
public bool BossDead => Field("BossDead").AsBoolean();
public bool PortalClosed => Field("PortalClosed").AsBoolean();
/// <summary>
/// Spawn and World return a new view without inspecting the node first, unlike Boss below. The
/// result of these getters is therefore never a null reference, whatever the node holds.
/// </summary>
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn Spawn => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn(Field("Spawn"),Lifetime);
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World World => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World(Field("World"),Lifetime);
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items> Heroes => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items>(Field("Heroes").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items(x,Lifetime));
/// <summary>
/// Primitive lists convert each item with AsInt32 or AsSingle instead of wrapping it, so elements
/// come back as plain values rather than views.
/// </summary>
public IReadOnlyList<int> DeadSlots => new SaveMappedList060<int>(Field("DeadSlots").Items,x=>x.AsInt32());
public IReadOnlyList<float> ReviveRemaining => new SaveMappedList060<float>(Field("ReviveRemaining").Items,x=>x.AsSingle());
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items> Enemies => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items>(Field("Enemies").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items> Npcs => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items>(Field("Npcs").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items> Weapons => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items>(Field("Weapons").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items> Equipment => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items>(Field("Equipment").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items> Hazards => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items>(Field("Hazards").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items(x,Lifetime));
public IReadOnlyList<float> Bushes => new SaveMappedList060<float>(Field("Bushes").Items,x=>x.AsSingle());
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items> Underground => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items>(Field("Underground").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items> Cables => new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items>(Field("Cables").Items,x=>new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items(x,Lifetime));
/// <summary>
/// Boss is the only nullable view on this class. It returns null both when Field yields null and
/// when the node's Kind is JsonKind060.Null, and otherwise wraps the node as the first anyOf
/// alternative. For example, a save holding "Boss": null reads back as Boss == null, and no
/// exception is raised for it.
/// </summary>
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0 Boss {get{JsonValue060 ___boss=Field("Boss");return ___boss!=null && ___boss.Kind!=JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0(___boss,Lifetime) : null;}}
/// <summary>
/// HasBoss and BossHealth are read from their own members, and nothing in this class ties either of
/// them to whether Boss is null. The allOf/0 if, then and else views below correspond to that
/// pairing on the schema side.
/// </summary>
public bool HasBoss => Field("HasBoss").AsBoolean();
public float BossHealth => Field("BossHealth").AsSingle();
}
/// <summary>
/// Condition view for the mission's first allOf rule. It reads HasBoss through Field rather than
/// OptionalField.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_if : FrozenSaveDto060 {
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_if(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/allOf/0/if",value,lifetime){}
public bool HasBoss => Field("HasBoss").AsBoolean();
}
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_then : FrozenSaveDto060 {
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_then(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/allOf/0/then",value,lifetime){}
/// <summary>
/// Reads BossHealth as a 32-bit integer with 0 as the fallback when OptionalField returns null,
/// while the top-level snapshot reads BossHealth as a float. Both an absent member and an explicit
/// 0 read as 0 here.
/// </summary>
public int BossHealth {get{JsonValue060 ___optional=OptionalField("BossHealth");return ___optional==null?0:___optional.AsInt32();}}
/// <summary>
/// Returns the Boss node unconverted. The conditional only turns a null from OptionalField into
/// null, so the result is either the raw node or null.
/// </summary>
public JsonValue060 Boss {get{JsonValue060 ___optional=OptionalField("Boss");return ___optional==null?null:___optional;}}
}
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else : FrozenSaveDto060 {
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/allOf/0/else",value,lifetime){}
/// <summary>
/// BossHealth stays a raw JsonValue060, so a caller can test for presence with a null check without
/// committing to a numeric conversion.
/// </summary>
public JsonValue060 BossHealth {get{JsonValue060 ___optional=OptionalField("BossHealth");return ___optional==null?null:___optional;}}
/// <summary>
/// Unlike the then view, Boss here is wrapped in a typed view when OptionalField returns a node,
/// and is null otherwise.
/// </summary>
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else_Boss Boss {get{JsonValue060 ___optional=OptionalField("Boss");return ___optional==null?null:new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else_Boss(___optional,Lifetime);}}
}
/// <summary>
/// Has the same member set as SaveData3_TargetAlphaBossSnapshot and builds the same
/// SaveData3_TargetAlphaBossSnapshot_* child types, so Kernel, Limbs, Bombs and the rest read
/// through either class come back as the same types. Only the pointer handed to the base differs,
/// so a member added to one class is not visible through the other until it is added there too.
/// </summary>
public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else_Boss : FrozenSaveDto060 {
public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_allOf_Branch0_else_Boss(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/allOf/0/else/properties/Boss",value,lifetime){}
public string CatalogId => Field("CatalogId").AsString();
public SaveData3_TargetAlphaBossSnapshot_Kernel Kernel => new SaveData3_TargetAlphaBossSnapshot_Kernel(Field("Kernel"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_LockedTarget LockedTarget => new SaveData3_TargetAlphaBossSnapshot_LockedTarget(Field("LockedTarget"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_Home Home => new SaveData3_TargetAlphaBossSnapshot_Home(Field("Home"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_BodyPosition BodyPosition => new SaveData3_TargetAlphaBossSnapshot_BodyPosition(Field("BodyPosition"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_BodyVelocity BodyVelocity => new SaveData3_TargetAlphaBossSnapshot_BodyVelocity(Field("BodyVelocity"),Lifetime);
public float BodyRotation => Field("BodyRotation").AsSingle();
public int ShotsRemaining => Field("ShotsRemaining").AsInt32();
public int ChainDebrisId => Field("ChainDebrisId").AsInt32();
public int PersistentNodeMask => Field("PersistentNodeMask").AsInt32();
public bool ChainAttached => Field("ChainAttached").AsBoolean();
public bool PersistentValveBroken => Field("PersistentValveBroken").AsBoolean();
public float ShotDelay => Field("ShotDelay").AsSingle();
/// <summary>
/// NodeHealth converts each entry to float, while Limbs and Bombs wrap each entry in an item view
/// that shares Lifetime.
/// </summary>
public IReadOnlyList<float> NodeHealth => new SaveMappedList060<float>(Field("NodeHealth").Items,x=>x.AsSingle());
public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Limbs_items> Limbs => new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Limbs_items>(Field("Limbs").Items,x=>new SaveData3_TargetAlphaBossSnapshot_Limbs_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Bombs_items> Bombs => new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Bombs_items>(Field("Bombs").Items,x=>new SaveData3_TargetAlphaBossSnapshot_Bombs_items(x,Lifetime));
public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection AdvancedDirection => new SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(Field("AdvancedDirection"),Lifetime);
public bool AdvancedHit => Field("AdvancedHit").AsBoolean();
public int CannonMode => Field("CannonMode").AsInt32();
}
/// <summary>
/// Standalone boss snapshot view rooted at the TargetAlphaBossSnapshot definition. Its getters
/// match the else-branch Boss view above one for one, and every view or list getter builds a new
/// object on each read.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot",value,lifetime){}
public string CatalogId => Field("CatalogId").AsString();
public SaveData3_TargetAlphaBossSnapshot_Kernel Kernel => new SaveData3_TargetAlphaBossSnapshot_Kernel(Field("Kernel"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_LockedTarget LockedTarget => new SaveData3_TargetAlphaBossSnapshot_LockedTarget(Field("LockedTarget"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_Home Home => new SaveData3_TargetAlphaBossSnapshot_Home(Field("Home"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_BodyPosition BodyPosition => new SaveData3_TargetAlphaBossSnapshot_BodyPosition(Field("BodyPosition"),Lifetime);
public SaveData3_TargetAlphaBossSnapshot_BodyVelocity BodyVelocity => new SaveData3_TargetAlphaBossSnapshot_BodyVelocity(Field("BodyVelocity"),Lifetime);
public float BodyRotation => Field("BodyRotation").AsSingle();
public int ShotsRemaining => Field("ShotsRemaining").AsInt32();
public int ChainDebrisId => Field("ChainDebrisId").AsInt32();
public int PersistentNodeMask => Field("PersistentNodeMask").AsInt32();
public bool ChainAttached => Field("ChainAttached").AsBoolean();
public bool PersistentValveBroken => Field("PersistentValveBroken").AsBoolean();
public float ShotDelay => Field("ShotDelay").AsSingle();
public IReadOnlyList<float> NodeHealth => new SaveMappedList060<float>(Field("NodeHealth").Items,x=>x.AsSingle());
public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Limbs_items> Limbs => new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Limbs_items>(Field("Limbs").Items,x=>new SaveData3_TargetAlphaBossSnapshot_Limbs_items(x,Lifetime));
public IReadOnlyList<SaveData3_TargetAlphaBossSnapshot_Bombs_items> Bombs => new SaveMappedList060<SaveData3_TargetAlphaBossSnapshot_Bombs_items>(Field("Bombs").Items,x=>new SaveData3_TargetAlphaBossSnapshot_Bombs_items(x,Lifetime));
public SaveData3_TargetAlphaBossSnapshot_AdvancedDirection AdvancedDirection => new SaveData3_TargetAlphaBossSnapshot_AdvancedDirection(Field("AdvancedDirection"),Lifetime);
public bool AdvancedHit => Field("AdvancedHit").AsBoolean();
public int CannonMode => Field("CannonMode").AsInt32();
}
/// <summary>
/// View of the boss's first allOf subschema, exposing only Kernel, NodeHealth, Limbs and Bombs.
/// Kernel gets its own allOf-specific type, which declares no members, so only base-class members
/// are reachable through it.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0 : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0",value,lifetime){}
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_Kernel Kernel => new SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_Kernel(Field("Kernel"),Lifetime);
public IReadOnlyList<float> NodeHealth => new SaveMappedList060<float>(Field("NodeHealth").Items,x=>x.AsSingle());
/// <summary>
/// Limbs and Bombs come back as the raw nodes from Field, not as mapped lists, unlike the typed
/// lists on the full boss view.
/// </summary>
public JsonValue060 Limbs => Field("Limbs");
public JsonValue060 Bombs => Field("Bombs");
}
/// <summary>
/// The seven classes from here through else_else_else mirror a three-level if/else chain on
/// CatalogId. Each if view reads CatalogId optionally, and each then view, plus the final else
/// view, exposes NodeHealth as a raw node. Under JSON Schema rules, a document that fails all three
/// conditions falls through to the else/else/else subschema.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_if : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_if(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/if",value,lifetime){}
/// <summary>
/// When OptionalField returns null, CatalogId is null and AsString is never called.
/// </summary>
public string CatalogId {get{JsonValue060 ___optional=OptionalField("CatalogId");return ___optional==null?null:___optional.AsString();}}
}
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_then : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_then(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/then",value,lifetime){}
/// <summary>
/// NodeHealth stays untyped here, unlike the float list on the full boss view, so callers choose
/// the conversion themselves.
/// </summary>
public JsonValue060 NodeHealth {get{JsonValue060 ___optional=OptionalField("NodeHealth");return ___optional==null?null:___optional;}}
}
/// <summary>
/// Second condition of the CatalogId chain; it applies only when the first if fails.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_if : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_if(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/else/if",value,lifetime){}
public string CatalogId {get{JsonValue060 ___optional=OptionalField("CatalogId");return ___optional==null?null:___optional.AsString();}}
}
/// <summary>
/// Pairs with the second condition and has the same raw NodeHealth getter as the first then view.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_then : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_then(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/else/then",value,lifetime){}
public JsonValue060 NodeHealth {get{JsonValue060 ___optional=OptionalField("NodeHealth");return ___optional==null?null:___optional;}}
}
/// <summary>
/// Third and last condition of the chain, reached after the first two if subschemas fail.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_if : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_if(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/else/else/if",value,lifetime){}
public string CatalogId {get{JsonValue060 ___optional=OptionalField("CatalogId");return ___optional==null?null:___optional.AsString();}}
}
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_then : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_then(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/else/else/then",value,lifetime){}
public JsonValue060 NodeHealth {get{JsonValue060 ___optional=OptionalField("NodeHealth");return ___optional==null?null:___optional;}}
}
/// <summary>
/// Final fallback of the chain, with the same raw NodeHealth getter as the three then views.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_else : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_allOf_Branch0_else_else_else(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/allOf/0/else/else/else",value,lifetime){}
public JsonValue060 NodeHealth {get{JsonValue060 ___optional=OptionalField("NodeHealth");return ___optional==null?null:___optional;}}
}
/// <summary>
/// Empty wrapper: it has only the constructor, which ties the Kernel node to the allOf/0 properties
/// pointer.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_Kernel : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch0_Kernel(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/0/properties/Kernel",value,lifetime){}
}
/// <summary>
/// Second boss rule, conditioned on ChainDebrisId. This if view reads the member through Field and
/// AsInt32, while the else view below returns it only as a raw node.
/// </summary>
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_if : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_if(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/1/if",value,lifetime){}
public int ChainDebrisId => Field("ChainDebrisId").AsInt32();
}
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_then : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_then(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/1/then",value,lifetime){}
/// <summary>
/// ChainAttached falls back to false when OptionalField returns null, so an absent flag and an
/// explicit false read the same.
/// </summary>
public bool ChainAttached {get{JsonValue060 ___optional=OptionalField("ChainAttached");return ___optional==null?false:___optional.AsBoolean();}}
}
public sealed class SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_else : FrozenSaveDto060 {
public SaveData3_TargetAlphaBossSnapshot_allOf_Branch1_else(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc3#/$defs/TargetAlphaBossSnapshot/allOf/1/else",value,lifetime){}
/// <summary>
/// Returns the raw node or null, which lets a caller check whether ChainDebrisId is present at all
/// in the else case without converting it.
/// </summary>
public JsonValue060 ChainDebrisId {get{JsonValue060 ___optional=OptionalField("ChainDebrisId");return ___optional==null?null:___optional;}}
}
}
