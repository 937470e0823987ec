using System;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class MvpPixelCamera
    {
        /// <summary>The camera this component renders through (set in Awake).</summary>
        public Camera cam => view;
        /// <summary>Set by the session while a single-player vanilla assist framing is active.</summary>
        public bool usesVanillaCropGeometry;
        /// <summary>The orthographic size the vanilla assist framing holds steady, when set.</summary>
        public Func<float> stableZoomProvider;
    }
}
