/*
 * Typed view of a doc6 RestoreCommitRequest in a frozen JSON value. operationId, prepareId and
 * manifestId are parsed by ContractDomains060.Uuid, the two hash strings are returned as they are,
 * and expectedCurrentGroupRevision is read over the full Int64 range.
 */
using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    public sealed class SaveData6_RestoreCommitRequest : FrozenSaveDto060 {
        public SaveData6_RestoreCommitRequest(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc6#/$defs/RestoreCommitRequest", value, lifetime, false) { }
        public Guid operationId { get { return ContractDomains060.Uuid(Field("operationId").AsString()); } }
        public Guid prepareId { get { return ContractDomains060.Uuid(Field("prepareId").AsString()); } }
        public Guid manifestId { get { return ContractDomains060.Uuid(Field("manifestId").AsString()); } }
        public String manifestSha256 { get { return Field("manifestSha256").AsString(); } }
        public Int64 expectedCurrentGroupRevision { get { return Field("expectedCurrentGroupRevision").AsInt64Decimal(System.Int64.MinValue,System.Int64.MaxValue); } }
        public String preparedGraphSha256 { get { return Field("preparedGraphSha256").AsString(); } }
        /// <summary>
        /// newBoundary is a fresh SaveData6_RestoreCommitRequest_newBoundary on each get and shares
        /// this object's Lifetime.
        /// </summary>
        public SaveData6_RestoreCommitRequest_newBoundary newBoundary { get { return new SaveData6_RestoreCommitRequest_newBoundary(Field("newBoundary"), Lifetime); } }
    }
}
