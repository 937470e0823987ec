/*
 * Maps each hero value to five fixed AI weights through a switch: risk, range factor, cover
 * interest, build interest and super readiness. Any hero value without a case gets a middle set.
 * The weights depend only on the hero, so every call for one hero gives the same values.
 */
using UnityEngine;

namespace Syvotix {
// Deterministic per-character companion profile. These are private AI
// weights, not player-facing move sets.
public readonly struct CompanionCharacterProfile {
    /// <summary>
    /// Ranges from .20 to .90 in the table. MinimumCoverDistance clamps it to 0..1 and adds up to 2
    /// to a base of 4. For example, .75 gives 4 + 1.5 = 5.5 before the cap from engagement spacing.
    /// </summary>
    public readonly float Risk;
    /// <summary>
    /// Ranges from .75 to 1.15. EngagementRange multiplies the role's base range by it, so an
    /// assault base of 3.6 with 1.10 becomes 3.96 before clamping.
    /// </summary>
    public readonly float RangeFactor;
    /// <summary>
    /// Cover interest ranges from .15 to .90, build interest from .25 to 1.00, and super readiness
    /// from .35 to .90 across the table.
    /// </summary>
    public readonly float CoverInterest;
    public readonly float BuildInterest;
    public readonly float SuperReadiness;

    /// <summary>
    /// The table below relies on this argument order: risk, range, cover, build, super. Reordering
    /// the parameters would swap weights without any compile error.
    /// </summary>
    public CompanionCharacterProfile(float risk, float range, float cover,
                                     float build, float super) {
        Risk = risk;
        RangeFactor = range;
        CoverInterest = cover;
        BuildInterest = build;
        SuperReadiness = super;
    }

    /// <summary>
    /// Every case returns a new value. There is no shared instance, and the struct is readonly.
    /// </summary>
    public static CompanionCharacterProfile For(PrototypeHero hero) {
        switch (hero) {
        case PrototypeHero.Broomguy: return new CompanionCharacterProfile(.75f, .80f, .35f, .35f, .80f);
        case PrototypeHero.Gordon:   return new CompanionCharacterProfile(.40f, .90f, .75f, .90f, .55f);
        case PrototypeHero.Mario:    return new CompanionCharacterProfile(.65f, .90f, .45f, .60f, .75f);
        case PrototypeHero.Snake:    return new CompanionCharacterProfile(.30f, 1.10f, .90f, .65f, .35f);
        case PrototypeHero.SubZero:  return new CompanionCharacterProfile(.45f, 1.00f, .70f, .50f, .65f);
        case PrototypeHero.Steve:    return new CompanionCharacterProfile(.40f, .90f, .90f, 1.00f, .50f);
        case PrototypeHero.Duke:     return new CompanionCharacterProfile(.90f, .85f, .25f, .30f, .90f);
        case PrototypeHero.Sam:      return new CompanionCharacterProfile(.85f, .90f, .30f, .35f, .90f);
        case PrototypeHero.Chief:    return new CompanionCharacterProfile(.50f, 1.00f, .80f, .65f, .65f);
        case PrototypeHero.Kratos:   return new CompanionCharacterProfile(.90f, .75f, .15f, .30f, .90f);
        case PrototypeHero.Geralt:   return new CompanionCharacterProfile(.50f, .90f, .55f, .50f, .55f);
        case PrototypeHero.Link:     return new CompanionCharacterProfile(.50f, .95f, .70f, .70f, .60f);
        case PrototypeHero.Sonic:    return new CompanionCharacterProfile(.85f, .80f, .15f, .25f, .85f);
        case PrototypeHero.MegaMan:  return new CompanionCharacterProfile(.40f, 1.10f, .80f, .60f, .60f);
        case PrototypeHero.Samus:    return new CompanionCharacterProfile(.35f, 1.10f, .80f, .70f, .45f);
        case PrototypeHero.Lara:     return new CompanionCharacterProfile(.50f, 1.05f, .70f, .75f, .65f);
        case PrototypeHero.Nathan:   return new CompanionCharacterProfile(.60f, 1.00f, .65f, .65f, .70f);
        case PrototypeHero.Leon:     return new CompanionCharacterProfile(.35f, 1.10f, .85f, .60f, .45f);
        case PrototypeHero.Dante:    return new CompanionCharacterProfile(.90f, .80f, .20f, .30f, .90f);
        case PrototypeHero.Bayonetta:   return new CompanionCharacterProfile(.80f, .90f, .30f, .35f, .85f);
        case PrototypeHero.Scorpion: return new CompanionCharacterProfile(.85f, .80f, .20f, .40f, .85f);
        case PrototypeHero.Ryu:      return new CompanionCharacterProfile(.70f, .85f, .30f, .40f, .70f);
        case PrototypeHero.Isaac:    return new CompanionCharacterProfile(.30f, 1.15f, .90f, .90f, .45f);
        case PrototypeHero.Chell:    return new CompanionCharacterProfile(.20f, 1.05f, .90f, .85f, .40f);
        case PrototypeHero.Raiden:   return new CompanionCharacterProfile(.85f, .80f, .20f, .40f, .85f);
        case PrototypeHero.Artyom:   return new CompanionCharacterProfile(.30f, 1.15f, .90f, .75f, .45f);
        }
        // The fallback is .50 risk, 1 range, .50 cover, .50 build and .60 super.
        return new CompanionCharacterProfile(.50f, 1f, .50f, .50f, .60f);
    }
}
}
