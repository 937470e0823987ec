/*
 * Gives typed read access to one entry of a team part's members array, bound to the members items
 * schema path. Required fields are converted directly, while optional ones first check for a
 * missing field or a JSON null and return null in that case.
 */
using Syvotix.Contracts060;
using System;

namespace Syvotix.Save060 {
public sealed class SaveData0_TeamPart_members_items : FrozenSaveDto060 {
  public SaveData0_TeamPart_members_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/TeamPart/properties/members/items", value, lifetime, false) { }
  public string seatKey { get { return Field("seatKey").AsString(); } }
  /// <summary>
  /// Returns a null int? when the field is missing or JSON null; a stored 0 comes back as 0, so
  /// slot zero stays distinct from no slot.
  /// </summary>
  public int? localSlot { get { var p = Field("localSlot"); if (p == null || p.Kind == JsonKind060.Null) return default(int?); return p.AsInt32(int.MinValue, int.MaxValue); } }
  public int globalSeat { get { return Field("globalSeat").AsInt32(int.MinValue, int.MaxValue); } }
  /// <summary>
  /// Only a missing field or a JSON null becomes null; any other value is read as a string and
  /// handed to ContractDomains060.Uuid, which produces the Guid.
  /// </summary>
  public Guid? participantId { get { var p = Field("participantId"); if (p == null || p.Kind == JsonKind060.Null) return default(Guid?); return ContractDomains060.Uuid(p.AsString()); } }
  public string controlSource { get { return Field("controlSource").AsString(); } }
  public string displayName { get { var p = Field("displayName"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  public string selectedCharacterId { get { var p = Field("selectedCharacterId"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  public bool selectedCharacterWasRandom { get { return Field("selectedCharacterWasRandom").AsBoolean(); } }
  public string teamKey { get { var p = Field("teamKey"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  public string gameplayRole { get { var p = Field("gameplayRole"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  public string botProfileRef { get { var p = Field("botProfileRef"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  /// <summary>
  /// The wrapper type is branch 1 of the TeamMember definition's preferenceRef anyOf, even though
  /// this entry is bound to the TeamPart members path; missing or null yields null.
  /// </summary>
  public SaveData0_TeamMember_preferenceRef_anyOf_Branch1 preferenceRef { get { var p = Field("preferenceRef"); if (p == null || p.Kind == JsonKind060.Null) return null; return new SaveData0_TeamMember_preferenceRef_anyOf_Branch1(p, Lifetime); } }
  /// <summary>
  /// preferredInput, like availability below, is required and is read without a null branch.
  /// </summary>
  public string preferredInput { get { return Field("preferredInput").AsString(); } }
  public string preferredDeviceKey { get { var p = Field("preferredDeviceKey"); if (p == null || p.Kind == JsonKind060.Null) return null; return p.AsString(); } }
  public string availability { get { return Field("availability").AsString(); } }
}

}
