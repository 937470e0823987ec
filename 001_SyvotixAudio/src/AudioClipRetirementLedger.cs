/*
 * Maps each clip, compared by reference, to the set of owners holding it. When the last owner
 * releases a clip, it is marked retired and becomes due one grace period later. Process, driven by
 * a caller clock that never moves backward, walks a snapshot of entries. For each due retired
 * clip, it drops the clip if it is no longer alive, postpones it by the retry delay while it is
 * externally referenced, or calls unload, completing on success and rescheduling on an exception.
 * Completed clips are kept only as weak references, and acquiring one again clears that mark.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Syvotix.Audio
{
    /// <summary>Deterministically tracks shared sound-effect clips until all owners release and an unload attempt succeeds.</summary>
    public sealed class AudioClipRetirementLedger<T> where T : class
    {
        /// <summary>
        /// Clips and owners compare by reference, so an overridden Equals cannot merge distinct
        /// objects into one entry or owner.
        /// </summary>
        private sealed class Identity : IEqualityComparer<T>
        { public bool Equals(T a,T b)=>ReferenceEquals(a,b); public int GetHashCode(T value)=>RuntimeHelpers.GetHashCode(value); }
        private sealed class OwnerIdentity : IEqualityComparer<object>
        { public bool Equals(object a,object b)=>ReferenceEquals(a,b); public int GetHashCode(object value)=>RuntimeHelpers.GetHashCode(value); }
        /// <summary>
        /// Processing is true only while unload runs for this clip, so an Acquire made during that
        /// call returns false.
        /// </summary>
        private sealed class Entry { public readonly HashSet<object> Owners=new HashSet<object>(new OwnerIdentity()); public double Due; public bool Retired; public bool Processing; }
        private readonly Dictionary<T,Entry> entries=new Dictionary<T,Entry>(new Identity());
        private readonly List<WeakReference<T>> completed=new List<WeakReference<T>>();
        private readonly double grace,retry; private double clock;
        public int TrackedClipCount{get{return entries.Count;}} public int PendingRetiredCount{get{int n=0;foreach(Entry e in entries.Values)if(e.Retired)++n;return n;}}
        public int UnloadRequestCount{get;private set;} public int FailedRequestCount{get;private set;} public int BlockedProbeCount{get;private set;}
        public AudioClipRetirementLedger(double graceSeconds=.5,double retrySeconds=.25)
        { if(!Finite(graceSeconds)||graceSeconds<0||!Finite(retrySeconds)||retrySeconds<=0)throw new ArgumentOutOfRangeException(); grace=graceSeconds;retry=retrySeconds;}
        private static bool Finite(double value){return !double.IsNaN(value)&&!double.IsInfinity(value);}
        /// <summary>
        /// Makes time monotonic: calls with now 3 and then 2 both see 3, so a later Due is never
        /// scheduled before an earlier one.
        /// </summary>
        private double Now(double now){ if(!Finite(now)||now<0)throw new ArgumentOutOfRangeException("now");clock=Math.Max(clock,now);return clock; }
        /// <summary>
        /// Prunes dead weak references while searching, so Completed(null) matches nothing and only
        /// prunes.
        /// </summary>
        private bool Completed(T clip)
        { bool found=false; for(int i=completed.Count-1;i>=0;--i){T target;if(!completed[i].TryGetTarget(out target))completed.RemoveAt(i);else if(ReferenceEquals(target,clip)){found=true;completed.RemoveAt(i);}}return found;}
        /// <summary>
        /// A completed clip acquired again has been loaded again (Unity gives back the same object),
        /// so its completion mark is cleared. Only a clip whose unload is in flight is refused.
        /// </summary>
        public bool Acquire(T clip,object owner,double now)
        { if(clip==null||owner==null)throw new ArgumentNullException();Now(now);Completed(clip); Entry entry;if(!entries.TryGetValue(clip,out entry)){entry=new Entry();entries.Add(clip,entry);}if(entry.Processing)return false;entry.Owners.Add(owner);entry.Retired=false;return true;}
        public void Release(T clip,object owner,double now)
        { now=Now(now); Entry entry;if(clip==null||owner==null||!entries.TryGetValue(clip,out entry)||!entry.Owners.Remove(owner))return;if(entry.Owners.Count==0){entry.Retired=true;entry.Due=now+grace;}}
        /// <summary>
        /// Removes the owner from every clip at once, and each clip left with no owners is retired.
        /// </summary>
        public void ReleaseOwner(object owner,double now)
        { now=Now(now); if(owner==null)return;foreach(Entry entry in entries.Values)if(entry.Owners.Remove(owner))if(entry.Owners.Count==0){entry.Retired=true;entry.Due=now+grace;}}
        /// <summary>
        /// Example with grace 0.5 and retry 0.25: a clip released at 10 is skipped at 10.4 and
        /// probed at 10.5. If it is still externally referenced then, it is tried again at 10.75.
        /// </summary>
        public void Process(double now,Func<T,bool> alive,Func<T,bool> externallyReferenced,Action<T> unload)
        { now=Now(now); if(alive==null||externallyReferenced==null||unload==null)throw new ArgumentNullException(); var snapshot=new List<T>(entries.Keys);
            // The second owner and retired check catches an Acquire made by the alive or
            // externallyReferenced callback during this pass.
            foreach(T clip in snapshot){Entry entry;if(!entries.TryGetValue(clip,out entry)||!entry.Retired||entry.Owners.Count!=0||entry.Due>now)continue;if(!alive(clip)){Complete(clip);continue;}if(externallyReferenced(clip)){BlockedProbeCount+=1;entry.Due=now+retry;continue;}if(entry.Owners.Count!=0||!entry.Retired)continue;entry.Processing=true;try{unload(clip);UnloadRequestCount+=1;Complete(clip);} catch{FailedRequestCount+=1;entry.Processing=false;entry.Due=now+retry;} }
            Completed(null); }
        private void Complete(T clip){entries.Remove(clip);completed.Add(new WeakReference<T>(clip));}
    }
}
