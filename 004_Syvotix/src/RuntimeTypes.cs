/*
 * Declares the runtime's shared gameplay enums, the HeroInput and RuntimeBotCapabilities value
 * structs, and the interfaces used to reach damage regions, enemy brains, campaign save sources,
 * companion bot scenarios, equipment users, map editor sources, prepared world graphs and source
 * registries. ICompanionScenarioSource060 mirrors IBotNativeGateway060's binding, motor lock,
 * mission reference, observation, capability and CancelSafe members, and adds candidate listing
 * and HeroInput translation. Enums without explicit values number from 0 in declared order, so the
 * first member of each is its default.
 */
using System;
using System.Collections.Generic;
using Syvotix.Bots060;
using Syvotix.Online;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public enum EnemyArchetype
    {
        GuardBrawler,
        GuardShooter,
        MushroomTrooper,
        ArmoredTurtle,
        HeadPest,
        EmberImp,
        Creeperish,
        CardboardCommando,
        AshNinja,
        NervousTurret,
        Fanghound,
        Bruiser
    }

    public enum EnemyAttackPattern
    {
        Melee,
        Shot,
        Charge,
        Leap,
        Fireball,
        Fuse,
        Burst,
        Dash,
        Heavy
    }

    /// <summary>
    /// Has 26 members, numbered 0 to 25, the same count as HeroSuperCategory and PrototypeHero.
    /// </summary>
    public enum HeroAttackCategory
    {
        Shotgun,
        Crowbar,
        Fireball,
        SuppressedPistol,
        IceShard,
        Pickaxe,
        Minigun,
        PiercingCannon,
        RifleBurst,
        ChainBlades,
        SwordCombo,
        SwordWave,
        SpinDash,
        ChargeBuster,
        ChargeBeam,
        DualPistols,
        MovingRifle,
        StunPistol,
        AdaptiveSwordPistols,
        FourGunKick,
        Harpoon,
        Hadouken,
        PlasmaCutter,
        PortalGun,
        Katana,
        PressureRifle
    }

    /// <summary>
    /// Jump has separate JumpPressed and JumpHeld fields. AimUp, MouseAim and PausePressed have no
    /// same-named flag in OnlineButtons or InputButtons060.
    /// </summary>
    public struct HeroInput
    {
        public float Move;
        public Vector2 AimDirection;
        public bool AimUp;
        public bool MouseAim;
        public Vector2 PointerPosition;
        public bool JumpPressed;
        public bool JumpHeld;
        public bool FireHeld;
        public bool SuperPressed;
        public bool MeleePressed;
        public bool InteractPressed;
        public bool PausePressed;
        public bool SecondaryFireHeld;
        public bool DropPressed;
        public bool BuildPressed;
    }

    public enum HeroResourceKind
    {
        Magazine,
        Heat,
        Fatigue,
        Pressure
    }

    public enum HeroSuperCategory
    {
        Rocket,
        GravityHold,
        InvulnerableContact,
        TimedDecoy,
        FreezeBridge,
        BuildExplosive,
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
    /// Adds TryHit on top of both damage interfaces, so any implementer must also satisfy
    /// IWorldTriggerDamageable and IWorldDamageable.
    /// </summary>
    public interface IActorProjectileRegion : IWorldTriggerDamageable, IWorldDamageable
    {
        bool TryHit(PrototypeActor source, float damage, Vector2 impulse);
    }

    public interface IAlphaEnemyBrain
    {
        bool Tick(float scaledDelta);
        string AnimationPose { get; }
        Vector2 AimDirection { get; }
    }

    /// <summary>
    /// Exposes one authenticated owner and one current state per campaign side, heroes and
    /// invaders, plus VerifyExactRemote for a remote save version.
    /// </summary>
    public interface IAuthenticatedCampaignSaveSource
    {
        Guid AuthenticatedOwner { get; }
        bool VerifyExactRemote(CampaignSaveVersion remote);
        MvpRunState TrustedHeroesCurrent { get; }
        ConquestRunState TrustedInvadersCurrent { get; }
    }

    /// <summary>
    /// Candidates and InputFor both take the native HeroInput and a clock frame, and InputFor
    /// returns a HeroInput for a given BotAction060.
    /// </summary>
    public interface ICompanionScenarioSource060
    {
        BotStamp060 CurrentBinding { get; }
        string EquipmentOwnerId { get; }
        string MissionReference { get; }
        bool MotorLocked { get; }
        void Observe(BotMemory060 memory, BotClockFrame060 clock);
        IReadOnlyList<BotCandidate060> Candidates(HeroInput nativeTactics, BotClockFrame060 clock);
        IReadOnlyDictionary<string, BotCapability060> ActualCapabilities();
        HeroInput InputFor(BotAction060 action, HeroInput nativeTactics, BotClockFrame060 clock);
        BotOutcome060 Start(BotAction060 action);
        BotOutcome060 CancelSafe(BotAction060 action, BotFailure060 reason);
    }

    public interface IEquipmentUser
    {
        string EquipmentUserId { get; }
        PrototypeActor EquipmentActor { get; }
        RuntimeSharedEquipment MountedEquipment { get; }
    }

    public interface IMapEditorBackendKeyCatalog
    {
        string[] EnumerateKeys();
    }

    /// <summary>
    /// LegacyStatus uses MapEditorLegacyReadStatus, whose default is Idle at 0; the payload comes
    /// out through TryTakeLegacyPayload's out parameter.
    /// </summary>
    public interface IMapEditorLegacySource
    {
        MapEditorLegacyReadStatus LegacyStatus { get; }
        string LegacyError { get; }
        void BeginLegacyRead();
        bool TryTakeLegacyPayload(out MapEditorLegacyPayload payload);
    }

    /// <summary>
    /// Extends IDisposable, so whoever holds an instance is expected to call Dispose.
    /// </summary>
    public interface IPreparedWorldGraph060 : IDisposable
    {
        Guid WorldInstanceId { get; }
        ulong CaptureBoundary { get; }
        void ValidateComplete();
    }

    /// <summary>
    /// TryValidateExact hands out its selection as an object, and IsCurrent takes an object of the
    /// same untyped form back.
    /// </summary>
    internal interface IReviewedOrdinarySaveRegistry060
    {
        int MaximumResponseBytes { get; }
        bool TryValidateExact(byte[] originalResponse, Guid acceptedOwner, long acceptedEpoch, string packagedContent, out object immutableSelection);
        bool IsCurrent(object immutableSelection);
    }

    /// <summary>
    /// CurrentEpoch and expectedProviderEpoch are both long, so the two compare without conversion.
    /// </summary>
    internal interface ISourceRegistryCurrentAuthority060
    {
        long CurrentEpoch { get; }
        bool MatchCurrentSelectedSource(PrototypeGameSession session, CurrentRoomMetadata060 room, SourceLocalView060 selected, long expectedProviderEpoch, int localSlot, PrototypeActor actualCollector, Guid admittedOwner, Guid admittedLease, long connection);
    }

    public enum LocalDesiredInput
    {
        None,
        KeyboardPrimary,
        KeyboardSecondary,
        Gamepad,
        Touch
    }

    public enum LocalKeyboardRole
    {
        Primary,
        Secondary
    }

    public enum LocalMatchMode
    {
        HeroesVersusAi,
        FreeForAll,
        CooperativeCampaign,
        EndlessCastle
    }

    /// <summary>
    /// ThreeMinutes is 0 and the default duration, not Infinite.
    /// </summary>
    public enum LocalRoundDuration
    {
        ThreeMinutes,
        TenMinutes,
        Infinite
    }

    public enum LocalSeatRole
    {
        Empty,
        Human,
        Bot
    }

    /// <summary>
    /// Weapons 1, Equipment 2 and Transport 4 are single bits; All is 7, and Weapons | Transport,
    /// for example, is 5.
    /// </summary>
    [Flags]
    public enum LocalSupplyDrops
    {
        None = 0,
        Weapons = 1,
        Equipment = 2,
        Transport = 4,
        All = Weapons | Equipment | Transport
    }

    public enum MapEditorLegacyReadStatus
    {
        Idle,
        Reading,
        Ready,
        Failed
    }

    public enum MapEditorMarkerKind
    {
        Spawn,
        Exit,
        Checkpoint,
        Rescue,
        Boss,
        Portal
    }

    public enum MapHazardKind
    {
        Steam,
        ChemicalDrip,
        Fan,
        MovingPlatform,
        CrumblePlatform,
        WaterDrip
    }

    public enum MvpControlPreset
    {
        Classic,
        WasdMouse
    }

    public enum MvpInputAction
    {
        Left,
        Right,
        Jump,
        Fire,
        Super,
        Melee,
        Interact,
        Pause,
        SecondaryFire,
        Drop,
        AimUp,
        Build
    }

    /// <summary>
    /// Lists 24 pad inputs: eight stick directions, four face buttons, two shoulders, two triggers,
    /// Start, Select, two stick presses and four d-pad directions.
    /// </summary>
    public enum MvpPadControl
    {
        LeftStickLeft,
        LeftStickRight,
        LeftStickUp,
        LeftStickDown,
        RightStickLeft,
        RightStickRight,
        RightStickUp,
        RightStickDown,
        South,
        East,
        West,
        North,
        LeftShoulder,
        RightShoulder,
        LeftTrigger,
        RightTrigger,
        Start,
        Select,
        LeftStickPress,
        RightStickPress,
        DpadLeft,
        DpadRight,
        DpadUp,
        DpadDown
    }

    public enum PartyCameraMode
    {
        Shared,
        Split,
        Automatic
    }

    public enum PickupWeaponKind
    {
        Pistol,
        Shotgun,
        MachineGun,
        GrenadeLauncher,
        DuckShooter,
        AirBurst
    }

    public enum PortalSuccessorLocalWriteKind060
    {
        MetadataTransition,
        FullCheckpoint
    }

    /// <summary>
    /// Holds 26 heroes, numbered 0 to 25 in declared order, so inserting one renumbers every later
    /// member.
    /// </summary>
    public enum PrototypeHero
    {
        Broomguy,
        Gordon,
        Mario,
        Snake,
        SubZero,
        Steve,
        Duke,
        Sam,
        Chief,
        Kratos,
        Geralt,
        Link,
        Sonic,
        MegaMan,
        Samus,
        Lara,
        Nathan,
        Leon,
        Dante,
        Bayonetta,
        Scorpion,
        Ryu,
        Isaac,
        Chell,
        Raiden,
        Artyom
    }

    /// <summary>
    /// All bools default to false, MoveSpeed and SuperCharges to 0 and the string ids to null, so a
    /// default value reports no abilities.
    /// </summary>
    public struct RuntimeBotCapabilities
    {
        public string ActorId;
        public string AggressorId;
        public BotFaction Faction;
        public BotNativeAttack NativePattern;
        public BotHeroSuper HeroSuper;
        public int SuperCharges;
        public BotAttackResources NativeAttack;
        public BotAttackResources CurrentWeapon;
        public bool HasCurrentWeapon;
        public bool CanCarryWeapon;
        public bool CanDrive;
        public bool CanPilotExosuit;
        public bool CanJump;
        public bool CanClimb;
        public bool Stationary;
        public float MoveSpeed;
        public BotMountedResources Equipment;
    }

    /// <summary>
    /// Order differs from EquipmentKind: here Exosuit is 1 and Tank is 2, there Tank is 1 and
    /// Exosuit is 2, so an integer cast between the two swaps them. Car, Jetpack and Glider keep 0,
    /// 3 and 4.
    /// </summary>
    public enum SharedEquipmentKind
    {
        Car,
        Exosuit,
        Tank,
        Jetpack,
        Glider
    }

    /// <summary>
    /// Unknown is 0, so an unset origin reads as Unknown.
    /// </summary>
    internal enum SourceMaximumOrigin060
    {
        Unknown,
        NativeFieldObserved,
        NativeDefinitionObserved,
        NativeConstantObserved,
        RestoredFieldObserved
    }

    /// <summary>
    /// Auto is 0 and the default mode.
    /// </summary>
    public enum TouchControlMode
    {
        Auto,
        On,
        Off
    }

    /// <summary>
    /// Ready is 0 and the default phase.
    /// </summary>
    public enum WeaponCadencePhase
    {
        Ready,
        Reloading,
        Venting,
        Recovering
    }
}
