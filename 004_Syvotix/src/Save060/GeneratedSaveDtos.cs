/*
 * Wraps parsed JSON save data in typed read-only views, with one sealed class per schema
 * definition. Each class passes a JSON Schema location such as doc0#/$defs/EditorStory, the
 * JsonValue060 and an optional SaveDtoLease060 to the FrozenSaveDto060 base. Every property
 * fetches its value through the base's Field lookup on each access, and no class here keeps a
 * field of its own. Nested objects and array elements are wrapped in other classes of this file,
 * which receive the parent's Lifetime, so a whole tree of views shares one lease. Several classes
 * come in pairs with identical members: one for a named definition and one for the items of the
 * second anyOf branch of an array property that mirrors it.
 */
using System;
using System.Collections.Generic;

using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// Reads the story definition: ten nullable text fields, the Actions string list, and the Beats
    /// and Objects arrays, whose elements are exposed through the Branch1_items views below.
    /// </summary>
    public sealed class SaveData0_EditorStory : FrozenSaveDto060
    {
        /// <summary>
        /// lifetime defaults to null. The schema location string and the last argument are fixed
        /// for this class and go straight to the base, as in every constructor of this file.
        /// </summary>
        public SaveData0_EditorStory(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStory", value, lifetime, false) { }
        /// <summary>
        /// Field is looked up twice. On JSON null the Kind test returns null. If Field itself
        /// yields null, the comparison is false but the second ?. still yields null, so a missing
        /// key and an explicit null both read as null. Any other kind goes to AsString. Each string
        /// property written this way follows the same rule.
        /// </summary>
        public string MapKey => Field("MapKey")?.Kind == JsonKind060.Null ? null : Field("MapKey")?.AsString();
        public string EarthBiome => Field("EarthBiome")?.Kind == JsonKind060.Null ? null : Field("EarthBiome")?.AsString();
        public string Opening => Field("Opening")?.Kind == JsonKind060.Null ? null : Field("Opening")?.AsString();
        public string Resolution => Field("Resolution")?.Kind == JsonKind060.Null ? null : Field("Resolution")?.AsString();
        public string MusicCalmKey => Field("MusicCalmKey")?.Kind == JsonKind060.Null ? null : Field("MusicCalmKey")?.AsString();
        public string MusicCombatKey => Field("MusicCombatKey")?.Kind == JsonKind060.Null ? null : Field("MusicCombatKey")?.AsString();
        public string OpeningRu => Field("OpeningRu")?.Kind == JsonKind060.Null ? null : Field("OpeningRu")?.AsString();
        public string OpeningEn => Field("OpeningEn")?.Kind == JsonKind060.Null ? null : Field("OpeningEn")?.AsString();
        public string ResolutionRu => Field("ResolutionRu")?.Kind == JsonKind060.Null ? null : Field("ResolutionRu")?.AsString();
        public string ResolutionEn => Field("ResolutionEn")?.Kind == JsonKind060.Null ? null : Field("ResolutionEn")?.AsString();
        /// <summary>
        /// Returns null for a missing or JSON-null Actions. Otherwise it returns a new
        /// SaveMappedList060 over f.Items that converts each element with AsString, and this list
        /// is built again on every access. For ["a","b"] the list holds two entries that read as
        /// "a" and "b".
        /// </summary>
        public IReadOnlyList<string> Actions { get { var f = Field("Actions"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveMappedList060<string>(f.Items, x => x.AsString()); } }
        /// <summary>
        /// Each element is wrapped as a Beats item view carrying this object's Lifetime, so the
        /// items share the lease of the story they came from. A missing or null Beats gives null,
        /// not an empty list.
        /// </summary>
        public IReadOnlyList<SaveData0_EditorStory_Beats_anyOf_Branch1_items> Beats { get { var f = Field("Beats"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorStory_Beats_anyOf_Branch1_items>(f.Items, x => new SaveData0_EditorStory_Beats_anyOf_Branch1_items(x, Lifetime)); } }
        public IReadOnlyList<SaveData0_EditorStory_Objects_anyOf_Branch1_items> Objects { get { var f = Field("Objects"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveMappedList060<SaveData0_EditorStory_Objects_anyOf_Branch1_items>(f.Items, x => new SaveData0_EditorStory_Objects_anyOf_Branch1_items(x, Lifetime)); } }
    }
    /// <summary>
    /// Element view for Beats. Its members match SaveData0_EditorStoryBeat one for one, and it
    /// reuses that class's Feet wrapper, so a change to the beat shape has to be made in both
    /// classes.
    /// </summary>
    public sealed class SaveData0_EditorStory_Beats_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorStory_Beats_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStory/properties/Beats/anyOf/1/items", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public string Text => Field("Text")?.Kind == JsonKind060.Null ? null : Field("Text")?.AsString();
        public string TextRu => Field("TextRu")?.Kind == JsonKind060.Null ? null : Field("TextRu")?.AsString();
        public string TextEn => Field("TextEn")?.Kind == JsonKind060.Null ? null : Field("TextEn")?.AsString();
        public string Trigger => Field("Trigger")?.Kind == JsonKind060.Null ? null : Field("Trigger")?.AsString();
        public string TargetId => Field("TargetId")?.Kind == JsonKind060.Null ? null : Field("TargetId")?.AsString();
        /// <summary>
        /// Numbers and flags call the converter directly on Field's result, with no null branch,
        /// unlike the string properties. float.MinValue and float.MaxValue are passed as the
        /// bounds, so no range narrower than the float type is imposed here.
        /// </summary>
        public float Radius => Field("Radius").AsSingle(float.MinValue, float.MaxValue);
        public float RouteFraction => Field("RouteFraction").AsSingle(float.MinValue, float.MaxValue);
        public bool Optional => Field("Optional").AsBoolean();
        /// <summary>
        /// A new Feet view is built on every read. It is handed Field("Feet") as is, even when that
        /// is null or JSON null, and it gets this object's Lifetime.
        /// </summary>
        public SaveData0_EditorStoryBeat_Feet Feet => new SaveData0_EditorStoryBeat_Feet(Field("Feet"), Lifetime);
    }
    /// <summary>
    /// Named beat definition with the same members and conversions as the Beats item view above.
    /// </summary>
    public sealed class SaveData0_EditorStoryBeat : FrozenSaveDto060
    {
        public SaveData0_EditorStoryBeat(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStoryBeat", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public string Text => Field("Text")?.Kind == JsonKind060.Null ? null : Field("Text")?.AsString();
        public string TextRu => Field("TextRu")?.Kind == JsonKind060.Null ? null : Field("TextRu")?.AsString();
        public string TextEn => Field("TextEn")?.Kind == JsonKind060.Null ? null : Field("TextEn")?.AsString();
        public string Trigger => Field("Trigger")?.Kind == JsonKind060.Null ? null : Field("Trigger")?.AsString();
        public string TargetId => Field("TargetId")?.Kind == JsonKind060.Null ? null : Field("TargetId")?.AsString();
        public float Radius => Field("Radius").AsSingle(float.MinValue, float.MaxValue);
        public float RouteFraction => Field("RouteFraction").AsSingle(float.MinValue, float.MaxValue);
        public bool Optional => Field("Optional").AsBoolean();
        public SaveData0_EditorStoryBeat_Feet Feet => new SaveData0_EditorStoryBeat_Feet(Field("Feet"), Lifetime);
    }
    /// <summary>
    /// Two-coordinate view with lowercase x and y read as floats. The object, placement and portal
    /// position views below have the same shape but separate schema locations.
    /// </summary>
    public sealed class SaveData0_EditorStoryBeat_Feet : FrozenSaveDto060
    {
        public SaveData0_EditorStoryBeat_Feet(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStoryBeat/properties/Feet", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Element view for Objects with the same members as SaveData0_EditorStoryObject. Its Feet and
    /// Size use that class's nested wrappers.
    /// </summary>
    public sealed class SaveData0_EditorStory_Objects_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorStory_Objects_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStory/properties/Objects/anyOf/1/items", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public string Appearance => Field("Appearance")?.Kind == JsonKind060.Null ? null : Field("Appearance")?.AsString();
        public string LinkedBossSwitchId => Field("LinkedBossSwitchId")?.Kind == JsonKind060.Null ? null : Field("LinkedBossSwitchId")?.AsString();
        /// <summary>
        /// Health is an integer here, read with the full int range as bounds. The cell,
        /// object-property and portal views read Health as a float instead.
        /// </summary>
        public int Health => Field("Health").AsInt32(int.MinValue, int.MaxValue);
        public float RouteFraction => Field("RouteFraction").AsSingle(float.MinValue, float.MaxValue);
        public bool Solid => Field("Solid").AsBoolean();
        public bool RuntimeValidated => Field("RuntimeValidated").AsBoolean();
        public SaveData0_EditorStoryObject_Feet Feet => new SaveData0_EditorStoryObject_Feet(Field("Feet"), Lifetime);
        public SaveData0_EditorStoryObject_Size Size => new SaveData0_EditorStoryObject_Size(Field("Size"), Lifetime);
        /// <summary>
        /// LinkedHazardIds follows the same rule as Actions: null when absent or JSON null,
        /// otherwise a string list that is rebuilt on every access.
        /// </summary>
        public IReadOnlyList<string> LinkedHazardIds { get { var f = Field("LinkedHazardIds"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveMappedList060<string>(f.Items, x => x.AsString()); } }
    }
    /// <summary>
    /// Named object definition that mirrors the Objects item view.
    /// </summary>
    public sealed class SaveData0_EditorStoryObject : FrozenSaveDto060
    {
        public SaveData0_EditorStoryObject(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStoryObject", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public string Appearance => Field("Appearance")?.Kind == JsonKind060.Null ? null : Field("Appearance")?.AsString();
        public string LinkedBossSwitchId => Field("LinkedBossSwitchId")?.Kind == JsonKind060.Null ? null : Field("LinkedBossSwitchId")?.AsString();
        public int Health => Field("Health").AsInt32(int.MinValue, int.MaxValue);
        public float RouteFraction => Field("RouteFraction").AsSingle(float.MinValue, float.MaxValue);
        public bool Solid => Field("Solid").AsBoolean();
        public bool RuntimeValidated => Field("RuntimeValidated").AsBoolean();
        public SaveData0_EditorStoryObject_Feet Feet => new SaveData0_EditorStoryObject_Feet(Field("Feet"), Lifetime);
        public SaveData0_EditorStoryObject_Size Size => new SaveData0_EditorStoryObject_Size(Field("Size"), Lifetime);
        public IReadOnlyList<string> LinkedHazardIds { get { var f = Field("LinkedHazardIds"); return f == null || f.Kind == JsonKind060.Null ? null : new SaveMappedList060<string>(f.Items, x => x.AsString()); } }
    }
    public sealed class SaveData0_EditorStoryObject_Feet : FrozenSaveDto060
    {
        public SaveData0_EditorStoryObject_Feet(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStoryObject/properties/Feet", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Size reuses the x/y float layout of Feet under its own schema location.
    /// </summary>
    public sealed class SaveData0_EditorStoryObject_Size : FrozenSaveDto060
    {
        public SaveData0_EditorStoryObject_Size(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorStoryObject/properties/Size", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Element view for Placements. Its members match SaveData0_EditorPlacement, and it shares that
    /// class's Feet and BodySize wrappers.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorCompiledContent_Placements_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent/properties/Placements/anyOf/1/items", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string CatalogId => Field("CatalogId")?.Kind == JsonKind060.Null ? null : Field("CatalogId")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public bool RuntimeValidated => Field("RuntimeValidated").AsBoolean();
        public SaveData0_EditorPlacement_Feet Feet => new SaveData0_EditorPlacement_Feet(Field("Feet"), Lifetime);
        public SaveData0_EditorPlacement_BodySize BodySize => new SaveData0_EditorPlacement_BodySize(Field("BodySize"), Lifetime);
    }
    public sealed class SaveData0_EditorPlacement : FrozenSaveDto060
    {
        /// <summary>
        /// Named placement definition. Feet and BodySize are x/y float views, created fresh on each
        /// read with this object's Lifetime.
        /// </summary>
        public SaveData0_EditorPlacement(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlacement", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public string CatalogId => Field("CatalogId")?.Kind == JsonKind060.Null ? null : Field("CatalogId")?.AsString();
        public string Kind => Field("Kind")?.Kind == JsonKind060.Null ? null : Field("Kind")?.AsString();
        public bool RuntimeValidated => Field("RuntimeValidated").AsBoolean();
        public SaveData0_EditorPlacement_Feet Feet => new SaveData0_EditorPlacement_Feet(Field("Feet"), Lifetime);
        public SaveData0_EditorPlacement_BodySize BodySize => new SaveData0_EditorPlacement_BodySize(Field("BodySize"), Lifetime);
    }
    public sealed class SaveData0_EditorPlacement_Feet : FrozenSaveDto060
    {
        public SaveData0_EditorPlacement_Feet(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlacement/properties/Feet", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    public sealed class SaveData0_EditorPlacement_BodySize : FrozenSaveDto060
    {
        public SaveData0_EditorPlacement_BodySize(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPlacement/properties/BodySize", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Element view for CellProperties, matching SaveData0_EditorCellProperties: integer X, Y and
    /// Palette with a float Health. The uppercase X and Y here are integers, unlike the float x and
    /// y of the position views.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorCompiledContent_CellProperties_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent/properties/CellProperties/anyOf/1/items", value, lifetime, false) { }
        public int X => Field("X").AsInt32(int.MinValue, int.MaxValue);
        public int Y => Field("Y").AsInt32(int.MinValue, int.MaxValue);
        public int Palette => Field("Palette").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    }
    public sealed class SaveData0_EditorCellProperties : FrozenSaveDto060
    {
        public SaveData0_EditorCellProperties(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCellProperties", value, lifetime, false) { }
        public int X => Field("X").AsInt32(int.MinValue, int.MaxValue);
        public int Y => Field("Y").AsInt32(int.MinValue, int.MaxValue);
        public int Palette => Field("Palette").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Element view for ObjectProperties, matching SaveData0_EditorObjectProperties: a nullable
    /// string Key with an integer Palette and a float Health.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorCompiledContent_ObjectProperties_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent/properties/ObjectProperties/anyOf/1/items", value, lifetime, false) { }
        public string Key => Field("Key")?.Kind == JsonKind060.Null ? null : Field("Key")?.AsString();
        public int Palette => Field("Palette").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    }
    public sealed class SaveData0_EditorObjectProperties : FrozenSaveDto060
    {
        public SaveData0_EditorObjectProperties(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorObjectProperties", value, lifetime, false) { }
        public string Key => Field("Key")?.Kind == JsonKind060.Null ? null : Field("Key")?.AsString();
        public int Palette => Field("Palette").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Element view for EnemyPortals. It matches SaveData0_EditorPortalDefinition and uses that
    /// class's Position wrapper.
    /// </summary>
    public sealed class SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items : FrozenSaveDto060
    {
        public SaveData0_EditorCompiledContent_EnemyPortals_anyOf_Branch1_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorCompiledContent/properties/EnemyPortals/anyOf/1/items", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public int WaveSize => Field("WaveSize").AsInt32(int.MinValue, int.MaxValue);
        public int EnemyLimit => Field("EnemyLimit").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
        public float Period => Field("Period").AsSingle(float.MinValue, float.MaxValue);
        public SaveData0_EditorPortalDefinition_Position Position => new SaveData0_EditorPortalDefinition_Position(Field("Position"), Lifetime);
        /// <summary>
        /// Unlike Actions and LinkedHazardIds, CatalogIds has no null branch. Items of
        /// Field("CatalogIds") is read directly, and because the property always constructs a new
        /// list, it never returns null itself.
        /// </summary>
        public IReadOnlyList<string> CatalogIds => new SaveMappedList060<string>(Field("CatalogIds").Items, x => x.AsString());
    }
    public sealed class SaveData0_EditorPortalDefinition : FrozenSaveDto060
    {
        /// <summary>
        /// Named portal definition. WaveSize and EnemyLimit are integers, while Health and Period
        /// are floats, all bounded only by the full range of their type.
        /// </summary>
        public SaveData0_EditorPortalDefinition(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPortalDefinition", value, lifetime, false) { }
        public string Id => Field("Id")?.Kind == JsonKind060.Null ? null : Field("Id")?.AsString();
        public int WaveSize => Field("WaveSize").AsInt32(int.MinValue, int.MaxValue);
        public int EnemyLimit => Field("EnemyLimit").AsInt32(int.MinValue, int.MaxValue);
        public float Health => Field("Health").AsSingle(float.MinValue, float.MaxValue);
        public float Period => Field("Period").AsSingle(float.MinValue, float.MaxValue);
        public SaveData0_EditorPortalDefinition_Position Position => new SaveData0_EditorPortalDefinition_Position(Field("Position"), Lifetime);
        public IReadOnlyList<string> CatalogIds => new SaveMappedList060<string>(Field("CatalogIds").Items, x => x.AsString());
    }
    /// <summary>
    /// Portal position as float x and y, built per read from the parent's Position field.
    /// </summary>
    public sealed class SaveData0_EditorPortalDefinition_Position : FrozenSaveDto060
    {
        public SaveData0_EditorPortalDefinition_Position(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorPortalDefinition/properties/Position", value, lifetime, false) { }
        public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);
        public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
    }
    /// <summary>
    /// Reference to a stored blob under the doc0 schema. blobId, kind, schemaRef, both hash
    /// strings, byteLength, required and revision are read without a null branch. Only ownerId and
    /// actorId map a missing or JSON-null value to null.
    /// </summary>
    public sealed class SaveData0_AccountBlobRef : FrozenSaveDto060
    {
        public SaveData0_AccountBlobRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountBlobRef", value, lifetime, false) { }
        /// <summary>
        /// blobId is held in the JSON as a string and converted to a Guid by
        /// ContractDomains060.Uuid on each read.
        /// </summary>
        public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
        public string kind => Field("kind").AsString();
        public string schemaRef => Field("schemaRef").AsString();
        public string schemaSha256 => Field("schemaSha256").AsString();
        public string blobSha256 => Field("blobSha256").AsString();
        public int byteLength => Field("byteLength").AsInt32(int.MinValue, int.MaxValue);
        /// <summary>
        /// ownerId is a nullable Guid. A missing or JSON-null field gives null, and any other value
        /// is passed through AsString and then Uuid.
        /// </summary>
        public Guid? ownerId { get { var f = Field("ownerId"); return f == null || f.Kind == JsonKind060.Null ? null : ContractDomains060.Uuid(f.AsString()); } }
        public string actorId => Field("actorId")?.Kind == JsonKind060.Null ? null : Field("actorId")?.AsString();
        public bool required => Field("required").AsBoolean();
        /// <summary>
        /// revision is read with AsInt64Decimal, with long.MinValue and long.MaxValue as the
        /// bounds.
        /// </summary>
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
    /// <summary>
    /// Same members and conversions as SaveData0_AccountBlobRef, but bound to the BlobRef
    /// definition of doc6, so the two views are separate types even when they wrap identical JSON.
    /// </summary>
    public sealed class SaveData6_BlobRef : FrozenSaveDto060
    {
        public SaveData6_BlobRef(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/BlobRef", value, lifetime, false) { }
        public Guid blobId => ContractDomains060.Uuid(Field("blobId").AsString());
        public string kind => Field("kind").AsString();
        public string schemaRef => Field("schemaRef").AsString();
        public string schemaSha256 => Field("schemaSha256").AsString();
        public string blobSha256 => Field("blobSha256").AsString();
        public int byteLength => Field("byteLength").AsInt32(int.MinValue, int.MaxValue);
        public Guid? ownerId { get { var f = Field("ownerId"); return f == null || f.Kind == JsonKind060.Null ? null : ContractDomains060.Uuid(f.AsString()); } }
        public string actorId => Field("actorId")?.Kind == JsonKind060.Null ? null : Field("actorId")?.AsString();
        public bool required => Field("required").AsBoolean();
        public long revision => Field("revision").AsInt64Decimal(long.MinValue, long.MaxValue);
    }
}
