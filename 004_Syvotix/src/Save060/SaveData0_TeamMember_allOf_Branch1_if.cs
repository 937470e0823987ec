/*
 * View over the if part of TeamMember allOf/1; like the allOf/0 and allOf/2 if views, it reads
 * only controlSource through Field and AsString.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch1_if : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch1_if(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/1/if", value, lifetime, false) { }

        public String controlSource { get { return Field("controlSource").AsString(); } }
    }
}
