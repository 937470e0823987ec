/*
 * Wraps one bot record read from a JSON save value, with the definition pointer handed to the base
 * class, and exposes each stored field as a typed read-only property. Every getter goes back
 * through Field and a converter on each access. Getters that return nested objects or lists build
 * fresh wrappers over sub-values and pass the same Lifetime down, so the whole tree shares one
 * lease. Optional fields map both a missing value and JSON null to a C# null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_BotPart : FrozenSaveDto060
    {

        /// <summary>
        /// The last base argument is false here, as in every wrapper in this set; lifetime defaults
        /// to null when the caller gives none.
        /// </summary>
        public SaveData0_BotPart(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/BotPart", value, lifetime, false) { }

        /// <summary>
        /// Reads the field as a string and converts it through ContractDomains060.Uuid, so the
        /// conversion runs again on every access.
        /// </summary>
        public Guid stateId => ContractDomains060.Uuid(Field("stateId").AsString());

        public Guid actorInstanceId => ContractDomains060.Uuid(Field("actorInstanceId").AsString());

        public SaveData0_BotPart_captureClock captureClock => new SaveData0_BotPart_captureClock(Field("captureClock"), Lifetime);

        public string profileRef => Field("profileRef").AsString();

        public string strategyId
        {
            get
            {
                JsonValue060 value = Field("strategyId");
                // A missing field and an explicit JSON null both yield null; any other value goes
                // through AsString.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public SaveData0_BotPart_currentAction_anyOf_Branch1 currentAction
        {
            get
            {
                JsonValue060 value = Field("currentAction");
                // Only the non-null form of currentAction gets a wrapper; a null or absent value
                // returns null instead of an empty wrapper.
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return new SaveData0_BotPart_currentAction_anyOf_Branch1(value, Lifetime);
            }
        }

        public SaveData0_BotPart_nativeContinuationRef nativeContinuationRef => new SaveData0_BotPart_nativeContinuationRef(Field("nativeContinuationRef"), Lifetime);

        public string restorePolicy => Field("restorePolicy").AsString();

        /// <summary>
        /// Each access builds a new list over the array items, with a projection that wraps each
        /// element in a contacts item sharing this Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData0_BotPart_contacts_items> contacts => new SaveMappedList060<SaveData0_BotPart_contacts_items>(Field("contacts").Items, x => new SaveData0_BotPart_contacts_items(x, Lifetime));

        public IReadOnlyList<SaveData0_BotPart_history_items> history => new SaveMappedList060<SaveData0_BotPart_history_items>(Field("history").Items, x => new SaveData0_BotPart_history_items(x, Lifetime));

        public IReadOnlyList<SaveData0_BotPart_timers_items> timers => new SaveMappedList060<SaveData0_BotPart_timers_items>(Field("timers").Items, x => new SaveData0_BotPart_timers_items(x, Lifetime));

        /// <summary>
        /// The bounds 0 and 18446744073709551615 span the whole ulong range, so this range check
        /// rejects no ulong value.
        /// </summary>
        public ulong randomState => Field("randomState").AsUInt64Decimal(0u, 18446744073709551615u);

        public IReadOnlyList<string> consumedEdgeIds => new SaveMappedList060<string>(Field("consumedEdgeIds").Items, x => x.AsString());

        public string publicActorId
        {
            get
            {
                JsonValue060 value = Field("publicActorId");
                if (value == null || value.Kind == JsonKind060.Null) return null;
                return value.AsString();
            }
        }

        public SaveData0_BotPart_profileDefinition profileDefinition => new SaveData0_BotPart_profileDefinition(Field("profileDefinition"), Lifetime);

    }

}
