/*
 * Wraps a frozen JSON value as an account restore commit request under the doc0
 * AccountRestoreCommitRequest pointer, with the same fields as SaveData6_RestoreCommitRequest. It
 * holds three Guid ids parsed by ContractDomains060.Uuid, two hash strings, an expected group
 * revision and a newBoundary view.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData0_AccountRestoreCommitRequest : FrozenSaveDto060 {
        public SaveData0_AccountRestoreCommitRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/AccountRestoreCommitRequest", value, lifetime, false) { }
        public Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public Guid prepareId { get { return ContractDomains060.Uuid(Field("prepareId").AsString()); } }
        public Guid manifestId { get { return ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public String manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public Int64 expectedCurrentGroupRevision { get { return Field("expectedCurrentGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public String preparedGraphSha256 { get { return Field("preparedGraphSha256").AsString(); } }
        /// <summary>
        /// The boundary view is rebuilt on each access and carries this object's Lifetime rather
        /// than a fresh lease.
        /// </summary>
        public SaveData6_RestoreCommitRequest_newBoundary newBoundary { get { return new SaveData6_RestoreCommitRequest_newBoundary(Field("newBoundary"), Lifetime); } }
    }
}
