/*
 * Owns the graceful shutdown of a dedicated completion session. Configure accepts a session once,
 * keeps the object across scene loads and hooks Application.wantsToQuit, so that a quit request
 * starts RequestStop instead of exiting. RequestStop cancels the session lifetime, stops
 * admission, and combines the wallet shutdown and host stop into one task. Update polls that task
 * and quits with the chosen exit code when it finishes, or with 5 after a 20-second real-time
 * deadline.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Syvotix
{
    public sealed class DedicatedCompletionShutdownOwner : MonoBehaviour
    {
        private PrototypeGameSession session;
        private Action stopAdmission;
        private Func<TimeSpan, Task> stopHost;
        private Task shutdown;
        private float deadline;
        private bool allowQuit;
        private int exitCode;
        public void Configure(PrototypeGameSession value, Action stopHostAdmission,
            Func<TimeSpan, Task> stopHostAsync)
        {
            // A second Configure call throws because session is already set.
            if (session != null || value == null || stopHostAdmission == null ||
                stopHostAsync == null || !value.DedicatedCompletionLifetimeReady)
                throw new InvalidOperationException("Shutdown owner configuration invalid.");
            session = value;
            stopAdmission = stopHostAdmission;
            stopHost = stopHostAsync;
            DontDestroyOnLoad(gameObject);
            Application.wantsToQuit += GateQuit;
        }
        public void RequestStop(int code = 0)
        {
            // Only the first request counts, so a later exit code is ignored.
            if (shutdown != null) return;
            exitCode = code;
            deadline = Time.realtimeSinceStartup + 20f;
            Task cancellation;
            // A synchronous throw becomes a faulted task, letting admission and host shutdown
            // still proceed.
            try { cancellation = session.ShutdownDedicatedCompletionLifetimeAsync(); }
            catch
            { cancellation = Task.FromException(new InvalidOperationException("Dedicated completion cancellation failed.")); }
            try
            {
                stopAdmission();
                shutdown = Task.WhenAll(cancellation,
                    session.ShutdownConfiguredWalletLifetimeAsync(),
                    stopHost(TimeSpan.FromSeconds(20)));
            }
            catch
            {
                shutdown = Task.WhenAll(cancellation,
                    session.ShutdownConfiguredWalletLifetimeAsync(),
                    Task.FromException(new InvalidOperationException("Dedicated host cancellation failed.")));
            }
        }
        private bool GateQuit()
        {
            // Once Update has set allowQuit, the quit goes through. Before that, each quit attempt
            // is cancelled and starts the stop instead.
            if (allowQuit) return true;
            RequestStop();
            return false;
        }
        private void Update()
        {
            if (shutdown == null) return;
            if (shutdown.IsCompleted)
            {
                if (shutdown.IsFaulted)
                {
                    // Reading Exception marks the fault as observed. Any faulted part overrides
                    // the requested code with 5.
                    GC.KeepAlive(shutdown.Exception);
                    Debug.LogError("Dedicated completion shutdown failed");
                    exitCode = 5;
                }
                allowQuit = true;
                Application.Quit(exitCode);
            }
            else if (Time.realtimeSinceStartup >= deadline)
            {
                Debug.LogError("Dedicated completion shutdown deadline; no in-flight disposal performed");
                allowQuit = true;
                Application.Quit(5);
            }
        }
        private void OnDestroy()
        {
            // If a stop is already running, RequestStop(5) returns early and the earlier code
            // stands. Either way shutdown is non-null here, and the continuation observes any
            // later fault.
            Application.wantsToQuit -= GateQuit;
            if (session != null)
            {
                RequestStop(5);
                shutdown.ContinueWith(t => { GC.KeepAlive(t.Exception); },
                 System.Threading.CancellationToken.None,
                 TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
                 TaskScheduler.Default);
            }
        }
    }
}
