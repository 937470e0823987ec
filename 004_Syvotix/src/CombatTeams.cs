/*
 * Decides whether one actor may damage or target another, and sends spawn-protection, attack and
 * death notices to the session that governs an actor. RememberParticipant credits an actor to a
 * session, slot and team in a static map. Session uses that credit while its session runs a local
 * match or conquest, and otherwise takes the nearest PrototypeGameSession among the actor's
 * parents. CanDamage and IsEnemy try rules in order: the session's native rule, conquest factions,
 * local slots and teams, gameplay alliances, civilians, and finally the hero flag. ResetMatch
 * drops the credits of one session.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix {
// Resolves whether one actor may damage or target another. Credited match
// slots and conquest factions take precedence over the hero/non-hero split.
public static class CombatTeams {
    /// <summary>
    /// Keyed by actor, so a second RememberParticipant for the same actor replaces the earlier
    /// credit. Entries stay until ResetMatch for their session or a static reset.
    /// </summary>
    static readonly Dictionary<PrototypeActor, Credit> credits = new();
    /// <summary>
    /// Runs at subsystem registration, so credits from an earlier play session are emptied even
    /// when play mode starts without a domain reload.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetStatics() { credits.Clear(); }

    /// <summary>
    /// Team is copied from the session when the credit is made. Damage checks below ask the session
    /// for team ids again rather than reading this copy.
    /// </summary>
    sealed class Credit {
        public PrototypeGameSession Session;
        public int Slot;
        public int Team;
    }

    public static void RememberParticipant(
        PrototypeActor actor, PrototypeGameSession session, int slot) {
        // Unity's bool test rejects null and destroyed objects, so no credit is made for either.
        if (!actor || !session) return;
        credits[actor] = new Credit {
            Session = session, Slot = slot, Team = session.LocalTeamId(slot)
        };
    }

    public static void ResetMatch(PrototypeGameSession session) {
        // Keys are gathered first and removed afterwards, because removing from a Dictionary while
        // enumerating it throws.
        var stale = new List<PrototypeActor>();
        foreach (var pair in credits)
            if (pair.Value.Session == session) stale.Add(pair.Key);
        foreach (var actor in stale) credits.Remove(actor);
    }

    static PrototypeGameSession Session(PrototypeActor actor) {
        if (actor is null) return null;
        // A credit counts only while its session object still exists and is running a local match
        // or conquest. Otherwise the lookup falls back to the scene hierarchy.
        if (credits.TryGetValue(actor, out var credit)
            && credit.Session
            && (credit.Session.IsLocalMatchActive || credit.Session.IsConquestActive))
            return credit.Session;
        // The `is null` test above catches only a true null. This bool test also returns null for
        // a destroyed actor instead of searching its parents.
        return actor
            ? actor.GetComponentInParent<PrototypeGameSession>()
            : null;
    }

    public static int CreditSlot(PrototypeActor actor, PrototypeGameSession session) {
        // Returns -1 when there is no slot. A destroyed actor still passes the `is null` test, so
        // a leftover credit for this session still gives its slot.
        if (actor is null || !session) return -1;
        if (credits.TryGetValue(actor, out var credit) && credit.Session == session)
            return credit.Slot;
        return actor ? session.LocalParticipantSlot(actor) : -1;
    }

    public static bool CanDamage(PrototypeActor source, PrototypeActor target) {
        // Self-hits and hits on dead or missing targets are refused first. The source's session
        // comes before the target's, so a hit with no source still finds the target's match.
        if (!target || !target.Alive || source == target) return false;
        var session = Session(source) ?? Session(target);
        // When the native rule reports that it applies, its out value decides on its own.
        if (session && session.ArenaNativeCanDamage060(source, target, out var native))
            return native;
        if (session && session.IsConquestActive && source) {
            var attacker = source.GetComponent<RuntimeConquestRole>();
            var defender = target.GetComponent<RuntimeConquestRole>();
            // Factions decide only when both actors have a conquest role bound to this same
            // session. Different factions always may hurt each other; the same faction may only
            // when gameplay friendly fire is on.
            if (attacker != null && defender != null
                && attacker.Session == session && defender.Session == session)
                return attacker.Faction != defender.Faction
                    || session.GameplayFriendlyFire;
        }
        if (session && session.IsLocalMatchActive) {
            int attackerSlot = CreditSlot(source, session);
            int victimSlot = CreditSlot(target, session);
            // Both actors need a slot. The same slot never hurts itself. If slots 0 and 2 both map
            // to team 1, a hit between them needs LocalFriendlyFire, while slots on different
            // teams always hit.
            if (attackerSlot >= 0 && victimSlot >= 0)
                return attackerSlot != victimSlot
                    && (session.LocalTeamId(attackerSlot) != session.LocalTeamId(victimSlot)
                    || session.LocalFriendlyFire);
        }
        // When no rule above has decided, damage with no source hits anything.
        if (source is null) return true;
        if (session && session.AreGameplayAllies(source, target))
            return session.GameplayFriendlyFire;
        // A civilian pilot on either side allows the hit. Otherwise only a hero and a non-hero may
        // damage each other.
        if (source is CivilianPilot || target is CivilianPilot) return true;
        return source.IsHero != target.IsHero;
    }

    public static bool IsEnemy(PrototypeActor source, PrototypeActor target) {
        if (!target || !target.Alive || source == target) return false;
        var session = Session(source) ?? Session(target);
        // The order is the same as in CanDamage, but the friendly-fire flags are ignored. Allies
        // with friendly fire on may be damageable without counting as enemies.
        if (session && session.ArenaNativeCanDamage060(source, target, out var native))
            return native;
        if (session && session.IsConquestActive && source) {
            var attacker = source.GetComponent<RuntimeConquestRole>();
            var defender = target.GetComponent<RuntimeConquestRole>();
            if (attacker != null && defender != null
                && attacker.Session == session && defender.Session == session)
                return attacker.Faction != defender.Faction;
        }
        if (session && session.IsLocalMatchActive) {
            int attackerSlot = CreditSlot(source, session);
            int victimSlot = CreditSlot(target, session);
            if (attackerSlot >= 0 && victimSlot >= 0)
                return attackerSlot != victimSlot
                    && session.LocalTeamId(attackerSlot)
                    != session.LocalTeamId(victimSlot);
        }
        // With no source, only heroes count as enemies.
        if (!source) return target.IsHero;
        // A civilian is an enemy only to a hero, and only when it is flagged hostile to heroes.
        // Non-heroes never target it.
        if (target is CivilianPilot civilian)
            return civilian.HostileToHeroes && source.IsHero;
        return source.IsHero != target.IsHero;
    }

    public static bool SpawnProtected(PrototypeActor actor) {
        var session = Session(actor);
        // Spawn protection applies only in an active local match. With no session, the actor is
        // unprotected.
        return session && session.IsLocalMatchActive
            && session.IsLocalSpawnProtected(actor);
    }

    public static void RegisterAttack(PrototypeActor actor) {
        var session = Session(actor);
        // Attacks are reported only during a local match. In conquest, or with no session, nothing
        // is sent.
        if (session && session.IsLocalMatchActive)
            session.NotifyLocalParticipantAttack(actor);
    }

    public static bool NotifyDeath(PrototypeActor victim, PrototypeActor source) {
        var session = Session(victim);
        if (!session) return false;
        // Conquest wins when both mode flags are set. The result is false when there is no session
        // or neither mode is active. Only the victim's session is consulted.
        return session.IsConquestActive
            ? session.NotifyConquestDeath(victim, source)
            : session.IsLocalMatchActive && session.NotifyLocalParticipantDeath(victim, source);
    }
}
}
