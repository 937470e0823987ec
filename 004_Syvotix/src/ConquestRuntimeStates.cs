/*
 * Declares the actor, native-weapon and hazard records stored in a conquest snapshot, each with
 * range checks, and a check that ties the snapshot's owners to the run state. Require first runs
 * the run state's and snapshot's Valid methods. It then needs unique owner ids and player actors
 * whose owner id and catalog id fit their slot. Hero actors must match the portal's live
 * defenders, and an owner may hold at most one weapon and one seat. Any failure throws
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Syvotix.Progression;
using Syvotix.World;

namespace Syvotix {
// Checks that a conquest snapshot's owner ids, participant bindings, live
// defenders, held weapons and seats agree with the run state.
public static class ConquestLegacyOwnerGraph060 {
    public static void Require(ConquestRuntimeSnapshot world, ConquestRunState state,
                              string[] approvedPreviousNative = null) {
        if (world == null || state == null || !state.Valid()
            || !world.Valid(state.CurrentMap))
            throw new InvalidDataException("Invalid conquest graph context");
        // Owner ids are compared by ordinal value, with no culture rules.
        var owners = new HashSet<string>(StringComparer.Ordinal);
        foreach (var actor in world.Actors) {
            if (string.IsNullOrWhiteSpace(actor.OwnerId)
                || !owners.Add(actor.OwnerId))
                throw new InvalidDataException("Conquest actor owner not unique");
            // A previous native catalog id is accepted only when the caller
            // passes it explicitly for that slot.
            if (!actor.Hero && actor.Slot >= 0) {
                int slot = actor.Slot;
                // A player's owner id must be exactly conquest-player:<run id>:<slot>, so slot 2
                // of run R needs conquest-player:R:2. Slots at or past the player count are
                // refused.
                if (slot >= state.Campaign.PlayerCount
                    || actor.OwnerId != "conquest-player:"
                        + state.Campaign.CampaignRunId + ":" + slot.ToString()
                    || (actor.CatalogId != state.NativeCharacters[slot]
                        && (approvedPreviousNative == null
                            || slot >= approvedPreviousNative.Length
                            || actor.CatalogId != approvedPreviousNative[slot])))
                    throw new InvalidDataException(
                        "Conquest participant binding mismatch");
            }
        }
        // Hero actors must match the portal's live defenders exactly.
        if (!world.Actors.Where(a => a.Hero).Select(a => a.StableId)
                .OrderBy(x => x, StringComparer.Ordinal).SequenceEqual(
                    state.Portal.LiveDefenderIds.OrderBy(x => x,
                        StringComparer.Ordinal)))
            throw new InvalidDataException(
                "Conquest defender binding mismatch");
        // An empty owner means a loose weapon. Any other owner must be an actor in this snapshot
        // and may appear on one weapon only.
        var held = new HashSet<string>(StringComparer.Ordinal);
        foreach (var weapon in world.Weapons) {
            var owner = weapon.OwnerId;
            if (string.IsNullOrEmpty(owner)) continue;
            if (!owners.Contains(owner) || !held.Add(owner))
                throw new InvalidDataException(
                    "Conquest held owner mismatch");
        }
        // The same rule applies to seats: an owner may fill one seat across all equipment, and two
        // seats in the same vehicle also fail.
        var seated = new HashSet<string>(StringComparer.Ordinal);
        foreach (var equipment in world.Equipment)
            foreach (var occupant in equipment.Occupants) {
                if (string.IsNullOrEmpty(occupant)) continue;
                if (!owners.Contains(occupant) || !seated.Add(occupant))
                    throw new InvalidDataException(
                        "Conquest seat owner mismatch");
            }
    }
}

// Saved native weapon state with bounded counters and timers.
[Serializable]
public sealed class ConquestNativeState {
    /// <summary>
    /// Magazine runs 0..256, reserve 0..1024, super charges 0..3 and armor 0..100.
    /// </summary>
    public int Magazine, Reserve, SuperCharges, Armor;
    public float ActionTime, FireRemaining, ReloadRemaining, SuperRemaining, JumpRemaining;
    public bool Valid() {
        // ActionTime has no upper bound, while the other timers are capped at 60.
        return Magazine >= 0 && Magazine <= 256 && Reserve >= 0 && Reserve <= 1024
            && SuperCharges >= 0 && SuperCharges <= 3 && Armor >= 0 && Armor <= 100
            && Finite(ActionTime) && ActionTime >= 0
            && Finite(FireRemaining) && FireRemaining >= 0 && FireRemaining <= 60
            && Finite(ReloadRemaining) && ReloadRemaining >= 0 && ReloadRemaining <= 60
            && Finite(SuperRemaining) && SuperRemaining >= 0 && SuperRemaining <= 60
            && Finite(JumpRemaining) && JumpRemaining >= 0 && JumpRemaining <= 60;
    }
    static bool Finite(float f) { return float.IsFinite(f); }
}

[Serializable]
public sealed class ConquestActorState {
    public string StableId, CatalogId, OwnerId;
    /// <summary>
    /// -1 marks an actor with no player slot, and hero actors must keep it.
    /// </summary>
    public int Slot = -1;
    public bool Hero, Detached;
    public Vector2 Position, Velocity;
    public float Health, Armor;
    public ConquestNativeState Native;
    public int[] HeroCharges, HeroArmor;
    public bool Valid(int width, int height) {
        // These length limits are exclusive: stable ids must be under 128 characters and owner ids
        // under 160.
        if (string.IsNullOrEmpty(StableId) || StableId.Length >= 128) return false;
        if (string.IsNullOrEmpty(OwnerId) || OwnerId.Length >= 160) return false;
        if (Slot < -1 || Slot >= 4) return false;
        // Positions may lie up to 4 past either side, 8 below and 16 above the world. A width of
        // 64 allows x from −4 to 68.
        if (!float.IsFinite(Position.x) || !float.IsFinite(Position.y)
            || Position.x < -4 || Position.x > width + 4
            || Position.y < -8 || Position.y > height + 16) return false;
        // Speed is compared squared, so anything faster than 200 is refused.
        if (!float.IsFinite(Velocity.x) || !float.IsFinite(Velocity.y)
            || Velocity.sqrMagnitude > 200 * 200) return false;
        // Health must be above zero and at most 10000. Armor may be zero.
        if (!float.IsFinite(Health) || Health <= 0 || Health > 10000
            || !float.IsFinite(Armor) || Armor < 0 || Armor > 10000) return false;
        // A non-hero needs a catalog id that ConquestRunState supports and a valid native state.
        if (!Hero)
            return ConquestRunState.Supported(CatalogId) && Native != null && Native.Valid();
        // Enum.TryParse also accepts numeric strings. IsDefined then limits the result to named
        // hero values.
        return Slot == -1 && Enum.TryParse(CatalogId, out PrototypeHero h)
            && Enum.IsDefined(typeof(PrototypeHero), h);
    }
}

/// <summary>
/// Pairs a hazard id with its map hazard state. The snapshot check needs both, and may clear
/// all-empty debris in the state.
/// </summary>
[Serializable]
public sealed class ConquestHazardState { public string Id; public MapHazardState State; }
}
