/*
 * Declares the enumerations used by alpha actors. They cover abilities, whether an actor is an
 * enemy or an NPC, boss attack moves with their stages and signals, movement styles, and NPC
 * dispositions and roles. All of them are plain int-backed enums numbered from zero in declaration
 * order, so reordering members changes any stored integer values.
 */
namespace Syvotix
{
    public enum AlphaAbility
    {
        /// <summary>
        /// None is the first member, so it is the value of an AlphaAbility field that was never
        /// assigned.
        /// </summary>
        None,
        Shotgun,
        Spit,
        ColumnSlam,
        PistonJump,
        Cable,
        ClubStone,
        BladeCombo,
        Repair,
        Heal,
        Guide,
        Trade,
        Build,
        Radio,
        DisableCamera
    }

    public enum AlphaActorKind { Enemy, Npc }

    public enum AlphaBossAttack
    {
        RocketVolley,
        FootSlam,
        FloorPress,
        SteamLane,
        FlameCone,
        BoilerHop,
        ChainSwing,
        HatchVolley,
        Dive,
        TailSweep,
        ShutterVolley,
        PortalAdds,
        FloorPulse,
        EyeVolley,
        StoneThrow,
        HandPress,
        RubbleShower,
        LegStep,
        CannonSweep,
        LightningColumn,
        DeliveryDive,
        CargoDrop,
        BoarCharge,
        ReflectorOrb,
        CannonSwap,
        RollingBomb,
        RailShot,
        BiteLunge,
        RootJab,
        SporeBurst,
        HandVolley,
        HammerSlam,
        ShoulderRush,
        EnergyFlight,
        VerticalStomp,
        DragonSwoop,
        AcidSpit,
        TentacleLane,
        PalmStrike,
        BearCharge,
        ClawSwipes
    }

    /// <summary>
    /// None is the zero value, so an unset signal means no event rather than one of the listed
    /// transitions.
    /// </summary>
    public enum AlphaBossSignal { None, WarningStarted, AttackStarted, RecoveryStarted, Defeated }

    /// <summary>
    /// Waiting is the first member and therefore the default stage of a newly created value.
    /// </summary>
    public enum AlphaBossStage { Waiting, Warning, Active, Recovery, Defeated }

    public enum AlphaMovementRole { Ground, Crawler, Hover, Cart, Hop }

    public enum AlphaNpcDisposition { Neutral, Cautious, Opportunist, Mischievous, Hostile }

    public enum AlphaNpcRole
    {
        Guide,
        Survey,
        OpenSideDoor,
        Radio,
        Trade,
        Repair,
        Cheer,
        Build,
        Courier,
        Escort,
        Supply,
        Medic,
        DisableCamera,
        BuildDecoy
    }
}
