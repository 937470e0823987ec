/*
 * View over the if part of TeamMember allOf/0, reading just controlSource as a required string
 * through Field and AsString.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch0_if : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch0_if(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/0/if", value, lifetime, false) { }

        public String controlSource { get { return Field("controlSource").AsString(); } }
    }
}
