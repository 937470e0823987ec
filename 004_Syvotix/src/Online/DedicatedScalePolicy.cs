namespace Syvotix.Online
{
    using System;

    /// <summary>
    /// Forces scale 0 while a result is held, or while there are no owners and activity is allowed.
    /// Release restores the pre-hold scale, or the last one written while held, unless a native
    /// pause intervened.
    /// </summary>
    public sealed class DedicatedScalePolicy
    {
        private float beforeHold;
        private bool nativePaused;
        public bool Held { get; private set; }

        public float NativeWrite(float requested, float current)
        {
            Validate(requested);
            // While held the native write is swallowed, but the requested scale is remembered so
            // release applies it (a requested 0 keeps the game paused).
            if (Held) { nativePaused = requested == 0; beforeHold = requested; return 0; }
            nativePaused = requested == 0;
            return requested;
        }

        public float Evaluate(float current, bool zeroOwners, bool resultHeld, bool activeAllowed)
        {
            Validate(current);
            if (resultHeld || (zeroOwners && activeAllowed))
            {
                if (!Held) { beforeHold = current; Held = true; nativePaused = current == 0; }
                return 0;
            }
            if (!Held) return current;
            Held = false;
            // A native pause wins over restoring; when activity is not allowed, the current value
            // stays.
            if (nativePaused) return 0;
            if (!activeAllowed) return current;
            return beforeHold;
        }

        public void Reset() { Held = false; nativePaused = false; beforeHold = 0; }
        private static void Validate(float scale) { if (float.IsNaN(scale) || float.IsInfinity(scale) || scale < 0 || scale > 100) throw new ArgumentOutOfRangeException("scale"); }
    }
}
