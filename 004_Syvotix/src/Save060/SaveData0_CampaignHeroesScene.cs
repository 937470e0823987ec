/*
 * Exposes a read-only typed view over one JSON save value bound to the CampaignHeroesScene schema
 * definition. Each property looks up its field through the base class Field lookup on every call
 * and converts it then, so nothing is cached here and each access builds new wrappers. Nested
 * objects and list elements are wrapped in types from the SaveData3 snapshot family, and each
 * child receives this object's Lifetime, so the whole tree of wrappers is built under the same
 * lease argument.
 */
using Syvotix.Contracts060;
using System;
using System.Collections.Generic;

namespace Syvotix.Save060 {

public sealed class SaveData0_CampaignHeroesScene : FrozenSaveDto060 {
  /// <summary>
  /// The first argument is the schema path this DTO is bound to; lifetime is optional and defaults
  /// to null, and the trailing false is passed to the base constructor as it stands.
  /// </summary>
  public SaveData0_CampaignHeroesScene(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/CampaignHeroesScene", value, lifetime, false) { }
  /// <summary>
  /// Integer bounds span the whole int range, so AsInt32 adds no limit beyond what fits in an int;
  /// a JSON 42 comes back as 42.
  /// </summary>
  public int Version { get { return Field("Version").AsInt32(int.MinValue, int.MaxValue); } }
  public int MapIndex { get { return Field("MapIndex").AsInt32(int.MinValue, int.MaxValue); } }
  public int ActiveCheckpoint { get { return Field("ActiveCheckpoint").AsInt32(int.MinValue, int.MaxValue); } }
  public int Kills { get { return Field("Kills").AsInt32(int.MinValue, int.MaxValue); } }
  /// <summary>
  /// Unlike Boss below, the string getters hand Field's result straight to AsString, with no branch
  /// for a missing field or a JSON null.
  /// </summary>
  public string MapKey { get { return Field("MapKey").AsString(); } }
  public string RunId { get { return Field("RunId").AsString(); } }
  public string GeometryVersion { get { return Field("GeometryVersion").AsString(); } }
  public string GeometryFingerprint { get { return Field("GeometryFingerprint").AsString(); } }
  /// <summary>
  /// Each list getter wraps the field's Items in a new SaveMappedList060 whose lambda turns each
  /// JSON element into an element wrapper carrying this Lifetime; every read builds a new list
  /// object, so a caller that indexes repeatedly can keep the returned list instead of reading the
  /// property again.
  /// </summary>
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items> Lifts { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items>(Field("Lifts").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Lifts_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items> Transports { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items>(Field("Transports").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Transports_items(x, Lifetime)); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items> Platforms { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items>(Field("Platforms").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Platforms_items(x, Lifetime)); } }
  public bool BossDead { get { return Field("BossDead").AsBoolean(); } }
  public bool PortalClosed { get { return Field("PortalClosed").AsBoolean(); } }
  /// <summary>
  /// Spawn and World construct a new child wrapper over the field on every read, with no null check
  /// at this level.
  /// </summary>
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn Spawn { get { return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Spawn(Field("Spawn"), Lifetime); } }
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World World { get { return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_World(Field("World"), Lifetime); } }
  public IReadOnlyList<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items> Heroes { get { return new SaveMappedList060<SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items>(Field("Heroes").Items, x => new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Heroes_items(x, Lifetime)); } }
  /// <summary>
  /// Primitive lists convert each element instead of wrapping it: a JSON array [0, 2] yields a
  /// two-element list holding 0 and 2.
  /// </summary>
  public IReadOnlyList<int> DeadSlots { get { return new SaveMappedList060<int>(Field("DeadSlots").Items, x => x.AsInt32(int.MinValue, int.MaxValue)); } }
  /// <summary>
  /// Float bounds span float.MinValue to float.MaxValue, so AsSingle is given no narrower range
  /// than the float type itself.
  /// </summary>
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
  /// Boss is the one optional object here: a missing field (Field returning null) or an explicit
  /// JSON null both yield null instead of a wrapper, so callers must check for null; any other
  /// value is read as branch 0 of the anyOf.
  /// </summary>
  public SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0 Boss { get { var p = Field("Boss"); if (p == null || p.Kind == JsonKind060.Null) return null; return new SaveData3_TargetCurrentHeroMissionRuntimeSnapshot_Boss_anyOf_Branch0(p, Lifetime); } }
  /// <summary>
  /// HasBoss and BossHealth are separate fields read on their own; nothing in this class ties them
  /// to whether Boss is null.
  /// </summary>
  public bool HasBoss { get { return Field("HasBoss").AsBoolean(); } }
  public float BossHealth { get { return Field("BossHealth").AsSingle(float.MinValue, float.MaxValue); } }
}

}
