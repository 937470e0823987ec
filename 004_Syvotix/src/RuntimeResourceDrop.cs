/*
 * Turns a resource ledger record into a small physical body that does not collide with actors and
 * can be claimed by a nearby living actor with a clear line of sight. Each drop sits in a static
 * list while enabled, so actors created later can be excluded from colliding with every drop.
 * Update moves drops that fall below y = -8 to the session's recovery point. After a 0.12 s delay
 * it offers the drop to each actor under the session until one claims it. Capture writes the
 * body's position and velocity back into the record.
 */
using Syvotix.Art;
using Syvotix.Progression;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
	// A physical stockpile item. The authoritative resource ledger is credited
	// only after an in-range, direct-line body claims it.
	public sealed class RuntimeResourceDrop : MonoBehaviour
	{
		/// <summary>
		/// Holds only enabled drops, kept in sync by OnEnable and OnDisable.
		/// </summary>
		public static readonly List<RuntimeResourceDrop> All = new();
		public MvpResourceDrop Record { get; private set; }

		private PrototypeGameSession session;
		private Rigidbody2D body;
		private BoxCollider2D box;
		private float collectAt;

		public static RuntimeResourceDrop Create(PrototypeGameSession session,
			MvpResourceDrop record)
		{
			var go = new GameObject("Physical " + record.Kind + " " + record.Id);
			go.transform.SetParent(session.transform);
			go.transform.position = record.Position;
			var drop = go.AddComponent<RuntimeResourceDrop>();
			drop.session = session;
			drop.Record = record;
			drop.body = go.AddComponent<Rigidbody2D>();
			drop.body.freezeRotation = true;
			drop.body.collisionDetectionMode =
				CollisionDetectionMode2D.Continuous;
			drop.body.mass = .2f;
			drop.box = go.AddComponent<BoxCollider2D>();
			drop.box.size = new Vector2(.55f, .45f);
			var visual = go.AddComponent<SpriteRenderer>();
			visual.sprite = ResourcePickupPixels.Get(record.Kind, false);
			visual.sortingOrder = 9;
			drop.body.linearVelocity = record.Velocity;
			// No claim is attempted during the first 0.12 s after the drop spawns.
			drop.collectAt = Time.time + .12f;
			// Covers only actors that exist now; actors created later rely on
			// IgnoreActorCollisions.
			drop.IgnoreActors();
			return drop;
		}
		void OnEnable() { All.Add(this); }
		void OnDisable() { All.Remove(this); }

		void IgnoreActors()
		{
			foreach (var unit in PrototypeActor.All)
				if (unit)
					foreach (var bodyCollider in unit
						.GetComponentsInChildren<Collider2D>())
						if (bodyCollider) Physics2D.IgnoreCollision(box,
							bodyCollider, true);
		}
		/// <summary>
		/// Makes every current drop ignore the new actor's colliders.
		/// </summary>
		public static void IgnoreActorCollisions(PrototypeActor actor)
		{
			if (!actor) return;
			foreach (var drop in All)
				if (drop && drop.box)
					foreach (var bodyCollider in actor
						.GetComponentsInChildren<Collider2D>())
						if (bodyCollider) Physics2D.IgnoreCollision(
							drop.box, bodyCollider, true);
		}

		/// <summary>
		/// Any non-trigger hit between the actor and the drop blocks the claim. Hits on the actor's
		/// body, this drop's body, any actor or any drop do not block it.
		/// </summary>
		public bool VisibleTo(PrototypeActor actor)
		{
			if (!actor || !actor.Body || !body) return false;
			var delta = body.position - actor.Body.position;
			foreach (var hit in Physics2D.RaycastAll(actor.Body.position,
				delta.normalized, delta.magnitude))
				if (hit.collider && !hit.collider.isTrigger &&
					hit.rigidbody != actor.Body && hit.rigidbody != body &&
					!hit.collider.GetComponentInParent<PrototypeActor>() &&
					!hit.collider.GetComponentInParent<RuntimeResourceDrop>())
					return false;
			return true;
		}
		public bool TryClaim(PrototypeActor actor)
		{
			// The actor must be within 1.1 units of the drop and parented under this session.
			if (!session || !actor || !actor.Alive || !actor.Body ||
				!actor.transform.IsChildOf(session.transform) ||
				Vector2.Distance(actor.Body.position,
					(Vector2)transform.position) > 1.1f || !VisibleTo(actor))
				return false;
			// Captured first, so the session sees the drop's current position and velocity.
			Capture();
			if (!session.TryCollectBuildResource(actor, Record)) return false;
			// Deactivating first removes the drop from All at once through OnDisable, because
			// Destroy takes effect later.
			gameObject.SetActive(false);
			Destroy(gameObject);
			session.PlaySfx("pickup");
			return true;
		}
		public void Capture()
		{
			if (body && Record != null)
			{
				Record.Position = body.position;
				Record.Velocity = body.linearVelocity;
			}
		}
		void Update()
		{
			if (!session || !session.Playing || Record == null) return;
			if (body.position.y < -8f)
			{
				body.position = session.ResourceRecoveryPoint;
				body.linearVelocity = Vector2.zero;
			}
			if (Time.time < collectAt) return;
			// Loops over a copy rather than the live actor list and stops after the first
			// successful claim.
			var actors = PrototypeActor.All.ToArray();
			foreach (var actor in actors)
				if (actor && actor.Alive &&
					actor.transform.IsChildOf(session.transform) &&
					TryClaim(actor)) break;
		}
	}
}
