/*
 * Places and runs short-lived floor traps that hit the first eligible living actor other than
 * their owner, then vanish. Create enforces a cap of two traps per session and owner, and starts a
 * 0.65 s arming delay and a 7 s lifetime. FixedUpdate and the trigger callback both feed
 * TryContact, which applies team rules and spends the trap. CaptureAll, ClearAll and RestoreAll
 * carry live traps across a world transition, storing timers as time remaining rather than
 * absolute times.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;

namespace Syvotix
{
    /// <summary>
    /// A tiny authored hazard inspired by cable traps: visible, short‑lived and relocatable.
    /// </summary>
    public sealed class AlphaCableTrap : MonoBehaviour, IWorldTriggerDamageable
    {
        PrototypeGameSession session; PrototypeActor owner; float armedAt, expires;
        bool spent, ownerIsEnemy; SpriteRenderer visual; string stableId, ownerId;
        BoxCollider2D contact;
        readonly List<Collider2D> overlaps = new List<Collider2D>(8);
        public bool Armed => !spent && Time.time >= armedAt;
        /// <summary>
        /// Returns null when two traps already exist for this session and owner; a null owner also
        /// counts as an owner, so at most two ownerless traps exist.
        /// </summary>
        public static AlphaCableTrap Create(PrototypeGameSession game, PrototypeActor owner, Vector2 point)
        {
            var existing = 0;
            // FindObjectsByType skips inactive objects by default, so traps deactivated by
            // ClearAll do not count toward the cap.
            foreach (var placed in Object.FindObjectsByType<AlphaCableTrap>(FindObjectsSortMode.None)) if (placed.session == game && placed.owner == owner) existing++;
            if (existing >= 2) return null; // bounded two‑trap economy
            CombatTeams.RegisterAttack(owner);
            var root = new GameObject("Visible finite cable trap"); root.transform.SetParent(game.World.transform); root.transform.position = point;
            var trap = root.AddComponent<AlphaCableTrap>(); trap.session = game; trap.owner = owner; trap.ownerId = owner ? owner.EquipmentUserId : null; trap.ownerIsEnemy = owner is PrototypeEnemy; trap.stableId = System.Guid.NewGuid().ToString("N"); trap.armedAt = Time.time + .65f; trap.expires = Time.time + 7f;
            var c = root.AddComponent<BoxCollider2D>(); c.isTrigger = true; c.size = new Vector2(1f, .35f); trap.contact = c;
            trap.visual = root.AddComponent<SpriteRenderer>(); trap.visual.sprite = CombatPixelArt.Warning(); trap.visual.sortingOrder = 8;
            return trap;
        }
        void Update()
        {
            if (Time.time >= expires) { Destroy(gameObject); return; }
            // Before arming, the colour ping-pongs between white and yellow, one full cycle every
            // 0.4 s; once armed it holds a steady tan.
            if (visual) visual.color = Armed ? new Color(.8f, .65f, .35f) : Color.Lerp(Color.white, Color.yellow, Mathf.PingPong(Time.time * 5, 1));
        }
        void FixedUpdate()
        {
            if (!session || !session.Playing || !Armed || !contact) return;
            // Polls actors already standing inside the box, including any that were there before
            // arming; trigger colliders are ignored.
            contact.Overlap(new ContactFilter2D { useTriggers = false }, overlaps);
            // Stops after the first hit, so one trap damages at most one actor.
            foreach (var other in overlaps) { TryContact(other); if (spent) return; }
        }
        void OnTriggerStay2D(Collider2D other) => TryContact(other);
        void TryContact(Collider2D other)
        {
            if (!session || !session.Playing || !Armed || !other) return;
            // The owner is excluded by reference and by equipment user id, so a restored trap
            // still spares the same user when it is bound to another actor instance or to none.
            var actor = other.GetComponentInParent<PrototypeActor>(); if (!actor || actor == owner || (!string.IsNullOrEmpty(ownerId) && actor.EquipmentUserId == ownerId) || !actor.Alive) return;
            // In a local match team rules decide; otherwise an enemy-owned trap only hits heroes,
            // and any other trap hits every eligible actor.
            if (session.IsLocalMatchActive ? !CombatTeams.CanDamage(owner, actor) : ownerIsEnemy && !actor.IsHero) return;
            // Deals 1 damage with an upward push of 3; the owner is credited as attacker only in a
            // local match.
            CombatTeams.RegisterAttack(owner); spent = true; actor.TakeHit(1, Vector2.up * 3, session.IsLocalMatchActive ? owner : null, false); Destroy(gameObject);
        }
        /// <summary>
        /// Any positive world damage destroys the trap without triggering it.
        /// </summary>
        public void ApplyWorldDamage(float damage, Vector2 impulse) { if (damage <= 0f) return; spent = true; Destroy(gameObject); }

        // A world transition must not strand authority or continue hurting after the scene is discarded.
        public static AlphaCableTrapSnapshot[] CaptureAll(PrototypeGameSession game)
        {
            var result = new List<AlphaCableTrapSnapshot>();
            var now = Time.time;
            foreach (var trap in Object.FindObjectsByType<AlphaCableTrap>(FindObjectsSortMode.None))
            {
                // Traps already deactivated by ClearAll are left out.
                if (trap.session != game || !trap.gameObject.activeSelf) continue;
                result.Add(new AlphaCableTrapSnapshot
                {
                    Id = trap.stableId,
                    OwnerEquipmentUserId = trap.ownerId,
                    Position = trap.transform.position,
                    ArmRemaining = Mathf.Max(0, trap.armedAt - now),
                    ExpiryRemaining = Mathf.Max(0, trap.expires - now),
                    Spent = trap.spent,
                    OwnerIsEnemy = trap.ownerIsEnemy
                });
            }
            return result.ToArray();
        }
        public static void ClearAll(PrototypeGameSession game)
        {
            foreach (var trap in Object.FindObjectsByType<AlphaCableTrap>(FindObjectsSortMode.None))
                if (trap.session == game) { trap.gameObject.SetActive(false); Object.Destroy(trap.gameObject); }
        }
        public static void RestoreAll(PrototypeGameSession game, AlphaCableTrapSnapshot[] states)
        {
            ClearAll(game);
            if (states == null) return;
            var seen = new HashSet<string>();
            for (var i = 0; i < states.Length; i++)
            {
                var state = states[i];
                // Spent, expired, id-less and repeated-id entries are skipped, so each id is
                // restored at most once.
                if (state == null || state.Spent || state.ExpiryRemaining <= 0 || string.IsNullOrEmpty(state.Id) || !seen.Add(state.Id)) continue;
                PrototypeActor owner = null;
                foreach (var actor in PrototypeActor.All) if (actor && actor.EquipmentUserId == state.OwnerEquipmentUserId) { owner = actor; break; }
                // If no actor has the stored id, the owner is null; Create's two-trap cap can
                // still drop entries, and the trap is then skipped.
                var trap = Create(game, owner, state.Position);
                if (!trap) continue;
                trap.stableId = state.Id; trap.ownerId = state.OwnerEquipmentUserId; trap.ownerIsEnemy = state.OwnerIsEnemy;
                trap.armedAt = Time.time + Mathf.Max(0, state.ArmRemaining);
                // The restored lifetime never exceeds 7 s; for example, arm 0.2 and expiry 3 give
                // arming at now+0.2 and removal at now+3.
                trap.expires = Time.time + Mathf.Min(7f, state.ExpiryRemaining);
            }
        }
    }
}
