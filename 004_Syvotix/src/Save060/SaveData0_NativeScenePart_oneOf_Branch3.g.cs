namespace Syvotix.Save060;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

// doc0#/$defs/NativeScenePart/oneOf/3
// Keyword model only. Do not place runtime or domain logic in this file.
public sealed class SaveData0_NativeScenePart_oneOf_Branch3
    : FrozenSaveDto060
{
    public SaveData0_NativeScenePart_oneOf_Branch3(Syvotix.Contracts060.JsonValue060 value, SaveDtoLease060 lifetime = null)
        : base("doc0#/$defs/NativeScenePart/oneOf/3", value, lifetime, false)
    {
    }

    public string kind => Field("kind").AsString();

    public SaveData0_NativeScenePart_oneOf_Branch3_state state => new SaveData0_NativeScenePart_oneOf_Branch3_state(Field("state"), Lifetime);
}
