/*
 * One element of SettingsPart.groupPreferences. The owner, settingsPayload and captureClock
 * getters each build a new SaveData0_PreferenceRef_* view over the matching field, passing on this
 * element's Lifetime so the children share the parent's lease.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SettingsPart_groupPreferences_items : FrozenSaveDto060
    {
        public SaveData0_SettingsPart_groupPreferences_items(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/SettingsPart/properties/groupPreferences/items", value, lifetime, false) { }

        public Guid participantId { get { return ContractDomains060.Uuid(Field("participantId").AsString()); } }

        public SaveData0_PreferenceRef_owner owner { get { return new SaveData0_PreferenceRef_owner(Field("owner"), Lifetime); } }

        /// <summary>
        /// preferenceRevision is signed 64-bit via AsInt64Decimal with the full Int64 range, so
        /// these bounds do not exclude negative values.
        /// </summary>
        public Int64 preferenceRevision { get { return Field("preferenceRevision").AsInt64Decimal(Int64.MinValue, Int64.MaxValue); } }

        public SaveData0_PreferenceRef_settingsPayload settingsPayload { get { return new SaveData0_PreferenceRef_settingsPayload(Field("settingsPayload"), Lifetime); } }

        public String accessScope { get { return Field("accessScope").AsString(); } }

        public SaveData0_PreferenceRef_captureClock captureClock { get { return new SaveData0_PreferenceRef_captureClock(Field("captureClock"), Lifetime); } }
    }
}
