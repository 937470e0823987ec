/*
 * View of the object form of TeamMember.preferenceRef at anyOf/1, which TeamMember builds only
 * when the field is neither missing nor JSON null. Required fields are converted on access. owner,
 * settingsPayload and captureClock become new SaveData0_PreferenceRef_* views that share this
 * view's Lifetime.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_preferenceRef_anyOf_Branch1 : FrozenSaveDto060
    {
        public SaveData0_TeamMember_preferenceRef_anyOf_Branch1(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/properties/preferenceRef/anyOf/1", value, lifetime, false) { }

        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }

        public SaveData0_PreferenceRef_owner owner { get { return new SaveData0_PreferenceRef_owner(Field("owner"), Lifetime); } }

        /// <summary>
        /// Signed 64-bit via AsInt64Decimal, with the full Int64 range as bounds.
        /// </summary>
        public Int64 preferenceRevision { get { return Field("preferenceRevision").AsInt64Decimal(Int64.MinValue, Int64.MaxValue); } }

        public SaveData0_PreferenceRef_settingsPayload settingsPayload { get { return new SaveData0_PreferenceRef_settingsPayload(Field("settingsPayload"), Lifetime); } }

        public String accessScope { get { return Field("accessScope").AsString(); } }

        public SaveData0_PreferenceRef_captureClock captureClock { get { return new SaveData0_PreferenceRef_captureClock(Field("captureClock"), Lifetime); } }
    }
}
