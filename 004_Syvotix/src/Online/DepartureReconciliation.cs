/*
 * Ready completes on the first Reconciled call, later calls do nothing, and continuations run
 * asynchronously.
 */
namespace Syvotix.Online
{
    using System.Threading.Tasks;

    public sealed class DepartureReconciliation
    {
        private readonly TaskCompletionSource<bool> source = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        public Task Ready { get { return source.Task; } }
        public void Reconciled() { source.TrySetResult(true); }
    }
}
