/*
 * Exposes a frozen JSON value as a typed account-level NPC service commit request under the doc0
 * AccountNpcServiceCommitRequest schema pointer, converting each field when its property is read
 * rather than copying values into fields up front.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_AccountNpcServiceCommitRequest : FrozenSaveDto060 {
        public SaveData0_AccountNpcServiceCommitRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountNpcServiceCommitRequest", value, lifetime, false) { }
        /// <summary>
        /// Both nested views reuse the doc6 wrapper types and receive this object's Lifetime, so
        /// they share its lease; a new wrapper is built on every get.
        /// </summary>
        public SaveData6_NpcServiceCommitRequest_original original { get { return new SaveData6_NpcServiceCommitRequest_original(Field("original"), Lifetime); } }
        public SaveData6_NpcServiceCommitRequest_preparedMutation preparedMutation { get { return new SaveData6_NpcServiceCommitRequest_preparedMutation(Field("preparedMutation"), Lifetime); } }
        public String nativePreparedEvidenceSha256 { get { return Field("nativePreparedEvidenceSha256").AsString(); } }
        public String currentAuthoritySha256 { get { return Field("currentAuthoritySha256").AsString(); } }
    }
}
