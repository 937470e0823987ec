/*
 * Holds at most four pending evidence submissions, one per connection, and sends them one HTTP
 * request at a time to a backend that replies with an EvidencePending receipt. Offer queues a job
 * with a deadline. Tick, run by the owner, drops stale jobs, applies up to four finished replies
 * from a concurrent queue, and starts one new Send when no request is in flight. The first
 * successful POST stores its receipt as Original; later attempts use a history GET that must
 * return an identical receipt. Stop cancels the work, clears jobs and queued results, and disposes
 * the token source once the last request ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
namespace Syvotix.Online
{
    /// <summary>
    /// A result carries a receipt, an error, or neither when a history lookup returned null.
    /// </summary>
    public sealed class CampaignPendingResult060
    {
        public readonly CampaignFullEvidence060 Evidence;
        public readonly CampaignPendingReceipt060 Receipt;
        public readonly Exception Error;
        internal CampaignPendingResult060(CampaignFullEvidence060 e, CampaignPendingReceipt060 r, Exception error){ Evidence=e; Receipt=r; Error=error; }
    }
    // Gen6.0 is single flight per emission, capped at four lazily drained entries,
    // discarded after two minutes, and never reused by or after new connection authority.
    public sealed class CampaignPendingOutbox060
    {
        /// <summary>
        /// Busy marks a request in flight for this job, Next is its earliest retry time, and
        /// Original is the first receipt it received.
        /// </summary>
        private sealed class Job { public CampaignFullEvidence060 Evidence; public byte[] Bytes; public double Deadline; public double Next; public CampaignPendingReceipt060 Original; public bool Busy; }
        private readonly HttpClient backend;
        private readonly CancellationTokenSource stop;
        private readonly Dictionary<long, Job> jobs = new Dictionary<long, Job>();
        private readonly ConcurrentQueue<CampaignPendingResult060> completed = new ConcurrentQueue<CampaignPendingResult060>();
        /// <summary>
        /// active is the most recently started Send; drained is set once by Stop.
        /// </summary>
        private Task active = Task.CompletedTask, drained;
        private bool closed;
        public CampaignPendingOutbox060(HttpClient authenticatedBackend, CancellationToken shutdown) { backend=authenticatedBackend ?? throw new ArgumentNullException("authenticatedBackend"); stop=CancellationTokenSource.CreateLinkedTokenSource(shutdown); }
        /// <summary>
        /// The deadline is the smaller of 120 units after the original emission and the remaining
        /// lease. For example, now 100, emission 30 and lease 60 give min(50, 60) = 50, so the
        /// deadline is 150. A second job for the same connection, a fifth job, or canonical bytes
        /// over 8192 are refused.
        /// </summary>
        public bool Offer(CampaignFullEvidence060 evidence, double now, double originalEmission, double leaseRemaining)
        { if(closed||stop.IsCancellationRequested||evidence==null||!Finite(now)||!Finite(originalEmission)||now<originalEmission||!Finite(leaseRemaining)||leaseRemaining<=0d)return false; if(jobs.ContainsKey(evidence.Connection))return false; if(jobs.Count>=4)return false; double remain=Math.Min(120d-(now-originalEmission),leaseRemaining); if(remain<=0d)return false; byte[] bytes=evidence.CanonicalBytes(); if(bytes.Length>8192)return false; jobs.Add(evidence.Connection,new Job{Evidence=evidence,Bytes=bytes,Deadline=now+remain,Next=now}); return true; }
        /// <summary>
        /// Besides NaN and infinities, this also rejects negative values.
        /// </summary>
        private static bool Finite(double v){ return !double.IsNaN(v)&&!double.IsInfinity(v)&&v>=0d; }

        // Deterministic single owner of every transition; only HTTP work is off-thread.
        public void Tick(double now, Func<CampaignFullEvidence060,bool> current, Action<CampaignPendingResult060> observe)
        {
            if(closed||!Finite(now))return;
            var removed=new List<long>();
            // Keys are collected first because the dictionary cannot change while it is
            // enumerated. A null predicate removes every job. Receipt expiry is checked against
            // wall-clock UTC, while the deadline uses caller time.
            foreach(KeyValuePair<long,Job> item in jobs) if(now>=item.Value.Deadline||(item.Value.Original!=null&&item.Value.Original.ExpiresAt<=DateTimeOffset.UtcNow)||current==null||!current(item.Value.Evidence))removed.Add(item.Key);
            foreach(long key in removed)jobs.Remove(key);
            for(int i=0;i<4;i++)
            {
                CampaignPendingResult060 result; if(!completed.TryDequeue(out result))break;
                // Replies for jobs that were removed, or replaced by a new evidence object on the
                // same connection, are ignored.
                Job job; if(!jobs.TryGetValue(result.Evidence.Connection,out job)||!ReferenceEquals(job.Evidence,result.Evidence))continue;
                job.Busy=false;
                if(current==null||!current(job.Evidence)||now>=job.Deadline) jobs.Remove(job.Evidence.Connection);
                else if(result.Error==null&&result.Receipt==null&&job.Original!=null) { jobs.Remove(job.Evidence.Connection); }
                else { if(result.Error==null&&result.Receipt!=null){if(job.Original!=null&&!job.Original.Same(result.Receipt)){jobs.Remove(job.Evidence.Connection);continue;} job.Original=result.Receipt; if(observe!=null)observe(result);} job.Next=now+1d; }
            }
            // Only one request is in flight across all jobs.
            if(!active.IsCompleted||stop.IsCancellationRequested)return;
            foreach(KeyValuePair<long,Job> item in jobs)
            { Job job=item.Value; if(!job.Busy && now>=job.Next){ job.Busy=true; active=Send(job,job.Original!=null); break; } }
        }
        private async Task Send(Job job,bool history)
        {
            CampaignPendingReceipt060 receipt=null; Exception error=null;
            try
            {
                using(var cancel=CancellationTokenSource.CreateLinkedTokenSource(stop.Token))
                { cancel.CancelAfter(TimeSpan.FromSeconds(2)); string uri="/internal/campaign060/ready-intents"+(history?("/history/"+job.Evidence.Operation.ToString("D")):"");
                // A POST carries the canonical bytes as JSON. A history GET has no body and names
                // the operation in the path.
                using(var message=new HttpRequestMessage(history?HttpMethod.Get:HttpMethod.Post,uri)) { if(!history){ message.Content=new ByteArrayContent(job.Bytes); message.Content.Headers.ContentType=new MediaTypeHeaderValue("application/json"); }
                    using(var response=await backend.SendAsync(message,HttpCompletionOption.ResponseHeadersRead,cancel.Token).ConfigureAwait(false))
                    {
                        if(response.StatusCode!=HttpStatusCode.OK) throw new System.IO.InvalidDataException("EvidencePending HTTP status");
                        // The media type must be exactly application/json, with the charset either
                        // absent or utf-8.
                        if(response.Content.Headers.ContentType==null||response.Content.Headers.ContentType.MediaType!="application/json"||(response.Content.Headers.ContentType.CharSet!=null&&!string.Equals(response.Content.Headers.ContentType.CharSet,"utf-8",StringComparison.OrdinalIgnoreCase)))throw new System.IO.InvalidDataException("EvidencePending content type");
                        // The declared length is checked early; the read loop below enforces the
                        // same cap when no length is sent.
                        if(response.Content.Headers.ContentLength>8192)throw new System.IO.InvalidDataException("EvidencePending size");
                        using(System.IO.Stream stream=await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using(var memory=new System.IO.MemoryStream()){ byte[] buffer=new byte[1024]; int n; while((n=await stream.ReadAsync(buffer,0,buffer.Length,cancel.Token).ConfigureAwait(false))>0){ if(memory.Length+n>8192)throw new System.IO.InvalidDataException("EvidencePending bounded reply"); memory.Write(buffer,0,n);} receipt=CampaignPendingReceiptCodec060.Read(memory.ToArray(),history); }
                        // The receipt must be unexpired and must name this job's operation and the
                        // digest of the bytes that were sent.
                        if(receipt!=null){ if(receipt.ExpiresAt<=DateTimeOffset.UtcNow||receipt.Operation!=job.Evidence.Operation||receipt.BatchSha256!=CampaignFullEvidence060.Digest(job.Bytes))throw new System.IO.InvalidDataException("EvidencePending operation/digest mismatch"); }
                    }
                } }
            } catch(Exception e) when(!(e is OutOfMemoryException)){ error=e; }
            // After shutdown, no result is queued.
            if(!stop.IsCancellationRequested)completed.Enqueue(new CampaignPendingResult060(job.Evidence,receipt,error));
        }
        public Task Stop()
        {
            // Repeated calls return the task from the first Stop.
            if(closed)return drained??active;
            closed=true; stop.Cancel(); jobs.Clear(); while(completed.TryDequeue(out _)){}
            return drained=Drain();
        }
        /// <summary>
        /// Disposal waits for the last started request, because Send links a token to this source.
        /// </summary>
        private async Task Drain(){ try{ await active.ConfigureAwait(false); } finally { stop.Dispose(); } }
        public int Count { get { return jobs.Count; } }
    }
}
