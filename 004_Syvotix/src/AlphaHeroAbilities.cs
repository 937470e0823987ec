/*
 * Runs each hero's primary fire and super from one component, branching on the hero enum.
 * SamplePrimary decides on each frame whether a shot may fire, with charge handling for MegaMan
 * and Samus, and Fire then performs the primary. UseSuper either continues a live remote bomb or
 * morph, or starts a new super after CanStartSuper has checked for a target or surface. StepMotor
 * drives dash, grapple, morph bombs, Raiden's cut zone and portal transit, and returns true when
 * it owns the body's velocity. Most timed supers share the until timestamp, which Active reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
    using Syvotix.World;

/// <summary>Hero-specific primary and super actions consumed from one hero’s alpha attributes.</summary>
public sealed class AlphaHeroAbilities : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize, which must run before any instance method that touches the hero or the
    /// collider.
    /// </summary>
    private PrototypeHeroController hero;
    private BlockWorld world;
    private PrototypeGameSession session;
    /// <summary>
    /// End time shared by most timed abilities (dash, morph, grapple, fields, transforms). Active
    /// and RemainingSeconds read it, and setting it to zero or to now ends the current one.
    /// </summary>
    private float until;
    /// <summary>
    /// Charge fraction from 0 to 1, captured on release; the next Fire reads it and then resets it.
    /// </summary>
    private float shotCharge;
    /// <summary>
    /// Time the charge began, or -1 when no charge is in progress.
    /// </summary>
    private float chargeStarted = -1f;
    /// <summary>
    /// Artyom's pressure, kept between 0.2 and 1. Firing drains it and it refills over time.
    /// </summary>
    private float pressure = 1f;
    /// <summary>
    /// Next allowed time for a repeating effect. Samus's morph bombs and Raiden's cut zone both use
    /// it.
    /// </summary>
    private float lastBomb;
    /// <summary>
    /// Incremented by melee primaries. Isaac uses its parity to alternate the bullet layout.
    /// </summary>
    private int combo;
    /// <summary>
    /// MegaMan's copied variant, from 0 to 2, set by his super.
    /// </summary>
    private int copiedType;
    private Vector2 dashDirection;
    private Vector2 grapplePoint;
    private bool grapple;
    /// <summary>
    /// True while Samus's collider is shrunk. Only RestoreShape sets it back to false.
    /// </summary>
    private bool morphed;
    /// <summary>
    /// Marks a roll in progress so that its end plays the curl-out action once.
    /// </summary>
    private bool sonicMoving;
    private BoxCollider2D shape;
    /// <summary>
    /// Collider size and offset captured in Initialize and restored when the morph ends.
    /// </summary>
    private Vector2 originalSize, originalOffset;
    /// <summary>
    /// Link's live remote bomb. While it is set, UseSuper detonates it instead of starting a new
    /// super.
    /// </summary>
    private AlphaRemoteBomb remote;
    /// <summary>
    /// Chell's portal points in world space. The first placement fills A, and every later placement
    /// moves B.
    /// </summary>
    private Vector2? portalA, portalB;
    /// <summary>
    /// Per-instance time until which an object may not transit again, so an object arriving at one
    /// portal is not sent straight back.
    /// </summary>
    private readonly Dictionary<int, float> portalTransit = new Dictionary<int, float>();
    /// <summary>
    /// Instance ids already hit by the current dash, so each actor is struck at most once per dash.
    /// </summary>
    private readonly HashSet<int> dashHits = new HashSet<int>();
    /// <summary>
    /// Stored world-space points move with the world so that grapple and portal targets stay on the
    /// same terrain after an origin shift; directions need no change.
    /// </summary>
    public void OnFloatingOriginShift(Vector2 delta)
    {
        grapplePoint += delta;
        if (portalA.HasValue) portalA = portalA.Value + delta;
        if (portalB.HasValue) portalB = portalB.Value + delta;
    }
    /// <summary>
    /// A live remote bomb keeps the ability active even after until has passed.
    /// </summary>
    public bool Active => remote != null || Time.time < until;
    public float RemainingSeconds => remote != null ? remote.RemainingSeconds : Mathf.Max(0f, until - Time.time);
    /// <summary>
    /// While charging, the ratio grows from 0 to 1 over 0.75 seconds, so 0.3 seconds held gives
    /// 0.4. Otherwise it reports the last captured charge.
    /// </summary>
    public float PrimaryChargeRatio => chargeStarted >= 0f
        ? Mathf.Clamp01((Time.time - chargeStarted) / 0.75f) : shotCharge;
    public bool CanContinueSuper => remote != null || morphed;
    public Vector2? ActiveSuperPosition => remote != null ? (Vector2?)remote.transform.position : null;
    /// <summary>
    /// Heroes whose super needs a target or surface check it here. Duke needs a target within 8,
    /// MegaMan one within 10, Scorpion a clear landing spot next to a target, and Lara a surface
    /// within 10 along the aim. Every other hero can always start.
    /// </summary>
    public bool CanStartSuper => hero.Hero == PrototypeHero.Duke ? Nearest(8f) != null
        : hero.Hero == PrototypeHero.MegaMan ? Nearest(10f, 180f) != null
        : hero.Hero == PrototypeHero.Scorpion ? TeleportFits()
        : hero.Hero == PrototypeHero.Lara ? Surface(10f).collider != null
        : true;

    /// <summary>Range within which the hero's super can take effect.</summary>
    public float ActivationRange => hero.Hero is PrototypeHero.Duke or PrototypeHero.Scorpion ? 8f
        : hero.Hero is PrototypeHero.MegaMan or PrototypeHero.Lara ? 10f
        : hero.Hero is PrototypeHero.Bayonetta or PrototypeHero.Isaac ? 5f
        : hero.Hero == PrototypeHero.Geralt ? 4f
        : hero.Hero == PrototypeHero.Chief ? 3f
        : HeroCatalog.Get(hero.Hero).NativeRange;

    /// <summary>Whether the last super started a new ability; continuing a remote or morph does not.</summary>
    public bool LastSuperConsumedCharge { get; private set; }
    /// <summary>
    /// Set when a charge is released so that the next SamplePrimary call returns true straight
    /// away; Fire clears it.
    /// </summary>
    public bool ReleaseShotPending { get; private set; }

    /// <summary>Cancels non-input movement and hazards without reloading the level.</summary>
    public void CancelMobility()
    {
        // Only Samus, Sonic and Lara have until zeroed here, because their timers drive movement.
        // Timed supers of other heroes keep running.
        RestoreShape();
        grapple = false; sonicMoving = false;
        if (hero.Hero is PrototypeHero.Samus or PrototypeHero.Sonic or PrototypeHero.Lara) until = 0f;
    }

    /// <summary>Clears a replayed charge or remote so nothing acts on intro or after restart.</summary>
    public void CancelPendingPlayerInput()
    {
        // Stopping coroutines also drops a Chief burst or Artyom incendiary volley that is still
        // in progress.
        CancelMobility();
        chargeStarted = -1f; shotCharge = 0f; ReleaseShotPending = false;
        StopAllCoroutines();
        // Removes cable visuals drawn from this hero, such as the grapple line or the chain pull.
        Art.AlphaNativeCable.ClearSource(transform);
    }
    /// <summary>
    /// Positions come from the rigidbody, not from the transform.
    /// </summary>
    private Vector2 Origin => hero.Body.position;
    /// <summary>Owning level terrain.</summary>
    public BlockWorld World => world;
    private Vector2 Aim => hero.AimDirection;
    private Vector2 Muzzle => hero.NativeMuzzle;
    public void Initialize(PrototypeHeroController owner, BlockWorld terrain, PrototypeGameSession game)
    {
        // Needs a BoxCollider2D on the same object. Its starting size and offset are what the
        // morph later restores.
        hero = owner; world = terrain; session = game;
        shape = GetComponent<BoxCollider2D>(); originalSize = shape.size; originalOffset = shape.offset;
    }
    /// <summary>Removes live abilities and owned projectiles when a terrain is replaced.</summary>
    public static void ClearWorldObjects(BlockWorld terrain)
    {
        // Sweeps every ability component and resets only those bound to the terrain being
        // replaced.
        foreach (AlphaHeroAbilities ability in FindObjectsByType<AlphaHeroAbilities>(FindObjectsSortMode.None))
        {
            if (ability.world != terrain) continue;
            ability.hero.CancelHeldGravityObject(); ability.CancelMobility(); ability.StopAllCoroutines();
            // The remote reference is dropped without detonating, because the bomb itself is
            // discarded below with the other objects from this world.
            ability.remote = null; ability.portalA = ability.portalB = null; ability.until = 0f;
        }
        // Each effect type is matched by its World, so objects that belong to other terrains are
        // kept.
        foreach (AlphaPenetratingShot shot in FindObjectsByType<AlphaPenetratingShot>(FindObjectsSortMode.None))
            if (shot.World == terrain) Discard(shot.gameObject);
        foreach (AlphaRemoteBomb bomb in FindObjectsByType<AlphaRemoteBomb>(FindObjectsSortMode.None))
            if (bomb.World == terrain) Discard(bomb.gameObject);
        foreach (AlphaRunningDecoy decoy in FindObjectsByType<AlphaRunningDecoy>(FindObjectsSortMode.None))
            if (decoy.World == terrain) Discard(decoy.gameObject);
        foreach (AlphaDefenseField field in FindObjectsByType<AlphaDefenseField>(FindObjectsSortMode.None))
            if (field.World == terrain) Discard(field.gameObject);
        foreach (AlphaReturnField field in FindObjectsByType<AlphaReturnField>(FindObjectsSortMode.None))
            if (field.World == terrain) Discard(field.gameObject);
        // Shrink components sit on the actors themselves, so only the component is removed, after
        // the scale has been restored.
        foreach (AlphaShrunkActor actor in FindObjectsByType<AlphaShrunkActor>(FindObjectsSortMode.None))
            if (actor.World == terrain) { actor.Restore(); Destroy(actor); }
        Art.AlphaNativeCable.ClearWorld(terrain);
    }
    /// <summary>
    /// Destroy takes effect only at the end of the frame, so deactivating first stops the object's
    /// updates and collisions immediately.
    /// </summary>
    private static void Discard(GameObject obj) { obj.SetActive(false); Destroy(obj); }
    public void ResetAbility()
    {
        RestoreShape(); until = 0f; grapple = false; chargeStarted = -1f; ReleaseShotPending = false;
        portalA = portalB = null; dashHits.Clear(); portalTransit.Clear(); StopAllCoroutines();
        // Unlike ClearWorldObjects, a reset detonates a live remote bomb instead of dropping it.
        if (remote != null) remote.Detonate();
        remote = null;
    }
    private void OnDisable()
    {
        // Respawn, pause, stage reload, and clone cleanup disable rather than destroy the actor.
        // A stale held/morph collider there can extend beyond the border wall.
        if (shape != null) RestoreShape();
    }
    private void RestoreShape()
    {
        // Without a morph in progress there is nothing to restore.
        if (!morphed) return;
        shape.size = originalSize; shape.offset = originalOffset; morphed = false;
    }
    /// <summary>Returns whether the ordinary heavy shot should simulate this frame.</summary>
    public bool SamplePrimary(bool held, bool previous)
    {
        // Artyom's pressure refills whether or not the button is held: 0.45 per second while held
        // and 0.8 per second when released, capped at 1.
        if (hero.Hero == PrototypeHero.Artyom)
        {
            if (held) pressure = Mathf.Min(1f, pressure + Time.deltaTime * .45f);
            else pressure = Mathf.Min(1f, pressure + Time.deltaTime * .8f);
        }
        // Only MegaMan and Samus charge; every other hero may fire on any call.
        if (hero.Hero != PrototypeHero.MegaMan && hero.Hero != PrototypeHero.Samus) return true;
        if (ReleaseShotPending) return true;
        // Charging starts on the first held frame, and while the hold is shorter than 0.75 seconds
        // no shot is allowed.
        if (held && chargeStarted < 0f) chargeStarted = Time.time;
        if (held)
        {
            hero.PlayNativeAction(hero.Hero == PrototypeHero.MegaMan ? "buster_charge" : "beam_charge");
            if (Time.time - chargeStarted < .75f) return false;
        }
        // A shot is released when the button is let go during a charge, or automatically once the
        // hold reaches 0.75 seconds. Letting go after 0.3 seconds gives shotCharge 0.4, and
        // holding for 0.75 seconds gives 1.
        if (chargeStarted >= 0f && ((previous && !held) || (held && Time.time - chargeStarted >= .75f)))
        {
            shotCharge = Mathf.Clamp01((Time.time - chargeStarted) / .75f);
            ReleaseShotPending = true;
            chargeStarted = -1f;
            return true;
        }
        // No release happened this frame, so the heavy shot is skipped.
        return false;
    }
    public void Fire()
    {
        // Every primary registers an attack before branching by hero. The charge state is cleared
        // after the switch for every hero.
        CombatTeams.RegisterAttack(hero);
        HeroInfo definition = HeroCatalog.Get(hero.Hero);
        Vector2 aim = Aim;
        switch (hero.Hero)
        {
            case PrototypeHero.Duke:
                // A small recoil impulse pushes the hero opposite to the aim.
                Shot(16f, 32f, aim, Color.yellow, .7f); hero.Body.AddForce(-aim * .15f,
                    ForceMode2D.Impulse); hero.PlayNativeAction("attack");
                break;
            case PrototypeHero.Sam:
                AlphaPenetratingShot.Launch(world, hero, Muzzle, aim * 16f, 65f, 2, 1.1f, .8f);
                // The recoil impulse is about ten times Duke's.
                hero.Body.AddForce(-aim * 1.6f, ForceMode2D.Impulse); hero.PlayNativeAction("cannon_recoil");
                break;
            case PrototypeHero.Chief:
                // Three shots 0.055 seconds apart. Burst stops early if the hero dies, freezes or
                // changes, or if play stops.
                StartCoroutine(Burst(3, 20f, 32f, .055f)); hero.PlayNativeAction("attack"); break;
            case PrototypeHero.Kratos:
                // Melee primaries count up combo.
                Arc(3.3f, 48f, 85f); hero.PlayNativeAction("chain_combo"); combo++; break;
            case PrototypeHero.Geralt:
                Arc(2.1f, 42f, 75f); hero.PlayNativeAction("sword_combo"); combo++; break;
            case PrototypeHero.Link:
                Arc(2f, 38f, 70f);
                // The extra ranged shot is added only while health is at least 1.
                if (hero.Health >= 1f) AlphaPenetratingShot.Launch(world, hero, Muzzle, aim * 14f, 26f, 1, .7f);
                hero.PlayNativeAction("attack"); break;
            case PrototypeHero.Sonic:
                // With wearable mounted equipment the roll becomes a wide melee arc. Otherwise a
                // 0.16-second dash starts, and StepMotor moves the hero for its duration.
                if (hero.MountedEquipment != null && hero.MountedEquipment.Profile.Wearable) { Arc(1.5f, definition.NativeDamage, 180f); hero.PlayNativeAction("ball_roll"); }
                else
                {
                    dashDirection = aim; until = Time.time + .16f; sonicMoving = true; dashHits.Clear();
                    hero.PlayNativeAction("ball_roll");
                }
                break;
            case PrototypeHero.MegaMan:
                // Damage and speed grow with charge: uncharged gives 24 at speed 22, and a full
                // charge gives 68 at speed 30. Variant 1 turns on freeze, and variant 2 adds a 1.2
                // blast.
                Shot(24f + shotCharge * 44f, 22f + shotCharge * 8f, aim, copiedType == 1 ? Color.cyan : Color.cyan,
                    copiedType == 1 ? 1.1f : 1.1f, copiedType == 1, copiedType == 2 ? 1.2f : 0f);
                hero.PlayNativeAction("attack"); break;
            case PrototypeHero.Samus:
                // Damage runs from 28 to 90 with charge, and above half charge the integer
                // argument changes from 1 to 3.
                AlphaPenetratingShot.Launch(world, hero, Muzzle, aim * 27f, 28f + shotCharge * 62f,
                    shotCharge > .5f ? 3 : 1); hero.PlayNativeAction("attack"); break;
            case PrototypeHero.Lara:
                // Two shots split evenly on either side of the aim.
                Shot(22f, 30f, FreeAim.Normalize(aim + FreeAim.Spread(aim, .025f)), Color.yellow);
                Shot(22f, 30f, FreeAim.Normalize(aim - FreeAim.Spread(aim, .025f)), Color.yellow); hero.PlayNativeAction("attack"); break;
            case PrototypeHero.Nathan:
                // Accuracy is tighter while standing still and looser while moving.
                float nathanSpread = hero.Body.linearVelocity.magnitude > 1f ? .10f : .01f;
                // The spread is drawn at random within the chosen limit on each shot.
                Shot(24f, 30f,
                    FreeAim.Normalize(aim + FreeAim.Spread(aim, Random.Range(-nathanSpread, nathanSpread))),
                    Color.yellow);
                hero.PlayNativeAction(hero.Body.linearVelocity.magnitude > 1f ? "attack" : "steady_fire");
                break;
            case PrototypeHero.Leon:
                // A foe within 1.5 units and 75° of the aim is kicked. Otherwise Leon fires a shot
                // plus an 18-unit freeze ray lasting 0.25 seconds.
                PrototypeActor close = Nearest(1.5f, 75f);
                if (close != null) { close.TakeHit(35f, new Vector2(hero.Facing * 10f, 6f), hero); hero.PlayNativeAction("kick"); }
                else
                {
                    Shot(35f, 28f, aim, Color.yellow); FreezeRay(18f, .25f);
                    hero.PlayNativeAction("attack");
                }
                break;
            case PrototypeHero.Dante:
                // Melee when a foe is within 2 units, otherwise two shots. While a timed super is
                // active, every primary also adds an arc and clamps vertical velocity to zero or
                // above, so he does not fall while attacking.
                if (Nearest(2f, 90f) != null) { Arc(2f, 48f, 90f); hero.PlayNativeAction("sword_combo"); }
                else
                {
                    Shot(24f, 32f, aim, Color.white); Shot(24f, 32f, FreeAim.Normalize(aim + FreeAim.Spread(aim, .03f)), Color.white); hero.PlayNativeAction("dual_fire");
                }
                if (Active) { Arc(2f, 20f, 110f); hero.Body.linearVelocity = new Vector2(
                    hero.Body.linearVelocity.x, Mathf.Max(0f, hero.Body.linearVelocity.y)); }
                break;
            case PrototypeHero.Bayonetta:
                // Offsets of -1.5, -0.5, 0.5 and 1.5 times 0.045 spread the four shots evenly
                // around the aim.
                for (int i = 0; i < 4; i++) Shot(20f, 30f, FreeAim.Normalize(
                    aim + FreeAim.Spread(aim, (i - 1.5f) * .045f)), Color.magenta);
                if (Nearest(1.4f, 180f) != null) Arc(1.4f, 25f, 100f);
                hero.PlayNativeAction("hand_dance"); break;
            case PrototypeHero.Scorpion:
                // A target within 5 units and 30° with a clear line is pulled toward the hero,
                // with knockback pointing back at the hero plus a small lift. Otherwise a slow,
                // short-lived harpoon shot is fired.
                PrototypeActor target = Nearest(5f, 30f);
                if (target != null && !Blocked(target.Body.position))
                {
                    Art.AlphaNativeCable.Show(hero.transform, target.transform.position, .18f);
                    target.TakeHit(32f, -(target.Body.position - Origin).normalized * 8f + Vector2.up * 2f, hero);
                    hero.PlayNativeAction("chain_pull");
                }
                else { Shot(32f, 18f, aim, Color.yellow, .3f); hero.PlayNativeAction("harpoon_launch"); }
                break;
            case PrototypeHero.Ryu:
                if (Nearest(1.5f, 75f) != null) { Arc(1.5f, 40f, 75f); hero.PlayNativeAction("punch_combo"); }
                else
                {
                    Shot(40f, 16f, aim, Color.cyan); hero.PlayNativeAction("hadouken_cast");
                }
                break;
            case PrototypeHero.Isaac:
                // Primary is deliberately low damage; the super supplies utility damage.
                bool trident = combo++ % 2 == 1;
                for (int i = -1; i <= 1; i++)
                {
                    // Three bullets 0.16 apart, stacked vertically for the trident and side by
                    // side otherwise, all flying in the same direction.
                    Vector2 spacing = trident ? Vector2.up * i * .16f : Vector2.right * i * .16f;
                    AlphaPenetratingShot.Launch(world, hero, Muzzle + spacing, aim * 26f,
                        1f / .12f, 2, .8f);
                }
                hero.PlayNativeAction(trident ? "vertical_fire" : "horizontal_fire");
                break;
            case PrototypeHero.Chell:
                PlacePortal(); hero.PlayNativeAction("blue_portal_fire"); break;
            case PrototypeHero.Raiden:
                Arc(2.2f, 48f, 110f); Reflect(2.2f);
                hero.PlayNativeAction("katana_combo"); break;
            case PrototypeHero.Artyom:
                // Full pressure gives 48 damage at speed 34. Each shot drains 0.24 down to a floor
                // of 0.2, where a shot gives 22.4 at speed 21.2.
                Shot(16f + pressure * 32f, 18f + pressure * 16f, aim, Color.yellow);
                pressure = Mathf.Max(.2f, pressure - .24f); hero.PlayNativeAction("pump"); break;
        }
        // Cleared for every hero so that the next charge starts from zero.
        ReleaseShotPending = false;
        shotCharge = 0f;
    }
    private IEnumerator Burst(int count, float damage, float speed, float gap)
    {
        for (int i = 0; i < count; i++)
        {
            // Checked again before each shot, because the coroutine keeps running after the frame
            // it started in.
            if (!hero || !hero.Alive || !session.Playing || hero.ActionFrozen || hero.Hero != PrototypeHero.Chief) yield break;
            Shot(damage, speed, Aim, Color.yellow);
            // No wait follows the last shot.
            if (i < count - 1) yield return new WaitForSeconds(gap);
        }
    }
    /// <summary>
    /// Velocity is direction times speed, so the speed holds only when the direction has unit
    /// length.
    /// </summary>
    private void Shot(float damage, float speed, Vector2 direction, Color color, float life = .8f,
        bool freeze = false, float blast = 0f)
    {
        CombatTeams.RegisterAttack(hero);
        PrototypeProjectile.Launch(world, hero, Muzzle, direction * speed, color, damage, life, false,
            freeze, blast);
    }
    public bool UseSuper()
    {
        // Reset first, so a continued or failed super reports no charge use.
        LastSuperConsumedCharge = false;
        // A live remote bomb is triggered instead of a new super, without any CanStartSuper check.
        if (remote != null)
        {
            CombatTeams.RegisterAttack(hero);
            remote.Detonate(); remote = null; hero.PlayNativeAction("super_active");
            return true;
        }
        if (morphed)
        {
            RestoreShape(); until = 0f; hero.PlayNativeAction("morph_out"); return true;
        }
        // Targeted cases below check their target again and return false if it is no longer
        // available.
        if (!CanStartSuper) return false;
        CombatTeams.RegisterAttack(hero);
        LastSuperConsumedCharge = true;
        switch (hero.Hero)
        {
            case PrototypeHero.Duke:
                // An existing shrink component is reused, so shrinking the same actor again
                // restarts its 4-second timer.
                PrototypeActor enemy = Nearest(8f, 180f); if (enemy == null) return false;
                AlphaShrunkActor shrunk = enemy.gameObject.GetComponent<AlphaShrunkActor>();
                if (shrunk == null) shrunk = enemy.gameObject.AddComponent<AlphaShrunkActor>(); shrunk.Begin(hero, 4f);
                hero.PlayNativeAction("shrinker_equip");
                break;
            case PrototypeHero.Sam:
                // The decoy appears one unit ahead of the body along the aim.
                AlphaRunningDecoy.Create(world, hero, Origin + Aim, Aim); hero.PlayNativeAction("super_start"); break;
            case PrototypeHero.Chief:
                // Shield of radius 3 for 4 seconds; until covers the same span so that Active
                // matches it.
                AlphaDefenseField.Create(world, hero, 4f, 3f, false); until = Time.time + 4f;
                hero.PlayNativeAction("super_start"); break;
            case PrototypeHero.Kratos:
                // Eight blasts, four on each side, at 1 to 4 units out and 0.4 below the body
                // centre.
                for (int side = -1; side <= 1; side += 2)
                    for (int i = 1; i <= 4; i++)
                    {
                        Vector2 point = Origin + new Vector2(side * i, -.4f);
                        world.Explode(point, .65f, 1f, 40f, 5f, hero);
                    }
                hero.PlayNativeAction("ground_slam"); break;
            case PrototypeHero.Geralt:
                // A wide arc first, then up to four points along the aim that stop at the first
                // blocked one. Each point damages terrain and any explosive barrel within 0.5.
                Arc(4f, 60f, 55f);
                for (int i = 1; i <= 4; i++)
                {
                    Vector2 p = Origin + Aim * i; if (Blocked(p)) break;
                    world.DamageAt(p, 40f);
                    foreach (Collider2D hit in Physics2D.OverlapCircleAll(p, .5f))
                    {
                        ExplosiveBarrel barrel = hit.GetComponentInParent<ExplosiveBarrel>();
                        if (barrel) PrototypeCombatDamage.ApplyWorldDamage(barrel, 50f, Vector2.zero, hero);
                    }
                    Art.HeroAbilityCue.Show(world.transform, "charge", world.transform.InverseTransformPoint(p), .35f, .5f);
                }
                hero.PlayNativeAction("igni_cast");
                break;
            case PrototypeHero.Link:
                // A zero fuse leaves the bomb on its 20-second fallback timer. It is kept in
                // remote until the next super press detonates it.
                remote = AlphaRemoteBomb.Create(world, hero, Muzzle, Aim * 7f, 0f, 2.4f, 110f);
                hero.PlayNativeAction("bomb_throw"); break;
            case PrototypeHero.Sonic:
                // A 0.55-second dash with invulnerability of the same length.
                dashDirection = Aim; until = Time.time + .55f; sonicMoving = true; dashHits.Clear();
                hero.GrantAbilityInvulnerability(.55f); hero.PlayNativeAction("long_dash"); break;
            case PrototypeHero.MegaMan:
                PrototypeActor copied = Nearest(10f, 180f); if (copied == null) return false;
                // Actors that are not enemies give variant 0. Enemies map the integer value of
                // their archetype modulo 3, so archetype 4 gives variant 1.
                copiedType = copied.GetComponent<PrototypeEnemy>() != null
                    ? (int)((PrototypeEnemy)copied).Archetype % 3 : 0;
                until = Time.time + 8f;
                hero.PlayNativeAction("copy_pose");
                break;
            case PrototypeHero.Samus:
                // The collider shrinks to 0.5 tall and its offset moves down by half of the lost
                // height so the bottom edge stays in place. With a height of 1.8, the offset drops
                // by 0.65.
                morphed = true; shape.size = new Vector2(originalSize.x, .5f);
                shape.offset = originalOffset + Vector2.down * (originalSize.y - .5f) * .5f;
                // Setting lastBomb to 0 lets the first bomb drop on the next StepMotor call.
                until = Time.time + 5f; lastBomb = 0f; hero.PlayNativeAction("morph_in");
                break;
            case PrototypeHero.Lara:
                RaycastHit2D surface = Surface(10f); if (!surface.collider) return false;
                // StepMotor pulls the hero toward this point for up to 1.4 seconds.
                grapplePoint = surface.point; grapple = true; until = Time.time + 1.4f;
                Art.AlphaNativeCable.Show(hero.transform, grapplePoint, 1.4f); hero.PlayNativeAction("grapple_launch"); break;
            case PrototypeHero.Nathan:
                // Thrown forward with extra upward speed, on a 1.5-second fuse with radius 3.5 and
                // damage 180.
                AlphaRemoteBomb.Create(world, hero, Muzzle, Aim * 9f + Vector2.up * 3f, 1.5f, 3.5f, 180f);
                hero.PlayNativeAction("charge_throw"); break;
            case PrototypeHero.Leon:
                AlphaPenetratingShot.Launch(world, hero, Muzzle, Aim * 23f, 150f, 1, 1.7f, 3.5f);
                hero.PlayNativeAction("launcher_fire"); break;
            case PrototypeHero.Dante:
                until = Time.time + 6f; hero.PlayNativeAction("demonic_transform"); break;
            case PrototypeHero.Bayonetta:
                AlphaDefenseField.Create(world, hero, 4f, 5f, true); until = Time.time + 4f;
                hero.PlayNativeAction("witch_cast"); break;
            case PrototypeHero.Scorpion:
                PrototypeActor target = Nearest(8f, 180f); if (target == null) return false;
                // The landing point is 0.9 units from the target, on the side opposite the hero's
                // facing. The super fails if that spot is occupied.
                Vector2 destination = target.Body.position + Vector2.left * hero.Facing * .9f;
                if (!Fits(destination)) return false;
                hero.Body.position = destination; hero.GrantAbilityInvulnerability(.3f);
                world.Explode(target.Body.position, .8f, 1.4f, 75f, 8f, hero);
                hero.PlayNativeAction("teleport_out"); break;
            case PrototypeHero.Ryu:
                AlphaPenetratingShot.Launch(world, hero, Muzzle, Aim * 18f, 100f, 4, 1.5f, .7f);
                hero.PlayNativeAction("super_release"); break;
            case PrototypeHero.Isaac:
                // Freezes for 3 seconds every damageable actor within 5 units that has a clear
                // line and is not spawn protected. It then scales to zero the motion of hostile
                // projectiles within 5.
                foreach (PrototypeActor actor in PrototypeActor.All.ToArray())
                    if (actor != null && CombatTeams.CanDamage(hero, actor) && Vector2.Distance(Origin, actor.Body.position) < 5f &&
                        !Blocked(actor.Body.position) && !CombatTeams.SpawnProtected(actor))
                    {
                        if (actor is PrototypeEnemy enemyActor) enemyActor.Freeze(3f);
                        else if (actor is PrototypeHeroController hostile) hostile.FreezeFromAbility(hero, 3f);
                    }
                foreach (PrototypeProjectile shot in FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))
                    if (shot.IsHostileTo(hero) && Vector2.Distance(Origin,
                        shot.transform.position) < 5f)
                        shot.SetMotionScale(hero, 0f, 3f);
                hero.PlayNativeAction("stasis_cast");
                break;
            case PrototypeHero.Chell:
                // Return field of radius 2.3 for 3 seconds, with until matching its span.
                AlphaReturnField.Create(world, hero, 3f, 2.3f); until = Time.time + 3f;
                hero.PlayNativeAction("redirect_cast");
                break;
            case PrototypeHero.Raiden:
                // A 2-second cut zone. StepMotor repeats its arc every 0.15 seconds, and lastBomb
                // 0 makes the first arc immediate.
                until = Time.time + 2f; lastBomb = 0f; hero.PlayNativeAction("cut_zone"); break;
            case PrototypeHero.Artyom:
                StartCoroutine(Incendiary()); hero.PlayNativeAction("incendiary_burst"); break;
            default: return false;
        }
        return true;
    }
    private IEnumerator Incendiary()
    {
        // Five shots 0.12 seconds apart, stopping early only if the hero is gone, dead or frozen.
        for (int i = 0; i < 5; i++)
        {
            if (!hero || !hero.Alive || hero.ActionFrozen) yield break;
            AlphaPenetratingShot.Launch(world, hero, Muzzle, Aim * 24f, 45f, 2, 1f, 1f);
            yield return new WaitForSeconds(.12f);
        }
    }

    /// <summary>Owns moves that change ordinary movement. Returns whether input is overridden.</summary>
    public bool StepMotor(float move, bool jump, bool grounded)
    {
        // Plays the end-of-roll action once, when the timed dash has expired.
        if (sonicMoving && !Active) { sonicMoving = false; hero.PlayNativeAction("curl_out"); }
        if (morphed)
        {
            // When the morph times out the collider is restored. Until then a bomb drops every
            // 0.65 seconds, drifting with the horizontal input.
            if (!Active) { RestoreShape(); hero.PlayNativeAction("morph_out"); }
            else if (Time.time >= lastBomb)
            {
                // Small bombs with a 0.9-second fuse, dropped just below the body centre.
                AlphaRemoteBomb.Create(world, hero, Origin + Vector2.down * .25f, new Vector2(move * 2f, 0), .9f, 1.3f, 45f);
                lastBomb = Time.time + .65f; hero.PlayNativeAction("morph_roll");
            }
        }
        if (hero.Hero == PrototypeHero.Raiden && Active && Time.time >= lastBomb)
        {
            // Raiden's zone repeats its arc and reflection every 0.15 seconds while active.
            Arc(3f, 35f, 180f); Reflect(3f); lastBomb = Time.time + .15f;
            hero.PlayNativeAction("cut_zone");
        }
        if (grapple)
        {
            // The grapple ends on timeout or within 0.8 of the anchor and returns false, so
            // ordinary input resumes in the same step.
            if (!Active || Vector2.Distance(Origin, grapplePoint) < .8f)
            { grapple = false; hero.PlayNativeAction("grapple_release"); return false; }
            // The pull speed of 13 is scaled by the hero's action time scale, so a slowing effect
            // also slows the grapple.
            hero.Body.linearVelocity = (grapplePoint - Origin).normalized * 13f * hero.ActionTimeScale;
            hero.PlayNativeAction("grapple_pull"); return true;
        }
        if (hero.Hero == PrototypeHero.Sonic && Active)
        {
            // Full speed 22 for all but the final 0.16 seconds, then 15. The 0.16-second primary
            // roll therefore runs at 15 throughout.
            Vector2 velocity = dashDirection * (RemainingSeconds > .16f ? 22f : 15f) * hero.ActionTimeScale;
            // The sweep covers one fixed step of travel plus 0.1, using a box slightly smaller
            // than the collider.
            float distance = velocity.magnitude * Time.fixedDeltaTime + .10f;
            foreach (RaycastHit2D hit in Physics2D.BoxCastAll(Origin, shape.size * .9f, 0, dashDirection, distance))
                if (!hit.collider.isTrigger && hit.rigidbody != hero.Body &&
                    !(hero.MountedEquipment && hit.rigidbody == hero.MountedEquipment.Body) &&
                    hit.collider.GetComponentInParent<PrototypeActor>() == null)
                {
                    // Hitting a solid collider damages terrain just past the contact point and
                    // ends the dash at once by setting until to now.
                    world.DamageAt(hit.point + dashDirection * .04f, 80f);
                    until = Time.time; hero.Body.linearVelocity = Vector2.zero; return true;
                }
            // Actors within 1 unit are hit once each per dash, because dashHits records them.
            foreach (PrototypeActor actor in PrototypeActor.All.ToArray())
                if (actor != null && CombatTeams.CanDamage(hero, actor) && Vector2.Distance(Origin, actor.Body.position) < 1f && dashHits.Add(actor.GetInstanceID()))
                    actor.TakeHit(50f, dashDirection * 8f + Vector2.up * 3f, hero);
            hero.Body.linearVelocity = velocity;
            hero.PlayNativeAction("ball_roll");
            return true;
        }
        // Portals are stepped only when no other motor took over during this call.
        StepPortals(); return false;
    }
    private bool TeleportFits()
    {
        PrototypeActor target = Nearest(8f, 180f);
        return target && Fits(target.Body.position + Vector2.left * hero.Facing * .9f);
    }
    /// <summary>
    /// Finds the closest damageable actor strictly inside range, within halfAngle degrees of the
    /// aim and with a clear line; 180 accepts any direction. Returns null when no actor qualifies.
    /// </summary>
    private PrototypeActor Nearest(float range, float halfAngle = 180f)
    {
        PrototypeActor best = null; float bestDistance = range;
        foreach (PrototypeActor actor in PrototypeActor.All)
        {
            if (actor == null || !CombatTeams.CanDamage(hero, actor) || actor.Body == null) continue;
            Vector2 to = actor.Body.position - Origin;
            if (Vector2.Angle(Aim, to) > halfAngle) continue;
            float d = to.magnitude;
            if (d < bestDistance && !Blocked(actor.Body.position)) { best = actor; bestDistance = d; }
        }
        return best;
    }
    /// <summary>
    /// A point is blocked when a solid collider lies on the segment from the body to it and that
    /// collider is not the hero, its mounted equipment or an actor. Actors never block.
    /// </summary>
    private bool Blocked(Vector2 point)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(Origin, (point - Origin).normalized,
            Vector2.Distance(Origin, point)))
            if (!hit.collider.isTrigger && hit.rigidbody != hero.Body &&
                !(hero.MountedEquipment && hit.rigidbody == hero.MountedEquipment.Body) &&
                hit.collider.GetComponentInParent<PrototypeActor>() == null) return true;
        return false;
    }
    private RaycastHit2D Surface(float distance)
    {
        // Returns the first hit that passes the same solid-collider filter as Blocked, or a
        // default hit with no collider when none does.
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(Origin, Aim, distance))
            if (!hit.collider.isTrigger && hit.rigidbody != hero.Body &&
                !(hero.MountedEquipment && hit.rigidbody == hero.MountedEquipment.Body) &&
                hit.collider.GetComponentInParent<PrototypeActor>() == null) return hit;
        return default;
    }
    private bool Fits(Vector2 point)
    {
        // Tests a box 92% the size of the collider. A solid collider other than the hero's own
        // body rules the spot out, while triggers and actors are ignored.
        foreach (Collider2D hit in Physics2D.OverlapBoxAll(point, shape.size * .92f, 0))
            if (!hit.isTrigger && hit.attachedRigidbody != hero.Body && hit.GetComponentInParent<PrototypeActor>() == null) return false;
        return true;
    }
    private void Arc(float reach, float damage, float degrees)
    {
        // Every damageable actor within reach and angle that has a clear line is hit. Hit regions
        // get the first chance to take the melee damage, and TakeHit is used only when they
        // decline.
        foreach (PrototypeActor actor in PrototypeActor.All.ToArray())
        {
            if (actor == null || !CombatTeams.CanDamage(hero, actor) || actor.Body == null) continue;
            Vector2 to = actor.Body.position - Origin;
            if (to.magnitude > reach || Vector2.Angle(Aim, to) > degrees || Blocked(actor.Body.position)) continue;
            // Civilians are told who attacked them before the damage is applied.
            if (actor is CivilianPilot pilot)
                pilot.NotifyAggression(hero);
            if (!AlphaHitRegions.ConsumeMelee(actor, hero, damage, to.normalized * 7f + Vector2.up * 4f))
                actor.TakeHit(damage, to.normalized * 7f + Vector2.up * 4f, hero);
        }
        // Physical melee targets, props and terrain are also damaged.
        hero.DamagePhysicalMelee(reach, damage, Aim, degrees);
        RuntimeEnvironmentProps.DamageNearby(Origin, reach, damage, hero.Facing);
        // Terrain is probed at each whole unit up to ceil(reach), so a reach of 2.1 probes 1, 2
        // and 3 units out, and the first blocked point is damaged before the loop stops.
        for (int i = 1; i <= Mathf.CeilToInt(reach); i++)
        {
            Vector2 p = Origin + Aim * i;
            if (Blocked(p)) { world.DamageAt(p, damage); break; }
            world.DamageAt(p, damage);
        }
        PrototypeCombatVisuals.PixelBurst(Muzzle, HeroCatalog.Get(hero.Hero).Color, 6, 5f);
    }
    private void Reflect(float reach)
    {
        // Hostile projectiles within reach and line of sight are sent back along the aim at a
        // speed of at least 16.
        foreach (PrototypeProjectile shot in FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))
            if (shot.IsHostileTo(hero) && Vector2.Distance(Origin, shot.transform.position) < reach &&
                !Blocked(shot.transform.position)) shot.Redirect(hero, Aim * Mathf.Max(16f, shot.ReadVelocity.magnitude));
    }
    private void FreezeRay(float distance, float seconds)
    {
        // Along the ray, the first damageable actor that is not spawn protected is frozen and ends
        // the ray. The first solid collider that is not an actor also stops it, while other actors
        // are passed through.
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(Muzzle, Aim, distance))
        {
            PrototypeActor actor = hit.collider.GetComponentInParent<PrototypeActor>();
            if (actor && CombatTeams.CanDamage(hero, actor) && !CombatTeams.SpawnProtected(actor))
            {
                if (actor is PrototypeEnemy enemyActor) enemyActor.Freeze(seconds);
                else if (!(actor is PrototypeHeroController hostile)) break;
                else { hostile.FreezeFromAbility(hero, seconds); }
                break;
            }
            if (!hit.collider.isTrigger && hit.rigidbody != hero.Body &&
                !(hero.MountedEquipment && hit.rigidbody == hero.MountedEquipment.Body) &&
                hit.collider.GetComponentInParent<PrototypeActor>() == null) break;
        }
    }
    private void PlacePortal()
    {
        RaycastHit2D surface = Surface(10f); if (!surface.collider) return;
        // Offset 0.15 from the surface along its normal, so the portal point sits outside the
        // wall.
        Vector2 portal = surface.point + surface.normal * .15f;
        // The first placement fills A; every later placement overwrites B.
        if (portalA == null) portalA = portal; else portalB = portal;
        Art.HeroAbilityCue.Show(world.transform, "gravity", world.transform.InverseTransformPoint(portal), 8f);
    }
    private void StepPortals()
    {
        // Nothing transits until both portals exist.
        if (portalA == null || portalB == null) return;
        foreach (Rigidbody2D body in FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.None))
        {
            // Operational props may be carried through ordinary portals by the hero.
            // Combat actors and conveyed panels keep their simulation authority.
            if (body == hero.Body || body.GetComponent<PrototypeActor>() != null ||
                body.bodyType != RigidbodyType2D.Dynamic)
                continue;
            // Only dynamic bodies without an actor, other than the hero's own body, are moved.
            if (Transit(body.GetInstanceID(), body.position, out Vector2 destination)) body.position = destination;
        }
        foreach (PrototypeProjectile shot in FindObjectsByType<PrototypeProjectile>(FindObjectsSortMode.None))
            if (Transit(shot.GetInstanceID(), shot.transform.position, out Vector2 destination))
                shot.transform.position = destination;
    }
    private bool Transit(int id, Vector2 point, out Vector2 destination)
    {
        destination = point;
        // An object still within its cooldown is not moved.
        if (portalTransit.TryGetValue(id, out float busyUntil) && Time.time < busyUntil) return false;
        // An object within 0.5 of a portal is sent to the other one, and A takes priority when the
        // object is near both.
        if (Vector2.Distance(point, portalA.Value) < .5f) destination = portalB.Value;
        else if (Vector2.Distance(point, portalB.Value) < .5f) destination = portalA.Value;
        else return false;
        // Blocks that id for 0.25 seconds so that it is not sent back from the portal it arrived
        // at.
        portalTransit[id] = Time.time + .25f;
        return true;
    }

    /// <summary>
    /// Per-frame cache of the dash sweep used by forecasting. It is keyed by time, frame, origin,
    /// dash direction and end time.
    /// </summary>
    private readonly RaycastHit2D[] navigationForecastHits = new RaycastHit2D[32];
    private float navigationSweepAt = -1f, navigationSweepDistance;
    private int navigationSweepFrame = -1;
    private float navigationSweepUntil;
    private Vector2 navigationSweepOrigin, navigationSweepAim;

    /// <summary>
    /// Reports whether this ability holds the ordinary horizontal input during a scalar death sample.
    /// The authoritative controller remains unchanged when the sample cannot be evaluated.
    /// </summary>
    public bool NavigationMotorOverride => Active &&
        ((grapple && Vector2.Distance(Origin, grapplePoint) >= .8f) || hero.Hero == PrototypeHero.Sonic);

    /// <summary>Dash or hook approximation at an idealized post-fixed-step elapsed time.</summary>
    public bool TryForecastNavigationMotor(Vector2 position, float elapsed, float fixedStep,
        out Vector2 velocity, out bool endsMobility)
    {
        // Returns false when no motor would act at the sampled moment: the hero is missing, dead
        // or frozen, or the ability would have ended by Time.time + elapsed.
        velocity = Vector2.zero; endsMobility = false;
        if (!hero || !hero.Alive || hero.ActionFrozen || Time.time + elapsed >= until) return false;
        if (grapple)
        {
            // The grapple forecast measures from the sampled position, not from the current body.
            Vector2 pull = grapplePoint - position;
            if (pull.magnitude < .8f) return false;
            velocity = pull.normalized * 13f * hero.ActionTimeScale;
            return true;
        }
        if (hero.Hero != PrototypeHero.Sonic) return false;
        // The same switch between 22 and 15 as in StepMotor, evaluated at the forecast time.
        velocity = dashDirection * (until - Time.time - elapsed > .16f ? 22f : 15f) *
            hero.ActionTimeScale;
        // The sweep is recomputed only when a key changes, so many forecast samples in one frame
        // share one BoxCast.
        if (navigationSweepAt != Time.time || navigationSweepFrame != Time.frameCount ||
            navigationSweepOrigin != Origin || navigationSweepAim != dashDirection ||
            navigationSweepUntil != until)
        {
            navigationSweepAt = Time.time; navigationSweepFrame = Time.frameCount;
            navigationSweepOrigin = Origin; navigationSweepAim = dashDirection;
            navigationSweepUntil = until; navigationSweepDistance = float.PositiveInfinity;
            // The sweep reaches up to 0.8 seconds of full-speed travel, capped by the remaining
            // time, plus 0.1. The buffer holds at most 32 hits.
            int hit = Physics2D.BoxCast(Origin, shape.size * .9f, 0f, dashDirection,
                ContactFilter2D.noFilter, navigationForecastHits,
                22f * Mathf.Min(.8f, RemainingSeconds) * hero.ActionTimeScale + .1f);
            for (int i = 0; i < hit; i++)
            {
                RaycastHit2D candidate = navigationForecastHits[i];
                // Keeps the nearest distance to a solid collider that is not the hero, its mount
                // or an actor.
                if (candidate.collider && !candidate.collider.isTrigger &&
                    candidate.rigidbody != hero.Body &&
                    !(hero.MountedEquipment && candidate.rigidbody == hero.MountedEquipment.Body) &&
                    candidate.collider.GetComponentInParent<PrototypeActor>() == null)
                    navigationSweepDistance = Mathf.Min(navigationSweepDistance, candidate.distance);
            }
        }
        // Begin ending the native burst during the forecast step in which contact would occur,
        // instead of entering it and relying on the transition policy's generic block.
        if (navigationSweepDistance <= Vector2.Dot(position - Origin, dashDirection) +
            velocity.magnitude * fixedStep + .1f)
        {
            // With a sweep distance of 2, a forecast position 1.5 ahead along the dash, a velocity
            // of 22 and a step of 0.02, the total is 1.5 + 0.44 + 0.1 = 2.04, which is at least 2.
            // The forecast therefore reports zero velocity and the end of mobility.
            velocity = Vector2.zero; endsMobility = true;
        }
        return true;
    }
}
}
