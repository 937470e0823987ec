/*
 * Wraps the non-null form of a bot's current action, which is the value BotPart.currentAction
 * returns once JSON null has been filtered out. Plain string fields are read directly, and the
 * nested deadline and target values get new wrappers on each access under the same Lifetime. The
 * committed continuation is optional in the same way the action itself is.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart_currentAction_anyOf_Branch1 : FrozenSaveDto060
    {

        public SaveData0_BotPart_currentAction_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart/properties/currentAction/anyOf/1", value, lifetime, false) { }

        public string actionId => Field("actionId").AsString();

        /// <summary>
        /// Unlike BotPart.strategyId, this read has no null check and calls AsString directly on
        /// whatever Field returns.
        /// </summary>
        public string strategyId => Field("strategyId").AsString();

        public string scenarioId => Field("scenarioId").AsString();

        public string actionKind => Field("actionKind").AsString();

        public string capabilityRef => Field("capabilityRef").AsString();

        public string missionRef => Field("missionRef").AsString();

        public string profileRef => Field("profileRef").AsString();

        public SaveData0_SavedAction_originalBody originalBody => new SaveData0_SavedAction_originalBody(Field("originalBody"), Lifetime);

        public string requestFingerprint => Field("requestFingerprint").AsString();

        public SaveData0_SavedAction_deadlineRemaining deadlineRemaining => new SaveData0_SavedAction_deadlineRemaining(Field("deadlineRemaining"), Lifetime);

        public string interruptPolicy => Field("interruptPolicy").AsString();

        public string reacquireResourceId
        {
            get
            {
                JsonValue060 value = Field("reacquireResourceId");
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public string committedNativeStage => Field("committedNativeStage").AsString();

        /// <summary>
        /// Each access builds a new list that maps every array item through AsString.
        /// </summary>
        public IReadOnlyList<string> committedEffectReceiptIds => new SaveMappedList060<string>(Field("committedEffectReceiptIds").Items, x => x.AsString());

        /// <summary>
        /// target is a SavedAction target wrapper; callers pick its shape through its IsBranch and
        /// AsBranch members.
        /// </summary>
        public SaveData0_SavedAction_target target => new SaveData0_SavedAction_target(Field("target"), Lifetime);

        public SaveData0_SavedAction_committedNativeContinuation_anyOf_Branch1 committedNativeContinuation
        {
            get
            {
                JsonValue060 value = Field("committedNativeContinuation");
                // A null or missing value yields null; otherwise the value is wrapped, and its
                // continuation shape is chosen through that wrapper's branch members.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return new SaveData0_SavedAction_committedNativeContinuation_anyOf_Branch1(value, Lifetime);
            }
        }

    }

}
