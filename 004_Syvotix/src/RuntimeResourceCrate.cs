/*
 * Spawns a destructible crate under the session at a resource source's position, with health from
 * 0 to 45. ApplyWorldDamage reports each new health value to the session and tints the sprite
 * darker as health falls. At zero it reports the source destroyed, then hides the crate through
 * MarkDestroyed and plays break effects. RestoreHealth sets health directly and does not notify
 * the session.
 */
using Syvotix.Art;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
	public sealed class RuntimeResourceCrate : MonoBehaviour, IWorldDamageable
	{
		/// <summary>
		/// Full health, and the divisor for the tint: at 22.5 health the color is halfway between
		/// the gray-brown and white.
		/// </summary>
		internal const float AuthoredMaximum060 = 45f;
		public float Health { get; private set; } = AuthoredMaximum060;

		private PrototypeGameSession session;
		private ResourceSource source;
		private SpriteRenderer visual;
		private BoxCollider2D box;

		/// <summary>
		/// Null until Create assigns a source.
		/// </summary>
		public string SourceId => source?.Id;
		public static RuntimeResourceCrate Create(PrototypeGameSession session,
			ResourceSource source)
		{
			var go = new GameObject("Finite materials/parts crate");
			go.transform.SetParent(session.transform);
			go.transform.position = source.Position;
			var crate = go.AddComponent<RuntimeResourceCrate>();
			crate.session = session;
			crate.source = source;
			crate.box = go.AddComponent<BoxCollider2D>();
			crate.box.size = new Vector2(.75f, .7f);
			crate.visual = go.AddComponent<SpriteRenderer>();
			crate.visual.sprite = ResourcePickupPixels.Get(
				MvpResourceKind.Materials, true);
			crate.visual.sortingOrder = 3;
			return crate;
		}
		/// <summary>
		/// Keeps the GameObject alive while hiding it and turning off its collision, so
		/// RestoreHealth can bring it back.
		/// </summary>
		public void MarkDestroyed()
		{
			Health = 0f;
			if (box) box.enabled = false;
			if (visual) visual.enabled = false;
		}
		public void RestoreHealth(float health)
		{
			// A value of zero or less keeps the crate hidden and non-colliding, and any positive
			// value turns both back on.
			Health = Mathf.Clamp(health, 0f, AuthoredMaximum060);
			if (box) box.enabled = Health > 0f;
			if (visual)
			{
				visual.enabled = Health > 0f;
				visual.color = Color.Lerp(new Color(.6f, .55f, .5f),
					Color.white, Health / AuthoredMaximum060);
			}
		}
		public void ApplyWorldDamage(float damage, Vector2 impulse)
		{
			// Crates already at zero ignore further damage, so the destroyed notice goes out only
			// once. NaN, infinite, zero and negative damage are also ignored.
			if (Health <= 0f || !float.IsFinite(damage) || damage <= 0f) return;
			Health = Mathf.Max(0f, Health - damage);
			// Reported on every hit, including the one that reaches zero, before the destroyed
			// notice.
			session.NotifyBuildResourceSourceHealth(source.Id, Health);
			if (Health > 0f)
			{
				if (visual)
					visual.color = Color.Lerp(new Color(.6f, .55f, .5f),
						Color.white, Health / AuthoredMaximum060);
				return;
			}
			session.NotifyBuildResourceSourceDestroyed(source);
			MarkDestroyed();
			session.PlaySfx("wood_break");
			PrototypeCombatVisuals.PixelBurst(transform.position,
				new Color(.8f, .5f, .22f), 8, 4f);
		}
	}
}
