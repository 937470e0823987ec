using System;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// Records a direct, non-blast projectile hit on an actor's upper body so that a lethal death in the same frame can be
    /// credited to its source. Reset clears stale proofs at startup.
    /// </summary>
    public static class RuntimeAnnouncerHitProof
    {
        /// <summary>
        /// Runs before scene load so proofs from an earlier play session in the editor cannot leak
        /// into a new one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]static void Reset()
        {
            proofs.Clear();
        }
        public static IDisposable ProjectileHit(PrototypeActor victim,PrototypeActor source,Collider2D collider,
            Vector2 hit,bool directNonBlast)
        {
            var act=victim;
            // The collider must belong to the victim itself, not to another actor stacked on it,
            // and hits on dead victims or self-hits are ignored.
            if(!directNonBlast||!act||!act.Alive||ReferenceEquals(source,null)||ReferenceEquals(source,act)||!collider||collider.isTrigger||
                collider.GetComponentInParent<PrototypeActor>()!=act||!float.IsFinite(hit.x)||!float.IsFinite(hit.y))
                return null;
            var b=collider.bounds;
            // Only the top quarter of the collider counts as upper body; the sides and top get
            // 0.02 of slack, the bottom edge of that band none.
            if(hit.x<b.min.x-.02f||hit.x>b.max.x+.02f||hit.y<b.min.y+b.size.y*.75f||hit.y>b.max.y+.02f||
                !CombatTeams.CanDamage(source,act))return null;
            var proof=new Proof{Victim=act,Source=source,Frame=Time.frameCount,At=Time.time};
            // Keyed by instance id, so a newer hit on the same victim replaces the older proof.
            proofs[act.GetInstanceID()]=proof;
            // The caller disposes the proof to withdraw it; null means no proof was recorded.
            return proof;
        }
        /// <summary>Consumes the matching same-frame proof once, and only when the victim is dead.</summary>
        public static bool ConsumeDeath(PrototypeActor victim,PrototypeActor source)
        {
            // The proof must come from the same frame and time, the same source, and the victim
            // must already be at zero health or below.
            Proof p;if(!victim||!proofs.TryGetValue(victim.GetInstanceID(),out p)||p.Consumed||
                p.Frame!=Time.frameCount||Mathf.Abs(Time.time-p.At)>1e-3f||!ReferenceEquals(p.Source,source)||
                victim.Health>0)return false;
            p.Consumed=true;return true;
        }
        static readonly System.Collections.Generic.Dictionary<int,Proof>proofs=new System.Collections.Generic.Dictionary<int,Proof>();
        sealed class Proof:IDisposable
        {
            public PrototypeActor Victim;public PrototypeActor Source;
            public int Frame;public float At;public bool Consumed;
            public void Dispose()
            {
                // Removes the entry only if it is still this proof, so disposing an older one
                // leaves a newer hit in place.
                Proof current;if(Victim&&proofs.TryGetValue(Victim.GetInstanceID(),out current)&&
                    ReferenceEquals(current,this))proofs.Remove(Victim.GetInstanceID());
            }
        }
    }
}
