/*
 * Mode 2 always turns touch controls off; otherwise mode 1, forced, browser, mobile or observed
 * touch turns them on.
 */
namespace Syvotix
{
    public static class TouchPreference060
    {
        public static bool Requested(int mode, bool forced, bool browser, bool mobile, bool observedTouch)
        {
            if (mode == 2) return false;
            return ((forced || mode == 1) || browser || mobile || observedTouch);
        }
    }
}
