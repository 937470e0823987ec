/*
 * Names two portal monster kinds and four phases, Search through Recover.
 */
using Syvotix.World;

namespace Syvotix
{
    public enum PortalMonsterKind060 { Orchestrant, IntercomHound }
    public enum PortalMonsterPhase060 { Search, Telegraph, Attack, Recover }
}
