/*
 * Snaps aim to one of five directions, right, up-right, up, up-left or left and never downward,
 * either from an up button plus horizontal axis or from a world-space delta, and derives muzzle
 * points and sideways spread from the snapped direction.
 */
using UnityEngine;

namespace Syvotix
{
    /// <summary>Deterministic five-way input with facing-based horizontal fallback.</summary>
    public static class FiveWayAim
    {
        /// <summary>
        /// A 0.15 dead zone applies to the axis: up false, horizontal 0.1, facing -1 gives (-1, 0);
        /// up true with horizontal 0.5 gives the normalized diagonal (0.707, 0.707).
        /// </summary>
        public static Vector2 Resolve(bool up, float horizontal, int facing)
        {
            if (!up) return Vector2.right * (Mathf.Abs(horizontal) > 0.15f ? Mathf.Sign(horizontal) : (facing < 0 ? -1f : 1f));
            if (Mathf.Abs(horizontal) <= 0.15f) return Vector2.up;
            return new Vector2(Mathf.Sign(horizontal), 1f).normalized;
        }

        public static Vector2 Toward(Vector2 delta, int facing = 1)
        {
            if (float.IsNaN(delta.x) || float.IsNaN(delta.y) || float.IsInfinity(delta.x) || float.IsInfinity(delta.y) || delta.sqrMagnitude < .0001f)
                return Vector2.right * (facing < 0 ? -1f : 1f);
            // Deltas on or below the horizontal collapse to left or right, which keeps the angle
            // below within 0 to 180 degrees.
            if (delta.y <= 0f) return Vector2.right * (Mathf.Abs(delta.x) > .001f ? Mathf.Sign(delta.x) : (facing < 0 ? -1f : 1f));
            // Sectors are 45 degrees wide around each direction; for example, delta (1, 2) gives
            // about 63.4 degrees, below 67.5, so it snaps up-right.
            float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
            if (angle < 22.5f) return Vector2.right;
            if (angle < 67.5f) return new Vector2(1, 1).normalized;
            if (angle <= 112.5f) return Vector2.up;
            if (angle <= 157.5f) return new Vector2(-1, 1).normalized;
            return Vector2.left;
        }

        /// <summary>
        /// Returns only a sideways offset, the counterclockwise normal of the snapped direction
        /// times the spread; degenerate input snaps with the default facing 1, so it counts as
        /// rightward.
        /// </summary>
        public static Vector2 Rotate(Vector2 forward, float perpendicularSpread)
        {
            Vector2 n = Toward(forward);
            return new Vector2(-n.y, n.x) * perpendicularSpread;
        }

        /// <summary>
        /// The muzzle sits 0.1 above center plus the snapped direction times distance.
        /// </summary>
        public static Vector2 Muzzle(Vector2 center, Vector2 direction, float distance = .62f)
            => center + Vector2.up * .1f + Toward(direction) * distance;
    }
}
