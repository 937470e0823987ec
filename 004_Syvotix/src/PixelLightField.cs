/*
 * Computes light values on a cell grid: a stepped brightness level, a sampled line-of-sight test
 * against solid cells the caller supplies, and a quadratic distance falloff that a blocked result
 * zeroes.
 */
using UnityEngine;

namespace Syvotix
{
    public static class PixelLightField
    {
        /// <summary>
        /// Clamps to 0.25..1 and snaps to sevenths; 0.6 gives 4.2, rounded to 4, so 4/7, and the
        /// floor 0.25 yields 2/7.
        /// </summary>
        public static float Quantize(float value) => Mathf.Round(Mathf.Clamp(value, .25f, 1f) * 7f) / 7f;

        public static bool Occluded(Vector2 source, Vector2 target, System.Func<int, int, bool> solid)
        {
            int sx = Mathf.FloorToInt(source.x), sy = Mathf.FloorToInt(source.y);
            int tx = Mathf.FloorToInt(target.x), ty = Mathf.FloorToInt(target.y);
            // Four samples per unit of distance, at most 96; a zero distance takes no samples and
            // reports the line clear.
            int steps = Mathf.Min(96, Mathf.CeilToInt(Vector2.Distance(source, target) * 4f));
            int lastX = int.MinValue, lastY = int.MinValue;
            for (int i = 1; i < steps; i++)
            {
                Vector2 p = Vector2.Lerp(source, target, i / (float)steps);
                int x = Mathf.FloorToInt(p.x), y = Mathf.FloorToInt(p.y);
                if ((x == sx && y == sy) || (x == tx && y == ty) || (x == lastX && y == lastY)) continue;
                if (solid(x, y)) return true;
                lastX = x; lastY = y;
            }
            return false;
        }

        public static float Falloff(Vector2 source, Vector2 target, float radius, float intensity, bool blocked)
        {
            if (blocked) return 0f;
            return Mathf.Clamp01(1f - (target - source).sqrMagnitude / (radius * radius)) * intensity;
        }
    }
}
