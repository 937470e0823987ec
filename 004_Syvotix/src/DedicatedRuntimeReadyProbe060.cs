/*
 * Runs an optional internal HTTP endpoint on port 8086 that answers two authenticated POST routes:
 * a runtime-readiness query and a campaign-applied approval. The listener task accepts at most 8
 * concurrent requests. Each handler reads a JSON body of up to 8192 bytes under a 2-second
 * deadline, parses it into a Pending record and enqueues it, with at most 8 records waiting.
 * Update on the main thread drains up to 8 records per frame, checks session and host state, and
 * completes each record's reply with JSON, which the handler then writes back. The stopping flag
 * and the lifecycle lock coordinate enqueueing with OnDestroy, which closes the listener and
 * cancels every waiting reply.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Online.Client;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    // The probe never reads or writes runtime state from its listener thread. It
    // copies one bounded request, queues it, and answers it from the Unity main
    // thread; queued requests are cancelled when the probe is destroyed.
    [DefaultExecutionOrder(32001)]
    public sealed class DedicatedRuntimeReadyProbe060 : MonoBehaviour
    {
        /// <summary>
        /// May be called only once. If SYVOTIX_PROBE_PORT is unset, the component is disabled and
        /// returns without listening; in that case key, session and host are never assigned.
        /// </summary>
        public void Begin(PrototypeGameSession current, DedicatedWebSocketHost socketHost)
        {
            if (listener != null || session != null || stopping)
                throw new InvalidOperationException("Probe already initialized/stopped");
            if (!Application.isBatchMode || !current || !socketHost ||
                current.OnlineInputs == null || !current.OwnedHumanRoom056)
                throw new InvalidOperationException("Probe native context unavailable");
            var configured = Environment.GetEnvironmentVariable("SYVOTIX_PROBE_PORT");
            if (configured == null) { enabled = false; return; }
            // Only the exact string "8086" is accepted, which matches the port hard-coded in the
            // listener prefix.
            if (configured != "8086")
                throw new InvalidOperationException("NEW060 approved probe port required");
            var bind = Environment.GetEnvironmentVariable("SYVOTIX_ROOM_BIND_ADDRESS") ?? "127.0.0.1";
            if (!IPAddress.TryParse(bind, out var address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                throw new InvalidOperationException("Probe private IPv4 bind required");
            key = Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_KEY");
            if (string.IsNullOrEmpty(key) || key.Length < 32)
                throw new InvalidOperationException("Probe private key missing");
            session = current;
            host = socketHost;
            listener = new HttpListener();
            listener.Prefixes.Add("http://" + (bind == "0.0.0.0" ? "*" : bind) + ":8086/");
            listener.Start();
            // The task is discarded on purpose. Listen ends when closing the listener makes
            // GetContextAsync throw.
            _ = Listen();
        }

        async Task Listen()
        {
            while (!stopping)
            {
                try
                {
                    var context = await listener.GetContextAsync().ConfigureAwait(false);
                    // inFlight counts contexts from acceptance until Handle's finally block. A
                    // ninth concurrent request gets 503 at once, and the counter is restored.
                    if (Interlocked.Increment(ref inFlight) > 8)
                    {
                        Interlocked.Decrement(ref inFlight);
                        SetStatus(context, 503);
                        Close(context);
                    }
                    else _ = Handle(context);
                }
                catch (HttpListenerException) { break; }
                catch (ObjectDisposedException) { break; }
            }
        }

        /// <summary>
        /// Returns elapsed seconds from the high-resolution timestamp, so deadlines do not move
        /// when the wall clock changes.
        /// </summary>
        static double Monotonic => System.Diagnostics.Stopwatch.GetTimestamp() /
            (double)System.Diagnostics.Stopwatch.Frequency;

        bool KeyMatches(string supplied)
        {
            // A missing header arrives as null and is rejected, just like a value of a different
            // length.
            if (supplied == null || supplied.Length != key.Length) return false;
            // Constant compare for equal lengths; supplied is already header-bounded.
            var difference = 0;
            for (var index = 0; index < key.Length; ++index) difference |= supplied[index] ^ key[index];
            return difference == 0;
        }

        async Task Handle(HttpListenerContext context)
        {
            // One 2-second deadline covers reading the body, waiting for the main thread and
            // writing the response together. For example, 1.5 s spent reading leaves 0.5 s for the
            // rest.
            var pending = new Pending { Deadline = Monotonic + 2.0 };
            try
            {
                var request = context.Request;
                // An early return with 400 still runs the finally block, which closes the context
                // and releases the in-flight slot.
                if (request.HttpMethod != "POST" ||
                    (request.RawUrl != "/internal/runtime-ready-v1" && request.RawUrl != "/internal/campaign-full-applied-v1") ||
                    !KeyMatches(request.Headers["X-Internal-Key"]) ||
                    request.ContentLength64 < 1 || request.ContentLength64 > 8192 ||
                    request.ContentType != "application/json")
                { context.Response.StatusCode = 400; return; }
                // At this point ContentLength64 is between 1 and 8192, so the cast to int cannot
                // overflow.
                var bytes = new byte[(int)request.ContentLength64];
                var used = 0;
                while (used < bytes.Length)
                {
                    var read = request.InputStream.ReadAsync(bytes, used, bytes.Length - used);
                    var remaining = pending.Deadline - Monotonic;
                    // Each chunk read races against whatever deadline time remains. Losing the
                    // race throws TimeoutException, which becomes a 503.
                    if (remaining <= 0 || await Task.WhenAny(read, Task.Delay(TimeSpan.FromSeconds(remaining))).ConfigureAwait(false) != read)
                        throw new TimeoutException();
                    var count = await read.ConfigureAwait(false);
                    // A stream that ends before the declared length yields 400.
                    if (count == 0) throw new InvalidDataException();
                    used += count;
                }
                // The route decides whether Request or Applied is set, and Update tells the two
                // apart by checking Applied for null.
                if (request.RawUrl == "/internal/runtime-ready-v1")
                    pending.Request = Syvotix.Online.RuntimeReadyProbeContract060.Read(bytes);
                else
                    pending.Applied = Syvotix.Online.CampaignAppliedProbeContract060.Read(bytes);
                lock (lifecycle)
                {
                    // Because this runs under the same lock as OnDestroy, a record is either
                    // enqueued before OnDestroy drains and cancels the queue, or it sees stopping
                    // and gets 503. The short-circuit means queued is only incremented, and only
                    // needs undoing, when not stopping.
                    if (stopping || Interlocked.Increment(ref queued) > 8)
                    {
                        if (!stopping) Interlocked.Decrement(ref queued);
                        SetStatus(context, 503); return;
                    }
                    queue.Enqueue(pending);
                }
                var remainingResponse = pending.Deadline - Monotonic;
                // If the reply was cancelled by OnDestroy or by Update after its deadline, the
                // await below throws a cancellation exception, which the general catch answers
                // with 400.
                if (remainingResponse <= 0 || await Task.WhenAny(pending.Reply.Task, Task.Delay(TimeSpan.FromSeconds(remainingResponse))).ConfigureAwait(false) != pending.Reply.Task)
                    throw new TimeoutException();
                var encoding = new System.Text.UTF8Encoding(false, true);
                var payload = encoding.GetBytes(await pending.Reply.Task.ConfigureAwait(false));
                // The encoded reply is capped at 4096 bytes; a longer one is answered with 400.
                if (payload.Length > 4096) throw new InvalidDataException();
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = payload.Length;
                var write = context.Response.OutputStream.WriteAsync(payload, 0, payload.Length);
                var responseRemaining = pending.Deadline - Monotonic;
                if (responseRemaining <= 0 || await Task.WhenAny(write, Task.Delay(TimeSpan.FromSeconds(responseRemaining))).ConfigureAwait(false) != write)
                    throw new TimeoutException();
                await write.ConfigureAwait(false);
            }
            catch (TimeoutException) { SetStatus(context, 503); }
            catch (Exception exception) when (!(exception is OutOfMemoryException)) { SetStatus(context, 400); }
            finally { pending.Reply.TrySetCanceled(); Close(context); Interlocked.Decrement(ref inFlight); }
        }

        void Update()
        {
            // Decrementing queued at dequeue frees capacity as soon as the main thread takes work,
            // at most 8 records per frame.
            for (var count = 0; count < 8 && queue.TryDequeue(out var pending); ++count)
            {
                Interlocked.Decrement(ref queued);
                // Skips records whose handler already gave up and records past their deadline.
                if (pending.Reply.Task.IsCompleted || Monotonic >= pending.Deadline)
                {
                    pending.Reply.TrySetCanceled();
                    continue;
                }
                if (pending.Applied != null)
                {
                    // Short-circuiting means the host's approval is only attempted while running,
                    // with a session and a ready listener. The batch outcome is reported either
                    // way.
                    var approved = !stopping && session && host && host.RuntimeListenerReady060 &&
                        host.TryApproveCampaignFull060(pending.Applied.Batch, out _);
                    pending.Reply.TrySetResult(Syvotix.Online.CampaignAppliedProbeContract060.Response(pending.Applied, approved));
                    continue;
                }
                var request = pending.Request;
                var active = session ? session.OnlineInputs : null;
                // Every request field must match the running room exactly. The room id is compared
                // with the lowercase hyphenated "D" format, so a request carrying an uppercase
                // GUID is reported as closed.
                var ready = !stopping && session && host && host.RuntimeListenerReady060 && active != null && session.World && session.Layout != null &&
                    session.Playing && session.OwnedHumanRoom056 &&
                    session.TrustedRoomConfigurationHash == request.configurationHash &&
                    session.OnlineContentVersion == request.contentVersion &&
                    active.Room.ToString("D") == request.roomId && active.Generation == request.generation && active.Level > 0 && session.OnlineRosterEpoch060 > 0 &&
                    OnlineClientContract.IsLevel(session.Layout.LevelId);
                // Identity fields are echoed from the request. Level and roster values are filled
                // only when ready, otherwise they are null or 0.
                var response = new RuntimeReadyResponse060 { nonce = request.nonce,
                    roomId = request.roomId, generation = request.generation,
                    configurationHash = request.configurationHash, contentVersion = request.contentVersion,
                    protocol = request.protocol, status = ready ? "ready" : "closed",
                    levelId = ready ? session.Layout.LevelId : null,
                    levelEpoch = ready ? active.Level : 0,
                    rosterEpoch = ready ? session.OnlineRosterEpoch060 : 0 };
                pending.Reply.TrySetResult(JsonUtility.ToJson(response));
            }
        }

        static void SetStatus(HttpListenerContext context, int status)
        {
            // Failures are ignored because the response may already be sent or closed.
            try { context.Response.StatusCode = status; }
            catch (Exception exception) when (!(exception is OutOfMemoryException)) { }
        }

        static void Close(HttpListenerContext context)
        {
            try { context.Response.Close(); }
            catch (Exception exception) when (!(exception is OutOfMemoryException)) { }
        }

        void OnDestroy()
        {
            lock (lifecycle)
            {
                // Closing the listener ends Listen's loop. The stopping flag, set under the lock,
                // also stops Handle from enqueueing more records.
                stopping = true;
                listener?.Close();
                while (queue.TryDequeue(out var pending)) { Interlocked.Decrement(ref queued); pending.Reply.TrySetCanceled(); }
            }
        }

        sealed class Pending
        {
            public Syvotix.Online.RuntimeReadyRequest060 Request;
            public Syvotix.Online.CampaignAppliedProbeRequest060 Applied;
            /// <summary>
            /// Asynchronous continuations keep Handle's resumption off the main thread when Update
            /// completes the reply.
            /// </summary>
            public readonly TaskCompletionSource<string> Reply = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            /// <summary>
            /// Absolute time in Monotonic seconds.
            /// </summary>
            public double Deadline;
        }

        PrototypeGameSession session;
        DedicatedWebSocketHost host;
        HttpListener listener;
        string key;
        /// <summary>
        /// Accepted contexts whose handler has not finished, capped at 8.
        /// </summary>
        int inFlight;
        /// <summary>
        /// Records enqueued but not yet dequeued, capped at 8.
        /// </summary>
        int queued;
        /// <summary>
        /// Volatile because the listener and handler tasks read it without the lock.
        /// </summary>
        volatile bool stopping;
        readonly ConcurrentQueue<Pending> queue = new ConcurrentQueue<Pending>();
        readonly object lifecycle = new object();
    }
}
