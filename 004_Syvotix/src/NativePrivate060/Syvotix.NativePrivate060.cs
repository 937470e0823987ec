/*
 * Defines three immutable data types: a campaign-collect report, an economy receipt and a set of
 * four campaign keys. Each constructor copies its arguments into get-only properties. Equality for
 * all three goes through the Equal method imported statically from NativeJson060, and the == and
 * != operators build on that Equals after handling null and same-reference cases.
 */
using System;
using UnityEngine;
using static Syvotix.NativePrivate060.NativeJson060;

namespace Syvotix.NativePrivate060
{
    /// <summary>
    /// Holds the runtime identity captured before and after an exchange, the request and response
    /// as Base64 text with their SHA-256 strings, an event-envelope SHA-256 and five
    /// Unix-millisecond timestamps. The constructor stores every argument without checks, so nulls
    /// and any order of the deadlines are accepted.
    /// </summary>
    internal sealed class CampaignCollectManagerReport { public int Schema { get; } public string Purpose { get; } public Guid ReportId { get; } public CapturedRuntimeIdentity Before { get; } public CapturedRuntimeIdentity After { get; } public string Nonce { get; } public string RequestBase64 { get; } public string ResponseBase64 { get; } public string RequestSha256 { get; } public string ResponseSha256 { get; } public string EventEnvelopeSha256 { get; } public long OriginalObservedAtUnixMilliseconds { get; } public long OriginalDeadlineUnixMilliseconds { get; } public long ExchangeValidatedAtUnixMilliseconds { get; } public long ProtectedCurrentDeadlineUnixMilliseconds { get; } public long ReportDeadlineUnixMilliseconds { get; } public CampaignCollectManagerReport(int Schema, string Purpose, Guid ReportId, CapturedRuntimeIdentity Before, CapturedRuntimeIdentity After, string Nonce, string RequestBase64, string ResponseBase64, string RequestSha256, string ResponseSha256, string EventEnvelopeSha256, long OriginalObservedAtUnixMilliseconds, long OriginalDeadlineUnixMilliseconds, long ExchangeValidatedAtUnixMilliseconds, long ProtectedCurrentDeadlineUnixMilliseconds, long ReportDeadlineUnixMilliseconds) { this.Schema = Schema; this.Purpose = Purpose; this.ReportId = ReportId; this.Before = Before; this.After = After; this.Nonce = Nonce; this.RequestBase64 = RequestBase64; this.ResponseBase64 = ResponseBase64; this.RequestSha256 = RequestSha256; this.ResponseSha256 = ResponseSha256; this.EventEnvelopeSha256 = EventEnvelopeSha256; this.OriginalObservedAtUnixMilliseconds = OriginalObservedAtUnixMilliseconds; this.OriginalDeadlineUnixMilliseconds = OriginalDeadlineUnixMilliseconds; this.ExchangeValidatedAtUnixMilliseconds = ExchangeValidatedAtUnixMilliseconds; this.ProtectedCurrentDeadlineUnixMilliseconds = ProtectedCurrentDeadlineUnixMilliseconds; this.ReportDeadlineUnixMilliseconds = ReportDeadlineUnixMilliseconds; }
        /// <summary>
        /// Equals returns false for null or any object not of this sealed type, and otherwise
        /// defers to Equal. GetHashCode is the constant 0, so instances that Equal treats as equal
        /// always share a hash. The == operator is true for the same reference or two nulls, false
        /// when only one side is null, and otherwise calls Equals; != negates it.
        /// </summary>
        public override bool Equals(object other) { var value = other as CampaignCollectManagerReport; return (object)value != null && Equal(this, value); } public override int GetHashCode() { return 0; } public static bool operator ==(CampaignCollectManagerReport a, CampaignCollectManagerReport b) { return ReferenceEquals(a, b) || (object)a != null && (object)b != null && a.Equals(b); } public static bool operator !=(CampaignCollectManagerReport a, CampaignCollectManagerReport b) { return !(a == b); }
    }
    /// <summary>
    /// Records one wallet operation for an owner: a sequence number, wallet revisions before and
    /// after, balance, amount and recording time. RunId, RunRevision, ResourceRevision and Boundary
    /// are nullable, so a receipt may leave them unset.
    /// </summary>
    internal sealed class EconomyReceipt { public Guid OwnerUserId { get; } public Guid OperationId { get; } public Guid ReceiptId { get; } public string Action { get; } public long Sequence { get; } public long BaseWalletRevision { get; } public long ResultWalletRevision { get; } public long Balance { get; } public long Amount { get; } public Guid? RunId { get; } public long? RunRevision { get; } public long? ResourceRevision { get; } public long? Boundary { get; } public DateTimeOffset RecordedAt { get; } public EconomyReceipt(Guid OwnerUserId, Guid OperationId, Guid ReceiptId, string Action, long Sequence, long BaseWalletRevision, long ResultWalletRevision, long Balance, long Amount, Guid? RunId, long? RunRevision, long? ResourceRevision, long? Boundary, DateTimeOffset RecordedAt) { this.OwnerUserId = OwnerUserId; this.OperationId = OperationId; this.ReceiptId = ReceiptId; this.Action = Action; this.Sequence = Sequence; this.BaseWalletRevision = BaseWalletRevision; this.ResultWalletRevision = ResultWalletRevision; this.Balance = Balance; this.Amount = Amount; this.RunId = RunId; this.RunRevision = RunRevision; this.ResourceRevision = ResourceRevision; this.Boundary = Boundary; this.RecordedAt = RecordedAt; }
        /// <summary>
        /// Uses the same equality pattern as the report. Because every receipt hashes to 0, hashed
        /// collections must fall back on Equals to tell receipts apart.
        /// </summary>
        public override bool Equals(object other) { var value = other as EconomyReceipt; return (object)value != null && Equal(this, value); } public override int GetHashCode() { return 0; } public static bool operator ==(EconomyReceipt a, EconomyReceipt b) { return ReferenceEquals(a, b) || (object)a != null && (object)b != null && a.Equals(b); } public static bool operator !=(EconomyReceipt a, EconomyReceipt b) { return !(a == b); }
    }
    /// <summary>
    /// Groups four string keys, stored as passed, so any of them may be null or empty.
    /// </summary>
    internal sealed class CampaignCollect { public string CatalogKey { get; } public string MapKey { get; } public string SourceKey { get; } public string EventKey { get; } public CampaignCollect(string CatalogKey, string MapKey, string SourceKey, string EventKey) { this.CatalogKey = CatalogKey; this.MapKey = MapKey; this.SourceKey = SourceKey; this.EventKey = EventKey; }
        /// <summary>
        /// For example, two null CampaignCollect references compare as equal with ==. A value
        /// compared with null gives false without calling Equal, and two distinct instances are
        /// compared by Equal.
        /// </summary>
        public override bool Equals(object other) { var value = other as CampaignCollect; return (object)value != null && Equal(this, value); } public override int GetHashCode() { return 0; } public static bool operator ==(CampaignCollect a, CampaignCollect b) { return ReferenceEquals(a, b) || (object)a != null && (object)b != null && a.Equals(b); } public static bool operator !=(CampaignCollect a, CampaignCollect b) { return !(a == b); }
    }
}
