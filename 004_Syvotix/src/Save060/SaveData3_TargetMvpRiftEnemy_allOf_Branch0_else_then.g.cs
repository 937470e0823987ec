namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else/then
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/allOf/0/else/then", value, lifetime, false)
    {
    }

    public SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then_ActionState ActionState
    {
        get
        {
            var item = OptionalField("ActionState");
            if (item is null)
                return null;
            return new SaveData3_TargetMvpRiftEnemy_allOf_Branch0_else_then_ActionState(item, Lifetime);
        }
    }
}
