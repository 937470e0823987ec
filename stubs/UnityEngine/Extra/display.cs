// Stand-in for the Unity engine: the desktop that Screen reports. The window starts at 1280 × 720 on a 1920 × 1080 desktop; in a
// window or a full-screen window, currentResolution is the desktop's, and in exclusive full screen the resolution set.
namespace UnityEngine
{
    public static partial class Screen
    {
        static readonly Resolution s_Desktop = new Resolution { width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
        /// <summary>A fresh player's window (PlayerLoopHost.Reset).</summary>
        internal static void Reset() { width = 1280; height = 720; fullScreen = false; fullScreenMode = FullScreenMode.Windowed; orientation = ScreenOrientation.LandscapeLeft; }
    }
}
