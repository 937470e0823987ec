/*
 * Defines the outbox's immutable per-result record and the two exceptions the result pipeline
 * raises. OutboxRecord changes only by copying: Update keeps the result and creation time and
 * replaces state, attempts, next attempt, reason and receipt. OutboxConflictException signals a
 * result or event that clashes with one already recorded. OutboxCapacityException, an IOException,
 * signals a result that was not taken for delivery.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Syvotix.ServerResults
{
    public sealed class OutboxRecord
    {
        public RoomResult Result { get; private set; }
        public OutboxState State { get; private set; }
        public int Attempts { get; private set; }
        public DateTime CreatedUtc { get; private set; }
        public DateTime NextAttemptUtc { get; private set; }
        public string Reason { get; private set; }
        public ResultReceipt Receipt { get; private set; }
        internal OutboxRecord(RoomResult result, OutboxState state, int attempts, DateTime created, DateTime next, string reason, ResultReceipt receipt) { Result = result; State = state; Attempts = attempts; CreatedUtc = created; NextAttemptUtc = next; Reason = reason; Receipt = receipt; }
        /// <summary>
        /// The receipt defaults to null, so an update that does not pass it drops any earlier
        /// receipt.
        /// </summary>
        internal OutboxRecord Update(OutboxState state, int attempts, DateTime next, string reason, ResultReceipt receipt = null) { return new OutboxRecord(Result, state, attempts, CreatedUtc, next, reason, receipt); }
    }

    public sealed class OutboxConflictException : InvalidOperationException
    {
        public OutboxConflictException() : base("Outbox immutable result/event conflict.") { }
    }

    public sealed class OutboxCapacityException : IOException
    {
        public OutboxCapacityException() : base("Outbox capacity reached; result was not accepted for delivery.") { }
    }
}
