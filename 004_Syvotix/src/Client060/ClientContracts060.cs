/*
 * Declares client seams for an HTTP transport, a private operation journal, journal ciphers, large
 * original bodies and room party capture. An operation id string is the shared key: the journal
 * index lists ids, the journal store reads and commits one record per id, and both the byte-array
 * cipher and the stream cipher take that id with each seal or open. Every Task-returning member
 * takes a CancellationToken.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Client060
{
    public interface IHttpCookieTransport060
    {
        Task<HttpResponse060> SendAsync(HttpRequest060 request, CancellationToken cancellation);
    }

    public interface IJournalCipher060
    {
        byte[] Seal(string operationId, byte[] privateRecord);
        byte[] Open(string operationId, byte[] encryptedRecord);
    }

    public interface ILargeOriginalBodyStore060
    {
        Task RetainAsync(LargeOriginalBody060 descriptor, Stream exactBody, CancellationToken cancellation);
        Task CopyOriginalAsync(LargeOriginalBody060 descriptor, Stream authenticatedDestination, CancellationToken cancellation);
    }

    public interface IPrivateJournalIndex060
    {
        Task<IReadOnlyList<string>> OperationIdsAsync(CancellationToken cancellation);
    }

    public interface IPrivateJournalStore060
    {
        Task<byte[]> ReadAsync(string operationId, CancellationToken cancellation);
        Task CommitAsync(string operationId, byte[] privateRecord, CancellationToken cancellation);
    }

    public interface IPrivateStreamCipher060
    {
        Task SealAsync(string operationId, Stream plaintext, Stream encrypted, CancellationToken cancellation);
        Task OpenAsync(string operationId, Stream encrypted, Stream authenticatedPlaintext, CancellationToken cancellation);
    }

    public interface IRoomPartyCapture060
    {
        bool TryCaptureRoom060(out RoomPartyCapture060 capture);
    }

    /// <summary>
    /// Prepared is 0, so a default state reads as Prepared.
    /// </summary>
    public enum OriginalState060
    {
        Prepared,
        InFlight,
        Unknown,
        Committed,
        RejectedNoMutation
    }
}
