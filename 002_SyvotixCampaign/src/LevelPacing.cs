/*
 * Lists three pacing values, so a default LevelPacing is Standard.
 */
using UnityEngine;

namespace Syvotix.Campaign
{
    public enum LevelPacing
    {
        Standard,
        Assault,
        Boss,
    }
}
