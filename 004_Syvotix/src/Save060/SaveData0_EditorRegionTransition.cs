/*
 * Read-only typed views over parsed JSON save data for editor layout pieces: region transitions,
 * exit zones, sections, connections, elevators, elevator calls and transports. Each class derives
 * from FrozenSaveDto060 and passes its JSON value, a schema location string and an optional lease
 * to the base. Its getters look up a named field with Field and convert it again on every access.
 * Nested objects and list items are wrapped in new view objects that receive the same Lifetime, so
 * a whole tree of views shares one lease. Getters with a null check turn a missing or JSON-null
 * field into a C# null; the other getters hand the field straight to its converter.
 */
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
/// <summary>
/// View of one region transition. The Forward and Reverse sides are optional and are wrapped only
/// when the field is present and not JSON null.
/// </summary>
public sealed class SaveData0_EditorRegionTransition : FrozenSaveDto060
{
/// <summary>
/// The schema string sets which definition this view stands for; lifetime is null when the caller
/// supplies no lease.
/// </summary>
public SaveData0_EditorRegionTransition(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorRegionTransition", value, lifetime) { }

/// <summary>
/// A missing field and a JSON-null field both give null, so this getter alone can't tell them
/// apart.
/// </summary>
public string RegionId { get { var child = Field("RegionId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// Episode has no null branch. The raw field goes straight to AsInt32 with int.MinValue and
/// int.MaxValue as bounds, so Field and AsInt32 decide how an absent or null field is handled.
/// </summary>
public int Episode { get { return Field("Episode").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// The field is read fresh on each access; this object caches nothing.
/// </summary>
public bool RuntimeValidated { get { return Field("RuntimeValidated").AsBoolean(); } }
/// <summary>
/// A new Branch1 wrapper is built on every read, so two reads return distinct objects over the same
/// JSON value. Compare their fields, not their references.
/// </summary>
public SaveData0_EditorRegionTransition_Forward_anyOf_Branch1 Forward { get { var child = Field("Forward"); return child != null && child.Kind != JsonKind060.Null ? new SaveData0_EditorRegionTransition_Forward_anyOf_Branch1(child, Lifetime) : null; } }
/// <summary>
/// Follows the same rule as Forward: null unless the Reverse field exists and is not JSON null.
/// </summary>
public SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1 Reverse { get { var child = Field("Reverse"); return child != null && child.Kind != JsonKind060.Null ? new SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1(child, Lifetime) : null; } }
}
/// <summary>
/// Forward branch view. Its members match SaveData0_EditorExitZone field for field, and it reuses
/// the EditorExitZone Feet and Size wrappers. The two classes are not related by type, so one can't
/// be passed where the other is expected.
/// </summary>
public sealed class SaveData0_EditorRegionTransition_Forward_anyOf_Branch1 : FrozenSaveDto060
{
public SaveData0_EditorRegionTransition_Forward_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorRegionTransition/properties/Forward/anyOf/1", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Label { get { var child = Field("Label"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string TargetMapKey { get { var child = Field("TargetMapKey"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// DwellSeconds is converted with float.MinValue and float.MaxValue as bounds, which is the whole
/// finite float range.
/// </summary>
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
public bool TerminalRegion { get { return Field("TerminalRegion").AsBoolean(); } }
/// <summary>
/// Feet and Size are wrapped without a null check, unlike Forward itself, and they carry this
/// object's Lifetime.
/// </summary>
public SaveData0_EditorExitZone_Feet Feet { get { return new SaveData0_EditorExitZone_Feet(Field("Feet"), Lifetime); } }
public SaveData0_EditorExitZone_Size Size { get { return new SaveData0_EditorExitZone_Size(Field("Size"), Lifetime); } }
}
/// <summary>
/// Stand-alone exit zone view with the same members as the Forward and Reverse branch views. Each
/// of the three classes holds its own copy of these getters.
/// </summary>
public sealed class SaveData0_EditorExitZone : FrozenSaveDto060
{
public SaveData0_EditorExitZone(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorExitZone", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Label { get { var child = Field("Label"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string TargetMapKey { get { var child = Field("TargetMapKey"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
public bool TerminalRegion { get { return Field("TerminalRegion").AsBoolean(); } }
/// <summary>
/// Returns the shared EditorExitZone_Feet class, the same type the branch views return.
/// </summary>
public SaveData0_EditorExitZone_Feet Feet { get { return new SaveData0_EditorExitZone_Feet(Field("Feet"), Lifetime); } }
public SaveData0_EditorExitZone_Size Size { get { return new SaveData0_EditorExitZone_Size(Field("Size"), Lifetime); } }
}
/// <summary>
/// Two-component float pair read from fields named x and y.
/// </summary>
public sealed class SaveData0_EditorExitZone_Feet : FrozenSaveDto060
{
public SaveData0_EditorExitZone_Feet(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorExitZone/properties/Feet", value, lifetime) { }

public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Has the same x/y float shape as Feet but is a separate type for the Size location.
/// </summary>
public sealed class SaveData0_EditorExitZone_Size : FrozenSaveDto060
{
public SaveData0_EditorExitZone_Size(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorExitZone/properties/Size", value, lifetime) { }

public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Reverse branch view, identical in members to the Forward branch. If the exit zone shape changes,
/// this class, Forward and EditorExitZone each need the edit.
/// </summary>
public sealed class SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1 : FrozenSaveDto060
{
public SaveData0_EditorRegionTransition_Reverse_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorRegionTransition/properties/Reverse/anyOf/1", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Label { get { var child = Field("Label"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string TargetMapKey { get { var child = Field("TargetMapKey"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
public bool TerminalRegion { get { return Field("TerminalRegion").AsBoolean(); } }
public SaveData0_EditorExitZone_Feet Feet { get { return new SaveData0_EditorExitZone_Feet(Field("Feet"), Lifetime); } }
public SaveData0_EditorExitZone_Size Size { get { return new SaveData0_EditorExitZone_Size(Field("Size"), Lifetime); } }
}
/// <summary>
/// View of one entry in the layout's Sections list. It has the same getters as
/// SaveData0_EditorSection.
/// </summary>
public sealed class SaveData0_EditorLayout_Sections_items : FrozenSaveDto060
{
public SaveData0_EditorLayout_Sections_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/Sections/items", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Name { get { var child = Field("Name"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Role { get { var child = Field("Role"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// Position and size are read as Int32 here, while exit zone and connection coordinates are floats.
/// </summary>
public int X { get { return Field("X").AsInt32(int.MinValue, int.MaxValue); } }
public int Y { get { return Field("Y").AsInt32(int.MinValue, int.MaxValue); } }
public int Width { get { return Field("Width").AsInt32(int.MinValue, int.MaxValue); } }
public int Height { get { return Field("Height").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Goes straight to Field(...).Items with no null branch, unlike the optional lists elsewhere.
/// AsString serves as the item converter for SaveMappedList060.
/// </summary>
public IReadOnlyList<string> ModuleInstanceIds { get { return new SaveMappedList060<string>(Field("ModuleInstanceIds").Items, x => x.AsString()); } }
}
/// <summary>
/// Section view whose getters repeat those of the Sections item view.
/// </summary>
public sealed class SaveData0_EditorSection : FrozenSaveDto060
{
public SaveData0_EditorSection(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorSection", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Name { get { var child = Field("Name"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Role { get { var child = Field("Role"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public int X { get { return Field("X").AsInt32(int.MinValue, int.MaxValue); } }
public int Y { get { return Field("Y").AsInt32(int.MinValue, int.MaxValue); } }
public int Width { get { return Field("Width").AsInt32(int.MinValue, int.MaxValue); } }
public int Height { get { return Field("Height").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Creates a new SaveMappedList060 on each read over the same Items.
/// </summary>
public IReadOnlyList<string> ModuleInstanceIds { get { return new SaveMappedList060<string>(Field("ModuleInstanceIds").Items, x => x.AsString()); } }
}
/// <summary>
/// Entry in the RouteConnections list. It shares EditorConnection_From and EditorConnection_To with
/// SaveData0_EditorConnection.
/// </summary>
public sealed class SaveData0_EditorLayout_RouteConnections_items : FrozenSaveDto060
{
public SaveData0_EditorLayout_RouteConnections_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/RouteConnections/items", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// LiftId and PlatformId are each null when missing or JSON null. As far as this view is concerned,
/// a connection may carry either, both or neither.
/// </summary>
public string LiftId { get { var child = Field("LiftId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string PlatformId { get { var child = Field("PlatformId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// RequiresBreach and OneWay have no null branch and are converted by AsBoolean directly.
/// </summary>
public bool RequiresBreach { get { return Field("RequiresBreach").AsBoolean(); } }
public bool OneWay { get { return Field("OneWay").AsBoolean(); } }
/// <summary>
/// From and To are always wrapped, even when the field is absent, and they share this view's
/// Lifetime.
/// </summary>
public SaveData0_EditorConnection_From From { get { return new SaveData0_EditorConnection_From(Field("From"), Lifetime); } }
public SaveData0_EditorConnection_To To { get { return new SaveData0_EditorConnection_To(Field("To"), Lifetime); } }
}
/// <summary>
/// Connection view with the same getters as the RouteConnections item view.
/// </summary>
public sealed class SaveData0_EditorConnection : FrozenSaveDto060
{
public SaveData0_EditorConnection(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorConnection", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string LiftId { get { var child = Field("LiftId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string PlatformId { get { var child = Field("PlatformId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public bool RequiresBreach { get { return Field("RequiresBreach").AsBoolean(); } }
public bool OneWay { get { return Field("OneWay").AsBoolean(); } }
public SaveData0_EditorConnection_From From { get { return new SaveData0_EditorConnection_From(Field("From"), Lifetime); } }
public SaveData0_EditorConnection_To To { get { return new SaveData0_EditorConnection_To(Field("To"), Lifetime); } }
}
/// <summary>
/// Float x/y endpoint read from the From field of a connection.
/// </summary>
public sealed class SaveData0_EditorConnection_From : FrozenSaveDto060
{
public SaveData0_EditorConnection_From(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorConnection/properties/From", value, lifetime) { }

public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Float x/y endpoint for the To field. It has the same shape as From but is a separate type.
/// </summary>
public sealed class SaveData0_EditorConnection_To : FrozenSaveDto060
{
public SaveData0_EditorConnection_To(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorConnection/properties/To", value, lifetime) { }

public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Entry in the Elevators list with the same members as SaveData0_EditorElevator.
/// </summary>
public sealed class SaveData0_EditorLayout_Elevators_items : FrozenSaveDto060
{
public SaveData0_EditorLayout_Elevators_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/Elevators/items", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// InitialStop is an Int32, matching the Int32 items of Stops.
/// </summary>
public int InitialStop { get { return Field("InitialStop").AsInt32(int.MinValue, int.MaxValue); } }
public float X { get { return Field("X").AsSingle(float.MinValue, float.MaxValue); } }
public float Width { get { return Field("Width").AsSingle(float.MinValue, float.MaxValue); } }
public float Thickness { get { return Field("Thickness").AsSingle(float.MinValue, float.MaxValue); } }
public float Speed { get { return Field("Speed").AsSingle(float.MinValue, float.MaxValue); } }
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
public float CallRadius { get { return Field("CallRadius").AsSingle(float.MinValue, float.MaxValue); } }
public bool RuntimeValidated { get { return Field("RuntimeValidated").AsBoolean(); } }
/// <summary>
/// PowerCell uses integer x/y, unlike the float Feet pairs, and is wrapped with no null check.
/// </summary>
public SaveData0_EditorElevator_PowerCell PowerCell { get { return new SaveData0_EditorElevator_PowerCell(Field("PowerCell"), Lifetime); } }
/// <summary>
/// Stops is optional: null for a missing or JSON-null field. Otherwise it is a list whose items go
/// through AsInt32 with the full int range.
/// </summary>
public IReadOnlyList<int> Stops { get { var child = Field("Stops"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<int>(child.Items, x => x.AsInt32(int.MinValue, int.MaxValue)) : null; } }
/// <summary>
/// Calls maps each item to a new Calls item view that shares this Lifetime. The lambda reads the
/// Lifetime property, so it captures this object and the list keeps it reachable.
/// </summary>
public IReadOnlyList<SaveData0_EditorElevator_Calls_anyOf_Branch1_items> Calls { get { var child = Field("Calls"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<SaveData0_EditorElevator_Calls_anyOf_Branch1_items>(child.Items, x => new SaveData0_EditorElevator_Calls_anyOf_Branch1_items(x, Lifetime)) : null; } }
}
/// <summary>
/// Elevator view that matches the Elevators item view getter for getter.
/// </summary>
public sealed class SaveData0_EditorElevator : FrozenSaveDto060
{
public SaveData0_EditorElevator(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevator", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public int InitialStop { get { return Field("InitialStop").AsInt32(int.MinValue, int.MaxValue); } }
public float X { get { return Field("X").AsSingle(float.MinValue, float.MaxValue); } }
public float Width { get { return Field("Width").AsSingle(float.MinValue, float.MaxValue); } }
public float Thickness { get { return Field("Thickness").AsSingle(float.MinValue, float.MaxValue); } }
public float Speed { get { return Field("Speed").AsSingle(float.MinValue, float.MaxValue); } }
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
public float CallRadius { get { return Field("CallRadius").AsSingle(float.MinValue, float.MaxValue); } }
public bool RuntimeValidated { get { return Field("RuntimeValidated").AsBoolean(); } }
public SaveData0_EditorElevator_PowerCell PowerCell { get { return new SaveData0_EditorElevator_PowerCell(Field("PowerCell"), Lifetime); } }
/// <summary>
/// Follows the same optional list rule as Stops on the item view: null only when the field is
/// missing or JSON null.
/// </summary>
public IReadOnlyList<int> Stops { get { var child = Field("Stops"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<int>(child.Items, x => x.AsInt32(int.MinValue, int.MaxValue)) : null; } }
public IReadOnlyList<SaveData0_EditorElevator_Calls_anyOf_Branch1_items> Calls { get { var child = Field("Calls"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<SaveData0_EditorElevator_Calls_anyOf_Branch1_items>(child.Items, x => new SaveData0_EditorElevator_Calls_anyOf_Branch1_items(x, Lifetime)) : null; } }
}
/// <summary>
/// Integer cell coordinates read from the PowerCell field.
/// </summary>
public sealed class SaveData0_EditorElevator_PowerCell : FrozenSaveDto060
{
public SaveData0_EditorElevator_PowerCell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevator/properties/PowerCell", value, lifetime) { }

public int x { get { return Field("x").AsInt32(int.MinValue, int.MaxValue); } }
public int y { get { return Field("y").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Item of an elevator's Calls list. It has the same members as SaveData0_EditorElevatorCall and
/// reuses that class's Feet and PanelCell types.
/// </summary>
public sealed class SaveData0_EditorElevator_Calls_anyOf_Branch1_items : FrozenSaveDto060
{
public SaveData0_EditorElevator_Calls_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevator/properties/Calls/anyOf/1/items", value, lifetime) { }

/// <summary>
/// ExitAction is an optional string: null when missing or JSON null.
/// </summary>
public string ExitAction { get { var child = Field("ExitAction"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// Stop is an Int32 with no null branch.
/// </summary>
public int Stop { get { return Field("Stop").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Feet is a float pair and PanelCell is an integer pair. Both wrappers are built on every access.
/// </summary>
public SaveData0_EditorElevatorCall_Feet Feet { get { return new SaveData0_EditorElevatorCall_Feet(Field("Feet"), Lifetime); } }
public SaveData0_EditorElevatorCall_PanelCell PanelCell { get { return new SaveData0_EditorElevatorCall_PanelCell(Field("PanelCell"), Lifetime); } }
}
/// <summary>
/// Elevator call view; the Calls item view repeats its getters.
/// </summary>
public sealed class SaveData0_EditorElevatorCall : FrozenSaveDto060
{
public SaveData0_EditorElevatorCall(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevatorCall", value, lifetime) { }

public string ExitAction { get { var child = Field("ExitAction"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public int Stop { get { return Field("Stop").AsInt32(int.MinValue, int.MaxValue); } }
public SaveData0_EditorElevatorCall_Feet Feet { get { return new SaveData0_EditorElevatorCall_Feet(Field("Feet"), Lifetime); } }
public SaveData0_EditorElevatorCall_PanelCell PanelCell { get { return new SaveData0_EditorElevatorCall_PanelCell(Field("PanelCell"), Lifetime); } }
}
/// <summary>
/// Float x/y position read from an elevator call's Feet field.
/// </summary>
public sealed class SaveData0_EditorElevatorCall_Feet : FrozenSaveDto060
{
public SaveData0_EditorElevatorCall_Feet(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevatorCall/properties/Feet", value, lifetime) { }

public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
}
/// <summary>
/// Integer x/y cell read from an elevator call's PanelCell field.
/// </summary>
public sealed class SaveData0_EditorElevatorCall_PanelCell : FrozenSaveDto060
{
public SaveData0_EditorElevatorCall_PanelCell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorElevatorCall/properties/PanelCell", value, lifetime) { }

public int x { get { return Field("x").AsInt32(int.MinValue, int.MaxValue); } }
public int y { get { return Field("y").AsInt32(int.MinValue, int.MaxValue); } }
}
/// <summary>
/// Entry in the layout's Transports list. It reads motion values, device ids, an origin and several
/// lists.
/// </summary>
public sealed class SaveData0_EditorLayout_Transports_items : FrozenSaveDto060
{
public SaveData0_EditorLayout_Transports_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/Transports/items", value, lifetime) { }

public string Id { get { var child = Field("Id"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public string Kind { get { var child = Field("Kind"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
/// <summary>
/// BrakeDeviceId is optional and comes back null when absent or JSON null.
/// </summary>
public string BrakeDeviceId { get { var child = Field("BrakeDeviceId"); return child != null && child.Kind != JsonKind060.Null ? child.AsString() : null; } }
public int InitialStop { get { return Field("InitialStop").AsInt32(int.MinValue, int.MaxValue); } }
/// <summary>
/// Speed, Acceleration, BrakeDeceleration and DwellSeconds are float conversions bounded by the
/// full float range.
/// </summary>
public float Speed { get { return Field("Speed").AsSingle(float.MinValue, float.MaxValue); } }
public float Acceleration { get { return Field("Acceleration").AsSingle(float.MinValue, float.MaxValue); } }
public float BrakeDeceleration { get { return Field("BrakeDeceleration").AsSingle(float.MinValue, float.MaxValue); } }
public float DwellSeconds { get { return Field("DwellSeconds").AsSingle(float.MinValue, float.MaxValue); } }
/// <summary>
/// Loop and InitiallyReleased go to AsBoolean with no null branch.
/// </summary>
public bool Loop { get { return Field("Loop").AsBoolean(); } }
public bool InitiallyReleased { get { return Field("InitiallyReleased").AsBoolean(); } }
/// <summary>
/// Origin is wrapped unconditionally with this Lifetime.
/// </summary>
public SaveData0_EditorTransport_Origin Origin { get { return new SaveData0_EditorTransport_Origin(Field("Origin"), Lifetime); } }
/// <summary>
/// Stops and Cells are optional: null for a missing or JSON-null field, otherwise lists whose items
/// become new item views sharing this Lifetime.
/// </summary>
public IReadOnlyList<SaveData0_EditorTransport_Stops_anyOf_Branch1_items> Stops { get { var child = Field("Stops"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<SaveData0_EditorTransport_Stops_anyOf_Branch1_items>(child.Items, x => new SaveData0_EditorTransport_Stops_anyOf_Branch1_items(x, Lifetime)) : null; } }
public IReadOnlyList<SaveData0_EditorTransport_Cells_anyOf_Branch1_items> Cells { get { var child = Field("Cells"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<SaveData0_EditorTransport_Cells_anyOf_Branch1_items>(child.Items, x => new SaveData0_EditorTransport_Cells_anyOf_Branch1_items(x, Lifetime)) : null; } }
/// <summary>
/// GuideCells has no null branch, so it reads Items from whatever Field returns. Unlike Stops and
/// Cells, this getter never returns null, because it always constructs a new list.
/// </summary>
public IReadOnlyList<SaveData0_EditorTransport_GuideCells_items> GuideCells { get { return new SaveMappedList060<SaveData0_EditorTransport_GuideCells_items>(Field("GuideCells").Items, x => new SaveData0_EditorTransport_GuideCells_items(x, Lifetime)); } }
/// <summary>
/// ReleaseDeviceIds is an optional string list whose items are converted by AsString. It is null
/// when the field is missing or JSON null.
/// </summary>
public IReadOnlyList<string> ReleaseDeviceIds { get { var child = Field("ReleaseDeviceIds"); return child != null && child.Kind != JsonKind060.Null ? new SaveMappedList060<string>(child.Items, x => x.AsString()) : null; } }
}
}
