/*
 * Defines a fused bomb that rolls and bounces under 2D physics and blinks as its fuse burns. It
 * explodes in the block world when the fuse runs out or when its health is lost. Create builds the
 * bomb from an AlphaBossBombState and keeps that object, counting its Remaining down each physics
 * step. Capture builds a fresh state from the live body for saving.
 */
using System;
using UnityEngine;

namespace Syvotix
{
    [Serializable]
    public sealed class AlphaBossBombState
    {
        public string Id;
        public Vector2 Position;
        public Vector2 Velocity;
        public float Remaining;
        public float Health;
    }

    public sealed class AlphaBossBomb : PrototypeActor
    {
        private Syvotix.World.BlockWorld world;
        private AlphaBossBombState state;
        private Rigidbody2D body;
        private SpriteRenderer visual;
        private PhysicsMaterial2D surface;
        private bool exploded;

        public static AlphaBossBomb Create(Syvotix.World.BlockWorld world, AlphaBossBombState state)
        {
            // Returns null for a spent fuse, no health, or a spawn circle overlapping any solid
            // collider, so callers must check the result.
            if (!world || state == null || state.Remaining <= 0f || state.Health <= 0f) return null;
            foreach (Collider2D hit in Physics2D.OverlapCircleAll(state.Position, 0.19f))
            {
                if (!hit.isTrigger) return null;
            }
            GameObject host = new GameObject("Fused rolling boss bomb " + state.Id);
            host.transform.SetParent(world.transform);
            host.transform.position = state.Position;
            AlphaBossBomb actor = host.AddComponent<AlphaBossBomb>();
            actor.world = world; actor.state = state;
            actor.body = host.AddComponent<Rigidbody2D>();
            actor.Body = actor.body;
            actor.Health = state.Health;
            actor.body.mass = 0.50f;
            actor.body.gravityScale = 10f / 11f;
            actor.body.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            // Saved or thrown velocity is applied directly, so a restored bomb keeps rolling as it
            // was.
            actor.body.linearVelocity = state.Velocity;
            CircleCollider2D circle = host.AddComponent<CircleCollider2D>();
            circle.radius = 0.19f;
            // Each bomb owns its own physics material, which OnDestroy releases.
            actor.surface = new PhysicsMaterial2D("Finite bomb bounce") { friction = 0.25f, bounciness = 0.55f };
            circle.sharedMaterial = actor.surface;
            actor.visual = host.AddComponent<SpriteRenderer>();
            actor.visual.sprite = Syvotix.Art.NativeProjectilePixels.Get(true, false);
            actor.visual.sortingOrder = 8;
            return actor;
        }

        private void FixedUpdate()
        {
            if (exploded) return;
            state.Remaining -= Time.fixedDeltaTime;
            if (state.Remaining <= 0f) { Detonate(); return; }
            // Blinks every 0.2 s of fuse: with 1.05 s left, Repeat gives 0.05 and the bomb shows
            // yellow; with 1.15 s left it gives 0.15 and shows red.
            visual.color = Mathf.Repeat(state.Remaining, 0.2f) < 0.1f ? Color.yellow : Color.red;
        }

        protected override void Die()
        {
            // Dying from damage and the fuse running out both reach Detonate, and the exploded
            // flag lets only the first one explode.
            if (exploded) return;
            Alive = false;
            Detonate();
        }

        private void Detonate()
        {
            if (exploded) return;
            exploded = true;
            world.Explode(body.position, 1.2f, 2f, 70f, 6f);
            PrototypeCombatVisuals.PixelBurst(body.position, Color.yellow, 14, 5f);
            Destroy(gameObject);
        }
        public AlphaBossBombState Capture()
        {
            return new AlphaBossBombState
            {
                Id = state.Id,
                Position = body.position,
                Velocity = body.linearVelocity,
                Remaining = state.Remaining,
                Health = Health
            };
        }
        private void OnDestroy(){if(surface)Destroy(surface);}
    }
}
