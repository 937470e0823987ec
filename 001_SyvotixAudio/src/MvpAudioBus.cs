/*
 * Names the separate audio buses whose mix levels the game controls.
 */
using UnityEngine;

namespace Syvotix.Audio
{
    public enum MvpAudioBus
    {
        Master,
        Music,
        Sfx,
        Voice,
        Announcer,
    }
}
