using System;
using System.Linq;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        // ---- What heroes do that the session hears about ----

        /// <summary>
        /// A hero's attack or super is voiced.
        /// </summary>
        public void HeroAction(PrototypeHeroController hero, bool super)
        {
            if (hero && audio) audio.PlayHero(HeroCatalog.Get(hero.Hero).Id, super);
        }

        /// <summary>
        /// Shots shake the camera by their strength.
        /// </summary>
        public void WeaponFired(Vector2 origin, Vector2 aim, float strength)
        {
            cameraShake = Mathf.Max(cameraShake, Mathf.Clamp01(strength));
        }

        /// <summary>
        /// Heroes are allies of heroes, and in conquest the members of one faction of each other.
        /// </summary>
        public bool AreGameplayAllies(PrototypeActor a, PrototypeActor b)
        {
            if (!a || !b || a == b) return false;
            if (IsConquestActive && a.GetComponent<RuntimeConquestRole>() is { } first && b.GetComponent<RuntimeConquestRole>() is { } second)
                return first.Faction == second.Faction;
            if (IsLocalMatchActive && LocalParticipantSlot(a) is var left and >= 0 && LocalParticipantSlot(b) is var right and >= 0)
                return LocalTeamId(left) == LocalTeamId(right);
            return a.IsHero && b.IsHero;
        }

        public LocalMatchSettings LocalRules => localParty?.Settings;

        /// <summary>
        /// The nearest live fighter of another team.
        /// </summary>
        public PrototypeActor LocalOpponent(PrototypeActor actor)
        {
            int slot = LocalParticipantSlot(actor);
            if (slot < 0) return null;
            return localActors.Where((other, index) => other && other.Alive && index != slot && LocalTeamId(index) != LocalTeamId(slot))
                .OrderBy(other => ((Vector2)other.transform.position - (Vector2)actor.transform.position).sqrMagnitude).FirstOrDefault();
        }

        /// <summary>
        /// A bot's voice in a local match: its own team is allied, everybody else hostile.
        /// </summary>
        public BotFaction LocalBotFaction(PrototypeActor actor)
        {
            int slot = LocalParticipantSlot(actor);
            return slot >= 0 && LocalTeamId(slot) == 0 && localParty.Settings.Mode != LocalMatchMode.FreeForAll ? BotFaction.Allied : BotFaction.Hostile;
        }

        private LocalAnnouncerEvents localAnnouncer = new();
        private LocalAnnouncerReactions localReactions = new();
        private LocalAnnouncerCue waitingAnnouncerCue;

        /// <summary>
        /// A cue that comes while the announcer or a speaker talks waits, a higher priority replacing a lower one, and plays
        /// when the announcer is free unless it has expired; a null cue plays only the waiting one.
        /// </summary>
        private void PlayAnnouncerCue(LocalAnnouncerCue cue)
        {
            if (waitingAnnouncerCue != null && Time.time < waitingAnnouncerCue.Expires && (cue == null || waitingAnnouncerCue.Priority >= cue.Priority)) (cue, waitingAnnouncerCue) = (waitingAnnouncerCue, cue);
            else waitingAnnouncerCue = null;
            if (cue == null || Time.time >= cue.Expires || !audio) return;
            if (!audio.SpeechAvailable) waitingAnnouncerCue = cue;
            else if (audio.TryPlayAnnouncer(cue.Event, Russian, out _)) lastAnnouncerLine[cue.Event] = Time.frameCount;
        }

        public void NotifyLocalAnnouncerPickup(PrototypeActor actor, RuntimeWeaponPickup pickup)
        {
            int slot = LocalParticipantSlot(actor);
            if (slot >= 0 && pickup) PlayAnnouncerCue(localAnnouncer.Pickup(pickup.Id, slot, Time.time));
        }

        /// <summary>
        /// A shot flying close past another fighter is a near miss.
        /// </summary>
        public void ObserveLocalAnnouncerFreeFlight(PrototypeActor owner, int projectileId, Vector2 from, Vector2 to, bool direct)
        {
            if (!IsLocalMatchActive || !direct) return;
            for (int slot = 0; slot < localActors.Length; slot++)
            {
                var actor = localActors[slot];
                if (!actor || !actor.Alive || actor == owner) continue;
                Vector2 p = actor.transform.position, d = to - from;
                float t = d.sqrMagnitude > 0f ? Mathf.Clamp01(Vector2.Dot(p - from, d) / d.sqrMagnitude) : 0f;
                float miss = Vector2.Distance(p, from + d * t);
                if (miss > .6f && miss < 1.4f) PlayAnnouncerCue(localReactions.NearMiss(slot, projectileId, Time.time));
            }
        }

        // ---- Story and geography ----

        public void OnAlphaStoryProgress()
        {
            PlaySfx("checkpoint");
            SaveRun(false);
        }

        public bool HasGeographyFinitePlatform(string id) => IsGeographyFinitePlatform(id);

        /// <summary>
        /// A story device drives the transports and lift breakers it is wired to.
        /// </summary>
        public void ApplyGeographyStoryDevice(string id, bool applied) => machineLinks?.ApplyDevice(id, applied);

        public void ApplyGeographyHazardSuppression(string id, bool suppressed)
        {
            foreach (var platform in geographyPlatforms) if (platform && platform.Id == id) platform.SetSuppressed(suppressed);
            foreach (var hazard in GetComponentsInChildren<RuntimeMapHazard>(true)) if (hazard.name == id) hazard.SetStorySuppressed(suppressed);
        }

        public bool TryCampaignLiftInteraction(PrototypeActor actor)
        {
            foreach (var lift in geographyLifts)
                if (lift && (lift.TryInteract(actor, true) || lift.TryInteract(actor, false))) return true;
            return false;
        }

        /// <summary>
        /// Bots reach a goal on another floor by riding the nearest lift: they walk to its cabin,
        /// call it and ride it. Returns false when the goal is reachable on foot or no lift helps.
        /// </summary>
        public bool TryNavigateCampaignLift(PrototypeActor actor, Vector2 goal, Func<Vector2, bool> canReach, ref HeroInput input, out Vector2 entrance, out string intent)
        {
            entrance = goal; intent = null;
            if (!actor || canReach(goal) || geographyLifts.Count == 0) return false;
            var lift = geographyLifts.Where(l => l && l.Operational).OrderBy(l => Vector2.Distance(l.transform.position, actor.transform.position)).FirstOrDefault();
            if (!lift) return false;
            if (!liftQueryAfter.TryGetValue(actor, out float after) || Time.time >= after)
            {
                liftQueryAfter[actor] = Time.time + 1f;
                if (lift.TryInteract(actor, goal.y > actor.transform.position.y)) { intent = "call-lift"; input.Move = 0f; return true; }
            }
            entrance = lift.transform.position;
            intent = "approach-lift";
            return true;
        }

        // ---- Companion claims: two companions never chase the same item or stand on one spot ----

        public bool CompanionPickupAvailable(PrototypeHeroController hero, RuntimeWeaponPickup pickup)
            => pickup && !pickup.Owner
            && !companionItems.Any(l => l.Item == pickup && l.Owner != hero && l.Expires > Time.time)
            && !companionExclusions.Any(e => e.Owner == hero && e.Item == pickup && e.Until > Time.time);

        public bool TryReserveCompanionPickup(PrototypeHeroController hero, RuntimeWeaponPickup pickup)
        {
            if (!CompanionPickupAvailable(hero, pickup)) return false;
            companionItems.RemoveAll(l => l.Owner == hero || !l.Owner || l.Expires <= Time.time);
            companionItems.Add(new CompanionLease { Owner = hero, Hero = hero.Hero, Item = pickup, Expires = Time.time + 6f, Goal = pickup.transform.position });
            return true;
        }

        /// <summary>
        /// Drops the companion's claim; a failed chase also keeps it off that item for 8 s.
        /// </summary>
        public void ReleaseCompanionPickup(PrototypeHeroController hero, bool exclude)
        {
            foreach (var lease in companionItems.Where(l => l.Owner == hero).ToArray())
                if (exclude && lease.Item) companionExclusions.Add(new CompanionExclusion { Owner = hero, Item = lease.Item, Until = Time.time + 8f });
            companionItems.RemoveAll(l => l.Owner == hero);
            companionExclusions.RemoveAll(e => e.Until <= Time.time);
        }

        /// <summary>
        /// A firing spot at the given range from the target, on the companion's side first, kept
        /// 1.5 away from other companions' spots.
        /// </summary>
        public bool TryCompanionCombatPosition(PrototypeHeroController hero, PrototypeActor target, float range, Func<Vector2, bool> canReach, out Vector2 goal)
        {
            goal = hero ? (Vector2)hero.transform.position : Vector2.zero;
            if (!hero || !target) return false;
            companionPositions.RemoveAll(l => l.Owner == hero || !l.Owner || l.Expires <= Time.time);
            float side = Mathf.Sign(hero.transform.position.x - target.transform.position.x);
            if (side == 0f) side = 1f;
            foreach (float direction in new[] { side, -side })
                foreach (float distance in new[] { range, range * .75f, range * 1.25f })
                {
                    Vector2 candidate = (Vector2)target.transform.position + Vector2.right * direction * distance;
                    if (!TryStandingPosition(candidate, out var standing) || !canReach(standing)) continue;
                    if (companionPositions.Any(l => Vector2.Distance(l.Goal, standing) < 1.5f)) continue;
                    companionPositions.Add(new CompanionLease { Owner = hero, Hero = hero.Hero, Target = target, Goal = standing, Expires = Time.time + 4f });
                    goal = standing;
                    return true;
                }
            return false;
        }

        public void ReleaseCompanionCombatPosition(PrototypeHeroController hero) => companionPositions.RemoveAll(l => l.Owner == hero);

        public bool TryCompanionObjective(PrototypeHeroController hero, PrototypeHeroController leader, out CompanionMissionObjective objective)
        {
            objective = default;
            return story && story.TryObjective(hero, out objective);
        }
    }
}
