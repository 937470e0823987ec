/*
 * Wraps an action's remaining deadline, with the same timer fields as a BotPart timers entry: an
 * identifier, a domain, the remaining seconds and a policy string, each read afresh on every
 * access.
 */
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SavedAction_deadlineRemaining : FrozenSaveDto060
    {

        public SaveData0_SavedAction_deadlineRemaining(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/SavedAction/properties/deadlineRemaining", value, lifetime, false) { }

        public string timerId => Field("timerId").AsString();

        public string domain => Field("domain").AsString();

        public float remainingSeconds => Field("remainingSeconds").AsSingle(-3.402823466e38f, 3.402823466e38f);

        public string elapsedOfflinePolicy => Field("elapsedOfflinePolicy").AsString();

    }

}
