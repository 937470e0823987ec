namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/3/then
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch3_then
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch3_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/3/then", value, lifetime, false)
    {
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

    public Syvotix.Contracts060.JsonValue060 PortalAction
    {
        get
        {
            var item = OptionalField("PortalAction");
            if (item is null)
                return null;
            return item;
        }
    }
}
