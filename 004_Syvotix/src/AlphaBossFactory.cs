/*
 * AlphaBossSnapshot is the serializable record that AlphaBossController.Capture fills and
 * RestoreState checks and reads. AlphaBossFactory decides which catalog ids run as phase bosses
 * and builds their host object. The PrototypeEnemy is initialized first, then the
 * AlphaBossController, whose Initialize reads the actor's body and definition.
 */
using System;
using UnityEngine;
namespace Syvotix
{
    [Serializable] public sealed class AlphaBossSnapshot
    {
        public string CatalogId; public AlphaBossKernelSnapshot Kernel; public Vector2 LockedTarget, Home, BodyPosition, BodyVelocity; public float BodyRotation; public int ShotsRemaining, ChainDebrisId, PersistentNodeMask; public bool ChainAttached, PersistentValveBroken; public float ShotDelay; public float[] NodeHealth; public AlphaBossLimbState[] Limbs; public AlphaBossBombState[] Bombs; public Vector2 AdvancedDirection; public bool AdvancedHit; public int CannonMode;
    }
    public static class AlphaBossFactory
    {
        /// <summary>
        /// Accepts the superintelligence id or a five-character id of "E", a number from 01 to 22,
        /// and "-5": "E07-5" passes, "E23-5" fails.
        /// </summary>
        public static bool Supports(string id){return id=="BOSS_SUPERINTELLIGENCE"||(id!=null&&id.Length==5&&id[0]=='E'&&id.EndsWith("-5",StringComparison.Ordinal)&&int.TryParse(id.Substring(1,2),out int n)&&n>=1&&n<=22);}
        public static bool TrySpawn(PrototypeGameSession session,Transform parent,string catalogId,Vector2 bodyCenter,out PrototypeEnemy actor)
        {
            actor=null;AlphaActorDefinition d;
            // All checks run before any GameObject is created, so a false result leaves the scene
            // unchanged.
            if(!session||!Supports(catalogId)||!AlphaActorRegistry.TryGet(catalogId,out d)||!d.RuntimeReady||!AlphaActorVisual.HasResource(d.ArtResource))return false;
            GameObject host=new GameObject(catalogId+" phase boss");host.transform.SetParent(parent,false);host.transform.position=bodyCenter;
            actor=host.AddComponent<PrototypeEnemy>();actor.Initialize(session,d);host.AddComponent<AlphaBossController>().Initialize(session,actor);return true;
        }
    }
}
