/*
 * Finds a launch direction for a projectile of fixed speed under downward gravity, so that it hits
 * a target on the flatter of the two possible arcs. It starts from the straight line to the target
 * and then runs six passes. Each pass measures from where the muzzle would sit along the current
 * direction, solves the projectile angle equation for that offset, and uses the new angle in the
 * next pass.
 */
using System;
using UnityEngine;

namespace Syvotix {
// Low-arc aim solution for a gravity-affected projectile, refined over a few
// passes to account for the muzzle offset.
public static class CompanionBallistics {
    public static bool TryLowArc(Vector2 bodyCenter, Vector2 target, float speed,
                                 float gravity, float muzzleDistance,
                                 out Vector2 direction) {
        // The straight-line aim is set before the input checks, so callers still receive it when
        // the method returns false.
        direction = FreeAim.Normalize(target - bodyCenter, 1);
        if (!float.IsFinite(speed) || !float.IsFinite(gravity) || speed <= 0
            || gravity <= 0 || !float.IsFinite(target.x) || !float.IsFinite(target.y))
            return false;
        const float bodyRise = 0.1f;
        var muzzle = bodyCenter + Vector2.up * bodyRise;
        for (int pass = 0; pass < 6; pass++) {
            var delta = target - (muzzle + direction * muzzleDistance);
            var dx = Mathf.Abs(delta.x);
            var dy = delta.y;
            if (dx < 0.01f) {
                // For a near-vertical shot, the target must not be higher than the apex v²/2g.
                // With speed 10 and gravity 20, that apex is 2.5.
                if (dy > speed * speed / (2 * gravity)) return false;
                direction = dy >= 0 ? Vector2.up : Vector2.down;
                return true;
            }
            var speed2 = speed * speed;
            var discriminant = speed2 * speed2 - gravity * (gravity * dx * dx
                + 2 * dy * speed2);
            if (discriminant < 0 || !float.IsFinite(discriminant)) return false;
            // Subtracting the root picks the lower angle of the two solutions. A negative
            // discriminant means the target is out of range.
            var tangent = (speed2 - Mathf.Sqrt(discriminant)) / (gravity * dx);
            direction = new Vector2(Mathf.Sign(delta.x), tangent).normalized;
        }
        return true;
    }
}
}
