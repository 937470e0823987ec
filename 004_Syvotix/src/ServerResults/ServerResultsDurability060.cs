/*
 * Declares a transport that sends a RoomResult asynchronously with cancellation and three enums
 * whose members list outbox, completion and commit stages, each defaulting to its first member.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.ServerResults
{
    public interface IResultTransport
    {
        Task<DeliveryResponse> SendAsync(RoomResult result, CancellationToken cancellation);
    }

    public enum OutboxState
    {
        Pending, Committed, Parked
    }

    public enum CompletionStage
    {
        Held, ReceiptAcknowledged, Applying, Applied
    }

    public enum CommitStage
    {
        TempFlushed, AtomicallyReplaced, DirectorySynced
    }
}
