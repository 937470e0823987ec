/*
 * Reads a save scene part that the schema defines as a oneOf with six alternatives, and gives
 * typed access to each of them. The outer wrapper has no data properties of its own: a caller
 * tests IsBranch0 through IsBranch5, each of which asks FrozenSaveShape060 whether Value matches
 * that branch's schema path, then calls the matching AsBranchN to get a typed wrapper over the
 * same Value and Lifetime. Branch 0 holds a kind string and a nested state whose properties match
 * CampaignHeroesScene one for one and reuse the same element types.
 */
using Syvotix.Contracts060;
using System;
using System.Collections.Generic;

namespace Syvotix.Save060 {

public sealed class SaveData0_NativeScenePart : FrozenSaveDto060 {
  /// <summary>
  /// Bound to the NativeScenePart definition as a whole; the branch-specific paths are checked only
  /// by the Is and As members below.
  /// </summary>
  public SaveData0_NativeScenePart(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart", value, lifetime, false) { }
  /// <summary>
  /// Each IsBranchN test runs against the whole Value, not a sub-field, and is evaluated anew on
  /// each read; which branches to test, and in what order, is up to the caller.
  /// </summary>
  public bool IsBranch0 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/0", Value); } }
  /// <summary>
  /// AsBranch0 calls Require with the same path IsBranch0 tests before it builds the wrapper, so
  /// the wrapper is constructed only after that check returns; the result views the same Value and
  /// Lifetime, not a child field.
  /// </summary>
  public SaveData0_NativeScenePart_oneOf_Branch0 AsBranch0() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/0", Value); return new SaveData0_NativeScenePart_oneOf_Branch0(Value, Lifetime); }
  public bool IsBranch1 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/1", Value); } }
  public SaveData0_NativeScenePart_oneOf_Branch1 AsBranch1() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/1", Value); return new SaveData0_NativeScenePart_oneOf_Branch1(Value, Lifetime); }
  public bool IsBranch2 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/2", Value); } }
  public SaveData0_NativeScenePart_oneOf_Branch2 AsBranch2() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/2", Value); return new SaveData0_NativeScenePart_oneOf_Branch2(Value, Lifetime); }
  public bool IsBranch3 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/3", Value); } }
  public SaveData0_NativeScenePart_oneOf_Branch3 AsBranch3() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/3", Value); return new SaveData0_NativeScenePart_oneOf_Branch3(Value, Lifetime); }
  public bool IsBranch4 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/4", Value); } }
  public SaveData0_NativeScenePart_oneOf_Branch4 AsBranch4() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/4", Value); return new SaveData0_NativeScenePart_oneOf_Branch4(Value, Lifetime); }
  public bool IsBranch5 { get { return FrozenSaveShape060.Is("doc0#/$defs/NativeScenePart/oneOf/5", Value); } }
  /// <summary>
  /// The paths run from oneOf/0 to oneOf/5, and each Is and As pair must use the same index and
  /// path, or the test and the Require check would refer to different branches.
  /// </summary>
  public SaveData0_NativeScenePart_oneOf_Branch5 AsBranch5() { FrozenSaveShape060.Require("doc0#/$defs/NativeScenePart/oneOf/5", Value); return new SaveData0_NativeScenePart_oneOf_Branch5(Value, Lifetime); }
}

/// <summary>
/// Wraps the same JSON value as the outer part, bound to the oneOf/0 path, so its fields are read
/// from that value's top level.
/// </summary>
public sealed class SaveData0_NativeScenePart_oneOf_Branch0 : FrozenSaveDto060 {
  public SaveData0_NativeScenePart_oneOf_Branch0(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/0", value, lifetime, false) { }
  /// <summary>
  /// kind is read without a null branch, like every required field in these wrappers.
  /// </summary>
  public string kind { get { return Field("kind").AsString(); } }
  /// <summary>
  /// Each read builds a new state wrapper over the state field, bound to the properties/state
  /// subpath beneath branch 0.
  /// </summary>
  public SaveData0_NativeScenePart_oneOf_Branch0_state state { get { return new SaveData0_NativeScenePart_oneOf_Branch0_state(Field("state"), Lifetime); } }
}

/// <summary>
/// Mirrors CampaignHeroesScene property for property, with the same conversions and element types,
/// but is bound to the nested state path; a field added to or changed in one class has to be copied
/// to the other to keep the two readings aligned.
/// </summary>
public sealed class SaveData0_NativeScenePart_oneOf_Branch0_state : FrozenSaveDto060 {
  public SaveData0_NativeScenePart_oneOf_Branch0_state(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/NativeScenePart/oneOf/0/properties/state", value, lifetime, false) { }
  /// <summary>
  /// Full-int-range bounds, so a stored value comes back as it is, e.g. a MapIndex of 3 reads as 3.
  /// </summary>
  public int Version { get { return Field("Version").AsInt32(int.MinValue, int.MaxValue); } }
  public int MapIndex { get { return Field("MapIndex").AsInt32(int.MinValue, int.MaxValue); } }
  public int ActiveCheckpoint { get { return Field("ActiveCheckpoint").AsInt32(int.MinValue, int.MaxValue); } }
  public int Kills { get { return Field("Kills").AsInt32(int.MinValue, int.MaxValue); } }
  public string MapKey { get { return Field("MapKey").AsString(); } }
  public string RunId { get { return Field("RunId").AsString(); } }
  public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
  public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
  /// <summary>
  /// As in the scene class, each list read wraps the field's Items in a new SaveMappedList060 whose
  /// elements carry this Lifetime.
  /// </summary>
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items>(Field("Lifts").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items> Transports { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items>(Field("Transports").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items>(Field("Platforms").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items(x, Lifetime)); } }
  public bool BossDead { get { return Field("BossDead").AsBoolean(); } }
  public bool PortalClosed { get { return Field("PortalClosed").AsBoolean(); } }
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn Spawn { get { return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn(Field("Spawn"), Lifetime); } }
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World World { get { return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World(Field("World"), Lifetime); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items> Heroes { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items>(Field("Heroes").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items(x, Lifetime)); } }
  /// <summary>
  /// DeadSlots and ReviveRemaining convert elements to int and float over each type's full range
  /// instead of wrapping them.
  /// </summary>
  public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
  public IReadOnlyList<float> ReviveRemaining { get { return new SaveMappedList060<float>(Field("ReviveRemaining").Items, x => x.AsSingle(float.MinValue, float.MaxValue)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items> Enemies { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items>(Field("Enemies").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Enemies_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items> Npcs { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items>(Field("Npcs").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Npcs_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items> Weapons { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items>(Field("Weapons").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Weapons_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items> Equipment { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items>(Field("Equipment").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Equipment_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items> Hazards { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items>(Field("Hazards").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Hazards_items(x, Lifetime)); } }
  public IReadOnlyList<float> Bushes { get { return new SaveMappedList060<float>(Field("Bushes").Items, x => x.AsSingle(float.MinValue, float.MaxValue)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items> Underground { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items>(Field("Underground").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Underground_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items> Cables { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items>(Field("Cables").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Cables_items(x, Lifetime)); } }
  /// <summary>
  /// Absent or JSON-null Boss yields null; any other value is wrapped as anyOf branch 0, the same
  /// as in the scene class.
  /// </summary>
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0 Boss { get { var p = Field("Boss"); if (p == null || p.Kind == JsonKind060.Null) return null; return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0(p, Lifetime); } }
  /// <summary>
  /// HasBoss and BossHealth are read on their own and are not checked against Boss.
  /// </summary>
  public bool HasBoss { get { return Field("HasBoss").AsBoolean(); } }
  public float BossHealth { get { return Field("BossHealth").AsSingle(float.MinValue, float.MaxValue); } }
}

}
