/*
 * Simulates a fixed-step jump out of a lift cabin toward a landing point beside it. The simulation
 * only moves sideways while the body is rising and clear of the ceiling. A plan is produced only
 * if the body lands back at foot height, the clear callback accepts every sampled body centre, and
 * the landing x has support.
 */
using System;
using UnityEngine;

namespace Syvotix.Campaign
{
    public sealed class CampaignLiftEgressPlan
    {
        public float LaunchX, Direction, HoldSeconds, FlightSeconds, CeilingY;
        public Vector2 LandingFeet;
    }

    public static class CampaignLiftEgressPlanner
    {
        public static bool TryCreate(float cabinX, float width, float floorTop, Vector2 landing, Vector2 bodySize,
            float feet, float ceiling, float speed, float jumpSpeed, float gravity, float sustain,
            float acceleration, bool heroMotor, float dt, Func<Vector2, bool> clear,
            Func<float, bool> finiteLandingSupport, out CampaignLiftEgressPlan plan)
        {
            plan = null;
            // Any NaN or infinite input aborts before the geometry and step checks below.
            foreach (float value in new[] { cabinX, width, floorTop, landing.x, landing.y, bodySize.x,
                bodySize.y, feet, ceiling, speed, jumpSpeed, gravity, sustain, acceleration, dt })
                if (float.IsNaN(value) || float.IsInfinity(value)) return false;
            if (clear == null || finiteLandingSupport == null || !float.IsFinite(feet) || !float.IsFinite(speed)
                || !float.IsFinite(jumpSpeed) || !float.IsFinite(gravity) || bodySize.x <= 0f || bodySize.y <= 0f
                || speed <= 0f || jumpSpeed <= 0f || gravity <= 0f || sustain < 0f || acceleration < 0f
                || dt <= 0f || dt > 0.05f || Mathf.Abs(landing.y - floorTop) > 0.001f
                || Mathf.Abs(feet - floorTop) > 0.18f) return false;
            // Direction is +1 or -1 toward the landing point. A landing directly above cabinX
            // gives 0 and fails.
            float direction = Mathf.Sign(landing.x - cabinX);
            if (direction == 0f) return false;
            // The launch point is at the inner cabin wall on the landing side, with a 0.04 margin.
            // For example, cabinX 0, width 2 and body width 0.5 give launchX 0.71.
            float launchX = cabinX + direction * (width * 0.5f - bodySize.x * 0.5f - 0.04f);
            // The landing point must lie outside the cabin's half-width, and the cabin must leave
            // 0.04 of headroom above the body.
            if (width <= bodySize.x + 0.08f || Mathf.Abs(landing.x - cabinX) <= width * 0.5f
                || ceiling <= feet + bodySize.y + 0.04f) return false;

            float y = feet, x = launchX, vy = jumpSpeed, velocityX = 0f, held = 0f;
            bool moved = false, rising = false;
            if (!clear(new Vector2(x, y + bodySize.y * 0.5f))) return false;
            // At most 180 steps run, which is 9 simulated seconds at the largest dt of 0.05. If no
            // landing happens in that time, the method returns false.
            for (int i = 0; i < 180; ++i)
            {
                // While the hold time lasts and the body is still rising, vertical speed is reset
                // to jumpSpeed, so the ascent stays constant.
                if (held < sustain && vy > 0f) vy = jumpSpeed;
                bool sustainedAscent = vy > 0f && y + bodySize.y + 0.04f < ceiling;
                if (sustainedAscent)
                {
                    moved = true;
                    if (heroMotor)
                    {
                        // Horizontal speed starts from at least 1.5625 and gains an extra boost
                        // below 3.125, capped at speed. For example, speed 5 and dt 0.02 take 0 to
                        // 1.7625, then to 2.0225.
                        velocityX = Mathf.Max(1.5625f, velocityX) + speed * 2f * dt;
                        if (velocityX < 3.125f) velocityX += speed * 2.6f * dt;
                        velocityX = Mathf.Min(velocityX, speed);
                    }
                    else velocityX = Mathf.MoveTowards(velocityX, speed, acceleration * dt);
                    x += direction * velocityX * dt;
                }
                vy -= gravity * dt;
                y += vy * dt;
                held += dt;
                // Rising latches once the feet are 0.08 above the start. Without it, the first
                // step near floor height would count as a landing.
                rising |= y > feet + 0.08f;
                if (rising && y <= feet)
                {
                    y = feet;
                    // Landing needs some horizontal travel, a clear body position and finite
                    // support under x.
                    if (!moved || !clear(new Vector2(x, y + bodySize.y * 0.5f)) || !finiteLandingSupport(x)) return false;
                    plan = new CampaignLiftEgressPlan { LaunchX = launchX, Direction = direction,
                        HoldSeconds = sustain, FlightSeconds = held, CeilingY = ceiling, LandingFeet = landing };
                    return true;
                }
                if (!clear(new Vector2(x, y + bodySize.y * 0.5f))) return false;
            }
            return false;
        }
    }
}
