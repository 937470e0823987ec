using System;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// A handheld "vanilla" framing asked for by the gameplay rules: whether it can be used on
        /// this level and screen, and whether the pixel camera's own zoom may hold it.
        /// </summary>
        private struct VanillaAssistResolution
        {
            public bool Usable, Available;
        }

        /// <summary>
        /// Camera sizes as the pixel camera renders them: 16 pixels a unit, the render height a
        /// multiple of 8 and at least 128 pixels.
        /// </summary>
        private static class PrototypeCameraDisplay
        {
            const int PixelsPerUnit = 16;

            /// <summary>
            /// The orthographic size whose render height MvpPixelCamera draws exactly; 7.98 gives 8.
            /// </summary>
            public static float NormalizedOrthographicSize(float halfHeight)
                => Mathf.Max(128, Mathf.RoundToInt(halfHeight * 2f * PixelsPerUnit / 8f) * 8) / (2f * PixelsPerUnit);

            /// <summary>
            /// The framing the rules ask for. The gameplay rules of this version hold no such
            /// request, so there is none.
            /// </summary>
            public static float? BoundedVanillaAssistFor(MvpGameplayRules rules) => null;

            /// <summary>
            /// A request is usable when the level is at least as tall as the framing; the camera's
            /// own zoom holds it when the screen is at least as tall as its render.
            /// </summary>
            public static VanillaAssistResolution ResolveVanillaHandheldAssist(float requested, int levelHeight, int screenWidth, int screenHeight)
            {
                float halfHeight = NormalizedOrthographicSize(requested);
                return new VanillaAssistResolution
                {
                    Usable = float.IsFinite(requested) && requested > 0f && levelHeight >= halfHeight * 2f && screenWidth > 0 && screenHeight > 0,
                    Available = screenHeight >= halfHeight * 2f * PixelsPerUnit
                };
            }

            /// <summary>
            /// Without the camera's own zoom the framing keeps no fixed size.
            /// </summary>
            public static Func<float> OptionalVanillaAssistFallbackProvider() => null;

            /// <summary>
            /// The centred part of the screen that shows the framing at whole-pixel scale.
            /// </summary>
            public static Rect VanillaAssistViewport(Vector2 screen, float halfHeight, VanillaAssistResolution assist)
            {
                float renderHeight = NormalizedOrthographicSize(halfHeight) * 2f * PixelsPerUnit;
                float scale = Mathf.Max(1f, Mathf.Floor(screen.y / Mathf.Max(1f, renderHeight)));
                float height = Mathf.Min(1f, renderHeight * scale / Mathf.Max(1f, screen.y));
                return new Rect(0f, (1f - height) * .5f, 1f, height);
            }
        }
    }
}
