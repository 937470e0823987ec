/*
 * Exposes a parsed JSON save tree as read-only typed views, with one sealed class per schema
 * location, identified by the pointer string each constructor hands to FrozenSaveDto060. A
 * property calls Field with a JSON member name and converts the result at the moment it is read.
 * Nested objects come back as new view objects that receive the parent's Lifetime. Arrays come
 * back as SaveMappedList060 instances whose mapping lambda builds the element views. These classes
 * store no values of their own, so each read repeats the lookup and conversion, and each object or
 * list read builds a new wrapper.
 */
using System.Collections.Generic;

using Syvotix.Contracts060;

namespace Syvotix.Save060;

/// <summary>
/// View over one element of the layout's Props array; its members match SaveData0_EditorProp, but
/// its pointer names the array-item location rather than the shared definition.
/// </summary>
public sealed class SaveData0_EditorLayout_Props_items:FrozenSaveDto060{
    /// <summary>
    /// The lease defaults to null so a root view can be built without one; child views are handed
    /// this instance's Lifetime instead of a new lease. The trailing false is passed unchanged to
    /// the base, as in every constructor here.
    /// </summary>
    public SaveData0_EditorLayout_Props_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/Props/items",value,lifetime,false){}
    /// <summary>
    /// A missing field (Field returns null) and an explicit JSON null both yield a null string, so
    /// callers cannot tell the two apart; any other kind goes to AsString.
    /// </summary>
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    /// <summary>
    /// The bounds passed are the full Int32 range, so this getter adds no narrower limit than the
    /// type itself; whatever AsInt32 does with out-of-range or non-integer input decides the
    /// outcome.
    /// </summary>
    public int Variant=>Field("Variant").AsInt32(int.MinValue,int.MaxValue);
    /// <summary>
    /// Bounds span every finite float, from float.MinValue to float.MaxValue, so no scale value is
    /// rejected here for being too small or too large.
    /// </summary>
    public float Scale=>Field("Scale").AsSingle(float.MinValue,float.MaxValue);
    /// <summary>
    /// Unlike the string getters, this and the numeric getters call the conversion directly on the
    /// value Field returns, without the null or JsonKind060.Null check.
    /// </summary>
    public bool ProvidesConcealment=>Field("ProvidesConcealment").AsBoolean();
    /// <summary>
    /// Each read builds a fresh Position view over the same JSON node and passes Lifetime down, so
    /// the child shares the parent's lease; comparing two reads by reference gives two distinct
    /// objects.
    /// </summary>
    public SaveData0_EditorProp_Position Position=>new(Field("Position"),Lifetime);
}

/// <summary>
/// Definition-level prop view; the members and conversions are the same as the Props item view, so
/// a change to one usually has to be made to the other as well.
/// </summary>
public sealed class SaveData0_EditorProp:FrozenSaveDto060{
    public SaveData0_EditorProp(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorProp",value,lifetime,false){}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public int Variant=>Field("Variant").AsInt32(int.MinValue,int.MaxValue);
    public float Scale=>Field("Scale").AsSingle(float.MinValue,float.MaxValue);
    public bool ProvidesConcealment=>Field("ProvidesConcealment").AsBoolean();
    public SaveData0_EditorProp_Position Position=>new(Field("Position"),Lifetime);
}

/// <summary>
/// Two-float point view. Several other Position and Size classes in this file have the same shape
/// but distinct pointers, so they are separate types and are not interchangeable.
/// </summary>
public sealed class SaveData0_EditorProp_Position:FrozenSaveDto060{
    public SaveData0_EditorProp_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorProp/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Element of the layout's Hazards array, carrying two identifiers, two float timing values and
/// three nested x/y views.
/// </summary>
public sealed class SaveData0_EditorLayout_Hazards_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_Hazards_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/Hazards/items",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public float Period=>Field("Period").AsSingle(float.MinValue,float.MaxValue);
    public float Phase=>Field("Phase").AsSingle(float.MinValue,float.MaxValue);
    /// <summary>
    /// Position, Size and Travel each wrap a different named field in its own view type, and each
    /// read allocates a new wrapper sharing this object's Lifetime.
    /// </summary>
    public SaveData0_EditorHazard_Position Position=>new(Field("Position"),Lifetime);
    public SaveData0_EditorHazard_Size Size=>new(Field("Size"),Lifetime);
    public SaveData0_EditorHazard_Travel Travel=>new(Field("Travel"),Lifetime);
}

/// <summary>
/// Shared hazard definition view; the Hazards item view above returns these same nested
/// EditorHazard view types, so both kinds of hazard reach identical Position, Size and Travel
/// classes.
/// </summary>
public sealed class SaveData0_EditorHazard:FrozenSaveDto060{
    public SaveData0_EditorHazard(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorHazard",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public float Period=>Field("Period").AsSingle(float.MinValue,float.MaxValue);
    public float Phase=>Field("Phase").AsSingle(float.MinValue,float.MaxValue);
    public SaveData0_EditorHazard_Position Position=>new(Field("Position"),Lifetime);
    public SaveData0_EditorHazard_Size Size=>new(Field("Size"),Lifetime);
    public SaveData0_EditorHazard_Travel Travel=>new(Field("Travel"),Lifetime);
}

/// <summary>
/// Reads x and y as floats over the whole finite float range.
/// </summary>
public sealed class SaveData0_EditorHazard_Position:FrozenSaveDto060{
    public SaveData0_EditorHazard_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorHazard/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData0_EditorHazard_Size:FrozenSaveDto060{
    public SaveData0_EditorHazard_Size(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorHazard/properties/Size",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Same x/y float shape as Position and Size, under the Travel property pointer.
/// </summary>
public sealed class SaveData0_EditorHazard_Travel:FrozenSaveDto060{
    public SaveData0_EditorHazard_Travel(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorHazard/properties/Travel",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Element of the Lights array: five float values, one boolean and a nested position, all read on
/// demand.
/// </summary>
public sealed class SaveData0_EditorLayout_Lights_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_Lights_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/Lights/items",value,lifetime,false){}
    public float Radius=>Field("Radius").AsSingle(float.MinValue,float.MaxValue);
    public float Intensity=>Field("Intensity").AsSingle(float.MinValue,float.MaxValue);
    public float R=>Field("R").AsSingle(float.MinValue,float.MaxValue);
    public float G=>Field("G").AsSingle(float.MinValue,float.MaxValue);
    public float B=>Field("B").AsSingle(float.MinValue,float.MaxValue);
    /// <summary>
    /// Converted with AsBoolean on every access; nothing here supplies a default when the field is
    /// absent.
    /// </summary>
    public bool Portal=>Field("Portal").AsBoolean();
    public SaveData0_EditorLight_Position Position=>new(Field("Position"),Lifetime);
}

public sealed class SaveData0_EditorLight:FrozenSaveDto060{
    public SaveData0_EditorLight(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLight",value,lifetime,false){}
    public float Radius=>Field("Radius").AsSingle(float.MinValue,float.MaxValue);
    public float Intensity=>Field("Intensity").AsSingle(float.MinValue,float.MaxValue);
    public float R=>Field("R").AsSingle(float.MinValue,float.MaxValue);
    public float G=>Field("G").AsSingle(float.MinValue,float.MaxValue);
    public float B=>Field("B").AsSingle(float.MinValue,float.MaxValue);
    public bool Portal=>Field("Portal").AsBoolean();
    public SaveData0_EditorLight_Position Position=>new(Field("Position"),Lifetime);
}

public sealed class SaveData0_EditorLight_Position:FrozenSaveDto060{
    public SaveData0_EditorLight_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLight/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Lighting-zone array element combining one float with a Position view and a Size view from the
/// EditorLightingZone definition.
/// </summary>
public sealed class SaveData0_EditorLayout_LightingZones_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_LightingZones_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/LightingZones/items",value,lifetime,false){}
    public float Ambient=>Field("Ambient").AsSingle(float.MinValue,float.MaxValue);
    public SaveData0_EditorLightingZone_Position Position=>new(Field("Position"),Lifetime);
    public SaveData0_EditorLightingZone_Size Size=>new(Field("Size"),Lifetime);
}

/// <summary>
/// Definition-level twin of the LightingZones item view, with identical members.
/// </summary>
public sealed class SaveData0_EditorLightingZone:FrozenSaveDto060{
    public SaveData0_EditorLightingZone(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLightingZone",value,lifetime,false){}
    public float Ambient=>Field("Ambient").AsSingle(float.MinValue,float.MaxValue);
    public SaveData0_EditorLightingZone_Position Position=>new(Field("Position"),Lifetime);
    public SaveData0_EditorLightingZone_Size Size=>new(Field("Size"),Lifetime);
}

public sealed class SaveData0_EditorLightingZone_Position:FrozenSaveDto060{
    public SaveData0_EditorLightingZone_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLightingZone/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

public sealed class SaveData0_EditorLightingZone_Size:FrozenSaveDto060{
    public SaveData0_EditorLightingZone_Size(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLightingZone/properties/Size",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Equipment array element; five string fields use the null-tolerant getter pattern, and Style is
/// read as an integer.
/// </summary>
public sealed class SaveData0_EditorLayout_Equipment_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_Equipment_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/Equipment/items",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    /// <summary>
    /// CatalogId, StyleId and PaletteId each return null when their field is missing or JSON null,
    /// so callers should test for null before using them.
    /// </summary>
    public string CatalogId{get{JsonValue060 v=Field("CatalogId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string StyleId{get{JsonValue060 v=Field("StyleId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string PaletteId{get{JsonValue060 v=Field("PaletteId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    /// <summary>
    /// Style is an Int32 read across the full int range, independent of the StyleId string above;
    /// this code does not link the two.
    /// </summary>
    public int Style=>Field("Style").AsInt32(int.MinValue,int.MaxValue);
    public SaveData0_EditorEquipment_Position Position=>new(Field("Position"),Lifetime);
}

public sealed class SaveData0_EditorEquipment:FrozenSaveDto060{
    public SaveData0_EditorEquipment(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorEquipment",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string CatalogId{get{JsonValue060 v=Field("CatalogId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string StyleId{get{JsonValue060 v=Field("StyleId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string PaletteId{get{JsonValue060 v=Field("PaletteId");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public int Style=>Field("Style").AsInt32(int.MinValue,int.MaxValue);
    public SaveData0_EditorEquipment_Position Position=>new(Field("Position"),Lifetime);
}

public sealed class SaveData0_EditorEquipment_Position:FrozenSaveDto060{
    public SaveData0_EditorEquipment_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorEquipment/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// Loot array element: two nullable strings plus a position view.
/// </summary>
public sealed class SaveData0_EditorLayout_Loot_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_Loot_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/Loot/items",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public SaveData0_EditorLoot_Position Position=>new(Field("Position"),Lifetime);
}

public sealed class SaveData0_EditorLoot:FrozenSaveDto060{
    public SaveData0_EditorLoot(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLoot",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Kind{get{JsonValue060 v=Field("Kind");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public SaveData0_EditorLoot_Position Position=>new(Field("Position"),Lifetime);
}

/// <summary>
/// Float x/y position for the EditorLoot definition.
/// </summary>
public sealed class SaveData0_EditorLoot_Position:FrozenSaveDto060{
    public SaveData0_EditorLoot_Position(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLoot/properties/Position",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// SafeRoute array element; x and y are read with AsInt32 here, unlike the float x/y of the
/// Position views, so fractional JSON numbers depend on how AsInt32 treats them.
/// </summary>
public sealed class SaveData0_EditorLayout_SafeRoute_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_SafeRoute_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/SafeRoute/items",value,lifetime,false){}
    public int x=>Field("x").AsInt32(int.MinValue,int.MaxValue);
    public int y=>Field("y").AsInt32(int.MinValue,int.MaxValue);
}

/// <summary>
/// RecoveryAnchors array element stored as a bare float x/y pair rather than through a nested
/// Position object.
/// </summary>
public sealed class SaveData0_EditorLayout_RecoveryAnchors_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_RecoveryAnchors_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/RecoveryAnchors/items",value,lifetime,false){}
    public float x=>Field("x").AsSingle(float.MinValue,float.MaxValue);
    public float y=>Field("y").AsSingle(float.MinValue,float.MaxValue);
}

/// <summary>
/// AuthoredRoutes array element holding an id, a flag, a list of integer cells and two string
/// lists.
/// </summary>
public sealed class SaveData0_EditorLayout_AuthoredRoutes_items:FrozenSaveDto060{
    public SaveData0_EditorLayout_AuthoredRoutes_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorLayout/properties/AuthoredRoutes/items",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public bool RequiresBreach=>Field("RequiresBreach").AsBoolean();
    /// <summary>
    /// Field("Cells").Items feeds SaveMappedList060, and the lambda wraps each element in a cell
    /// view that captures this object's Lifetime; the property is not null-checked, so it relies on
    /// Field returning a value for Cells.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorAuthoredRoute_Cells_items> Cells=>new SaveMappedList060<SaveData0_EditorAuthoredRoute_Cells_items>(Field("Cells").Items,x=>new SaveData0_EditorAuthoredRoute_Cells_items(x,Lifetime));
    /// <summary>
    /// Elements are converted with AsString inside the mapping lambda, and a fresh list wrapper is
    /// built on each read.
    /// </summary>
    public IReadOnlyList<string> TraversalKinds=>new SaveMappedList060<string>(Field("TraversalKinds").Items,x=>x.AsString());
    public IReadOnlyList<string> MechanismIds=>new SaveMappedList060<string>(Field("MechanismIds").Items,x=>x.AsString());
}

/// <summary>
/// Definition-level route view whose Cells list produces the same cell item type as the
/// AuthoredRoutes item view.
/// </summary>
public sealed class SaveData0_EditorAuthoredRoute:FrozenSaveDto060{
    public SaveData0_EditorAuthoredRoute(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorAuthoredRoute",value,lifetime,false){}
    public string Id{get{JsonValue060 v=Field("Id");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public bool RequiresBreach=>Field("RequiresBreach").AsBoolean();
    public IReadOnlyList<SaveData0_EditorAuthoredRoute_Cells_items> Cells=>new SaveMappedList060<SaveData0_EditorAuthoredRoute_Cells_items>(Field("Cells").Items,x=>new SaveData0_EditorAuthoredRoute_Cells_items(x,Lifetime));
    public IReadOnlyList<string> TraversalKinds=>new SaveMappedList060<string>(Field("TraversalKinds").Items,x=>x.AsString());
    public IReadOnlyList<string> MechanismIds=>new SaveMappedList060<string>(Field("MechanismIds").Items,x=>x.AsString());
}

/// <summary>
/// Integer grid cell used by both route views' Cells lists.
/// </summary>
public sealed class SaveData0_EditorAuthoredRoute_Cells_items:FrozenSaveDto060{
    public SaveData0_EditorAuthoredRoute_Cells_items(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorAuthoredRoute/properties/Cells/items",value,lifetime,false){}
    public int x=>Field("x").AsInt32(int.MinValue,int.MaxValue);
    public int y=>Field("y").AsInt32(int.MinValue,int.MaxValue);
}

/// <summary>
/// View for the second anyOf alternative of the compiled content's Story property, built only when
/// a caller has chosen this branch; nothing here checks which alternative the JSON actually
/// matches.
/// </summary>
public sealed class SaveData0_EditorCompiledContent_Story_anyOf_Branch1:FrozenSaveDto060{
    public SaveData0_EditorCompiledContent_Story_anyOf_Branch1(JsonValue060 value,SaveDtoLease060 lifetime=null):base("doc0#/$defs/EditorCompiledContent/properties/Story/anyOf/1",value,lifetime,false){}
    /// <summary>
    /// Every string here uses the same rule: a missing field or a JSON null gives null, and any
    /// other kind is passed to AsString.
    /// </summary>
    public string MapKey{get{JsonValue060 v=Field("MapKey");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string EarthBiome{get{JsonValue060 v=Field("EarthBiome");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Opening{get{JsonValue060 v=Field("Opening");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string Resolution{get{JsonValue060 v=Field("Resolution");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string MusicCalmKey{get{JsonValue060 v=Field("MusicCalmKey");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string MusicCombatKey{get{JsonValue060 v=Field("MusicCombatKey");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string OpeningRu{get{JsonValue060 v=Field("OpeningRu");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string OpeningEn{get{JsonValue060 v=Field("OpeningEn");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string ResolutionRu{get{JsonValue060 v=Field("ResolutionRu");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    public string ResolutionEn{get{JsonValue060 v=Field("ResolutionEn");return v==null||v.Kind==JsonKind060.Null?null:v.AsString();}}
    /// <summary>
    /// Unlike the route lists, this one checks first and returns null, not a list, when Actions is
    /// missing or JSON null; otherwise each element is converted with AsString.
    /// </summary>
    public IReadOnlyList<string> Actions{get{JsonValue060 v=Field("Actions");return v==null||v.Kind==JsonKind060.Null?null:new SaveMappedList060<string>(v.Items,x=>x.AsString());}}
    /// <summary>
    /// The null check here works as in Actions; non-null arrays map each element to a beat view
    /// carrying this object's Lifetime.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorStory_Beats_anyOf_Branch1_items> Beats{get{JsonValue060 v=Field("Beats");return v==null||v.Kind==JsonKind060.Null?null:new SaveMappedList060<SaveData0_EditorStory_Beats_anyOf_Branch1_items>(v.Items,x=>new SaveData0_EditorStory_Beats_anyOf_Branch1_items(x,Lifetime));}}
    /// <summary>
    /// Objects follows the same null-or-mapped-list rule, producing object item views that share
    /// this object's lease.
    /// </summary>
    public IReadOnlyList<SaveData0_EditorStory_Objects_anyOf_Branch1_items> Objects{get{JsonValue060 v=Field("Objects");return v==null||v.Kind==JsonKind060.Null?null:new SaveMappedList060<SaveData0_EditorStory_Objects_anyOf_Branch1_items>(v.Items,x=>new SaveData0_EditorStory_Objects_anyOf_Branch1_items(x,Lifetime));}}
}
