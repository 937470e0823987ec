using System.Collections.Generic;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData3_TargetMvpResourceState_SourceStates_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpResourceState_SourceStates_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpResourceState/properties/SourceStates/items", value, lifetime, false) { }
        public string Id { get { return Field("Id").AsString(); } }
        public string MapKey { get { return Field("MapKey").AsString(); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMvpResourceSourceState_Position Position { get { return new SaveData3_TargetMvpResourceSourceState_Position(Field("Position"), Lifetime); } }
    }

    public sealed class SaveData3_TargetMvpResourceSourceState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpResourceSourceState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpResourceSourceState", value, lifetime, false) { }
        public string Id { get { return Field("Id").AsString(); } }
        public string MapKey { get { return Field("MapKey").AsString(); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMvpResourceSourceState_Position Position { get { return new SaveData3_TargetMvpResourceSourceState_Position(Field("Position"), Lifetime); } }
    }

    public sealed class SaveData3_TargetMvpResourceSourceState_Position : FrozenSaveDto060
    {
        public SaveData3_TargetMvpResourceSourceState_Position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpResourceSourceState/properties/Position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpResourceState_CampaignFalls_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpResourceState_CampaignFalls_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpResourceState/properties/CampaignFalls/items", value, lifetime, false) { }
        public string MapKey { get { return Field("MapKey").AsString(); } }
        public int Scheduled { get { return Field("Scheduled").AsInt32(int.MinValue, int.MaxValue); } }
        public int DestroyedSinceLast { get { return Field("DestroyedSinceLast").AsInt32(int.MinValue, int.MaxValue); } }
        public float Cooldown { get { return Field("Cooldown").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1? Pending { get { JsonValue060 v = Field("Pending"); return v == null || v.Kind == JsonKind060.Null ? (SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1)null : new SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1(v, Lifetime); } }
        public int PendingEncoding { get { return Field("PendingEncoding").AsInt32(int.MinValue, int.MaxValue); } }
        public bool HasPending { get { return Field("HasPending").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState", value, lifetime, false) { }
        public string MapKey { get { return Field("MapKey").AsString(); } }
        public int Scheduled { get { return Field("Scheduled").AsInt32(int.MinValue, int.MaxValue); } }
        public int DestroyedSinceLast { get { return Field("DestroyedSinceLast").AsInt32(int.MinValue, int.MaxValue); } }
        public float Cooldown { get { return Field("Cooldown").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1? Pending { get { JsonValue060 v = Field("Pending"); return v == null || v.Kind == JsonKind060.Null ? (SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1)null : new SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1(v, Lifetime); } }
        public int PendingEncoding { get { return Field("PendingEncoding").AsInt32(int.MinValue, int.MaxValue); } }
        public bool HasPending { get { return Field("HasPending").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState/allOf/0/if", value, lifetime, false) { }
        public bool HasPending { get { return Field("HasPending").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState_allOf_Branch0_then : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState_allOf_Branch0_then(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState/allOf/0/then", value, lifetime, false) { }
        public JsonValue060 Pending { get { JsonValue060 v = OptionalField("Pending"); return v; } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState/allOf/0/else", value, lifetime, false) { }
        public SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else_Pending? Pending { get { JsonValue060 v = OptionalField("Pending"); return v != null ? new SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else_Pending(v, Lifetime) : (SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else_Pending)null; } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else_Pending : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState_allOf_Branch0_else_Pending(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState/allOf/0/else/properties/Pending", value, lifetime, false) { }
        public int Kind { get { return Field("Kind").AsInt32(int.MinValue, int.MaxValue); } }
        public int Sequence { get { return Field("Sequence").AsInt32(int.MinValue, int.MaxValue); } }
        public SaveData3_TargetMvpCampaignPendingFall_Position Position { get { return new SaveData3_TargetMvpCampaignPendingFall_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpCampaignPendingFall_Velocity Velocity { get { return new SaveData3_TargetMvpCampaignPendingFall_Velocity(Field("Velocity"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetMvpCampaignPendingFall_Offsets_items> Offsets { get { return new SaveMappedList060<SaveData3_TargetMvpCampaignPendingFall_Offsets_items>(Field("Offsets").Items, x => new SaveData3_TargetMvpCampaignPendingFall_Offsets_items(x, Lifetime)); } }
        public IReadOnlyList<int> Materials { get { return new SaveMappedList060<int>(Field("Materials").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float CapacityWait { get { return Field("CapacityWait").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpCampaignPendingFall : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignPendingFall(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignPendingFall", value, lifetime, false) { }
        public int Kind { get { return Field("Kind").AsInt32(int.MinValue, int.MaxValue); } }
        public int Sequence { get { return Field("Sequence").AsInt32(int.MinValue, int.MaxValue); } }
        public SaveData3_TargetMvpCampaignPendingFall_Position Position { get { return new SaveData3_TargetMvpCampaignPendingFall_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpCampaignPendingFall_Velocity Velocity { get { return new SaveData3_TargetMvpCampaignPendingFall_Velocity(Field("Velocity"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetMvpCampaignPendingFall_Offsets_items> Offsets { get { return new SaveMappedList060<SaveData3_TargetMvpCampaignPendingFall_Offsets_items>(Field("Offsets").Items, x => new SaveData3_TargetMvpCampaignPendingFall_Offsets_items(x, Lifetime)); } }
        public IReadOnlyList<int> Materials { get { return new SaveMappedList060<int>(Field("Materials").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float CapacityWait { get { return Field("CapacityWait").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpCampaignPendingFall_Position : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignPendingFall_Position(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignPendingFall/properties/Position", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpCampaignPendingFall_Velocity : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignPendingFall_Velocity(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignPendingFall/properties/Velocity", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpCampaignPendingFall_Offsets_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignPendingFall_Offsets_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignPendingFall/properties/Offsets/items", value, lifetime, false) { }
        public float x { get { return Field("x").AsSingle(float.MinValue, float.MaxValue); } }
        public float y { get { return Field("y").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData3_TargetMvpCampaignFallState_Pending_anyOf_Branch1(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpCampaignFallState/properties/Pending/anyOf/1", value, lifetime, false) { }
        public int Kind { get { return Field("Kind").AsInt32(int.MinValue, int.MaxValue); } }
        public int Sequence { get { return Field("Sequence").AsInt32(int.MinValue, int.MaxValue); } }
        public SaveData3_TargetMvpCampaignPendingFall_Position Position { get { return new SaveData3_TargetMvpCampaignPendingFall_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpCampaignPendingFall_Velocity Velocity { get { return new SaveData3_TargetMvpCampaignPendingFall_Velocity(Field("Velocity"), Lifetime); } }
        public IReadOnlyList<SaveData3_TargetMvpCampaignPendingFall_Offsets_items> Offsets { get { return new SaveMappedList060<SaveData3_TargetMvpCampaignPendingFall_Offsets_items>(Field("Offsets").Items, x => new SaveData3_TargetMvpCampaignPendingFall_Offsets_items(x, Lifetime)); } }
        public IReadOnlyList<int> Materials { get { return new SaveMappedList060<int>(Field("Materials").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
        public float Remaining { get { return Field("Remaining").AsSingle(float.MinValue, float.MaxValue); } }
        public float CapacityWait { get { return Field("CapacityWait").AsSingle(float.MinValue, float.MaxValue); } }
    }

    public sealed class SaveData3_TargetMvpRunState_rescueDrops_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRunState_rescueDrops_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRunState/properties/rescueDrops/items", value, lifetime, false) { }
        public int level { get { return Field("level").AsInt32(int.MinValue, int.MaxValue); } }
        public int point { get { return Field("point").AsInt32(int.MinValue, int.MaxValue); } }
        public string hero { get { return Field("hero").AsString(); } }
    }

    public sealed class SaveData3_TargetRescueDrop : FrozenSaveDto060
    {
        public SaveData3_TargetRescueDrop(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetRescueDrop", value, lifetime, false) { }
        public int level { get { return Field("level").AsInt32(int.MinValue, int.MaxValue); } }
        public int point { get { return Field("point").AsInt32(int.MinValue, int.MaxValue); } }
        public string hero { get { return Field("hero").AsString(); } }
    }

    public sealed class SaveData3_TargetMvpRunState_rifts_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRunState_rifts_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRunState/properties/rifts/items", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public int Point { get { return Field("Point").AsInt32(int.MinValue, int.MaxValue); } }
        public int WaveIndex { get { return Field("WaveIndex").AsInt32(int.MinValue, int.MaxValue); } }
        public int SpawnedTotal { get { return Field("SpawnedTotal").AsInt32(int.MinValue, int.MaxValue); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Delay { get { return Field("Delay").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Closed { get { return Field("Closed").AsBoolean(); } }
        public IReadOnlyList<SaveData3_TargetMvpRiftState_Enemies_items> Enemies { get { return new SaveMappedList060<SaveData3_TargetMvpRiftState_Enemies_items>(Field("Enemies").Items, x => new SaveData3_TargetMvpRiftState_Enemies_items(x, Lifetime)); } }
    }

    public sealed class SaveData3_TargetMvpRiftState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRiftState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRiftState", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public int Point { get { return Field("Point").AsInt32(int.MinValue, int.MaxValue); } }
        public int WaveIndex { get { return Field("WaveIndex").AsInt32(int.MinValue, int.MaxValue); } }
        public int SpawnedTotal { get { return Field("SpawnedTotal").AsInt32(int.MinValue, int.MaxValue); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Delay { get { return Field("Delay").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Closed { get { return Field("Closed").AsBoolean(); } }
        public IReadOnlyList<SaveData3_TargetMvpRiftState_Enemies_items> Enemies { get { return new SaveMappedList060<SaveData3_TargetMvpRiftState_Enemies_items>(Field("Enemies").Items, x => new SaveData3_TargetMvpRiftState_Enemies_items(x, Lifetime)); } }
    }

    public sealed class SaveData3_TargetMvpRiftState_Enemies_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRiftState_Enemies_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRiftState/properties/Enemies/items", value, lifetime, false) { }
        public string Archetype { get { return Field("Archetype").AsString(); } }
        public string UserId { get { return Field("UserId").AsString(); } }
        public string? CatalogId { get { JsonValue060 v = Field("CatalogId"); return v == null || v.Kind == JsonKind060.Null ? null : v.AsString(); } }
        public SaveData3_TargetMvpRiftEnemy_Position Position { get { return new SaveData3_TargetMvpRiftEnemy_Position(Field("Position"), Lifetime); } }
        public SaveData3_TargetMvpRiftEnemy_Velocity Velocity { get { return new SaveData3_TargetMvpRiftEnemy_Velocity(Field("Velocity"), Lifetime); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public float Armor { get { return Field("Armor").AsSingle(float.MinValue, float.MaxValue); } }
        public SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0? ActionState { get { JsonValue060 v = Field("ActionState"); return v == null || v.Kind == JsonKind060.Null ? (SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0)null : new SaveData3_TargetMvpRiftEnemy_ActionState_anyOf_Branch0(v, Lifetime); } }
        public bool HasActionState { get { return Field("HasActionState").AsBoolean(); } }
        public SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0? PortalAction { get { JsonValue060 v = Field("PortalAction"); return v == null || v.Kind == JsonKind060.Null ? (SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0)null : new SaveData3_TargetMvpRiftEnemy_PortalAction_anyOf_Branch0(v, Lifetime); } }
    }

    public sealed class SaveData3_TargetMvpRunState_stories_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRunState_stories_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRunState/properties/stories/items", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public IReadOnlyList<string> Completed { get { return new SaveMappedList060<string>(Field("Completed").Items, x => x.AsString()); } }
        public IReadOnlyList<SaveData3_TargetMvpStoryState_Objects_items> Objects { get { return new SaveMappedList060<SaveData3_TargetMvpStoryState_Objects_items>(Field("Objects").Items, x => new SaveData3_TargetMvpStoryState_Objects_items(x, Lifetime)); } }
        public bool BossDefeated { get { return Field("BossDefeated").AsBoolean(); } }
        public bool NodeClosed { get { return Field("NodeClosed").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpStoryState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpStoryState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpStoryState", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public IReadOnlyList<string> Completed { get { return new SaveMappedList060<string>(Field("Completed").Items, x => x.AsString()); } }
        public IReadOnlyList<SaveData3_TargetMvpStoryState_Objects_items> Objects { get { return new SaveMappedList060<SaveData3_TargetMvpStoryState_Objects_items>(Field("Objects").Items, x => new SaveData3_TargetMvpStoryState_Objects_items(x, Lifetime)); } }
        public bool BossDefeated { get { return Field("BossDefeated").AsBoolean(); } }
        public bool NodeClosed { get { return Field("NodeClosed").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpStoryState_Objects_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpStoryState_Objects_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpStoryState/properties/Objects/items", value, lifetime, false) { }
        public string Id { get { return Field("Id").AsString(); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Used { get { return Field("Used").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpStoryObjectState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpStoryObjectState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpStoryObjectState", value, lifetime, false) { }
        public string Id { get { return Field("Id").AsString(); } }
        public float Health { get { return Field("Health").AsSingle(float.MinValue, float.MaxValue); } }
        public bool Used { get { return Field("Used").AsBoolean(); } }
    }

    public sealed class SaveData3_TargetMvpRunState_npcResources_items : FrozenSaveDto060
    {
        public SaveData3_TargetMvpRunState_npcResources_items(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpRunState/properties/npcResources/items", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public int Supplies { get { return Field("Supplies").AsInt32(int.MinValue, int.MaxValue); } }
        public int Tools { get { return Field("Tools").AsInt32(int.MinValue, int.MaxValue); } }
        public int MischiefRemaining { get { return Field("MischiefRemaining").AsInt32(int.MinValue, int.MaxValue); } }
        public int ActionSequence { get { return Field("ActionSequence").AsInt32(int.MinValue, int.MaxValue); } }
        public string UserId { get { return Field("UserId").AsString(); } }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public IReadOnlyList<string> TradedIds { get { return new SaveMappedList060<string>(Field("TradedIds").Items, x => x.AsString()); } }
    }

    public sealed class SaveData3_TargetMvpNpcResourceState : FrozenSaveDto060
    {
        public SaveData3_TargetMvpNpcResourceState(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc3#/$defs/TargetMvpNpcResourceState", value, lifetime, false) { }
        public int Level { get { return Field("Level").AsInt32(int.MinValue, int.MaxValue); } }
        public int Supplies { get { return Field("Supplies").AsInt32(int.MinValue, int.MaxValue); } }
        public int Tools { get { return Field("Tools").AsInt32(int.MinValue, int.MaxValue); } }
        public int MischiefRemaining { get { return Field("MischiefRemaining").AsInt32(int.MinValue, int.MaxValue); } }
        public int ActionSequence { get { return Field("ActionSequence").AsInt32(int.MinValue, int.MaxValue); } }
        public string UserId { get { return Field("UserId").AsString(); } }
        public string CatalogId { get { return Field("CatalogId").AsString(); } }
        public IReadOnlyList<string> TradedIds { get { return new SaveMappedList060<string>(Field("TradedIds").Items, x => x.AsString()); } }
    }

    public sealed class SaveData0_RunPart_oneOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_RunPart_oneOf_Branch1(JsonValue060 value, SaveDtoLease060? lifetime = null) : base("doc0#/$defs/RunPart/oneOf/1", value, lifetime, false) { }
        public string kind { get { return Field("kind").AsString(); } }
        public SaveData0_RunPart_oneOf_Branch1_state state { get { return new SaveData0_RunPart_oneOf_Branch1_state(Field("state"), Lifetime); } }
    }
}
