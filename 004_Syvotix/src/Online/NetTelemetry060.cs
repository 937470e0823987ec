/*
 * Opt-in, process-wide network telemetry. Record updates one of 36 per-metric counters and appends
 * to a 128-entry trace ring, all under a single lock. The Measure helpers time a callback in
 * Stopwatch ticks and record Success, Rejected or Exception. Snapshot copies the ring
 * oldest-first, along with the counters, into immutable values. Configure clears all state, and
 * while disabled the helpers just run the callback. Every total saturates at long.MaxValue instead
 * of overflowing.
 */
using System;
using System.Diagnostics;
using System.Threading;
namespace Syvotix.Online {
/// <summary>
/// AtTicks is a Stopwatch timestamp taken before the lock. ElapsedTicks is the caller-supplied
/// duration.
/// </summary>
public readonly struct NetTrace060 {public readonly NetMetric060 Metric;public readonly NetOutcome060 Outcome;public readonly long AtTicks,ElapsedTicks;public readonly int Bytes,QueueCount,QueueBytes;internal NetTrace060(NetMetric060 metric,NetOutcome060 outcome,long at,long elapsed,int bytes,int count,int queueBytes){Metric=metric;Outcome=outcome;AtTicks=at;ElapsedTicks=elapsed;Bytes=bytes;QueueCount=count;QueueBytes=queueBytes;}}
/// <summary>
/// Calls counts every accepted record. An outcome other than Success, Rejected or Exception raises
/// only Calls, so Calls can exceed the sum of the three.
/// </summary>
public readonly struct NetCounter060 {public readonly NetMetric060 Metric;public readonly long Calls,Success,Rejected,Exceptions,ElapsedTicks,MaxElapsedTicks,Bytes;public readonly int LastObservedPeerQueueCount,LastObservedPeerQueueBytes,PeerQueueCountHighWater,PeerQueueBytesHighWater;internal NetCounter060(NetMetric060 metric,long calls,long success,long rejected,long exceptions,long elapsed,long max,long bytes,int count,int queueBytes,int maxCount,int maxBytes){Metric=metric;Calls=calls;Success=success;Rejected=rejected;Exceptions=exceptions;ElapsedTicks=elapsed;MaxElapsedTicks=max;Bytes=bytes;LastObservedPeerQueueCount=count;LastObservedPeerQueueBytes=queueBytes;PeerQueueCountHighWater=maxCount;PeerQueueBytesHighWater=maxBytes;}}
/// <summary>
/// Both array properties return clones, so callers cannot alter the snapshot. Divide tick values by
/// Frequency to get seconds.
/// </summary>
public sealed class NetTelemetrySnapshot060 {private readonly NetTrace060[] trace;private readonly NetCounter060[] counters;public NetTrace060[] Trace=>(NetTrace060[])trace.Clone();public NetCounter060[] Counters=>(NetCounter060[])counters.Clone();public long DroppedTrace{get;}public long RecorderElapsedTicks{get;}public long Frequency=>Stopwatch.Frequency;
/// <summary>
/// The arrays are stored without copying; Snapshot always passes freshly built ones.
/// </summary>
internal NetTelemetrySnapshot060(NetTrace060[] trace,NetCounter060[] counters,long dropped,long overhead){this.trace=trace;this.counters=counters;DroppedTrace=dropped;RecorderElapsedTicks=overhead;}}

/// <summary>Opt-in per-process recorder.</summary>
public static class NetTelemetry060
{
    /// <summary>
    /// Once 128 traces are held, each new one overwrites the oldest and adds one to the dropped
    /// count.
    /// </summary>
    public const int TraceCapacity=128;
    /// <summary>
    /// The trace ring, the counters and the scalar state below are all guarded by Sync. Counters
    /// are indexed by the metric's integer value.
    /// </summary>
    static readonly object Sync=new object();static readonly NetTrace060[] trace=new NetTrace060[TraceCapacity];static readonly Counter[] counters=CreateCounters();
    /// <summary>
    /// The 36 entries match the metric range check in Record.
    /// </summary>
    static Counter[] CreateCounters(){var c=new Counter[36];for(int i=0;i<c.Length;i++)c[i]=new Counter();return c;}
    /// <summary>
    /// enabled is an int of 0 or 1 so that Volatile can read it. next is the next write index, and
    /// size is the filled count, capped at capacity.
    /// </summary>
    static int enabled,next,size;static long dropped,recorderElapsed;
    /// <summary>
    /// count and queueBytes hold the last observed queue; maxCount and maxBytes hold its high-water
    /// marks.
    /// </summary>
    sealed class Counter{public long calls,success,rejected,exceptions,elapsed,max,bytes;public int count,queueBytes,maxCount,maxBytes;}
    /// <summary>
    /// Read without the lock so that disabled calls return cheaply.
    /// </summary>
    public static bool Enabled=>Volatile.Read(ref enabled)==1;

    /// <summary>
    /// Disables recording first, so a Record that passed the outer check sees it disabled inside
    /// the lock. Counters are replaced with new objects rather than zeroed.
    /// </summary>
    public static void Configure(bool optIn){lock(Sync){Volatile.Write(ref enabled,0);next=size=0;dropped=recorderElapsed=0;Array.Clear(trace,0,trace.Length);for(int i=0;i<counters.Length;i++)counters[i]=new Counter();Volatile.Write(ref enabled,optIn?1:0);}}
    /// <summary>
    /// Expects non-negative inputs: Add(long.MaxValue-1, 5) gives long.MaxValue.
    /// </summary>
    static long Add(long a,long b){return b<=long.MaxValue-a?a+b:long.MaxValue;}
    public static void Record(NetMetric060 metric,NetOutcome060 outcome,long elapsedTicks=0,int bytes=0,int queueCount=0,int queueBytes=0)
    {
        // An out-of-range metric or outcome, or any negative amount, is ignored without being
        // counted.
        if(!Enabled)return;if((int)metric<0||(int)metric>=36||(int)outcome<0||(int)outcome>3||elapsedTicks<0||bytes<0||queueCount<0||queueBytes<0)return;
        // The timestamp is taken before locking, so lock wait shows up in the measured overhead.
        long at=Stopwatch.GetTimestamp();
        // Rechecks Enabled because Configure may have disabled recording since the first check.
        lock(Sync){if(!Enabled)return;var c=counters[(int)metric];c.calls=Add(c.calls,1);c.elapsed=Add(c.elapsed,elapsedTicks);c.max=Math.Max(c.max,elapsedTicks);c.bytes=Add(c.bytes,bytes);
            if(outcome==NetOutcome060.Success)c.success=Add(c.success,1);else if(outcome==NetOutcome060.Rejected)c.rejected=Add(c.rejected,1);else if(outcome==NetOutcome060.Exception)c.exceptions=Add(c.exceptions,1);
            c.count=queueCount;c.queueBytes=queueBytes;c.maxCount=Math.Max(c.maxCount,queueCount);c.maxBytes=Math.Max(c.maxBytes,queueBytes);
            // With next=127, the entry lands there and next wraps to 0.
            trace[next]=new NetTrace060(metric,outcome,at,elapsedTicks,bytes,queueCount,queueBytes);next=(next+1)%TraceCapacity;if(size<TraceCapacity)size++;else dropped=Add(dropped,1);}
        // Overhead is added under a second, separate lock acquisition.
        long overhead=Math.Max(0,Stopwatch.GetTimestamp()-at);
        lock(Sync)recorderElapsed=Add(recorderElapsed,overhead);
    }
    /// <summary>
    /// The outcome starts as Exception, so a throwing callback is recorded as Exception in finally
    /// and its exception still propagates.
    /// </summary>
    public static T Measure<T>(NetMetric060 metric,Func<T> callback,int bytes=0){if(!Enabled)return callback();long t=Stopwatch.GetTimestamp();var outcome=NetOutcome060.Exception;try{var value=callback();outcome=NetOutcome060.Success;return value;}finally{Record(metric,outcome,Math.Max(0,Stopwatch.GetTimestamp()-t),bytes);}}
    /// <summary>
    /// A false result is recorded as Rejected rather than Success.
    /// </summary>
    public static bool MeasureRequired(NetMetric060 metric,Func<bool> callback,int bytes){if(!Enabled)return callback();long t=Stopwatch.GetTimestamp();var outcome=NetOutcome060.Exception;try{var ok=callback();outcome=ok?NetOutcome060.Success:NetOutcome060.Rejected;return ok;}finally{Record(metric,outcome,Math.Max(0,Stopwatch.GetTimestamp()-t),bytes);}}
    /// <summary>
    /// Bytes come from the returned array's length, or 0 after an exception or a null result.
    /// </summary>
    public static byte[] MeasureBytes(NetMetric060 metric,Func<byte[]> callback){if(!Enabled)return callback();long t=Stopwatch.GetTimestamp();byte[] value=null;var outcome=NetOutcome060.Exception;try{value=callback();outcome=NetOutcome060.Success;return value;}finally{Record(metric,outcome,Math.Max(0,Stopwatch.GetTimestamp()-t),value==null?0:value.Length);}}
    public static void Measure(NetMetric060 metric,Action callback){if(!Enabled){callback();return;}long t=Stopwatch.GetTimestamp();var outcome=NetOutcome060.Exception;try{callback();outcome=NetOutcome060.Success;}finally{Record(metric,outcome,Math.Max(0,Stopwatch.GetTimestamp()-t),0);}}
    /// <summary>
    /// The oldest entry sits at (next-size+i+128)%128. With size=128 and next=5, reading starts at
    /// 5; with size=3 and next=3, it reads 0, 1, 2.
    /// </summary>
    public static NetTelemetrySnapshot060 Snapshot(){lock(Sync){var list=new NetTrace060[size];for(int i=0;i<size;i++)list[i]=trace[(next-size+i+TraceCapacity)%TraceCapacity];var cs=new NetCounter060[counters.Length];for(int i=0;i<cs.Length;i++){var c=counters[i];cs[i]=new NetCounter060((NetMetric060)i,c.calls,c.success,c.rejected,c.exceptions,c.elapsed,c.max,c.bytes,c.count,c.queueBytes,c.maxCount,c.maxBytes);}return new NetTelemetrySnapshot060(list,cs,dropped,recorderElapsed);}}
}
}
