/*
 * Wraps one entry of a bot's timers array and reads the same four fields as
 * SaveData0_SavedAction_deadlineRemaining, each converted on every access.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_timers_items : FrozenSaveDto060
    {

        public SaveData0_BotPart_timers_items(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/timers/items", value, lifetime, false) { }

        public string timerId => Field("timerId").AsString();

        public string domain => Field("domain").AsString();

        /// <summary>
        /// remainingSeconds is bounded only by plus and minus float.MaxValue.
        /// </summary>
        public float remainingSeconds => Field("remainingSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public string elapsedOfflinePolicy => Field("elapsedOfflinePolicy").AsString();

    }

}
