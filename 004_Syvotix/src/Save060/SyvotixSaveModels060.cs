/*
 * Typed, read-only views over parsed JSON save data, with one sealed class per schema location;
 * each constructor hands that location's path string to FrozenSaveDto060. Nothing is cached. Every
 * getter calls Field with a literal key on each access and converts the result, so repeated reads
 * repeat the lookup and conversion and return fresh wrapper objects. Nested objects and arrays are
 * wrapped in other classes from this file, and each wrapper receives the parent's Lifetime, so a
 * whole tree of views shares the lease it was opened with. Several pairs of classes expose
 * identical members but are separate types.
 */
#nullable enable
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View of one platform record whose keys are capitalised, unlike the lowercase keys used by
    /// the world, cell, debris and barrel views below.
    /// </summary>
    public sealed class SaveData3_TargetCampaignPlatformState : FrozenSaveDto060
    {
        /// <summary>
        /// The base receives a path string naming the schema definition this view mirrors. lifetime
        /// defaults to null, and the final false argument is passed the same way by every
        /// constructor in this file.
        /// </summary>
        public SaveData3_TargetCampaignPlatformState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCampaignPlatformState", value, lifetime, false) { }
        /// <summary>
        /// Lookup uses the exact literal key, so the C# property can be renamed freely, but the
        /// string must keep matching the key's spelling and casing in the saved JSON.
        /// </summary>
        public string Id => Field("Id").AsString();
        /// <summary>
        /// The bounds are float.MinValue and float.MaxValue, the widest finite range, so no
        /// field-specific limit is applied here. A tighter rule for a field would go in these two
        /// arguments.
        /// </summary>
        public float Clock => Field("Clock").AsSingle(float.MinValue, float.MaxValue);
        public float Warning => Field("Warning").AsSingle(float.MinValue, float.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
        public bool Collapsed => Field("Collapsed").AsBoolean();
        public bool Suppressed => Field("Suppressed").AsBoolean();
        /// <summary>
        /// Builds a new Position wrapper on each read around whatever Field returns. Unlike the
        /// liquid and tints getters further down, it applies no null test first. The wrapper shares
        /// this object's Lifetime.
        /// </summary>
        public SaveData3_TargetCampaignPlatformState_Position Position => new SaveData3_TargetCampaignPlatformState_Position(Field("Position"), Lifetime);
        /// <summary>
        /// Read as Int32 over the whole int range, so any limit on valid ids is left to the
        /// conversion itself or to the caller.
        /// </summary>
        public int FallenDebrisId => Field("FallenDebrisId").AsInt32(int.MinValue, int.MaxValue);
    }

    /// <summary>
    /// Two-member point read from lowercase keys, constructed by the Position getter above with
    /// that object's Lifetime.
    /// </summary>
    public sealed class SaveData3_TargetCampaignPlatformState_Position : FrozenSaveDto060
    {
        public SaveData3_TargetCampaignPlatformState_Position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCampaignPlatformState/properties/Position", value, lifetime, false) { }
        /// <summary>
        /// The key is lowercase "x" here, while its owner uses "Position" with a capital; each
        /// literal must match the casing stored in the save.
        /// </summary>
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Same x/y shape as the other point classes in this file, but under its own schema path and as
    /// a separate type, so values move between them only field by field.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/Spawn", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Mirrors TargetWorldSnapshot member for member and reuses its item and liquid types. Elements
    /// read through either class are therefore the same types, even though the two owning classes
    /// differ.
    /// </summary>
    public sealed class SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World : FrozenSaveDto060
    {
        public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCurrentHeroMissionRuntimeSnapshot/properties/World", value, lifetime, false) { }
        public int width => Field("width").AsInt32(int.MinValue, int.MaxValue);
        public int height => Field("height").AsInt32(int.MinValue, int.MaxValue);
        public int nextEntityId => Field("nextEntityId").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Each read passes the array's Items and a mapping lambda to SaveMappedList060. The lambda
        /// wraps an element in a cells item view that shares this Lifetime. A new list object is
        /// made on every access, so hold the result instead of calling the getter repeatedly in a
        /// loop.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_cells_items> cells => new SaveMappedList060<SaveData3_TargetWorldSnapshot_cells_items>(Field("cells").Items, x => new SaveData3_TargetWorldSnapshot_cells_items(x, Lifetime));
        /// <summary>
        /// Elements are converted with AsInt32 over the full int range rather than wrapped, which
        /// gives a list of plain ints.
        /// </summary>
        public IReadOnlyList<int> foundations => new SaveMappedList060<int>(Field("foundations").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_pendingCollapses_items> pendingCollapses => new SaveMappedList060<SaveData3_TargetWorldSnapshot_pendingCollapses_items>(Field("pendingCollapses").Items, x => new SaveData3_TargetWorldSnapshot_pendingCollapses_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_debris_items> debris => new SaveMappedList060<SaveData3_TargetWorldSnapshot_debris_items>(Field("debris").Items, x => new SaveData3_TargetWorldSnapshot_debris_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_barrels_items> barrels => new SaveMappedList060<SaveData3_TargetWorldSnapshot_barrels_items>(Field("barrels").Items, x => new SaveData3_TargetWorldSnapshot_barrels_items(x, Lifetime));
        /// <summary>
        /// Returns null both when Field yields null and when the stored value has Kind Null. For
        /// example, "liquid": null yields null, while an object value yields a new Branch0 wrapper.
        /// Callers must test for null before using it.
        /// </summary>
        public SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0? liquid { get { JsonValue060 branch = Field("liquid"); return branch is null || branch.Kind == JsonKind060.Null ? null : new SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0(branch, Lifetime); } }
    }

    /// <summary>
    /// View of a world record. cells, pendingCollapses, debris and barrels each map to an item
    /// class of this file. foundations maps to plain ints.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot : FrozenSaveDto060
    {
        /// <summary>
        /// Same constructor pattern as every class here; only the schema path string differs.
        /// </summary>
        public SaveData3_TargetWorldSnapshot(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot", value, lifetime, false) { }
        public int width => Field("width").AsInt32(int.MinValue, int.MaxValue);
        public int height => Field("height").AsInt32(int.MinValue, int.MaxValue);
        public int nextEntityId => Field("nextEntityId").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// Width, height and the cells list are read independently, and nothing in this view checks
        /// that the list length agrees with them.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_cells_items> cells => new SaveMappedList060<SaveData3_TargetWorldSnapshot_cells_items>(Field("cells").Items, x => new SaveData3_TargetWorldSnapshot_cells_items(x, Lifetime));
        public IReadOnlyList<int> foundations => new SaveMappedList060<int>(Field("foundations").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        /// <summary>
        /// Each element becomes a pending-collapse item view. Its seeds are a nested int list, and
        /// its center is another wrapper on the same Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_pendingCollapses_items> pendingCollapses => new SaveMappedList060<SaveData3_TargetWorldSnapshot_pendingCollapses_items>(Field("pendingCollapses").Items, x => new SaveData3_TargetWorldSnapshot_pendingCollapses_items(x, Lifetime));
        /// <summary>
        /// Debris elements are item views whose position, velocity and offsets reuse the
        /// TargetDebrisState nested types.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_debris_items> debris => new SaveMappedList060<SaveData3_TargetWorldSnapshot_debris_items>(Field("debris").Items, x => new SaveData3_TargetWorldSnapshot_debris_items(x, Lifetime));
        public IReadOnlyList<SaveData3_TargetWorldSnapshot_barrels_items> barrels => new SaveMappedList060<SaveData3_TargetWorldSnapshot_barrels_items>(Field("barrels").Items, x => new SaveData3_TargetWorldSnapshot_barrels_items(x, Lifetime));
        /// <summary>
        /// Same null handling as the liquid getter of the World class above: an absent result or a
        /// JSON null both give null.
        /// </summary>
        public SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0? liquid { get { JsonValue060 branch = Field("liquid"); return branch is null || branch.Kind == JsonKind060.Null ? null : new SaveData3_TargetWorldSnapshot_liquid_anyOf_Branch0(branch, Lifetime); } }
    }

    /// <summary>
    /// Element view for the cells array. Its members match TargetCellState one for one, and both
    /// return the same authoredTint type.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot_cells_items : FrozenSaveDto060
    {
        public SaveData3_TargetWorldSnapshot_cells_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot/properties/cells/items", value, lifetime, false) { }
        /// <summary>
        /// Read as a raw Int32; the mapping from number to material is not made here.
        /// </summary>
        public int material => Field("material").AsInt32(int.MinValue, int.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        public bool requiresSupport => Field("requiresSupport").AsBoolean();
        public float authoredMaxHealth => Field("authoredMaxHealth").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Constructs a tint wrapper unconditionally, without consulting hasAuthoredTint; the two
        /// fields are read independently of each other.
        /// </summary>
        public SaveData3_TargetCellState_authoredTint authoredTint => new SaveData3_TargetCellState_authoredTint(Field("authoredTint"), Lifetime);
        public bool hasAuthoredTint => Field("hasAuthoredTint").AsBoolean();
    }

    /// <summary>
    /// Standalone cell definition with the same members as the cells item view. The two are
    /// distinct types, so code written against one does not accept the other.
    /// </summary>
    public sealed class SaveData3_TargetCellState : FrozenSaveDto060
    {
        public SaveData3_TargetCellState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCellState", value, lifetime, false) { }
        public int material => Field("material").AsInt32(int.MinValue, int.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        public bool requiresSupport => Field("requiresSupport").AsBoolean();
        public float authoredMaxHealth => Field("authoredMaxHealth").AsSingle(float.MinValue, float.MaxValue);
        public SaveData3_TargetCellState_authoredTint authoredTint => new SaveData3_TargetCellState_authoredTint(Field("authoredTint"), Lifetime);
        public bool hasAuthoredTint => Field("hasAuthoredTint").AsBoolean();
    }

    /// <summary>
    /// Four channels r, g, b and a, each read as a single over the full float range, so nothing in
    /// this class clamps them.
    /// </summary>
    public sealed class SaveData3_TargetCellState_authoredTint : FrozenSaveDto060
    {
        public SaveData3_TargetCellState_authoredTint(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetCellState/properties/authoredTint", value, lifetime, false) { }
        public float r => Field("r").AsSingle(float.MinValue, float.MaxValue);
        public float g => Field("g").AsSingle(float.MinValue, float.MaxValue);
        public float b => Field("b").AsSingle(float.MinValue, float.MaxValue);
        public float a => Field("a").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Same four members as the authoredTint and debris tint classes, but an unrelated type;
    /// converting between them means copying each channel.
    /// </summary>
    public sealed class SaveData3_TargetColor4 : FrozenSaveDto060
    {
        public SaveData3_TargetColor4(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetColor4", value, lifetime, false) { }
        public float r => Field("r").AsSingle(float.MinValue, float.MaxValue);
        public float g => Field("g").AsSingle(float.MinValue, float.MaxValue);
        public float b => Field("b").AsSingle(float.MinValue, float.MaxValue);
        public float a => Field("a").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Element view for pendingCollapses, identical in members to TargetPendingCollapseState and
    /// returning the same center type.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot_pendingCollapses_items : FrozenSaveDto060
    {
        public SaveData3_TargetWorldSnapshot_pendingCollapses_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot/properties/pendingCollapses/items", value, lifetime, false) { }
        /// <summary>
        /// A list of Int32 seeds built anew on each read from the seeds array's Items.
        /// </summary>
        public IReadOnlyList<int> seeds => new SaveMappedList060<int>(Field("seeds").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        /// <summary>
        /// remaining and impulse are read independently as singles; no relation between them is
        /// enforced here.
        /// </summary>
        public float remaining => Field("remaining").AsSingle(float.MinValue, float.MaxValue);
        public float impulse => Field("impulse").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// A new center wrapper around Field's result, sharing this Lifetime, made on every access.
        /// </summary>
        public SaveData3_TargetPendingCollapseState_center center => new SaveData3_TargetPendingCollapseState_center(Field("center"), Lifetime);
    }

    /// <summary>
    /// Standalone definition of a pending collapse, parallel to the item view above but a separate
    /// type.
    /// </summary>
    public sealed class SaveData3_TargetPendingCollapseState : FrozenSaveDto060
    {
        public SaveData3_TargetPendingCollapseState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetPendingCollapseState", value, lifetime, false) { }
        public IReadOnlyList<int> seeds => new SaveMappedList060<int>(Field("seeds").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        public float remaining => Field("remaining").AsSingle(float.MinValue, float.MaxValue);
        public float impulse => Field("impulse").AsSingle(float.MinValue, float.MaxValue);
        public SaveData3_TargetPendingCollapseState_center center => new SaveData3_TargetPendingCollapseState_center(Field("center"), Lifetime);
    }

    /// <summary>
    /// Point with x and y singles that both pending-collapse classes return for center.
    /// </summary>
    public sealed class SaveData3_TargetPendingCollapseState_center : FrozenSaveDto060
    {
        public SaveData3_TargetPendingCollapseState_center(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetPendingCollapseState/properties/center", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Element view for the debris array. Its members match TargetDebrisState, and it returns the
    /// same position, velocity, offsets and tint element types.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot_debris_items : FrozenSaveDto060
    {
        public SaveData3_TargetWorldSnapshot_debris_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot/properties/debris/items", value, lifetime, false) { }
        public int id => Field("id").AsInt32(int.MinValue, int.MaxValue);
        public bool aggregate => Field("aggregate").AsBoolean();
        /// <summary>
        /// position and velocity are separate wrappers, each rebuilt per read and sharing this
        /// object's Lifetime.
        /// </summary>
        public SaveData3_TargetDebrisState_position position => new SaveData3_TargetDebrisState_position(Field("position"), Lifetime);
        public SaveData3_TargetDebrisState_velocity velocity => new SaveData3_TargetDebrisState_velocity(Field("velocity"), Lifetime);
        public float rotation => Field("rotation").AsSingle(float.MinValue, float.MaxValue);
        public float angularVelocity => Field("angularVelocity").AsSingle(float.MinValue, float.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// offsets and materials come from separate arrays read independently; nothing here checks
        /// that their lengths agree.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetDebrisState_offsets_items> offsets => new SaveMappedList060<SaveData3_TargetDebrisState_offsets_items>(Field("offsets").Items, x => new SaveData3_TargetDebrisState_offsets_items(x, Lifetime));
        public IReadOnlyList<int> materials => new SaveMappedList060<int>(Field("materials").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        /// <summary>
        /// Returns null when Field yields null or the value has Kind Null; otherwise it maps each
        /// array element to a tint view. An empty array still yields a non-null list object, so
        /// null and empty stay distinguishable.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items>? tints { get { JsonValue060 branch = Field("tints"); return branch is null || branch.Kind == JsonKind060.Null ? null : new SaveMappedList060<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items>(branch.Items, x => new SaveData3_TargetDebrisState_tints_anyOf_Branch1_items(x, Lifetime)); } }
    }

    /// <summary>
    /// Standalone debris definition with the same members as the debris item view; the nullable
    /// tints follow the same rule as in that view.
    /// </summary>
    public sealed class SaveData3_TargetDebrisState : FrozenSaveDto060
    {
        public SaveData3_TargetDebrisState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetDebrisState", value, lifetime, false) { }
        public int id => Field("id").AsInt32(int.MinValue, int.MaxValue);
        public bool aggregate => Field("aggregate").AsBoolean();
        public SaveData3_TargetDebrisState_position position => new SaveData3_TargetDebrisState_position(Field("position"), Lifetime);
        public SaveData3_TargetDebrisState_velocity velocity => new SaveData3_TargetDebrisState_velocity(Field("velocity"), Lifetime);
        public float rotation => Field("rotation").AsSingle(float.MinValue, float.MaxValue);
        public float angularVelocity => Field("angularVelocity").AsSingle(float.MinValue, float.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        public IReadOnlyList<SaveData3_TargetDebrisState_offsets_items> offsets => new SaveMappedList060<SaveData3_TargetDebrisState_offsets_items>(Field("offsets").Items, x => new SaveData3_TargetDebrisState_offsets_items(x, Lifetime));
        public IReadOnlyList<int> materials => new SaveMappedList060<int>(Field("materials").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        /// <summary>
        /// Same null test as the item view's tints: a JSON null gives null rather than an empty
        /// list.
        /// </summary>
        public IReadOnlyList<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items>? tints { get { JsonValue060 branch = Field("tints"); return branch is null || branch.Kind == JsonKind060.Null ? null : new SaveMappedList060<SaveData3_TargetDebrisState_tints_anyOf_Branch1_items>(branch.Items, x => new SaveData3_TargetDebrisState_tints_anyOf_Branch1_items(x, Lifetime)); } }
    }

    /// <summary>
    /// Debris position shared by both debris classes; x and y are singles over the full float
    /// range.
    /// </summary>
    public sealed class SaveData3_TargetDebrisState_position : FrozenSaveDto060
    {
        public SaveData3_TargetDebrisState_position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetDebrisState/properties/position", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Debris velocity with the same x/y shape as position but a distinct type, so the two cannot
    /// be passed for each other.
    /// </summary>
    public sealed class SaveData3_TargetDebrisState_velocity : FrozenSaveDto060
    {
        public SaveData3_TargetDebrisState_velocity(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetDebrisState/properties/velocity", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// One element of the offsets array, read as an x/y pair of singles.
    /// </summary>
    public sealed class SaveData3_TargetDebrisState_offsets_items : FrozenSaveDto060
    {
        public SaveData3_TargetDebrisState_offsets_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetDebrisState/properties/offsets/items", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Element type for a non-null tints array. Its name follows the anyOf branch index in the
    /// schema path passed to the base.
    /// </summary>
    public sealed class SaveData3_TargetDebrisState_tints_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData3_TargetDebrisState_tints_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetDebrisState/properties/tints/anyOf/1/items", value, lifetime, false) { }
        public float r => Field("r").AsSingle(float.MinValue, float.MaxValue);
        public float g => Field("g").AsSingle(float.MinValue, float.MaxValue);
        public float b => Field("b").AsSingle(float.MinValue, float.MaxValue);
        public float a => Field("a").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Element view for the barrels array. Its members match TargetBarrelState, and it returns the
    /// same position and velocity types.
    /// </summary>
    public sealed class SaveData3_TargetWorldSnapshot_barrels_items : FrozenSaveDto060
    {
        public SaveData3_TargetWorldSnapshot_barrels_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetWorldSnapshot/properties/barrels/items", value, lifetime, false) { }
        public int id => Field("id").AsInt32(int.MinValue, int.MaxValue);
        public SaveData3_TargetBarrelState_position position => new SaveData3_TargetBarrelState_position(Field("position"), Lifetime);
        public SaveData3_TargetBarrelState_velocity velocity => new SaveData3_TargetBarrelState_velocity(Field("velocity"), Lifetime);
        public float rotation => Field("rotation").AsSingle(float.MinValue, float.MaxValue);
        public float angularVelocity => Field("angularVelocity").AsSingle(float.MinValue, float.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// radius and actorRadius are two separate stored values read independently; neither is
        /// derived from the other here.
        /// </summary>
        public float radius => Field("radius").AsSingle(float.MinValue, float.MaxValue);
        public float actorRadius => Field("actorRadius").AsSingle(float.MinValue, float.MaxValue);
        public float damage => Field("damage").AsSingle(float.MinValue, float.MaxValue);
        public float impulse => Field("impulse").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// fuse, remainingFuse and armed are each read straight from their own keys. This view
        /// computes nothing from them, so any relation such as the remaining fuse not exceeding the
        /// fuse is left to the caller.
        /// </summary>
        public float fuse => Field("fuse").AsSingle(float.MinValue, float.MaxValue);
        public float remainingFuse => Field("remainingFuse").AsSingle(float.MinValue, float.MaxValue);
        public bool armed => Field("armed").AsBoolean();
    }

    /// <summary>
    /// Standalone barrel definition, parallel to the barrel item view but a separate type.
    /// </summary>
    public sealed class SaveData3_TargetBarrelState : FrozenSaveDto060
    {
        public SaveData3_TargetBarrelState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetBarrelState", value, lifetime, false) { }
        public int id => Field("id").AsInt32(int.MinValue, int.MaxValue);
        public SaveData3_TargetBarrelState_position position => new SaveData3_TargetBarrelState_position(Field("position"), Lifetime);
        public SaveData3_TargetBarrelState_velocity velocity => new SaveData3_TargetBarrelState_velocity(Field("velocity"), Lifetime);
        public float rotation => Field("rotation").AsSingle(float.MinValue, float.MaxValue);
        public float angularVelocity => Field("angularVelocity").AsSingle(float.MinValue, float.MaxValue);
        public float health => Field("health").AsSingle(float.MinValue, float.MaxValue);
        public float radius => Field("radius").AsSingle(float.MinValue, float.MaxValue);
        public float actorRadius => Field("actorRadius").AsSingle(float.MinValue, float.MaxValue);
        public float damage => Field("damage").AsSingle(float.MinValue, float.MaxValue);
        public float impulse => Field("impulse").AsSingle(float.MinValue, float.MaxValue);
        public float fuse => Field("fuse").AsSingle(float.MinValue, float.MaxValue);
        public float remainingFuse => Field("remainingFuse").AsSingle(float.MinValue, float.MaxValue);
        public bool armed => Field("armed").AsBoolean();
    }

    /// <summary>
    /// Barrel position shared by both barrel classes, as an x/y pair of singles.
    /// </summary>
    public sealed class SaveData3_TargetBarrelState_position : FrozenSaveDto060
    {
        public SaveData3_TargetBarrelState_position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetBarrelState/properties/position", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }

    /// <summary>
    /// Barrel velocity, the same shape as position but its own type under its own schema path.
    /// </summary>
    public sealed class SaveData3_TargetBarrelState_velocity : FrozenSaveDto060
    {
        public SaveData3_TargetBarrelState_velocity(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetBarrelState/properties/velocity", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
}
