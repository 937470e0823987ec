/*
 * Wraps one entry of a bot's history array, reading the same five fields as SaveData0_HistoryEntry
 * but under the BotPart history items pointer.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_history_items : FrozenSaveDto060
    {

        public SaveData0_BotPart_history_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/history/items", value, lifetime, false) { }

        public string actionId => Field("actionId").AsString();

        public string scenarioId => Field("scenarioId").AsString();

        /// <summary>
        /// The bounds of plus and minus float.MaxValue cover the full finite float range.
        /// </summary>
        public float ageSeconds => Field("ageSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public string outcome => Field("outcome").AsString();

        public string reason => Field("reason").AsString();

    }

}
