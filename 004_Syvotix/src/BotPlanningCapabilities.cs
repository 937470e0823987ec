/*
 * Bit flags for optional bot planning behaviours, which combine with bitwise OR.
 */
using System;

namespace Syvotix
{
    [Flags]
    public enum BotPlanningCapabilities { None=0, Retreat=1, Coordination=2, Deception=4 }
}
