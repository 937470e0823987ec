namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc0#/$defs/CastleWorld/properties/revivePoints/items
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData0_CastleWorld_revivePoints_items
    : FrozenSaveDto060
{
    public SaveData0_CastleWorld_revivePoints_items(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/CastleWorld/properties/revivePoints/items", value, lifetime, false)
    {
    }

    public long segment => Field("segment").AsInt64Decimal(long.MinValue, long.MaxValue);

    public bool used => Field("used").AsBoolean();
}
