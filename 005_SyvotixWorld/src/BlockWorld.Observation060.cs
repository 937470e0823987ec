using System;

namespace Syvotix.World
{
    public sealed partial class BlockWorld
    {
        /// <summary>
        /// Observes the live world for read-only encoding. Refused while the caller's native
        /// context does not hold. The cell array stands for the configuration, because Configure
        /// and RestoreSnapshot replace it.
        /// </summary>
        public bool TryObserveReadonlyWorld060(Func<bool> currentNativeContext, out WorldReadonlyObservation060 observation)
        {
            observation = null;
            if (currentNativeContext == null || !currentNativeContext()) return false;
            observation = new WorldReadonlyObservation060(CaptureSnapshot(), cells);
            return true;
        }
    }
}
