namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/0/then/properties/PortalAction/allOf/1
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then_PortalAction_allOf_Branch1
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then_PortalAction_allOf_Branch1(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/then/properties/PortalAction/allOf/1", value, lifetime, false)
    {
    }

    public string CatalogId => Field("CatalogId").AsString();

    public int Phase => Field("Phase").AsInt32(int.MinValue, int.MaxValue);

    public int Ammunition => Field("Ammunition").AsInt32(int.MinValue, int.MaxValue);

    public float Remaining => Field("Remaining").AsSingle(float.MinValue, float.MaxValue);

    public bool HitSpent => Field("HitSpent").AsBoolean();

    public SaveData3_TargetPortalMonsterActionState060_Anchor Anchor => new SaveData3_TargetPortalMonsterActionState060_Anchor(Field("Anchor"), Lifetime);

    public SaveData3_TargetPortalMonsterActionState060_LockedAim LockedAim => new SaveData3_TargetPortalMonsterActionState060_LockedAim(Field("LockedAim"), Lifetime);
}
