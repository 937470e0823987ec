/*
 * Typed read-only views over parts of a parsed save document. Each class hands its schema path, a
 * JsonValue060 and an optional lease to FrozenSaveDto060, and every property looks up a key with
 * Field and converts it on each read. Nothing is cached, so each access repeats the lookup and
 * conversion, and nested objects and lists come back as fresh wrappers built on every get. Child
 * wrappers receive the parent's Lifetime, so a tree read down from one root passes one lease
 * along. Many classes come in pairs that read identical keys under different schema paths: an
 * inline property shape and its named definition.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Save060 {
    /// <summary>
    /// Reads the object form of a world snapshot's liquid value, the first anyOf branch. It reads
    /// the same keys as SaveData3_TargetLiquidSnapshot but is a separate type, so code holding one
    /// cannot pass it where the other is expected without wrapping the same JsonValue060 again.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0 : FrozenSaveDto060 {
        /// <summary>
        /// The schema path string goes to the base unchanged. lifetime defaults to null when the
        /// caller supplies none, and the base receives whatever was passed.
        /// </summary>
        public SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot/properties/liquid/anyOf/0", value, lifetime) { }
        /// <summary>
        /// Width, Height, Cursor and Step are each read as int through AsInt32 on every access, so
        /// reading Width twice performs two lookups.
        /// </summary>
        public int Width => Field("Width").AsInt32();
        public int Height => Field("Height").AsInt32();
        public int Cursor => Field("Cursor").AsInt32();
        public int Step => Field("Step").AsInt32();
        /// <summary>
        /// The three unit totals are read as long through AsInt64Decimal, while the sizes and
        /// counters above are int. The totals are therefore not held to the int range that per-cell
        /// Units and the Budget caps use.
        /// </summary>
        public long InitialUnits => Field("InitialUnits").AsInt64Decimal();
        public long InjectedUnits => Field("InjectedUnits").AsInt64Decimal();
        public long DrainedUnits => Field("DrainedUnits").AsInt64Decimal();
        /// <summary>
        /// Budget is rebuilt on each get around Field("Budget") and shares this object's Lifetime.
        /// Keep the result in a local when reading several caps.
        /// </summary>
        public SaveData3_TargetLiquidSnapshot_Budget Budget => new SaveData3_TargetLiquidSnapshot_Budget(Field("Budget"), Lifetime);
        /// <summary>
        /// Each get wraps Field("Cells").Items in a new SaveMappedList060 whose selector builds a
        /// Cells_items wrapper for an element, passing this object's Lifetime. Sources and Drains
        /// below follow the same pattern with their own item types.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Cells_items> Cells => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Cells_items>(Field("Cells").Items, x => new SaveData3_TargetLiquidSnapshot_Cells_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Sources_items> Sources => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Sources_items>(Field("Sources").Items, x => new SaveData3_TargetLiquidSnapshot_Sources_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Drains_items> Drains => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Drains_items>(Field("Drains").Items, x => new SaveData3_TargetLiquidSnapshot_Drains_items(x, Lifetime));
    }

    /// <summary>
    /// Named-definition counterpart of the anyOf branch above: same keys, same conversions, its own
    /// schema path.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSnapshot : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSnapshot(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSnapshot", value, lifetime) { }
        public int Width => Field("Width").AsInt32();
        public int Height => Field("Height").AsInt32();
        public int Cursor => Field("Cursor").AsInt32();
        public int Step => Field("Step").AsInt32();
        public long InitialUnits => Field("InitialUnits").AsInt64Decimal();
        public long InjectedUnits => Field("InjectedUnits").AsInt64Decimal();
        public long DrainedUnits => Field("DrainedUnits").AsInt64Decimal();
        /// <summary>
        /// Returns the inline Budget shape, not SaveData3_TargetLiquidSimulationBudget, even though
        /// both read the same six keys.
        /// </summary>
        public SaveData3_TargetLiquidSnapshot_Budget Budget => new SaveData3_TargetLiquidSnapshot_Budget(Field("Budget"), Lifetime);
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Cells_items> Cells => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Cells_items>(Field("Cells").Items, x => new SaveData3_TargetLiquidSnapshot_Cells_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Sources_items> Sources => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Sources_items>(Field("Sources").Items, x => new SaveData3_TargetLiquidSnapshot_Sources_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetLiquidSnapshot_Drains_items> Drains => new SaveMappedList060<SaveData3_TargetLiquidSnapshot_Drains_items>(Field("Drains").Items, x => new SaveData3_TargetLiquidSnapshot_Drains_items(x, Lifetime));
    }

    /// <summary>
    /// Caps read from a liquid snapshot's Budget object; each of the six is an int read through
    /// AsInt32.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSnapshot_Budget : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSnapshot_Budget(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSnapshot/properties/Budget", value, lifetime) { }
        /// <summary>
        /// Each cap is looked up by its exact key string on every read. Renaming a property does
        /// not affect the lookup, but changing the string does.
        /// </summary>
        public int MaxTotalUnits => Field("MaxTotalUnits").AsInt32();
        public int MaxActiveCells => Field("MaxActiveCells").AsInt32();
        public int MaxReservoirs => Field("MaxReservoirs").AsInt32();
        public int MaxSources => Field("MaxSources").AsInt32();
        public int MaxDrains => Field("MaxDrains").AsInt32();
        public int MaxWorkPerStep => Field("MaxWorkPerStep").AsInt32();
    }

    /// <summary>
    /// Named definition reading the same six caps as the inline Budget shape, under its own schema
    /// path.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSimulationBudget : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSimulationBudget(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSimulationBudget", value, lifetime) { }
        public int MaxTotalUnits => Field("MaxTotalUnits").AsInt32();
        public int MaxActiveCells => Field("MaxActiveCells").AsInt32();
        public int MaxReservoirs => Field("MaxReservoirs").AsInt32();
        public int MaxSources => Field("MaxSources").AsInt32();
        public int MaxDrains => Field("MaxDrains").AsInt32();
        public int MaxWorkPerStep => Field("MaxWorkPerStep").AsInt32();
    }

    /// <summary>
    /// One entry of a liquid snapshot's Cells array, produced by the selector in the Cells
    /// properties above.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSnapshot_Cells_items : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSnapshot_Cells_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSnapshot/properties/Cells/items", value, lifetime) { }
        /// <summary>
        /// Index is read as one int rather than a coordinate pair, unlike the X and Y keys of
        /// sources and drains.
        /// </summary>
        public int Index => Field("Index").AsInt32();
        public int Units => Field("Units").AsInt32();
        public int FlowX => Field("FlowX").AsInt32();
        public int FlowY => Field("FlowY").AsInt32();
    }

    /// <summary>
    /// Named-definition counterpart of a Cells entry with the same four int keys.
    /// </summary>
    public sealed class SaveData3_TargetLiquidCellState : FrozenSaveDto060 {
        public SaveData3_TargetLiquidCellState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidCellState", value, lifetime) { }
        public int Index => Field("Index").AsInt32();
        public int Units => Field("Units").AsInt32();
        public int FlowX => Field("FlowX").AsInt32();
        public int FlowY => Field("FlowY").AsInt32();
    }

    /// <summary>
    /// One entry of the Sources array. Id is read as a string, and the other five keys, including
    /// Liquid, as int.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSnapshot_Sources_items : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSnapshot_Sources_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSnapshot/properties/Sources/items", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public int X => Field("X").AsInt32();
        public int Y => Field("Y").AsInt32();
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
        public int ReserveUnits => Field("ReserveUnits").AsInt32();
        public int Liquid => Field("Liquid").AsInt32();
    }

    /// <summary>
    /// Named definition with the same six keys as a Sources entry.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSourceDefinition : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSourceDefinition(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSourceDefinition", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public int X => Field("X").AsInt32();
        public int Y => Field("Y").AsInt32();
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
        public int ReserveUnits => Field("ReserveUnits").AsInt32();
        public int Liquid => Field("Liquid").AsInt32();
    }

    /// <summary>
    /// One entry of the Drains array. It carries the Id, position and per-step rate keys of a
    /// source, but no ReserveUnits or Liquid.
    /// </summary>
    public sealed class SaveData3_TargetLiquidSnapshot_Drains_items : FrozenSaveDto060 {
        public SaveData3_TargetLiquidSnapshot_Drains_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidSnapshot/properties/Drains/items", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public int X => Field("X").AsInt32();
        public int Y => Field("Y").AsInt32();
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
    }

    /// <summary>
    /// Named definition with the same four keys as a Drains entry.
    /// </summary>
    public sealed class SaveData3_TargetLiquidDrainDefinition : FrozenSaveDto060 {
        public SaveData3_TargetLiquidDrainDefinition(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetLiquidDrainDefinition", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public int X => Field("X").AsInt32();
        public int Y => Field("Y").AsInt32();
        public int UnitsPerStep => Field("UnitsPerStep").AsInt32();
    }

    /// <summary>
    /// One element of a hero mission runtime snapshot's Heroes array, reading the same keys as
    /// SaveData3_TargetHeroMissionActorState. Its Position, Velocity and Native accessors return
    /// the ActorState nested types, so both shapes share those classes.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items : FrozenSaveDto060 {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Heroes/items", value, lifetime) { }
        public int Slot => Field("Slot").AsInt32();
        public string HeroId => Field("HeroId").AsString();
        public SaveData3_TargetHeroMissionActorState_Position Position => new SaveData3_TargetHeroMissionActorState_Position(Field("Position"), Lifetime);
        public SaveData3_TargetHeroMissionActorState_Velocity Velocity => new SaveData3_TargetHeroMissionActorState_Velocity(Field("Velocity"), Lifetime);
        /// <summary>
        /// Health is a float read through AsSingle, unlike the int Slot above and the int lists
        /// that follow.
        /// </summary>
        public float Health => Field("Health").AsSingle();
        /// <summary>
        /// Charges and Armor map each element with AsInt32, so each is a list of ints. Every get
        /// builds a new list over Field(...).Items.
        /// </summary>
        public IReadOnlyList<int> Charges => new SaveMappedList060<int>(Field("Charges").Items, x => x.AsInt32());
        public IReadOnlyList<int> Armor => new SaveMappedList060<int>(Field("Armor").Items, x => x.AsInt32());
        /// <summary>
        /// Native is wrapped the same way as Position and Velocity, sharing this hero's Lifetime.
        /// </summary>
        public SaveData3_TargetHeroMissionActorState_Native Native => new SaveData3_TargetHeroMissionActorState_Native(Field("Native"), Lifetime);
        public string EquipmentUserId => Field("EquipmentUserId").AsString();
    }

    /// <summary>
    /// Named definition for a hero actor, with the same keys and nested types as a Heroes element.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionActorState : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionActorState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionActorState", value, lifetime) { }
        public int Slot => Field("Slot").AsInt32();
        public string HeroId => Field("HeroId").AsString();
        public SaveData3_TargetHeroMissionActorState_Position Position => new SaveData3_TargetHeroMissionActorState_Position(Field("Position"), Lifetime);
        public SaveData3_TargetHeroMissionActorState_Velocity Velocity => new SaveData3_TargetHeroMissionActorState_Velocity(Field("Velocity"), Lifetime);
        public float Health => Field("Health").AsSingle();
        public IReadOnlyList<int> Charges => new SaveMappedList060<int>(Field("Charges").Items, x => x.AsInt32());
        public IReadOnlyList<int> Armor => new SaveMappedList060<int>(Field("Armor").Items, x => x.AsInt32());
        public SaveData3_TargetHeroMissionActorState_Native Native => new SaveData3_TargetHeroMissionActorState_Native(Field("Native"), Lifetime);
        public string EquipmentUserId => Field("EquipmentUserId").AsString();
    }

    /// <summary>
    /// Position holds two floats under the lowercase keys x and y. The property names match the
    /// keys exactly as stored.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionActorState_Position : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionActorState_Position(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionActorState/properties/Position", value, lifetime) { }
        public float x => Field("x").AsSingle();
        public float y => Field("y").AsSingle();
    }

    /// <summary>
    /// Velocity has the same two-float layout as Position but is a distinct type with its own
    /// schema path.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionActorState_Velocity : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionActorState_Velocity(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionActorState/properties/Velocity", value, lifetime) { }
        public float x => Field("x").AsSingle();
        public float y => Field("y").AsSingle();
    }

    /// <summary>
    /// Inline Native shape of an actor. It reads the same keys as
    /// SaveData3_TargetHeroMissionNativeState, and its lists are built from the NativeState item
    /// types.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionActorState_Native : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionActorState_Native(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionActorState/properties/Native", value, lifetime) { }
        /// <summary>
        /// Primary and Melee each get a fresh SaveMappedList060 per read, and its selector wraps an
        /// element with this object's Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Primary_items> Primary => new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Primary_items>(Field("Primary").Items, x => new SaveData3_TargetHeroMissionNativeState_Primary_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Melee_items> Melee => new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Melee_items>(Field("Melee").Items, x => new SaveData3_TargetHeroMissionNativeState_Melee_items(x, Lifetime));
        /// <summary>
        /// FireRemaining and MeleeRemaining are floats read through AsSingle, stored beside the
        /// lists rather than inside their elements.
        /// </summary>
        public float FireRemaining => Field("FireRemaining").AsSingle();
        public float MeleeRemaining => Field("MeleeRemaining").AsSingle();
    }

    /// <summary>
    /// Named-definition counterpart of the actor's Native shape, with the same two lists and two
    /// float timers.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionNativeState : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionNativeState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionNativeState", value, lifetime) { }
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Primary_items> Primary => new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Primary_items>(Field("Primary").Items, x => new SaveData3_TargetHeroMissionNativeState_Primary_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetHeroMissionNativeState_Melee_items> Melee => new SaveMappedList060<SaveData3_TargetHeroMissionNativeState_Melee_items>(Field("Melee").Items, x => new SaveData3_TargetHeroMissionNativeState_Melee_items(x, Lifetime));
        public float FireRemaining => Field("FireRemaining").AsSingle();
        public float MeleeRemaining => Field("MeleeRemaining").AsSingle();
    }

    /// <summary>
    /// Element of the Primary list. Its six keys match SaveData3_TargetWeaponCadenceState and the
    /// Melee item: three int counters followed by three float timers.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionNativeState_Primary_items : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionNativeState_Primary_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionNativeState/properties/Primary/items", value, lifetime) { }
        public int Capacity => Field("Capacity").AsInt32();
        public int Remaining => Field("Remaining").AsInt32();
        public int Pause => Field("Pause").AsInt32();
        public float Recovery => Field("Recovery").AsSingle();
        public float WaitRemaining => Field("WaitRemaining").AsSingle();
        public float IdleRemaining => Field("IdleRemaining").AsSingle();
    }

    /// <summary>
    /// Named definition reading the same six keys as the Primary and Melee items.
    /// </summary>
    public sealed class SaveData3_TargetWeaponCadenceState : FrozenSaveDto060 {
        public SaveData3_TargetWeaponCadenceState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetWeaponCadenceState", value, lifetime) { }
        public int Capacity => Field("Capacity").AsInt32();
        public int Remaining => Field("Remaining").AsInt32();
        public int Pause => Field("Pause").AsInt32();
        public float Recovery => Field("Recovery").AsSingle();
        public float WaitRemaining => Field("WaitRemaining").AsSingle();
        public float IdleRemaining => Field("IdleRemaining").AsSingle();
    }

    /// <summary>
    /// Element of the Melee list, with the same keys and conversions as a Primary element but as a
    /// separate type.
    /// </summary>
    public sealed class SaveData3_TargetHeroMissionNativeState_Melee_items : FrozenSaveDto060 {
        public SaveData3_TargetHeroMissionNativeState_Melee_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetHeroMissionNativeState/properties/Melee/items", value, lifetime) { }
        public int Capacity => Field("Capacity").AsInt32();
        public int Remaining => Field("Remaining").AsInt32();
        public int Pause => Field("Pause").AsInt32();
        public float Recovery => Field("Recovery").AsSingle();
        public float WaitRemaining => Field("WaitRemaining").AsSingle();
        public float IdleRemaining => Field("IdleRemaining").AsSingle();
    }

    /// <summary>
    /// One element of the Enemies array, reading the same keys as
    /// SaveData3_TargetCurrentHeroMissionEnemyState and returning that type's nested Position,
    /// Velocity, Brain and PortalAction classes.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items : FrozenSaveDto060 {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Enemies/items", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public string CatalogId => Field("CatalogId").AsString();
        public int Archetype => Field("Archetype").AsInt32();
        public SaveData3_TargetCurrentHeroMissionEnemyState_Position Position => new SaveData3_TargetCurrentHeroMissionEnemyState_Position(Field("Position"), Lifetime);
        public SaveData3_TargetCurrentHeroMissionEnemyState_Velocity Velocity => new SaveData3_TargetCurrentHeroMissionEnemyState_Velocity(Field("Velocity"), Lifetime);
        public float Health => Field("Health").AsSingle();
        /// <summary>
        /// Armor here is a single float, not the int list that a hero's Armor is.
        /// </summary>
        public float Armor => Field("Armor").AsSingle();
        public int PortalPoint => Field("PortalPoint").AsInt32();
        /// <summary>
        /// Brain is looked up with Field and returns null when that lookup yields null or a value
        /// whose Kind is JsonKind060.Null. Otherwise it wraps the value with this Lifetime. Callers
        /// must check for null before reading it.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0 Brain { get { var v = Field("Brain"); return v is not null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0(v, Lifetime) : null; } }
        /// <summary>
        /// PortalAction uses OptionalField instead and returns null at once when that yields null.
        /// It then applies the same JSON-null check as Brain, so a null result from OptionalField
        /// and a stored JSON null both come back as null.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0 PortalAction { get { var v = OptionalField("PortalAction"); if (v is null) return null; return v is not null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0(v, Lifetime) : null; } }
    }

    /// <summary>
    /// Named definition for an enemy, with the same keys, conversions and null handling as an
    /// Enemies element.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState : FrozenSaveDto060 {
        public SaveData3_TargetCurrentHeroMissionEnemyState(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState", value, lifetime) { }
        public string Id => Field("Id").AsString();
        public string CatalogId => Field("CatalogId").AsString();
        public int Archetype => Field("Archetype").AsInt32();
        public SaveData3_TargetCurrentHeroMissionEnemyState_Position Position => new SaveData3_TargetCurrentHeroMissionEnemyState_Position(Field("Position"), Lifetime);
        public SaveData3_TargetCurrentHeroMissionEnemyState_Velocity Velocity => new SaveData3_TargetCurrentHeroMissionEnemyState_Velocity(Field("Velocity"), Lifetime);
        public float Health => Field("Health").AsSingle();
        public float Armor => Field("Armor").AsSingle();
        public int PortalPoint => Field("PortalPoint").AsInt32();
        /// <summary>
        /// As in the Enemies item, a null lookup or a JSON-null Brain reads as null rather than as
        /// an empty wrapper.
        /// </summary>
        public SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0 Brain { get { var v = Field("Brain"); return v is not null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionEnemyState_Brain_anyOf_Branch0(v, Lifetime) : null; } }
        public SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0 PortalAction { get { var v = OptionalField("PortalAction"); if (v is null) return null; return v is not null && v.Kind != Syvotix.Contracts060.JsonKind060.Null ? new SaveData3_TargetCurrentHeroMissionEnemyState_PortalAction_anyOf_Branch0(v, Lifetime) : null; } }
    }

    /// <summary>
    /// Carries only the schema path for the first allOf branch of the enemy state. It defines no
    /// accessors of its own, so any reads go through members inherited from FrozenSaveDto060.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0 : FrozenSaveDto060 {
        public SaveData3_TargetCurrentHeroMissionEnemyState_allOf_Branch0(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionEnemyState/allOf/0", value, lifetime) { }
    }
}
