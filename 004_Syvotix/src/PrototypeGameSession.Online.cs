using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Online.Client;
using Syvotix.Progression;
using Syvotix.ServerResults;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// The session's side of an online room. A dedicated room process starts it through
    /// DedicatedRoomBootstrap: the room's inputs, roster, clock, snapshots, results outbox and
    /// wallet live here; the WebSocket host reads and feeds them. A local client never starts a
    /// room, so every member below is inert while OnlineInputs is null.
    /// </summary>
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// The inputs of a running room, one per seat; null in local play.
        /// </summary>
        public RoomInputGate OnlineInputs { get; private set; }
        /// <summary>
        /// A dedicated room's profile authority is the server's; a client keeps its own.
        /// </summary>
        public bool DedicatedOnlineProfileAuthority { get; private set; }
        private CastleProgression DedicatedOnlineBaselineProgression => castleProgression ??= CastleProgression.Load();
        public bool OnlineResultBlocksSimulation => OnlineInputs != null && serverResultHeld && !serverResultApplying;
        public bool OnlineInitialCampaignHeld060 => false;
        /// <summary>An arena room runs its own tick: the room's seats fight each other on its map.</summary>
        private bool ArenaNativeActive060 => onlineArena && OnlineInputs != null && Layout != null;

        /// <summary>Room tick at 60 per second of unpaused gameplay.</summary>
        public uint OnlineTick { get; private set; }
        public bool OnlineClockRunning => OnlineInputs != null && Playing && Time.timeScale > 0f && !OnlineResultBlocksSimulation;
        public string OnlineContentVersion { get; private set; }
        public string TrustedRoomConfigurationHash { get; private set; }
        public bool OwnedHumanRoom056 { get; private set; }
        public bool UserCreatedHumanRoom055 { get; private set; }
        public int OwnedHumanAdmissionCapacity056 { get; private set; }
        public int UserHumanAdmissionCapacity055 { get; private set; }
        public ulong OnlineRosterEpoch060 { get; private set; }
        public bool DedicatedCompletionLifetimeReady => completionLifetime != null && completionLifetime.Ready;
        /// <summary>Rooms of both modes run on the scaled clock; the clock holds while no owner is connected.</summary>
        public bool DedicatedClockSupported => OnlineInputs != null && onlineMode is "coop" or "arena";
        public bool DedicatedClockActiveAllowed => OnlineInputs != null;
        /// <summary>The session never asks the browser for a party; only an explicit menu action does.</summary>
        public bool OnlinePartyRequested => false;

        private string onlineMode, onlineGameKind = "campaign_heroes";
        private double onlineTickClock;
        private DedicatedCompletionLifetime completionLifetime;
        private DurableResultOutbox completionOutbox;
        private IResultTransport completionTransport;
        private DedicatedFiniteWalletAdapter dedicatedWallet;
        private DedicatedScaledClockOwner dedicatedClock;
        private RoomResult pendingRoomResult;

        /// <summary>
        /// Starts the unconfigured room: a four-seat cooperative campaign on the first level, its
        /// heroes driven by the room's seats; or, in mode "arena", a four-seat free-for-all on the
        /// local arena's default map and difficulty, with the "ffa-infinite" rules of
        /// TrustedRoomConfiguration: no time limit.
        /// </summary>
        public bool StartOnlineRoom(Guid room, uint generation, string mode)
        {
            if (OnlineInputs != null || room == Guid.Empty || generation == 0) return false;
            if (mode != null && mode != "coop" && mode != "arena") return false;
            onlineMode = mode ?? "coop";
            if (onlineMode == "coop") return BeginOnlineRoom(room, generation, 4, MvpDifficulty.Normal, null);
            onlineArena = true; onlineGameKind = "arena_ffa";
            int level = CampaignCatalog.PlayableLevelIds.ToList().IndexOf(onlineArenaRules.MapKey);
            return BeginOnlineRoom(room, generation, 4, onlineArenaRules.Difficulty, level >= 0 ? level : null);
        }

        /// <summary>
        /// Starts a room from its trusted configuration: the file's canonical JSON must hash to the
        /// given value and match the packaged content; its map, difficulty and seats set the run.
        /// </summary>
        public bool StartOnlineConfiguredRoom(Guid room, uint generation, string configurationJson, string configurationHash, string mode)
        {
            if (OnlineInputs != null || room == Guid.Empty || generation == 0) return false;
            string content = PackagedOnlineContent();
            if (content == null || !UserCreatedHumanRooms055Policy.TryRead(configurationJson, configurationHash, content, mode, out TrustedRoomConfigurationV2 configuration))
                return false;
            onlineMode = configuration.mode; onlineGameKind = configuration.gameKind; onlineArena = onlineMode == "arena";
            TrustedRoomConfigurationHash = configurationHash;
            UserCreatedHumanRoom055 = true; UserHumanAdmissionCapacity055 = configuration.humanSeats;
            int level = CampaignCatalog.PlayableLevelIds.ToList().IndexOf(configuration.mapKey);
            return BeginOnlineRoom(room, generation, configuration.humanSeats, (MvpDifficulty)configuration.difficulty, level >= 0 ? level : null);
        }

        private bool BeginOnlineRoom(Guid room, uint generation, int seats, MvpDifficulty difficulty, int? level)
        {
            EnsureInitialized();
            OnlineContentVersion = PackagedOnlineContent();
            if (OnlineContentVersion == null) return false;
            OnlineInputs = new RoomInputGate(room, generation, 4);
            DedicatedOnlineProfileAuthority = true;
            OnlineRoster.Clear(); onlineRosterInitialized = true; OnlineRosterEpoch060 = 1;
            OnlineTick = 0; onlineTickClock = 0;
            MvpInput.OnlineRead = ReadOnlineSeat;
            MvpInput.OnlineDevice = slot => OnlineRoster.Connected(slot);
            var next = CreateFreshSquadRun(difficulty, MvpLifeMode.Campaign, Mathf.Clamp(seats, 1, 4), false);
            if (level.HasValue) next.SelectLevel(level.Value);
            ClearMission();
            Run = next;
            menu = false; IsPlayerLobby = false;
            LoadLevel();
            return Layout != null;
        }

        /// <summary>The packaged simulation manifest's verified content version, or null.</summary>
        private static string PackagedOnlineContent()
        {
            TextAsset manifest = Resources.Load<TextAsset>("SyvotixOnline/SimulationManifest");
            if (!manifest) return null;
            OnlineSimulationManifest verified = null;
            try { verified = JsonUtility.FromJson<OnlineSimulationManifest>(manifest.text); } catch (ArgumentException) { }
            return verified != null && verified.TryVerify(manifest.bytes, out string version) ? version : null;
        }

        public void InitializeOnlineContentIdentity()
        {
            if (OnlineInputs == null) throw new InvalidOperationException("Online room required");
            string content = PackagedOnlineContent();
            if (content == null || (OnlineContentVersion != null && content != OnlineContentVersion)) throw new InvalidOperationException("Packaged content identity changed");
            OnlineContentVersion = content;
        }

        /// <summary>
        /// A seat's room input as the hero reads it; nothing while the seat is empty. The seat is
        /// sampled once a frame, so every reader of that frame (the pause check, the hero) sees its presses.
        /// </summary>
        private HeroInput ReadOnlineSeat(int slot)
        {
            if (OnlineInputs == null || slot < 0 || slot > 3 || !OnlineRoster.Connected(slot)) return default;
            if (onlineFrameNumber[slot] == Time.frameCount) return onlineFrameInput[slot];
            onlineFrameNumber[slot] = Time.frameCount;
            OnlineInput input = OnlineInputs.Sample((ushort)slot, Time.realtimeSinceStartupAsDouble);
            return onlineFrameInput[slot] = input.Sequence == 0 ? default : OnlineHeroInput(input);
        }

        private static HeroInput OnlineHeroInput(OnlineInput input)
        {
            var aim = new Vector2(input.AimX, input.AimY);
            return new HeroInput
            {
                Move = input.Move,
                // No aim: the hero aims where it faces, as with local input.
                AimDirection = aim.sqrMagnitude > 0.0001f ? aim.normalized : Vector2.zero,
                AimUp = input.AimY > 0.5f,
                JumpHeld = (input.Buttons & OnlineButtons.JumpHeld) != 0,
                FireHeld = (input.Buttons & OnlineButtons.FireHeld) != 0,
                SecondaryFireHeld = (input.Buttons & OnlineButtons.SecondaryFireHeld) != 0,
                JumpPressed = (input.Buttons & OnlineButtons.Jump) != 0,
                SuperPressed = (input.Buttons & OnlineButtons.Super) != 0,
                MeleePressed = (input.Buttons & OnlineButtons.Melee) != 0,
                InteractPressed = (input.Buttons & OnlineButtons.Interact) != 0,
                DropPressed = (input.Buttons & OnlineButtons.Drop) != 0,
                BuildPressed = (input.Buttons & OnlineButtons.Build) != 0
            };
        }

        /// <summary>
        /// Opens the results outbox for this room and generation: finished matches are recorded
        /// there durably and posted to the private backend.
        /// </summary>
        public void InitializeDedicatedCompletionLifetime()
        {
            if (OnlineInputs == null || completionLifetime != null) throw new InvalidOperationException("Online room required");
            if (!Uri.TryCreate(Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_API"), UriKind.Absolute, out Uri backend))
                throw new InvalidOperationException("Missing private API configuration");
            completionLifetime = DedicatedCompletionLifetime.CreateProduction(OnlineInputs.Room, OnlineInputs.Generation, OnlineContentVersion, PackagedOnlineContent(),
                backend, Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_KEY"),
                (outbox, journal, transport) => { completionOutbox = outbox; completionTransport = transport; });
        }

        /// <summary>
        /// The finite coin wallet runs only when the environment names its reviewed policy and the
        /// pinned source table; otherwise the room keeps its coins locally.
        /// </summary>
        public void InitializeDedicatedFiniteWalletFromEnvironment()
        {
            string policy = Environment.GetEnvironmentVariable("SYVOTIX_WALLET_POLICY");
            string table = Environment.GetEnvironmentVariable("SYVOTIX_WALLET_SOURCES_PATH");
            string tableHash = Environment.GetEnvironmentVariable("SYVOTIX_WALLET_SOURCES_SHA256");
            if (policy == null && table == null && tableHash == null) return;
            if (string.IsNullOrEmpty(policy) || string.IsNullOrEmpty(table) || string.IsNullOrEmpty(tableHash))
                throw new InvalidOperationException("Incomplete wallet configuration");
            dedicatedWallet = new DedicatedFiniteWalletAdapter(new Uri(Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_API")),
                Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_KEY"), policy, DedicatedFiniteSourceTable.Load(table, tableHash));
        }

        public void InitializeDedicatedScaledClock()
        {
            if (OnlineInputs == null || dedicatedClock) throw new InvalidOperationException("Online room required");
            dedicatedClock = gameObject.AddComponent<DedicatedScaledClockOwner>();
            dedicatedClock.Configure(this);
        }

        /// <summary>Room tick phase: 60 ticks per second of running gameplay time.</summary>
        public void AdvanceOnlineTick()
        {
            if (OnlineInputs == null || !OnlineClockRunning) return;
            onlineTickClock += Time.fixedDeltaTime;
            while (onlineTickClock >= 1d / 60d) { onlineTickClock -= 1d / 60d; OnlineTick = checked(OnlineTick + 1); }
        }

        public void StopOnlineRoom()
        {
            if (OnlineInputs == null) return;
            if (MvpInput.OnlineRead == ReadOnlineSeat) { MvpInput.OnlineRead = null; MvpInput.OnlineDevice = null; }
            OnlineRoster.Clear();
            onlineRosterInitialized = false;
        }

        public bool AdmitOnlineRoster(Guid user, Guid lease, long connection, ushort[] seats)
        {
            if (OnlineInputs == null) return false;
            ReleaseExpiredOnlineSeats();
            if (!OnlineRoster.Admit(user, lease, connection, seats)) return false;
            OnlineRosterEpoch060 = checked(OnlineRosterEpoch060 + 1);
            // A seat whose hero fell while nobody held it is revived for its new holder (ReviveSlot).
            foreach (ushort seat in seats) reviveAt[seat] = Mathf.Max(reviveAt[seat], Time.time);
            return true;
        }

        /// <summary>A departed seat whose reservation the input gate let expire is free for another user.</summary>
        private void ReleaseExpiredOnlineSeats()
        {
            for (ushort seat = 0; seat < 4; seat++)
                if (!OnlineInputs.OwnsSeat(OnlineRoster.Get(seat).User, seat) && OnlineRoster.Release(seat)) OnlineRosterEpoch060 = checked(OnlineRosterEpoch060 + 1);
        }

        public void DisconnectOnlineRoster(long connection)
        {
            if (OnlineInputs != null && OnlineRoster.Disconnect(connection) > 0) OnlineRosterEpoch060 = checked(OnlineRosterEpoch060 + 1);
            // A seat whose connection left is a departure, not a lost controller: no room input can
            // resume a device-loss pause, and the scaled clock already holds while no one is connected.
            if (OnlineInputs != null) for (int seat = 0; seat < 4; seat++) if (!OnlineRoster.Connected(seat)) slotHadDevice[seat] = false;
        }

        /// <summary>Personal commands open and close the seat's personal menu or respawn its hero.</summary>
        public void ApplyOnlinePersonal(long connection, PersonalCommand command, double now)
        {
            if (OnlineInputs == null || !OnlineInputs.AcceptPersonal(connection, command, OnlineTick, now)) return;
            int slot = command.Seat;
            if (command.Action == PersonalAction.Open && !IsPersonalMenuOpen(slot)) OpenPersonalMenu(slot);
            else if (command.Action == PersonalAction.Close && IsPersonalMenuOpen(slot)) ClosePersonalMenu(slot);
            else if (command.Action == PersonalAction.Respawn && !won && Layout != null && CampaignParticipantActor(slot) is PrototypeActor actor && !actor.Alive)
                OnlineInputs.Respawn((ushort)slot);
        }

        public void ApplyOnlineConstruction(long connection, ConstructionCommand command, double now)
        {
            if (OnlineInputs == null || !OnlineInputs.AcceptConstruction(connection, command, OnlineTick, now)) return;
            if (constructionPanels.TryGetValue(command.Seat, out var panel)) panel.MaterialIndex = command.MaterialIndex;
        }

        public bool PrepareOwnerFighters056(Guid room, uint generation, Guid owner, Guid lease, ushort[] seats, NativeFighterEntitlement056[] receipts,
            NativeFighterHmac056 verifier, DateTimeOffset now, out OwnerFighterAuthority056.Prepared prepared)
        {
            prepared = null;
            return OwnedHumanRoom056 && ownedHumanConfig056 != null &&
                ownerFighters056.TryPrepare(room, generation, owner, lease, TrustedRoomConfigurationHash, OnlineContentVersion, ownedHumanConfig056, seats, receipts, verifier, now, out prepared);
        }
        private NativeUserHumanConfig056 ownedHumanConfig056;

        public NativeFighterEntitlement056[] CommitOwnerFighters056(OwnerFighterAuthority056.Prepared prepared, ushort[] boundSeats)
        {
            uint[] lives = boundSeats.Select(seat => OnlineInputs.Life(seat)).ToArray();
            return ownerFighters056.Commit(prepared, lives);
        }

        public Task GetCapturedLeaseReleaseTask(Guid user, Guid lease) => capturedCompletionLeases.GetReleaseTask(user, lease);

        /// <summary>Only an owned human room brokers its campaign start; other rooms have no start binding.</summary>
        public CampaignInitialStartLatch060.Binding CurrentCampaignBinding060(int seat) =>
            OwnedHumanRoom056 && seat >= 0 && seat < appliedCampaignSeats060.Length ? appliedCampaignSeats060[seat] : null;

        public CampaignDecisionContext060 ReadCurrentCampaignDecisionContext060()
        {
            if (!OwnedHumanRoom056 || OnlineInputs == null || Layout == null || !OnlineInitialCampaignHeld060) return null;
            return new CampaignDecisionContext060(OnlineInputs.Room, OnlineInputs.Generation, TrustedRoomConfigurationHash, OnlineContentVersion, Layout.LevelId, OnlineInputs.Level, OnlineRosterEpoch060);
        }

        public string[] ReadCurrentCampaignRoles060()
        {
            var roles = new string[4];
            for (int seat = 0; seat < 4; seat++)
                roles[seat] = OnlineRoster.Connected(seat) ? "localHuman" : OnlineRoster.Get(seat).User != Guid.Empty ? "onlineVacancy" : "empty";
            return roles;
        }

        public bool RecordCampaignAppliedGroup060(uint levelEpoch, ulong rosterEpoch, CampaignInitialStartLatch060.Binding[] group)
        {
            if (!OwnedHumanRoom056 || OnlineInputs == null || levelEpoch != OnlineInputs.Level || rosterEpoch != OnlineRosterEpoch060 || group == null) return false;
            foreach (var binding in group) if (binding == null || binding.Seat < 0 || binding.Seat > 3 || !binding.AppliedFull) return false;
            foreach (var binding in group) appliedCampaignSeats060[binding.Seat] = binding;
            return true;
        }

        public bool ApplyCampaignStartAuthorization060(Guid room, uint generation, string configurationHash, string contentVersion, uint levelEpoch, string levelId,
            ulong rosterEpoch, Guid authorization, long barrierEpoch, string rosterHash, DateTimeOffset expiresAt, DateTimeOffset now, CampaignInitialStartLatch060.Binding[] frozenRoster)
        {
            return false;
        }

        public Task ShutdownDedicatedCompletionLifetimeAsync()
        {
            if (completionLifetime == null) return Task.CompletedTask;
            return completionLifetime.ShutdownAsync(StopDedicatedCompletionAsync);
        }

        public Task ShutdownConfiguredWalletLifetimeAsync() => dedicatedWallet?.StopAsync() ?? Task.CompletedTask;

        // The room tick: expire seats whose reservation ran out (Update records a finished match
        // through TickServerResultBoundary just before).
        private void TickOnlineRoom()
        {
            if (OnlineInputs == null) return;
            OnlineInputs.Expire(Time.realtimeSinceStartupAsDouble);
            ReleaseExpiredOnlineSeats();
        }

        /// <summary>
        /// A won or lost level of a dedicated room becomes one result in the durable outbox, which
        /// is then posted to the private backend until it is committed or parked.
        /// </summary>
        private void TickServerResultBoundary()
        {
            if (!DedicatedOnlineProfileAuthority || completionOutbox == null || serverResultHeld || Layout == null) return;
            bool defeated = !won && Playing == false && LiveHeroes().Length == 0;
            if (won || defeated) PostRoomResult("coop", Layout.LevelId + "-level-" + OnlineInputs.Level, won ? "completed" : "failed", Layout.LevelId);
        }

        /// <summary>The seats that took part as one result of the room: recorded, then posted.</summary>
        private void PostRoomResult(string mode, string levelKey, string outcome, string levelId)
        {
            var participants = OnlineResultParticipants();
            if (completionOutbox == null || participants.Count == 0) return;
            pendingRoomResult = new RoomResult(OnlineInputs.Room, Guid.NewGuid(), (int)OnlineInputs.Generation, mode, OnlineContentVersion, levelKey, outcome, levelId, participants);
            completionOutbox.RecordPending(pendingRoomResult);
            if (mode == "coop" && outcome == "completed" && participants.Count <= 4) capturedCompletionLeases.Hold(pendingRoomResult);
            serverResultHeld = true;
            serverResultDelivery = DeliverRoomResults(pendingRoomResult);
        }

        /// <summary>Each user holding a seat, once, with its lease: the participants of a room result.</summary>
        private List<ResultParticipant> OnlineResultParticipants()
        {
            var participants = new List<ResultParticipant>();
            var users = new HashSet<Guid>();
            for (int seat = 0; seat < 4; seat++)
            {
                var entry = OnlineRoster.Get(seat);
                if (entry.User != Guid.Empty && users.Add(entry.User)) participants.Add(new ResultParticipant(entry.User, entry.Lease));
            }
            return participants;
        }

        private async Task DeliverRoomResults(RoomResult result)
        {
            var token = serverResultShutdown.Token;
            try
            {
                while (!token.IsCancellationRequested)
                {
                    OutboxRecord record = await completionOutbox.DispatchOneAsync(completionTransport, token).ConfigureAwait(false);
                    if (record != null && record.Result.ResultId == result.ResultId && record.State != OutboxState.Pending)
                    {
                        if (record.State == OutboxState.Committed && result.Mode == "coop" && result.Outcome == "completed") capturedCompletionLeases.ReceiptCommitted(result, record.Receipt);
                        serverCompletionApplied = record.State == OutboxState.Committed;
                        Debug.Log("SYVOTIX_RESULT_" + record.State.ToString().ToUpperInvariant() + " result=" + result.ResultId + " mode=" + result.Mode + " outcome=" + result.Outcome);
                        return;
                    }
                    await Task.Delay(record == null ? 500 : 50, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException) { }
        }

        // ---- Arena rooms ----
        // The map and difficulty come from the local arena's free-for-all defaults (LocalMatchSettings);
        // the round has no time limit (an accepted configuration's durationSeconds is 0).
        private readonly LocalMatchSettings onlineArenaRules = new LocalMatchSettings { Mode = LocalMatchMode.FreeForAll };
        private readonly float[] arenaRespawnAt060 = new float[4];
        private float arenaElapsed060;
        private bool arenaEnded060;
        private ulong arenaRosterEpoch060;

        /// <summary>
        /// The arena's frame: the connected seats become its human participants, their room
        /// inputs are handed to their heroes, fallen heroes come back after three seconds, and
        /// the round, counted while at least two seats play, ends with one arena result when
        /// every seat has left.
        /// </summary>
        private void TickArenaNative060()
        {
            double now = Time.realtimeSinceStartupAsDouble;
            OnlineInputs.Expire(now);
            if (arenaRosterEpoch060 != OnlineRosterEpoch060) RegisterArenaParticipants060();
            foreach (ArenaParticipant060 row in ArenaNativeRegistry060.Rows)
            {
                OnlineInput input = OnlineInputs.Sample((ushort)row.GlobalSeat, now);
                if (input.Sequence != 0 && arenaNativeControls060.TryGetValue(row.GlobalSeat, out ArenaHeroInput060 control) && control)
                    control.Submit(row.Owner, row.Lease, row.Connection, row.LocalSlot, input.Life, input.Sequence, OnlineHeroInput(input));
            }
            if (arenaEnded060 || !Playing) return;
            foreach (ArenaParticipant060 row in ArenaNativeRegistry060.Rows)
            {
                if (row.NativeBody is PrototypeHeroController body && body && body.Alive) continue;
                int seat = row.GlobalSeat;
                if (arenaRespawnAt060[seat] <= 0f) arenaRespawnAt060[seat] = Time.time + 3f;
                if (Time.time < arenaRespawnAt060[seat]) continue;
                arenaRespawnAt060[seat] = 0f;
                string id = Run.AssignPlayer(seat);
                if (id == null) continue;
                row.Life = OnlineInputs.Respawn((ushort)seat);
                BindArenaBody060(row, SpawnHero(seat, id));
            }
            if (OnlineRoster.ConnectedSeats >= 2) arenaElapsed060 += Time.deltaTime;
            if (arenaElapsed060 > 0f && OnlineRoster.ConnectedSeats == 0) EndArenaRoom060();
        }

        /// <summary>Every connected seat is a human participant with its roster owner, lease and connection.</summary>
        private void RegisterArenaParticipants060()
        {
            arenaRosterEpoch060 = OnlineRosterEpoch060;
            var registry = new ArenaParticipantRegistry060();
            arenaNativeControls060.Clear();
            for (int seat = 0; seat < 4; seat++)
            {
                var entry = OnlineRoster.Get(seat);
                if (!entry.Connected) continue;
                var hero = CampaignParticipantActor(seat) as PrototypeHeroController;
                // A remote human holds no local slot on the room's machine.
                var row = new ArenaParticipant060(seat, ArenaControllerKind060.Human, -1, entry.User, entry.Lease, entry.Connection, OnlineInputs.Life((ushort)seat), hero);
                registry.Register(row);
                if (hero && hero.Alive) BindArenaBody060(row, hero);
            }
            ArenaNativeRegistry060 = registry;
        }

        private void BindArenaBody060(ArenaParticipant060 row, PrototypeHeroController hero)
        {
            row.NativeBody = hero;
            var control = hero.GetComponent<ArenaHeroInput060>();
            if (!control) control = hero.gameObject.AddComponent<ArenaHeroInput060>();
            control.Bind(this, row);
            arenaNativeControls060[row.GlobalSeat] = control;
        }

        private int ArenaSeat060(PrototypeActor actor)
        {
            if (actor is null) return -1;
            foreach (ArenaParticipant060 row in ArenaNativeRegistry060.Rows) if (ReferenceEquals(row.NativeBody, actor)) return row.GlobalSeat;
            return -1;
        }

        /// <summary>
        /// The round is over: play stops and the seats that took part are posted as one completed
        /// arena result, which names no campaign level.
        /// </summary>
        private void EndArenaRoom060()
        {
            arenaEnded060 = true; Playing = false;
            PostRoomResult("arena", "arena-level-" + OnlineInputs.Level, "completed", null);
        }

        /// <summary>The arena takes every hero death: a participant's hero comes back through TickArenaNative060.</summary>
        private bool ArenaNativeDeath060(PrototypeHeroController hero) => ArenaNativeActive060;

        /// <summary>Between two participants the arena decides: every seat is its own side.</summary>
        public bool ArenaNativeCanDamage060(PrototypeActor source, PrototypeActor target, out bool canDamage)
        {
            canDamage = false;
            if (!ArenaNativeActive060) return false;
            int attacker = ArenaSeat060(source), victim = ArenaSeat060(target);
            if (attacker < 0 || victim < 0) return false;
            canDamage = attacker != victim;
            return true;
        }

        internal ArenaParticipantRegistry060 ArenaNativeRegistry060 { get; private set; } = new ArenaParticipantRegistry060();
        internal bool ArenaNativeOwns060(ArenaHeroInput060 control) => ArenaNativeActive060 && control && arenaNativeControls060.ContainsValue(control);
        // A room has no bot seats (UserCreatedHumanRooms055Policy refuses botSeats): nothing is scripted.
        internal HeroInput ArenaScriptedInput060(ArenaHeroInput060 control) => default;

        private void BeginOnlineAttempt() => AuthorizeServerNextAttempt();

        /// <summary>
        /// Every local hero takes part; an online seat only while it is connected.
        /// </summary>
        private bool OnlineParticipation(PrototypeHeroController hero)
            => OnlineInputs == null || !onlineRosterInitialized || hero.PlayerIndex < 0 || OnlineRoster.Connected(hero.PlayerIndex);

        private void RegisterOnlineParticipantBody(int slot, PrototypeHeroController hero)
        {
            if (OnlineInputs != null) onlineLastActors[slot] = hero;
        }

        /// <summary>
        /// Audio events are published only to a room's clients; local play hears them directly.
        /// </summary>
        public void EmitOnlineAudio(OnlineAudioKind kind, PrototypeActor source = null, int variant = 0)
        {
            if (OnlineInputs == null) return;
            ushort sound = (ushort)(variant != 0 ? variant : kind switch
            {
                OnlineAudioKind.Shot => 1, OnlineAudioKind.Hit => 2, OnlineAudioKind.Death => 3, OnlineAudioKind.Explosion => 4,
                OnlineAudioKind.Rescue => 5, OnlineAudioKind.Melee => 11, _ => 0
            });
            if (!OnlineAudioBank.Valid(kind, sound)) return;
            OnlineAudio.Add(OnlineTick, kind, OnlineActorId(source), sound);
        }
        public void EmitOnlineHeroSound(PrototypeHeroController hero, bool super = false) => EmitOnlineAudio(super ? OnlineAudioKind.Ability : OnlineAudioKind.Shot, hero);
        public void EmitOnlineEquipmentSound(string action, PrototypeActor source) => EmitOnlineAudio(OnlineAudioKind.Equipment, source);

        private uint OnlineActorId(PrototypeActor actor)
        {
            if (!actor) return 0;
            if (!onlineEntityIds.TryGetValue(actor, out uint id)) onlineEntityIds.Add(actor, id = onlineNextEntity++);
            return id;
        }

        public void NotifyOnlineActorRestored(PrototypeActor actor, bool wasAlive)
        {
            if (OnlineInputs == null || !(actor is PrototypeHeroController hero) || hero.PlayerIndex < 0 || hero.PlayerIndex > 3 || wasAlive) return;
            OnlineInputs.Respawn((ushort)hero.PlayerIndex);
        }

        public void CompleteHeroOnlineDispatch060(int slot) { }

        private void StopCapturedCompletionLeases() => capturedCompletionLeases.Stop();

        public bool HasOwnerFighter056(int slot) => OnlineInputs != null && ownerFighters056.Seat(slot) != null;
        public float OwnerDamageMultiplier056(int slot, PrototypeHero hero) => ownerFighters056.DamageMultiplier(slot, HeroCatalog.Get(hero).Id);
        public ulong OwnerAuthorityEpoch056(int slot) => OnlineInputs != null ? ownerFighters056.Seat(slot)?.authorityEpoch ?? 0UL : 0UL;
        /// <summary>An owned seat plays the hero its verified entitlement names; any other seat keeps its own.</summary>
        public PrototypeHero AcceptedOwnerHero056(int slot, PrototypeHero hero)
        {
            var fighter = OnlineInputs != null ? ownerFighters056.Seat(slot) : null;
            if (fighter == null) return hero;
            PrototypeHero owned = HeroFromId(fighter.characterId);
            return HeroCatalog.Get(owned).Id == fighter.characterId ? owned : hero;
        }

        /// <summary>Bots bind to their native actor; an actor without a binding is a contract fault.</summary>
        public NativeBotBinding060 RequireNativeBotBinding060(PrototypeActor actor)
        {
            if (!actor || !botActors060.TryGetValue(actor, out NativeBotBinding060 binding)) throw new InvalidOperationException("Native bot binding required");
            return binding;
        }

        /// <summary>
        /// A human room can only be captured from a local campaign party in its lobby; without one
        /// there is nothing to offer.
        /// </summary>
        public bool TryCaptureHumanRoom056(string contentVersion, out NativeUserHumanConfig056 blueprint, out HumanJoinParticipant056[] joins, out HumanHeroProgress056[] imports)
        {
            blueprint = null; joins = null; imports = null;
            return false;
        }

        /// <summary>
        /// The full room state: identity, roster, world and actors. The fast snapshot leaves the
        /// world out.
        /// </summary>
        public OnlineRoomSnapshot CaptureOnlineSnapshot() => CaptureOnlineState(true);
        public OnlineRoomSnapshot CaptureOnlineFastSnapshot() => CaptureOnlineState(false);

        private OnlineRoomSnapshot CaptureOnlineState(bool full)
        {
            if (OnlineInputs == null || Layout == null || !World) throw new InvalidOperationException("Online room required");
            var actors = new List<OnlineActorState>();
            foreach (PrototypeActor actor in PrototypeActor.All)
            {
                if (!actor || !actor.transform.IsChildOf(transform) || !actor.Body) continue;
                var hero = actor as PrototypeHeroController;
                // A hero is a seat's actor only while that seat has a life in the room.
                int seat = hero && hero.PlayerIndex >= 0 && hero.PlayerIndex < 4 && OnlineInputs.Life((ushort)hero.PlayerIndex) != 0 ? hero.PlayerIndex : -1;
                actors.Add(new OnlineActorState
                {
                    id = OnlineActorId(actor),
                    life = seat >= 0 ? OnlineInputs.Life((ushort)seat) : 0u,
                    type = hero ? "hero" : actor.GetType().Name,
                    contentId = hero ? HeroCatalog.Get(hero.Hero).Id : actor.name,
                    position = actor.Body.position,
                    velocity = actor.Body.linearVelocity,
                    aim = hero ? hero.AimDirection : Vector2.right,
                    health = actor.Health,
                    facing = hero ? hero.Facing : 1,
                    seat = seat,
                    alive = actor.Alive
                });
            }
            var personal = new OnlinePersonalState[4];
            var construction = new OnlineConstructionState[4];
            for (int seat = 0; seat < 4; seat++)
            {
                var actor = CampaignParticipantActor(seat);
                personal[seat] = new OnlinePersonalState { seat = seat, menuOpen = IsPersonalMenuOpen(seat), alive = actor && actor.Alive };
                construction[seat] = new OnlineConstructionState { seat = seat, materialIndex = constructionPanels.TryGetValue(seat, out var panel) ? panel.MaterialIndex : 0 };
            }
            return new OnlineRoomSnapshot
            {
                roster = OnlineRoster.Snapshot(),
                personal = personal,
                construction = construction,
                clockRunning = OnlineClockRunning,
                roomId = OnlineInputs.Room.ToString(),
                levelId = Layout.LevelId,
                mode = onlineMode,
                gameKind = onlineGameKind,
                configurationHash = TrustedRoomConfigurationHash,
                contentVersion = OnlineContentVersion,
                generation = OnlineInputs.Generation,
                level = OnlineInputs.Level,
                tick = OnlineTick,
                world = full ? World.CaptureSnapshot() : null,
                actors = actors.ToArray(),
                rescued = Rescued,
                kills = Kills,
                playing = Playing,
                won = won,
                // An arena has no team to lose: its round ends.
                defeat = !onlineArena && !won && !Playing && LiveHeroes().Length == 0,
                status = won ? Text("Победа", "Victory") : Playing ? Text("Идёт бой", "In play") : arenaEnded060 ? Text("Раунд окончен", "Round over") : Text("Ожидание", "Waiting")
            };
        }

        /// <summary>The camera a restore candidate renders through.</summary>
        public GameObject AccountRestoreCamera => gameCamera ? gameCamera.gameObject : null;

        /// <summary>Builds the restored run from the chosen account save and loads its level.</summary>
        public void AccountRestoreBegin(CampaignSaveVersion remote, bool allowBotOnlyTests)
        {
            if (remote == null) throw new ArgumentNullException(nameof(remote));
            EnsureInitialized();
            MvpRunState restored = remote.Key.Campaign == "invaders"
                ? JsonUtility.FromJson<ConquestRunState>(remote.Payload)?.Campaign
                : JsonUtility.FromJson<MvpRunState>(remote.Payload);
            if (restored == null) throw new InvalidDataException("Account save payload");
            ClearMission();
            Run = restored;
            menu = false; IsPlayerLobby = false;
            LoadLevel();
        }

        /// <summary>The restore is complete once its level is built and playable.</summary>
        public bool AccountRestoreComplete() => Run != null && Layout != null && World;

        /// <summary>The restored run written back out, hashed, so it can be compared with the chosen save.</summary>
        public string AccountRestoreWorldWitness(string payload, string campaign)
        {
            if (Run == null || payload == null) throw new InvalidDataException("Restore witness");
            return CampaignSaveVersion.Hash(campaign == "invaders" ? payload : JsonUtility.ToJson(Run));
        }

        public void DrawHumanRoomFighter056(string heroId, Rect rect)
        {
            GUI.Label(rect, heroId ?? "");
        }
    }
}
