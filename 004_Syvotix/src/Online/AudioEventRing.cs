/*
 * AudioEventRing gives new audio events increasing ids and keeps the latest 256, so a sender can
 * page through events after a cursor. AudioEventDedup is the receiving side: it accepts each id
 * once within a 128-id window and a tick-age range. Calling Reset with the sender's latest id
 * makes it refuse every id at or below that seed.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Online {
    public sealed class AudioEventRing {
        private readonly Queue<OnlineAudioEvent> events=new Queue<OnlineAudioEvent>();
        private ulong next;
        public AudioEventRing(ulong lastId=0){next=lastId;}
        public int Count{get{return events.Count;}}
        public ulong Latest{get{return next;}}
        public OnlineAudioEvent Add(uint tick,OnlineAudioKind kind,uint actor,ushort sound){
            if(!OnlineAudioBank.Valid(kind,sound))throw new ArgumentException();
            // Ids continue from lastId, so the first one is lastId+1; checked makes the increment
            // throw OverflowException at ulong.MaxValue instead of wrapping.
            OnlineAudioEvent e=new OnlineAudioEvent{Id=checked(++next),Tick=tick,Kind=kind,Actor=actor,Sound=sound};
            // Drops the oldest event once 256 are held, so After cannot return evicted ids.
            if(events.Count==256)events.Dequeue();
            events.Enqueue(e);return e;
        }
        public OnlineAudioEvent[] After(ulong cursor,int count=AudioEventCodec.MaxEvents){
            if(count<1||count>AudioEventCodec.MaxEvents)throw new ArgumentException();
            List<OnlineAudioEvent> result=new List<OnlineAudioEvent>();
            // The queue is in ascending id order, so this returns the oldest events after the
            // cursor and stops at count.
            foreach(OnlineAudioEvent e in events)if(e.Id>cursor){result.Add(e);if(result.Count==count)break;}
            return result.ToArray();
        }
        public void ClearPending(){events.Clear();}
    }
    public sealed class AudioEventDedup {
        private ulong highest, seed; private readonly HashSet<ulong> seen=new HashSet<ulong>();
        public int Count{get{return seen.Count;}}
        public void Reset(ulong latest){highest=seed=latest;seen.Clear();}
        public bool Accept(OnlineAudioEvent e,uint estimatedTick){
            // Age is the estimated tick minus the event tick, and the accepted range is -6..120;
            // with an estimate of 100, tick 105 (age -5) passes and tick 107 (age -7) fails.
            long age=(long)estimatedTick-e.Tick;
            // Ids at or below highest-128 fall outside the window; for example, with highest at
            // 200, id 72 is rejected.
            if(e.Id<=seed||age<-6||age>120||seen.Contains(e.Id)||(highest>=128&&e.Id<=highest-128))return false;
            if(e.Id>highest)highest=e.Id;seen.Add(e.Id);
            // Prunes ids that have left the window so the seen set stays bounded.
            seen.RemoveWhere(id=>highest>=128&&id<=highest-128);
            return true;
        }
    }
}
