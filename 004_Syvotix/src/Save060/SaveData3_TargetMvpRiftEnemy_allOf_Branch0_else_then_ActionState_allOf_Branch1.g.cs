namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else/then/properties/ActionState/allOf/1
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then_ActionState_allOf_Branch1
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then_ActionState_allOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else/then/properties/ActionState/allOf/1", value, lifetime, false)
    {
    }

    public string CatalogId => Field("CatalogId").AsString();

    public string BehaviorId => Field("BehaviorId").AsString();

    public int Phase => Field("Phase").AsInt32(int.MinValue, int.MaxValue);

    public int Magazine => Field("Magazine").AsInt32(int.MinValue, int.MaxValue);

    public int Reserve => Field("Reserve").AsInt32(int.MinValue, int.MaxValue);

    public int Capacity => Field("Capacity").AsInt32(int.MinValue, int.MaxValue);

    public int ActionHits => Field("ActionHits").AsInt32(int.MinValue, int.MaxValue);

    public int PatrolSide => Field("PatrolSide").AsInt32(int.MinValue, int.MaxValue);

    public float PhaseRemaining => Field("PhaseRemaining").AsSingle(float.MinValue, float.MaxValue);

    public float SearchRemaining => Field("SearchRemaining").AsSingle(float.MinValue, float.MaxValue);

    public float MemoryRemaining => Field("MemoryRemaining").AsSingle(float.MinValue, float.MaxValue);

    public float PatrolElapsed => Field("PatrolElapsed").AsSingle(float.MinValue, float.MaxValue);

    public float ShieldHealth => Field("ShieldHealth").AsSingle(float.MinValue, float.MaxValue);

    public float FlightElapsed => Field("FlightElapsed").AsSingle(float.MinValue, float.MaxValue);

    public SaveData3_TargetMvpEnemyActionState_LastSeen LastSeen => new SaveData3_TargetMvpEnemyActionState_LastSeen(Field("LastSeen"), Lifetime);

    public SaveData3_TargetMvpEnemyActionState_Spawn Spawn => new SaveData3_TargetMvpEnemyActionState_Spawn(Field("Spawn"), Lifetime);

    public SaveData3_TargetMvpEnemyActionState_LockedAim LockedAim => new SaveData3_TargetMvpEnemyActionState_LockedAim(Field("LockedAim"), Lifetime);

    public bool InFlight => Field("InFlight").AsBoolean();

    public SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0 Tactical
    {
        get
        {
            var item = Field("Tactical");
            if (item is not null && item.Kind != JsonKind060.Null)
                return new SaveData3_TargetMvpEnemyActionState_Tactical_anyOf_Branch0(item, Lifetime);
            return null;
        }
    }
}
