using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Syvotix.Online;
using Syvotix.Progression;
using Syvotix.ServerResults;
using UnityEngine;
using Xunit;

namespace Syvotix.Tests
{
    /// <summary>
    /// The dedicated room (J12) through DedicatedRoomBootstrap, against the account/backend
    /// stand-in (stubs/AccountServer) run as a child process.
    /// </summary>
    public sealed class OnlineTests : EngineTest
    {
        const string Key = "online-tests-internal-key-0123456789abcdef";
        readonly Guid Room = Guid.NewGuid();
        readonly int apiPort = FreePort(), roomPort = FreePort();
        readonly Process server;
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromSeconds(10) };
        readonly string content;

        public OnlineTests()
        {
            content = (string)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "SyvotixOnlineContent.json")))["contentVersion"];
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "AccountServer.dll"), "--urls", "http://127.0.0.1:" + apiPort,
                "--room", Room.ToString("D"), "--generation", "1", "--content", content, "--internal-key", Key })
                start.ArgumentList.Add(arg);
            server = Process.Start(start);
            var until = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                try { http.GetAsync(Api("/api/profile")).Wait(); break; }
                catch (AggregateException) when (DateTime.UtcNow < until) { Thread.Sleep(100); }
                catch (AggregateException) { server.Kill(); throw; }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (string name in new[] { "SYVOTIX_ONLINE_ORIGIN", "SYVOTIX_ROOM_MODE", "SYVOTIX_ROOM_ID", "SYVOTIX_ROOM_GENERATION", "SYVOTIX_INTERNAL_API", "SYVOTIX_INTERNAL_KEY", "SYVOTIX_ROOM_PORT" })
                Environment.SetEnvironmentVariable(name, null);
            NativeEnvironment("SYVOTIX_DPAPI_DIR", "", 1);
            try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
            http.Dispose();
            // The room's results root is fixed by the game (DedicatedCompletionLifetime.CreateProduction).
            string results = Path.Combine("/data/results", Room.ToString("D"));
            if (Directory.Exists(results)) Directory.Delete(results, true);
        }

        // The DPAPI stand-in (stubs/Dpapi) is native code: it reads the process environment, which
        // Environment.SetEnvironmentVariable does not change off Windows.
        [System.Runtime.InteropServices.DllImport("libc", EntryPoint = "setenv")] static extern int NativeEnvironment(string name, string value, int overwrite);

        static int FreePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return port; }
        string Api(string path) => "http://127.0.0.1:" + apiPort + path;

        /// <summary>Starts the room as the player does: batch mode, the room environment, the startup methods.</summary>
        PrototypeGameSession StartRoom()
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_ID", Room.ToString("D"));
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_GENERATION", "1");
            Environment.SetEnvironmentVariable("SYVOTIX_INTERNAL_API", Api("/"));
            Environment.SetEnvironmentVariable("SYVOTIX_INTERNAL_KEY", Key);
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_PORT", roomPort.ToString());
            PlayerLoopHost.Initialize(new[] { "Syvotix", "-batchmode" }, dataPath, true);
            var session = Start();
            Frames(1);
            Assert.False(PlayerLoopHost.QuitRequested);
            Assert.True(UnityEngine.Object.FindFirstObjectByType<DedicatedWebSocketHost>().RuntimeListenerReady060);
            return session;
        }

        /// <summary>Runs room frames until the task ends (the room's main thread is this test's thread).</summary>
        static T Pump<T>(Task<T> task, double seconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!task.IsCompleted && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(2); }
            Assert.True(task.IsCompleted, "room did not answer in time");
            return task.Result;
        }

        /// <summary>A client at the room's socket with the ticket (by default a new guest's), the room pumped meanwhile.</summary>
        ClientWebSocket Admit(string ticket = null) => Pump(Task.Run(async () =>
        {
            ticket ??= await Ticket();
            var socket = new ClientWebSocket();
            await socket.ConnectAsync(new Uri("ws://127.0.0.1:" + roomPort + "/room"), CancellationToken.None);
            await socket.SendAsync(Encoding.UTF8.GetBytes("{\"ticket\":\"" + ticket + "\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
            return socket;
        }));

        static async Task<byte[]> Receive(ClientWebSocket socket)
        {
            var buffer = new byte[1 << 20]; int used = 0;
            WebSocketReceiveResult result;
            do { result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, used, buffer.Length - used), CancellationToken.None); used += result.Count; }
            while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);
            return result.MessageType == WebSocketMessageType.Close ? null : buffer.Take(used).ToArray();
        }

        /// <summary>The CSRF token of this test client's auth flow.</summary>
        async Task<string> Csrf()
        {
            var flow = new HttpRequestMessage(HttpMethod.Get, Api("/api/auth/flow"));
            flow.Headers.Add("X-Syvotix-Client", "1");
            return (string)JsonNode.Parse(await (await http.SendAsync(flow)).Content.ReadAsStringAsync())["csrfToken"];
        }

        async Task<string> Ticket()
        {
            var guest = new HttpRequestMessage(HttpMethod.Post, Api("/api/auth/guest")) { Content = new StringContent("{\"nickname\":null}", Encoding.UTF8, "application/json") };
            guest.Headers.Add("X-Syvotix-CSRF", await Csrf());
            guest.Headers.Add("X-Syvotix-Operation", Guid.NewGuid().ToString("D"));
            Assert.True((await http.SendAsync(guest)).IsSuccessStatusCode);
            var reply = await http.PostAsync(Api("/api/rooms/" + Room.ToString("D") + "/tickets"),
                new StringContent("{\"protocol\":2,\"slots\":1,\"contentVersion\":\"" + content + "\"}", Encoding.UTF8, "application/json"));
            return (string)JsonNode.Parse(await reply.Content.ReadAsStringAsync())["ticket"];
        }

        [Fact]
        public void Room_AdmitsTicketedClient_SendsWelcomeAndSnapshots_AndMovesItsHeroByInput()
        {
            StartRoom();
            var socket = Admit();
            byte[] welcomePacket = Pump(Receive(socket));
            Assert.Equal((byte)NetworkProtocol.Packet.Welcome, welcomePacket[0]);
            var welcome = JsonUtility.FromJson<OnlineWelcome>(Encoding.UTF8.GetString(welcomePacket, 1, welcomePacket.Length - 1));
            Assert.Equal(Room.ToString(), welcome.roomId);
            Assert.Equal(content, welcome.contentVersion);
            ushort seat = Assert.Single(welcome.seats);

            // Walk left: one 70-byte input a tick, while full snapshots report the seat's hero.
            var snapshots = new SnapshotReceiver();
            var positions = new List<float>();
            uint sequence = 0;
            var until = DateTime.UtcNow.AddSeconds(15);
            while (positions.Count < 2 && DateTime.UtcNow < until)
            {
                byte[] packet = Pump(Receive(socket));
                Assert.NotNull(packet);
                if (packet[0] == (byte)OnlineBarrierKind.Current && snapshots.Add(packet, 0, out byte[] frame))
                {
                    OnlineRoomSnapshot state = OnlineSnapshotWireCodec.Decode(frame, true);
                    positions.Add(state.actors.Single(a => a.seat == seat).position.x);
                }
                var input = new OnlineInput
                {
                    Room = Room, Generation = 1, Level = welcome.level, Life = welcome.lives[0], Seat = seat, Sequence = ++sequence,
                    Tick = welcome.tick + sequence, Move = -1, AimX = -1, ConnectionEpoch = welcome.connectionEpoch, MappingEpoch = welcome.mappingEpoch
                };
                Pump(socket.SendAsync(OnlineInputCodec.Encode(input), WebSocketMessageType.Binary, true, CancellationToken.None).ContinueWith(_ => true));
            }
            Assert.Equal(2, positions.Count);
            Assert.True(positions[1] < positions[0] - 0.5f, "the hero did not follow its seat's input: " + string.Join(", ", positions));
            Assert.Equal(WebSocketState.Open, socket.State);
        }

        /// <summary>The room started; its first client is welcomed, plays a few frames and leaves.</summary>
        void StartRoomWhoseFirstClientLeft()
        {
            var session = StartRoom();
            var first = Admit();
            Assert.Equal((byte)NetworkProtocol.Packet.Welcome, Pump(Receive(first))[0]);
            PlayerLoopHost.RunFrames(3);
            Pump(first.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ContinueWith(_ => true));
            Until(() => session.OnlineRoster.ConnectedSeats == 0, "the first client's departure");
        }

        // A departed seat is no lost controller: the level plays on when another client joins.
        [Fact]
        public void Room_KeepsPlaying_WhenASecondClientJoinsAfterTheFirstLeft()
        {
            StartRoomWhoseFirstClientLeft();
            var second = Admit();
            var snapshots = new SnapshotReceiver();
            for (int seen = 0; seen < 5;)
            {
                byte[] packet = Pump(Receive(second));
                Assert.NotNull(packet);
                if (packet[0] == (byte)OnlineBarrierKind.Current && snapshots.Add(packet, 0, out byte[] frame))
                { seen++; Assert.True(OnlineSnapshotWireCodec.Decode(frame, true).playing, "the level stopped playing after the first client left"); }
            }
        }

        // A departed holder's seat is free again once the input gate lets its reservation expire.
        [Fact]
        public void Room_GivesAnotherUserTheSeatOfAHolderWhoLeft()
        {
            StartRoomWhoseFirstClientLeft();
            PlayerLoopHost.RunFrame(31f); // the room's frame clock passes the seat's 30 s reservation
            Assert.Equal(0, Assert.Single(Join().Welcome.seats));
        }

        // A dedicated co-op room holds extraction until every connected seat's hero stands in the exit.
        [Fact]
        public void Room_HoldsCoopExtraction_UntilEverySeatArrives()
        {
            var session = StartRoom();
            Join(); Join();
            PlayerLoopHost.RunFrames(3);
            // The level's story, rescues and enemies are settled directly; then seat 0 waits in the exit alone.
            var heroes = PrototypeActor.All.OfType<PrototypeHeroController>().OrderBy(h => h.PlayerIndex).ToArray();
            var story = UnityEngine.Object.FindFirstObjectByType<AlphaStoryRuntime>();
            heroes[0].Body.position = story.Episode.Beats.Single(b => b.Trigger == "UseSwitch").Feet + Vector2.up * 0.61f;
            Assert.True(story.TryInteract(heroes[0]));
            for (int point = 0; point < session.Layout.RescuePoints.Count; point++) session.CompletePortalRescue(point);
            foreach (var enemy in PrototypeActor.All.OfType<PrototypeEnemy>().ToArray()) enemy.TakeDamage(1e6f);
            heroes[0].Body.position = session.Layout.Exit;
            PlayerLoopHost.RunFrames(150);
            Assert.True(story.Complete && heroes[0].Alive);
            Assert.Equal(0, session.Run.LevelIndex);
            heroes[1].Body.position = session.Layout.Exit;
            PlayerLoopHost.RunFrames(10);
            Assert.Equal(1, session.Run.LevelIndex);
        }

        // An arena room: two clients take seats; a seat's shot fells the other seat's hero (every seat is its own side), which
        // comes back after three seconds; with no time limit, the round ends when both have left, and posts one arena result.
        [Fact]
        public void ArenaRoom_AdmitsTwoClients_AndPostsAnArenaResult()
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_MODE", "arena");
            var logged = new List<string>();
            var sink = UnityEngine.Debug.Sink;
            UnityEngine.Debug.Sink = (type, text) => { lock (logged) logged.Add(text); sink(type, text); };
            try
            {
                var session = StartRoom();
                var clients = new[] { Join(), Join() };
                Assert.Equal(2, session.OnlineRoster.ConnectedSeats);
                PlayerLoopHost.RunFrame(1.1f); // past the heroes' spawn protection
                var target = Hero(1);
                target.Body.position = Hero(0).Body.position + Vector2.right * 1.5f;
                for (uint sequence = 1; sequence <= 10 && target.Alive; sequence++) Send(clients[0], sequence, 0, OnlineButtons.FireHeld);
                Assert.False(target.Alive, "seat 0's shot did not fell seat 1's hero");
                for (int frame = 0; frame < 20; frame++) PlayerLoopHost.RunFrame(0.25f);
                Assert.NotNull(Hero(1));
                bool Posted() { lock (logged) return logged.Any(line => line.StartsWith("SYVOTIX_RESULT_COMMITTED") && line.Contains(" mode=arena ")); }
                Assert.False(Posted(), "the round has no time limit");
                foreach (var client in clients) Pump(client.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ContinueWith(_ => true));
                var until = DateTime.UtcNow.AddSeconds(30);
                while (!Posted() && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(0.25f); Thread.Sleep(1); }
                Assert.True(Posted(), "no arena result was committed");
            }
            finally { UnityEngine.Debug.Sink = sink; }
        }

        [Fact]
        public void Room_RefusesATicketTheBackendDidNotIssue()
        {
            StartRoom();
            var socket = Admit("never-issued-ticket");
            Task<byte[]> first = Receive(socket);
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!first.IsCompleted && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(2); }
            Assert.True(first.IsFaulted || first.Result == null, "a refused ticket must not be welcomed");
        }

        [Fact]
        public void ClientIdentity_GetsAGuestProfileFromTheAccountApi()
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ONLINE_ORIGIN", Api(""));
            NativeEnvironment("SYVOTIX_DPAPI_DIR", Directory.CreateDirectory(Path.Combine(dataPath, "dpapi")).FullName, 1);
            var identity = Syvotix.Online.Client.OnlineClientIdentity.EnsureStarted();
            Assert.NotNull(identity);
            Until(() => identity.HasProfile, "guest profile");
            Assert.True(identity.IsGuest);
            Assert.True(Guid.TryParse(identity.ProfileId, out Guid id) && id != Guid.Empty);
        }

        // J11. UploadExplicit and RestoreExplicit stand behind the normal-save capability, which the
        // game grants only through a reviewed registry that ReviewedOrdinarySaveRegistryFactory060
        // leaves null; the exchanges are driven here as the attachment builds them.
        [Fact]
        public void AccountCampaignSave_UploadsAndRestores_AndAStaleUploadIsAConflict()
        {
            var identity = SignInOnAccountScreen("player@example.test");
            var saves = identity.GetComponent<OnlineCampaignSaveUi060>();
            Until(() => saves.IsAuthenticatedNonGuest && saves.Saves != null, "account saves configured");

            // A campaign saved mid-level on this machine, as the pause menu saves it: a gamepad joins (Start) and marks ready (north),
            // and its Start, down and south take the pause menu's save row.
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            session.OpenPlayerLobby(0);
            FrameWith("gamepad/start");
            FrameWith("gamepad/buttonNorth");
            Assert.True(session.ConfirmPlayerLobby());
            session.DeploySelectedMission(0);
            PlayerLoopHost.RunFrames(3);
            foreach (string name in new[] { "gamepad/start", "gamepad/dpad/down", "gamepad/buttonSouth" }) FrameWith(name);
            Assert.Contains("Кампания сохранена", GUIHost.Describe());

            // The signed-in owner's first heroes slot, with the attachment's adapter, transport and checks.
            Guid owner = Guid.Parse(identity.ProfileId);
            var key = new CampaignSaveKey(owner, "heroes", 0);
            var source = new RegularCampaignAccountSource060(identity, owner, identity.AccountContextEpoch060, null, null, content);
            using var adapter = new CampaignSaveHttpAdapter060(identity.Rest.CreateCampaignSaveTransport060(saves), saves,
                AccountCampaignDurableStorage060.Desktop(Path.Combine(dataPath, "evidence", "SyvotixAccount060")), content, "heroes-run-v5", "invaders-full-checkpoint",
                source.WireLabel, source.ValidateWholeSave);
            CampaignAccountExchangeReply Exchange(CampaignSavePending pending)
            {
                Until(() => !identity.Rest.Busy, "idle transport");
                CampaignAccountExchangeReply reply = null;
                Assert.True(adapter.TryBegin(new CampaignAccountExchange(key, saves.SessionEpoch, pending), r => reply = r));
                Until(() => reply != null, "save exchange");
                return reply;
            }
            var local = CampaignLocalSaveBridge.Capture(key, 0, content, "heroes-run-v5", MvpSaveStore.Backend,
                json => source.ValidateWholeSave(key, "heroes-run-v5", json));
            var uploaded = Exchange(new CampaignSavePending(Guid.NewGuid(), local));
            Assert.Equal(CampaignAccountExchangeOutcome.Receipt, uploaded.Outcome);
            Assert.Equal(1, uploaded.Receipt.ResultRevision);

            var restored = Exchange(null);
            Assert.Equal(CampaignAccountExchangeOutcome.Remote, restored.Outcome);
            Assert.Equal((1L, local.Payload), (restored.Remote.Revision, restored.Remote.Payload));
            Assert.True(adapter.VerifyRemote(restored.Remote));

            // Another upload on the same base revision 0 meets the slot at revision 1.
            var stale = Exchange(new CampaignSavePending(Guid.NewGuid(), local));
            Assert.Equal(CampaignAccountExchangeOutcome.Conflict, stale.Outcome);
            Assert.Equal(1, stale.Remote.Revision);
        }

        // ---- The Account screen (ShellScreen.Account), driven by clicks and typed text as the Player does ----

        static void Until(Func<bool> done, string what)
        {
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!done() && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(5); }
            Assert.True(done(), what + ":\n" + GUIHost.Describe());
        }

        string EmailCode(string email)
        {
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("SYVOTIX_EMAIL_CODE " + email + " ", StringComparison.Ordinal)) { }
            return line.Split(' ')[2];
        }

        /// <summary>The client started as the Player starts it, on its Account screen, signed in by e-mail there.</summary>
        Syvotix.Online.Client.OnlineClientIdentity SignInOnAccountScreen(string email)
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ONLINE_ORIGIN", Api(""));
            NativeEnvironment("SYVOTIX_DPAPI_DIR", Directory.CreateDirectory(Path.Combine(dataPath, "dpapi")).FullName, 1);
            Start();
            Click("Аккаунт");
            var identity = UnityEngine.Object.FindFirstObjectByType<Syvotix.Online.Client.OnlineClientIdentity>();
            Until(() => identity.HasProfile && !identity.Busy, "guest profile");
            Click("Почта", true);
            GUIHost.Type(email);
            Click("Получить код для входа");
            Until(() => identity.AwaitingEmailCode, "code request");
            Click("Код из письма", true);
            GUIHost.Type(EmailCode(email));
            Click("Войти по коду");
            // Signed in once the settings sync and the account saves have read the account.
            var sync = identity.GetComponent<Syvotix.Online.Client.OnlineProfileSettingsSync>();
            Until(() => identity.HasProfile && !identity.IsGuest && !identity.Busy && GUIHost.Describe().Contains("Выберите действие со слотом") &&
                new[] { "Настройки сохранены в профиле.", "Настройки профиля загружены." }.Contains(sync.Status), "registered sign-in");
            return identity;
        }

        [Fact]
        public void AccountScreen_SignsInByEmail_AndLogsOut()
        {
            var identity = SignInOnAccountScreen("player@example.test");
            Assert.Contains("player · профиль", GUIHost.Describe());
            // The typed logout: a 204, then the operation read back before the owner is dropped.
            Click("Выйти из аккаунта");
            Until(() => !identity.HasProfile && !identity.Busy, "logout");
            Click("Продолжить гостем");
            Until(() => identity.HasProfile && identity.IsGuest, "a guest after logout");
        }

        [Fact]
        public async Task SettingsSync_SendsAGameChange_RefusesAStaleRevision_AndAppliesTheServerCopy()
        {
            SignInOnAccountScreen("settings@example.test");
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            // This test's own client signs in to the same account, as a second device.
            string csrf = await Csrf();
            async Task<JsonNode> Send(HttpMethod method, string path, string body)
            {
                var request = new HttpRequestMessage(method, Api(path)) { Content = body == null ? null : new StringContent(body, Encoding.UTF8, "application/json") };
                request.Headers.Add("X-Syvotix-CSRF", csrf);
                request.Headers.Add("X-Syvotix-Operation", (string)(body == null ? null : JsonNode.Parse(body)["requestId"]) ?? Guid.NewGuid().ToString("D"));
                return JsonNode.Parse(await (await http.SendAsync(request)).Content.ReadAsStringAsync());
            }
            string challenge = (string)(await Send(HttpMethod.Post, "/api/auth/email/request", "{\"email\":\"settings@example.test\"}"))["original"]["result"]["challengeId"];
            await Send(HttpMethod.Post, "/api/auth/email/verify", "{\"challengeId\":\"" + challenge + "\",\"code\":\"" + EmailCode("settings@example.test") + "\"}");

            // A change made in the game (Settings, Language, English) reaches the stand-in.
            foreach (string row in new[] { "Esc", "Настройки", "Язык", "English", "Esc", "Esc", "Account" }) if (row == "Esc") FrameWith("escape"); else Click(row);
            JsonNode stored = null;
            Until(() => (string)(stored = Send(HttpMethod.Get, "/api/profile/settings", null).Result)["settings"]["language"] == "en", "the change on the stand-in");

            // Another device stores a newer copy; the game's next change (subtitles off) names the old revision and is refused: the
            // Account screen shows the conflict, and the server's copy, once chosen, is applied whole.
            stored["settings"]["language"] = "ru";
            await Send(HttpMethod.Put, "/api/profile/settings", new JsonObject { ["schemaVersion"] = 2, ["requestId"] = Guid.NewGuid().ToString("D"),
                ["expectedRevision"] = (string)stored["revision"], ["settings"] = stored["settings"].DeepClone() }.ToJsonString());
            foreach (string row in new[] { "Esc", "Settings", "Gameplay", "Subtitles: on", "Esc", "Esc", "Account" }) if (row == "Esc") FrameWith("escape"); else Click(row);
            Until(() => GUIHost.Describe().Contains("Profile settings: Настройки на сервере отличаются от локальных."), "the refused stale revision's conflict");
            Click("Use the server's settings");
            Assert.True(session.Russian && session.GameplayRules.Subtitles, "the server's copy was not applied");
            Assert.Contains("Настройки профиля: Настройки профиля загружены.", GUIHost.Describe());
        }

        /// <summary>Consumes a ticket as the room does and names the reservation's user and lease.</summary>
        async Task<ResultParticipant> Participant()
        {
            var consume = new HttpRequestMessage(HttpMethod.Post, Api("/internal/tickets/consume"))
            { Content = new StringContent("{\"ticket\":\"" + await Ticket() + "\",\"roomId\":\"" + Room.ToString("D") + "\",\"generation\":1}", Encoding.UTF8, "application/json") };
            consume.Headers.Add("X-Internal-Key", Key);
            var reservation = JsonNode.Parse(await (await http.SendAsync(consume)).Content.ReadAsStringAsync());
            return new ResultParticipant(Guid.Parse((string)reservation["userId"]), Guid.Parse((string)reservation["leaseId"]));
        }

        [Fact]
        public async Task ResultsOutbox_CommitsTheReceiptForIssuedLeases_AndParksAResultWithAnUnissuedLease()
        {
            var folder = Path.Combine(dataPath, "outbox");
            Directory.CreateDirectory(folder);
            using var outbox = new DurableResultOutbox(folder, 256, 16384, 12, null, null);
            using var transport = PrivateHttpResultTransport.Create(new Uri(Api("/")), Key);
            var result = new RoomResult(Room, Guid.NewGuid(), 1, "coop", content, "R01.01-level-1", "completed", "R01.01",
                new[] { await Participant(), await Participant() });
            outbox.RecordPending(result);
            OutboxRecord record = await outbox.DispatchOneAsync(transport);
            Assert.Equal(OutboxState.Committed, record.State);
            Assert.Equal(2, record.Receipt.ProgressUpdatedUsers);

            outbox.RecordPending(new RoomResult(Room, Guid.NewGuid(), 1, "coop", content, "R01.01-level-2", "completed", "R01.01",
                new[] { await Participant(), new ResultParticipant(Guid.NewGuid(), Guid.NewGuid()) }));
            OutboxRecord refused = await outbox.DispatchOneAsync(transport);
            Assert.Equal(OutboxState.Parked, refused.State);
            Assert.Equal("http_409", refused.Reason);
        }

        /// <summary>A client admitted to a seat, its welcome read and its snapshots drained meanwhile.</summary>
        (ClientWebSocket Socket, OnlineWelcome Welcome) Join()
        {
            var socket = Admit();
            byte[] packet = Pump(Receive(socket));
            Assert.Equal((byte)NetworkProtocol.Packet.Welcome, packet[0]);
            _ = Task.Run(async () => { while (await Receive(socket) != null) { } });
            return (socket, JsonUtility.FromJson<OnlineWelcome>(Encoding.UTF8.GetString(packet, 1, packet.Length - 1)));
        }

        /// <summary>The client's input number <paramref name="sequence"/>, then three room frames.</summary>
        void Send((ClientWebSocket Socket, OnlineWelcome Welcome) client, uint sequence, float move, OnlineButtons buttons = OnlineButtons.None)
        {
            var welcome = client.Welcome;
            var input = new OnlineInput
            {
                Room = Room, Generation = 1, Level = welcome.level, Life = welcome.lives[0], Seat = welcome.seats[0], Sequence = sequence, Tick = welcome.tick + sequence,
                Move = move, Buttons = buttons, ConnectionEpoch = welcome.connectionEpoch, MappingEpoch = welcome.mappingEpoch
            };
            Pump(client.Socket.SendAsync(OnlineInputCodec.Encode(input), WebSocketMessageType.Binary, true, CancellationToken.None).ContinueWith(_ => true));
            PlayerLoopHost.RunFrames(3);
        }

        static PrototypeHeroController Hero(int seat) => PrototypeActor.All.OfType<PrototypeHeroController>().SingleOrDefault(h => h.PlayerIndex == seat && h.Alive);

        // A pressed Interact reaches the seat's hero although the pause check reads the seat first: the level's switch is used.
        [Fact]
        public void Room_HandsAClientsPressToItsHero()
        {
            StartRoom();
            var client = Join();
            var story = UnityEngine.Object.FindFirstObjectByType<AlphaStoryRuntime>();
            var beat = story.Episode.Beats.Single(b => b.Trigger == "UseSwitch");
            Hero(client.Welcome.seats[0]).Body.position = beat.Feet + Vector2.up * 0.61f;
            Send(client, 1, 0, OnlineButtons.Interact);
            Assert.True(story.HasCompleted(beat.Id), "the client's Interact did not reach its hero");
        }

        // The client sends no aim while its hero stands: the hero shoots the way it faces.
        [Fact]
        public void Room_StandingHeroShootsTheWayItFaces()
        {
            StartRoom();
            var client = Join();
            uint sequence = 0;
            for (int step = 0; step < 5; step++) Send(client, ++sequence, -1);
            Send(client, ++sequence, 0, OnlineButtons.FireHeld);
            var hero = Hero(client.Welcome.seats[0]);
            Assert.Equal(-1, hero.Facing);
            Assert.True(hero.AimDirection.x < 0, "a standing hero facing left aims " + hero.AimDirection);
        }

        // A user admitted into a freed seat whose hero fell while its holder was away gets a live hero.
        [Fact]
        public void Room_GivesTheNextHolderOfAFreedSeatAHero_WhenItsHeroFell()
        {
            var session = StartRoom();
            Join();
            var second = Join();
            Hero(1).TakeDamage(1e6f);
            Pump(second.Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ContinueWith(_ => true));
            Until(() => session.OnlineRoster.ConnectedSeats == 1, "the second client's departure");
            PlayerLoopHost.RunFrame(31f); // the revive time and the seat's 30 s reservation pass
            Assert.Equal(1, Assert.Single(Join().Welcome.seats));
            PlayerLoopHost.RunFrames(3);
            Assert.NotNull(Hero(1));
        }

        // Three local seats on one online client: each seat's HUD pane lies over its own view as the pixel camera draws it.
        [Fact]
        public void ThreeOnlineSeatsDrawEachHudOverItsOwnView()
        {
            for (int seat = 0; seat < 3; seat++)
            {
                var view = Syvotix.Online.Client.OnlineClientViewports.Camera(seat, 3);
                var drawn = MvpPixelCamera.FitOutput(view, 1280, 720, 284, 160);
                Assert.True(Syvotix.Online.Client.OnlineClientViewports.GuiPane(view, 1280, 720).Contains(drawn.center), "seat " + seat);
            }
        }
    }
}
