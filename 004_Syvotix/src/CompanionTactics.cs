using UnityEngine;

namespace Syvotix {
// Deterministic tactical planning helpers: the same inputs always produce the
// same role, formation offset and stand-off range.
public static class CompanionTactics {
    // FNV-1a keeps the role stable for a given run seed, which
    // string.GetHashCode does not guarantee.
    public static CompanionTacticalRole Role(
        PrototypeHero hero, int slot, string runSeed = null)
    {
        // A null or empty seed contributes 0, so the role depends only on hero and slot.
        uint seedHash = 0;
        if (!string.IsNullOrEmpty(runSeed)) {
            seedHash = 2166136261;
            foreach (char character in runSeed)
                seedHash = (seedHash ^ character) * 16777619;
        }
        // Negative slots count as 0. For example, hero index 5, slot 2 and a hash giving 3 make 10
        // % 4 = 2.
        return (CompanionTacticalRole)(
            ((int)hero + Mathf.Max(0, slot)
                + (int)(seedHash % 4u))
            % 4);
    }

    // A private lateral pad around one common leader. The offsets are
    // constants, not individual hero personalities or movesets.
    public static float FormationOffset(CompanionTacticalRole role) {
        switch (role) {
        case CompanionTacticalRole.Engineer: return -1.2f;
        case CompanionTacticalRole.Scout:    return 1.3f;
        case CompanionTacticalRole.Assault:  return 0f;
        // Any role not listed above, including the fourth, stays farthest back.
        default:                             return -2.4f;
        }
    }

    public static float MinimumCoverDistance(float risk, float engagementSpacing) {
        // Range is 4 to 6 depending on clamped risk, limited to 0.4 inside engagement spacing, and
        // never below 2.5.
        return Mathf.Max(2.5f, Mathf.Min(
            4f + Mathf.Clamp01(risk) * 2f, engagementSpacing - .4f));
    }

    // Melee or unarmed heroes without a borrowed weapon fight at contact range.
    public static float EngagementRange(
        PrototypeHero hero, CompanionTacticalRole role,
        bool borrowed, float availableRange) {
        HeroInfo info = HeroCatalog.Get(hero);
        if (!borrowed && (info.NativeMelee || info.NativeDamage <= 0))
            return 1.15f;
        float range = role switch
        {
            CompanionTacticalRole.Scout => 4.6f,
            CompanionTacticalRole.Assault => 3.6f,
            CompanionTacticalRole.Engineer => 5.4f,
            _ => 6.3f
        };
        range *= CompanionCharacterProfile.For(hero).RangeFactor;
        // Mario's native weapon is capped to a shorter reach.
        if (hero == PrototypeHero.Mario && !borrowed)
            range = Mathf.Min(range, 4.8f);
        // Results never go below 1.15 or above 80% of the available range. With very little
        // available range, 1.15 wins.
        return Mathf.Clamp(range, 1.15f,
            Mathf.Max(1.15f, availableRange * .8f));
    }
}
}
