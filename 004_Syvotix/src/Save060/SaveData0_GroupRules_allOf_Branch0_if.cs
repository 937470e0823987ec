/*
 * View over the if part of the GroupRules allOf/0 condition; it reads only gameKind, which
 * AsString converts on each access.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_GroupRules_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_GroupRules_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/GroupRules/allOf/0/if", value, lifetime, false) { }

        public String gameKind { get { return Field("gameKind").AsString(); } }
    }
}
