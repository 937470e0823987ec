/*
 * Typed view of the preferenceRef object inside the TeamMember allOf/1 then part. It has the same
 * fields and conversions as SaveData0_TeamMember_preferenceRef_anyOf_Branch1 and
 * SaveData0_SettingsPart_groupPreferences_items.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamMember_allOf_Branch1_then_preferenceRef : FrozenSaveDto060
    {
        public SaveData0_TeamMember_allOf_Branch1_then_preferenceRef(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamMember/allOf/1/then/properties/preferenceRef", value, lifetime, false) { }

        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }

        /// <summary>
        /// Each access builds a new owner view over the required field and passes on this view's
        /// Lifetime, so the nested views share one lease.
        /// </summary>
        public SaveData0_PreferenceRef_owner owner { get { return new SaveData0_PreferenceRef_owner(Field("owner"), Lifetime); } }

        public Int64 preferenceRevision { get { return Field("preferenceRevision").AsInt64Decimal(Int64.MinValue, Int64.MaxValue); } }

        public SaveData0_PreferenceRef_settingsPayload settingsPayload { get { return new SaveData0_PreferenceRef_settingsPayload(Field("settingsPayload"), Lifetime); } }

        public String accessScope { get { return Field("accessScope").AsString(); } }

        public SaveData0_PreferenceRef_captureClock captureClock { get { return new SaveData0_PreferenceRef_captureClock(Field("captureClock"), Lifetime); } }
    }
}
