/*
 * A boss state machine that loops Approach, Telegraph, Action and Recovery in FixedUpdate, cycling
 * through a jump slam, a three-shot volley and a wrench slam. Initialize must run first, because
 * it stores the session that FixedUpdate and the difficulty multipliers read. FixedUpdate keeps
 * the boss within 8 units of its spawn x and resets it home when it falls below y = -5. LateUpdate
 * picks sprite frames and the weapon pose from the phase and velocity. Damage is cut to 35%
 * outside Recovery, and death notifies the session.
 */
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class PrototypeBoss : PrototypeActor
    {
        private enum Phase { Approach, Telegraph, Action, Recovery }

        private readonly Color baseColor = new(0.7f, 0.18f, 0.22f);
        private PrototypeGameSession session;
        private Vector2 home;
        private Phase phase = Phase.Approach;
        private float phaseUntil;
        /// <summary>
        /// Index of the next attack, 0 jump, 1 volley, 2 wrench, advanced when Recovery ends.
        /// </summary>
        private int attack;
        /// <summary>
        /// Cleared on jump launch and set on landing, so one jump slams only once.
        /// </summary>
        private bool landed;
        private SpriteRenderer weapon, warning;
        private int direction = -1;
        public bool Vulnerable => phase == Phase.Recovery;
        /// <summary>
        /// Reused buffer; GetContacts fills at most these 8 entries each step.
        /// </summary>
        private readonly ContactPoint2D[] groundContacts = new ContactPoint2D[8];
        private Syvotix.Progression.MvpDifficultyProfile Pressure => session.EffectiveDifficultyProfile;

        /// <summary>
        /// Health 250 replaces the base default of 1. Everything CreateBody made except the torso
        /// sprite, plus the motion component, is destroyed, so the boss is drawn by one sprite plus
        /// the weapon and warning added here. The first approach lasts 1.5 seconds times
        /// RecoveryMultiplier.
        /// </summary>
        public void Initialize(PrototypeGameSession game)
        {
            session = game; home = transform.position; Health = 250;
            CreateBody(baseColor, 1.3f, 1.8f); Body.mass = 3;
            var motion = GetComponent<PrototypeActorMotion>();
            if (motion) { motion.enabled = false; Object.Destroy(motion); }
            foreach (var sprite in GetComponentsInChildren<SpriteRenderer>())
                if (sprite != torso) { sprite.enabled = false; Object.Destroy(sprite.gameObject); }
            torso.transform.localScale = Vector3.one;
            torso.transform.localPosition = Vector3.zero;
            torso.sprite = CombatPixelArt.Enemy(2, 0); torso.color = Color.white;
            var weaponObject = new GameObject("Inspector pixel wrench");
            weaponObject.transform.SetParent(transform, false);
            weapon = weaponObject.AddComponent<SpriteRenderer>();
            weapon.sprite = CombatPixelArt.Weapon(0);
            weapon.sortingOrder = 7;
            var warningObject = new GameObject("Attack warning");
            warningObject.transform.SetParent(transform, false);
            warning = warningObject.AddComponent<SpriteRenderer>();
            warning.sprite = CombatPixelArt.Warning(); warning.sortingOrder = 12;
            phase = Phase.Approach;
            phaseUntil = Time.time + 1.5f * Pressure.RecoveryMultiplier;
        }

        private void LateUpdate()
        {
            if (!Alive || !torso || !Body) return;
            // Sprite state: Telegraph 2, Recovery 5, vertical speed above 2 gives 6, horizontal
            // above 0.2 gives 1, otherwise 0.
            int state = phase == Phase.Telegraph ? 2 : phase == Phase.Recovery ? 5 :
                Mathf.Abs(Body.linearVelocity.y) > 2 ? 6 : Mathf.Abs(Body.linearVelocity.x) > 0.2f ? 1 : 0;
            // The frame index cycles 0 to 7, stepping every 0.08 seconds, so a full loop takes
            // 0.64 seconds.
            torso.sprite = CombatPixelArt.Enemy(2, state, Mathf.FloorToInt(Time.time / 0.08f) & 7);
            torso.flipX = direction < 0; torso.color = Color.white;
            weapon.flipX = direction < 0;
            weapon.transform.localPosition = new Vector3(direction * 0.8f, state == 2 ? 0.7f : 0, 0);
            weapon.transform.localRotation = Quaternion.Euler(0, 0,
                state == 2 ? direction * 45 : phase == Phase.Action ? direction * -70 : 0);
            warning.enabled = phase == Phase.Telegraph;
            warning.transform.localPosition = new Vector3(0, 1.1f, 0);
        }

        private void FixedUpdate()
        {
            if (session == null || !session.Playing || !Alive) return;
            Vector2 position = transform.position;
            // Home x 5 gives min max(0.8, -3) = 0.8 and max min(Width - 0.8, 13).
            float min = Mathf.Max(0.8f, home.x - 8), max = Mathf.Min(session.World.Width - 0.8f, home.x + 8);
            if (position.y < -5)
            {
                Body.position = home;
                Body.linearVelocity = Vector2.zero;
                BeginRecovery();
                return;
            }
            if (position.x < min || position.x > max)
            {
                Body.position = new Vector2(Mathf.Clamp(position.x, min, max), position.y);
                Body.linearVelocity = new Vector2(0, Body.linearVelocity.y);
            }
            var target = session.NearestHero(transform.position);
            // Phase logic is skipped with no hero, yet phaseUntil is absolute time, so a deadline
            // may already have passed when a hero reappears.
            if (target == null) { Body.linearVelocity = new Vector2(0, Body.linearVelocity.y); return; }

            if (phase == Phase.Approach)
            {
                direction = target.transform.position.x >= transform.position.x ? 1 : -1;
                float distance = Mathf.Abs(target.transform.position.x - transform.position.x);
                // Walks at 1.8 toward the hero only while more than 2.4 units away horizontally.
                Body.linearVelocity = new Vector2(distance > 2.4f ? direction * 1.8f : 0, Body.linearVelocity.y);
                torso.color = baseColor;
                if (Time.time >= phaseUntil)
                {
                    phase = Phase.Telegraph; phaseUntil = Time.time + 0.9f * Pressure.WindupMultiplier;
                    session.Notify(session.Text(attack == 0 ? "Надзор: прыжок!" : attack == 1 ? "Надзор: огненный залп!" : "Надзор: удар ключом!",
                        attack == 0 ? "Inspector: jump!" : attack == 1 ? "Inspector: fire volley!" : "Inspector: wrench slam!"));
                }
            }
            else if (phase == Phase.Telegraph)
            {
                Body.linearVelocity = new Vector2(0, Body.linearVelocity.y);
                // Flashes between base colour and yellow via sin(12t) as the wind-up cue.
                torso.color = Color.Lerp(baseColor, Color.yellow, 0.5f + 0.5f * Mathf.Sin(Time.time * 12));
                if (Time.time >= phaseUntil) ExecuteAttack();
            }
            else if (phase == Phase.Action)
            {
                if (attack == 0)
                {
                    int contactCount = Body.GetContacts(groundContacts);
                    bool grounded = false;
                    for (var index = 0; index < contactCount; index++)
                        if (groundContacts[index].normal.y > 0.55f) grounded = true;
                    // Ground contact only counts from 0.9 seconds before the deadline, which
                    // ignores contact at takeoff. A jump at t=10 has phaseUntil 11.5, accepts
                    // landing from 10.6 and forces the slam at 11.5.
                    if (!landed && ((grounded && Time.time >= phaseUntil - 0.9f) || Time.time >= phaseUntil))
                    {
                        landed = true;
                        Slam(2.1f);
                        BeginRecovery();
                    }
                }
                else if (Time.time >= phaseUntil) BeginRecovery();
            }
            else
            {
                Body.linearVelocity = new Vector2(0, Body.linearVelocity.y);
                torso.color = new Color(0.45f, 0.8f, 0.5f);
                if (Time.time >= phaseUntil)
                {
                    // Cycles the attacks 0, 1, 2, 0 and sets a shorter approach of 0.8 times
                    // RecoveryMultiplier.
                    attack = (attack + 1) % 3; phase = Phase.Approach; phaseUntil = Time.time + 0.8f * Pressure.RecoveryMultiplier;
                }
            }
        }

        private void ExecuteAttack()
        {
            phase = Phase.Action;
            if (attack == 0)
            {
                landed = false;
                phaseUntil = Time.time + 1.5f;
                // Launches up at 13 and forward at 4 in the facing direction.
                Body.linearVelocity = new Vector2(direction * 4f, 13);
            }
            else if (attack == 1)
            {
                phaseUntil = Time.time + 0.5f;
                // Three shots at horizontal speed 10, with vertical speeds -2, 0 and 2, spawned
                // 0.85 ahead and 0.25 up.
                for (int lane = -1; lane <= 1; lane++)
                    PrototypeProjectile.Launch(session.World, this, (Vector2)transform.position + new Vector2(direction * 0.85f, 0.25f),
                        new Vector2(direction * 10, lane * 2), new Color(1f, 0.35f, 0.08f), 1f, 1.5f, false);
            }
            else
            {
                phaseUntil = Time.time + 0.3f;
                Slam(2.5f);
            }
        }

        /// <summary>
        /// Hits live heroes within the radius for 1 damage through TakeHit with no source, so no
        /// team check applies. It then blasts the world just below the boss. It walks a ToArray
        /// copy of All.
        /// </summary>
        private void Slam(float radius)
        {
            PrototypeCombatVisuals.PixelBurst(transform.position, new Color(1f, 0.65f, 0.2f), 16, 5);
            foreach (var actor in PrototypeActor.All.ToArray())
                if (actor != null && actor.IsHero && actor.Alive && Vector2.Distance(transform.position, actor.transform.position) < radius)
                    actor.TakeHit(1, new Vector2(direction * 6, 6));
            session.World.Explode((Vector2)transform.position + Vector2.down, 1.7f, 1.7f, 80f, 5f, this);
        }

        private void BeginRecovery()
        {
            // Recovery is the only vulnerable phase and lasts 1.8 seconds times
            // RecoveryMultiplier.
            phase = Phase.Recovery; phaseUntil = Time.time + 1.8f * Pressure.RecoveryMultiplier;
            Body.linearVelocity = new Vector2(0, Body.linearVelocity.y);
        }

        /// <summary>
        /// Outside Recovery, 20 damage becomes 7.
        /// </summary>
        public override void TakeDamage(float damage) => base.TakeDamage(Vulnerable ? damage : damage * 0.35f);
        /// <summary>
        /// Replaces the base death: no audio is emitted here, a yellow burst is added and the
        /// session is told the boss was defeated.
        /// </summary>
        protected override void Die()
        {
            if (!Alive) return;
            Alive = false;
            PrototypeCombatVisuals.Corpse(this);
            PrototypeCombatVisuals.PixelBurst(transform.position, Color.yellow, 16, 7);
            if (session != null) session.BossDefeated();
            Object.Destroy(gameObject);
        }
    }
}
