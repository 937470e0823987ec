/*
 * Declares serializable data for shared equipment and two hit regions that attach to a
 * RuntimeSharedEquipment. The weak-point region turns projectile hits into equipment damage tagged
 * as weak-point hits, and it ignores unsourced world damage. The pilot region forwards projectile
 * and world damage to the actor mounted in that equipment, and only while that actor is still
 * mounted in it. Both regions reject hits from an actor riding the same equipment and stop working
 * once the equipment is destroyed.
 */
using Syvotix.Equipment;
using Syvotix.Online;
using Syvotix.World;
using System;
using UnityEngine;

namespace Syvotix
{
	[Serializable]
	public sealed class SharedEquipmentDefinition
	{
		public string Id;
		public string CatalogId;
		public string StyleId;
		public string PaletteId;
		public SharedEquipmentKind Kind;
		public Vector2 Position;
		public int Style;
	}
	[Serializable]
	public sealed class SharedEquipmentSnapshot
	{
		public Vector2 Position;
		public Vector2 Velocity;
		public EquipmentSnapshot State;
		public int Facing;
		public float ShotRemaining;
		public float JumpRemaining;
	}
	public sealed class EquipmentWeakPointRegion : MonoBehaviour,
		IActorProjectileRegion, IWorldTriggerDamageable
	{
		RuntimeSharedEquipment equipment;
		public void Initialize(RuntimeSharedEquipment host)
		{
			equipment = host;
		}
		/// <summary>
		/// Left empty, so only TryHit damages the equipment through this region.
		/// </summary>
		public void ApplyWorldDamage(float damage, Vector2 impulse) { }
		public bool TryHit(PrototypeActor source, float damage, Vector2 impulse)
		{
			if (!equipment || equipment.Destroyed ||
				source && source.MountedEquipment == equipment ||
				!equipment.AcceptsWorldDamage(source))
				return false;
			// A civilian pilot is notified of aggression before the damage is applied.
			if (equipment.Occupant is CivilianPilot pilot)
				pilot.NotifyAggression(source);
			equipment.ApplySourcedEquipmentDamage(
				damage, EquipmentHit.WeakPoint, source);
			return true;
		}
	}

	public sealed class EquipmentPilotRegion : MonoBehaviour,
		IActorProjectileRegion, IWorldTriggerDamageable, IWorldCombatReceiver
	{
		public PrototypeActor Pilot => pilot;
		RuntimeSharedEquipment equipment;
		PrototypeActor pilot;
		public void Initialize(RuntimeSharedEquipment host, PrototypeActor actor)
		{
			equipment = host;
			pilot = actor;
		}
		public bool TryHit(PrototypeActor source, float damage, Vector2 impulse)
		{
			// Valid only while the recorded pilot is alive and still mounted in this equipment.
			if (!equipment || equipment.Destroyed || !pilot || !pilot.Alive ||
				pilot.MountedEquipment != equipment ||
				source && source.MountedEquipment == equipment) return false;
			if (!CombatTeams.CanDamage(source, pilot)) return false;
			if (pilot is CivilianPilot civilian) civilian.NotifyAggression(source);
			// Hero pilots take a fixed 1 damage per hit; other pilots take the full amount.
			pilot.TakeHit(pilot.IsHero ? 1f : damage, impulse, source, true);
			return true;
		}
		public bool AcceptsWorldDamage(IWorldDamageable source)
		{
			return equipment && !equipment.Destroyed && pilot && pilot.Alive &&
				pilot.MountedEquipment == equipment &&
				pilot.AcceptsWorldDamage(source);
		}
		public void ApplySourcedWorldDamage(float damage, Vector2 impulse,
			IWorldDamageable source)
		{
			if (AcceptsWorldDamage(source))
				pilot.ApplySourcedWorldDamage(damage, impulse, source);
		}
		public void ApplyWorldDamage(float damage, Vector2 impulse)
		{
			if (equipment && !equipment.Destroyed && pilot &&
				pilot.Alive && pilot.MountedEquipment == equipment)
				pilot.ApplyWorldDamage(damage, impulse);
		}
	}
}
