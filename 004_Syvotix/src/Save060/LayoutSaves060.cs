using System;
using System.Collections.Generic;
using Syvotix.Contracts060;
#nullable disable
#pragma warning disable

namespace Syvotix.Save060
{
    /// <summary>
    /// View over one transport entry. Every property reads the JSON on each access and nothing is
    /// cached. Nested objects and lists get a new wrapper on every read, so two reads of Origin or
    /// Stops return different instances. Hold the result in a local when a loop reads it
    /// repeatedly.
    /// </summary>
    public sealed class SaveData0_EditorTransport : FrozenSaveDto060
    {
        /// <summary>
        /// The schema path is the identity the base class receives for this view. It must match the
        /// definition this class mirrors. The lifetime is passed down to every nested view and list
        /// item, so all of them share one lease with this object.
        /// </summary>
        public SaveData0_EditorTransport(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransport", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Kind => OptionalField("Kind") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int InitialStop => Field("InitialStop").AsInt32();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Speed => Field("Speed").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Acceleration => Field("Acceleration").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float BrakeDeceleration => Field("BrakeDeceleration").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float DwellSeconds => Field("DwellSeconds").AsSingle();
        /// <summary>Type: boolean. Cardinality: required</summary>
        public bool Loop => Field("Loop").AsBoolean();
        /// <summary>Type: boolean. Cardinality: required</summary>
        public bool InitiallyReleased => Field("InitiallyReleased").AsBoolean();
        /// <summary>Type: string. Cardinality: optional</summary>
        public string BrakeDeviceId => OptionalField("BrakeDeviceId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorTransport_Origin Origin => new SaveData0_EditorTransport_Origin(Field("Origin"), Lifetime);
        /// <summary>Union kind: Array | Null. Cardinality: optional</summary>
        public IReadOnlyList<SaveData0_EditorTransport_Stops_anyOf_Branch1_items> Stops => OptionalField("Stops") is { Kind: not JsonKind060.Null } v ? new SaveMappedList060<SaveData0_EditorTransport_Stops_anyOf_Branch1_items>(v.Items, x => new SaveData0_EditorTransport_Stops_anyOf_Branch1_items(x, Lifetime)) : null;
        /// <summary>Union kind: Array | Null. Cardinality: optional</summary>
        public IReadOnlyList<SaveData0_EditorTransport_Cells_anyOf_Branch1_items> Cells => OptionalField("Cells") is { Kind: not JsonKind060.Null } v ? new SaveMappedList060<SaveData0_EditorTransport_Cells_anyOf_Branch1_items>(v.Items, x => new SaveData0_EditorTransport_Cells_anyOf_Branch1_items(x, Lifetime)) : null;
        /// <summary>Unbounded array item: object. Cardinality: required</summary>
        public IReadOnlyList<SaveData0_EditorTransport_GuideCells_items> GuideCells => new SaveMappedList060<SaveData0_EditorTransport_GuideCells_items>(Field("GuideCells").Items, x => new SaveData0_EditorTransport_GuideCells_items(x, Lifetime));
        /// <summary>Union kind: Array | Null. Cardinality: optional</summary>
        public IReadOnlyList<string> ReleaseDeviceIds => OptionalField("ReleaseDeviceIds") is { Kind: not JsonKind060.Null } v ? new SaveMappedList060<string>(v.Items, x => x.AsString()) : null;
    }
    /// <summary>
    /// Origin stores float coordinates, unlike GuideCells and cell positions, which are read as
    /// Int32. Reading it as a grid cell means choosing a rounding rule.
    /// </summary>
    public sealed class SaveData0_EditorTransport_Origin : FrozenSaveDto060
    {
        public SaveData0_EditorTransport_Origin(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransport/properties/Origin", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Item type for the array branch of the Stops union. Stops is null only when the field is
    /// absent. A field that is present but set to JSON null is still passed to Items, not turned
    /// into null by the parent getter.
    /// </summary>
    public sealed class SaveData0_EditorTransport_Stops_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorTransport_Stops_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransport/properties/Stops/anyOf/1/items", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Item type for the array branch of Cells. It repeats the fields of
    /// SaveData0_EditorTransportCell and reuses that class's Cell type, so a field change in one
    /// needs the same change in the other. Its schema path points at the Cells items, not at
    /// EditorTransportCell.
    /// </summary>
    public sealed class SaveData0_EditorTransport_Cells_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorTransport_Cells_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransport/properties/Cells/anyOf/1/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string MaterialId => OptionalField("MaterialId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: number. Cardinality: required</summary>
        public float Health => Field("Health").AsSingle();
        /// <summary>Type: boolean. Cardinality: required</summary>
        public bool Bearing => Field("Bearing").AsBoolean();
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorTransportCell_Cell Cell => new SaveData0_EditorTransportCell_Cell(Field("Cell"), Lifetime);
    }
    /// <summary>
    /// Standalone form of a transport cell. It has the same fields as the Cells item view, and both
    /// hand out the same Cell type.
    /// </summary>
    public sealed class SaveData0_EditorTransportCell : FrozenSaveDto060
    {
        public SaveData0_EditorTransportCell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransportCell", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string MaterialId => OptionalField("MaterialId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: number. Cardinality: required</summary>
        public float Health => Field("Health").AsSingle();
        /// <summary>Type: boolean. Cardinality: required</summary>
        public bool Bearing => Field("Bearing").AsBoolean();
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorTransportCell_Cell Cell => new SaveData0_EditorTransportCell_Cell(Field("Cell"), Lifetime);
    }
    /// <summary>
    /// Integer grid coordinates read as Int32. A value outside -2147483648..2147483647 cannot be
    /// represented. This type is shared by transport cells and by the items of Cells.
    /// </summary>
    public sealed class SaveData0_EditorTransportCell_Cell : FrozenSaveDto060
    {
        public SaveData0_EditorTransportCell_Cell(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransportCell/properties/Cell", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int x => Field("x").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int y => Field("y").AsInt32();
    }
    /// <summary>
    /// Guide cells are required and are read without a presence check, unlike Stops and Cells. An
    /// empty JSON array gives an empty list, not null.
    /// </summary>
    public sealed class SaveData0_EditorTransport_GuideCells_items : FrozenSaveDto060
    {
        public SaveData0_EditorTransport_GuideCells_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorTransport/properties/GuideCells/items", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int x => Field("x").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int y => Field("y").AsInt32();
    }
    /// <summary>
    /// Lift breaker entry from the layout's LiftBreakers array. Its ServiceGateCells items use the
    /// EditorBreaker item type, so gate cells from both breaker views are one type. Keep the fields
    /// in step with SaveData0_EditorBreaker.
    /// </summary>
    public sealed class SaveData0_EditorLayout_LiftBreakers_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_LiftBreakers_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/LiftBreakers/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string DeviceId => OptionalField("DeviceId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string LiftId => OptionalField("LiftId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Unbounded array item: object. Cardinality: required</summary>
        public IReadOnlyList<SaveData0_EditorBreaker_ServiceGateCells_items> ServiceGateCells => new SaveMappedList060<SaveData0_EditorBreaker_ServiceGateCells_items>(Field("ServiceGateCells").Items, x => new SaveData0_EditorBreaker_ServiceGateCells_items(x, Lifetime));
    }
    /// <summary>
    /// Standalone breaker definition, field for field the same as the LiftBreakers item. DeviceId
    /// and LiftId are optional and come back null only when absent.
    /// </summary>
    public sealed class SaveData0_EditorBreaker : FrozenSaveDto060
    {
        public SaveData0_EditorBreaker(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorBreaker", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string DeviceId => OptionalField("DeviceId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string LiftId => OptionalField("LiftId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Unbounded array item: object. Cardinality: required</summary>
        public IReadOnlyList<SaveData0_EditorBreaker_ServiceGateCells_items> ServiceGateCells => new SaveMappedList060<SaveData0_EditorBreaker_ServiceGateCells_items>(Field("ServiceGateCells").Items, x => new SaveData0_EditorBreaker_ServiceGateCells_items(x, Lifetime));
    }
    /// <summary>
    /// Service gate cell in integer grid units. Both breaker views produce this type, so changing
    /// it affects both.
    /// </summary>
    public sealed class SaveData0_EditorBreaker_ServiceGateCells_items : FrozenSaveDto060
    {
        public SaveData0_EditorBreaker_ServiceGateCells_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorBreaker/properties/ServiceGateCells/items", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int x => Field("x").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int y => Field("y").AsInt32();
    }
    /// <summary>
    /// Platform entry from the layout's Platforms array. Position, Size and Travel use the
    /// EditorPlatform types, so values from this view and from SaveData0_EditorPlatform are
    /// interchangeable. Keep both property lists identical.
    /// </summary>
    public sealed class SaveData0_EditorLayout_Platforms_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_Platforms_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/Platforms/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Kind => OptionalField("Kind") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string MaterialId => OptionalField("MaterialId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string RegionalPaletteId => OptionalField("RegionalPaletteId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: number. Cardinality: required</summary>
        public float Period => Field("Period").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Phase => Field("Phase").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Health => Field("Health").AsSingle();
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Position Position => new SaveData0_EditorPlatform_Position(Field("Position"), Lifetime);
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Size Size => new SaveData0_EditorPlatform_Size(Field("Size"), Lifetime);
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Travel Travel => new SaveData0_EditorPlatform_Travel(Field("Travel"), Lifetime);
        /// <summary>Union kind: Array | Null. Cardinality: optional</summary>
        public IReadOnlyList<SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items> SupportCells => OptionalField("SupportCells") is { Kind: not JsonKind060.Null } v ? new SaveMappedList060<SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items>(v.Items, x => new SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items(x, Lifetime)) : null;
    }
    /// <summary>
    /// Standalone platform definition. Period, Phase and Health are required floats. SupportCells
    /// is the only optional collection and is null only when the field is absent.
    /// </summary>
    public sealed class SaveData0_EditorPlatform : FrozenSaveDto060
    {
        public SaveData0_EditorPlatform(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlatform", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Kind => OptionalField("Kind") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string MaterialId => OptionalField("MaterialId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: string. Cardinality: optional</summary>
        public string RegionalPaletteId => OptionalField("RegionalPaletteId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: number. Cardinality: required</summary>
        public float Period => Field("Period").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Phase => Field("Phase").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float Health => Field("Health").AsSingle();
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Position Position => new SaveData0_EditorPlatform_Position(Field("Position"), Lifetime);
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Size Size => new SaveData0_EditorPlatform_Size(Field("Size"), Lifetime);
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorPlatform_Travel Travel => new SaveData0_EditorPlatform_Travel(Field("Travel"), Lifetime);
        /// <summary>Union kind: Array | Null. Cardinality: optional</summary>
        public IReadOnlyList<SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items> SupportCells => OptionalField("SupportCells") is { Kind: not JsonKind060.Null } v ? new SaveMappedList060<SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items>(v.Items, x => new SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items(x, Lifetime)) : null;
    }
    /// <summary>
    /// Platform position as floats, as opposed to the integer SupportCells.
    /// </summary>
    public sealed class SaveData0_EditorPlatform_Position : FrozenSaveDto060
    {
        public SaveData0_EditorPlatform_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlatform/properties/Position", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Platform extent as a float pair, read the same way as Position. Nothing here enforces a sign
    /// or a nonzero size.
    /// </summary>
    public sealed class SaveData0_EditorPlatform_Size : FrozenSaveDto060
    {
        public SaveData0_EditorPlatform_Size(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlatform/properties/Size", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Travel is a float pair read the same way as Position and Size. No range is enforced here.
    /// </summary>
    public sealed class SaveData0_EditorPlatform_Travel : FrozenSaveDto060
    {
        public SaveData0_EditorPlatform_Travel(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlatform/properties/Travel", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Item type for the array branch of SupportCells, with integer cell coordinates. A present
    /// JSON null still reaches Items through the parent getter.
    /// </summary>
    public sealed class SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorPlatform_SupportCells_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlatform/properties/SupportCells/anyOf/1/items", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int x => Field("x").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int y => Field("y").AsInt32();
    }
    /// <summary>
    /// Foundation anchor as an integer cell.
    /// </summary>
    public sealed class SaveData0_EditorLayout_FoundationAnchors_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_FoundationAnchors_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/FoundationAnchors/items", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int x => Field("x").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int y => Field("y").AsInt32();
    }
    /// <summary>
    /// Reservoir entry from the layout's LiquidReservoirs array, with the same fields as
    /// SaveData0_EditorReservoir. All numbers are Int32, so derived totals can overflow. For
    /// example, Width 2000 × Height 2000 × UnitsPerCell 1000 gives 4,000,000,000, which exceeds
    /// Int32.MaxValue. Widen to long before multiplying.
    /// </summary>
    public sealed class SaveData0_EditorLayout_LiquidReservoirs_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_LiquidReservoirs_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/LiquidReservoirs/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int X => Field("X").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Y => Field("Y").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Width => Field("Width").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Height => Field("Height").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int UnitsPerCell => Field("UnitsPerCell").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Liquid => Field("Liquid").AsInt32();
    }
    /// <summary>
    /// Standalone reservoir definition. Id is optional here, while liquid sources and drains
    /// require it.
    /// </summary>
    public sealed class SaveData0_EditorReservoir : FrozenSaveDto060
    {
        public SaveData0_EditorReservoir(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorReservoir", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string Id => OptionalField("Id") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int X => Field("X").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Y => Field("Y").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Width => Field("Width").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Height => Field("Height").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int UnitsPerCell => Field("UnitsPerCell").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Liquid => Field("Liquid").AsInt32();
    }
    /// <summary>
    /// Liquid source entry. Id is required and read with AsString without a presence check, unlike
    /// the optional Id fields on reservoirs, platforms and breakers.
    /// </summary>
    public sealed class SaveData0_EditorLayout_LiquidSources_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_LiquidSources_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/LiquidSources/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: required</summary>
        public string Id => Field("Id").AsString();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int X => Field("X").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Y => Field("Y").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int ReserveUnits => Field("ReserveUnits").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Liquid => Field("Liquid").AsInt32();
    }
    /// <summary>
    /// Liquid drain entry. Id is required as on sources. UnitsPerStep is the only rate field and is
    /// read as Int32.
    /// </summary>
    public sealed class SaveData0_EditorLayout_LiquidDrains_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_LiquidDrains_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/LiquidDrains/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: required</summary>
        public string Id => Field("Id").AsString();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int X => Field("X").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int Y => Field("Y").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
    }
    /// <summary>
    /// Object branch of the LiquidBudget union, path anyOf/1. Wrap a value in it only when
    /// LiquidBudget holds an object. All six limits are required Int32 fields with no range
    /// enforced here, so zero or negative values pass through unchanged.
    /// </summary>
    public sealed class SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_LiquidBudget_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/LiquidBudget/anyOf/1", value, lifetime) { }
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxTotalUnits => Field("MaxTotalUnits").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxActiveCells => Field("MaxActiveCells").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxReservoirs => Field("MaxReservoirs").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxSources => Field("MaxSources").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxDrains => Field("MaxDrains").AsInt32();
        /// <summary>Type: integer, range -2147483648..2147483647. Cardinality: required</summary>
        public int MaxWorkPerStep => Field("MaxWorkPerStep").AsInt32();
    }
    /// <summary>
    /// Checkpoint position as floats.
    /// </summary>
    public sealed class SaveData0_EditorLayout_Checkpoints_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_Checkpoints_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/Checkpoints/items", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Rescue point position as floats, the same shape as a checkpoint.
    /// </summary>
    public sealed class SaveData0_EditorLayout_RescuePoints_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_RescuePoints_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/RescuePoints/items", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Enemy spawn entry from the layout's EnemySpawns array. It reuses the EditorEnemySpawn
    /// Position type, so it stays in step with SaveData0_EditorEnemySpawn. EnemyId is null only
    /// when absent.
    /// </summary>
    public sealed class SaveData0_EditorLayout_EnemySpawns_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_EnemySpawns_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/EnemySpawns/items", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string EnemyId => OptionalField("EnemyId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorEnemySpawn_Position Position => new SaveData0_EditorEnemySpawn_Position(Field("Position"), Lifetime);
    }
    /// <summary>
    /// Standalone enemy spawn definition, matching the EnemySpawns item field for field.
    /// </summary>
    public sealed class SaveData0_EditorEnemySpawn : FrozenSaveDto060
    {
        public SaveData0_EditorEnemySpawn(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorEnemySpawn", value, lifetime) { }
        /// <summary>Type: string. Cardinality: optional</summary>
        public string EnemyId => OptionalField("EnemyId") is { Kind: not JsonKind060.Null } v ? v.AsString() : null;
        /// <summary>Type: object. Cardinality: required</summary>
        public SaveData0_EditorEnemySpawn_Position Position => new SaveData0_EditorEnemySpawn_Position(Field("Position"), Lifetime);
    }
    /// <summary>
    /// Spawn position as floats. Both spawn views hand out this type.
    /// </summary>
    public sealed class SaveData0_EditorEnemySpawn_Position : FrozenSaveDto060
    {
        public SaveData0_EditorEnemySpawn_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorEnemySpawn/properties/Position", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
    /// <summary>
    /// Barrel position as floats, the same shape as checkpoints and rescue points, but a separate
    /// type with its own schema path.
    /// </summary>
    public sealed class SaveData0_EditorLayout_BarrelPositions_items : FrozenSaveDto060
    {
        public SaveData0_EditorLayout_BarrelPositions_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorLayout/properties/BarrelPositions/items", value, lifetime) { }
        /// <summary>Type: number. Cardinality: required</summary>
        public float x => Field("x").AsSingle();
        /// <summary>Type: number. Cardinality: required</summary>
        public float y => Field("y").AsSingle();
    }
}
