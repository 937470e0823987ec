/*
 * Continuous counterpart of the five-way helpers: directions are normalized without snapping, with
 * a facing-based fallback for zero, NaN or infinite input, then used for muzzle placement and
 * sideways spread.
 */
using UnityEngine;

namespace Syvotix
{
    /// <summary>Deterministic continuous aim helpers; input devices are deliberately out of scope.</summary>
    public static class FreeAim
    {
        public static Vector2 Normalize(Vector2 direction, int facing = 1)
        {
            if (float.IsNaN(direction.x) || float.IsNaN(direction.y) || float.IsInfinity(direction.x) || float.IsInfinity(direction.y) || direction.sqrMagnitude < .0001f)
                return Vector2.right * (facing < 0 ? -1f : 1f);
            return direction.normalized;
        }

        /// <summary>
        /// Normalize runs with its default facing, so a degenerate direction places the muzzle 0.62
        /// units to the right and 0.1 above center.
        /// </summary>
        public static Vector2 Muzzle(Vector2 center, Vector2 direction, float distance = .62f)
            => center + Vector2.up * .1f + Normalize(direction) * distance;

        /// <summary>
        /// Yields a sideways component only, the counterclockwise normal times perpendicularSpeed,
        /// not a rotated direction.
        /// </summary>
        public static Vector2 Spread(Vector2 direction, float perpendicularSpeed)
        {
            Vector2 n = Normalize(direction);
            return new Vector2(-n.y, n.x) * perpendicularSpeed;
        }
    }
}
