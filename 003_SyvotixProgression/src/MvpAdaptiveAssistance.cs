/*
 * Scales assistance with consecutive defeats and keeps a serialisable campaign fall state with at
 * most one pending fall event. Valid checks ranges and shapes, and the Unity serialisation
 * callbacks mark files that use the older encoding of the pending field. An invalid decode stays
 * flagged, so Valid fails afterwards.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class MvpAdaptiveAssistance {
        public int ConsecutiveDefeats { get; private set; }
        public void RecordDefeat() => ConsecutiveDefeats=Math.Min(4,ConsecutiveDefeats+1);
        public void Reset() => ConsecutiveDefeats=0;
        /// <summary>
        /// Gives 0 below two defeats, 0.12 at two, 0.24 at three and 0.35 at the cap of four. It is
        /// also 0 when assistance is disabled, the difficulty is Hard or the mode is Iron.
        /// </summary>
        public float Amount(bool enabled,MvpDifficulty difficulty,MvpLifeMode mode)=>enabled&&difficulty!=MvpDifficulty.Hard&&mode!=MvpLifeMode.Iron&&ConsecutiveDefeats>=2?(ConsecutiveDefeats==2?.12f:ConsecutiveDefeats==3?.24f:.35f):0f;
    }

    [Serializable]
    public sealed class MvpCampaignPendingFall {
        public int Kind, Sequence; public Vector2 Position, Velocity;
        public Vector2[] Offsets=Array.Empty<Vector2>(); public int[] Materials=Array.Empty<int>();
        public float Remaining=3f, CapacityWait=0f;
        /// <summary>
        /// Only Kind 0 may carry several cells, up to ten. Cells must be distinct whole-number
        /// positions from 0 to 9, and each needs a material from 1 to 36 other than 6.
        /// </summary>
        public bool Valid() => Kind>=0&&Kind<=3&&Sequence>0&&Sequence<=MvpCampaignFallState.MaxEvents&&Finite(Position)&&Finite(Velocity)&&
            Mathf.Abs(Velocity.x)<=6&&Mathf.Abs(Velocity.y)<=6&&float.IsFinite(Remaining)&&Remaining>=0&&Remaining<=3&&float.IsFinite(CapacityWait)&&CapacityWait>=0&&CapacityWait<=10&&
            Offsets!=null&&Materials!=null&&Offsets.Length>=1&&Offsets.Length<=10&&Offsets.Length==Materials.Length&&(Kind==0||Offsets.Length==1)&&
            Offsets.Distinct().Count()==Offsets.Length&&Offsets.All(p=>Finite(p)&&p.x>=0&&p.x<=9&&p.y>=0&&p.y<=9&&p.x==Mathf.Floor(p.x)&&p.y==Mathf.Floor(p.y))&&
            Materials.All(m=>m>=1&&m<=36&&m!=6);
        static bool Finite(Vector2 v) => float.IsFinite(v.x)&&float.IsFinite(v.y);
    }

    [Serializable]
    public sealed class MvpCampaignFallState : ISerializationCallbackReceiver {
        public const int MaxEvents=24;
        public string MapKey; public int Scheduled; public float Cooldown=25f; public int DestroyedSinceLast;
        public MvpCampaignPendingFall Pending;
        public int PendingEncoding; public bool HasPending;
        [NonSerialized] bool pendingDecodeInvalid;
        /// <summary>
        /// Matches the default-valued instance that Unity serialisation stores instead of null,
        /// down to Remaining 3 and empty arrays.
        /// </summary>
        static bool NullPlaceholder(MvpCampaignPendingFall p)=>p==null||(p.Kind==0&&p.Sequence==0&&p.Position.x==0&&p.Position.y==0&&p.Velocity.x==0&&p.Velocity.y==0&&p.Offsets!=null&&p.Offsets.Length==0&&p.Materials!=null&&p.Materials.Length==0&&p.Remaining==3&&p.CapacityWait==0);
        /// <summary>
        /// The encoding marker is stamped only on valid state.
        /// </summary>
        public void OnBeforeSerialize() { if(!Valid())return;PendingEncoding=1;HasPending=Pending!=null; }
        /// <summary>
        /// For encoding 0, a HasPending flag is rejected, a placeholder becomes null, and a valid
        /// pending fall whose Sequence equals Scheduled is adopted. For encoding 1, HasPending must
        /// agree with the object. Any other encoding value marks the state invalid.
        /// </summary>
        public void OnAfterDeserialize() { pendingDecodeInvalid=false; if(PendingEncoding==0){if(HasPending){pendingDecodeInvalid=true;return;}if(NullPlaceholder(Pending)){Pending=null;HasPending=false;PendingEncoding=1;return;}if(Pending!=null&&Pending.Valid()&&Pending.Sequence==Scheduled){HasPending=true;PendingEncoding=1;return;}pendingDecodeInvalid=true;return;} if(PendingEncoding==1){ if(HasPending){ if(Pending==null||!Pending.Valid()||Pending.Sequence!=Scheduled)pendingDecodeInvalid=true;} else { if(NullPlaceholder(Pending))Pending=null;else pendingDecodeInvalid=true;} return;} pendingDecodeInvalid=true; }
        public bool Valid() => !pendingDecodeInvalid && (PendingEncoding==0||PendingEncoding==1) && !string.IsNullOrWhiteSpace(MapKey)&&MapKey.Length<=128&&Scheduled>=0&&Scheduled<=MaxEvents&&DestroyedSinceLast>=0&&DestroyedSinceLast<=256&&float.IsFinite(Cooldown)&&Cooldown>=0&&Cooldown<=25&&
            (Pending==null||(Pending.Valid()&&Pending.Sequence==Scheduled));
    }
}
