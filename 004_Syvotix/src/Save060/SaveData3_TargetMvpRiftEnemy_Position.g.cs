namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc3#/$defs/TargetMvpRiftEnemy/properties/Position
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData3_TargetMvpRiftEnemy_Position
    : FrozenSaveDto060
{
    public SaveData3_TargetMvpRiftEnemy_Position(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc3#/$defs/TargetMvpRiftEnemy/properties/Position", value, lifetime, false)
    {
    }

    public float x => Field("x").AsSingle(float.MinValue, float.MaxValue);

    public float y => Field("y").AsSingle(float.MinValue, float.MaxValue);
}
