/*
 * Models a weapon's burst budget: a fixed number of uses, a pause of fixed length when the burst
 * runs dry, and, for weapons that do not reload, a full refill after the same length of idle time.
 * WeaponCadence keeps absolute times and brings them up to date in Advance on every query. Capture
 * turns these times into relative seconds, and Restore rebuilds them against a new clock,
 * accepting only a state from a weapon with the same settings.
 */
using System;
using UnityEngine;

namespace Syvotix
{
    [Serializable]
    public sealed class WeaponCadenceState
    {
        public int Capacity;
        public int Remaining;
        public WeaponCadencePhase Pause;
        public float Recovery, WaitRemaining, IdleRemaining;
        /// <summary>
        /// Bounds a saved state: capacity 1..256, recovery above zero and up to 60 seconds, both
        /// timers within recovery, and a pending wait only when the burst is empty.
        /// </summary>
        public bool Valid() => Capacity >= 1 && Capacity <= 256 && Remaining >= 0 &&
            Remaining <= Capacity && Pause != WeaponCadencePhase.Ready &&
            Enum.IsDefined(typeof(WeaponCadencePhase), Pause) && float.IsFinite(Recovery) && Recovery > 0f &&
            Recovery <= 60f && float.IsFinite(WaitRemaining) && WaitRemaining >= 0f &&
            WaitRemaining <= Recovery && float.IsFinite(IdleRemaining) &&
            IdleRemaining >= 0f && IdleRemaining <= Recovery &&
            (Remaining == 0 || WaitRemaining == 0f);
    }

    public readonly struct WeaponCadenceSnapshot
    {
        public readonly WeaponCadencePhase Phase;
        public readonly int Remaining;
        public readonly int Capacity;
        public readonly float CooldownRemaining;
        public readonly float CooldownRatio;
        public WeaponCadenceSnapshot(
            WeaponCadencePhase phase,
            int remaining,
            int capacity,
            float seconds,
            float ratio)
        {
            Phase = phase;
            Remaining = remaining;
            Capacity = capacity;
            CooldownRemaining = seconds;
            CooldownRatio = ratio;
        }
    }

    public sealed class WeaponCadence
    {
        private readonly int capacity;
        private readonly float recovery;
        private readonly WeaponCadencePhase pause;
        private int remaining;
        private float readyAt = float.NegativeInfinity;
        /// <summary>
        /// Starting at negative infinity makes the idle time infinite, so Capture of an unused
        /// weapon reports zero idle time remaining.
        /// </summary>
        private float lastUse = float.NegativeInfinity;

        public WeaponCadence(int capacity, float recovery, WeaponCadencePhase pause)
        {
            if (capacity < 1 || recovery <= 0f || float.IsNaN(recovery) ||
                float.IsInfinity(recovery) || pause == WeaponCadencePhase.Ready)
                throw new ArgumentOutOfRangeException();
            this.capacity = remaining = capacity;
            this.recovery = recovery;
            this.pause = pause;
        }

        public int ObservedRemaining => remaining;

        private void Advance(float now)
        {
            if (float.IsNaN(now) || float.IsInfinity(now)) throw new ArgumentOutOfRangeException(nameof(now));
            if (remaining == 0 && now >= readyAt) remaining = capacity;
            // Weapons that do not reload also refill a partly used burst after recovery seconds
            // without use. With ForPrimary(2), firing two of six shots and waiting 0.65 s brings
            // the burst back to six, while a Reloading weapon would stay at four.
            if (pause != WeaponCadencePhase.Reloading && remaining > 0 && now - lastUse >= recovery) remaining = capacity;
        }

        public bool TryUse(float now, out bool startedPause)
        {
            Advance(now);
            startedPause = false;
            if (remaining == 0) return false;
            remaining--; lastUse = now;
            // The use that empties the burst starts the pause and reports it once through
            // startedPause.
            if (remaining == 0) { readyAt = now + recovery; startedPause = true; }
            return true;
        }

        public WeaponCadenceSnapshot Read(float now)
        {
            Advance(now);
            // The ratio is wait over recovery, so 0.3 s left of a 0.75 s recovery gives 0.4.
            float wait = remaining == 0 ? Math.Max(0f, readyAt - now) : 0f;
            return new WeaponCadenceSnapshot(remaining == 0 ? pause : WeaponCadencePhase.Ready,
                remaining, capacity, wait, wait / recovery);
        }

        public WeaponCadenceState Capture(float now)
        {
            Advance(now);
            return new WeaponCadenceState {
                Capacity = capacity, Remaining = remaining, Pause = pause, Recovery = recovery,
                WaitRemaining = remaining == 0 ? Math.Max(0f, readyAt - now) : 0f,
                IdleRemaining = Math.Max(0f, recovery - Math.Max(0f, now - lastUse))
            };
        }

        public void Restore(WeaponCadenceState state, float now)
        {
            // Capacity, pause and recovery must match exactly, because they are set once by the
            // constructor and cannot change.
            if (state == null || !state.Valid() || state.Capacity != capacity ||
                state.Pause != pause || state.Recovery != recovery || !float.IsFinite(now))
                throw new ArgumentException("Weapon cadence identity differs.");
            remaining = state.Remaining;
            readyAt = now + state.WaitRemaining;
            // An IdleRemaining of zero puts lastUse a full recovery in the past, so the idle
            // refill is due at once.
            lastUse = now - (recovery - state.IdleRemaining);
        }

        public static WeaponCadence ForPrimary(int hero)
        {
            // Heroes 0, 2, 3 and 4 get ranged bursts; any other index, including 1, falls back to
            // the melee cadence.
            switch (hero)
            {
                case 0: return new WeaponCadence(3, 0.75f, WeaponCadencePhase.Reloading);
                case 2: return new WeaponCadence(6, 0.65f, WeaponCadencePhase.Venting);
                case 3: return new WeaponCadence(8, 0.7f, WeaponCadencePhase.Reloading);
                case 4: return new WeaponCadence(5, 0.7f, WeaponCadencePhase.Venting);
                default: return ForMelee();
            }
        }

        public static WeaponCadence ForMelee() =>
            new WeaponCadence(3, 0.65f, WeaponCadencePhase.Recovering);
    }
}
