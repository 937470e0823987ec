/*
 * Slows and ends a supply drop's descent. Initialize stores the terrain and body, sets a 15-second
 * expiry and builds canopy and cord boxes as a child object. FixedUpdate caps the fall speed at 4
 * and removes the canopy and the component once the drop expires or a solid surface lies below.
 */
using System.Linq;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeSupplyParachute : MonoBehaviour
    {
        private BlockWorld world;
        private Rigidbody2D body;
        private GameObject canopy;
        private float expireAt;
        public void Initialize(BlockWorld terrain)
        {
            world = terrain; body = GetComponent<Rigidbody2D>();
            expireAt = Time.time + 15;
            canopy = new GameObject("Supply parachute");
            canopy.transform.SetParent(transform, false);
            PrototypeVisuals.Box(canopy.transform, "Canopy", new Vector2(1.4f, .3f),
                new Color(.8f, .78f, .6f), Vector2.up * 1.7f, 18);
            PrototypeVisuals.Box(canopy.transform, "Cord", new Vector2(.06f, 1.4f),
                new Color(.55f, .5f, .4f), Vector2.up * .9f, 17);
        }
        private void FixedUpdate()
        {
            // If the body or terrain is gone, only this component is removed and the canopy stays
            // in place.
            if (!body || !world) { Destroy(this); return; }
            // Only downward speed is clamped, and horizontal velocity is kept.
            if (body.linearVelocity.y < -4) body.linearVelocity = new Vector2(body.linearVelocity.x, -4);
            // The ray looks 2.5 units down and ignores the drop's own rigidbody, triggers and
            // anything under a PrototypeActor, so passing over a player does not count as landing.
            var landed = Time.time > expireAt || Physics2D.RaycastAll(body.position, Vector2.down,
                2.5f).Any(h => h.collider.attachedRigidbody != body && !h.collider.isTrigger &&
                    h.collider.GetComponentInParent<PrototypeActor>() == null);
            if (landed)
            {
                if (canopy) Destroy(canopy);
                Destroy(this);
            }
        }
    }
}
