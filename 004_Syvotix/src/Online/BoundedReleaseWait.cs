/*
 * Waits for a captured task for up to a positive limit of at most 60 seconds. It returns at once
 * on a null task or a shutdown that was already requested. A task that finishes first is awaited
 * so that its fault is thrown; a timeout or shutdown returns quietly.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Online
{
    public static class BoundedReleaseWait
    {
        public static async Task Wait(Task captured,CancellationToken shutdown,TimeSpan maximum)
        {
            if(maximum<=TimeSpan.Zero||maximum>TimeSpan.FromSeconds(60))
                throw new ArgumentOutOfRangeException("maximum");
            if(captured==null||shutdown.IsCancellationRequested)return;
            if(captured.IsCompleted){await captured.ConfigureAwait(false);return;}
            using(CancellationTokenSource timeout=
                CancellationTokenSource.CreateLinkedTokenSource(shutdown))
            {
                Task delay=Task.Delay(maximum,timeout.Token);
                Task first=await Task.WhenAny(captured,delay)
                    .ConfigureAwait(false);
                if(first==captured)
                {
                    // Stops the pending delay timer once the captured task has won.
                    timeout.Cancel();
                    await captured.ConfigureAwait(false);
                }
            }
        }
    }
}
