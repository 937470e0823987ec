/*
 * Root view of a settings part at doc0#/$defs/SettingsPart. Scalar fields are converted on access,
 * and nested objects are wrapped in fresh child views that share this view's Lifetime lease.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_SettingsPart : FrozenSaveDto060
    {
        public SaveData0_SettingsPart(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/SettingsPart", value, lifetime, false) { }

        public Guid snapshotId { get { return ContractDomains060.Uuid(Field("snapshotId").AsString()); } }

        public SaveData0_SettingsPart_captureClock captureClock { get { return new SaveData0_SettingsPart_captureClock(Field("captureClock"), Lifetime); } }

        public SaveData0_SettingsPart_groupRules groupRules { get { return new SaveData0_SettingsPart_groupRules(Field("groupRules"), Lifetime); } }

        /// <summary>
        /// Each access builds a new SaveMappedList060 over the array's Items. Its selector wraps
        /// each element in a groupPreferences_items view tied to the same Lifetime.
        /// </summary>
        public IReadOnlyList<SaveData0_SettingsPart_groupPreferences_items> groupPreferences { get { return new SaveMappedList060<SaveData0_SettingsPart_groupPreferences_items>(Field("groupPreferences").Items, x => new SaveData0_SettingsPart_groupPreferences_items(x, Lifetime)); } }
    }
}
