/*
 * Picks one sound resource name from a fixed family of variants for a canonical sound key, using a
 * seeded random generator. Select turns the members that pass an optional availability check into
 * a bitmask. It then drops the variant this instance returned last time for that key, if another
 * candidate remains, and picks evenly among the rest. Unknown keys, and families with no available
 * member, fall back to the canonical name itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syvotix.Audio
{
    /// <summary>
    /// Deterministic within-family SFX variant selection using only repository-local inputs.
    /// It owns no audio resources.
    /// </summary>
    public sealed class SfxVariantSelector
    {
        /// <summary>
        /// Keys compare case-insensitively, and each family's first member equals its key. A
        /// member's position in its list is its bit index in Select.
        /// </summary>
        static readonly Dictionary<string, ReadOnlyCollection<string>> Families =
            new Dictionary<string, ReadOnlyCollection<string>>(StringComparer.OrdinalIgnoreCase)
            {
                { "h01_primary", Array.AsReadOnly(new[] { "h01_primary", "h01_primary_v02", "h01_primary_v03" }) },
                { "enemy_shoot", Array.AsReadOnly(new[] { "enemy_shoot", "enemy_shoot_v02", "enemy_shoot_v03" }) },
                { "h13_primary", Array.AsReadOnly(new[] { "h13_primary", "h13_primary_v02" }) },
                { "explosion", Array.AsReadOnly(new[] { "explosion", "explosion_v02", "explosion_v03" }) },
                { "wood_break", Array.AsReadOnly(new[] { "wood_break", "wood_break_v02", "wood_break_v01", "wood_break_v03" }) },
                { "metal_break", Array.AsReadOnly(new[] { "metal_break", "metal_break_v02" }) },
                { "stone_hit_v01", Array.AsReadOnly(new[] { "stone_hit_v01", "stone_hit_v02", "stone_hit_v03", "stone_hit_v04" }) },
                { "glass_cut_v01", Array.AsReadOnly(new[] { "glass_cut_v01", "glass_cut_v02", "glass_cut_v03" }) },
                { "dig_v01", Array.AsReadOnly(new[] { "dig_v01", "dig_v02", "dig_v03" }) },
                { "craft_v01", Array.AsReadOnly(new[] { "craft_v01", "craft_v02", "craft_v03" }) },
                { "clamp_v01", Array.AsReadOnly(new[] { "clamp_v01", "clamp_v02", "clamp_v03" }) },
                { "portal_metal_v01", Array.AsReadOnly(new[] { "portal_metal_v01", "portal_metal_v02" }) },
                { "scree_collapse_v01", Array.AsReadOnly(new[] { "scree_collapse_v01", "scree_collapse_v02" }) },
            };

        readonly Random random;
        /// <summary>
        /// Holds, for each canonical key, the index of the variant this instance returned last, so
        /// repeats are avoided per family and per instance.
        /// </summary>
        readonly Dictionary<string, int> previous = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Two selectors built with the same seed and given the same calls return the same picks.
        /// </summary>
        public SfxVariantSelector(int seed) { random = new Random(seed); }
        public static IEnumerable<string> FamilyKeys => Families.Keys;

        public static IReadOnlyList<string> FamilyResources(string canonical)
        {
            ReadOnlyCollection<string> members;
            // Null or unknown keys yield an empty list instead of throwing.
            return canonical != null && Families.TryGetValue(canonical, out members) ? members : Array.Empty<string>();
        }

        public string Select(string canonical, Func<string, bool> available = null)
        {
            ReadOnlyCollection<string> members;
            if (canonical == null || !Families.TryGetValue(canonical, out members)) return canonical;

            var candidates = 0;
            var count = 0;
            // Bit i set means members[i] may be chosen. For example, with only "explosion_v02" and
            // "explosion_v03" available, candidates is 0b110 and count is 2.
            for (var i = 0; i < members.Count; i++) if (available == null || available(members[i])) { candidates |= 1 << i; count++; }
            if (count == 0) return canonical;
            // This runs only when more than one candidate exists, so a lone available variant may
            // repeat. With last = 1 and candidates 0b111, this leaves 0b101 and count 2.
            if (count > 1 && previous.TryGetValue(canonical, out var last) && (candidates & (1 << last)) != 0) { candidates &= ~(1 << last); count--; }

            var skip = random.Next(count);
            for (var i = 0; i < members.Count; i++)
                if ((candidates & (1 << i)) != 0 && skip-- == 0) { previous[canonical] = i; return members[i]; }
            return canonical;
        }
    }
}
