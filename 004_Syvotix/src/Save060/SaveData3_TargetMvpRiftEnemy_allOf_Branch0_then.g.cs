namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/0/then
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/then", value, lifetime, false)
    {
    }

    public bool HasActionState
    {
        get
        {
            var item = OptionalField("HasActionState");
            if (item is null)
                return false;
            return item.AsBoolean();
        }
    }

    public Syvotix.Contracts060.JsonValue060 ActionState
    {
        get
        {
            var item = OptionalField("ActionState");
            if (item is null)
                return null;
            return item;
        }
    }

    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then_PortalAction PortalAction
    {
        get
        {
            var item = OptionalField("PortalAction");
            if (item is null)
                return null;
            return new SaveData3_TargetMvpRiftEnemy_allOf_Branch0_then_PortalAction(item, Lifetime);
        }
    }

    public int Armor
    {
        get
        {
            var item = OptionalField("Armor");
            if (item is null)
                return 0;
            return item.AsInt32(int.MinValue, int.MaxValue);
        }
    }

    public Syvotix.Contracts060.JsonValue060 Health
    {
        get
        {
            var item = OptionalField("Health");
            if (item is null)
                return null;
            return item;
        }
    }
}
