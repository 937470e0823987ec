/*
 * Maps the two portal monster kinds to their catalogue id strings and back. Id gives the string
 * for a kind and throws for any other enum value. TryKind matches a string against both ids and
 * reports the kind it names.
 */
using System;

namespace Syvotix
{
    /// <summary>
    /// Catalogue ids of the portal monsters: PM060_ORCHESTRANT and PM060_INTERCOM_HOUND. Ids match
    /// exactly, so any other spelling names no portal monster.
    /// </summary>
    public static class PortalMonsterCatalog060
    {
        public const string OrchestrantId = "PM060_ORCHESTRANT";
        public const string IntercomHoundId = "PM060_INTERCOM_HOUND";

        public static string Id(PortalMonsterKind060 kind)
        {
            switch (kind)
            {
                case PortalMonsterKind060.Orchestrant: return OrchestrantId;
                case PortalMonsterKind060.IntercomHound: return IntercomHoundId;
                default: throw new ArgumentOutOfRangeException(nameof(kind));
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "pm060_orchestrant" or a null id
        /// returns false and leaves kind at its default value.
        /// </summary>
        public static bool TryKind(string id, out PortalMonsterKind060 kind)
        {
            if (string.Equals(id, OrchestrantId, StringComparison.Ordinal)) { kind = PortalMonsterKind060.Orchestrant; return true; }
            if (string.Equals(id, IntercomHoundId, StringComparison.Ordinal)) { kind = PortalMonsterKind060.IntercomHound; return true; }
            kind = default;
            return false;
        }
    }
}
