namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else", value, lifetime, false)
    {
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
