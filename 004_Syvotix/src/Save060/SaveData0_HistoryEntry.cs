/*
 * Wraps a history entry under the root HistoryEntry definition, with the same fields as the
 * BotPart history item wrapper; the strings and the float age are read from the JSON value on each
 * access.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_HistoryEntry : FrozenSaveDto060
    {

        public SaveData0_HistoryEntry(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/HistoryEntry", value, lifetime, false) { }

        public string actionId => Field("actionId").AsString();

        public string scenarioId => Field("scenarioId").AsString();

        public float ageSeconds => Field("ageSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public string outcome => Field("outcome").AsString();

        public string reason => Field("reason").AsString();

    }

}
