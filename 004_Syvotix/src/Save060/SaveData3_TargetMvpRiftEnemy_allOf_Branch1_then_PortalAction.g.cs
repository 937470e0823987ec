namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/1/then/properties/PortalAction
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch1_then_PortalAction
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch1_then_PortalAction(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/1/then/properties/PortalAction", value, lifetime, false)
    {
    }

    public string CatalogId
    {
        get
        {
            var item = OptionalField("CatalogId");
            if (item is null)
                return null;
            return item.AsString();
        }
    }
}
