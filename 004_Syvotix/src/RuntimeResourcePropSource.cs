/*
 * Watches a piece of scenery through a health-reading delegate and reports its health to the
 * session each LateUpdate and when the object is disabled. The first reading of zero or less
 * stores the object's position in the source and reports it destroyed. The paid flag ensures that
 * happens only once.
 */
using System;
using UnityEngine;

namespace Syvotix
{
	// Records authored scenery that is destroyed by any ordinary world action.
	public sealed class RuntimeResourcePropSource : MonoBehaviour
	{
		PrototypeGameSession session;
		ResourceSource source;
		Func<float> read;
		bool paid;

		public void Initialize(PrototypeGameSession owner,
			ResourceSource definition, Func<float> health)
		{
			session = owner;
			source = definition;
			read = health;
		}
		public void Check()
		{
			if (paid || !session || !session.gameObject.activeInHierarchy ||
				read == null) return;
			float health;
			// Negative readings are clamped to 0. If the delegate touches a destroyed Unity
			// object, this check is skipped.
			try { health = Mathf.Max(0f, read()); }
			catch (MissingReferenceException) { return; }

			session.NotifyBuildResourceSourceHealth(source.Id, health);
			if (health > 0f) return;
			paid = true;
			source.Position = transform.position;
			session.NotifyBuildResourceSourceDestroyed(source);
		}
		void LateUpdate() { Check(); }
		void OnDisable() { Check(); }
	}
}
