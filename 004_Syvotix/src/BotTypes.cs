/*
 * Declares value types that describe a bot's attack and mounted resources. It also declares
 * enumerations for faction, hero super ability and native attack style.
 */
namespace Syvotix
{
    /// <summary>
    /// A mutable struct, so assigning it copies every field and changes to the copy do not reach
    /// the original.
    /// </summary>
    public struct BotAttackResources
    {
        public float Range;
        public float Damage;
        public float Interval;
        public float ReloadSeconds;
        public int Pellets;
        public int Magazine;
        public int Reserve;
        public int Capacity;
        public bool Unlimited;
    }

    public enum BotFaction { Hostile, Neutral, Allied }

    public enum BotHeroSuper
    {
        /// <summary>
        /// None is the zero value, so a bot whose super was never set has none.
        /// </summary>
        None,
        Rocket,
        GravityGrab,
        ContactStar,
        C4,
        FreezeFracture,
        CraftTnt,
        ShrinkStomp,
        RunningBombDecoy,
        ShieldDome,
        GroundShockwave,
        FireCone,
        RemoteBomb,
        LongDash,
        CopyAmmo,
        MorphBombs,
        Grapple,
        DemolitionBundle,
        RocketLauncher,
        DevilMode,
        SlowTime,
        TeleportBlast,
        PenetratingHadouken,
        Stasis,
        ReturnPortal,
        BladeStorm,
        IncendiaryBurst
    }

    /// <summary>
    /// Like BotAttackResources, this is copied on assignment and defaults to all fields zero or
    /// false.
    /// </summary>
    public struct BotMountedResources
    {
        public bool Mounted;
        public bool ArmoredCabin;
        public float Health;
        public float Armor;
        public float Fuel;
        public float Speed;
        public int Ammo;
        public int Seats;
    }

    public enum BotNativeAttack { Melee, Shot, Charge, Leap, Fireball, Fuse, Burst, Dash, Heavy }
}
