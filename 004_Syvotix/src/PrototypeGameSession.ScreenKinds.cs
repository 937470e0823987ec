/*
 * Nested types for the session: enums naming the shell menu screens and the per-player pause
 * screens, and a struct of barrel box, marker and fuse values.
 */
using UnityEngine;
namespace Syvotix {
public sealed partial class PrototypeGameSession : MonoBehaviour
{
    enum ShellScreen { Main, Game, NewCampaign, LoadCampaign, Settings, Language, Audio, Feedback, Castle, Conquest, Multiplayer, LocalResults, Workshop, About, Gameplay, Account, Graphics, Campaigns, Records }
    enum PersonalPauseScreen { Pause, Settings, Audio, Controls, Language, Players }
    /// <summary>
    /// As a struct it is copied on assignment, so changing a copy leaves the stored value as it
    /// was.
    /// </summary>
    struct CastleBarrelPresentation {
        public bool HasBox, HasMarker, Tnt, HasFuse, C4;
        public Vector2 BoxSize, BoxOffset;
        public float TotalFuse, RemainingFuse, PhysicalTotalFuse;
    }
}
}
