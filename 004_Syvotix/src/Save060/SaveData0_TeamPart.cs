/*
 * Root view of a team part at doc0#/$defs/TeamPart. Scalars such as the two Uuid fields and
 * teamRevision are converted on access, while captureClock and members wrap their JSON in fresh
 * child views that share this view's Lifetime.
 */
using System;
using System.Collections.Generic;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData0_TeamPart : FrozenSaveDto060
    {
        public SaveData0_TeamPart(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc0#/$defs/TeamPart", value, lifetime, false) { }

        public Guid snapshotId { get { return ContractDomains060.Uuid(Field("snapshotId").AsString()); } }

        public Int64 teamRevision { get { return Field("teamRevision").AsInt64Decimal(Int64.MinValue, Int64.MaxValue); } }

        public SaveData0_TeamPart_captureClock captureClock { get { return new SaveData0_TeamPart_captureClock(Field("captureClock"), Lifetime); } }

        public Guid groupId { get { return ContractDomains060.Uuid(Field("groupId").AsString()); } }

        public String acceptedCompositionSha256 { get { return Field("acceptedCompositionSha256").AsString(); } }

        /// <summary>
        /// Each read builds a new SaveMappedList060 over the Items of members, using a selector
        /// that wraps each element as a members_items view.
        /// </summary>
        public IReadOnlyList<SaveData0_TeamPart_members_items> members { get { return new SaveMappedList060<SaveData0_TeamPart_members_items>(Field("members").Items, x => new SaveData0_TeamPart_members_items(x, Lifetime)); } }
    }
}
