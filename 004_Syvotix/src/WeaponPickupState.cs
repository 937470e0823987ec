/*
 * Tracks a picked-up weapon's owner, magazine, reserve ammunition, and reload and fire-interval
 * timers, with figures per kind read from fixed tables indexed by the kind's integer value. The
 * timers are absolute times that Tick and TryFire settle against the caller's clock.
 * PickupWeaponStatus condenses a state, or its absence, into display values. WeaponPickupSnapshot
 * is a serializable record with matching fields plus position and velocity.
 */
using System;

namespace Syvotix
{
    [Serializable]
    public sealed class WeaponPickupSnapshot
    {
        public string Id;
        public string OwnerId;
        public PickupWeaponKind Kind;
        public int Magazine;
        public int Reserve;
        public float ReloadRemaining;
        public float ShotRemaining;
        public UnityEngine.Vector2 Position;
        public UnityEngine.Vector2 Velocity;
    }

    public readonly struct PickupWeaponStatus
    {
        public readonly bool Equipped;
        public readonly bool Reloading;
        public readonly PickupWeaponKind Kind;
        public readonly int Magazine, Reserve, Capacity;
        public readonly float CooldownRatio;
        public PickupWeaponStatus(WeaponPickupState s, float now)
        {
            Equipped = s != null;
            // Without a weapon, the status reads as an unequipped Pistol with zero counts.
            Kind = s == null ? PickupWeaponKind.Pistol : s.Kind;
            Magazine = s == null ? 0 : s.Magazine;
            Reserve = s == null ? 0 : s.Reserve;
            Capacity = s == null ? 0 : s.Capacity;
            Reloading = s != null && s.ReloadUntil > now;
            // Fraction of the reload still left: 0.39 s remaining of a 0.65 s reload gives 0.6.
            CooldownRatio = Reloading ? (s.ReloadUntil - now) / s.ReloadSeconds : 0f;
        }
    }

    public sealed class WeaponPickupState
    {
        public PickupWeaponKind Kind { get; }
        public string OwnerId { get; private set; }
        public int Magazine { get; private set; }
        public int Reserve { get; private set; }
        public float ReloadUntil { get; private set; }
        public float ShotUntil { get; private set; }
        public int Capacity => new[] { 8, 3, 18, 2, 5, 3 }[(int)Kind];
        public float ReloadSeconds => new[] { .65f, .8f, .75f, .95f, .7f, .85f }[(int)Kind];
        public float Interval => new[] { .22f, .48f, .085f, .55f, .32f, .5f }[(int)Kind];
        public WeaponPickupState(PickupWeaponKind kind)
        {
            if ((int)kind < 0 || (int)kind > 5) throw new ArgumentOutOfRangeException(nameof(kind));
            // Starts full with three magazines in reserve, so kind 0 gets 8 rounds and 24 in
            // reserve.
            Kind = kind; Magazine = Capacity; Reserve = Capacity * 3;
        }
        public bool TryClaim(string owner)
        {
            if (string.IsNullOrEmpty(owner) || OwnerId != null) return false;
            OwnerId = owner; return true;
        }
        public bool Release(string owner) { if (OwnerId != owner) return false; OwnerId = null; return true; }
        public bool TryAddAmmunition(int amount, float now)
        {
            if (amount <= 0 || Reserve >= Capacity * 3) return false;
            Reserve = Math.Min(Capacity * 3, Reserve + amount);
            // Zero in ReloadUntil means no reload is pending; ammunition arriving for an empty
            // magazine starts one.
            if (Magazine == 0 && ReloadUntil <= 0f) ReloadUntil = now + ReloadSeconds;
            return true;
        }
        public void Tick(float now)
        {
            if (ReloadUntil <= 0f || now < ReloadUntil) return;
            // Moves as many rounds as the magazine has room for and the reserve can supply, then
            // clears the timer.
            int n = Math.Min(Capacity - Magazine, Reserve); Magazine += n; Reserve -= n; ReloadUntil = 0f;
        }
        public bool TryFire(string owner, float now)
        {
            // Settles a finished reload first, so a shot exactly at its end is allowed.
            Tick(now);
            if (OwnerId != owner || owner == null || now < ShotUntil || ReloadUntil > now || Magazine <= 0) return false;
            Magazine--; ShotUntil = now + Interval;
            // The shot that empties the magazine starts the reload automatically while reserve
            // remains.
            if (Magazine == 0 && Reserve > 0) ReloadUntil = now + ReloadSeconds;
            return true;
        }
        public void Restore(int magazine, int reserve, float reload, float shot, float now)
        {
            Magazine = Math.Max(0, Math.Min(Capacity, magazine));
            Reserve = Math.Max(0, Math.Min(Capacity * 3, reserve));
            ReloadUntil = reload > 0f ? now + Math.Min(ReloadSeconds, reload) : 0f;
            // Saved timers are clamped to the kind's own lengths, and a shot value of zero allows
            // firing at once.
            ShotUntil = now + Math.Max(0f, Math.Min(Interval, shot));
        }
    }
}
