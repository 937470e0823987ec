/*
 * Holds the session's per-seat, menu, checkpoint, online and campaign state, plus two helpers and
 * several nested record types. AddEncounterSlot checks the tiles around a candidate point and
 * records a position and an MvpEncounterSlot together in an EncounterSlotContext. MenuRow draws
 * one immediate-mode menu button, keeps the focused row scrolled into view, and advances the
 * shared row cursor in a MenuRowContext for the next row. Most arrays of length 4 are indexed by
 * player seat, and those of length 3 by save slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix {
    public sealed partial class PrototypeGameSession : MonoBehaviour {
        /// <summary>
        /// Classifies a candidate encounter point into three flags and always records it, even when
        /// every flag is false. The point's column and the tile row under it anchor every check.
        /// For example, (10.4, 5.7) gives center 10 and floor 4, so columns 9 to 11 are tested.
        /// </summary>
        private void AddEncounterSlot(Vector2 point, bool shooter, ref EncounterSlotContext context) {
            // Flooring point.y - 1 picks the tile row the point stands on, and rows floor + 1 and
            // up are the space the encounter occupies.
            int center = Mathf.FloorToInt(point.x);
            int floor = Mathf.FloorToInt(point.y - 1f);
            // platform starts true and any one of the three columns can clear it, so all three
            // must pass.
            bool platform = true;
            for (int dx = -1; dx <= 1; dx++) {
                BlockMaterial material = Layout.At(center + dx, floor);
                // Since && binds tighter than ||, a column fails if its floor tile is not Dirt,
                // Wood or Brick, if the tile at floor - 1 is Empty, or if either of the two tiles
                // above the floor is occupied.
                if (material != BlockMaterial.Dirt && material != BlockMaterial.Wood && material != BlockMaterial.Brick
                    || Layout.At(center + dx, floor - 1) == BlockMaterial.Empty
                    || Layout.At(center + dx, floor + 1) != BlockMaterial.Empty
                    || Layout.At(center + dx, floor + 2) != BlockMaterial.Empty)
                    platform = false;
            }
            // All over an empty sequence is true, so a layout with no anchors or rescue points
            // passes the distance part. The point must be at least 6 units horizontally from each
            // of them and at least 8 from the exit.
            bool clear = Enumerable.Concat(Layout.RecoveryAnchors, Layout.RescuePoints)
                .All(p => Mathf.Abs(p.x - point.x) >= 6f) && Mathf.Abs(point.x - Layout.Exit.x) >= 8f;
            // clear also needs a 3-wide, 4-high pocket of Empty layout tiles above the floor row.
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = 1; dy <= 4; dy++)
                    if (Layout.At(center + dx, floor + dy) != BlockMaterial.Empty) clear = false;
            // barrier builds on platform but asks for a wider 8-unit gap from anchors and rescue
            // points.
            bool barrier = platform && Enumerable.Concat(Layout.RecoveryAnchors, Layout.RescuePoints)
                .All(p => Mathf.Abs(p.x - point.x) >= 8f);
            // This check reads the live World's solidity over a 3-by-3 area, not Layout.At, so
            // blocks present at runtime can rule out a barrier even where the layout is empty.
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = 1; dy <= 3; dy++)
                    if (World.IsSolid(center + dx, floor + dy)) barrier = false;
            // positions and slots are appended together, so index i in one list describes the same
            // point as index i in the other.
            context.positions.Add(point);
            context.slots.Add(new MvpEncounterSlot(shooter, platform, clear, barrier));
        }

        /// <summary>
        /// Draws one button at context.row, scrolls the matching scroll view so the focused row
        /// stays visible, and moves context.row down for the next call. It returns true only when
        /// the button was clicked and the row is enabled. GUI.enabled and GUI.backgroundColor are
        /// restored before returning, so callers see no leftover state.
        /// </summary>
        private bool MenuRow(
            string text, bool enabled, bool? active, float rightInset, ref MenuRowContext context) {
            // ANDing with the previous value keeps a row disabled when an outer scope has already
            // disabled the GUI.
            bool old = GUI.enabled;
            GUI.enabled = old && enabled;
            Color previousBackground = GUI.backgroundColor;
            GUI.backgroundColor = new Color(0.105f, 0.15f, 0.19f);
            // The shared menu style is copied so the per-row text colors set below do not leak
            // into other rows.
            GUIStyle style = new(context.menuStyle);
            // A row is highlighted when it holds keyboard focus or when active is true; both null
            // and false count as not active.
            bool rowActive = (menuButton == menuFocus) || active == true;
            style.normal.textColor = rowActive ? new Color(0.035f, 0.08f, 0.07f) : new Color(0.9f, 0.94f, 0.93f);
            style.hover.textColor = style.normal.textColor;
            style.active.textColor = style.normal.textColor;
            // These three screens use a smaller 14-point font on every row.
            if (shellScreen is ShellScreen.Game or ShellScreen.Conquest or ShellScreen.LoadCampaign)
                style.fontSize = 14;
            bool gameplayScroll = context.gameplayScrollOpen;
            // Keeps the focused row inside the main menu viewport. For example, with row 500 and y
            // 40 the row top is 400 in scroll space. With a 300-high viewport at scroll 0, 400 +
            // 45 exceeds 300, so the scroll becomes 145 and the row's bottom lines up with the
            // viewport's bottom.
            if (context.followMainFocus && menuButton == menuFocus) {
                // The 60-unit offset converts the panel-space row into the scroll view's content
                // space, and 45 is the main menu's row height.
                float top = context.row - (context.y + 60f);
                if (top < mainMenuScroll.y) {
                    mainMenuScroll.y = top;
                } else if (top + 45f > mainMenuScroll.y + context.mainViewportHeight) {
                    mainMenuScroll.y = top + 45f - context.mainViewportHeight;
                }
            }
            // Same follow logic for the gameplay menu, with a 68-unit offset and 36-unit rows to
            // match the shorter buttons drawn there.
            if (context.followGameplayFocus && menuButton == menuFocus) {
                float top = context.row - (context.y + 68f);
                float bottom = top + 36f;
                if (top < gameplayMenuScroll.y) {
                    gameplayMenuScroll.y = top;
                } else if (bottom > gameplayMenuScroll.y + context.gameplayViewportHeight) {
                    gameplayMenuScroll.y = bottom - context.gameplayViewportHeight;
                }
            }
            // The button is inset 28 units on both sides plus rightInset on the right. Its height
            // is 36 in the gameplay scroll view and 45 otherwise.
            bool clicked = MenuButton(new Rect(context.x + 28f, context.row, context.panelWidth - 56f - rightInset, gameplayScroll ? 36 : 45), text, style, active);
            GUI.backgroundColor = previousBackground;
            GUI.enabled = old;
            // The step is the row height plus a gap (36 + 8 or 45 + 9), so the 45/54 and 36/44
            // pairs must change together with the heights above.
            context.row += gameplayScroll ? 44 : 54;
            // Requiring enabled here as well means a disabled row never reports a click, whatever
            // MenuButton returns.
            return clicked && enabled;
        }

        /// <summary>
        /// A slot is shown when it is active on the team, and companion slots are shown only while
        /// the bot spectator uses split screen.
        /// </summary>
        private bool IsSlotVisible(int slot) => IsTeamSlotActive(slot)
            && (BotSpectatorUsesSplitScreen || !IsCompanion(slot));
        public bool Russian { get; private set; } = true;
        public bool RandomTestHeroesEnabled { get; set; } = true;
        private MvpDifficulty selectedDifficulty = MvpDifficulty.Hard;
        private readonly HashSet<int> rescuedPoints = new();
        private readonly List<GameObject> markers = new();
        /// <summary>
        /// The saved* collections hold checkpoint snapshots keyed by the runtime object or id they
        /// restore, and activeCheckpoint is -1 while no checkpoint is active.
        /// </summary>
        private List<EnemyState> savedEnemies = new();
        private List<HeroState> savedHeroes = new();
        private readonly Dictionary<RuntimeBush, float> savedBushes = new();
        private readonly Dictionary<RuntimeMapHazard, MapHazardState> savedHazards = new();
        private readonly List<RuntimeHeroPortal> heroPortals = new();
        private readonly Dictionary<int, MvpRiftState> savedRifts = new();
        private readonly Dictionary<RuntimeSharedEquipment, SharedEquipmentSnapshot> savedEquipment = new();
        private List<CivilianPilotSnapshot> savedPilots = new();
        private readonly Dictionary<RuntimeWeaponPickup, WeaponPickupSnapshot> savedPickups = new();
        private readonly Dictionary<UndergroundAmbush, Vector2> savedUnderground = new();
        private AlphaCableTrapSnapshot[] savedCableTraps = Array.Empty<AlphaCableTrapSnapshot>();
        private int activeCheckpoint = -1;
        private bool menu = true;
        private string message = "";
        private int waitingBinding = -1;
        /// <summary>
        /// Per-seat arrays of length 4, so seat indices 0 to 3 address them directly.
        /// </summary>
        private bool[] slotHadDevice = new bool[4];
        private readonly float[] reviveAt = new float[4];
        private readonly Dictionary<RuntimeEditorEnemyPortal, EditorEnemyPortalState> savedEditorPortals = new();
        private readonly Dictionary<string, Color> savedEditorActorTints = new(StringComparer.Ordinal);
        private float heroMissionCaptureTime = -1f;
        private readonly Syvotix.ServerResults.CapturedLeaseReleaseBarrier capturedCompletionLeases = new();
        private readonly bool[] levelEntrySeen = new bool[4];
        private readonly float[] levelEntryUntil = new float[4];
        private readonly Syvotix.Progression.LobbyReadinessState lobbyReadiness = new();
        private int lastLobbyReadyFrame = -1;
        private readonly List<LocalKillNotice> localKillFeed = new();
        private readonly PrototypeActor[] localActors = new PrototypeActor[4];
        private readonly float[] localRespawnAt = new float[4];
        private readonly float[] localProtectionUntil = new float[4];
        private readonly float[] localSpawnWaitingSince = new float[4];
        private readonly Vector2[] localDeathPoints = new Vector2[4];
        /// <summary>
        /// -1 marks a seat with no last-used portal, which is why these are not left at the default
        /// 0.
        /// </summary>
        private readonly int[] lastLocalPortal = new[] { -1, -1, -1, -1 };
        private readonly List<Vector2> localPortals = new();
        private readonly System.Random localRandom = new();
        private readonly string[] localNameDrafts = new string[4];
        private string localWorkshopCharacter = "H09";
        private string accountEmail = "";
        private string accountCode = "";
        private int accountFieldFocus = -1;
        private float accountContentHeight = 800f;
        private int accountScrollFocus = -1;
        private int mainMenuScrollFocus = -1;
        private int currentSaveSlot = -1;
        /// <summary>
        /// The three shell slot arrays, shellConquestRuns among them, are indexed by save slot, and
        /// currentSaveSlot is -1 while none is chosen.
        /// </summary>
        private readonly MvpRunState[] shellSlotRuns = new MvpRunState[3];
        private readonly bool[] shellSlotWritable = new bool[3];
        private readonly string[] shellSlotErrors = new string[3];
        private int gameplayScrollFocus = -1;
        private readonly ConquestRunState[] shellConquestRuns = new ConquestRunState[3];
        private float menuStatisticsRefreshAt = -1f;
        private int menuHeroBestSlot = -1;
        private int menuConquestBestSlot = -1;
        private readonly bool[] personalMenuOpen = new bool[4];
        private readonly bool[] pendingPersonalRevive = new bool[4];
        private readonly int[] personalMenuChoice = new int[4];
        private readonly float[] personalNavigationAt = new float[4];
        private readonly Vector2[] pendingCastleReference = new Vector2[4];
        private readonly PersonalPauseScreen[] personalPauseScreen = new PersonalPauseScreen[4];
        private readonly Vector2[] personalPauseScroll = new Vector2[4];
        private readonly bool[] personalPauseFocusChanged = new bool[4];
        private readonly int[] personalControlGroup = new int[4];
        private readonly int[] personalBindingAction = new[] { -1, -1, -1, -1 };
        private readonly int[] personalCaptureFrame = new int[4];
        private readonly string[] personalBindingMessage = new string[4];
        private int checkpointRuntimeVersion060 = 1;
        private readonly List<NativeRegistrationObservation060> requiredNativeRegistration060 = new();
        private readonly Dictionary<string, ResourceSource> resourceSources = new(StringComparer.Ordinal);
        /// <summary>
        /// Each resource prop pairs its source and scene object with a getter and a setter for its
        /// amount.
        /// </summary>
        private readonly List<(ResourceSource, GameObject, Func<float>, Action<float>)> resourceProps = new();
        private readonly List<RuntimeResourceCrate> resourceCrates = new();
        private readonly SourceRegistry060 nativeSources060 = new();
        private readonly Dictionary<string, float> initialTerrainMaximum060 = new(StringComparer.Ordinal);
        private readonly Dictionary<string, MvpResourceInventory> transientActorResources = new(StringComparer.Ordinal);
        private MvpResourceState localResourceState = new();
        private readonly CancellationTokenSource serverResultShutdown = new();
        private readonly List<int> viewportSlots = new();
        private readonly Camera[] playerCameras = new Camera[4];
        private readonly Vector3[] playerCameraCenters = new Vector3[4];
        private readonly WorldPixelLighting[] playerLights = new WorldPixelLighting[4];
        private readonly List<PendingSupplyDrop> pendingSupplyDrops = new();
        private int lastJoinFrame = -1;
        private readonly Dictionary<int, HeroState> detachedHeroes = new();
        private readonly Dictionary<int, PrototypeHeroController> detachedBodies = new();
        private ulong rosterEpoch060 = 1;
        private readonly CampaignInitialStartLatch060.Binding[] appliedCampaignSeats060 =
            new CampaignInitialStartLatch060.Binding[4];
        private readonly Dictionary<int, int> dedicatedBotControllers = new();
        private readonly HeroInput[] onlineFrameInput = new HeroInput[4];
        /// <summary>
        /// -1 marks a seat that has not received an online input frame yet.
        /// </summary>
        private readonly int[] onlineFrameNumber = new[] { -1, -1, -1, -1 };
        private readonly RoomInputGate[] onlineFrameGate060 = new RoomInputGate[4];
        private readonly OnlineInputBinding060[] onlineFrameBinding060 =
            new OnlineInputBinding060[4];
        private readonly PrototypeActor[] onlineLastActors = new PrototypeActor[4];
        private readonly uint[] onlineSampleSequence060 = new uint[4];
        private readonly bool[] onlineSamplePending060 = new bool[4];
        private readonly OwnerFighterAuthority056 ownerFighters056 = new();
        private readonly PrototypeActor[] onlineDormantActors = new PrototypeActor[4];
        private readonly Dictionary<MonoBehaviour, bool> onlineFrozenBehaviours = new();
        /// <summary>
        /// Stores each frozen body's kinematic flag, velocity and angular velocity so the body can
        /// be put back as it was when unfrozen.
        /// </summary>
        private readonly Dictionary<Rigidbody2D, (bool Kinematic, Vector2 Velocity, float Angular)>
            onlineFrozenBodies = new();
        public readonly Syvotix.Online.AdmittedRoster OnlineRoster = new();
        public readonly Syvotix.Online.AudioEventRing OnlineAudio = new();
        private readonly HashSet<uint> onlineDeathAudio = new();
        private readonly Queue<uint> onlineDeathOrder = new();
        private readonly Syvotix.Online.ParticipantBodyTracker onlineBodies = new();
        private readonly uint[] onlineRetainedLives = new uint[4];
        private readonly Dictionary<PrototypeActor, uint> onlineEntityIds = new();
        /// <summary>
        /// Entity ids and visual ids are both handed out from counters that start at 1.
        /// </summary>
        private uint onlineNextEntity = 1;
        private readonly Dictionary<Sprite, OnlineSpriteDefinition> onlineSpriteAssets = new();
        private readonly Dictionary<string, double> onlineSpriteIntroduced = new();
        private readonly HashSet<Sprite> onlineUnreadableSprites = new();
        private readonly Dictionary<SpriteRenderer, uint> onlineVisualIds = new();
        private uint onlineNextVisual = 1;
        private readonly List<string> alphaSpawnFailures = new();
        private readonly List<RuntimeCampaignElevator> geographyLifts = new();
        private readonly Dictionary<RuntimeCampaignElevator, CampaignElevatorState> savedGeographyLifts = new();
        private readonly Dictionary<PrototypeActor, LiftJourney> liftJourneys = new();
        private readonly Dictionary<PrototypeActor, float> liftQueryAfter = new();
        private readonly List<RuntimeCampaignTransport> geographyTransports = new();
        private readonly List<RuntimeCampaignPlatform> geographyPlatforms = new();
        private CampaignTransportState[] geographyTransportCheckpoint = Array.Empty<CampaignTransportState>();
        private CampaignPlatformState[] geographyPlatformCheckpoint = Array.Empty<CampaignPlatformState>();
        private readonly Dictionary<string, int> lastAnnouncerLine = new();
        private readonly Dictionary<string, float> localReactionPlayedAt = new();
        private readonly Dictionary<int, ArenaHeroInput060> arenaNativeControls060 = new();
        /// <summary>
        /// A new Guid is generated for every session instance, so each session gets its own id for
        /// bot simulation.
        /// </summary>
        private readonly Guid botSimulation060 = Guid.NewGuid();
        private readonly Dictionary<PrototypeActor, NativeBotBinding060> botActors060 = new();
        private readonly PartyCameraPolicy partyCameraPolicy = new();
        private readonly Vector2[] partyCameraPositions = new Vector2[4];
        private readonly List<Transform> campaignFallDots = new();
        private readonly string[] campaignLobbyHeroIds = new string[4];
        private readonly bool[] campaignLobbyHeroChanged = new bool[4];
        private int[] campaignLobbyHumanSlots = Array.Empty<int>();
        private int[] campaignLobbyBotSlots = Array.Empty<int>();
        private int castleHumans = 1;
        private PrototypeHero castleHero = PrototypeHero.Mario;
        private int workshopHero = 2;
        /// <summary>
        /// SortedDictionary keeps pending castle rewards ordered by their long key, so iteration
        /// follows that order.
        /// </summary>
        private readonly SortedDictionary<long, int> pendingCastleRewards = new();
        /// <summary>
        /// Armor budget per seat and per catalog hero, with the second dimension sized from
        /// HeroCatalog.Count when the session is created.
        /// </summary>
        private readonly int[,] mapArmorBudget = new int[4, HeroCatalog.Count];
        private readonly Dictionary<int, CastleBarrelPresentation> castleBarrelPresentations = new();

        /// <summary>
        /// Records what a hero carried when it fell: its catalog id and the charge and
        /// upgrade-armor arrays captured from its controller.
        /// </summary>
        private sealed class CastleFallenHero {
            public readonly string Id;
            public readonly int[] Charges;
            public readonly int[] Armor;

            /// <summary>
            /// The data is read once here, so later changes to the controller are not reflected in
            /// this record.
            /// </summary>
            public CastleFallenHero(PrototypeHeroController hero) {
                Id = HeroCatalog.Get(hero.Hero).Id;
                Charges = hero.CaptureChargeState();
                Armor = hero.CaptureUpgradeArmor();
            }
        }

        private readonly CastleFallenHero[] castleFallenHeroes = new CastleFallenHero[4];
        private long castleRecoverySegment = -1;
        /// <summary>
        /// CompanionLease and CompanionExclusion are mutable records. The three lists below are
        /// pre-sized for 4, 4 and 8 entries.
        /// </summary>
        private sealed class CompanionLease {
            public PrototypeHeroController Owner;
            public PrototypeHero Hero;
            public RuntimeWeaponPickup Held, Item;
            public PrototypeActor Target;
            public string Map;
            public int Team;
            public Vector2 Goal, TargetPosition;
            public float Expires, BestDistance, ProgressAt, ValidateAt;
            public bool Queued;
        }
        private sealed class CompanionExclusion {
            public PrototypeHeroController Owner;
            public RuntimeWeaponPickup Item;
            public PrototypeActor Target;
            public Vector2 Goal;
            public float Until;
        }
        private readonly List<CompanionLease> companionItems = new(4);
        private readonly List<CompanionLease> companionPositions = new(4);
        private readonly List<CompanionExclusion> companionExclusions = new(8);
        private readonly PrototypeEnemy[] conquestParticipants = new PrototypeEnemy[4];
        private readonly bool[] conquestFallen = new bool[4];
        /// <summary>
        /// Takes the first four native conquest ids for the four lobby seats, or fewer if the list
        /// is shorter.
        /// </summary>
        private readonly string[] conquestLobbyIds = Syvotix.Progression.ConquestRunState.NativeIds.Take(4).ToArray();
        private int[] conquestResumeHumans = Array.Empty<int>();
        private Vector2[] conquestZones = Array.Empty<Vector2>();
        private int conquestFlightOrigin = -1;
        private float conquestRegionalExitAt = -1f;
        private sealed class ConstructionPanel {
            public PrototypeActor Actor;
            /// <summary>
            /// Only BuildFrame starts at -1, and MaterialIndex starts at 0.
            /// </summary>
            public int MaterialIndex, BuildFrame = -1;
            public float PlaceAt, BridgeAt;
            public SpriteRenderer Ghost;
        }
        private readonly Dictionary<int, ConstructionPanel> constructionPanels = new();
        /// <summary>
        /// One color per player seat, so four entries.
        /// </summary>
        private static readonly Color[] PlayerColors = {
            new Color(0.30f, 0.90f, 1.00f),
            new Color(1.00f, 0.42f, 0.30f),
            new Color(0.55f, 1.00f, 0.35f),
            new Color(0.95f, 0.65f, 1.00f)
        };
        /// <summary>
        /// Input actions are split into four groups: movement, attacks, interaction and building,
        /// and pause.
        /// </summary>
        private static readonly MvpInputAction[][] ControlGroups = {
            new[] { MvpInputAction.Left, MvpInputAction.Right, MvpInputAction.Jump, MvpInputAction.AimUp },
            new[] { MvpInputAction.Fire, MvpInputAction.SecondaryFire, MvpInputAction.Super, MvpInputAction.Melee },
            new[] { MvpInputAction.Interact, MvpInputAction.Drop, MvpInputAction.Build },
            new[] { MvpInputAction.Pause }
        };
        /// <summary>
        /// These [Serializable] classes store data in public fields, so with Unity's JsonUtility
        /// the field names act as keys. Changing a name or its case alters the stored format.
        /// </summary>
        [Serializable]
        private sealed class OnlineIdentityManifest {
            public int protocol;
            public string contentVersion;
        }
        [Serializable]
        private sealed class AccountHeroesFile {
            public int schemaVersion;
            public string kind;
            public MvpRunState run;
        }
        /// <summary>
        /// Its fields are PascalCase while AccountHeroesFile uses camelCase, so the two formats use
        /// differently cased keys.
        /// </summary>
        [Serializable]
        private sealed class AccountInvadersFile {
            public int SchemaVersion;
            public string Kind;
            public ConquestRunState State;
            public string RuntimeJson;
        }
        /// <summary>
        /// Tracks one actor's ride on a campaign elevator: the enter and leave calls, the goal, and
        /// the progress of the egress plan.
        /// </summary>
        private sealed class LiftJourney {
            public RuntimeCampaignElevator Lift;
            public CampaignElevatorCall Enter, Leave;
            public Vector2 Goal;
            public float NextInteraction;
            public CampaignLiftEgressPlan Egress;
            public int EgressPhase;
            public bool EgressAirborne;
            public float EgressStarted;
        }
        /// <summary>
        /// Three materials can be placed in construction.
        /// </summary>
        private static readonly BlockMaterial[] constructionMaterials = {
            BlockMaterial.Stone, BlockMaterial.Wood, BlockMaterial.Metal
        };
        private readonly MvpAdaptiveAssistance assistance = new();
        private readonly MvpGamepadFeedback gamepadFeedback = new();
        private float effectiveAmount = -1f;
        private int touchDrag056 = -1;
        private int touchEditorFinger056 = -1;
        private int touchEditorSampleFrame056 = -1;
        private int touchEditorLastDraw056 = -1;
        private readonly HashSet<int> touchEditorObservedDown056 = new();
        private readonly Dictionary<string, int> universalActionFocus = new();
        private readonly StablePartyCards universalCards = new();
        private int universalRequestedCard = -1;
        private readonly string[] universalDeviceChoices = new string[4];
        private readonly string[] universalPreferredFighters = new string[4];
        private int universalPendingBot = -1, universalScrollFocus = -1;
        /// <summary>
        /// Twelve touch control labels; the first two are arrow glyphs.
        /// </summary>
        private static readonly string[] TouchLabels056 = {
            "←", "→", "Jump", "Fire", "Super", "Use", "Melee", "Secondary",
            "Drop", "Aim", "Build", "Pause"
        };
        private int stoneAudioFrame = -1, woodAudioFrame = -1, pickaxeAudioFrame = -1;

        private sealed class ArenaCaptureBinding060 {
            internal ArenaParticipantRegistry060 Registry;
            internal ArenaCaptureContext060 Selected;
            internal ArenaOwnedSelector060 Owned;
            internal Func<ArenaCaptureContext060> Current;
            internal int Thread;
            internal BlockWorld World;
            internal object Layout;
            internal Transform SessionParent;
            internal Transform WorldParent;
            internal int Width;
            internal int Height;
            internal object ConfigurationIdentity;
        }
        /// <summary>
        /// Bundles a captured arena frame with its participant rows and, parallel to those rows,
        /// each row's body and parent transform. It starts with no projected seats or peer
        /// observations.
        /// </summary>
        internal sealed class ArenaPublicPublication060 {
            internal readonly ArenaCapturedFrame060 Public;
            internal readonly object Binding;
            internal readonly ArenaParticipant060[] Rows;
            internal readonly int Thread;
            internal readonly Rigidbody2D[] Bodies;
            internal readonly Transform[] Parents;
            internal readonly PrototypeActor[] All;
            internal bool Closed, Verified;
            internal readonly HashSet<int> ProjectedSeats = new();
            internal readonly List<ArenaOwnedPeerObservation060> Peers = new();

            /// <summary>
            /// Every row's NativeBody must be a PrototypeHeroController, or the casts below throw.
            /// </summary>
            internal ArenaPublicPublication060(
                ArenaCapturedFrame060 frame,
                object binding,
                ArenaParticipant060[] rows,
                PrototypeActor[] all) {
                Public = frame;
                Binding = binding;
                Rows = rows;
                All = all;
                // Bodies[i] and Parents[i] belong to Rows[i], and the parent is read when the
                // publication is built.
                Bodies = rows.Select(r => ((PrototypeHeroController)r.NativeBody).Body).ToArray();
                Parents = rows.Select(r => ((PrototypeHeroController)r.NativeBody).transform.parent).ToArray();
                // Records the managed thread that built this publication.
                Thread = Environment.CurrentManagedThreadId;
            }
        }
        internal sealed class ArenaOwnedPeerObservation060 {
            internal readonly ArenaOwnedSelector060 Selector;
            internal readonly ArenaOwnedProjection060[] Owned;

            internal ArenaOwnedPeerObservation060(
                ArenaOwnedSelector060 selector,
                ArenaOwnedProjection060[] owned) {
                Selector = selector;
                Owned = owned;
            }
        }
    }
}
