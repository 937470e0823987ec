/*
 * Presents a server-driven game room without simulating it. It hides the active scene's other root
 * objects, builds its own pixel camera and network feed, and redraws terrain, liquid, debris,
 * barrels, actors and server-declared sprites from what arrives. Two receive paths share the
 * component. Open and OpenOwned call Enter and apply OnlineRoomSnapshot objects through Apply and
 * ApplyOnlineExtras, smoothing positions through per-object position histories. OpenClean060 calls
 * EnterClean060, which decodes each publication into a fresh hidden stage and swaps it in whole.
 * Update reads local input each frame and sends it for the seats this process plays, OnGUI draws
 * either the owned split-screen HUD or one status box, and OnDestroy frees created assets and
 * reactivates the hidden scene objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Syvotix.Art;
using Syvotix.Networking;
using Syvotix.Online;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Syvotix
{
    /// <summary>
    /// A pure receiver: no prediction, no local simulation, and no
    /// reconcile loop while the server snapshot remains authority.
    /// </summary>
    public sealed class PassiveOnlineView : MonoBehaviour
    {
        /// <summary>
        /// Holds a decoded texture together with the sprite cut from it, so CloseOnlineExtras can
        /// destroy both when the sprite cache is dropped.
        /// </summary>
        sealed class SpriteAsset
        {
            public Texture2D texture;
            public Sprite sprite;
        }

        /// <summary>
        /// State kept for one server visual id: the renderer it drives, the last received target,
        /// and a position history that TickOnlineExtras samples every frame. actorId and spriteKey
        /// are remembered so that a change in either resets the history instead of blending two
        /// different objects.
        /// </summary>
        sealed class MirroredSprite
        {
            public SpriteRenderer renderer;
            public Vector3 from, to;
            public double received;
            public uint actorId;
            public string spriteKey;
            public double stateAge;
            public double sourceLag;
            public bool stale;
            /// <summary>
            /// Each mirror owns its own history, so resetting one visual's timeline never disturbs
            /// another's.
            /// </summary>
            public readonly Syvotix.Online.Client.OnlinePositionHistory060 history =
                new Syvotix.Online.Client.OnlinePositionHistory060(16, 0.075, 0.25, 0.5, 8);
        }

        /// <summary>
        /// Presentation for one server actor: the root object, whichever presenter CreateActor
        /// attached (hero, portal renderer or native visual, at most one of them), the last seat
        /// reported for it, and the history that TickOnlinePresentation samples to place root each
        /// frame.
        /// </summary>
        sealed class ActorView
        {
            public GameObject root;
            public string contentId;
            public int seat;
            public HeroSpritePresenter hero;
            public AlphaActorVisual native;
            public SpriteRenderer portal;
            public Vector2 from, to, velocity;
            public double received;
            public double stateAge;
            public double sourceLag;
            public bool stale;
            public readonly Syvotix.Online.Client.OnlinePositionHistory060 history =
                new Syvotix.Online.Client.OnlinePositionHistory060(16, 0.075, 0.25, 0.5, 8);
        }

        /// <summary>
        /// Server-declared sprites keyed by definition key. The first accepted definition for a key
        /// stays in place until ResetOnlineVisualEpoch or OnDestroy empties the cache.
        /// </summary>
        readonly Dictionary<string, SpriteAsset> onlineSprites =
            new Dictionary<string, SpriteAsset>();
        /// <summary>
        /// Mirrors keyed by server visual id. Entries whose id is missing from a snapshot, or whose
        /// sprite key is not cached, are destroyed in ApplyOnlineExtras.
        /// </summary>
        readonly Dictionary<uint, MirroredSprite> onlineMirrors =
            new Dictionary<uint, MirroredSprite>();
        /// <summary>
        /// One stamp is observed per snapshot, and its decision (repeat flag, remote time, arrival
        /// time) feeds both the mirror and the actor histories, so the two feeds advance on the
        /// same timeline.
        /// </summary>
        readonly Syvotix.Online.Client.AuthoritativePositionStamp060
            presentationStamp060 =
            new Syvotix.Online.Client.AuthoritativePositionStamp060();
        /// <summary>
        /// Level number that the current mirrors, actors and sprite cache belong to. A snapshot
        /// with a different level makes ResetOnlineVisualEpoch tear them down, and writing zero
        /// here forces that teardown after a room or generation change.
        /// </summary>
        uint onlineVisualEpoch;
        /// <summary>
        /// Room id and generation of the last presented snapshot. They are compared only once
        /// presentationContext060 is true, so the very first snapshot never counts as a room
        /// change.
        /// </summary>
        string presentationRoom060;
        uint presentationGeneration060;
        bool presentationContext060;
        /// <summary>
        /// Last snapshot passed through ApplyOnlineExtras. It feeds the HUD, camera following,
        /// touch controls, audio gating and the owned input loop, and it is cleared when the visual
        /// epoch resets.
        /// </summary>
        OnlineRoomSnapshot onlineHud;
        /// <summary>
        /// Running pixel total of cached server sprites. It caps the cache at 16,777,216 pixels and
        /// is zeroed together with the cache on an epoch reset.
        /// </summary>
        int onlineSpritePixels;
        Font onlineFont;

        /// <summary>
        /// Highest barrier epoch accepted by ApplyCampaignStartView060. Together with
        /// campaignRosterHash060 it stops start views from moving backwards or swapping roster at
        /// the same epoch.
        /// </summary>
        long campaignBarrierEpoch060;
        string campaignRosterHash060;
        Syvotix.Online.Client.CampaignExpectedRoster060
            expectedCampaign060;
        Syvotix.Online.Client.CampaignStartPresentationPolicy060
            campaignPresentation060;
        /// <summary>
        /// Shown in each owned pane's status box ahead of the win, defeat and server status text.
        /// It stays null until a campaign snapshot or start view supplies waiting text.
        /// </summary>
        public string CampaignWaitingStatus060 { get; private set; }

        /// <summary>
        /// Last publication that was fully prepared and swapped in. It is also the base passed to
        /// the decoder for the next publication, and its Tick stamps every outgoing clean intent.
        /// </summary>
        Syvotix.Online060.DecodedPublication060 cleanAppliedGraph060;
        /// <summary>
        /// A non-null value marks clean mode: Update then runs only TickCleanInputs060.
        /// CloseCleanAssets060 clears it again.
        /// </summary>
        Syvotix.Online060.Welcome060 cleanAdmission060;
        /// <summary>
        /// The visible clean stage and the textures and sprites it uses. Both are replaced together
        /// on each successful publication so the old set can be destroyed after the swap.
        /// </summary>
        GameObject cleanActiveStage060;
        readonly List<UnityEngine.Object> cleanActiveAssets060 =
            new List<UnityEngine.Object>();

        /// <summary>
        /// Actor views keyed by server actor id. Both Apply and ApplyOnlineExtras add, rebuild and
        /// remove entries, so each snapshot leaves exactly its own actor ids present.
        /// </summary>
        readonly Dictionary<uint, ActorView> actors =
            new Dictionary<uint, ActorView>();
        /// <summary>
        /// Debris and barrels share this map under "d" and "b" prefixed keys, so a debris id and a
        /// barrel id with the same number never collide.
        /// </summary>
        readonly Dictionary<string, GameObject> worldObjects =
            new Dictionary<string, GameObject>();
        /// <summary>
        /// Scene roots that this view deactivated on entry. OnDestroy reactivates exactly these and
        /// leaves objects that were already inactive alone.
        /// </summary>
        readonly List<GameObject> suspendedRoots = new List<GameObject>();
        /// <summary>
        /// Terrain renderers indexed like world.cells, with null for empty cells. Reallocated only
        /// when the world size changes.
        /// </summary>
        SpriteRenderer[] tiles = Array.Empty<SpriteRenderer>();
        /// <summary>
        /// Cells of the last full world that Apply drew. Null forces every cell to be redrawn,
        /// which happens on the first world and after a size change.
        /// </summary>
        CellState[] previous;
        int width;
        int height;
        Camera view;
        OnlineReplicaFeed feed;
        /// <summary>
        /// Welcome from the current admission. It stays null until Admitted fires and is cleared on
        /// disconnect, which pauses input, camera following and the HUD.
        /// </summary>
        OnlineWelcome welcome;
        /// <summary>
        /// Time scale found on entry. OnDestroy puts it back for views opened without an owned seat
        /// plan.
        /// </summary>
        float previousTimeScale;
        bool suspended;

        /// <summary>
        /// Lazily created water object with its mesh, material and 16×16 texture.
        /// ApplyReceivedLiquid rebuilds the mesh each full world, and CloseReceivedLiquid destroys
        /// all four.
        /// </summary>
        GameObject receivedWater;
        Mesh receivedWaterMesh;
        Material receivedWaterMaterial;
        Texture2D receivedWaterPixels;

        /// <summary>
        /// These owned* fields are set only by OpenOwned before Enter runs. A null ownedSeats means
        /// the view was opened through Open and sends input for every welcomed seat instead.
        /// </summary>
        bool ownedArenaMode;
        bool ownedSplitActive;
        uint ownedPersonalEpoch;
        Syvotix.Online.Client.OnlineClientSeatPlan ownedSeats;
        Func<int, string> ownedDevice;
        /// <summary>
        /// Callback the owned HUD's leave and cancel buttons invoke. This view never closes itself
        /// on that path.
        /// </summary>
        Action leaveOwnedRoom;
        Action<OnlineRoomSnapshot> acceptedOwnedFull;
        /// <summary>
        /// Optional owner callbacks for accepted full snapshots and audio events. Exceptions they
        /// throw are caught and turned into ownedAudioStatus text.
        /// </summary>
        Action<OnlineRoomSnapshot, Syvotix.Online.OnlineAudioEvent>
            acceptedOwnedAudio;
        string ownedAudioStatus;
        /// <summary>
        /// When set, every full world must carry this configuration hash, and the feed is told to
        /// require full application through TryApplyFull060.
        /// </summary>
        string ownedConfigurationHash;
        /// <summary>
        /// Counter shared by all views, used only to give each owned view's GameObject a distinct
        /// name.
        /// </summary>
        static uint clientViewSerial;

        /// <summary>
        /// Subscribed to feed.Snapshot only when OpenOwned received an expected campaign. It
        /// ignores snapshots while this view is disabled or either connection is down. It throws
        /// InvalidDataException when the room, generation, configuration or content differ from
        /// what was expected, when the owned seat mapping is inconsistent, or when the presentation
        /// policy rejects the campaign start block. Only a snapshot that passes every check updates
        /// the waiting text.
        /// </summary>
        void ApplyCampaignSnapshot060(OnlineRoomSnapshot
            snapshot)
        {
            if (!this || !isActiveAndEnabled || !feed ||
                !feed.Connected || ownedSeats == null ||
                !ownedSeats.Connected)
                return;
            // The snapshot must match both the expected roster and the context the seat plan is
            // connected to, so a snapshot from another room or generation throws instead of being
            // shown.
            if (expectedCampaign060 == null || snapshot == null ||
                !expectedCampaign060.Matches(snapshot.roomId,
                    snapshot.generation,
                    snapshot.configurationHash,
                    snapshot.contentVersion) ||
                !ownedSeats.MatchesConnectedContext(
                    snapshot.roomId, snapshot.generation,
                    snapshot.contentVersion))
                throw new InvalidDataException(
                    "Campaign expected context");
            // Validate the complete current set first.
            int current = 0;
            // Every owned wire index must map to a local slot whose server seat the roster
            // selected, must appear once, and must have nonzero life. The bit mask catches
            // duplicates: seats 0 and 2 give current = 0b101, and a second seat 2 finds bit value
            // 4 already set.
            for (int w = 0; w < ownedSeats.Count; w++)
                {
                    int z = ownedSeats.LocalSlotForWireIndex(w);
                    int s = ownedSeats.ServerSeat(z);
                    if (z < 0 || !expectedCampaign060.Selected(s) ||
                        (current & (1 << s)) != 0 ||
                        ownedSeats.Life(z) == 0)
                        throw new InvalidDataException(
                            "Campaign owned mapping");
                    current |= 1 << s;
                }
            // A missing start block or one the policy rejects throws here, so
            // CampaignWaitingStatus060 is never updated from a partly valid snapshot.
            var start = snapshot.campaignStart060;
            if (start == null || !campaignPresentation060.Accept(
                    start.phase, start.requiredMask,
                    start.admittedMask, start.ackedMask,
                    start.readyMask, start.levelEpoch,
                    snapshot.level, start.rosterEpoch,
                    start.viewEpoch, start.authorizationEpoch,
                    start.rosterHash, snapshot.clockRunning))
                throw new InvalidDataException(
                    "Campaign start snapshot");
            CampaignWaitingStatus060 = campaignPresentation060.WaitingText;
        }

        /// <summary>
        /// Accepts a start view only if it is valid for the seat map and does not go backwards. A
        /// lower barrier epoch is rejected. An equal epoch must carry the roster hash already
        /// recorded, or any hash while none is recorded. A higher epoch replaces both epoch and
        /// hash. With epoch 3 and hash A recorded, epoch 3 with hash B throws, while epoch 4 with
        /// hash B is accepted.
        /// </summary>
        public void ApplyCampaignStartView060(
            Syvotix.Online.Client.CampaignSeatMap060 map,
            Syvotix.Online.Client.CampaignStartView060 state,
            bool clockRunning)
        {
            if (state == null||!state.Valid(map,clockRunning)||
                state.BarrierEpoch<campaignBarrierEpoch060||
                (state.BarrierEpoch==campaignBarrierEpoch060&&
                !(campaignRosterHash060==null ||
                    state.RosterHash==campaignRosterHash060)))
                throw new InvalidDataException("Campaign start view context");
            campaignBarrierEpoch060=state.BarrierEpoch;
            campaignRosterHash060=state.RosterHash;
            var waiting=state.WaitingText;
            if (waiting==CampaignWaitingStatus060)return;
            CampaignWaitingStatus060=waiting;
        }

        /// <summary>
        /// Exposes the publication currently on screen, or null before the first one is applied and
        /// after CloseCleanAssets060.
        /// </summary>
        public Syvotix.Online060.DecodedPublication060 AppliedCleanGraph060 =>
            cleanAppliedGraph060;

        /// <summary>
        /// Sends a named personal intent stamped with the tick of the applied publication. Returns
        /// false without sending before the first publication or while the feed is missing or not
        /// clean-ready; otherwise returns the feed's own result.
        /// </summary>
        public bool SendCleanPersonal060(int localSlot, string action)
        {
            if (cleanAppliedGraph060 == null || !feed ||
                !feed.CleanReady060)
                return false;
            return feed.SendCleanIntent060(localSlot,
                cleanAppliedGraph060.Tick, action, null);
        }

        /// <summary>
        /// Same gating as SendCleanPersonal060, but always sends the "SelectMaterial" action with
        /// the material name as its argument.
        /// </summary>
        public bool SendCleanMaterial060(int localSlot, string material)
        {
            if (cleanAppliedGraph060 == null || !feed ||
                !feed.CleanReady060)
                return false;
            return feed.SendCleanIntent060(localSlot,
                cleanAppliedGraph060.Tick, "SelectMaterial",
                material);
        }

        /// <summary>
        /// Creates a dedicated GameObject for a clean-mode view and connects it. The admission
        /// predicate is mandatory and decides whether the server's welcome is accepted. If
        /// EnterClean060 throws, the new object is destroyed and the exception rethrown, so callers
        /// never get a half-built view.
        /// </summary>
        public static PassiveOnlineView OpenClean060(string address,
            string grantedTicket,
            Func<Syvotix.Online060.Welcome060, bool> trustedAdmission)
        {
            if (trustedAdmission == null)
                throw new ArgumentNullException(nameof(trustedAdmission));
            var room = new GameObject("Syvotix060 passive replica");
            var text = room.AddComponent<PassiveOnlineView>();
            try {
                text.EnterClean060(address, grantedTicket,
                    trustedAdmission);
                return text;
            } catch {
                // Destroy runs at the end of the frame, so the component's OnDestroy still
                // restores any scene roots EnterClean060 had already suspended.
                Destroy(room);
                throw;
            }
        }

        /// <summary>
        /// Hides every other active root of the active scene, forces time scale 1, and builds the
        /// main orthographic pixel camera, the socket and the feed. After that, publications arrive
        /// through ApplyCleanPublication060 and disconnect reasons reach Status.
        /// </summary>
        void EnterClean060(string address, string ticket,
            Func<Syvotix.Online060.Welcome060, bool> admission)
        {
            // Only roots that are active right now are recorded, so OnDestroy can reactivate
            // exactly those.
            foreach (var existing in SceneManager
                .GetActiveScene().GetRootGameObjects())
                if (existing != gameObject && existing.activeSelf) {
                    suspendedRoots.Add(existing);
                    existing.SetActive(false);
                }
            // The old time scale is saved before it is forced to 1, and suspended tells OnDestroy
            // there is state to restore.
            previousTimeScale = Time.timeScale;
            Time.timeScale = 1;
            suspended = true;
            var cameraObject = new GameObject(
                "Online060 native pixel camera");
            cameraObject.transform.SetParent(transform, false);
            cameraObject.tag = "MainCamera";
            view = cameraObject.AddComponent<Camera>();
            view.orthographic = true;
            view.orthographicSize = 7.9804688f;
            view.backgroundColor =
                new Color(0.075f, 0.105f, 0.17f);
            view.transform.position = new Vector3(
                15, 10, -10);
            cameraObject.AddComponent<MvpPixelCamera>();
            gameObject.AddComponent<CrossPlatformSocket>();
            feed = gameObject.AddComponent<OnlineReplicaFeed>();
            // The admission callback runs before any publication. A rejection returns false and
            // stores nothing. An acceptance stores the welcome, which switches Update into clean
            // mode, and gives each owned binding a camera and viewport, with local slot 0 reusing
            // the main camera.
            feed.ConnectClean060(address, ticket, w => {
                if (!admission(w))
                    return false;
                cleanAdmission060 = w;
                foreach (var binding in w.OwnedBindings)
                {
                    var camera = binding.LocalSlot == 0 ? view :
                        NewOwnedCamera(binding.LocalSlot);
                    // Cameras are stored by local slot; TickCleanInputs060 reads them back with
                    // binding.LocalSlot.
                    ownedCameras[binding.LocalSlot] = camera;
                    camera.GetComponent<MvpPixelCamera>().SetViewport(
                        OwnedViewport(binding.LocalSlot, w.OwnedBindings.Length));
                }
                return true;
            }, ApplyCleanPublication060);
            feed.Disconnected += r => Status?.Invoke(r);
        }

        /// <summary>
        /// Decodes a publication against the admission and the previously applied graph, then
        /// prepares the whole scene under a new inactive root before touching the visible one. The
        /// old stage is deactivated before the new one is activated, so the two never render
        /// together. The old stage and its assets are destroyed afterwards. An exception during
        /// preparation destroys the new root and every resource it created and then propagates,
        /// leaving the previous stage on screen.
        /// </summary>
        Syvotix.Online060.NativeApplyReceipt060 ApplyCleanPublication060(
            Syvotix.Online060.CompositeForApply060 composite)
        {
            var graph = Syvotix.Online060.PublicationGraphCodec060.Decode(
                composite, cleanAdmission060, cleanAppliedGraph060);
            var root = new GameObject("Prepared060 publication " +
                graph.Descriptor.PublicationSequence);
            // The root stays inactive while children are added, so nothing half-built is drawn
            // during preparation.
            root.SetActive(false); root.transform.SetParent(transform,false);
            var resources = new List<UnityEngine.Object>();
            try {
                PrepareCleanWorld060(root.transform, graph.Section("world"),
                    resources);
                // Sprites are built before visuals, because PrepareCleanVisuals060 looks each
                // visual's sprite up by key. Actors receive the visuals section only to learn
                // which actors a visual already draws.
                var sprites = PrepareCleanAssets060(graph.Section(
                    "spriteDefinitions"), resources);
                var actors = graph.Section("actors");
                var visuals = graph.Section("visuals");
                PrepareCleanActors060(root.transform, actors, visuals);
                PrepareCleanVisuals060(root.transform, visuals, sprites);
                var oldStage = cleanActiveStage060;
                // The old asset list is copied before it is cleared, so it can still be destroyed
                // after the new list takes its place.
                var oldAssets = cleanActiveAssets060.ToArray();
                if (oldStage) oldStage.SetActive(false);
                cleanActiveStage060 = root;
                cleanAppliedGraph060 = graph;
                cleanActiveAssets060.Clear();
                cleanActiveAssets060.AddRange(resources);
                root.SetActive(true);
                if (oldStage) Destroy(oldStage);
                foreach (var obsolete in oldAssets)
                    if (obsolete) Destroy(obsolete);
                // After the swap, each owned entry in the pocket (at most four) reports its
                // processed input to the feed for that entry's local slot.
                var pocket = CleanField060(graph.Pocket, "owned");
                foreach (var ownedValue in pocket.AsArray(4))
                {
                    var binding = Syvotix.Online060.OwnedBinding060.Read(
                        CleanField060(ownedValue, "binding"));
                    feed.ObserveCleanProcessedInput060(
                        binding.LocalSlot,
                        Syvotix.Online060.PublicationGraphCodec060.ReadProcessed(
                            CleanField060(
                            ownedValue, "processedInput")));
                }
                // The receipt carries the applied graph's world revision, tick, clock state and
                // edge receipts back to the feed.
                return new Syvotix.Online060.NativeApplyReceipt060(true,
                    graph.WorldRevision, graph.Tick, graph.ClockRunning,
                    graph.EdgeReceipts, "ApplyFailed");
            } catch {
                root.SetActive(false);
                Destroy(root);
                foreach (var created in resources)
                    if (created) Destroy(created);
                throw;
            }
        }

        /// <summary>
        /// Reads a named member through the codec's field accessor; every clean reader below goes
        /// through it.
        /// </summary>
        static Syvotix.Contracts060.JsonValue060 CleanField060(
            Syvotix.Contracts060.JsonValue060 value,
            string name) =>
            Syvotix.Online060.PublicationGraphCodec060.Field(value, name);

        /// <summary>
        /// Both coordinates are read over the full float range; any other limit comes from AsSingle
        /// itself.
        /// </summary>
        static Vector2 CleanPoint060(
            Syvotix.Contracts060.JsonValue060 value) =>
            new Vector2(
                CleanField060(value, "x").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "y").AsSingle(float.MinValue, float.MaxValue));

        static Vector3 CleanVector060(
            Syvotix.Contracts060.JsonValue060 value) =>
            new Vector3(
                CleanField060(value, "x").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "y").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "z").AsSingle(float.MinValue, float.MaxValue));

        /// <summary>
        /// Red, green and blue pass the full float range, while alpha is limited to 0..1.
        /// </summary>
        static Color CleanTint060(
            Syvotix.Contracts060.JsonValue060 value) =>
            new Color(
                CleanField060(value, "r").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "g").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "b").AsSingle(float.MinValue, float.MaxValue),
                CleanField060(value, "a").AsSingle(0, 1));

        /// <summary>
        /// Decodes strict base64 of at most maximum bytes. The length is checked before decoding
        /// against the longest padded encoding of that many bytes, (maximum + 2) / 3 * 4; for
        /// 131072 that is 43691 × 4 = 174764 characters. After decoding, re-encoding must reproduce
        /// the input exactly, which rejects any text Convert.ToBase64String would not produce, such
        /// as embedded whitespace.
        /// </summary>
        static byte[] CleanBase64_060(string value, int maximum)
        {
            if (value.Length > checked((maximum + 2) / 3 * 4))
                throw new Syvotix.Contracts060.ContractException060(
                    "body_limit_exceeded");
            byte[] result;
            try {
                result = Convert.FromBase64String(value);
            } catch (FormatException) {
                throw new Syvotix.Contracts060.ContractException060(
                    "invalid_metadata");
            }
            if (result.Length > maximum ||
                Convert.ToBase64String(result) != value)
                throw new Syvotix.Contracts060.ContractException060(
                    "invalid_metadata");
            return result;
        }

        /// <summary>
        /// Builds up to 1024 sprites, adding each texture and sprite to resources as soon as it
        /// exists so a later failure lets the caller destroy them. Each PNG is at most 131072 bytes
        /// and must declare dimensions of 1..1024. A repeated key makes Dictionary.Add throw, which
        /// fails the whole publication.
        /// </summary>
        static Dictionary<string, Sprite> PrepareCleanAssets060(
            Syvotix.Contracts060.JsonValue060 definitions,
            List<UnityEngine.Object> resources)
        {
            var sprites = new Dictionary<string, Sprite>(
                StringComparer.Ordinal);
            foreach (var item in definitions.AsArray(1024))
            {
                int width = CleanField060(item, "width").AsInt32(1, 1024);
                int height = CleanField060(item, "height")
                    .AsInt32(1, 1024);
                byte[] png = CleanBase64_060(CleanField060(item,
                    "pngBase64").AsString(), 131072);
                // Checks the 8-byte PNG signature and that the first chunk type is IHDR. The
                // 33-byte minimum covers the signature and a complete IHDR chunk, so offsets up to
                // 23 are readable, and the big-endian width and height at offsets 16 and 20 must
                // equal the declared size.
                if (png.Length < 33 || png[0] != 137 || png[1] != 80 ||
                    png[2] != 78 || png[3] != 71 || png[4] != 13 ||
                    png[5] != 10 || png[6] != 26 || png[7] != 10 ||
                    png[12] != 73 || png[13] != 72 || png[14] != 68 ||
                    png[15] != 82 ||
                    (int)PngU32_060(png, 16) != width ||
                    (int)PngU32_060(png, 20) != height)
                    throw new Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
                var texture = new Texture2D(width, height,
                    TextureFormat.RGBA32, false);
                // The texture is recorded before LoadImage, so a decode failure below still leaves
                // it in resources for cleanup.
                resources.Add(texture);
                texture.filterMode = FilterMode.Point;
                texture.wrapMode = TextureWrapMode.Clamp;
                // LoadImage resizes the texture to the image, so the size is checked again after
                // decoding.
                if (!ImageConversion.LoadImage(texture, png, false) ||
                    texture.width != width || texture.height != height)
                    throw new Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
                Vector2 pivot = CleanPoint060(CleanField060(item, "pivot"));
                // The pivot is passed as sent. Pixels per unit must lie between 0.001 and 256.
                var sprite = Sprite.Create(texture,
                    new Rect(0, 0, width, height), pivot,
                    CleanField060(item, "ppu").AsSingle(0.001f, 256));
                resources.Add(sprite);
                sprites.Add(CleanField060(item, "key").AsString(), sprite);
            }
            return sprites;
        }

        /// <summary>
        /// Reads a big-endian 32-bit value: the bytes 00 00 01 00 give 256.
        /// </summary>
        static uint PngU32_060(byte[] bytes, int at) =>
            ((uint)bytes[at] << 24) | ((uint)bytes[at + 1] << 16) |
            ((uint)bytes[at + 2] << 8) | bytes[at + 3];

        /// <summary>
        /// Destroys the active clean assets and clears the graph and admission, which also takes
        /// Update out of clean mode. Called from OnDestroy.
        /// </summary>
        void CloseCleanAssets060()
        {
            foreach (var asset in cleanActiveAssets060)
                if (asset) Destroy(asset);
            cleanActiveAssets060.Clear();
            cleanAppliedGraph060 = null;
            cleanAdmission060 = null;
        }

        /// <summary>
        /// Runs every frame in clean mode, once for each owned entry (at most four) in the applied
        /// publication. Pause toggles the personal menu through the server, and interact asks to
        /// respawn while the menu is open for a dead seat with a pending respawn. The entry's
        /// camera follows its actor, and movement input is sent only while the publication's clock
        /// runs. The menu and alive flags come from the last applied publication, not from local
        /// state.
        /// </summary>
        void TickCleanInputs060()
        {
            if (cleanAppliedGraph060 == null || !feed ||
                !feed.CleanReady060)
                return;
            var owned = CleanField060(cleanAppliedGraph060.Pocket, "owned");
            foreach (var value in owned.AsArray(4))
            {
                var binding = Syvotix.Online060.OwnedBinding060.Read(
                    CleanField060(value, "binding"));
                // The camera for this slot was stored during admission; it can be null, which
                // skips camera follow and pointer aim.
                var camera = ownedCameras[binding.LocalSlot];
                var personal = CleanField060(value, "personal");
                bool menu = CleanField060(personal,
                    "menuOpen").AsBoolean();
                bool alive = CleanField060(personal,
                    "alive").AsBoolean();
                HeroInput readInput =
                    MvpInput.Read(binding.LocalSlot);
                // Pause asks the server to close the menu if it reports the menu open, and to open
                // it otherwise. The press is then swallowed locally and the rest of this frame's
                // input blanked, so it cannot also act in the game.
                if (readInput.PausePressed)
                {
                    feed.SendCleanIntent060(binding.LocalSlot,
                        cleanAppliedGraph060.Tick,
                        menu ? "Close" : "Open", null);
                    MvpInput.SuppressPlayerActionsThisFrame(
                        binding.LocalSlot);
                    readInput = new HeroInput();
                }
                // Respawn is requested only when the server reports the menu open, the seat dead
                // and a respawn pending, and the interact press is consumed.
                if (menu && !alive && CleanField060(personal,
                    "respawnPending").AsBoolean() &&
                    readInput.InteractPressed)
                {
                    feed.SendCleanIntent060(binding.LocalSlot,
                        cleanAppliedGraph060.Tick, "Respawn", null);
                    readInput = new HeroInput();
                }
                // Linear search of the actors section (at most 512 rows) for the actor this
                // binding controls; no match leaves actor null.
                Syvotix.Contracts060.JsonValue060 actor = null;
                foreach (var row in cleanAppliedGraph060.Section("actors")
                    .AsArray(512))
                    if (CleanField060(row, "actorId").AsString() ==
                        binding.ActorId)
                    { actor = row; break; }
                if (actor != null && camera)
                {
                    Vector2 focus = CleanPoint060(
                        CleanField060(actor, "position"));
                    // The camera sits two units above the actor at z = -10, snapped by
                    // MvpPixelCamera.
                    camera.transform.position =
                        MvpPixelCamera.SnapPosition(new Vector3(
                            focus.x, focus.y + 2, -10));
                    // Mouse aim becomes a direction from the actor to the pointer's world point,
                    // with MouseAim cleared so the feed receives a direction rather than a screen
                    // position.
                    if (readInput.MouseAim)
                    {
                        readInput.AimDirection =
                            FreeAim.Normalize(
                                PrototypeHeroController.PointerWorld(
                                    camera,
                                    readInput.PointerPosition) - focus, 1);
                        readInput.MouseAim = false;
                    }
                }
                // While the menu is open or the seat is dead, a neutral input is still sent
                // instead of none, as long as the clock runs.
                if (menu || !alive) readInput = new HeroInput();
                if (cleanAppliedGraph060.ClockRunning)
                    feed.SendInput(binding.LocalSlot, readInput);
            }
        }

        /// <summary>
        /// Creates one sprite object per visual, at most 2048. An unknown sprite key makes the
        /// dictionary indexer throw KeyNotFoundException, which fails the whole publication.
        /// </summary>
        static void PrepareCleanVisuals060(Transform stage,
            Syvotix.Contracts060.JsonValue060 visuals,
            Dictionary<string, Sprite> sprites)
        {
            foreach (var value in visuals.AsArray(2048))
            {
                var piece = new GameObject("Visual060 " +
                    CleanField060(value, "visualId").AsString());
                piece.transform.SetParent(stage, false);
                piece.transform.position = CleanVector060(
                    CleanField060(value, "position"));
                piece.transform.localScale = CleanVector060(
                    CleanField060(value, "scale"));
                piece.transform.rotation = Quaternion.Euler(0, 0,
                    CleanField060(value, "angle").AsSingle(
                        float.MinValue, float.MaxValue));
                var renderer = piece.AddComponent<SpriteRenderer>();
                renderer.sprite = sprites[CleanField060(
                    value, "spriteKey").AsString()];
                renderer.color = CleanTint060(CleanField060(
                    value, "color"));
                renderer.flipX = CleanField060(value,
                    "flipX").AsBoolean();
                renderer.flipY = CleanField060(value,
                    "flipY").AsBoolean();
                // Sorting order and layer are taken as sent; a layer name the project does not
                // define is not checked here.
                renderer.sortingOrder = CleanField060(value,
                    "order").AsInt32(int.MinValue, int.MaxValue);
                renderer.sortingLayerName = CleanField060(value,
                    "layer").AsString();
            }
        }

        /// <summary>
        /// Creates one object per actor, at most 512. Actors that a visual links to get no
        /// presenter of their own and are only shown or hidden by alive, because that visual draws
        /// them. Unlinked actors get a hero presenter when contentId starts with "H", otherwise a
        /// portal-monster sprite or a native body-and-weapon visual, and an unknown content id
        /// fails the publication.
        /// </summary>
        static void PrepareCleanActors060(Transform stage,
            Syvotix.Contracts060.JsonValue060 actors,
            Syvotix.Contracts060.JsonValue060 visuals)
        {
            // A null actorId in a visual means it is not linked to any actor.
            var linked = new HashSet<string>(StringComparer.Ordinal);
            foreach (var value in visuals.AsArray(2048))
            {
                var link = CleanField060(value, "actorId");
                if (link.Kind != Syvotix.Contracts060.JsonKind060.Null)
                    linked.Add(link.AsString());
            }
            foreach (var value in actors.AsArray(512))
            {
                string id = CleanField060(value, "actorId").AsString();
                string content = CleanField060(value, "contentId")
                    .AsString();
                var actor = new GameObject("Actor060 " + id);
                actor.transform.SetParent(stage, false);
                actor.transform.position = (Vector3)CleanPoint060(
                    CleanField060(value, "position"));
                bool alive = CleanField060(value, "alive")
                    .AsBoolean();
                if (linked.Contains(id))
                    actor.SetActive(alive);
                else
                {
                    Vector2 velocity = CleanPoint060(
                        CleanField060(value, "velocity"));
                    Vector2 aim = CleanPoint060(
                        CleanField060(value, "aim"));
                    // Facing is limited to -1, 0 or 1.
                    int facing = CleanField060(value, "facing")
                        .AsInt32(-1, 1);
                    if (content.StartsWith("H", StringComparison.Ordinal))
                    {
                        var hero = HeroSpritePresenter.TryAttach(
                            actor.transform, content, out var status);
                        // A hero content id that HeroSpritePresenter cannot attach fails the
                        // publication rather than leaving an empty actor.
                        if (!hero)
                            throw new
                                Syvotix.Contracts060.ContractException060(
                                    "invalid_metadata");
                        hero.SetAim(aim);
                        // The second argument is true when vertical speed is below 0.1.
                        hero.SetMotion(velocity,
                            Mathf.Abs(velocity.y) < 0.1f, facing, false,
                            false);
                    }
                    else if (PortalMonsterCatalog060.TryKind(content,
                        out var kind))
                    {
                        var sprite = actor.AddComponent<SpriteRenderer>();
                        sprite.sortingOrder = 6;
                        var value2 = CleanField060(value,
                            "portalPresentation");
                        // A null portal presentation gives phase 0. Otherwise the phase name's
                        // position among the four names is used, and an unrecognized name gives -1
                        // from Array.IndexOf.
                        int phaseIndex = value2.Kind ==
                            Syvotix.Contracts060.JsonKind060.Null ? 0 :
                            Array.IndexOf(new[] {
                                "Search", "Telegraph", "Attack", "Recover"},
                                CleanField060(value2, "phase").AsString());
                        sprite.sprite = PortalMonsterSprite060.Body(kind,
                            phaseIndex, 0);
                        sprite.flipX = facing < 0;
                    }
                    else if (AlphaActorRegistry.TryGet(content,
                        out var definition))
                    {
                        var body = new GameObject("Native body");
                        body.transform.SetParent(actor.transform, false);
                        var weapon = new GameObject("Native weapon");
                        weapon.transform.SetParent(actor.transform, false);
                        var bodyRenderer =
                            body.AddComponent<SpriteRenderer>();
                        // The weapon renderer sorts at 7, one above the body at 6, so it is drawn
                        // over the body.
                        bodyRenderer.sortingOrder = 6;
                        var weaponRenderer =
                            weapon.AddComponent<SpriteRenderer>();
                        weaponRenderer.sortingOrder = 7;
                        var visual =
                            actor.AddComponent<AlphaActorVisual>();
                        visual.Initialize(definition, bodyRenderer,
                            weaponRenderer);
                        // Horizontal speed above 0.15 shows "run", anything slower "idle".
                        visual.Show(Mathf.Abs(velocity.x) > 0.15f ? "run"
                            : "idle", facing, aim, true, -1);
                    }
                    else
                    {
                        throw new
                            Syvotix.Contracts060.ContractException060(
                                "invalid_metadata");
                    }
                    actor.SetActive(alive);
                }
            }
        }

        /// <summary>
        /// Reads count cells in one of two encodings. If "packedCells" is present it must decode to
        /// exactly count × 26 bytes, each cell being a material byte, a flag byte (bit 0
        /// requiresSupport, bit 1 hasAuthoredTint) and six range-checked floats. Otherwise the
        /// "cells" JSON array must hold exactly count rows. Both encodings accept materials 0..36
        /// only.
        /// </summary>
        static CellState[] ReadCleanCells060(
            Syvotix.Contracts060.JsonValue060 world, int count)
        {
            const int cellBytes = 26;
            var cells = new CellState[count];
            if (world.Members.TryGetValue("packedCells",
                out var packed))
            {
                // The base64 limit is the exact expected size, and the length is checked again
                // after decoding so a shorter body is rejected too.
                var bytes = CleanBase64_060(packed.AsString(),
                    checked(count * cellBytes));
                if (bytes.Length != count * cellBytes)
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                var reader = new
                    Syvotix.Contracts060.BinaryReader060(bytes,
                        98304 * cellBytes);
                for (int i = 0; i < count; i++)
                {
                    byte material = reader.Byte();
                    byte flags = reader.Byte();
                    // Any flag bit above the low two is rejected: flags 3 sets both fields, and
                    // flags 4 throws.
                    if (material > 36 || (flags & ~0b11) != 0)
                        throw new
                            Syvotix.Contracts060.ContractException060(
                                "invalid_metadata");
                    cells[i] = new CellState {
                        material = (BlockMaterial)material,
                        requiresSupport = (flags & 1) != 0,
                        hasAuthoredTint = (flags & 2) != 0,
                        health = reader.Single(0, 100000),
                        authoredMaxHealth = reader.Single(0, 100000),
                        authoredTint = new Color(
                            reader.Single(-16, 16), reader.Single(-16, 16),
                            reader.Single(-16, 16), reader.Single(0, 1))
                    };
                }
                reader.Complete();
                return cells;
            }
            // The JSON form is used only when no packed cells are present.
            var rows = CleanField060(world, "cells").AsArray(98304);
            if (rows.Count != count)
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
            for (int i = 0; i < count; i++)
            {
                var row = rows[i];
                cells[i] = new CellState {
                    material = (BlockMaterial)CleanField060(row,
                        "material").AsInt32(0, 36),
                    health = CleanField060(row,
                        "health").AsSingle(0, 100000),
                    requiresSupport = CleanField060(row,
                        "requiresSupport").AsBoolean(),
                    authoredMaxHealth = CleanField060(row,
                        "authoredMaxHealth").AsSingle(0, 100000),
                    authoredTint = CleanTint060(CleanField060(row,
                        "authoredTint")),
                    hasAuthoredTint = CleanField060(row,
                        "hasAuthoredTint").AsBoolean()
                };
            }
            return cells;
        }

        /// <summary>
        /// Out-of-bounds neighbours count as not solid, so cells on the map border get outline bits
        /// on that side.
        /// </summary>
        static bool CleanSolid060(CellState[] cells, int width,
            int height, int x, int y) =>
            x >= 0 && y >= 0 && x < width && y < height &&
            cells[y * width + x].material != BlockMaterial.Empty;

        /// <summary>
        /// Validates the world section and builds its pieces under stage: one sprite per non-empty
        /// cell, debris bodies made of one child sprite per pixel, barrels, and finally liquid.
        /// Width is 1..1024 and height 1..512, and their product may not exceed 98304 cells, so
        /// 1024 × 96 passes while 1024 × 97 throws. Foundations and pending collapses are
        /// range-checked, but nothing is built from them.
        /// </summary>
        static void PrepareCleanWorld060(Transform stage,
            Syvotix.Contracts060.JsonValue060 world,
            List<UnityEngine.Object> resources)
        {
            int width = CleanField060(world, "width").AsInt32(1, 1024);
            int height = CleanField060(world, "height")
                .AsInt32(1, 512);
            int count = checked(width * height);
            if (count > 98304)
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "body_limit_exceeded");
            var cells = ReadCleanCells060(world, count);
            // nextEntityId is at least 1. Debris and barrel ids must lie in 1..nextEntityId - 1.
            int nextEntityId = CleanField060(world,
                "nextEntityId").AsInt32(1, int.MaxValue);
            // Foundation entries and collapse seeds must be valid cell indices 0..count - 1; their
            // values are otherwise unused.
            foreach (var foundation in CleanField060(world,
                "foundations").AsArray(98304))
                foundation.AsInt32(0, count - 1);
            foreach (var collapse in CleanField060(world,
                "pendingCollapses").AsArray(4096))
            {
                foreach (var seed in CleanField060(collapse,
                    "seeds").AsArray(98304))
                    seed.AsInt32(0, count - 1);
                CleanField060(collapse, "remaining")
                    .AsSingle(0, float.MaxValue);
                CleanField060(collapse, "impulse")
                    .AsSingle(0, 100000);
                CleanPoint060(CleanField060(collapse, "center"));
            }
            for (int i = 0; i < count; i++)
            {
                var cell = cells[i];
                if (cell.material == BlockMaterial.Empty) continue;
                // Cells are stored row by row from the bottom: with width 30, index 65 is x = 5, y
                // = 2.
                int x = i % width, y = i / width;
                var tile = new GameObject("Cell060 " + i);
                tile.transform.SetParent(stage, false);
                tile.transform.position = new Vector3(x + .5f, y + .5f);
                // Bits mark exposed sides: 1 when the cell above is not solid, 2 right, 4 below, 8
                // left. A cell with only empty space above gets edges = 1.
                int edges =
                    (CleanSolid060(cells, width, height, x, y + 1) ? 0 : 1) |
                    (CleanSolid060(cells, width, height, x + 1, y) ? 0 : 2) |
                    (CleanSolid060(cells, width, height, x, y - 1) ? 0 : 4) |
                    (CleanSolid060(cells, width, height, x - 1, y) ? 0 : 8);
                // An authored maximum health overrides the material default when positive.
                float maximum = cell.authoredMaxHealth > 0 ?
                    cell.authoredMaxHealth :
                    BlockMaterials.Health(cell.material);
                // Damage stage is floor((1 - health / maximum) × 3), clamped to 0..2. With maximum
                // 100, health 40 gives floor(1.8) = 1, health 0 gives 3 clamped to 2, and full
                // health gives 0. A non-positive maximum always shows stage 0.
                int stage0 = maximum <= 0 ? 0 : Mathf.Clamp(
                    Mathf.FloorToInt((1 - cell.health / maximum) * 3),
                    0, 2);
                var renderer = tile.AddComponent<SpriteRenderer>();
                // The variant is (x × 13 + y × 7) & 3, because & binds looser than +. At x = 1, y
                // = 2 that is 27 & 3 = 3.
                renderer.sprite = WorldVisuals.Tile(cell.material,
                    stage0, false, x * 13 + y * 7 & 3, edges);
                renderer.color = cell.hasAuthoredTint
                    ? cell.authoredTint : Color.white;
            }
            // Debris and barrels share one id set, so a barrel may not reuse any debris id.
            var identifiers = new HashSet<int>();
            long debrisTotal = 0;
            foreach (var debris in CleanField060(world, "debris")
                .AsArray(4096))
            {
                int id = CleanField060(debris, "id").AsInt32(1,
                    nextEntityId - 1);
                if (!identifiers.Add(id))
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                var offsets = CleanField060(debris, "offsets")
                    .AsArray(65536);
                var materials = CleanField060(debris, "materials")
                    .AsArray(65536);
                var tintsValue = CleanField060(debris, "tints");
                // Tints are optional; when present there must be one per offset.
                var tints = tintsValue.Kind ==
                    Syvotix.Contracts060.JsonKind060.Null ? null :
                    tintsValue.AsArray(65536);
                // The running pixel total is added inside the condition, so it grows only after
                // both count checks pass. The limit of 131072 applies to all debris together, not
                // to each piece.
                if (offsets.Count != materials.Count ||
                    (tints != null && tints.Count != offsets.Count) ||
                    (debrisTotal += offsets.Count) > 131072)
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "body_limit_exceeded");
                var piece = new GameObject("Debris060 " + id);
                piece.transform.SetParent(stage, false);
                piece.transform.position = (Vector3)CleanPoint060(
                    CleanField060(debris, "position"));
                piece.transform.rotation = Quaternion.Euler(0, 0,
                    CleanField060(debris, "rotation").AsSingle(
                        float.MinValue, float.MaxValue));
                for (int i = 0; i < offsets.Count; i++)
                {
                    var local = new GameObject("Native debris pixel");
                    local.transform.SetParent(piece.transform, false);
                    // Each debris pixel is placed by its local offset under the rotated parent, so
                    // the whole piece turns as one.
                    local.transform.localPosition =
                        (Vector3)CleanPoint060(offsets[i]);
                    var renderer = local.AddComponent<SpriteRenderer>();
                    renderer.sprite = WorldVisuals.Tile(
                        (BlockMaterial)materials[i].AsInt32(0, 36),
                        0, false, 0, 0);
                    renderer.sortingOrder = 2;
                    renderer.color = tints == null ? Color.white
                        : CleanTint060(tints[i]);
                }
            }
            foreach (var barrel in CleanField060(world,
                "barrels").AsArray(2048))
            {
                int id = CleanField060(barrel, "id").AsInt32(1,
                    nextEntityId - 1);
                if (!identifiers.Add(id))
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                var piece = new GameObject("Barrel060 " + id);
                piece.transform.SetParent(stage, false);
                piece.transform.position = (Vector3)CleanPoint060(
                    CleanField060(barrel, "position"));
                piece.transform.rotation = Quaternion.Euler(0, 0,
                    CleanField060(barrel, "rotation").AsSingle(
                        float.MinValue, float.MaxValue));
                var renderer = piece.AddComponent<SpriteRenderer>();
                renderer.sortingOrder = 4;
                renderer.sprite = WorldVisuals.Barrel(CleanField060(barrel,
                    "armed").AsBoolean());
            }
            // Liquid is validated against the cells read above, so cell indices and source or
            // drain coordinates are checked against this same world size.
            PrepareCleanLiquid060(stage,
                CleanField060(world, "liquid"), width, height, cells,
                resources);
        }

        /// <summary>
        /// Validates the liquid block against its budget and builds one scaled sprite per wet cell.
        /// An "Absent" presence builds nothing. Otherwise the grid must match the world size, cells
        /// must be strictly ascending indices holding 1..16 units, and their total must equal
        /// initialUnits + injectedUnits - drainedUnits. Source and drain ids must be unique across
        /// both lists, and their counts must fit the budget.
        /// </summary>
        static void PrepareCleanLiquid060(Transform stage,
            Syvotix.Contracts060.JsonValue060 liquid,
            int width, int height, CellState[] terrain,
            List<UnityEngine.Object> resources)
        {
            if (CleanField060(liquid, "presence").AsString() ==
                "Absent")
                return;
            var value = CleanField060(liquid, "value");
            if (CleanField060(value, "width").AsInt32(
                int.MinValue, int.MaxValue) != width ||
                CleanField060(value, "height").AsInt32(
                    int.MinValue, int.MaxValue) != height)
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
            var budget = CleanField060(value, "budget");
            long initial = CleanField060(value, "initialUnits")
                .AsInt64Decimal(0, long.MaxValue);
            long injected = CleanField060(value, "injectedUnits")
                .AsInt64Decimal(0, long.MaxValue);
            long drained = CleanField060(value, "drainedUnits")
                .AsInt64Decimal(0, long.MaxValue);
            int totalLimit = CleanField060(budget,
                "maxTotalUnits").AsInt32(int.MinValue,
                int.MaxValue);
            // The budget must be self-consistent before any cell is read. injected is compared
            // with maxTotalUnits × maxSources computed in long, and checked makes an overflowing
            // initial + injected throw instead of wrapping.
            if (checked(initial > totalLimit ||
                injected > (long)totalLimit *
                    CleanField060(budget, "maxSources")
                        .AsInt32(int.MinValue, int.MaxValue) ||
                drained > initial + injected))
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
            long total = 0;
            int previousIndex = -1;
            var cellKeys = new HashSet<int>();
            var cells = CleanField060(value, "cells")
                .AsArray(65536);
            if (cells.Count > CleanField060(budget,
                "maxActiveCells").AsInt32(int.MinValue,
                int.MaxValue))
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "body_limit_exceeded");
            // Cursor and step are only range-checked; nothing below uses them.
            CleanField060(value, "cursor").AsInt32(0,
                terrain.Length);
            CleanField060(value, "step").AsInt32(0,
                int.MaxValue);
            Sprite waterPixel = null;
            // The shared 16×16 water texture is created only when there is at least one wet cell,
            // and both it and its sprite go into resources for cleanup.
            if (cells.Count > 0)
            {
                var texture = new Texture2D(16, 16,
                    TextureFormat.RGBA32, false);
                resources.Add(texture);
                texture.filterMode = FilterMode.Point;
                var pixels = new Color32[256];
                // Index level fills row level / 16. SetPixels32 fills rows from the bottom, so row
                // 15 is the top row and gets the light surface colour, while lower rows get a blue
                // that brightens slightly upward.
                for (int level = 0; level < 256; level++)
                    pixels[level] = level / 16 == 15
                        ? new Color32(128, 205, 215, 220)
                        : new Color32(42, (byte)(105 + level / 16),
                                      (byte)(134 + level / 16), 180);
                texture.SetPixels32(pixels);
                texture.Apply(false, true);
                // At 16 pixels per unit the sprite is one world unit square, so vertical scale
                // alone sets the water height.
                waterPixel = Sprite.Create(texture,
                    new Rect(0, 0, 16, 16), new Vector2(.5f, .5f), 16);
                resources.Add(waterPixel);
            }
            foreach (var cell in cells)
            {
                int index = CleanField060(cell, "index").AsInt32(0,
                    terrain.Length - 1);
                int units = CleanField060(cell, "units").AsInt32(1, 16);
                // Indices must strictly increase: 4, 9, 12 passes, while 4, 4 or 9, 4 throws.
                if (index <= previousIndex || !cellKeys.Add(index))
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                previousIndex = index;
                total = checked(total + units);
                var patch = new GameObject("Water060 " + index);
                patch.transform.SetParent(stage, false);
                // A cell holding 8 units has level 0.5, is scaled to half height and centred 0.25
                // above the cell's bottom, so the water rests on the floor.
                float level = units / 16f;
                patch.transform.position = new Vector3(
                    index % width + .5f, index / width + level / 2,
                    -.02f);
                patch.transform.localScale = new Vector3(1, level, 1);
                var renderer = patch.AddComponent<SpriteRenderer>();
                renderer.sprite = waterPixel;
                renderer.color =
                    new Color(.16f, .44f, .58f, .8f);
                renderer.sortingOrder = 2;
            }
            // With initial 100, injected 20 and drained 30, the wet cells must add up to exactly
            // 90 units, and that total must not exceed maxTotalUnits.
            if (total > CleanField060(budget,
                "maxTotalUnits").AsInt32(int.MinValue,
                int.MaxValue) || checked(initial + injected - drained)
                != total)
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "invalid_metadata");
            var waterKeys = new HashSet<string>();
            var sources = CleanField060(value, "sources")
                .AsArray(128);
            var drains = CleanField060(value, "drains")
                .AsArray(128);
            // Source and drain counts each have their own cap, and together with three more units
            // of work they must fit within maxWorkPerStep.
            if (sources.Count > CleanField060(budget,
                "maxSources").AsInt32(int.MinValue,
                int.MaxValue) || drains.Count > CleanField060(budget,
                "maxDrains").AsInt32(int.MinValue, int.MaxValue) ||
                sources.Count + drains.Count + 3 > CleanField060(budget,
                "maxWorkPerStep").AsInt32(int.MinValue, int.MaxValue))
                throw new
                    Syvotix.Contracts060.ContractException060(
                        "body_limit_exceeded");
            // Water ids are shared between sources and drains, so a drain cannot reuse a source
            // id.
            foreach (var source in sources)
            {
                if (!waterKeys.Add(CleanField060(source,
                    "id").AsString()))
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                CleanField060(source, "reserveUnits").AsInt32(0,
                    totalLimit);
                CleanField060(source, "x").AsInt32(0, width - 1);
                CleanField060(source, "y").AsInt32(0, height - 1);
            }
            foreach (var drain in drains)
            {
                if (!waterKeys.Add(CleanField060(drain,
                    "id").AsString()))
                    throw new
                        Syvotix.Contracts060.ContractException060(
                            "invalid_metadata");
                CleanField060(drain, "x").AsInt32(0, width - 1);
                CleanField060(drain, "y").AsInt32(0, height - 1);
            }
        }

        /// <summary>
        /// Receives "Connected" on admission and the reason text on every disconnect.
        /// </summary>
        public event Action<string> Status;

        /// <summary>
        /// Creates a view with no owned seat plan. Update then sends input for every seat listed in
        /// the welcome, and OnGUI shows the single status box.
        /// </summary>
        public static PassiveOnlineView Open(
            string url, string ticket, string contentVersion)
        {
            var root = new GameObject("Syvotix online passive view");
            var view = root.AddComponent<PassiveOnlineView>();
            view.Enter(url, ticket, contentVersion);
            return view;
        }

        /// <summary>
        /// Shared setup for Open and OpenOwned. It suspends the scene as EnterClean060 does,
        /// creates the camera, socket and feed, wires the feed's events to this view, binds owned
        /// seats when a plan exists, and connects. Owned fields must already be set, because they
        /// decide the feed configuration here.
        /// </summary>
        void Enter(string url, string ticket, string contentVersion)
        {
            foreach (var existing in
                UnityEngine.SceneManagement.SceneManager
                    .GetActiveScene().GetRootGameObjects())
                if (existing != gameObject && existing.activeSelf) {
                    suspendedRoots.Add(existing);
                    existing.SetActive(false);
                }
            previousTimeScale = Time.timeScale;
            Time.timeScale = 1;
            suspended = true;
            var cameraObject =
                new GameObject("Online native pixel camera");
            cameraObject.transform.SetParent(transform, false);
            cameraObject.tag = "MainCamera";
            view = cameraObject.AddComponent<Camera>();
            view.orthographic = true;
            view.orthographicSize = 7.9804688f;
            view.backgroundColor = new Color(0.075f, 0.105f, 0.17f);
            view.transform.position = new Vector3(15, 10, -10);
            cameraObject.AddComponent<MvpPixelCamera>();
            gameObject.AddComponent<CrossPlatformSocket>();
            feed = gameObject.AddComponent<OnlineReplicaFeed>();
            // Admission stores the welcome. That enables input, camera following and the HUD.
            feed.Admitted += w => {
                welcome = w;
                Status?.Invoke("Connected");
            };
            // Full worlds are required to go through TryApplyFull060 only when a configuration
            // hash is expected, which only OpenOwned can set.
            feed.RequireFullApply060 = ownedConfigurationHash != null;
            feed.RequiredFullApply060 = TryApplyFull060;
            // Delta snapshots are applied in ObserveAppliedSnapshot060. AudioAccepted events are
            // forwarded only when ForwardOwnedAudio's level checks pass.
            feed.Snapshot += ObserveAppliedSnapshot060;
            feed.AudioAccepted += ForwardOwnedAudio;
            feed.Disconnected += reason => {
                // Re-admission also emits a fresh FULL ticket-0 baseline; do
                // not compare its restarted ticks against the prior attempt.
                presentationStamp060.Reset();
                presentationContext060 = false;
                foreach (var row in actors.Values) row.history.Reset();
                foreach (var row in onlineMirrors.Values) row.history.Reset();
                welcome = null;
                Status?.Invoke(reason);
            };
            // Seat binding is configured before Connect, so the feed knows which wire slots belong
            // to this process from the first message.
            if (ownedSeats != null)
                feed.ConfigureClientBinding(ownedSeats, ownedDevice,
                    ownedConfigurationHash);
            feed.Connect(url, ticket, contentVersion);
        }

        /// <summary>
        /// Applies a full world handed over by the feed. It throws when the world is missing, when
        /// OnlineClientSnapshotGuard rejects the snapshot, or when the snapshot uses serialization
        /// 2. It returns true only after Apply has finished without throwing.
        /// </summary>
        bool TryApplyFull060(OnlineRoomSnapshot snapshot)
        {
            if (snapshot == null || snapshot.world == null)
                throw new InvalidDataException(
                    "FULL world required for application");
            OnlineClientSnapshotGuard.Check(snapshot);
            if (snapshot.snapshotSerialization == 2)
                throw new InvalidDataException(
                    "PM successor requires explicit negotiated sink");
            Apply(snapshot);
            return true;
        }

        /// <summary>
        /// Deltas, which carry no world, are applied here. Full snapshots are only handed to the
        /// owner's callback, and this handler does not apply their world.
        /// </summary>
        void ObserveAppliedSnapshot060(OnlineRoomSnapshot snapshot)
        {
            if (snapshot == null) throw new InvalidDataException(
                "Snapshot required");
            if (snapshot.world == null)
            {
                Apply(snapshot);
                return;
            }
            NotifyOwnedFull(snapshot);
        }

        /// <summary>
        /// Redraws a full world and then its actors, debris and barrels before handing the snapshot
        /// to ApplyOnlineExtras. A snapshot without a world goes straight to ApplyOnlineExtras.
        /// Terrain is redrawn incrementally against previous, so the cost follows the number of
        /// changed cells rather than the world size.
        /// </summary>
        void Apply(OnlineRoomSnapshot snapshot)
        {
            // With an expected configuration hash, any full world carrying a different hash throws
            // before anything on screen changes.
            if (ownedConfigurationHash != null &&
                snapshot.world != null &&
                snapshot.configurationHash != ownedConfigurationHash)
                throw new InvalidDataException(
                    "Configuration mismatch before world Apply");
            if (snapshot.world == null)
            {
                ApplyOnlineExtras(snapshot);
                return;
            }
            var world = snapshot.world;
            // The product is computed in long, so huge dimensions cannot overflow past the
            // 98304-cell limit, and the cell array must match the size exactly.
            if (world.width < 1 || world.height < 1 ||
                (long)world.width * world.height > 98304 ||
                world.cells == null ||
                world.cells.Length != (long)world.width * world.height)
                throw new ArgumentException("Replica world dimensions");
            // A size change drops all old terrain objects, and clearing previous makes every cell
            // count as changed below.
            if (width != world.width || height != world.height)
            {
                foreach (var oldTile in tiles)
                    if (oldTile) Destroy(oldTile.gameObject);
                width = world.width;
                height = world.height;
                tiles = new SpriteRenderer[world.cells.Length];
                previous = null;
            }
            for (int i = 0; i < world.cells.Length; i++)
            {
                var state = world.cells[i];
                int x = i % width, y = i / width;
                // A cell is redrawn when its own state changed or when any of its four neighbours
                // changed material, because those neighbours decide its edge bits. If cell 5 turns
                // empty, cells 4 and 6 in the same row and the cells above and below it are
                // redrawn too.
                bool changed = previous == null ||
                    !Same(previous[i], state) ||
                    (x > 0 && previous[i - 1].material !=
                        world.cells[i - 1].material) ||
                    (x + 1 < width && previous[i + 1].material !=
                        world.cells[i + 1].material) ||
                    (y > 0 && previous[i - width].material !=
                        world.cells[i - width].material) ||
                    (y + 1 < height && previous[i + width].material !=
                        world.cells[i + width].material);
                if (!changed) continue;
                // An empty cell removes its renderer and leaves a null slot.
                if (state.material == BlockMaterial.Empty) {
                    if (tiles[i]) Destroy(tiles[i].gameObject);
                    tiles[i] = null; continue;
                }
                if (!tiles[i]) {
                    var pixel = new GameObject("Online terrain " + i);
                    pixel.transform.SetParent(transform, false);
                    pixel.transform.position = new Vector3(x + .5f, y + .5f);
                    tiles[i] = pixel.AddComponent<SpriteRenderer>();
                }
                // Native art evaluates existing neighbours only.
                int edges = (Solid(world, x, y + 1) ? 0 : 1) |
                            (Solid(world, x + 1, y) ? 0 : 2) |
                            (Solid(world, x, y - 1) ? 0 : 4) |
                            (Solid(world, x - 1, y) ? 0 : 8);
                // Edges, damage stage and variant follow the same rules as the clean world
                // builder, so both paths draw a given cell alike.
                float maximum = state.authoredMaxHealth > 0
                    ? state.authoredMaxHealth
                    : BlockMaterials.Health(state.material);
                int stage = maximum <= 0 ? 0 : Mathf.Clamp(
                    Mathf.FloorToInt((1 - state.health / maximum) * 3),
                    0, 2);
                tiles[i].sprite = WorldVisuals.Tile(state.material,
                    stage, false, x * 13 + y * 7 & 3, edges);
                tiles[i].color = state.hasAuthoredTint
                    ? state.authoredTint : Color.white;
            }
            // The drawn cells become the baseline for the next full world's change test.
            previous = world.cells;
            ApplyReceivedLiquid(world);
            // Actor sync: every actor in the snapshot gets a view, a changed contentId rebuilds
            // the view from scratch, and ids missing from the snapshot are destroyed afterwards.
            var aliveIds = new HashSet<uint>();
            foreach (var state in snapshot.actors) {
                aliveIds.Add(state.id);
                if (!actors.TryGetValue(state.id, out var view)) {
                    view = CreateActor(state); actors.Add(state.id, view);
                } else if (view.contentId != state.contentId) {
                    Destroy(view.root);
                    view = CreateActor(state); actors[state.id] = view;
                }
                // from is taken from where the actor is drawn now, not from the previous target,
                // so a correction starts from what is on screen.
                view.from = view.root.transform.position;
                view.to = state.position;
                view.velocity = state.velocity;
                view.received = Time.realtimeSinceStartupAsDouble;
                view.seat = state.seat;
                // ApplyOnlineExtras runs after this and sets visibility again, also hiding actors
                // that a server sprite draws.
                view.root.SetActive(state.alive);
                if (view.hero) {
                    // Replica aim is displayed, not simulated.
                    view.hero.SetAim(state.aim);
                    view.hero.SetMotion(state.velocity,
                        Mathf.Abs(state.velocity.y) < .1f,
                        state.facing, false, false);
                }
                // The portal body cycles through frames 0..3 every 0.12 s: at Time.time = 1.0, 1.0
                // / 0.12 = 8.33 and 8 % 4 gives frame 0.
                if (view.portal && PortalMonsterCatalog060.TryKind(
                    state.contentId, out var portalKind))
                {
                    view.portal.sprite = PortalMonsterSprite060.Body(
                        portalKind, 0,
                        (int)(Time.time / .12f) % 4);
                    view.portal.flipX = state.facing < 0;
                }
                // A facing of 0 is shown as facing right (1).
                if (view.native) view.native.Show(
                    Mathf.Abs(state.velocity.x) > .15f ? "run" : "idle",
                    state.facing == 0 ? 1 : state.facing, state.aim, true, -1);
            }
            foreach (var obsolete in actors.Keys
                .Where(id => !aliveIds.Contains(id)).ToArray())
            {
                Destroy(actors[obsolete].root); actors.Remove(obsolete);
            }
            // Each debris body is built once per id. Later snapshots only move and rotate it, so
            // offsets, materials and tints from later snapshots are not redrawn for an existing
            // id.
            var dynamicIds = new HashSet<string>();
            foreach (var debris in world.debris ??
                Array.Empty<DebrisState>())
            {
                string id = "d" + debris.id;
                dynamicIds.Add(id);
                if (!worldObjects.TryGetValue(id, out var body)) {
                    body = new GameObject("Online debris " + debris.id);
                    body.transform.SetParent(transform, false);
                    worldObjects.Add(id, body);
                    for (int i = 0; i < debris.offsets.Length; i++) {
                        var piece = new GameObject("Debris tile");
                        piece.transform.SetParent(body.transform, false);
                        piece.transform.localPosition = debris.offsets[i];
                        var renderer =
                            piece.AddComponent<SpriteRenderer>();
                        renderer.sprite = WorldVisuals.Tile(
                            debris.materials[i], 0, false, 0, 0);
                        renderer.sortingOrder = 2;
                        // Tints are optional, and a shorter tint array leaves the remaining pixels
                        // at the renderer's default colour.
                        if (debris.tints != null &&
                            i < debris.tints.Length)
                            renderer.color = debris.tints[i];
                    }
                }
                body.transform.position = debris.position;
                body.transform.rotation = Quaternion.Euler(0, 0,
                    debris.rotation);
            }
            foreach (var barrel in world.barrels ??
                Array.Empty<BarrelState>())
            {
                string id = "b" + barrel.id;
                dynamicIds.Add(id);
                if (!worldObjects.TryGetValue(id, out var body)) {
                    body = new GameObject("Online barrel " + barrel.id);
                    body.transform.SetParent(transform, false);
                    body.AddComponent<SpriteRenderer>().sortingOrder = 4;
                    worldObjects.Add(id, body);
                }
                // The barrel sprite is reassigned every snapshot, so its armed state always
                // follows the server.
                body.GetComponent<SpriteRenderer>().sprite =
                    WorldVisuals.Barrel(barrel.armed);
                body.transform.position = barrel.position;
                body.transform.rotation = Quaternion.Euler(0, 0,
                    barrel.rotation);
            }
            foreach (var obsolete in worldObjects.Keys
                .Where(id => !dynamicIds.Contains(id)).ToArray())
            { Destroy(worldObjects[obsolete]); worldObjects.Remove(obsolete); }
            ApplyOnlineExtras(snapshot);
        }

        /// <summary>
        /// Builds an actor's root at its reported position and attaches one presenter, chosen by
        /// contentId: a hero when it starts with "H", then a portal-monster sprite, then a native
        /// body-and-weapon visual. An unknown or empty id, or a hero that fails to attach, leaves
        /// only the empty root, which still moves but draws nothing.
        /// </summary>
        ActorView CreateActor(OnlineActorState state)
        {
            var root = new GameObject("Online actor " + state.id);
            root.transform.SetParent(transform, false);
            root.transform.position = state.position;
            var view = new ActorView {
                root = root, contentId = state.contentId, seat = state.seat,
                from = state.position, to = state.position
            };
            if (!string.IsNullOrEmpty(state.contentId) &&
                state.contentId.StartsWith("H", StringComparison.Ordinal))
                view.hero = HeroSpritePresenter.TryAttach(root.transform,
                    state.contentId, out _);
            else if (PortalMonsterCatalog060.TryKind(state.contentId,
                out var kind))
            {
                view.portal = root.AddComponent<SpriteRenderer>();
                view.portal.sortingOrder = 6;
                view.portal.sprite = PortalMonsterSprite060.Body(kind, 0, 0);
            }
            else if (AlphaActorRegistry.TryGet(state.contentId,
                out var definition))
            {
                var body = new GameObject("Native body");
                body.transform.SetParent(root.transform, false);
                var bodyRenderer = body.AddComponent<SpriteRenderer>();
                bodyRenderer.sortingOrder = 6;
                var weapon = new GameObject("Native weapon");
                weapon.transform.SetParent(root.transform, false);
                var weaponRenderer = weapon.AddComponent<SpriteRenderer>();
                weaponRenderer.sortingOrder = 7;
                view.native = root.AddComponent<AlphaActorVisual>();
                view.native.Initialize(definition, bodyRenderer,
                    weaponRenderer);
            }
            return view;
        }

        /// <summary>
        /// Compares material, health, authored maximum health and both tint fields; requiresSupport
        /// is not compared.
        /// </summary>
        static bool Same(CellState a, CellState b) =>
            a.material == b.material && a.health == b.health &&
            a.authoredMaxHealth == b.authoredMaxHealth &&
            a.hasAuthoredTint == b.hasAuthoredTint &&
            a.authoredTint == b.authoredTint;

        /// <summary>
        /// Bounds-checked solidity test on the snapshot being applied; out-of-range neighbours
        /// count as empty.
        /// </summary>
        static bool Solid(WorldSnapshot world, int x, int y) =>
            x >= 0 && x < world.width && y >= 0 && y < world.height &&
            world.cells[y * world.width + x].material != BlockMaterial.Empty;

        /// <summary>
        /// Runs for every snapshot and does nothing while the level is unchanged. On a new level it
        /// requires a full world and then drops every mirror, actor view and cached server sprite,
        /// so nothing from the previous level survives. Throwing here stops ApplyOnlineExtras
        /// before any other state changes.
        /// </summary>
        void ResetOnlineVisualEpoch(OnlineRoomSnapshot snapshot)
        {
            if (snapshot.level == onlineVisualEpoch) return;
            if (snapshot.world == null)
                throw new InvalidDataException(
                    "Full attempt baseline required");
            foreach (var mirror in onlineMirrors.Values)
                if (mirror.renderer) Destroy(mirror.renderer.gameObject);
            onlineMirrors.Clear();
            foreach (var view in actors.Values)
                if (view.root) Destroy(view.root);
            actors.Clear();
            CloseOnlineExtras();
            onlineSpritePixels = 0;
            onlineHud = null;
            onlineVisualEpoch = snapshot.level;
        }

        /// <summary>
        /// Presents the parts both full and delta snapshots carry: server sprite definitions,
        /// mirrored visuals and actor positions, all placed through histories driven by a single
        /// position stamp. Then it records the snapshot for the HUD and re-aims the cameras. A
        /// change of room or generation needs a full world and restarts every history.
        /// </summary>
        void ApplyOnlineExtras(OnlineRoomSnapshot snapshot)
        {
            // The room comparison starts only after the first snapshot, so the first presentation
            // is never treated as a change.
            if (presentationContext060 &&
                (presentationRoom060 != snapshot.roomId ||
                 presentationGeneration060 != snapshot.generation)) {
                if (snapshot.world == null) throw new
                    InvalidDataException("Room presentation FULL required");
                foreach (var row in actors.Values) row.history.Reset();
                foreach (var row in onlineMirrors.Values) row.history.Reset();
                // Setting the epoch to 0 makes ResetOnlineVisualEpoch below rebuild for any
                // nonzero level.
                onlineVisualEpoch = 0;
            }
            presentationContext060 = true;
            presentationRoom060 = snapshot.roomId;
            presentationGeneration060 = snapshot.generation;
            ResetOnlineVisualEpoch(snapshot);
            foreach (var definition in snapshot.spriteDefinitions ??
                Array.Empty<OnlineSpriteDefinition>())
            {
                // First valid opaque declaration remains resident.
                if (!onlineSprites.ContainsKey(definition.key) &&
                    onlineSprites.Count < 1024 && definition.width >= 1 &&
                    definition.height >= 1 && definition.width <= 1024 &&
                    definition.height <= 1024 && definition.ppu > 0f &&
                    definition.ppu <= 256f && definition.png != null &&
                    definition.png.Length <= 174_764 &&
                    onlineSpritePixels + (long)definition.width *
                        definition.height <= 16_777_216) {
                    // A 2×2 placeholder is enough, because LoadImage resizes it. The decoded size
                    // must still equal the declared one.
                    var texture = new Texture2D(2, 2,
                        TextureFormat.RGBA32, false);
                    texture.filterMode = FilterMode.Point;
                    texture.wrapMode = TextureWrapMode.Clamp;
                    try {
                        // Base64 or decode errors go to the catch below, which destroys the
                        // texture. The definition is then skipped silently and the snapshot is
                        // still applied.
                        if (!ImageConversion.LoadImage(texture,
                            Convert.FromBase64String(definition.png)) ||
                            texture.width != definition.width ||
                            texture.height != definition.height) {
                            Destroy(texture);
                            continue;
                        }
                        var sprite = Sprite.Create(texture,
                            new Rect(0, 0, texture.width, texture.height),
                            new Vector2(definition.pivotX,
                                        definition.pivotY),
                            definition.ppu);
                        onlineSprites.Add(definition.key,
                            new SpriteAsset { texture = texture,
                                              sprite = sprite });
                        // The pixel total only grows for accepted sprites, which keeps later
                        // definitions under the 16,777,216-pixel cap.
                        onlineSpritePixels += texture.width * texture.height;
                    } catch (Exception) { Destroy(texture); }
                }
            }
            double now = Time.realtimeSinceStartupAsDouble;
            // The server tick is turned into seconds at 60 ticks per second, so tick 300 gives
            // 5.0. The decision is shared by every mirror and actor below.
            var positionDecision =
                presentationStamp060.Observe(
                    snapshot.actors, snapshot.visuals,
                    new Syvotix.Online.Client.PositionEpoch060(
                        snapshot.roomId, snapshot.generation,
                        snapshot.level, 0, true),
                    snapshot.tick / 60d,
                    now);
            // Lookup of actor states by id, used to tag linked visuals with the actor's life and
            // alive state. ToDictionary throws on a duplicate actor id.
            var states = (snapshot.actors ?? Array.Empty<OnlineActorState>())
                .ToDictionary(actor => actor.id);
            var seen = new HashSet<uint>();
            var promotedActors = new HashSet<uint>();
            // Only visuals whose sprite key is cached are shown. Others are left out of seen, so
            // an existing mirror for them is destroyed below.
            foreach (var visual in snapshot.visuals ??
                Array.Empty<OnlineVisualState>())
                if (onlineSprites.TryGetValue(visual.spriteKey, out var asset))
                {
                    seen.Add(visual.id);
                    if (!onlineMirrors.TryGetValue(visual.id,
                        out var mirror)) {
                        var root = new GameObject("Server sprite " +
                            visual.id);
                        root.transform.SetParent(transform, false);
                        root.transform.position = visual.position;
                        mirror = new MirroredSprite {
                            renderer = root.AddComponent<SpriteRenderer>()
                        };
                        onlineMirrors.Add(visual.id, mirror);
                    }
                    mirror.from = mirror.renderer.transform.position;
                    mirror.to = visual.position;
                    mirror.received = now;
                    // A mirror that starts showing another actor or sprite key loses its history,
                    // so it snaps instead of sliding from the old object's path.
                    if (mirror.actorId != visual.actorId ||
                        mirror.spriteKey != visual.spriteKey)
                        mirror.history.Reset();
                    mirror.actorId = visual.actorId;
                    mirror.spriteKey = visual.spriteKey;
                    states.TryGetValue(visual.actorId, out var linked);
                    bool sampleAccepted = !positionDecision.Repeated ||
                        mirror.history.Count == 0;
                    // A repeated stamp adds a sample only to an empty history, so every new mirror
                    // gets a first position. A visual with no linked actor is tagged life 0 and
                    // alive.
                    if (sampleAccepted)
                        mirror.history.Add(
                            new Syvotix.Online.Client.PositionEpoch060(
                                snapshot.roomId, snapshot.generation,
                                snapshot.level,
                                linked?.life ?? 0, linked?.alive != false),
                            positionDecision.RemoteTime,
                            positionDecision.Arrival,
                            new Syvotix.Online.Client.Position060(
                                visual.position.x, visual.position.y,
                                visual.position.z));
                    // When the history reports that the new sample snapped, the renderer jumps
                    // straight to the received position instead of waiting for the next frame's
                    // sample.
                    if (sampleAccepted && mirror.history.LastAddSnapped)
                        mirror.renderer.transform.position =
                            visual.position;
                    mirror.renderer.sprite = asset.sprite;
                    mirror.renderer.flipX = visual.flipX;
                    mirror.renderer.flipY = visual.flipY;
                    mirror.renderer.color = visual.color;
                    mirror.renderer.sortingOrder = visual.order;
                    // Empty/default preserves the old Sprite's sorting layer;
                    // any retained accepted layer value applies.
                    if (!string.IsNullOrEmpty(visual.layer))
                        mirror.renderer.sortingLayerName = visual.layer;
                    mirror.renderer.transform.localScale = visual.scale;
                    mirror.renderer.transform.rotation =
                        Quaternion.Euler(0, 0, visual.angle);
                    // A nonzero linked ID hides only that actor's own mirror.
                    if (visual.actorId != 0)
                        promotedActors.Add(visual.actorId);
                }
            // Mirrors whose id was not seen in this snapshot are destroyed with their objects.
            foreach (var obsolete in onlineMirrors.Keys.Where(
                id => !seen.Contains(id)).ToArray()) {
                Destroy(onlineMirrors[obsolete].renderer.gameObject);
                onlineMirrors.Remove(obsolete);
            }
            var activeActors = new HashSet<uint>();
            // Runs for every snapshot, including deltas, so actor targets and histories update
            // without a full world.
            foreach (var state in snapshot.actors ??
                Array.Empty<OnlineActorState>())
            {
                activeActors.Add(state.id);
                if (!actors.TryGetValue(state.id, out var view))
                {
                    view = CreateActor(state); actors.Add(state.id, view);
                }
                // A content change rebuilds the view, including one that was just created for an
                // id not seen before.
                if (view.contentId != state.contentId)
                {
                    Destroy(view.root);
                    view = CreateActor(state); actors[state.id] = view;
                }
                view.from = view.root.transform.position;
                view.to = state.position;
                view.velocity = state.velocity;
                view.seat = state.seat;
                view.received = now;
                // One authoritative stamp drives both presentation feeds.
                bool actorSampleAccepted = !positionDecision.Repeated ||
                    view.history.Count == 0;
                // Same repeat rule as for mirrors. Actor samples are flat (z = 0) and carry the
                // actor's own life and alive state.
                if (actorSampleAccepted)
                    view.history.Add(
                        new Syvotix.Online.Client.PositionEpoch060(
                            snapshot.roomId, snapshot.generation,
                            snapshot.level, state.life, state.alive),
                        positionDecision.RemoteTime,
                        positionDecision.Arrival,
                        new Syvotix.Online.Client.Position060(
                            state.position.x, state.position.y, 0));
                if (actorSampleAccepted && view.history.LastAddSnapped)
                    view.root.transform.position = state.position;
                // An actor is visible only while alive and while no server sprite is linked to it,
                // so a linked actor is drawn once, by its mirror.
                view.root.SetActive(state.alive &&
                    !promotedActors.Contains(state.id));
            }
            foreach (var obsolete in actors.Keys
                .Where(id => !activeActors.Contains(id)).ToArray()) {
                Destroy(actors[obsolete].root); actors.Remove(obsolete);
            }
            // Storing the snapshot before following the cameras lets FollowOnlineCameras read this
            // snapshot's seats.
            onlineHud = snapshot;
            FollowOnlineCameras();
        }

        /// <summary>
        /// Places every mirror that has samples at its history's position for now and keeps the
        /// history's age, lag and stale flags. Mirrors with an empty history keep their current
        /// transform.
        /// </summary>
        void TickOnlineExtras(double now)
        {
            foreach (var view in onlineMirrors.Values)
                if (view.history.Count > 0) {
                    var fixedHistory = view.history.Sample(now);
                    view.renderer.transform.position = new Vector3(
                        (float)fixedHistory.Position.X,
                        (float)fixedHistory.Position.Y,
                        (float)fixedHistory.Position.Z);
                    view.stateAge = fixedHistory.StateAge;
                    view.sourceLag = fixedHistory.SourceLag;
                    view.stale = fixedHistory.Stale;
                }
        }

        /// <summary>
        /// Per-frame placement of actor roots from their histories, then of mirrors, then the
        /// cameras. Cameras go last so they frame positions already moved this frame.
        /// </summary>
        void TickOnlinePresentation(double now)
        {
            foreach (var view in actors.Values)
                if (view.history.Count > 0) {
                    var fixedHistory = view.history.Sample(now);
                    view.root.transform.position = new Vector3(
                        (float)fixedHistory.Position.X,
                        (float)fixedHistory.Position.Y,
                        (float)fixedHistory.Position.Z);
                    view.stateAge = fixedHistory.StateAge;
                    view.sourceLag = fixedHistory.SourceLag;
                    view.stale = fixedHistory.Stale;
                }
            TickOnlineExtras(now);
            FollowOnlineCameras();
        }

        /// <summary>
        /// Destroys every cached sprite and texture and empties the cache. The pixel counter is
        /// reset by the caller, not here.
        /// </summary>
        void CloseOnlineExtras()
        {
            foreach (var asset in onlineSprites.Values) {
                if (asset.sprite) Destroy(asset.sprite);
                if (asset.texture) Destroy(asset.texture);
            }
            onlineSprites.Clear();
        }

        /// <summary>
        /// The owned HUD takes over completely when a seat plan exists. Otherwise one box lists
        /// level, mode, rescue and kill counts plus a line for each welcomed seat, and a button
        /// closes the view.
        /// </summary>
        void OnGUI()
        {
            if (DrawOwnedClientHud()) return;
            if (onlineHud == null || welcome == null) return;
            if (!onlineFont)
                onlineFont = Resources.Load<Font>("SyvotixFonts/NotoSans-Regular");
            var style = new GUIStyle(GUI.skin.box)
            { font = onlineFont, fontSize = 16, alignment = TextAnchor.UpperLeft };
            string text = onlineHud.levelId + " · " + onlineHud.mode +
                " · спасено " + onlineHud.rescued + " · противники " +
                onlineHud.kills;
            // Only HUD rows for seats this connection was welcomed with are listed; health and
            // super charges come from the matching actor, or 0 when none is found.
            foreach (var row in onlineHud.hud ?? Array.Empty<OnlineActorHud>())
                if (welcome.seats.Contains((ushort)row.seat)) {
                    var owner = onlineHud.actors?.FirstOrDefault(
                        actor => actor.id == row.actorId);
                    text += "\nИгрок " + (row.seat + 1) + ": HP " +
                        (owner?.health ?? 0).ToString("0") + " · " +
                        row.materials + " материалов · " +
                        row.parts + " деталей · " + row.coins + " монет";
                    text += " · оружие " + row.primaryRemaining + "/" +
                        row.primaryCapacity + " · супер " +
                        (owner?.superCharges ?? 0);
                    if (row.secondaryEquipped)
                        text += " · дополнительное " + row.secondaryMagazine +
                            "/" + row.secondaryReserve;
                    if (row.superActive)
                        text += " · способность " +
                            row.superRemaining.ToString("0.0") + " с";
                }
            if (onlineHud.won) text += "\nМиссия завершена";
            else if (onlineHud.defeat) text += "\nКоманда погибла";
            else if (!string.IsNullOrEmpty(onlineHud.status))
                text += "\n" + onlineHud.status;
            GUI.Box(new Rect(12, 12, Mathf.Min(Screen.width - 24, 1100), 140),
                text, style);
            // The return button closes the whole view, which stops the socket and restores the
            // scene.
            if (GUI.Button(new Rect(Screen.width - 152,
                Screen.height - 52, 140, 40), "Вернуться"))
                Close();
        }

        /// <summary>
        /// Clean mode only reads and sends clean inputs. Otherwise positions are sampled first, and
        /// input is sent either by the owned loop or, without a seat plan, once for every welcomed
        /// seat while connected.
        /// </summary>
        void Update()
        {
            if (cleanAdmission060 != null)
            {
                TickCleanInputs060();
                return;
            }
            TickOnlinePresentation(Time.realtimeSinceStartupAsDouble);
            // TickOwnedClientInputs returns true whenever a seat plan exists, even while
            // disconnected, so the per-seat loop below only serves views without one.
            if (!TickOwnedClientInputs() && feed && feed.Connected &&
                welcome != null)
            {
                // Here the input slot is the index into welcome.seats. Mouse aim is measured from
                // the first actor holding that seat, and with no such actor the direction is left
                // unset.
                for (int slot = 0; slot < welcome.seats.Length; slot++)
                {
                    HeroInput input = MvpInput.Read(slot);
                    if (input.MouseAim)
                    {
                        var actor = actors.Values.FirstOrDefault(a =>
                            a.seat == welcome.seats[slot]);
                        if (actor != null)
                            input.AimDirection = FreeAim.Normalize(
                                PrototypeHeroController.PointerWorld(view,
                                    input.PointerPosition) -
                                (Vector2)actor.root.transform.position, 1);
                        input.MouseAim = false;
                    }
                    feed.SendInput(slot, input);
                }
            }
        }

        /// <summary>
        /// Stops the socket first, then deactivates the object so Update and OnGUI stop at once,
        /// since Destroy only takes effect at the end of the frame.
        /// </summary>
        public void Close()
        {
            if (feed)
            {
                var socket = feed.GetComponent<CrossPlatformSocket>();
                if (socket) socket.Stop();
            }
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        /// <summary>
        /// Frees clean assets, the water mesh and the sprite cache, then reactivates the suspended
        /// scene roots. Time scale is put back only for views without a seat plan.
        /// </summary>
        void OnDestroy()
        {
            CloseCleanAssets060();
            CloseReceivedLiquid();
            CloseOnlineExtras();
            if (suspended)
            {
                foreach (var root in suspendedRoots)
                    if (root) root.SetActive(true);
                if (ownedSeats == null)
                    Time.timeScale = previousTimeScale;
            }
        }
        /// <summary>
        /// Rebuilds one water mesh from the liquid geometry of a full world, with one quad per
        /// patch. The object is created on first use and only hidden when no patches remain.
        /// </summary>
        void ApplyReceivedLiquid(WorldSnapshot world)
        {
            var ownPatches = Syvotix.Online.Client
                .OnlineClientLiquidGeometry.Read(world);
            if (ownPatches.Length == 0) {
                if (receivedWater) receivedWater.SetActive(false);
                return;
            }
            if (!receivedWater) {
                receivedWater = new GameObject("Authoritative water pixels; no local physics");
                receivedWater.transform.SetParent(transform, false);
                // 32-bit indices let the mesh pass 65535 vertices, which 16384 or more patches
                // would need.
                receivedWaterMesh = new Mesh { name = "One received water mesh for all owned cameras", indexFormat = UnityEngine.Rendering.IndexFormat.UInt32 };
                receivedWater.AddComponent<MeshFilter>().sharedMesh = receivedWaterMesh;
                var renderer = receivedWater.AddComponent<MeshRenderer>();
                renderer.sortingOrder = 2;
                receivedWaterPixels = new Texture2D(16, 16, TextureFormat.RGBA32, false)
                { name = "Own received water16px" };
                receivedWaterPixels.filterMode = FilterMode.Point;
                receivedWaterPixels.wrapMode = TextureWrapMode.Clamp;
                var pixels = new Color32[256];
                // Same colour table as the clean liquid texture: row 15, the top row, is the
                // surface colour and lower rows are a slightly darker blue.
                for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) pixels[y * 16 + x] = y == 15
                    ? new Color32(128, 205, 215, 220)
                    : new Color32(42, (byte)(105 + y), (byte)(134 + y), 180);
                receivedWaterPixels.SetPixels32(pixels);
                receivedWaterPixels.Apply(false, true);
                // The built-in sprite shader draws the mesh with the texture and the per-vertex
                // colours below.
                receivedWaterMaterial = new Material(Shader.Find("Sprites/Default"))
                { name = "Passive authoritative water", mainTexture = receivedWaterPixels };
                renderer.sharedMaterial = receivedWaterMaterial;
            }
            receivedWater.SetActive(true);
            var vertices = new List<Vector3>(ownPatches.Length * 4);
            var uvs = new List<Vector2>(ownPatches.Length * 4);
            var colors = new List<Color>(ownPatches.Length * 4);
            var triangles = new List<int>(ownPatches.Length * 6);
            // Each patch is one cell wide and patch.Height tall, from patch.Y up, laid out as
            // bottom-left, bottom-right, top-right, top-left.
            foreach (var patch in ownPatches) {
                int basis = vertices.Count;
                vertices.Add(new Vector3(patch.X, patch.Y, -.02f));
                vertices.Add(new Vector3(patch.X + 1, patch.Y, -.02f));
                vertices.Add(new Vector3(patch.X + 1, patch.Y + patch.Height, -.02f));
                vertices.Add(new Vector3(patch.X, patch.Y + patch.Height, -.02f));
                // The vertical texture coordinate runs up to patch.Height, matching the quad's
                // height.
                uvs.Add(Vector2.zero); uvs.Add(Vector2.right);
                uvs.Add(new Vector2(1, patch.Height));
                uvs.Add(new Vector2(0, patch.Height));
                // Surface patches keep the texture's own colours, and others are tinted paler and
                // slightly more transparent.
                for (int v = 0; v < 4; v++)
                    colors.Add(patch.Surface ? Color.white : new Color(.75f, .84f, .87f, .9f));
                // The two triangles (0, 2, 1) and (0, 3, 2) cover the quad with the same winding.
                triangles.Add(basis); triangles.Add(basis + 2);
                triangles.Add(basis + 1);
                triangles.Add(basis); triangles.Add(basis + 3);
                triangles.Add(basis + 2);
            }
            // Clearing first lets the vertex count shrink without old triangles pointing past the
            // new vertex list.
            receivedWaterMesh.Clear(); receivedWaterMesh.SetVertices(vertices);
            receivedWaterMesh.SetUVs(0, uvs); receivedWaterMesh.SetColors(colors);
            receivedWaterMesh.SetTriangles(triangles, 0);
            receivedWaterMesh.RecalculateBounds();
        }

        /// <summary>
        /// Destroys the water object and the mesh, material and texture created for it.
        /// </summary>
        void CloseReceivedLiquid()
        {
            if (receivedWater) Destroy(receivedWater);
            if (receivedWaterMesh) Destroy(receivedWaterMesh);
            if (receivedWaterMaterial) Destroy(receivedWaterMaterial);
            if (receivedWaterPixels) Destroy(receivedWaterPixels);
        }

        /// <summary>
        /// Camera each local slot currently uses for following and pointer aim: its own split
        /// camera while split, otherwise the shared main camera.
        /// </summary>
        readonly Camera[] ownedCameras = new Camera[4];
        /// <summary>
        /// Fixed per-slot cameras from ConfigureOwnedCameras; slot for wire 0 holds the main
        /// camera.
        /// </summary>
        readonly Camera[] ownedSplitCameras = new Camera[4];
        readonly PartyCameraPolicy ownedCameraPolicy =
            new PartyCameraPolicy();
        /// <summary>
        /// Scratch positions of living owned actors, filled in wire order; only the first liveCount
        /// entries are valid each frame.
        /// </summary>
        readonly Vector2[] ownedCameraPositions = new Vector2[4];
        /// <summary>
        /// True while a slot's menu blocks play, either by server state, a pending request, or
        /// because the slot's device is not the local one.
        /// </summary>
        readonly bool[] ownedMenus = new bool[4];
        readonly bool[] ownedControls = new bool[4];
        readonly Vector2[] ownedScroll = new Vector2[4];
        /// <summary>
        /// One personal-intent tracker per local slot, reset whenever the welcome's level changes.
        /// </summary>
        readonly Syvotix.Online.Client.OnlineClientPersonalIntent[]
            ownedPersonal = { new(), new(), new(), new() };
        /// <summary>
        /// Earliest real time at which each slot may send another construction material choice.
        /// </summary>
        readonly double[] ownedMaterialNext = new double[4];

        /// <summary>
        /// Validates the seat plan, device lookup, leave callback, socket address, optional
        /// configuration hash and optional campaign context before creating anything. It then
        /// builds a uniquely named view, stores the owner's callbacks and connects. Any exception
        /// during connection destroys the new object and propagates.
        /// </summary>
        public static PassiveOnlineView OpenOwned(string address,
            string ticket,
            Syvotix.Online.Client.OnlineClientSeatPlan seats,
            Func<int, string> actualDevice,
            Action leave,
            Action<OnlineRoomSnapshot> acceptedFull = null,
            Action<OnlineRoomSnapshot,Syvotix.Online.OnlineAudioEvent>
                acceptedAudio = null, bool arenaMode = false,
            string expectedConfigurationHash = null,
            Syvotix.Online.Client.CampaignExpectedRoster060
                expectedCampaign = null)
        {
            // The seat plan must have a locked roster, and the address must be a socket for the
            // room the plan expects.
            if (seats == null || !seats.RosterLocked ||
                actualDevice == null || leave == null ||
                !Syvotix.Online.Client.OnlineClientContract.IsSocket(
                    address, seats.ExpectedRoomId))
                throw new ArgumentException("Owned admission");
            if (expectedConfigurationHash != null &&
                !Syvotix.Online.TrustedRoomConfiguration.Hash(
                    expectedConfigurationHash))
                throw new ArgumentException(
                    "Expected configuration hash");
            // A campaign is rejected in arena mode and must name the same room, content version
            // and configuration hash as the plan and the expected hash.
            if (expectedCampaign != null &&
                (arenaMode ||
                 expectedCampaign.RoomId !=
                    seats.ExpectedRoomId ||
                 expectedCampaign.ContentVersion !=
                    seats.ExpectedContentVersion ||
                 expectedCampaign.ConfigurationHash !=
                    expectedConfigurationHash))
                throw new ArgumentException(
                    "Expected campaign context");
            const string OwnedPassiveName = "Syvotix" + "050" + "Replica";
            uint sequence = ++clientViewSerial;
            var source = new GameObject(OwnedPassiveName + sequence);
            var view = source.AddComponent<PassiveOnlineView>();
            view.ownedSeats = seats;
            view.ownedDevice = actualDevice;
            view.leaveOwnedRoom = leave;
            view.ownedConfigurationHash = expectedConfigurationHash;
            view.ownedArenaMode = arenaMode;
            view.acceptedOwnedFull = acceptedFull;
            view.acceptedOwnedAudio = acceptedAudio;
            view.expectedCampaign060 = expectedCampaign;
            // A campaign presentation policy exists only when a campaign is expected, built from
            // that campaign's required seat mask.
            view.campaignPresentation060 = expectedCampaign == null
                ? null
                : new Syvotix.Online.Client
                    .CampaignStartPresentationPolicy060(
                        expectedCampaign.RequiredMask);
            // Enter creates the main camera, which ConfigureOwnedCameras reuses for wire 0. The
            // campaign handler is added to Snapshot after ObserveAppliedSnapshot060, so it runs
            // after that handler for each snapshot.
            try {
                view.Enter(address, ticket, seats.ExpectedContentVersion);
                view.ConfigureOwnedCameras();
                if (expectedCampaign != null)
                    view.feed.Snapshot +=
                        view.ApplyCampaignSnapshot060;
                return view;
            } catch {
                UnityEngine.Object.Destroy(source);
                throw;
            }
        }

        /// <summary>
        /// Gives each owned wire index a camera and viewport, with wire 0 reusing the main camera
        /// and holding the only AudioListener. Cameras are stored by the logical local slot, which
        /// may differ from the wire index.
        /// </summary>
        void ConfigureOwnedCameras()
        {
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int logical = ownedSeats.LocalSlotForWireIndex(wire);
                var camera = wire == 0 ? view : NewOwnedCamera(wire);
                if (wire == 0 &&
                    !camera.GetComponent<AudioListener>())
                    camera.gameObject.AddComponent<AudioListener>();
                camera.GetComponent<MvpPixelCamera>()
                    .SetViewport(OwnedViewport(wire, ownedSeats.Count));
                ownedCameras[logical] = ownedSplitCameras[logical] =
                    camera;
            }
        }

        /// <summary>
        /// Creates an extra camera that copies the main camera's size, background and position.
        /// Split mode enables it later.
        /// </summary>
        Camera NewOwnedCamera(int index)
        {
            var source = new GameObject(
                "Owned online pixel camera " + index);
            source.transform.SetParent(transform, false);
            // Do not give a non-root camera the predecessor's AudioListener.
            // There is still exactly one listener for this process, on local
            // slot 0's camera.
            var camera = source.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = view.orthographicSize;
            camera.backgroundColor = view.backgroundColor;
            camera.transform.position = view.transform.position;
            source.AddComponent<MvpPixelCamera>();
            return camera;
        }

        /// <summary>
        /// Viewport rectangle for one of count panes, as defined by OnlineClientViewports.
        /// </summary>
        static Rect OwnedViewport(int index, int count)
            => Syvotix.Online.Client.OnlineClientViewports
                .Camera(index, count);

        /// <summary>
        /// The fallback status written here shows in every owned pane until another status replaces
        /// it.
        /// </summary>
        void NotifyOwnedFull(OnlineRoomSnapshot snapshot)
        {
            // Presentation failures/support mismatch/silent mode must not
            // become authoritative Reset/disconnect failures.
            try { acceptedOwnedFull?.Invoke(snapshot); }
            catch (Exception) {
                ownedAudioStatus =
                    "Музыка недоступна локально; авторитетный мир принят";
            }
        }

        /// <summary>
        /// Passes an accepted audio event to the owner only for owned views, once admitted, with a
        /// HUD snapshot at the welcomed level and no full world pending. A failing callback only
        /// changes ownedAudioStatus.
        /// </summary>
        void ForwardOwnedAudio(
            Syvotix.Online.OnlineAudioEvent value)
        {
            if (ownedSeats == null || welcome == null ||
                onlineHud == null || feed.ClientWorldPending ||
                onlineHud.level != welcome.level) return;
            try { acceptedOwnedAudio?.Invoke(onlineHud, value); }
            catch (Exception) {
                ownedAudioStatus =
                    "Звук недоступен локально; сетевой бой продолжается";
            }
        }

        /// <summary>
        /// Lets the owner replace or clear the extra status line shown in every owned pane.
        /// </summary>
        public void SetOwnedAudioStatus(string value)
        {
            ownedAudioStatus = value;
        }

        /// <summary>
        /// Without a seat plan, the main camera follows the first welcomed seat's actor. With one,
        /// living owned actors are collected, PartyCameraPolicy decides whether to split, and the
        /// cameras either follow their own seat each or share the main camera framed around every
        /// living owned actor.
        /// </summary>
        void FollowOnlineCameras()
        {
            if (welcome == null) return;
            if (ownedSeats == null)
            {
                if (view && welcome.seats.Length > 0)
                    FollowOnlineCamera(view, welcome.seats[0]);
                return;
            }
            // Only seats whose server row is alive and whose view exists count, so liveCount can
            // be lower than the seat count.
            int liveCount = 0;
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int slot = ownedSeats.LocalSlotForWireIndex(wire);
                var row = onlineHud?.actors?.FirstOrDefault(actor =>
                    actor.seat == ownedSeats.ServerSeat(slot) && actor.alive);
                if (row != null && actors.TryGetValue(row.id, out var view)
                    && view.root)
                    ownedCameraPositions[liveCount++] =
                        (Vector2)view.root.transform.position;
            }
            float defaultZoom = 7.9804688f;
            // Splitting needs more than one owned seat. The policy receives the default size times
            // the screen aspect (never below 0.1) as a second extent, with unscaled time.
            bool split = ownedSeats.Count > 1 && ownedCameraPolicy.Resolve(
                PartyCameraPolicy.Selection, ownedArenaMode,
                ownedCameraPositions, liveCount, defaultZoom *
                    Mathf.Max(.1f, (float)Screen.width /
                        Mathf.Max(1, Screen.height)),
                defaultZoom, Time.unscaledTimeAsDouble);
            ownedSplitActive = split;
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int slot = ownedSeats.LocalSlotForWireIndex(wire);
                var camera = ownedSplitCameras[slot];
                if (!camera) continue;
                // Wire 0's camera stays enabled in both modes. The others render only while split,
                // and their viewport falls back to full screen otherwise.
                bool enabled = wire == 0 || split;
                camera.enabled = enabled;
                var pixel = camera.GetComponent<MvpPixelCamera>();
                pixel.enabled = enabled;
                pixel.SetViewport(split
                    ? OwnedViewport(wire, ownedSeats.Count)
                    : new Rect(0, 0, 1, 1));
                // Unsplit slots point at the main camera, so pointer aim for every slot is
                // measured through the camera that is actually drawing.
                ownedCameras[slot] = split ? camera : view;
                if (!split) continue;
                camera.orthographicSize = defaultZoom;
                FollowOnlineCamera(camera,
                    ownedSeats.ServerSeat(slot));
            }
            // The shared camera frames the bounding box of living owned actors. With aspect 16/9,
            // actors 30 units apart horizontally need 15 / 1.78 + 2 ≈ 10.4; the result is clamped
            // between the default size and 14.
            if (!split && liveCount > 0)
            {
                float minX = ownedCameraPositions[0].x;
                float maxX = minX;
                float minY = ownedCameraPositions[0].y;
                float maxY = minY;
                for (int index = 1; index < liveCount; index++)
                {
                    minX = Mathf.Min(minX, ownedCameraPositions[index].x);
                    maxX = Mathf.Max(maxX, ownedCameraPositions[index].x);
                    minY = Mathf.Min(minY, ownedCameraPositions[index].y);
                    maxY = Mathf.Max(maxY, ownedCameraPositions[index].y);
                }
                float aspect = Mathf.Max(.1f, view.aspect);
                float desired = Mathf.Clamp(Mathf.Max(
                    (maxY - minY) * .5f + 3, (maxX - minX) * .5f / aspect
                        + 2), defaultZoom, 14);
                // The size eases toward the target at a rate of 1 - e^(-4·dt), about 6.5% per
                // frame at 60 fps, independent of time scale. The centre sits two units above the
                // box centre.
                view.orthographicSize = Mathf.Lerp(view.orthographicSize,
                    desired, 1 - Mathf.Exp(-4 * Time.unscaledDeltaTime));
                view.transform.position = MvpPixelCamera.SnapPosition(
                    new Vector3((minX + maxX) * .5f,
                        (minY + maxY) * .5f + 2, -10));
            }
        }

        /// <summary>
        /// Follows the first actor view reporting that seat, two units above it; with none, the
        /// camera stays put.
        /// </summary>
        void FollowOnlineCamera(Camera camera, int seat)
        {
            var row = actors.Values.FirstOrDefault(actor =>
                actor.seat == seat);
            if (row == null || !row.root) return;
            var position = row.root.transform.position;
            camera.transform.position = MvpPixelCamera.SnapPosition(
                new Vector3(position.x, position.y + 2, -10));
        }

        /// <summary>
        /// Owned per-frame input. Returns false only without a seat plan; otherwise true, even when
        /// nothing is sent because the feed or plan is disconnected, there is no welcome, or a full
        /// world is pending. Each owned wire gets its slot's camera, the server's personal state
        /// and local input, turns pause and respawn presses into personal commands, and sends
        /// movement while the clock runs.
        /// </summary>
        bool TickOwnedClientInputs()
        {
            if (ownedSeats == null) return false;
            if (!feed || !feed.Connected || !ownedSeats.Connected ||
                welcome == null || feed.ClientWorldPending) return true;
            // A new level clears every intent tracker, so requests from the previous level cannot
            // be resent.
            if (ownedPersonalEpoch != welcome.level)
            {
                foreach (var intent in ownedPersonal) intent.Reset();
                ownedPersonalEpoch = welcome.level;
            }
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int slot = ownedSeats.LocalSlotForWireIndex(wire);
                var camera = ownedCameras[slot];
                if (!camera) continue;
                var authority = onlineHud?.actors?.FirstOrDefault(
                    actor => actor.seat == ownedSeats.ServerSeat(slot));
                // A slot counts as local only when the plan's device for it equals the device
                // currently reported for it.
                bool localKeyboard = ownedSeats.Device(slot) ==
                    ownedDevice(slot);
                var personal = onlineHud?.personal?.FirstOrDefault(
                    view => view.seat == ownedSeats.ServerSeat(slot));
                if (personal != null)
                {
                    var intent = ownedPersonal[slot];
                    intent.Observe(personal.menuOpen, personal.alive,
                        personal.respawnPending);
                    // A slot whose device is not local keeps asking for its menu open and never
                    // sends live input.
                    if (!localKeyboard) intent.RequestOpen(true);
                    HeroInput localInput = localKeyboard
                        ? MvpInput.Read(slot) : new HeroInput();
                    Syvotix.Online.PersonalAction personalAction;
                    // Pause toggles the intent against the server-reported menu state, and the
                    // press is swallowed so it does not also act in the game.
                    if (localInput.PausePressed)
                    {
                        intent.Toggle(personal.menuOpen);
                        MvpInput.SuppressPlayerActionsThisFrame(slot);
                        localInput = new HeroInput();
                    }
                    if (personal.menuOpen && !personal.alive &&
                        personal.respawnPending &&
                        localInput.InteractPressed)
                    {
                        intent.RequestRespawn(true, false, true);
                        MvpInput.SuppressPlayerActionsThisFrame(slot);
                        localInput = new HeroInput();
                    }
                    // The tracker decides, with real time and the server state, whether a command
                    // is due; it is sent on the wire index, not the local slot.
                    if (intent.TryCommand(
                        Time.realtimeSinceStartupAsDouble,
                        personal.menuOpen, personal.alive,
                        personal.respawnPending, out personalAction))
                        feed.SendOwnedPersonal(wire, personalAction);
                    ownedMenus[slot] = intent.BlocksInput(personal.menuOpen)
                        || intent.Pending || !localKeyboard;
                    if (ownedMenus[slot] || !localKeyboard ||
                        !personal.alive)
                        localInput = new HeroInput();
                    else if (localInput.MouseAim)
                    {
                        // Clicks over on-screen controls do not fire or use the super, but the aim
                        // is still updated from the pointer.
                        if (OwnedPointerOverControls(
                            localInput.PointerPosition))
                        {
                            localInput.FireHeld = false;
                            localInput.SuperPressed = false;
                        }
                        if (authority != null &&
                            actors.TryGetValue(authority.id,
                                out var localActor))
                            localInput.AimDirection =
                                FreeAim.Normalize(PrototypeHeroController
                                    .PointerWorld(camera,
                                        localInput.PointerPosition) -
                                    (Vector2)localActor.root.transform.position, 1);
                        localInput.MouseAim = false;
                    }
                    // Input is sent every frame while the feed clock runs, blank when the menu
                    // blocks it or the seat is dead.
                    if (feed.ClockRunning) feed.SendInput(wire, localInput);
                }
            }
            return true;
        }

        /// <summary>
        /// Tells whether a screen-space pointer lies over owned GUI: the leave button, an open menu
        /// pane, or an open construction bar. The rectangles repeat those drawn in
        /// DrawOwnedClientHud and DrawOwnedConstruction.
        /// </summary>
        bool OwnedPointerOverControls(Vector2 screenPointer)
        {
            // Screen coordinates start at the bottom, GUI ones at the top: with Screen.height
            // 1080, pointer y 30 becomes 1050.
            var uiPoint = new Vector2(screenPointer.x,
                Screen.height - screenPointer.y);
            // Same rectangle as the leave button drawn without touch controls.
            if (new Rect(Screen.width - 188, Screen.height - 42,
                176, 30).Contains(uiPoint)) return true;
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int slot = ownedSeats.LocalSlotForWireIndex(wire);
                var pane = Syvotix.Online.Client.OnlineClientViewports
                    .GuiPane(OwnedViewport(wire, ownedSeats.Count),
                        Screen.width, Screen.height);
                if (ownedMenus[slot] && pane.Contains(uiPoint)) return true;
                var material = onlineHud?.construction?.FirstOrDefault(
                    state => state.seat == ownedSeats.ServerSeat(slot));
                if (material?.open == true)
                {
                    // Same rectangle DrawOwnedConstruction uses when the slot is not the touch
                    // slot.
                    if (new Rect(pane.x + 6, pane.yMax - 115,
                        pane.width - 12, 64)
                        .Contains(uiPoint)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the primary keyboard slot and reports it only when it is a touch slot within 0..3
        /// whose planned device is present and equals the current device.
        /// </summary>
        bool OwnedTouchSlot(out int slot)
        {
            slot = MvpInput.KeyboardSlotForRole(
                LocalKeyboardRole.Primary);
            return slot >= 0 && slot < 4 && MvpInput.IsTouchSlot(slot) &&
                ownedSeats != null && ownedDevice != null &&
                ownedSeats.Device(slot) != null &&
                ownedSeats.Device(slot) == ownedDevice(slot);
        }

        /// <summary>
        /// Touch controls appear only for a connected, running, fully loaded game with the touch
        /// slot's seat alive, no menu open or pending, and the level still being played.
        /// </summary>
        void DrawOwnedTouchControls()
        {
            if (!OwnedTouchSlot(out int slot) || !feed ||
                !feed.Connected || !feed.ClockRunning ||
                feed.ClientWorldPending || !ownedSeats.Connected ||
                onlineHud == null || welcome == null) return;
            var personal = onlineHud.personal?.FirstOrDefault(
                row => row.seat == ownedSeats.ServerSeat(slot));
            if (personal == null || !personal.alive ||
                personal.menuOpen || ownedMenus[slot] ||
                ownedPersonal[slot].Pending ||
                !onlineHud.playing || onlineHud.won ||
                onlineHud.defeat) return;
            MvpInput.DrawTouchControls();
        }

        /// <summary>
        /// Draws the owned HUD and returns true whenever a seat plan exists, so OnGUI skips its own
        /// box. Before the first snapshot and welcome it shows only a waiting message and a cancel
        /// button. Afterwards each wire's pane gets a status box, a bottom status line, the
        /// construction bar and, when blocked, a personal menu. The GUI matrix and depth are set
        /// for this and put back at the end.
        /// </summary>
        bool DrawOwnedClientHud()
        {
            if (ownedSeats == null) return false;
            if (onlineHud == null || welcome == null)
            {
                GUI.Box(new Rect(12, 12, Screen.width - 24, 55),
                    "Получаем авторитетный мир; локальная физика отключена.");
                if (GUI.Button(new Rect(12, 74, 200, 30), "Отменить подключение"))
                    leaveOwnedRoom?.Invoke();
                return true;
            }
            // Matrix and depth are saved and restored so other GUI code drawing in the same frame
            // keeps its own settings.
            var oldMatrix = GUI.matrix;
            int oldDepth = GUI.depth;
            GUI.matrix = Matrix4x4.identity;
            GUI.depth = -20;
            if (!onlineFont)
                onlineFont = Resources.Load<Font>("SyvotixFonts/NotoSans-Regular");
            var label = new GUIStyle(GUI.skin.box)
            { font = onlineFont, fontSize = 13,
              alignment = TextAnchor.UpperLeft, wordWrap = true };
            // Empty background spanning the dashed divider. Each child UI
            // uses its own clipped group rather than a full-screen overlay.
            if (ownedSeats.Count == 3 && ownedSplitActive)
            {
                var oldColor = GUI.color;
                GUI.color = new Color(.035f, .05f, .075f);
                GUI.DrawTexture(new Rect(Screen.width*.5f,Screen.height*.5f,
                    Screen.width*.5f,Screen.height*.5f), Texture2D.whiteTexture);
                GUI.color = oldColor;
            }
            for (int wire = 0; wire < ownedSeats.Count; wire++)
            {
                int slot = ownedSeats.LocalSlotForWireIndex(wire);
                var pane = Syvotix.Online.Client.OnlineClientViewports
                    .GuiPane(OwnedViewport(wire, ownedSeats.Count),
                        Screen.width, Screen.height);
                int seat = ownedSeats.ServerSeat(slot);
                var actor = onlineHud.actors?.FirstOrDefault(a => a.seat == seat);
                var row = onlineHud.hud?.FirstOrDefault(h => h.seat == seat);
                var personal = onlineHud.personal?.FirstOrDefault(
                    view => view.seat == seat);
                // Pane text is built from the server rows for this slot's seat; any missing row
                // simply leaves its lines out.
                string text = "P" + (slot + 1) + " · место " + (seat + 1) +
                    " · " + onlineHud.levelId + (actor == null ? "\nСервер ещё не сообщил персонажа"
                        : "\n" + actor.contentId + " · HP " + actor.health.ToString("0") +
                            " · супер " + actor.superCharges);
                if (row != null) text += "\nМатериалы " + row.materials + " · детали " +
                    row.parts + " · монеты " + row.coins +
                    "\nОружие " + row.primaryRemaining + "/" + row.primaryCapacity;
                if (row?.secondaryEquipped == true)
                    text += " · подобранное " + row.secondaryMagazine +
                        "/" + row.secondaryReserve;
                if (row?.primaryCooldown > 0)
                    text += " · перезарядка " + row.primaryCooldown.ToString("0.0") + " с";
                if (row?.superActive == true)
                    text += " · супер " + row.superRemaining.ToString("0.0") + " с";
                var equipment = actor == null ? null
                    : onlineHud.equipment?.FirstOrDefault(
                        item => item.occupantId == actor.id);
                if (equipment != null)
                    text += "\nТранспорт " + equipment.catalogId +
                        " · HP " + equipment.health.ToString("0") +
                        " · топливо " + equipment.fuel.ToString("0") +
                        " · боезапас " + equipment.ammo;
                if (personal?.shieldRemaining > 0)
                    text += "\nЩит сервера " + personal.shieldRemaining.ToString("0.0") + " с";
                if (personal?.alive == false)
                    text += personal.respawnPending
                        ? "\nСервер разрешил запрос возрождения через меню"
                        : "\nПогиб; ожидание серверного восстановления";
                if (feed.ClientWorldPending)
                    text += "\nПереход: ждём полный мир сервера, управление приостановлено";
                if (onlineHud.missingVisualAssets > 0)
                    text += "\nНеполная графика сервера: отсутствуют " +
                        onlineHud.missingVisualAssets + " ассетов";
                if (!String.IsNullOrEmpty(ownedAudioStatus))
                    text += "\n" + ownedAudioStatus;
                GUI.Box(new Rect(pane.x + 6, pane.y + 6,
                    pane.width - 12, 112), text, label);
                // Campaign waiting text wins over win, defeat and server status.
                string status = CampaignWaitingStatus060
                    ?? (onlineHud.won ? "Миссия завершена сервером"
                        : onlineHud.defeat ? "Команда погибла"
                        : onlineHud.status);
                if (!String.IsNullOrEmpty(status))
                    GUI.Box(new Rect(pane.x + 6, pane.yMax - 45,
                        pane.width - 12, 36), status, label);
                // The construction bar is hidden while the slot's menu is open.
                DrawOwnedConstruction(slot, wire, pane, label);
                if (ownedMenus[slot])
                {
                    // Anchor immediately at the split. Height bounds the
                    // controls safely inside each three-seat divider pane.
                    var menuPane = new Rect(pane.x + 12, pane.y +
                            Mathf.Min(126, pane.height * .35f),
                            pane.width - 24, Mathf.Max(64,
                                Mathf.Min(250, pane.height * .6f)));
                    // The menu is clipped into its own group and area, so its scroll view never
                    // spills into another pane.
                    GUI.BeginGroup(menuPane);
                    GUILayout.BeginArea(new Rect(0, 0, menuPane.width,
                        menuPane.height));
                    ownedScroll[slot] = GUILayout.BeginScrollView(
                        ownedScroll[slot]);
                    GUILayout.Label("P" + (slot + 1) +
                        " · персональное меню; остальные игроки продолжают бой",
                        label);
                    GUILayout.Label(personal != null && personal.menuOpen
                        ? "Открытие подтверждено сервером"
                        : "Ждём серверного подтверждения; щит не начисляется клиентом",
                        label);
                    GUILayout.Label("Пауза: закрыть своё меню · Использовать: запросить разрешённое возрождение погибшего", label);
                    // Buttons that act for this seat are enabled only for a local device; the
                    // leave button below stays usable.
                    bool localKeyboard = ownedSeats.Device(slot) == ownedDevice(slot);
                    bool old = GUI.enabled;
                    GUI.enabled = old && localKeyboard;
                    if (GUILayout.Button(localKeyboard ? "Возобновить управление"
                        : "Своё устройство отключено"))
                    {
                        ownedPersonal[slot].RequestOpen(false);
                        MvpInput.SuppressPlayerActionsThisFrame(slot);
                    }
                    // The respawn button follows the same server conditions as the keyboard
                    // respawn path.
                    GUI.enabled = old && localKeyboard && personal != null &&
                        personal.menuOpen && !personal.alive &&
                        personal.respawnPending;
                    if (GUILayout.Button("Запросить разрешённое сервером возрождение"))
                    {
                        ownedPersonal[slot].RequestRespawn(personal.menuOpen,
                            personal.alive, personal.respawnPending);
                        MvpInput.SuppressPlayerActionsThisFrame(slot);
                    }
                    GUI.enabled = old;
                    if (GUILayout.Button("Управление")) ownedControls[slot] = !ownedControls[slot];
                    if (ownedControls[slot])
                        GUILayout.Label("Движение / прыжок / основное / подобранное / ближнее / супер / использовать / бросить / стройка — ваши сохранённые bindings.", label);
                    if (GUILayout.Button("Выйти из комнаты · вся локальная группа"))
                        leaveOwnedRoom?.Invoke();
                    GUILayout.EndScrollView(); GUILayout.EndArea(); GUI.EndGroup();
                }
            }
            DrawOwnedTouchControls();
            // The leave button moves above the touch controls when a touch slot is active;
            // otherwise it sits at the bottom right, where OwnedPointerOverControls expects it.
            if (GUI.Button(OwnedTouchSlot(out var _)
                ? new Rect(12,MvpInput.TouchGameplayTop-44,176,30)
                : new Rect(Screen.width-188,Screen.height-42,176,30),
                "Выйти из комнаты"))
                leaveOwnedRoom?.Invoke();
            GUI.matrix = oldMatrix;
            GUI.depth = oldDepth;
            return true;
        }

        /// <summary>
        /// Draws the three-material construction bar for a slot whose server state reports it open.
        /// Clicking a material sends its index on the wire index, at most once every 0.15 s, and
        /// only while the clock runs, the world is loaded and the slot's device is local. A label
        /// shows the selected material, its cost and whether the server allows placement.
        /// </summary>
        void DrawOwnedConstruction(int slot, int wire, Rect pane,
            GUIStyle label)
        {
            var state = onlineHud.construction?.FirstOrDefault(row =>
                row.seat == ownedSeats.ServerSeat(slot));
            if (state == null || !state.open || ownedMenus[slot]) return;
            // The touch slot's bar sits above the touch controls; the others sit near the bottom
            // of their pane.
            float top = OwnedTouchSlot(out var touchSlot) &&
                touchSlot == slot
                ? MvpInput.TouchGameplayTop - 118
                : pane.yMax - 115;
            var controls = new Rect(pane.x + 6, top, pane.width - 12, 64);
            GUI.Box(controls, "");
            var materials = new[] { BlockMaterial.Sand,
                BlockMaterial.Stone, BlockMaterial.Ice };
            for (byte index = 0; index < 3; index++)
            {
                var cell = new Rect(controls.x + 4 + index * 34, controls.y + 4, 30, 30);
                // Edges 0b1111 draw the tile with all four sides exposed.
                var sprite = WorldVisuals.Tile(materials[index], 0, false, 0, 0b1111);
                var coordinates = sprite.textureRect;
                if (index == state.materialIndex)
                {
                    var oldColor = GUI.color; GUI.color = new Color(.2f,.7f,.55f);
                    GUI.DrawTexture(cell, Texture2D.whiteTexture); GUI.color = oldColor;
                }
                // Texture coordinates are the sprite's pixel rectangle divided by the atlas size,
                // so only that tile is drawn.
                GUI.DrawTextureWithTexCoords(cell, sprite.texture, new Rect(
                    coordinates.x / sprite.texture.width,
                    coordinates.y / sprite.texture.height,
                    coordinates.width / sprite.texture.width,
                    coordinates.height / sprite.texture.height));
                bool enabled = GUI.enabled;
                // GUI.enabled is restored after each button so the other buttons keep their own
                // enable state.
                GUI.enabled = enabled && feed.ClockRunning &&
                    !feed.ClientWorldPending &&
                    ownedSeats.Device(slot) == ownedDevice(slot) &&
                    Time.realtimeSinceStartupAsDouble >= ownedMaterialNext[slot];
                if (GUI.Button(cell, new GUIContent("", materials[index].ToString()),
                    GUIStyle.none))
                {
                    // Setting the next allowed time before sending throttles repeated clicks on
                    // the same or another material.
                    ownedMaterialNext[slot] = Time.realtimeSinceStartupAsDouble + .15;
                    feed.SendConstruction(wire, index);
                    MvpInput.SuppressPlayerActionsThisFrame(slot);
                }
                GUI.enabled = enabled;
            }
            GUI.Label(new Rect(controls.x+110,controls.y+3,
                Math.Max(20,controls.width-114),57),
                materials[state.materialIndex] + " · " +
                state.cost + " материалов\n" +
                (state.canPlace ? "Сервер: можно поставить"
                 : "Сервер: место или запас не подходят") +
                "\nСупер: материал · огонь/использовать: поставить", label);
        }

        /// <summary>
        /// State for applying portal-monster snapshots through an external descriptor. The lease
        /// counts descriptor changes, and the applied fields record which descriptor, lease, tick
        /// and inventory digest were last applied, so later snapshots can be ordered against them.
        /// </summary>
        OnlinePortalSelectedDescriptor060 portalReadonlyDescriptor060;
        long portalReadonlyLease060;
        long portalReadonlyAppliedLease060;
        OnlinePortalSelectedDescriptor060 portalReadonlyApplied060;
        string portalReadonlyDigest060;
        uint portalReadonlyTick060;
        readonly Dictionary<uint,OnlinePortalActorReadonly060>
            portalReadonlyRows060 = new();
        /// <summary>
        /// Each assignment bumps the lease, so any plan prepared under the old descriptor fails the
        /// lease check. Once the lease reaches long.MaxValue, assignments clear the descriptor
        /// instead of wrapping the counter.
        /// </summary>
        internal OnlinePortalSelectedDescriptor060
            PortalReadonlyDescriptor060 {
            get => portalReadonlyDescriptor060;
            set { if (portalReadonlyLease060 == long.MaxValue) {
                    portalReadonlyDescriptor060=null;
                    return; }
                portalReadonlyLease060++;
                portalReadonlyDescriptor060=value; }
        }
        internal string PortalReadonlyInventoryDigest060 =>
            portalReadonlyDigest060;
        /// <summary>
        /// Returns a clone of the stored action, so callers cannot change the stored row.
        /// </summary>
        internal Syvotix.Progression.PortalMonsterActionState060
            ReadPortalReadonlyAction060(uint id) =>
            portalReadonlyRows060.TryGetValue(id,out var row)
                ? row.Action.Clone() : null;
        internal string ReadPortalReadonlyOwner060(uint id) =>
            portalReadonlyRows060.TryGetValue(id,out var row)
                ? row.OwnerId : null;
        /// <summary>
        /// Applies a snapshot for the current portal descriptor. Full snapshots may start a new
        /// descriptor, while deltas are accepted only when the same descriptor and lease were
        /// already applied. The adapter prepares a plan, and the commit callback rechecks
        /// everything, since the descriptor can change between preparation and commit. It returns
        /// false without applying on any mismatch.
        /// </summary>
        internal bool TryApplyPortalReadonly060(
            OnlineRoomSnapshot snapshot,
            OnlinePortalInventoryReadonly060 inventory)
        {
            var descriptor = PortalReadonlyDescriptor060;
            long lease = portalReadonlyLease060;
            // A delta without a world is accepted only on top of the exact descriptor and lease
            // already applied.
            if (snapshot == null ||
                (snapshot.world == null &&
                (!ReferenceEquals(portalReadonlyApplied060,descriptor) ||
                 portalReadonlyAppliedLease060!=lease)) ||
                !OnlinePortalReadonlyAdapter060.TryPrepare(
                    snapshot, inventory, descriptor, out var plan))
                return false;
            return plan.Apply((accepted,rows)=>{
                if (!descriptor.Current()) return false;
                // Within one descriptor, ticks must not go backwards, compared modulo 2^32: a new
                // tick 5 after a stored 4294967294 gives (int)7, which counts as newer. An equal
                // tick must carry the same inventory digest.
                if (lease!=portalReadonlyLease060||
                    !ReferenceEquals(descriptor,
                        PortalReadonlyDescriptor060)||
                    !descriptor.MatchLocal(accepted)||
                    (ReferenceEquals(portalReadonlyApplied060,
                        descriptor) && (unchecked((int)(accepted.tick -
                        portalReadonlyTick060))<0 ||
                        (accepted.tick==portalReadonlyTick060 &&
                         plan.InventorySha256!=
                             portalReadonlyDigest060))))
                    return false;
                Apply(accepted);
                // For deltas, Apply has already re-sampled positions; this also sets each known
                // actor's target and velocity from the accepted rows.
                if (accepted.world==null)
                    foreach (var actor in accepted.actors)
                        if (actors.TryGetValue(actor.id,out var view)) {
                            view.to = actor.position;
                            view.velocity = actor.velocity;
                        }
                // Readonly rows are replaced as a whole, and portal sprites are set to the row's
                // phase and aim direction.
                portalReadonlyRows060.Clear();
                foreach (var row in rows)
                {
                    portalReadonlyRows060.Add(row.ActorId, row.Copy());
                    if (actors.TryGetValue(row.ActorId,out var view) &&
                        view.portal &&
                        PortalMonsterCatalog060.TryKind(
                            row.Action.CatalogId,out var kind))
                    {
                        view.portal.sprite =
                            PortalMonsterSprite060.Body(kind,
                                row.Action.Phase,0);
                        view.portal.flipX =
                            row.Action.LockedAim.x < 0;
                    }
                }
                // Recorded only after a successful commit, so the next delta is ordered against
                // this tick and digest.
                portalReadonlyApplied060 = descriptor;
                portalReadonlyAppliedLease060 = lease;
                portalReadonlyTick060 = accepted.tick;
                portalReadonlyDigest060 = plan.InventorySha256;
                return true;
            });
        }
        /// <summary>
        /// Clearing the descriptor through its setter bumps the lease, and forgetting the applied
        /// state makes every following delta be refused until a new full snapshot is applied.
        /// </summary>
        internal void RevokePortalReadonly060()
        {
            PortalReadonlyDescriptor060=null;
            portalReadonlyApplied060=null;
            portalReadonlyAppliedLease060=0;
        }
    }
}
