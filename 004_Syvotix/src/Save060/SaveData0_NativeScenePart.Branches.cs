/*
 * Wraps parsed JSON save values in read-only typed views, one class per schema location, each
 * handing its schema path string, the wrapped value and an optional lease to FrozenSaveDto060.
 * Properties look up their field through Field on every access and convert it then, so nothing is
 * cached and each get builds a fresh wrapper or mapped list. Nested objects and list items receive
 * the parent's Lifetime, so a tree of views shares one lease object. Branches 4 and 5 expose kind
 * and state. The branch 3 and 4 state views share one field set, as do branch 5's state and
 * EditorWorld.
 */
using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// View over the state object of NativeScenePart branch 3; its members reuse the
    /// NoncampaignScene item and object types instead of declaring types of their own.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch3_state : FrozenSaveDto060
    {
        /// <summary>
        /// The lifetime parameter is optional and defaults to null; what Lifetime then returns to
        /// child views is decided by the base class.
        /// </summary>
        public SaveData0_NativeScenePart_oneOf_Branch3_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/3/properties/state", value, lifetime, false) { }
        /// <summary>
        /// GeometryVersion and GeometryFingerprint come back as plain strings, with no parsing or
        /// comparison done here.
        /// </summary>
        public string GeometryVersion => Field("GeometryVersion").AsString();
        public string GeometryFingerprint => Field("GeometryFingerprint").AsString();
        /// <summary>
        /// SaveMappedList060 receives the raw items and a mapping lambda, and each item becomes a
        /// Lifts view that shares this object's Lifetime; reading the property twice yields two
        /// distinct list objects.
        /// </summary>
        public IReadOnlyList<SaveData0_NoncampaignScene_Lifts_items> Lifts => new SaveMappedList060<SaveData0_NoncampaignScene_Lifts_items>(Field("Lifts").Items, x => new SaveData0_NoncampaignScene_Lifts_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Transports_items> Transports => new SaveMappedList060<SaveData0_NoncampaignScene_Transports_items>(Field("Transports").Items, x => new SaveData0_NoncampaignScene_Transports_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Platforms_items> Platforms => new SaveMappedList060<SaveData0_NoncampaignScene_Platforms_items>(Field("Platforms").Items, x => new SaveData0_NoncampaignScene_Platforms_items(x, Lifetime));
        /// <summary>
        /// Booleans go straight through AsBoolean with no fallback given here, so a missing or
        /// non-boolean field is handled entirely by that conversion.
        /// </summary>
        public bool BossDead => Field("BossDead").AsBoolean();
        public bool PortalClosed => Field("PortalClosed").AsBoolean();
        /// <summary>
        /// Spawn and World are wrapped without the null check that Boss uses, so whatever Field
        /// returns is passed straight to the constructor.
        /// </summary>
        public SaveData0_NoncampaignScene_Spawn Spawn => new SaveData0_NoncampaignScene_Spawn(Field("Spawn"), Lifetime);
        public SaveData0_NoncampaignScene_World World => new SaveData0_NoncampaignScene_World(Field("World"), Lifetime);
        public IReadOnlyList<SaveData0_NoncampaignScene_Heroes_items> Heroes => new SaveMappedList060<SaveData0_NoncampaignScene_Heroes_items>(Field("Heroes").Items, x => new SaveData0_NoncampaignScene_Heroes_items(x, Lifetime));
        /// <summary>
        /// Integer items are converted with bounds spanning the whole int range, so AsInt32 is
        /// given no limit tighter than int itself.
        /// </summary>
        public IReadOnlyList<int> DeadSlots => new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        /// <summary>
        /// Float items use bounds from float.MinValue to float.MaxValue, which cover every finite
        /// single, so any rejection comes only from AsSingle's own rules.
        /// </summary>
        public IReadOnlyList<float> ReviveRemaining => new SaveMappedList060<float>(Field("ReviveRemaining").Items, x => x.AsSingle(float.MinValue, float.MaxValue));
        public IReadOnlyList<SaveData0_NoncampaignScene_Enemies_items> Enemies => new SaveMappedList060<SaveData0_NoncampaignScene_Enemies_items>(Field("Enemies").Items, x => new SaveData0_NoncampaignScene_Enemies_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Npcs_items> Npcs => new SaveMappedList060<SaveData0_NoncampaignScene_Npcs_items>(Field("Npcs").Items, x => new SaveData0_NoncampaignScene_Npcs_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Weapons_items> Weapons => new SaveMappedList060<SaveData0_NoncampaignScene_Weapons_items>(Field("Weapons").Items, x => new SaveData0_NoncampaignScene_Weapons_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Equipment_items> Equipment => new SaveMappedList060<SaveData0_NoncampaignScene_Equipment_items>(Field("Equipment").Items, x => new SaveData0_NoncampaignScene_Equipment_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Hazards_items> Hazards => new SaveMappedList060<SaveData0_NoncampaignScene_Hazards_items>(Field("Hazards").Items, x => new SaveData0_NoncampaignScene_Hazards_items(x, Lifetime));
        /// <summary>
        /// Bushes is a flat list of floats rather than item views, converted one element at a time
        /// in the same way as ReviveRemaining.
        /// </summary>
        public IReadOnlyList<float> Bushes => new SaveMappedList060<float>(Field("Bushes").Items, x => x.AsSingle(float.MinValue, float.MaxValue));
        public IReadOnlyList<SaveData0_NoncampaignScene_Underground_items> Underground => new SaveMappedList060<SaveData0_NoncampaignScene_Underground_items>(Field("Underground").Items, x => new SaveData0_NoncampaignScene_Underground_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Cables_items> Cables => new SaveMappedList060<SaveData0_NoncampaignScene_Cables_items>(Field("Cables").Items, x => new SaveData0_NoncampaignScene_Cables_items(x, Lifetime));
        /// <summary>
        /// Boss is optional: when Field returns null or a JSON null value, the getter returns
        /// default, which is null for this class type, so callers must check for it; HasBoss and
        /// BossHealth below are read independently and are never checked against it.
        /// </summary>
        public SaveData0_NoncampaignScene_Boss_anyOf_Branch0 Boss { get { JsonValue060 value = Field("Boss"); return value is null || value.Kind == JsonKind060.Null ? default : new SaveData0_NoncampaignScene_Boss_anyOf_Branch0(value, Lifetime); } }
        public bool HasBoss => Field("HasBoss").AsBoolean();
        public float BossHealth => Field("BossHealth").AsSingle(float.MinValue, float.MaxValue);
        /// <summary>
        /// Only the string literal given to Field selects the JSON field, so these lower-case
        /// property names simply mirror their keys.
        /// </summary>
        public SaveData0_NoncampaignScene_content content => new SaveData0_NoncampaignScene_content(Field("content"), Lifetime);
        /// <summary>
        /// Each participants element is wrapped with the shared Lifetime, like the other item
        /// lists.
        /// </summary>
        public IReadOnlyList<SaveData0_NoncampaignScene_participants_items> participants => new SaveMappedList060<SaveData0_NoncampaignScene_participants_items>(Field("participants").Items, x => new SaveData0_NoncampaignScene_participants_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Invaders_items> Invaders => new SaveMappedList060<SaveData0_NoncampaignScene_Invaders_items>(Field("Invaders").Items, x => new SaveData0_NoncampaignScene_Invaders_items(x, Lifetime));
    }

    /// <summary>
    /// Branch 4 wrapper with two members: the kind string exactly as stored, and state wrapped as
    /// the branch 4 state view. Nothing here compares kind with the branch, so choosing this
    /// wrapper is left to the caller.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch4 : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch4(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/4", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        /// <summary>
        /// state is wrapped on every read, passing the same Lifetime and doing no null check.
        /// </summary>
        public SaveData0_NativeScenePart_oneOf_Branch4_state state => new SaveData0_NativeScenePart_oneOf_Branch4_state(Field("state"), Lifetime);
    }

    /// <summary>
    /// Matches the branch 3 state view field for field and differs only in the schema path it gives
    /// the base; a field added to one view does not appear in the other.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch4_state : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch4_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/4/properties/state", value, lifetime, false) { }
        public string GeometryVersion => Field("GeometryVersion").AsString();
        public string GeometryFingerprint => Field("GeometryFingerprint").AsString();
        public IReadOnlyList<SaveData0_NoncampaignScene_Lifts_items> Lifts => new SaveMappedList060<SaveData0_NoncampaignScene_Lifts_items>(Field("Lifts").Items, x => new SaveData0_NoncampaignScene_Lifts_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Transports_items> Transports => new SaveMappedList060<SaveData0_NoncampaignScene_Transports_items>(Field("Transports").Items, x => new SaveData0_NoncampaignScene_Transports_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Platforms_items> Platforms => new SaveMappedList060<SaveData0_NoncampaignScene_Platforms_items>(Field("Platforms").Items, x => new SaveData0_NoncampaignScene_Platforms_items(x, Lifetime));
        public bool BossDead => Field("BossDead").AsBoolean();
        public bool PortalClosed => Field("PortalClosed").AsBoolean();
        public SaveData0_NoncampaignScene_Spawn Spawn => new SaveData0_NoncampaignScene_Spawn(Field("Spawn"), Lifetime);
        public SaveData0_NoncampaignScene_World World => new SaveData0_NoncampaignScene_World(Field("World"), Lifetime);
        public IReadOnlyList<SaveData0_NoncampaignScene_Heroes_items> Heroes => new SaveMappedList060<SaveData0_NoncampaignScene_Heroes_items>(Field("Heroes").Items, x => new SaveData0_NoncampaignScene_Heroes_items(x, Lifetime));
        public IReadOnlyList<int> DeadSlots => new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(int.MinValue, int.MaxValue));
        public IReadOnlyList<float> ReviveRemaining => new SaveMappedList060<float>(Field("ReviveRemaining").Items, x => x.AsSingle(float.MinValue, float.MaxValue));
        public IReadOnlyList<SaveData0_NoncampaignScene_Enemies_items> Enemies => new SaveMappedList060<SaveData0_NoncampaignScene_Enemies_items>(Field("Enemies").Items, x => new SaveData0_NoncampaignScene_Enemies_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Npcs_items> Npcs => new SaveMappedList060<SaveData0_NoncampaignScene_Npcs_items>(Field("Npcs").Items, x => new SaveData0_NoncampaignScene_Npcs_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Weapons_items> Weapons => new SaveMappedList060<SaveData0_NoncampaignScene_Weapons_items>(Field("Weapons").Items, x => new SaveData0_NoncampaignScene_Weapons_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Equipment_items> Equipment => new SaveMappedList060<SaveData0_NoncampaignScene_Equipment_items>(Field("Equipment").Items, x => new SaveData0_NoncampaignScene_Equipment_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Hazards_items> Hazards => new SaveMappedList060<SaveData0_NoncampaignScene_Hazards_items>(Field("Hazards").Items, x => new SaveData0_NoncampaignScene_Hazards_items(x, Lifetime));
        public IReadOnlyList<float> Bushes => new SaveMappedList060<float>(Field("Bushes").Items, x => x.AsSingle(float.MinValue, float.MaxValue));
        public IReadOnlyList<SaveData0_NoncampaignScene_Underground_items> Underground => new SaveMappedList060<SaveData0_NoncampaignScene_Underground_items>(Field("Underground").Items, x => new SaveData0_NoncampaignScene_Underground_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Cables_items> Cables => new SaveMappedList060<SaveData0_NoncampaignScene_Cables_items>(Field("Cables").Items, x => new SaveData0_NoncampaignScene_Cables_items(x, Lifetime));
        /// <summary>
        /// Same handling as in branch 3: an absent or JSON null Boss yields null.
        /// </summary>
        public SaveData0_NoncampaignScene_Boss_anyOf_Branch0 Boss { get { JsonValue060 value = Field("Boss"); return value is null || value.Kind == JsonKind060.Null ? default : new SaveData0_NoncampaignScene_Boss_anyOf_Branch0(value, Lifetime); } }
        public bool HasBoss => Field("HasBoss").AsBoolean();
        public float BossHealth => Field("BossHealth").AsSingle(float.MinValue, float.MaxValue);
        public SaveData0_NoncampaignScene_content content => new SaveData0_NoncampaignScene_content(Field("content"), Lifetime);
        public IReadOnlyList<SaveData0_NoncampaignScene_participants_items> participants => new SaveMappedList060<SaveData0_NoncampaignScene_participants_items>(Field("participants").Items, x => new SaveData0_NoncampaignScene_participants_items(x, Lifetime));
        public IReadOnlyList<SaveData0_NoncampaignScene_Invaders_items> Invaders => new SaveMappedList060<SaveData0_NoncampaignScene_Invaders_items>(Field("Invaders").Items, x => new SaveData0_NoncampaignScene_Invaders_items(x, Lifetime));
    }

    /// <summary>
    /// Branch 5 wrapper: kind is read as a string, and state maps to a view with the editor world
    /// fields rather than the scene fields.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch5 : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch5(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/5", value, lifetime, false) { }
        public string kind => Field("kind").AsString();
        public SaveData0_NativeScenePart_oneOf_Branch5_state state => new SaveData0_NativeScenePart_oneOf_Branch5_state(Field("state"), Lifetime);
    }

    /// <summary>
    /// The branch 5 state holds the EditorWorld field set and reuses EditorWorld's nested types,
    /// while reporting its own schema path to the base.
    /// </summary>
    public sealed class SaveData0_NativeScenePart_oneOf_Branch5_state : FrozenSaveDto060
    {
        public SaveData0_NativeScenePart_oneOf_Branch5_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/5/properties/state", value, lifetime, false) { }
        /// <summary>
        /// The @ prefix marks a verbatim identifier; the property is still named native and reads
        /// the native field.
        /// </summary>
        public SaveData0_EditorWorld_native @native => new SaveData0_EditorWorld_native(Field("native"), Lifetime);
        public IReadOnlyList<SaveData0_EditorWorld_portals_items> portals => new SaveMappedList060<SaveData0_EditorWorld_portals_items>(Field("portals").Items, x => new SaveData0_EditorWorld_portals_items(x, Lifetime));
        public IReadOnlyList<SaveData0_EditorWorld_actorTints_items> actorTints => new SaveMappedList060<SaveData0_EditorWorld_actorTints_items>(Field("actorTints").Items, x => new SaveData0_EditorWorld_actorTints_items(x, Lifetime));
        public SaveData0_EditorWorld_content content => new SaveData0_EditorWorld_content(Field("content"), Lifetime);
    }

    /// <summary>
    /// Standalone view for the EditorWorld definition with the same four members as the branch 5
    /// state, so one JSON object can be read through either view, which differ only in the schema
    /// path each reports.
    /// </summary>
    public sealed class SaveData0_EditorWorld : FrozenSaveDto060
    {
        public SaveData0_EditorWorld(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/EditorWorld", value, lifetime, false) { }
        public SaveData0_EditorWorld_native @native => new SaveData0_EditorWorld_native(Field("native"), Lifetime);
        public IReadOnlyList<SaveData0_EditorWorld_portals_items> portals => new SaveMappedList060<SaveData0_EditorWorld_portals_items>(Field("portals").Items, x => new SaveData0_EditorWorld_portals_items(x, Lifetime));
        public IReadOnlyList<SaveData0_EditorWorld_actorTints_items> actorTints => new SaveMappedList060<SaveData0_EditorWorld_actorTints_items>(Field("actorTints").Items, x => new SaveData0_EditorWorld_actorTints_items(x, Lifetime));
        /// <summary>
        /// content here uses the EditorWorld content type, not the NoncampaignScene one used by the
        /// branch 3 and 4 states.
        /// </summary>
        public SaveData0_EditorWorld_content content => new SaveData0_EditorWorld_content(Field("content"), Lifetime);
    }
}
