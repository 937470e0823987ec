/*
 * Produces a HeroInput on each call for a bot defending the conquest portal. Every planning
 * interval it picks the nearest living invader in the same session. It chases that target within 6
 * units and otherwise heads for a point above the portal. A raycast that ignores triggers, its own
 * body and actors decides whether the line to the goal is clear. When the goal is far or blocked
 * it follows HeroPlatformNavigator steps and tracks each jump until landing or timeout, and with a
 * clear line inside 12 units it fires, melees up close and uses its super on a cooldown.
 */
using System.Linq;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed class RuntimeConquestDefender : MonoBehaviour
    {
        PrototypeGameSession session; PrototypeHeroController hero; HeroPlatformNavigator navigator;
        float planAt, jumpAt, superAt, launchAt; PrototypeActor target; Vector2 goal; bool launched, leftGround;
        /// <summary>
        /// Must be called before Sample, and the navigator it creates is disposed in OnDestroy.
        /// </summary>
        public void Initialize(PrototypeGameSession owner, PrototypeHeroController actor) { session = owner; hero = actor; navigator = new HeroPlatformNavigator(owner.World, actor); }
        public HeroInput Sample()
        {
            var input = new HeroInput();
            if (!session || !session.Playing || !hero || !hero.Alive) return input;
            if (Time.time >= planAt)
            {
                planAt = Time.time + session.EffectiveDifficultyProfile.BotPlanning;
                target = PrototypeActor.All.Where(a => a && a.Alive && a.Body && a.GetComponent<RuntimeConquestRole>() is var role && role != null && role.Session == session && role.Faction == ConquestFaction.Invader)
                    .OrderBy(a => (a.Body.position - hero.Body.position).sqrMagnitude).FirstOrDefault();
                goal = target ? target.Body.position : session.ConquestPortalPosition + Vector2.up * 1.2f;
            }
            // Only a target within 6 units pulls the goal away from the portal; an invader 8 units
            // away leaves the bot heading for the portal.
            if (target && target.Alive && Vector2.Distance(target.Body.position, hero.Body.position) < 6) goal = target.Body.position; else goal = session.ConquestPortalPosition + Vector2.up * 1.4f;
            var aim = FreeAim.Normalize(goal - hero.Body.position, hero.Facing); input.AimDirection = aim; float d = Vector2.Distance(hero.Body.position, goal);
            bool clear = true;
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(hero.Body.position, aim, d))
                if (hit.collider && !hit.collider.isTrigger && hit.rigidbody != hero.Body && !hit.collider.GetComponentInParent<PrototypeActor>()) { clear = false; break; }
            if (launched)
            {
                if (!hero.Grounded) leftGround = true;
                // A jump ends once the hero has left the ground and landed again more than 0.06 s
                // after launch, which marks the step reached. After 2.5 s the bot gives up and
                // invalidates the path.
                if (leftGround && hero.Grounded && Time.time - launchAt > .06f) { launched = false; navigator.ReachedStep(); }
                else if (Time.time - launchAt > 2.5f) { launched = false; navigator.Invalidate(); }
            }
            if (!launched && (d > 5 || !clear) && navigator.Next(goal, true, out var step))
            {
                input.Move = step.Move;
                // Jumps only from the ground and at most every 0.5 s, and then tracks the launch
                // so that no further steps are taken until it lands.
                if (step.Action == HeroPlatformNavigator.ActionKind.Jump && hero.Grounded && Time.time >= jumpAt) { input.JumpPressed = input.JumpHeld = true; jumpAt = Time.time + .5f; launched = true; leftGround = false; launchAt = Time.time; }
                if (step.Action == HeroPlatformNavigator.ActionKind.Climb) { input.Move = Mathf.Sign(step.Target.x - hero.Body.position.x); input.JumpHeld = true; }
                // Breach aims at the obstacle rather than the goal, fires, and melees when the
                // goal is under 1.7 units away.
                if (step.Action == HeroPlatformNavigator.ActionKind.Breach) { input.AimDirection = FreeAim.Normalize(step.Obstacle - hero.Body.position, hero.Facing); input.FireHeld = true; input.MeleePressed = d < 1.7f; }
            }
            // A clear line within 12 units fires, melees under 1.5, and uses the super under 7 at
            // most once per 3 seconds.
            if (clear && d < 12) { input.FireHeld = true; input.MeleePressed = d < 1.5f; input.SuperPressed = Time.time >= superAt && d < 7; if (input.SuperPressed) superAt = Time.time + 3; }
            return input;
        }
        void OnDestroy() => navigator?.Dispose();
    }
}
