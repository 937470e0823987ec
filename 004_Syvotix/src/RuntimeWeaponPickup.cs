/*
 * Manages weapon pickups that lie in the world or are held by an actor. Each pickup wraps a
 * WeaponPickupState that tracks owner id, ammo and timers. A static registry of enabled pickups
 * supports three lookups: HeldBy finds an actor's weapon, TryPickup takes the nearest free visible
 * one, and Fire launches projectiles from the held one. Claiming turns off physics and collision,
 * and Update then pins the pickup to its owner each frame. Dropping turns them back on and tosses
 * the weapon. Checkpoints use Capture and Restore, followed by RestoreOwner with the live actors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.Art;
using Syvotix.Online;
using Syvotix.World;

namespace Syvotix
{
	public sealed class RuntimeWeaponPickup : MonoBehaviour
	{
		/// <summary>
		/// Cleared at subsystem registration so entries are not carried over between runs when
		/// static state survives.
		/// </summary>
		public static readonly List<RuntimeWeaponPickup> All = new List<RuntimeWeaponPickup>();
		/// <summary>
		/// Set by Restore and used once by RestoreOwner.
		/// </summary>
		private string restoredOwnerId;
		private BlockWorld world;
		private Rigidbody2D body;
		private BoxCollider2D box;
		private SpriteRenderer visual;
		/// <summary>
		/// Time until which a non-hero owner keeps the weapon in its aimed pose after firing.
		/// </summary>
		private float shownUntil;
		private PrototypeGameSession session;

		public WeaponPickupState State { get; private set; }
		public string Id { get; private set; }
		public PrototypeActor Owner { get; private set; }

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
		private static void Reset() => All.Clear();
		private void OnEnable() { All.Add(this); }
		private void OnDisable()
		{
			All.Remove(this);
			// Frees the state's owner id when the pickup is disabled or destroyed while held.
			if (State != null && Owner) State.Release(Owner.EquipmentUserId);
			Owner = null;
		}

		public static RuntimeWeaponPickup Create(BlockWorld world,
			Transform parent, PickupWeaponKind kind, Vector2 position,
			string id = null)
		{
			var go = new GameObject("Weapon pickup " + kind);
			go.transform.SetParent(parent, false);
			go.transform.position = position;
			var pickup = go.AddComponent<RuntimeWeaponPickup>();
			pickup.world = world;
			pickup.session = go.GetComponentInParent<PrototypeGameSession>();
			// Gets a random 32-hex-character id when none is given; Restore may replace it.
			pickup.Id = id ?? Guid.NewGuid().ToString("N");
			pickup.State = new WeaponPickupState(kind);
			pickup.body = go.AddComponent<Rigidbody2D>();
			pickup.body.freezeRotation = true;
			pickup.body.collisionDetectionMode =
				CollisionDetectionMode2D.Continuous;
			pickup.box = go.AddComponent<BoxCollider2D>();
			pickup.box.size = new Vector2(.7f, .35f);
			// Ignores only actors that exist now; later actors need IgnoreActorCollisions.
			pickup.IgnoreExistingActors();
			pickup.visual = go.AddComponent<SpriteRenderer>();
			pickup.visual.sprite = LootWeaponPixels.Get(kind);
			pickup.visual.sortingOrder = 9;
			return pickup;
		}

		public static void IgnoreActorCollisions(PrototypeActor actor)
		{
			if (!actor) return;
			foreach (var pickup in All)
				if (pickup && pickup.box) pickup.IgnoreActor(actor);
		}
		private void IgnoreExistingActors()
		{
			foreach (var actor in PrototypeActor.All)
				if (actor) IgnoreActor(actor);
		}
		private void IgnoreActor(PrototypeActor actor)
		{
			foreach (var bodyCollider in actor.GetComponentsInChildren<Collider2D>())
				if (bodyCollider && box && bodyCollider != box)
					Physics2D.IgnoreCollision(box, bodyCollider, true);
		}

		public static RuntimeWeaponPickup HeldBy(PrototypeActor actor)
		{
			foreach (var pickup in All)
				if (pickup && pickup.Owner == actor && actor) return pickup;
			return null;
		}
		public static PickupWeaponStatus GetStatus(PrototypeActor actor)
		{
			var pickup = HeldBy(actor);
			// Ticks first so the status reflects timers at the current time. With no held pickup,
			// the status gets a null state.
			pickup?.State.Tick(Time.time);
			return new PickupWeaponStatus(pickup ? pickup.State : null, Time.time);
		}

		public static bool TryPickup(PrototypeActor actor)
		{
			if (!actor || !actor.Alive || actor.MountedEquipment) return false;
			RuntimeWeaponPickup best = null;
			// Starting at 1.35 caps the range, and only strictly closer candidates replace the
			// best. With visible pickups at 0.9 and 0.6, the one at 0.6 wins.
			var bestDistance = 1.35f;
			foreach (var pickup in All)
			{
				// Skips pickups held either by component owner or by state owner id.
				if (!pickup || pickup.Owner || pickup.State.OwnerId != null) continue;
				var distance = Vector2.Distance(
					actor.Body.position, pickup.transform.position);
				if (distance >= bestDistance || !pickup.VisibleTo(actor)) continue;
				best = pickup;
				bestDistance = distance;
			}
			return best && best.TryClaim(actor);
		}

		private bool VisibleTo(PrototypeActor actor)
		{
			// Like the drop check, except blockers also exclude colliders for which
			// ActorQueryIgnores returns true. Other pickups' bodies still block.
			var delta = (Vector2)transform.position - actor.Body.position;
			var hits = Physics2D.RaycastAll(actor.Body.position, delta.normalized,
				delta.magnitude);
			foreach (var hit in hits)
				if (!hit.collider.isTrigger &&
					hit.collider.attachedRigidbody != actor.Body &&
					hit.collider.attachedRigidbody != body &&
					!hit.collider.GetComponentInParent<PrototypeActor>() &&
					!RuntimeAIItemDecisions.ActorQueryIgnores(actor, hit.collider))
					return false;
			return true;
		}

		public bool TryClaim(PrototypeActor actor)
		{
			// An actor riding non-wearable equipment cannot claim; wearable equipment allows it.
			if (!actor || !actor.Alive ||
				actor.MountedEquipment && !actor.MountedEquipment.Profile.Wearable ||
				Owner || Vector2.Distance(actor.Body.position,
					(Vector2)transform.position) > 1.35f || !VisibleTo(actor) ||
				!State.TryClaim(actor.EquipmentUserId)) return false;
			// Drops whatever the actor already holds after this state claim succeeds, so the actor
			// ends up holding only this pickup.
			TryDrop(actor);
			Owner = actor;
			// While held, the pickup has no physics or collider, and Update positions it.
			body.simulated = false;
			box.enabled = false;
			if (actor is PrototypeHeroController hero)
				session?.HeroEquipmentPicked(hero, this);
			session?.PlaySfx("pickup");
			session?.NotifyLocalAnnouncerPickup(actor, this);
			return true;
		}

		public static bool TryDrop(PrototypeActor actor)
		{
			var pickup = HeldBy(actor);
			if (!pickup) return false;
			if (actor is PrototypeHeroController hero)
				pickup.session?.HeroEquipmentDropped(hero, pickup);
			pickup.State.Release(actor.EquipmentUserId);
			pickup.Owner = null;
			pickup.body.simulated = true;
			pickup.box.enabled = true;
			// Reapplies collision ignores for actors, including any created while the weapon was
			// held.
			pickup.IgnoreExistingActors();
			pickup.transform.position = actor.Body.position + Vector2.up * .2f;
			// Thrown with the actor's velocity plus (facing × 2, 3). A still hero facing left
			// throws at (-2, 3); non-heroes always add +2 on x.
			pickup.body.linearVelocity = actor.Body.linearVelocity +
				new Vector2(actor is PrototypeHeroController h ? h.Facing * 2 : 2, 3);
			pickup.visual.enabled = true;
			pickup.visual.transform.rotation = Quaternion.identity;
			pickup.session?.PlaySfx("drop");
			return true;
		}

		Vector2 lastAim = Vector2.right;
		/// <summary>
		/// Releases and destroys the pickup without the drop sound or the HeroEquipmentDropped
		/// notice.
		/// </summary>
		public bool StashForHeroSwitch(PrototypeHeroController hero)
		{
			if (!hero || Owner != hero) return false;
			State.Release(hero.EquipmentUserId);
			Owner = null;
			gameObject.SetActive(false);
			Destroy(gameObject);
			return true;
		}
		public static void DropOnDeath(PrototypeActor actor) => TryDrop(actor);

		public static bool Fire(PrototypeActor actor, int facing)
		{
			// Zero facing counts as right.
			return Fire(actor, Vector2.right * (facing < 0 ? -1 : 1));
		}

		public static bool Fire(PrototypeActor actor, Vector2 aim)
		{
			var pickup = HeldBy(actor);
			// Fails if the actor holds no pickup, is dead, rides non-wearable equipment, or the
			// state refuses the shot.
			if (!pickup || !actor.Alive ||
				actor.MountedEquipment && !actor.MountedEquipment.Profile.Wearable ||
				!pickup.State.TryFire(actor.EquipmentUserId, Time.time)) return false;
			CombatTeams.RegisterAttack(actor);
			aim = FreeAim.Normalize(aim, 1);
			pickup.lastAim = aim;
			var kind = pickup.State.Kind;
			int count = kind == PickupWeaponKind.AirBurst ? 3 :
				kind == PickupWeaponKind.Shotgun ? 5 : 1;
			// Damage is looked up by the integer value of the kind.
			int damageByKind = new[] { 32, 22, 18, 75, 45, 30 }[(int)kind];
			for (var i = 0; i < count; i++)
			{
				// Spreads pellets evenly around zero. Shotgun: (i − 2) × 2.1 gives −4.2, −2.1, 0,
				// 2.1, 4.2. Air burst: (i − 1) × 3 gives −3, 0, 3.
				var spread = (i - (count - 1) * .5f) *
					(kind == PickupWeaponKind.Shotgun ? 2.1f : 3f);
				var projectile = PrototypeProjectile.Launch(
					pickup.world, actor,
					FreeAim.Muzzle(actor.Body.position, aim, 0.62f),
					aim * (kind ==
						PickupWeaponKind.GrenadeLauncher ? 12 : 26) +
						FreeAim.Spread(aim, spread), Color.white,
					damageByKind, kind == PickupWeaponKind.Shotgun ?
						.35f : 1.8f, kind == PickupWeaponKind.GrenadeLauncher,
					false, kind == PickupWeaponKind.GrenadeLauncher ? 2.1f : 0f);
				if (kind == PickupWeaponKind.DuckShooter ||
					kind == PickupWeaponKind.AirBurst)
					projectile.SetVisual(
						LootWeaponPixels.Projectile(kind));
			}
			pickup.session?.ItemWeaponFired(actor,
				FreeAim.Muzzle(actor.Body.position, aim, 0.62f), aim,
				kind == PickupWeaponKind.GrenadeLauncher ? 1.1f :
				kind == PickupWeaponKind.Shotgun ? .8f : .4f);
			pickup.session?.EmitOnlineAudio(
				OnlineAudioKind.Shot, actor,
				(ushort)(kind == PickupWeaponKind.AirBurst ? 10 :
					kind == PickupWeaponKind.DuckShooter ? 9 :
					kind == PickupWeaponKind.Shotgun ? 8 : 7));
			// Keeps a non-hero owner's weapon aimed for 0.2 s after the shot.
			pickup.shownUntil = Time.time + .2f;
			pickup.session?.PlaySfx(kind == PickupWeaponKind.AirBurst ? "air_burst" :
				kind == PickupWeaponKind.DuckShooter ? "duck" :
				kind == PickupWeaponKind.Shotgun ? "shotgun" : "primary");
			// Plays the reload sound when this shot left the state reloading.
			if (pickup.State.ReloadUntil > Time.time)
				pickup.session?.PlaySfx("reload");
			if (actor is PrototypeHeroController hero)
				pickup.session?.ObserveHeroEquipment(hero, pickup);
			return true;
		}

		private void Update()
		{
			if (State == null) return;
			State.Tick(Time.time);
			if (Owner is PrototypeHeroController observed)
				session?.ObserveHeroEquipment(observed, this);
			// A dead owner drops the weapon, and the rest of this frame is skipped.
			if (Owner && !Owner.Alive)
			{
				TryDrop(Owner);
				return;
			}
			// Clears a state owner id that has no matching component owner.
			if (!Owner && State.OwnerId != null) State.Release(State.OwnerId);
			if (Owner)
			{
				// Hidden while the owner rides non-wearable equipment.
				visual.enabled = !Owner.MountedEquipment ||
					Owner.MountedEquipment.Profile.Wearable;
				var facing = Owner is PrototypeHeroController hero ? hero.Facing :
					Owner is PrototypeEnemy enemy ? enemy.Facing :
					Owner is CivilianPilot civilian ? civilian.Facing : 1;
				// Heroes use their live aim; other owners reuse the direction of their last shot.
				var aim = Owner is PrototypeHeroController currentHero ?
					currentHero.AimDirection : lastAim;
				var active = Owner is PrototypeHeroController ||
					Time.time < shownUntil;
				// When active, the weapon sits 0.4 along the aim, rotated to the aim angle.
				// Otherwise it hangs at (-0.25 × facing, 0.05) from the body, turned 90° and
				// flipped when facing left.
				transform.position = active ?
					FreeAim.Muzzle(Owner.Body.position, aim, .4f) :
					Owner.Body.position +
						new Vector2(facing * -.25f, .05f);
				visual.flipX = !active && facing < 0;
				transform.rotation = Quaternion.Euler(0, 0,
					active ? Mathf.Atan2(aim.y, aim.x) *
						Mathf.Rad2Deg : 90);
			}
		}

		/// <summary>
		/// Timers are stored as time remaining so Restore can rebase them on the current time.
		/// </summary>
		public WeaponPickupSnapshot Capture() => new WeaponPickupSnapshot
		{
			Id = Id, Kind = State.Kind, OwnerId = State.OwnerId,
			Magazine = State.Magazine, Reserve = State.Reserve,
			ReloadRemaining = Mathf.Max(0, State.ReloadUntil - Time.time),
			ShotRemaining = Mathf.Max(0, State.ShotUntil - Time.time),
			Position = transform.position, Velocity = body.linearVelocity
		};
		public void RestoreOwner(IEnumerable<PrototypeActor> actors)
		{
			// Attaches to the first living actor with the saved id who holds nothing. The id is
			// cleared whether or not a match is found.
			if (string.IsNullOrEmpty(restoredOwnerId)) return;
			foreach (var actor in actors)
				if (actor && actor.Alive &&
					actor.EquipmentUserId == restoredOwnerId &&
					HeldBy(actor) == null && State.TryClaim(restoredOwnerId))
				{
					Owner = actor;
					body.simulated = false;
					box.enabled = false;
					visual.enabled = !actor.MountedEquipment ||
						actor.MountedEquipment.Profile.Wearable;
					if (actor is PrototypeHeroController hero)
						session?.HeroEquipmentPicked(hero, this);
					break;
				}
			restoredOwnerId = null;
		}

		// A fresh scene's stable reset layout must be superseded by the checkpoint's
		// exact ID, magazine, reserve, timing, motion, and active/free state.
		public void Restore(WeaponPickupSnapshot s)
		{
			// Only a snapshot of the same weapon kind is applied.
			if (s == null || s.Kind != State.Kind) return;
			// Starts from a free, simulated state; any owner comes back only through RestoreOwner.
			if (State.OwnerId != null) State.Release(State.OwnerId);
			Owner = null;
			body.simulated = true;
			box.enabled = true;
			IgnoreExistingActors();
			visual.enabled = true;
			visual.transform.rotation = Quaternion.identity;
			Id = s.Id;
			restoredOwnerId = s.OwnerId;
			State.Restore(s.Magazine, s.Reserve, s.ReloadRemaining,
				s.ShotRemaining, Time.time);
			body.position = s.Position;
			transform.position = s.Position;
			body.linearVelocity = s.Velocity;
		}
	}
}
