/*
 * Runs the online room menu as one persistent MonoBehaviour that hides the offline scene, binds up
 * to four local devices to seats, asks the server for rooms, configurations and tickets over the
 * identity's REST client, and then hands input and display to a PassiveOnlineView replica. It has
 * two flows. With humanFlow056 unset, Update, DrawOnlineMenu and OnIdentityChanged run the
 * room-list and preset flow. With humanFlow056 set, those same entry points hand off to the *056
 * methods. Both flows share the static instance, the seats plan, the connecting/awaitingFirstFull
 * handshake state with its 20-second timeout, and one REST request in flight, guarded by
 * ownedRoomRequest. The needed order is Open*, then Enter, then the optional local-party import;
 * OnDestroy undoes the device capture and the scene suspension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Online;
using Syvotix.Online.Client;
using Syvotix.Progression;

namespace Syvotix {
/// <summary>Native online client. It never runs PrototypeGameSession rules or combat locally.</summary>
public sealed class OnlineClientMenu : MonoBehaviour {
    /// <summary>
    /// Shape of the bundled online content resource read in Enter. Its protocol must be 2, and its
    /// levelIds must equal the verified manifest's list element by element and in the same order.
    /// </summary>
    [Serializable] private sealed class Identity {
        public int protocol; public string contentVersion; public string[] levelIds;
    }
    /// <summary>
    /// Ticket reply from the tickets endpoint. JsonUtility also reads the inherited serializable
    /// fields, and the fields other than the ticket string are copied into an OnlineClientAdmission
    /// so seats.CheckTicket can compare them with the admission in progress.
    /// </summary>
    [Serializable] private sealed class Ticket : OnlineClientTicketFields { }
    [Serializable] private class OnlineClientTicketFields {
        public string ticket; public string roomId; public string contentVersion; public int protocol; public int slots; public uint generation;
    }
    /// <summary>
    /// Body of a ticket request. slots is the local seat count. expectedConfigurationHash stays
    /// null when the room had no confirmed configuration, which is the 404 fallback in
    /// ConnectSelected.
    /// </summary>
    [Serializable] private sealed class TicketRequest {
        public int protocol = 2; public int slots; public string contentVersion; public string expectedConfigurationHash;
    }
    /// <summary>
    /// JsonUtility cannot parse a top-level JSON array, so list bodies are wrapped as
    /// {"values":...} before reading them into these single-field wrappers.
    /// </summary>
    [Serializable] private sealed class RoomList { public OnlineClientRoom[] values; }
    [Serializable] private sealed class CapabilityList { public OnlineRoomCapability055[] values; }
    /// <summary>
    /// Configuration reply for one room. ConnectSelected accepts it only when configuration hashes
    /// to configurationHash, serialises to canonicalJson, and canonicalJson equals the raw text
    /// pulled out of the body.
    /// </summary>
    [Serializable] private sealed class ConfigurationResponse {
        public uint generation; public string configurationHash; public string canonicalJson;
        public TrustedRoomConfigurationV2 configuration;
    }
    /// <summary>
    /// The idempotencyKey is kept in pendingQueueRequest and sent again as long as the preset,
    /// operation and local slot count stay the same, so a repeated press resubmits the same request
    /// instead of a new one.
    /// </summary>
    [Serializable] private sealed class QueueRequest055 { public string idempotencyKey; public string presetId; public string operation; public int localSlots; }
    [Serializable] private sealed class QueueResponse055 { public string requestId; public string status; public string roomId; public string expiresAt; }
    /// <summary>
    /// Server presets that passed the filters in RefreshCapabilities, at most 128. capabilityIndex
    /// always points inside the list, or at 0 when the list is empty.
    /// </summary>
    private OnlineRoomCapability055[] capabilities = Array.Empty<OnlineRoomCapability055>();
    private int capabilityIndex;
    /// <summary>
    /// Hash sent with the ticket request and compared against every accepted full frame in
    /// OnAcceptedFull. When it is null, that frame comparison is skipped.
    /// </summary>
    private string selectedConfigurationHash;
    private string queueId;
    /// <summary>
    /// Hash of the preset last sent to the queue. While it is set, ConnectSelected refuses a room
    /// whose confirmed configuration hash differs. It is cleared after a confirmed connect, after a
    /// failed or expired queue request, and when the user picks a room by hand.
    /// </summary>
    private string queuedConfigurationHash;
    private QueueRequest055 pendingQueueRequest;
    /// <summary>
    /// Realtime second before which PollConfiguredRoom will not poll the queue request again.
    /// </summary>
    private double nextQueuePoll;
    /// <summary>
    /// Room id reported by a ready queue request. RefreshRooms reads it once, uses it to override
    /// the selection, and clears it.
    /// </summary>
    private string queuedRoomId;
    /// <summary>
    /// Game kind this menu is limited to, or null for any kind. It filters both presets and room
    /// configurations.
    /// </summary>
    private string partyKind;
    /// <summary>
    /// Snapshot of one lobby player's input taken before the menu opens. card is the seat index
    /// 0..3. keyboard holds the role only for keyboard players, and touch marks the touchscreen
    /// player.
    /// </summary>
    private sealed class LocalPartyDevice055 { public int card; public InputDevice device; public LocalKeyboardRole? keyboard; public bool touch; public bool ready; }
    /// <summary>
    /// The one open menu. IsOpen relies on Unity's object-to-bool conversion, so a destroyed menu
    /// reads as closed.
    /// </summary>
    private static OnlineClientMenu instance;
    /// <summary>
    /// offlineTimeScale and offlineSuspended record the scene state changed in Enter, so OnDestroy
    /// can reactivate the hidden roots and restore the time scale.
    /// </summary>
    private float offlineTimeScale;
    private bool offlineSuspended;
    /// <summary>
    /// Player-to-device mapping and the gamepads-only flag captured in Enter. OnDestroy restores
    /// them only if this capture happened.
    /// </summary>
    private Dictionary<int, int> previousDevices;
    private bool previousGamepadsOnly;
    /// <summary>
    /// Local seat plan. It stores a device string per slot and ready flags, and it locks the roster
    /// while an admission is active. Most checks pass ActualDevice so that a seat whose device
    /// changed counts as not ready.
    /// </summary>
    private readonly OnlineClientSeatPlan seats = new OnlineClientSeatPlan();
    private OnlineClientRoom[] rooms = Array.Empty<OnlineClientRoom>();
    private OnlineClientRest rest;
    private PassiveOnlineView replica;
    private MvpAudio onlineAudio;
    private GameObject audioScope;
    /// <summary>
    /// These fields identify the room, generation, level attempt and map whose music bank is
    /// loaded. combatUntil is the realtime second until which combat music stays selected.
    /// </summary>
    private string audioRoom; private string audioMap; private uint audioGeneration; private uint audioAttempt; private double combatUntil;
    private OnlineClientIdentity identity;
    private readonly List<GameObject> offlineRoots = new List<GameObject>();
    /// <summary>
    /// True while a request started by this menu is pending. RoomRequest uses it to allow only one
    /// at a time, and CancelRoomRequest cancels only such a request.
    /// </summary>
    private bool ownedRoomRequest;
    /// <summary>
    /// Makes sure the room list is fetched only once each time the profile becomes valid. It is
    /// reset when the profile or session is lost.
    /// </summary>
    private bool identityWasReady;
    private bool closing;
    private int modeFilter; private string partyMode; private string content; private string status = "";
    private string apiOrigin = "https://syvotix.example";
    /// <summary>
    /// selected indexes rooms, and -1 means no room. actionFrame is the frame of the last join,
    /// ready or leave, so the same press cannot also start a connection on that frame.
    /// </summary>
    private int selected; private int actionFrame = -1; private double connectionStarted;
    /// <summary>
    /// connecting lasts from the ticket request until the replica reports Connected.
    /// awaitingFirstFull lasts from then until an accepted full frame. Update times out either
    /// phase 20 seconds after connectionStarted.
    /// </summary>
    private bool connecting; private bool awaitingFirstFull;
    private Vector2 scroll;
    /// <summary>
    /// Each Action call takes the next guiIndex during a draw, and the total is stored as guiCount
    /// for navigation. The button whose index equals guiFocus is the focused one.
    /// </summary>
    private int onlineTab; private int guiIndex; private int guiCount; private int guiFocus; private int guiPreviousFocus = -1;
    /// <summary>
    /// guiConfirm is a one-shot confirm press consumed by the focused Action. nextGuiNavigation
    /// throttles repeated focus moves.
    /// </summary>
    private bool guiConfirm; private float guiViewportHeight; private double nextGuiNavigation;
    private Font font;
    /// <summary>
    /// Card accent colours, indexed by seat slot 0..3.
    /// </summary>
    private static readonly Color[] SeatColors = { new Color(0.30f, 0.90f, 1f), new Color(1f, 0.42f, 0.30f), new Color(0.55f, 1f, 0.35f), new Color(0.95f, 0.65f, 1f) };
    /// <summary>
    /// Moves menu focus with the arrow keys or the D-pad of menu gamepads and collects a confirm
    /// press from Enter or the south button. Nothing happens until at least one button has been
    /// drawn, and after each move there is a 0.18-second pause.
    /// </summary>
    private void UpdateGuiNavigation() {
        if (guiCount <= 0 || Time.realtimeSinceStartupAsDouble < nextGuiNavigation) return;
        Keyboard keyboard = Keyboard.current;
        int direction = keyboard?.downArrowKey.wasPressedThisFrame == true ? 1 :
            keyboard?.upArrowKey.wasPressedThisFrame == true ? -1 : 0;
        bool confirm = keyboard?.enterKey.wasPressedThisFrame ?? false;
        // A menu gamepad's D-pad replaces the keyboard direction, and when several pads are
        // pressed the last one in Gamepad.all wins. Confirm presses from all sources are OR-ed
        // together.
        foreach (Gamepad gamepad in Gamepad.all) {
            if (!MvpInput.IsMenuGamepad(gamepad)) continue;
            if (gamepad.dpad.down.wasPressedThisFrame) direction = 1;
            else if (gamepad.dpad.up.wasPressedThisFrame) direction = -1;
            confirm |= gamepad.buttonSouth.wasPressedThisFrame;
        }
        if (direction != 0) {
            // Adding guiCount keeps the sum from going negative before the modulo. With 5 buttons
            // and focus 0, pressing up gives (0 + 5 - 1) % 5 = 4, so focus wraps to the last
            // button.
            guiFocus = (guiFocus + guiCount + direction) % guiCount;
            nextGuiNavigation = Time.realtimeSinceStartupAsDouble + 0.18d;
        }
        guiConfirm = confirm;
    }
    /// <summary>
    /// Loads the server presets the current content and party can start. The list body is parsed
    /// into typed objects, each is paired with its raw configuration text by position, and the
    /// result is filtered by content, party mode, new-campaign support and partyKind.
    /// </summary>
    private void RefreshCapabilities() {
        if (!Release055OnlineFeatures.Schema2Rooms) {
            capabilities = Array.Empty<OnlineRoomCapability055>();
            return;
        }
        RoomRequest("/api/room-capabilities", null, (http, body) => {
            // A 401 also invalidates the expired session. Any non-200 reply empties the preset
            // list, so old presets are not shown.
            if (http != 200) { if (http == 401) ExpiredIdentity(); capabilities = Array.Empty<OnlineRoomCapability055>(); return; }
            CapabilityList values = Read<CapabilityList>("{\"values\":" + body + "}");
            if (values?.values == null || values.values.Length > 128) {
                capabilities = Array.Empty<OnlineRoomCapability055>();
                status = "Некорректный список конфигураций.";
                return;
            }
            string[] raws = OnlineConfigurationRaw055.Extract(body);
            // Raw texts are paired with parsed entries by index. A count mismatch would attach the
            // wrong text to a preset, so the whole list is dropped instead.
            if (raws.Length != values.values.Length) {
                capabilities = Array.Empty<OnlineRoomCapability055>();
                return;
            }
            for (int i = 0; i < values.values.Length; i++) if (values.values[i] != null) values.values[i].rawConfiguration = raws[i];
            capabilities = values.values.Where(c => c != null && c.Accept(content, partyMode) &&
                c.NewCampaignStartSupported && (partyKind == null || c.configuration.gameKind == partyKind)).ToArray();
            if (capabilities.Length > 128) capabilities = Array.Empty<OnlineRoomCapability055>();
            // With an empty list, Math.Max(0, -1) gives 0, so the index becomes 0.
            // DrawCapabilityControls checks Length before it indexes.
            capabilityIndex = Mathf.Clamp(capabilityIndex, 0, Math.Max(0, capabilities.Length - 1));
        });
    }
    /// <summary>
    /// Sends the selected preset to the room queue with operation "auto" or "create". It runs only
    /// when the roster is unlocked, every seat is ready on its actual device, and the local seat
    /// count fits the preset's human seats.
    /// </summary>
    private void RequestConfiguredRoom(string operation) {
        if (!Release055OnlineFeatures.Schema2Rooms) return;
        if (seats.RosterLocked || !seats.AllReady(ActualDevice) || capabilities.Length == 0) return;
        OnlineRoomCapability055 selected = capabilities[capabilityIndex];
        if (!selected.Accept(content, partyMode) || seats.Count > selected.configuration.humanSeats) return;
        // A new idempotency key is created only when the preset, operation or seat count changed.
        // Pressing the same button twice with 2 seats reuses the key, while switching from auto to
        // create makes a new one.
        if (pendingQueueRequest == null || pendingQueueRequest.presetId != selected.presetId || pendingQueueRequest.operation != operation ||
            pendingQueueRequest.localSlots != seats.Count)
            pendingQueueRequest = new QueueRequest055 { idempotencyKey = Guid.NewGuid().ToString("D"), presetId = selected.presetId,
                operation = operation, localSlots = seats.Count };
        QueueRequest055 request = pendingQueueRequest;
        // Recorded now so the room this request produces is later held to this preset's hash in
        // ConnectSelected.
        queuedConfigurationHash = selected.configurationHash;
        RoomRequest("/api/room-requests", JsonUtility.ToJson(request), (http, body) => {
            QueueResponse055 response = Read<QueueResponse055>(body);
            // The queue accepts with 202. The returned request id must pass the same canonical-id
            // check as room ids before it is polled.
            if (http != 202 || response == null || !OnlineClientContract.IsCanonicalRoom(response.requestId)) { status = HttpMessage(http); return; }
            queueId = response.requestId; nextQueuePoll = Time.realtimeSinceStartupAsDouble + 2d;
            status = "Сервер подбирает комнату. Места ещё не зарезервированы.";
        });
    }
    /// <summary>
    /// Called every Update. It polls the queued request at most every 2 seconds, and only while a
    /// request id is held and the REST client is idle.
    /// </summary>
    private void PollConfiguredRoom() {
        if (!Release055OnlineFeatures.Schema2Rooms) return;
        if (queueId == null || rest == null || rest.Busy || Time.realtimeSinceStartupAsDouble < nextQueuePoll) return;
        nextQueuePoll = Time.realtimeSinceStartupAsDouble + 2d;
        // The id is captured so that a reply arriving after the queue id was cleared or replaced
        // is ignored.
        string expected = queueId;
        RoomRequest("/api/room-requests/" + expected, null, (http, body) => {
            QueueResponse055 response = Read<QueueResponse055>(body);
            if (queueId != expected) return;
            if (http != 200 || response == null || response.requestId != expected) { queueId = null; status = HttpMessage(http); return; }
            // A ready request hands its room id to RefreshRooms, which selects that room after
            // reloading the list.
            if (response.status == "ready" && OnlineClientContract.IsCanonicalRoom(response.roomId)) {
                queueId = null; queuedRoomId = response.roomId; RefreshRooms(); return;
            }
            if (response.status == "failed" || response.status == "expired") {
                // Terminal states also drop the pending request, so the next press gets a fresh
                // idempotency key.
                queueId = null; pendingQueueRequest = null; queuedConfigurationHash = null; status = "Запрос завершён: " + response.status; return;
            }
            // waiting and provisioning keep polling. Any other status ends polling without
            // touching the pending request.
            if (response.status != "waiting" && response.status != "provisioning") { queueId = null; status = "Некорректный статус комнаты."; }
        });
    }
    /// <summary>
    /// Draws the preset picker and queue buttons and advances the caller's row offset through ref.
    /// The picker button cycles presets, and it is disabled while a queue request is pending or the
    /// roster is locked.
    /// </summary>
    private void DrawCapabilityControls(float width, ref float row, GUIStyle label, GUIStyle button, bool available) {
        if (!Release055OnlineFeatures.Schema2Rooms) return;
        GUI.Label(new Rect(0, row, width, 24), "ПАРАМЕТРЫ СЕРВЕРНОЙ КОМНАТЫ", label);
        row += 28;
        if (capabilities.Length == 0) {
            GUI.Label(new Rect(0, row, width, 46), "Подтверждённых серверных конфигураций нет. Готовые комнаты доступны ниже.", label);
            row += 52;
            return;
        }
        TrustedRoomConfigurationV2 c = capabilities[capabilityIndex].configuration;
        if (Action(new Rect(0, row, width, 30), c.gameKind + " · " + c.mapKey + " · людей " + c.humanSeats + " · ботов " + c.botSeats,
            button, available && queueId == null && !seats.RosterLocked)) capabilityIndex = (capabilityIndex + 1) % capabilities.Length;
        row += 34;
        GUI.Label(new Rect(0, row, width, 36), "Сложность " + c.difficulty + " · режим жизни " + c.lifeMode + " · таймер " + c.durationSeconds +
            " · припасы " + c.supplyDrops + " · огонь по своим " + (c.friendlyFire ? "вкл" : "выкл") +
            " · падения кампании " + (c.campaignFalls ? "вкл" : "выкл"), label);
        row += 40;
        // Queue buttons need the same conditions RequestConfiguredRoom checks, plus no pending
        // queue request, so a disabled button and a refused request agree.
        bool ready = available && queueId == null && seats.AllReady(ActualDevice) && seats.Count <= c.humanSeats && !seats.RosterLocked;
        if (Action(new Rect(0, row, width * 0.5f - 4, 30), "Подобрать", button, ready)) RequestConfiguredRoom("auto");
        if (Action(new Rect(width * 0.5f + 4, row, width * 0.5f - 4, 30), "Создать", button, ready)) RequestConfiguredRoom("create");
        row += 36;
        // Lists the preset's first four seats with their owner kind, a 1-based team number, and
        // the character id or a dash.
        for (int i = 0; i < 4; i++) {
            TrustedRoomSeatV2 seat = c.seats[i];
            string owner = seat.kind == "bot" ? "Бот сервера" : seat.kind == "human" ? "Онлайн · место человека" : "Пусто";
            GUI.Label(new Rect(0, row, width, 24), "P" + (i + 1) + " · " + owner + " · команда " + (seat.team + 1) + " · " + (seat.characterId ?? "—"), label);
            row += 26;
        }
        GUI.Label(new Rect(0, row, width, 30), "Карточки пресета. Чужой профиль и резерв мест подтверждает сервер.", label);
        row += 34;
    }
    /// <summary>
    /// Starts a connection to the selected room. Without schema2 rooms only the two base kinds are
    /// allowed, and they go straight to the ticket step. With schema2, the room's configuration is
    /// fetched and checked first, and only a room with no configuration (404) may fall back to an
    /// unconfirmed connect.
    /// </summary>
    private void ConnectSelected() {
        if (!Release055OnlineFeatures.Schema2Rooms) {
            if (partyKind != null && partyKind != "campaign_heroes" && partyKind != "arena_ffa") {
                status = "Этот онлайн-режим запланирован для 0.6.0.";
                return;
            }
            ConnectSelectedUnchecked();
            return;
        }
        // In party mode the selection is refreshed first, so the room connected to fits the
        // current seat count.
        SelectPartyRoom();
        if (selected < 0 || selected >= rooms.Length || connecting || rest == null || rest.Busy || !ValidProfile() || content == null) return;
        OnlineClientRoom room = rooms[selected];
        if (!OnlineClientContract.RoomEligible(room, content)) return;
        string id = room.id; uint generation = room.generation;
        RoomRequest("/api/rooms/" + id + "/configuration", null, (http, body) => {
            // The reply is dropped if, while it was pending, the selection moved to another room
            // or the room changed generation.
            if (selected < 0 || selected >= rooms.Length || rooms[selected].id != id || rooms[selected].generation != generation) return;
            if (http == 404) {
                if (partyKind != null && partyKind != "campaign_heroes" && partyKind != "arena_ffa") {
                    status = "Этот режим требует подтверждённой schema2 комнаты.";
                    return;
                }
                selectedConfigurationHash = null;
                ConnectSelectedUnchecked();
                return;
            }
            ConfigurationResponse response = Read<ConfigurationResponse>(body);
            TrustedRoomConfigurationV2 configuration = response?.configuration;
            // Expected optional nulls are normalised before the hash and canonical form are
            // recomputed, so the comparisons below see the same shape the server hashed.
            configuration?.NormalizeExpectedOptionalNulls();
            string[] raws = OnlineConfigurationRaw055.Extract(body);
            // Every condition below must hold. The reply is 200 for the same generation, the
            // runtime supports the configuration, content, mode and game kind match, human seats
            // equal room capacity, any queued hash matches, and the recomputed hash and canonical
            // JSON match the server's fields and the single raw configuration text.
            if (http != 200 || response == null || response.generation != generation || configuration == null ||
                !configuration.RuntimeSupported(out _) || configuration.contentVersion != content ||
                configuration.mode != room.mode || (partyKind != null && configuration.gameKind != partyKind) ||
                configuration.humanSeats != room.capacity ||
                queuedConfigurationHash != null && response.configurationHash != queuedConfigurationHash ||
                configuration.ConfigurationHash() != response.configurationHash || configuration.Canonical() != response.canonicalJson ||
                raws.Length != 1 || raws[0] != response.canonicalJson ||
                // campaign_invaders is accepted only on map R23.03.
                partyKind == "campaign_invaders" && configuration.mapKey != "R23.03") {
                status = "Конфигурация комнаты не подтверждена для этой сборки."; return;
            }
            // The confirmed hash goes into the ticket request and is checked against full frames
            // later. Queue state is cleared because this connection is now bound to this room.
            selectedConfigurationHash = response.configurationHash;
            pendingQueueRequest = null;
            queuedConfigurationHash = null;
            ConnectSelectedUnchecked();
        });
    }
    public static bool IsOpen => instance;
    /// <summary>
    /// Entry point for an outside caller to close the open menu. It does nothing when no menu is
    /// open.
    /// </summary>
    public static void CloseFromBrowser() { if (instance) instance.Close(); }
    public static void Open() => OpenForParty(null);
    public static void OpenForParty(string mode) => OpenForParty(mode, null);
    /// <summary>
    /// Arguments are checked before the already-open test, so an invalid mode or kind throws even
    /// while a menu exists. In batch mode no menu is created. modeFilter becomes 1 for coop, 2 for
    /// arena and 0 otherwise.
    /// </summary>
    public static void OpenForParty(string mode, string gameKind) {
        if (!Release055OnlineFeatures.Schema2Rooms && gameKind != null && gameKind != "campaign_heroes" && gameKind != "arena_ffa")
            throw new ArgumentException("Extended online modes require 0.6.0", nameof(gameKind));
        if (mode != null && mode != "coop" && mode != "arena") throw new ArgumentException("Unsupported online starter", nameof(mode));
        if (instance || Application.isBatchMode) return;
        GameObject host = new GameObject("Syvotix050ClientMenu");
        // The host survives scene loads. Only Close or OnDestroy ends the menu.
        DontDestroyOnLoad(host);
        instance = host.AddComponent<OnlineClientMenu>();
        instance.partyKind = gameKind;
        instance.partyMode = mode;
        instance.modeFilter = mode == "coop" ? 1 : mode == "arena" ? 2 : 0;
        instance.Enter();
    }
    /// <summary>
    /// Prepares the menu. It starts the identity service, hides every other active root of the
    /// active scene, switches input to explicit per-player devices, and verifies the bundled
    /// content against the simulation manifest. If there is no identity it stops before changing
    /// the scene, so OnDestroy has nothing to restore.
    /// </summary>
    private void Enter() {
        identity = OnlineClientIdentity.EnsureStarted();
        if (!identity) { status = "Интернет доступен в игровой сборке."; return; }
        rest = identity.Rest;
        identity.Changed += OnIdentityChanged;
        offlineTimeScale = Time.timeScale; offlineSuspended = true;
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            if (root != gameObject && root != identity.gameObject && root.activeSelf) { offlineRoots.Add(root); root.SetActive(false); }
        Time.timeScale = 1f;
        // The previous device mapping is captured before explicit-device mode starts, so OnDestroy
        // can return to it.
        previousDevices = MvpInput.CapturePlayerDevices();
        previousGamepadsOnly = MvpInput.GamepadsOnly;
        MvpInput.BeginExplicitPlayerDevices();
        MvpInput.GamepadsOnly = false;
        TextAsset manifest = Resources.Load<TextAsset>("SyvotixOnline/SimulationManifest");
        try {
            OnlineSimulationManifest verified = manifest ? JsonUtility.FromJson<OnlineSimulationManifest>(manifest.text) : null;
            // Any verification failure throws into the catch. There content stays null, which
            // turns off room listing, connecting and the menu's action buttons.
            if (verified == null || !verified.TryVerify(manifest.bytes, out content)) throw new ArgumentException();
            TextAsset bundle = Resources.Load<TextAsset>("SyvotixOnlineContent");
            Identity local = bundle ? JsonUtility.FromJson<Identity>(bundle.text) : null;
            if (local == null || local.protocol != 2 || !OnlineClientContract.SameContent(content, local.contentVersion) ||
                local.levelIds == null || !local.levelIds.SequenceEqual(verified.levelIds)) throw new ArgumentException();
            // Triggers the first room fetch now that content is known, if the profile is already
            // valid.
            OnIdentityChanged();
        } catch (Exception) {
            content = null;
            status = "Содержимое сборки несовместимо с онлайн-комнатами.";
        }
    }
    private bool ValidProfile() => !closing && identity && identity.HasProfile;
    /// <summary>
    /// Handler for identity changes. It is also called directly. The !this check covers a destroyed
    /// component still subscribed. In the human flow it hands off to HumanIdentityChanged056.
    /// Losing the profile clears rooms, and the first valid profile fetches them once.
    /// </summary>
    private void OnIdentityChanged() {
        if (!this || closing) return;
        if (humanFlow056 != null) { HumanIdentityChanged056(); return; }
        if (!ValidProfile()) { rooms = Array.Empty<OnlineClientRoom>(); identityWasReady = false; return; }
        if (!identityWasReady && content != null && rest != null && !rest.Busy) { identityWasReady = true; RefreshRooms(); }
    }
    /// <summary>
    /// Sends one request at a time for this menu and returns false when refused or when the client
    /// could not start it. The owned flag is cleared before the callback runs, so a callback can
    /// chain another request, as RefreshRooms does with RefreshCapabilities. Callbacks are dropped
    /// once the menu is closing or destroyed.
    /// </summary>
    private bool RoomRequest(string path, string json, Action<int, string> completed) {
        if (closing || rest == null || rest.Busy || ownedRoomRequest) return false;
        ownedRoomRequest = true;
        bool ok = rest.Request(path, json, (http, body) => {
            ownedRoomRequest = false;
            if (this && !closing) completed(http, body);
        });
        if (!ok) ownedRoomRequest = false;
        return ok;
    }
    /// <summary>
    /// Cancels the shared REST client only when the pending request belongs to this menu, so
    /// requests started elsewhere are left alone.
    /// </summary>
    private void CancelRoomRequest() {
        if (ownedRoomRequest && rest) rest.Cancel();
        ownedRoomRequest = false;
    }
    private void ExpiredIdentity() {
        rooms = Array.Empty<OnlineClientRoom>(); identityWasReady = false;
        identity?.InvalidateExpiredSession();
    }
    /// <summary>
    /// Reloads the room list and reselects a room. A locked roster keeps its expected room (or -1
    /// if that room is gone), party mode picks a fitting room and prefers the previous one, and
    /// otherwise the old index is clamped. A ready queue result overrides all three.
    /// </summary>
    private void RefreshRooms() {
        if (humanFlow056 != null) { humanFlow056.RefreshRooms(); return; }
        if (!ValidProfile() || content == null) return;
        RoomRequest("/api/rooms", null, (http, body) => {
            if (http != 200) { if (http == 401) ExpiredIdentity(); status = HttpMessage(http); return; }
            RoomList list = Read<RoomList>("{\"values\":" + body + "}");
            if (list?.values == null || list.values.Length > 128) { status = "Некорректный список комнат."; return; }
            // The previous room id is taken before the array is replaced, because the old index
            // means nothing in the new list.
            string wasRoomId = selected >= 0 && selected < rooms.Length ? rooms[selected]?.id : null;
            rooms = list.values;
            string queued = queuedRoomId;
            queuedRoomId = null;
            if (seats.RosterLocked) {
                selected = Array.FindIndex(rooms, r => r != null && r.id == seats.ExpectedRoomId);
            } else if (partyMode != null) {
                selected = OnlinePartyRoomSelection.Find(rooms, content, partyMode, Math.Max(1, seats.Count), wasRoomId);
            } else {
                // With no rooms this gives 0. Later checks compare selected against rooms.Length,
                // so 0 then still means no usable room.
                selected = Mathf.Clamp(selected, 0, Math.Max(0, rooms.Length - 1));
            }
            if (queued != null) selected = Array.FindIndex(rooms, r => r != null && r.id == queued);
            // Chained inside the callback because ownedRoomRequest has just been cleared, which
            // lets the capability request start.
            RefreshCapabilities();
            status = partyMode != null
                ? selected >= 0 ? "Совместимая комната подобрана. Подтвердите готовность своих устройств."
                : "Свободной совместимой комнаты для этой игры пока нет."
                : rooms.Any(r => OnlineClientContract.RoomEligible(r, content)) ? "Выберите комнату и явно подтвердите готовность каждого устройства." : "Готовых комнат для этой сборки пока нет.";
        });
    }
    /// <summary>
    /// Builds the identity string of the device that currently drives a slot, or null when none is
    /// present. Seats store the string given at join, so a pad id 7 gives "pad:7", and a later
    /// mismatch marks the seat as not ready or disconnected.
    /// </summary>
    private string ActualDevice(int slot) {
        if (MvpInput.IsTouchSlot(slot)) {
            Touchscreen touch = MvpInput.TouchscreenForSlot(slot);
            return touch == null ? null : "touch:" + touch.deviceId + ":primary";
        }
        if (MvpInput.IsKeyboardSlot(slot))
            return Keyboard.current == null ? null : "kb:" + Keyboard.current.deviceId + (MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) == slot ? ":primary" : ":secondary");
        Gamepad pad = MvpInput.GamepadForSlot(slot);
        return pad == null ? null : "pad:" + pad.deviceId;
    }
    /// <summary>
    /// Returns the lowest slot 0..3 with no device, or -1 when all four are taken.
    /// </summary>
    private int EmptySlot() {
        for (int i = 0; i < 4; i++) if (seats.Device(i) == null) return i;
        return -1;
    }
    /// <summary>
    /// Binds a keyboard role to a slot: the requested slot, or the first empty one. Each role can
    /// hold only one slot, and the roster must be unlocked. If the seat plan rejects the join, the
    /// input binding is released again.
    /// </summary>
    private void JoinKeyboard(LocalKeyboardRole role, int requestedSlot = -1) {
        if (Keyboard.current == null || seats.RosterLocked || MvpInput.KeyboardSlotForRole(role) >= 0) return;
        int slot = requestedSlot < 0 ? EmptySlot() : requestedSlot;
        if (slot < 0 || slot >= 4 || seats.Device(slot) != null) return;
        MvpInput.AssignKeyboard(slot, role);
        if (!seats.Join(slot, ActualDevice(slot))) { MvpInput.ReleasePlayerDevice(slot); return; }
        // Marking the frame and suppressing the slot's actions keep the join press from also
        // counting as a game action or a connect.
        actionFrame = Time.frameCount;
        MvpInput.SuppressPlayerActionsThisFrame(slot);
    }
    /// <summary>
    /// Only one slot may use the touchscreen. Otherwise this follows the same join, rollback and
    /// suppression steps as JoinKeyboard.
    /// </summary>
    private void JoinTouch(int requestedSlot = -1) {
        Touchscreen touch = Touchscreen.current;
        if (touch == null || !touch.added || !touch.enabled || seats.RosterLocked || MvpInput.TouchSlot >= 0) return;
        int slot = requestedSlot < 0 ? EmptySlot() : requestedSlot;
        if (slot < 0 || slot >= 4 || seats.Device(slot) != null) return;
        MvpInput.AssignTouchPrimary(slot, touch);
        if (!seats.Join(slot, ActualDevice(slot))) { MvpInput.ReleasePlayerDevice(slot); return; }
        actionFrame = Time.frameCount;
        MvpInput.SuppressPlayerActionsThisFrame(slot);
    }
    private void JoinPad(Gamepad pad, int requestedSlot = -1) {
        if (pad == null || !pad.added || !pad.enabled || seats.RosterLocked) return;
        // A pad that already drives a slot is ignored, so pressing A again cannot seat it twice.
        for (int i = 0; i < 4; i++) if (ReferenceEquals(MvpInput.GamepadForSlot(i), pad)) return;
        int slot = requestedSlot < 0 ? EmptySlot() : requestedSlot;
        if (slot < 0 || slot >= 4 || seats.Device(slot) != null) return;
        MvpInput.AssignGamepad(slot, pad);
        if (!seats.Join(slot, ActualDevice(slot))) { MvpInput.ReleasePlayerDevice(slot); return; }
        actionFrame = Time.frameCount;
        MvpInput.SuppressPlayerActionsThisFrame(slot);
    }
    private void ToggleReady(int slot) {
        // Flips ready using the device string the slot has now. If SetReady refuses, which
        // includes a changed device, the frame is not marked.
        if (!seats.SetReady(slot, !seats.Ready(slot, ActualDevice(slot)), ActualDevice(slot))) return;
        actionFrame = Time.frameCount;
        MvpInput.SuppressPlayerActionsThisFrame(slot);
    }
    /// <summary>
    /// In party mode, picks again the room that fits the current seat count, preferring the current
    /// room. It is skipped while the roster is locked, so an active admission keeps its room.
    /// </summary>
    private void SelectPartyRoom() {
        if (partyMode == null || seats.RosterLocked) return;
        string previous = selected >= 0 && selected < rooms.Length ? rooms[selected]?.id : null;
        selected = OnlinePartyRoomSelection.Find(rooms, content, partyMode, Math.Max(1, seats.Count), previous);
    }
    /// <summary>
    /// Requests a ticket and opens the replica without checking the configuration. A locked roster
    /// reconnects to its room, and otherwise a new admission begins. Every failure path disconnects
    /// the seats, so the roster is not left locked.
    /// </summary>
    private void ConnectSelectedUnchecked() {
        // An imported party that did not join completely must be rebuilt in the lobby before it
        // can connect.
        if (localPartyImported && !localPartyImportComplete) { status = "Устройства изменились. Вернитесь к составу команды."; return; }
        if (rest == null || rest.Busy || connecting || !ValidProfile() || content == null || selected < 0 || selected >= rooms.Length || actionFrame == Time.frameCount) return;
        OnlineClientRoom room = rooms[selected];
        bool prepared = seats.RosterLocked ? seats.PrepareReconnect(room, ActualDevice) : seats.BeginAdmission(room, content, ActualDevice);
        if (!prepared) { status = "Нужны готовая совместимая комната и подтверждение каждого настоящего устройства."; return; }
        TicketRequest request = new TicketRequest { slots = seats.Count, contentVersion = content, expectedConfigurationHash = selectedConfigurationHash };
        awaitingFirstFull = false; connecting = true; connectionStarted = Time.realtimeSinceStartupAsDouble;
        if (!RoomRequest("/api/rooms/" + room.id + "/tickets", JsonUtility.ToJson(request), (http, body) => {
            Ticket ticket = http == 200 ? Read<Ticket>(body) : null;
            var expected = ticket == null ? null : new OnlineClientAdmission {
                roomId = ticket.roomId, generation = ticket.generation, protocol = ticket.protocol,
                slots = ticket.slots, contentVersion = ticket.contentVersion
            };
            // The ticket must be non-empty, at most 2048 characters, and match the admission the
            // seats began, including room, generation, protocol, slots and content.
            if (ticket == null || string.IsNullOrEmpty(ticket.ticket) || ticket.ticket.Length > 2048 || !seats.CheckTicket(expected)) {
                connecting = false; seats.Disconnect(); if (http == 401) ExpiredIdentity(); status = http == 200 ? "Параметры билета не совпали с комнатой, контентом или местами." : HttpMessage(http); return;
            }
            string apiOrigin = this.apiOrigin;
            string endpoint = OnlineClientContract.SocketForApiOrigin(apiOrigin, room.id);
            try {
                // The replica takes the seats, the device resolver and the callbacks for leaving,
                // full frames and audio. It is set to arena when the room's mode is "arena".
                replica = PassiveOnlineView.OpenOwned(endpoint, ticket.ticket, seats, ActualDevice, LeaveRoom, OnAcceptedFull, OnAcceptedAudio, room.mode == "arena", selectedConfigurationHash);
                replica.Status += OnReplicaStatus;
                status = "Подключение: ожидание авторитетного welcome и мира.";
            } catch (Exception) { connecting = false; awaitingFirstFull = false; seats.Disconnect(); status = "Не удалось открыть реплику комнаты."; }
            finally { ticket.ticket = null; }
        })) { connecting = false; awaitingFirstFull = false; seats.Disconnect(); status = "Дождитесь завершения запроса."; }
    }
    /// <summary>
    /// Handles replica status. "Connected" moves to waiting for the world and restarts the
    /// 20-second timer. Any other message, including the internal "Timeout" and
    /// "ConfigurationMismatch", counts as a lost connection: seats disconnect, audio is suspended
    /// and the replica is closed.
    /// </summary>
    private void OnReplicaStatus(string message) {
        if (closing) return;
        if (message == "Connected") { connecting = false; awaitingFirstFull = true; connectionStarted = Time.realtimeSinceStartupAsDouble; status = "Получаем авторитетный мир."; return; }
        connecting = false; awaitingFirstFull = false; seats.Disconnect();
        status = "Соединение потеряно. Подтвердите устройства и запросите новый билет.";
        if (onlineAudio) onlineAudio.SuspendOnlinePlayback(audioRoom, audioGeneration, audioAttempt, audioMap);
        if (replica) { replica.Status -= OnReplicaStatus; replica.Close(); replica = null; }
    }
    /// <summary>
    /// Passed to the replica as its leave callback and also used by the cancel button. It tears
    /// down audio, replica and request, cancels the admission to unlock the roster, and reloads
    /// rooms.
    /// </summary>
    private void LeaveRoom() {
        ClearOwnedAudio();
        if (replica) { replica.Status -= OnReplicaStatus; replica.Close(); replica = null; }
        CancelRoomRequest();
        connecting = false; awaitingFirstFull = false;
        seats.CancelAdmission();
        status = "Соединение закрыто. Сервер сохраняет прежнее число мест до 30 секунд; смена состава может временно отклоняться.";
        RefreshRooms();
    }
    /// <summary>
    /// Per-frame driver. The human flow has its own tick. Otherwise it polls the queue, handles
    /// navigation, tracks device changes, enforces the handshake timeout and, while not connected,
    /// reads join, ready and start presses.
    /// </summary>
    private void Update() {
        if (humanFlow056 != null) { if (!closing) TickHumanRooms056(); return; }
        PollConfiguredRoom();
        UpdateGuiNavigation();
        if (closing) return;
        // Combat music stays on while combat sound events keep arriving within 3 seconds of each
        // other.
        if (onlineAudio && seats.Connected) onlineAudio.SetCombat(Time.realtimeSinceStartupAsDouble < combatUntil);
        seats.ObserveDevices(ActualDevice);
        SelectPartyRoom();
        // Catches a profile that became valid without a Changed event reaching this menu.
        if (!identityWasReady && ValidProfile()) OnIdentityChanged();
        // Cancel a transport/world-admission handshake that never reaches the authoritative full frame.
        if ((connecting || awaitingFirstFull) && Time.realtimeSinceStartupAsDouble - connectionStarted > 20d) {
            // Read before OnReplicaStatus clears it, so the message can tell a missing world from
            // a missing connection.
            bool waitingForWorld = awaitingFirstFull;
            CancelRoomRequest();
            OnReplicaStatus("Timeout");
            status = waitingForWorld ? "Сервер не передал авторитетный мир за 20 секунд." : "Сервер не подтвердил подключение за 20 секунд.";
        }
        // While connected, the replica owns input. Even the back key is ignored here.
        if (replica && seats.Connected) return;
        Keyboard keyboard = Keyboard.current;
        if (MvpInput.MenuBackPressed) { Close(); return; }
        if (connecting || !ValidProfile() || rest == null || rest.Busy) return;
        // Space seats the primary keyboard role, or toggles its ready flag once seated. For an
        // imported party, joins are turned off and only ready toggles happen.
        if (keyboard?.spaceKey.wasPressedThisFrame == true && !MvpInput.IsTouchSlot(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary))) {
            int slot = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary);
            if (slot < 0) { if (!localPartyImported) JoinKeyboard(LocalKeyboardRole.Primary); }
            else ToggleReady(slot);
        }
        // Enter seats the second keyboard role. guiConfirm is cleared so that the same Enter does
        // not also press the focused button.
        if (keyboard?.enterKey.wasPressedThisFrame == true && MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary) < 0) {
            if (!localPartyImported) JoinKeyboard(LocalKeyboardRole.Secondary);
            guiConfirm = false;
        }
        // South on an unseated pad seats it, and guiConfirm is cleared for the same reason as
        // Enter. Pads already seated are left to their own ready buttons.
        foreach (Gamepad gamepad in Gamepad.all) if (gamepad.buttonSouth.wasPressedThisFrame) { int slot = -1; for (int i = 0; i < 4; i++) if (ReferenceEquals(MvpInput.GamepadForSlot(i), gamepad)) slot = i; if (slot < 0) { if (!localPartyImported) JoinPad(gamepad); guiConfirm = false; } }
        // F5 or any Start button connects, but not on the frame of a join or ready change.
        bool f5 = keyboard?.f5Key.wasPressedThisFrame ?? false;
        foreach (Gamepad gamepad in Gamepad.all) if (gamepad.startButton.wasPressedThisFrame) f5 = true;
        if (f5 && actionFrame != Time.frameCount) ConnectSelected();
    }
    private static void Fill(Rect rect, Color color) { Color oldColor = GUI.color; GUI.color = color; GUI.DrawTexture(rect, Texture2D.whiteTexture); GUI.color = oldColor; }
    /// <summary>
    /// Hides names that are empty or parse as a GUID behind the fallback, removes control
    /// characters, and keeps at most 48 characters.
    /// </summary>
    private static string DisplayName(string value, string fallback) {
        if (string.IsNullOrWhiteSpace(value) || Guid.TryParse(value, out _)) return fallback;
        return new string(value.Where(c => !char.IsControl(c)).Take(48).ToArray());
    }
    private static string ModeName(string mode) => mode == "coop" ? "Кампания вместе" : mode == "arena" ? "Арена" : "Комната";
    /// <summary>
    /// Indexes of rooms allowed for this release, filtered by modeFilter (1 is coop, 2 is arena, 0
    /// is all).
    /// </summary>
    private int[] VisibleRooms() {
        return Enumerable.Range(0, rooms.Length)
            .Where(i => Syvotix.Online.Client.OnlineClientContract.RoomAllowedForRelease(rooms[i]) && (modeFilter == 0 || rooms[i].mode == (modeFilter == 1 ? "coop" : "arena"))).ToArray();
    }
    /// <summary>
    /// Steps the selection through visible rooms with wraparound. If the current room is not
    /// visible, IndexOf gives -1, so with 5 visible rooms a step of +1 lands on index 0 and a step
    /// of -1 lands on index 3.
    /// </summary>
    private void MoveRoom(int direction) {
        int[] visible = VisibleRooms();
        if (visible.Length == 0) return;
        int current = Array.IndexOf(visible, selected);
        selected = visible[(current + visible.Length + direction) % visible.Length];
    }
    /// <summary>
    /// Releases the input binding only when the seat plan accepted the leave, and marks the frame
    /// like a join does.
    /// </summary>
    private void LeaveSeat(int slot) {
        if (seats.Leave(slot)) { MvpInput.ReleasePlayerDevice(slot); actionFrame = Time.frameCount; MvpInput.SuppressPlayerActionsThisFrame(slot); }
    }
    /// <summary>
    /// A seat whose stored device differs from the current one reads as disconnected, before any
    /// device-type label.
    /// </summary>
    private string DeviceLabel(int slot) {
        if (seats.Device(slot) == null) return "Свободное место";
        if (seats.Device(slot) != ActualDevice(slot)) return "Устройство отключено";
        if (MvpInput.IsTouchSlot(slot)) return "Сенсор · основное место";
        if (MvpInput.IsKeyboardSlot(slot)) return MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) == slot ? "Клавиатура · первая роль" : "Клавиатура · вторая роль";
        Gamepad gamepad = MvpInput.GamepadForSlot(slot);
        return gamepad == null ? "Устройство отключено" : DisplayName(gamepad.displayName, "Геймпад");
    }
    /// <summary>
    /// Immediate-mode button with focus support. Each call takes the next guiIndex. When focus has
    /// just arrived, the scroll view moves to show the button. Only the focused button consumes
    /// guiConfirm, and a confirm on a disabled focused button is used up without pressing it.
    /// </summary>
    private bool Action(Rect rect, string text, GUIStyle style, bool available = true, bool accent = false) {
        bool previous = GUI.enabled;
        GUI.enabled = previous && available;
        Fill(rect, accent ? new Color(0.30f, 0.23f, 0.11f) : new Color(0.09f, 0.13f, 0.18f));
        Fill(new Rect(rect.x, rect.y + rect.height - 2, rect.width, 2), accent ? new Color(0.86f, 0.58f, 0.19f) : new Color(0.18f, 0.25f, 0.31f));
        bool focused = guiIndex++ == guiFocus;
        // The scroll changes only on the frame focus moves, so manual scrolling is not undone on
        // later frames.
        if (focused && guiPreviousFocus != guiFocus) {
            if (rect.y < scroll.y) scroll.y = rect.y;
            else if (rect.yMax > scroll.y + guiViewportHeight) scroll.y = rect.yMax - guiViewportHeight;
        }
        if (focused) Fill(new Rect(rect.x, rect.y, 3, rect.height), new Color(0.86f, 0.58f, 0.19f));
        bool pressed = GUI.Button(rect, text, style) || (focused && guiConfirm && available);
        if (focused && guiConfirm) guiConfirm = false;
        GUI.enabled = previous; return pressed;
    }
    /// <summary>
    /// Draws one seat card. Ready seats get green edges. A joined seat offers ready and leave
    /// (leave is locked with the roster). An empty seat offers touch or keyboard and gamepad joins
    /// bound to this slot, or, for an imported party, a remote-seat label.
    /// </summary>
    private void DrawSeat(Rect card, int slot, GUIStyle label, GUIStyle button, bool available) {
        bool joined = seats.Device(slot) != null; bool ready = seats.Ready(slot, ActualDevice(slot)); Color cardColor = SeatColors[slot];
        Fill(card, new Color(0.07f, 0.095f, 0.125f)); Fill(new Rect(card.x, card.y, card.width, 3), ready ? new Color(0.2f, 0.88f, 0.45f) : cardColor);
        if (ready) { Fill(new Rect(card.x, card.y, 3, card.height), new Color(0.2f, 0.88f, 0.45f)); Fill(new Rect(card.xMax - 3, card.y, 3, card.height), new Color(0.2f, 0.88f, 0.45f)); }
        GUIStyle seatLabel = new GUIStyle(label) { fontSize = 19, fontStyle = FontStyle.Bold }; seatLabel.normal.textColor = cardColor;
        GUI.Label(new Rect(card.x + 12, card.y + 9, card.width - 24, 26), "ИГРОК " + (slot + 1) + (joined ? "" : " · СВОБОДНО"), seatLabel);
        GUI.Label(new Rect(card.x + 12, card.y + 39, card.width - 24, 23), DeviceLabel(slot), label);
        GUI.Label(new Rect(card.x + 12, card.y + 64, card.width - 24, 26), joined ? "Боец и команда — по правилам сервера" : MvpInput.TouchJoinAvailable ? "Сенсор / A — войти своим устройством" : "Space / Enter / A — войти своим устройством", new GUIStyle(label) { fontSize = 11 });
        if (joined) {
            if (Action(new Rect(card.x + 12, card.y + 99, card.width * 0.62f - 18, 29), ready ? "ГОТОВ" : "Готов?", button, available, ready)) ToggleReady(slot);
            if (Action(new Rect(card.x + card.width * 0.62f, card.y + 99, card.width * 0.38f - 12, 29), "Выйти", button, available && !seats.RosterLocked)) { LeaveSeat(slot); return; }
        } else {
            if (localPartyImported) { GUI.Label(new Rect(card.x + 12, card.y + 99, card.width - 24, 29), "Удалённый игрок · место сервера", label); return; }
            // The keyboard can join while either of its two roles is free.
            bool keyboardAvailable = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) < 0 || MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Secondary) < 0;
            bool keyboard = Keyboard.current != null && keyboardAvailable;
            // Offers the first usable pad not already driving a slot.
            Gamepad pad = Gamepad.all.FirstOrDefault(candidate => candidate.added && candidate.enabled && !Enumerable.Range(0, 4).Any(s => MvpInput.GamepadForSlot(s) == candidate));
            bool touch = MvpInput.TouchJoinAvailable && MvpInput.TouchSlot < 0;
            if (Action(new Rect(card.x + 12, card.y + 99, card.width * 0.5f - 18, 29), touch ? "Сенсор" : "Клавиатура", button, available && !seats.RosterLocked && (touch || keyboard)))
                if (touch) JoinTouch(slot); else JoinKeyboard(MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) < 0 ? LocalKeyboardRole.Primary : LocalKeyboardRole.Secondary, slot);
            if (Action(new Rect(card.x + card.width * 0.5f, card.y + 99, card.width * 0.5f - 12, 29), "Геймпад", button, available && !seats.RosterLocked && pad != null)) JoinPad(pad, slot);
        }
    }
    /// <summary>
    /// Scales the UI to a 720-pixel-high reference, clamped to 0.6..2.5. At 1080 pixels the scale
    /// is 1.5, so the menu lays out in Screen.width / 1.5 by 720 logical units. It draws inside the
    /// session's menu frame when a session exists.
    /// </summary>
    private void OnGUI() {
        float scale = Mathf.Clamp(Screen.height / 720f, 0.6f, 2.5f);
        Matrix4x4 oldMatrix = GUI.matrix;
        try {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * scale);
            PrototypeGameSession session = FindFirstObjectByType<PrototypeGameSession>(FindObjectsInactive.Include);
            if (session) session.DrawMenuChromeFrame(Screen.width / scale, Screen.height / scale, GUI.skin.label, DrawOnlineMenu);
            else DrawOnlineMenu(Screen.width / scale, Screen.height / scale);
        } finally { GUI.matrix = oldMatrix; }
    }
    private void DrawOnlineMenu(float width, float height) {
        if (closing) return;
        if (humanFlow056 != null) { DrawHumanRooms056(width, height); return; }
        // Reset before any Action call, so button indexes line up with guiFocus. Nothing is drawn
        // while a connected replica owns the screen.
        guiIndex = 0;
        if (replica && seats.Connected) return;
        Matrix4x4 oldMatrix = GUI.matrix; int oldDepth = GUI.depth; Font oldFont = GUI.skin.font; bool oldEnabled = GUI.enabled;
        try {
            GUI.depth = -50; if (!font) font = Resources.Load<Font>("SyvotixFonts/NotoSans-Regular"); if (font) GUI.skin.font = font;
            Fill(new Rect(0, 0, width, height), new Color(0.055f, 0.075f, 0.105f));
            // Draws 18 background blocks whose heights are 45 + (i*37 mod 105), giving 45, 82 and
            // 119 for the first three.
            for (int i = 0; i < 18; i++) { float x = i * width / 17f - 20; float h = 45 + ((i * 37) % 105); Fill(new Rect(x, height - 68 - h, Mathf.Max(22, width / 25), h), new Color(0.032f, 0.046f, 0.065f)); }
            Fill(new Rect(0, height - 68, width, 68), new Color(0.025f, 0.036f, 0.049f));
            float panelWidth = Mathf.Min(850f, width - 28f), panelX = (width - panelWidth) * 0.5f, panelY = 24f, panelHeight = Mathf.Max(140f, height - 48f);
            Fill(new Rect(panelX, panelY, panelWidth, panelHeight), new Color(0.035f, 0.05f, 0.07f, 0.97f)); Fill(new Rect(panelX, panelY, panelWidth, 3), new Color(0.86f, 0.58f, 0.19f));
            GUIStyle title = new GUIStyle(GUI.skin.label) { fontSize = 29, fontStyle = FontStyle.Bold }, body = new GUIStyle(GUI.skin.label) { fontSize = 13, wordWrap = true, richText = false };
            title.normal.textColor = new Color(1f, 0.68f, 0.2f);
            body.normal.textColor = new Color(0.84f, 0.89f, 0.92f);
            GUIStyle button = new GUIStyle(GUI.skin.button) { fontSize = 13, richText = false };
            button.normal.background = button.hover.background = button.active.background = null;
            GUI.Label(new Rect(panelX + 20, panelY + 13, panelWidth - 40, 39), "ИНТЕРНЕТ · КОМАНДА", title);
            GUI.Label(new Rect(panelX + 20, panelY + 54, panelWidth - 40, 25), ValidProfile() ? DisplayName(identity.Nickname, "Игрок") + (identity.IsGuest ? " · гость" : " · профиль") : "Профиль подготавливается в главном меню", body);
            // Seat cards use two columns when the panel is at least 500 wide, so 4 seats take 2
            // rows, or 4 rows with one column.
            int columns = panelWidth >= 500 ? 2 : 1, rows = 4 / columns;
            float contentHeight = 650 + rows * 152 + 150;
            Rect viewport = new Rect(panelX + 14, panelY + 89, panelWidth - 28, panelHeight - 103);
            guiViewportHeight = viewport.height;
            scroll = GUI.BeginScrollView(viewport, scroll, new Rect(0, 0, panelWidth - 48, contentHeight));
            float contentWidth = panelWidth - 48; float row = 0;
            if (Action(new Rect(0, 0, contentWidth * 0.5f - 4, 30), "Команда", button, true, onlineTab == 0)) { onlineTab = 0; scroll = Vector2.zero; }
            if (Action(new Rect(contentWidth * 0.5f + 4, 0, contentWidth * 0.5f - 4, 30), "Комната", button, true, onlineTab == 1)) { onlineTab = 1; scroll = Vector2.zero; }
            row = 40;
            bool available = ValidProfile() && rest != null && !rest.Busy && !connecting && content != null;
            if (onlineTab == 1) {
            string[] modeNames = { "Все режимы", "Кампания вместе", "Арена" };
            // With a party mode set, only the current filter stays enabled. Changing the filter
            // moves the selection to the first visible room, or to -1 when none is visible.
            for (int i = 0; i < 3; i++) { int mode = i; if (Action(new Rect(i * (contentWidth + 8) / 3, row, (contentWidth - 16) / 3, 31), modeNames[i], button, available && !seats.RosterLocked && (partyMode == null || modeFilter == i), modeFilter == i)) { modeFilter = mode; int[] visible = VisibleRooms(); if (!visible.Contains(selected)) selected = visible.Length > 0 ? visible[0] : -1; } }
            row += 43; DrawCapabilityControls(contentWidth, ref row, body, button, available);
            GUI.Label(new Rect(0, row, contentWidth - 130, 23), "КОМНАТА", new GUIStyle(body) { fontStyle = FontStyle.Bold });
            if (Action(new Rect(contentWidth - 126, row - 3, 126, 29), "Обновить", button, available && !seats.RosterLocked)) RefreshRooms(); row += 32;
            // Shows up to three visible rooms, starting one before the selection. For visible
            // rooms [2,5,9,11] with room 9 selected, the page shows 5, 9 and 11. An invisible
            // selection starts the page at the top.
            int[] visibleRooms = VisibleRooms(); int pageStart = Array.IndexOf(visibleRooms, selected), pageFirst = Mathf.Max(0, pageStart - 1);
            if (visibleRooms.Length == 0) GUI.Label(new Rect(6, row + 12, contentWidth - 12, 66), ValidProfile() ? (partyMode == null ? "Готовых комнат пока нет. Обновите список или выберите другой режим." : "Для этой игры пока нет комнат. Обновите список позже.") : (identity != null ? identity.Status : "Профиль пока недоступен."), body);
            for (int i = 0; i < 3 && pageFirst + i < visibleRooms.Length; i++) {
                int roomIndex = visibleRooms[pageFirst + i]; OnlineClientRoom candidate = rooms[roomIndex]; bool eligible = OnlineClientContract.RoomEligible(candidate, content); string state = eligible ? "готова" : !candidate.ready ? "пока недоступна" : "недоступна для этой сборки";
                string caption = DisplayName(candidate.name, "Комната " + (roomIndex + 1)) + " · " + ModeName(candidate.mode) + " · " + candidate.occupied + "/" + candidate.capacity + " · " + state;
                // Picking a room by hand drops any confirmed hash and queue state, so the new room
                // is checked again without the old preset.
                if (Action(new Rect(0, row + i * 34, contentWidth, 30), caption, button, available && eligible && !seats.RosterLocked, selected == roomIndex)) { selected = roomIndex; selectedConfigurationHash = null; queuedConfigurationHash = null; pendingQueueRequest = null; }
            }
            row += 110;
            if (visibleRooms.Length > 3) {
                if (Action(new Rect(0, row, contentWidth * 0.5f - 4, 27), "‹ Предыдущая", button, available && !seats.RosterLocked)) MoveRoom(-1);
                if (Action(new Rect(contentWidth * 0.5f + 4, row, contentWidth * 0.5f - 4, 27), "Следующая ›", button, available && !seats.RosterLocked)) MoveRoom(1);
            }
            row += 37;
            }
            if (onlineTab == 0) {
                float cardWidth = (contentWidth - ((columns - 1) * 10)) / columns;
                for (int i = 0; i < 4; i++) DrawSeat(new Rect((i % columns) * (cardWidth + 10), row + (i / columns) * 152, cardWidth, 142), i, body, button, available);
                row += rows * 152 + 8;
            }
            string controlsHint = MvpInput.TouchJoinAvailable ? "Сенсор — одно основное место · Готов? — подтвердить · A — геймпад" : "Space — первая клавиатура · Enter — вторая роль · A — геймпад";
            GUI.Label(new Rect(0, row, contentWidth, 26), controlsHint, new GUIStyle(body) { fontSize = 11 }); row += 29;
            // A new admission needs free places (capacity minus occupied) for every local seat. A
            // reconnect checks only total capacity.
            bool canConnect = available && selected >= 0 && selected < rooms.Length && OnlineClientContract.RoomEligible(rooms[selected], content) && seats.AllReady(ActualDevice) && actionFrame != Time.frameCount && (seats.RosterLocked ? rooms[selected].capacity >= seats.Count : rooms[selected].capacity - rooms[selected].occupied >= seats.Count);
            if (Action(new Rect(0, row, contentWidth * 0.5f - 5, 37), connecting ? "Подключение…" : seats.RosterLocked ? "Переподключиться" : "Начать · F5 / Start", button, canConnect, true)) ConnectSelected();
            if (Action(new Rect(contentWidth * 0.5f + 5, row, contentWidth * 0.5f - 5, 37), "Назад", button, true)) Close(); row += 43;
            if (seats.RosterLocked && Action(new Rect(0, row, contentWidth, 29), "Отменить подключение / изменить состав", button, !connecting)) LeaveRoom(); row += 35;
            GUI.Label(new Rect(0, row, contentWidth, 48), status.Length > 0 ? status : identity != null ? identity.Status : "", body); row += 48;
            GUI.Label(new Rect(0, row, contentWidth, 38), "Бойцы, команды и правила задаются комнатой. Выбор бойца и улучшений в онлайне пока недоступен.", new GUIStyle(body) { fontSize = 11 });
            // The count of drawn buttons feeds the next frame's navigation. An unused confirm is
            // dropped, and the focus is remembered so Action can tell when it changed.
            GUI.EndScrollView(); guiCount = guiIndex; guiConfirm = false; guiPreviousFocus = guiFocus;
        } finally { GUI.matrix = oldMatrix; GUI.depth = oldDepth; GUI.skin.font = oldFont; GUI.enabled = oldEnabled; }
    }
    /// <summary>
    /// Returns null instead of throwing when the JSON cannot be parsed, so callers treat a bad body
    /// like a missing one.
    /// </summary>
    private static T Read<T>(string json) where T : class {
        try { return JsonUtility.FromJson<T>(json); } catch (Exception) { return null; }
    }
    /// <summary>
    /// Turns a status code into a user message. Status 0 means no response came.
    /// </summary>
    private static string HttpMessage(int status) => status == 503 ? "Сервис временно недоступен." : status == 0 ? "Нет ответа. Проверьте сеть и попробуйте снова." : status == 429 ? "Слишком много запросов. Повторите позже." : status == 409 ? "Комната или резерв мест изменились. Обновите список." : status == 401 ? "Вход истёк. Вернитесь в главное меню." : "Сервер отклонил запрос.";
    /// <summary>
    /// Checks each authoritative full frame against the chosen configuration and connected context,
    /// ends the handshake, and starts or keeps the music bank for the frame's level. Playback state
    /// is tracked per room, generation and level attempt.
    /// </summary>
    private void OnAcceptedFull(OnlineRoomSnapshot frame) {
        if (closing) return;
        if (selectedConfigurationHash != null && frame.configurationHash != selectedConfigurationHash) {
            OnReplicaStatus("ConfigurationMismatch");
            status = "Авторитетный мир не соответствует выбранной конфигурации.";
            return;
        }
        // Frames for another room, generation or content, or with an unknown level, are ignored
        // without disconnecting.
        if (!seats.MatchesConnectedContext(frame.roomId, frame.generation, frame.contentVersion) || !OnlineClientContract.SameContent(content, frame.contentVersion) || !OnlineClientContract.IsLevel(frame.levelId)) return;
        awaitingFirstFull = false;
        // A changed level/session must stop the old replica generation before loading its definitive asset bank.
        if (onlineAudio && audioRoom == frame.roomId && audioGeneration == frame.generation) {
            // A delayed/retransmitted full frame must not replace a newer map generation with its map.
            if (frame.level < audioAttempt || (frame.level == audioAttempt && frame.levelId != audioMap)) return;
        }
        // A new room or generation discards the old audio scope completely, before any bank for
        // the new one is loaded.
        if (onlineAudio && (audioRoom != frame.roomId || audioGeneration != frame.generation)) ClearOwnedAudio();
        TextAsset storyText = Resources.Load<TextAsset>("AlphaStory/" + frame.levelId);
        AlphaStoryEpisode story = null;
        try { if (storyText) story = JsonUtility.FromJson<AlphaStoryEpisode>(storyText.text); } catch (Exception) { }
        // A level without a matching story or without both music keys keeps playback suspended and
        // shows a status on the replica.
        if (story == null || story.MapKey != frame.levelId || string.IsNullOrEmpty(story.MusicCalmKey) || string.IsNullOrEmpty(story.MusicCombatKey)) {
            // Stop any generation-matched room audio and wait for a bundled bank
            // named by this authoritative full frame.
            if (onlineAudio) onlineAudio.SuspendOnlinePlayback(audioRoom, audioGeneration, audioAttempt, audioMap);
            replica?.SetOwnedAudioStatus("Музыка: нет точного bundled story банка");
            return;
        }
        // The audio scope is a child of the menu, so it is destroyed with it.
        if (!onlineAudio) {
            audioScope = new GameObject("Owned online audio scope");
            audioScope.transform.SetParent(transform, false);
            onlineAudio = MvpAudio.CreateOnline(audioScope);
        }
        if (!onlineAudio.ResumeOnlinePlayback(frame.roomId, frame.generation, frame.level, frame.levelId, story.MusicCalmKey, story.MusicCombatKey)) {
            onlineAudio.SuspendOnlinePlayback(audioRoom, audioGeneration, audioAttempt, audioMap);
            replica?.SetOwnedAudioStatus("Музыка: точный банк недоступен; воспроизведение остановлено");
            return;
        }
        // The identifiers are recorded only after a successful resume, so a failed resume leaves
        // the earlier bank's identifiers in place.
        audioRoom = frame.roomId; audioGeneration = frame.generation; audioAttempt = frame.level; audioMap = frame.levelId;
        replica?.SetOwnedAudioStatus(null);
    }
    /// <summary>
    /// Plays a replica sound event only when playback is ready for exactly this frame's room,
    /// generation, level and map. Shots, hits, melee, explosions and abilities also push combat
    /// music 3 seconds ahead.
    /// </summary>
    private void OnAcceptedAudio(OnlineRoomSnapshot frame, OnlineAudioEvent audioEvent) {
        if (closing) return;
        if (!seats.MatchesConnectedContext(frame.roomId, frame.generation, frame.contentVersion) || onlineAudio == null || !onlineAudio.IsOnlinePlaybackReady(frame.roomId, frame.generation, frame.level, frame.levelId)) return;
        OnlineLocalAudioPlayback.Play(onlineAudio, audioEvent);
        if (audioEvent.Kind == OnlineAudioKind.Shot || audioEvent.Kind == OnlineAudioKind.Hit || audioEvent.Kind == OnlineAudioKind.Melee || audioEvent.Kind == OnlineAudioKind.Explosion || audioEvent.Kind == OnlineAudioKind.Ability)
            combatUntil = Time.realtimeSinceStartupAsDouble + 3d;
    }
    /// <summary>
    /// Resets the identifiers to null and 0 as well, so the next full frame counts as a new room
    /// and loads its bank.
    /// </summary>
    private void ClearOwnedAudio() { if (onlineAudio) onlineAudio.ClearOnlinePlayback(); if (audioScope) Destroy(audioScope); onlineAudio = null; audioScope = null; audioRoom = audioMap = null; audioGeneration = audioAttempt = 0; combatUntil = 0; }
    /// <summary>
    /// Runs only once because of closing. It detaches from identity, audio, replica and request,
    /// then destroys the host. Devices and the offline scene are restored in OnDestroy.
    /// </summary>
    public void Close() {
        if (closing) return; closing = true;
        if (humanFlow056 != null) humanFlow056.Close();
        if (identity) identity.Changed -= OnIdentityChanged; awaitingFirstFull = false; ClearOwnedAudio();
        if (replica) { replica.Status -= OnReplicaStatus; replica.Close(); replica = null; }
        CancelRoomRequest(); Destroy(gameObject);
    }
    /// <summary>
    /// Runs on Close and on any other destroy. It repeats the teardown, restores the input mapping
    /// and the hidden scene roots only if Enter captured them, and clears the static instance only
    /// when it still points here.
    /// </summary>
    private void OnDestroy() {
        closing = true;
        if (humanFlow056 != null) humanFlow056.Close();
        if (identity) identity.Changed -= OnIdentityChanged; CancelRoomRequest(); ClearOwnedAudio();
        if (replica) { replica.Status -= OnReplicaStatus; replica.Close(); replica = null; }
        if (previousDevices != null) { MvpInput.RestorePlayerDevices(previousDevices); MvpInput.GamepadsOnly = previousGamepadsOnly; }
        if (offlineSuspended) { foreach (GameObject root in offlineRoots) if (root) root.SetActive(true); Time.timeScale = offlineTimeScale; }
        if (instance == this) instance = null;
    }
    /// <summary>
    /// Request adapter handed to the human-room flow. It reuses the single-request guard,
    /// invalidates the session on 401, and still forwards every reply.
    /// </summary>
    private bool HumanRoomRequest056(string path, string body, Action<int, string> reply) {
        return RoomRequest(path, body, (http, json) => {
            if (http == 401) ExpiredIdentity();
            reply(http, json);
        });
    }
    /// <summary>
    /// Resets the human flow when the signed-in profile changes, so work started for one owner
    /// never continues for another. It then opens the flow's profile once for the current owner,
    /// unless import consent is pending.
    /// </summary>
    private void HumanIdentityChanged056() {
        if (humanFlow056 == null) return;
        string owner = ValidProfile() ? identity.ProfileId : null;
        if (owner != humanOwner056) { CancelRoomRequest(); humanFlow056.Close(); humanOwner056 = owner; humanActionStarted056 = false; humanProfileRequested056 = false; }
        if (owner != null && content != null && rest != null && !rest.Busy && humanFlow056.Profile == null && !humanFlow056.Busy &&
            !humanFlow056.ImportConsentRequired && !humanProfileRequested056)
            humanProfileRequested056 = humanFlow056.Open(owner, content, humanBlueprint056, humanParticipants056);
    }
    /// <summary>
    /// Per-frame driver of the human flow. Once the profile is loaded, the imported party is
    /// complete and all seats are ready, the requested join or quick action runs once. A "create"
    /// action waits for its button. A pending creation is polled every 2 seconds until it fails,
    /// stops or reaches an unknown commit.
    /// </summary>
    private void TickHumanRooms056() {
        seats.ObserveDevices(ActualDevice);
        UpdateGuiNavigation();
        if (MvpInput.MenuBackPressed) { Close(); return; }
        if (replica && seats.Connected) return;
        // A changed or missing owner goes through the identity handler before anything else runs
        // this frame.
        if (humanOwner056 != (ValidProfile() ? identity.ProfileId : null) || humanOwner056 == null) { HumanIdentityChanged056(); return; }
        if ((connecting || awaitingFirstFull) && Time.realtimeSinceStartupAsDouble - connectionStarted > 20d) {
            if (replica) { replica.Status -= OnReplicaStatus; replica.Close(); replica = null; }
            connecting = awaitingFirstFull = false; seats.Disconnect(); status = "Сервер не подтвердил мир за 20 секунд.";
        }
        if (rest == null || rest.Busy || humanFlow056.Busy || connecting || awaitingFirstFull) return;
        if (!humanProfileRequested056) { HumanIdentityChanged056(); return; }
        if (!humanActionStarted056 && humanFlow056.Profile != null && localPartyImportComplete && seats.AllReady(ActualDevice)) {
            humanActionStarted056 = true;
            if (humanAction056 == "join") humanFlow056.RefreshRooms(); else if (humanAction056 == "quick") humanFlow056.QuickPlay(humanName056);
        }
        if (humanFlow056.HasCreation && (humanFlow056.Creator == null || (humanFlow056.Creator.currentStatus != "failed" && humanFlow056.Creator.currentStatus != "stopped")) &&
            Time.realtimeSinceStartupAsDouble >= nextHumanPoll056 && !humanFlow056.UnknownCommit) {
            nextHumanPoll056 = Time.realtimeSinceStartupAsDouble + 2d;
            humanFlow056.PollCreator();
        }
    }
    /// <summary>
    /// Turns a ticket from the human flow into a connection. The descriptor must verify for this
    /// content, the seats must admit or reconnect to a room built from it, and the ticket's
    /// assigned seats must match, before the replica opens.
    /// </summary>
    private void OnHumanTicket056(HumanRoomDescriptor056 descriptor, HumanTicketReply056 ticket) {
        if (closing || !localPartyImportComplete || !seats.AllReady(ActualDevice)) return;
        if (descriptor == null || descriptor.configuration == null || !OnlineHumanRoomsWire056.Room(descriptor, content, descriptor.configuration.Mode)) {
            status = "Описание комнаты не подтверждено. Обновите список."; return;
        }
        // Only campaign_heroes rooms get an expected roster, which is passed on to the replica.
        CampaignExpectedRoster060 expectedRoster = descriptor.configuration.gameKind == "campaign_heroes" ?
            CampaignExpectedRoster060.FromVerifiedDescriptor(descriptor, content) : null;
        var room = new OnlineClientRoom { id = descriptor.roomId, name = descriptor.displayName, generation = descriptor.generation, protocol = 2, capacity = 4, occupied = 0,
            mode = descriptor.configuration.Mode, gameKind = descriptor.configuration.gameKind, schema = 3, configurationHash = descriptor.configurationHash, contentVersion = content, ready = true };
        room.ValidateHumanDescriptor056(descriptor, content);
        var expected = new OnlineClientAdmission { roomId = ticket.roomId, generation = ticket.generation, protocol = ticket.protocol, slots = ticket.slots, contentVersion = ticket.contentVersion };
        if (!(seats.RosterLocked ? seats.PrepareReconnect(room, ActualDevice) : seats.BeginAdmission(room, content, ActualDevice)) || !seats.CheckAssignedTicket056(expected, ticket.assignedSeats)) { status = "Устройства или места изменились. Билет не применён."; return; }
        selectedConfigurationHash = descriptor.configurationHash; connecting = true; awaitingFirstFull = false; connectionStarted = Time.realtimeSinceStartupAsDouble;
        try {
            replica = PassiveOnlineView.OpenOwned(OnlineClientContract.SocketForApiOrigin(apiOrigin, room.id), ticket.ticket, seats, ActualDevice, LeaveRoom, OnAcceptedFull, OnAcceptedAudio, room.mode == "arena", selectedConfigurationHash, expectedRoster);
            replica.Status += OnReplicaStatus; status = "Ожидание подтверждённого мира.";
        } catch (Exception) { connecting = false; seats.Disconnect(); status = "Не удалось открыть соединение."; }
        finally { ticket.ticket = null; }
    }
    private void DrawHumanRooms056(float width, float height) {
        if (closing || replica && seats.Connected) return;
        guiIndex = 0;
        GUIStyle body = new GUIStyle(GUI.skin.label) { fontSize = 13, wordWrap = true }, button = new GUIStyle(GUI.skin.button) { fontSize = 13 };
        float w = Mathf.Min(850, width - 28), x = (width - w) * 0.5f, y = 18;
        Fill(new Rect(x, y, w, height - 36), new Color(0.035f, 0.05f, 0.07f, 0.97f));
        GUI.Label(new Rect(x + 18, y + 12, w - 36, 34), "ИНТЕРНЕТ · НАША КОМАНДА", new GUIStyle(body) { fontSize = 23, fontStyle = FontStyle.Bold });
        GUI.Label(new Rect(x + 18, y + 48, w - 36, 44), "Устройства и личная готовность перенесены из карточек. Боты онлайн появятся позже.", body);
        bool available = ValidProfile() && rest != null && !rest.Busy && !connecting && !humanFlow056.Busy && localPartyImportComplete && seats.AllReady(ActualDevice);
        float row = y + 100;
        GUI.Label(new Rect(x + 18, row, w - 36, 48), humanFlow056.Status + (!string.IsNullOrEmpty(status) ? "\n" + status : ""), body); row += 55;
        if (humanFlow056.ImportConsentRequired) {
            GUI.Label(new Rect(x + 18, row, w - 36, 58), "Перенести свои открытые бойцы и уровни улучшений в этот интернет-профиль? Сервер сохраняет собственную копию. Кампания и деньги не передаются.", body); row += 64;
            if (Action(new Rect(x + 18, row, w - 36, 34), "Подтверждаю перенос своего профиля", button, available)) humanFlow056.ImportOwnProfile(humanImport056, true);
            row += 42;
        }
        if (humanFlow056.UnknownCommit) {
            if (Action(new Rect(x + 18, row, w - 36, 34), "Повторить тот же запрос", button, available)) humanFlow056.RetrySameOperation();
            row += 42;
        }
        for (int i = 0; i < humanParticipants056.Length; i++) {
            HumanHeroProgress056 hero = humanFlow056.Profile?.heroes.FirstOrDefault(h => h.characterId == humanParticipants056[i].characterId);
            // Maps a participant's wire index to a local slot. Without that mapping it falls back
            // to the i-th occupied slot, so with devices in slots 0 and 2, participant 1 uses slot
            // 2.
            int slot = seats.LocalSlotForWireIndex(i); if (slot < 0) slot = Enumerable.Range(0, 4).Where(c => seats.Device(c) != null).Select(c => (int?)c).ElementAtOrDefault(i) ?? -1;
            if (slot < 0) { GUI.Label(new Rect(x + 18, row, w - 36, 24), humanParticipants056[i].characterId + " · устройство изменилось", body); row += 28; continue; }
            GUI.Label(new Rect(x + 18, row, w - 36, 24), "P" + (slot + 1) + " · " + humanParticipants056[i].characterId + (hero == null ? "" : " · урон " + hero.damageRank + "/5 · броня " + hero.armorRank + "/3") + " · " + (seats.Ready(slot, ActualDevice(slot)) ? "готов" : "устройство изменилось"), body); row += 28;
        }
        if (humanFlow056.Profile != null) {
            if (Action(new Rect(x + 18, row, w - 36, 30), "Обновить свой интернет-профиль из локальных бойцов и улучшений", button, available && !humanFlow056.HasCreation)) humanFlow056.ImportOwnProfile(humanImport056, true);
            row += 38;
            if (!humanFlow056.CanStartWithCurrentProfile) GUI.Label(new Rect(x + 18, row, w - 36, 35), "Нужны свои доступные бойцы, неизменённые устройства и личная готовность.", body); row += 36;
            humanName056 = GUI.TextField(new Rect(x + 18, row, w - 36, 28), humanName056, 64); row += 36;
            float third = (w - 52) / 3;
            if (Action(new Rect(x + 18, row, third, 32), "Создать свою игру", button, available)) humanFlow056.Create(humanName056);
            if (Action(new Rect(x + 26 + third, row, third, 32), "Найти комнаты", button, available)) humanFlow056.RefreshRooms();
            if (Action(new Rect(x + 34 + 2 * third, row, third, 32), "Быстрый подбор", button, available)) humanFlow056.QuickPlay(humanName056);
            row += 40;
        }
        if (humanFlow056.Creator != null) {
            if (Action(new Rect(x + 18, row, w - 36, 34), "Войти в созданную игру", button, available && humanFlow056.Creator.currentStatus == "ready" && humanFlow056.Creator.currentRoom.ready)) humanFlow056.JoinCreator();
            row += 42;
        }
        // Clamped each draw because the room list can shrink between frames.
        var rooms = humanFlow056.Rooms; humanSelected056 = Mathf.Clamp(humanSelected056, 0, Math.Max(0, rooms.Length - 1));
        if (rooms.Length > 0) {
            var room = rooms[humanSelected056];
            GUI.Label(new Rect(x + 18, row, w - 36, 48), room.room.displayName + " · свободно " + room.availableOnlineSlots + " · " + string.Join(", ", room.onlineVacancies.Select(v => v.requiredHero ?? "свой боец")), body);
            row += 52;
            foreach (var vacancy in room.onlineVacancies) {
                // Vacancy icons are placed 64 units apart by their index in the vacancy array.
                float vx = x + 18 + Array.IndexOf(room.onlineVacancies, vacancy) * 64;
                if (vacancy.requiredHero != null && humanSource056) {
                    humanSource056.DrawHumanRoomFighter056(vacancy.requiredHero, new Rect(vx, row, 40f, 40f));
                } else GUI.Label(new Rect(vx, row, 60, 42), "Свой боец", body);
            }
            row += 48;
            if (Action(new Rect(x + 18, row, (w - 44) * 0.5f, 32), "Следующая комната", button, available)) humanSelected056 = (humanSelected056 + 1) % rooms.Length;
            if (Action(new Rect(x + 26 + (w - 44) * 0.5f, row, (w - 44) * 0.5f, 32), "Войти всей группой", button, available)) humanFlow056.Join(room, false);
        }
        // Back closes the whole menu. It is disabled only while connecting.
        if (Action(new Rect(x + 18, height - 60, w - 36, 34), "Назад к составу команды", button, !connecting)) Close();
        guiCount = guiIndex;
    }
    /// <summary>
    /// Copies the lobby's players into seat-card snapshots. It returns null for a lobby with
    /// companions, zero or more than four players, a card outside 0..3 or used twice, or a player
    /// without an added, enabled device.
    /// </summary>
    private static LocalPartyDevice055[] CaptureLocalParty055(PrototypeGameSession source) {
        if (source == null || !source.IsPlayerLobby || source.LobbyCompanionCount != 0 || source.LobbyPlayerCount < 1 || source.LobbyPlayerCount > 4) return null;
        var result = new List<LocalPartyDevice055>(); var cards = new HashSet<int>();
        for (int player = 0; player < source.LobbyPlayerCount; player++) {
            int card = source.PartyCardForPlayer(player);
            if (card < 0 || card >= 4 || !cards.Add(card) || !MvpInput.HasPlayerDevice(player)) return null;
            var item = new LocalPartyDevice055 { card = card, ready = source.IsLobbyHumanReady(player) };
            if (MvpInput.IsTouchSlot(player)) { item.touch = true; item.device = MvpInput.TouchscreenForSlot(player); }
            else if (MvpInput.IsKeyboardSlot(player)) { item.device = Keyboard.current; item.keyboard = MvpInput.KeyboardSlotForRole(LocalKeyboardRole.Primary) == player ? LocalKeyboardRole.Primary : LocalKeyboardRole.Secondary; }
            else item.device = MvpInput.GamepadForSlot(player);
            if (item.device == null || !item.device.added || !item.device.enabled) return null;
            result.Add(item);
        }
        return result.ToArray();
    }
    /// <summary>
    /// Seats a captured lobby party on its own cards. It only runs with an empty, unlocked plan.
    /// imported is set first, so if any device has changed the menu stays in
    /// imported-but-incomplete state, which turns off manual joins and blocks connecting.
    /// </summary>
    private void ImportLocalParty055(LocalPartyDevice055[] incoming) {
        if (incoming == null || seats.Count != 0 || seats.RosterLocked) return;
        localPartyImported = true; localPartyImportComplete = false;
        foreach (var item in incoming) if (item.device == null || !item.device.added || !item.device.enabled ||
            (item.keyboard.HasValue && Keyboard.current != item.device) || (item.touch && Touchscreen.current != item.device)) return;
        foreach (var item in incoming) if (item.device != null && item.device.added && item.device.enabled) {
            if (item.touch) { if (MvpInput.TouchscreenForSlot(MvpInput.TouchSlot) == item.device || Touchscreen.current == item.device) JoinTouch(item.card); }
            else if (item.keyboard.HasValue) { if (Keyboard.current == item.device) JoinKeyboard(item.keyboard.Value, item.card); }
            else JoinPad(item.device as Gamepad, item.card);
        }
        // Complete only when every snapshot took its seat. Only then are the lobby ready flags
        // copied onto the seats.
        localPartyImportComplete = seats.Count == incoming.Length;
        if (localPartyImportComplete) foreach (var item in incoming) { string device = ActualDevice(item.card); if (item.ready && device != null) seats.SetReady(item.card, true, device); }
        SelectPartyRoom();
    }
    /// <summary>
    /// Opens the menu for a lobby party, then imports its devices. It returns false if a menu is
    /// already open, no online party was requested, the capture failed, or opening produced no
    /// instance.
    /// </summary>
    public static bool OpenForLocalParty(string mode, string kind, PrototypeGameSession source) {
        if (instance || source == null || !source.OnlinePartyRequested) return false;
        var incoming = CaptureLocalParty055(source); if (incoming == null) return false;
        OpenForParty(mode, kind); if (!instance) return false; instance.ImportLocalParty055(incoming); return true;
    }
    /// <summary>
    /// State of the human-room flow. While humanFlow056 is non-null, Update, OnGUI and identity
    /// changes take the *056 paths.
    /// </summary>
    private OnlineHumanRoomFlow056 humanFlow056;
    private NativeUserHumanConfig056 humanBlueprint056;
    private HumanJoinParticipant056[] humanParticipants056;
    private HumanHeroProgress056[] humanImport056;
    private PrototypeGameSession humanSource056;
    private string humanOwner056, humanAction056, humanName056 = "Брослоп · наша игра";
    private bool humanActionStarted056, humanProfileRequested056;
    private int humanSelected056;
    private double nextHumanPoll056;
    /// <summary>
    /// localPartyImported turns off manual joins. localPartyImportComplete says every imported
    /// device took its seat.
    /// </summary>
    private bool localPartyImported;
    private bool localPartyImportComplete;
    /// <summary>
    /// Opens the menu in human-room mode for the actions create, join or quick. It checks the
    /// manifest and captures the room blueprint and the lobby party before creating the host.
    /// humanFlow056 is set before Enter, so Enter's identity handling already goes to the human
    /// flow.
    /// </summary>
    public static bool OpenForHumanParty056(string action, PrototypeGameSession source) {
        if (instance || source == null || Application.isBatchMode || !new[] { "create", "join", "quick" }.Contains(action)) return false;
        TextAsset manifest = Resources.Load<TextAsset>("SyvotixOnline/SimulationManifest");
        OnlineSimulationManifest verified = null;
        // Only an ArgumentException from parsing is caught here. verified then stays null, and the
        // method returns false below.
        try { if (manifest) verified = JsonUtility.FromJson<OnlineSimulationManifest>(manifest.text); } catch (ArgumentException) { }
        if (verified == null || !verified.TryVerify(manifest.bytes, out string version) || !source.TryCaptureHumanRoom056(version, out NativeUserHumanConfig056 blueprint, out HumanJoinParticipant056[] joins, out HumanHeroProgress056[] imports)) return false;
        LocalPartyDevice055[] incoming = CaptureLocalParty055(source);
        if (incoming == null) return false;
        GameObject host = new GameObject("Syvotix056HumanClientMenu"); DontDestroyOnLoad(host);
        instance = host.AddComponent<OnlineClientMenu>();
        instance.humanBlueprint056 = blueprint; instance.humanParticipants056 = joins; instance.humanImport056 = imports;
        instance.humanSource056 = source; instance.humanAction056 = action;
        instance.humanFlow056 = new OnlineHumanRoomFlow056(new Func<string, string, Action<int, string>, bool>(instance.HumanRoomRequest056));
        instance.humanFlow056.TicketReady += instance.OnHumanTicket056;
        instance.partyMode = blueprint.Mode; instance.partyKind = blueprint.gameKind; instance.Enter(); instance.ImportLocalParty055(incoming); return true;
    }
}
}
