/*
 * Serializable records for one hero mission snapshot, covering heroes, enemies and shared
 * equipment.
 */
using System;
using UnityEngine;
using Syvotix.Progression;
namespace Syvotix
{
    [Serializable] public sealed class HeroMissionActorState{public int Slot;public string HeroId;public Vector2 Position,Velocity;public float Health;public int[] Charges;public int[] Armor;public HeroMissionNativeState Native;}        
    [Serializable] public sealed class HeroMissionEnemyState{public string Id,CatalogId;public EnemyArchetype Archetype;public Vector2 Position,Velocity;public float Health,Armor;public MvpEnemyActionState Brain;public PortalMonsterActionState060 PortalAction;
        /// <summary>
        /// Portal state counts as absent when PortalAction is null or every field still holds its
        /// default, since &amp;&amp; binds tighter than ||.
        /// </summary>
        bool AbsentPortalState060()=>PortalAction==null||string.IsNullOrEmpty(PortalAction.CatalogId)&&PortalAction.Phase==0&&PortalAction.Ammunition==0&&PortalAction.Remaining==0f&&!PortalAction.HitSpent&&PortalAction.Anchor.x==0f&&PortalAction.Anchor.y==0f&&PortalAction.LockedAim.x==0f&&PortalAction.LockedAim.y==0f;
        /// <summary>
        /// Version 1 snapshots may not contain the two PM060 portal catalog ids at all. In later
        /// versions, other enemies need absent portal state. Those two need a matching PortalAction
        /// that is valid for the position, map size and resources, with Brain null or empty.
        /// </summary>
        public bool PortalStateValid060(int version,int width,int height)=>version==1?CatalogId!="PM060_ORCHESTRANT"&&CatalogId!="PM060_INTERCOM_HOUND"&&AbsentPortalState060():(CatalogId is not("PM060_ORCHESTRANT"or"PM060_INTERCOM_HOUND")?AbsentPortalState060():PortalAction!=null&&PortalAction.CatalogId==CatalogId&&PortalAction.ValidForPosition(Position,width,height)&&PortalAction.ValidResources(Health,Armor)&&(Brain==null||Brain.IsEmpty()));
        public int PortalPoint=-1;}
    [Serializable] public sealed class HeroMissionEquipmentState{public SharedEquipmentDefinition Definition;public ConquestEquipmentState State;}        
}
