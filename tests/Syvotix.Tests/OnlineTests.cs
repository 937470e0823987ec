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
    public sealed class OnlineTests : IDisposable
    {
        const string Key = "online-tests-internal-key-0123456789abcdef";
        readonly Guid Room = Guid.NewGuid();
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-online-" + Guid.NewGuid().ToString("N"));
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

        public void Dispose()
        {
            PlayerLoopHost.Reset();
            MvpSaveStore.Backend = null;
            foreach (string name in new[] { "SYVOTIX_ONLINE_ORIGIN", "SYVOTIX_ROOM_ID", "SYVOTIX_ROOM_GENERATION", "SYVOTIX_INTERNAL_API", "SYVOTIX_INTERNAL_KEY", "SYVOTIX_ROOM_PORT" })
                Environment.SetEnvironmentVariable(name, null);
            NativeEnvironment("SYVOTIX_DPAPI_DIR", "", 1);
            try { server.Kill(); server.WaitForExit(5000); } catch (InvalidOperationException) { }
            http.Dispose();
            if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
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
        void StartRoom()
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_ID", Room.ToString("D"));
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_GENERATION", "1");
            Environment.SetEnvironmentVariable("SYVOTIX_INTERNAL_API", Api("/"));
            Environment.SetEnvironmentVariable("SYVOTIX_INTERNAL_KEY", Key);
            Environment.SetEnvironmentVariable("SYVOTIX_ROOM_PORT", roomPort.ToString());
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix", "-batchmode" }, dataPath, true);
            _ = typeof(PrototypeGameSession).Assembly;
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(3);
            Assert.False(PlayerLoopHost.QuitRequested);
            Assert.True(UnityEngine.Object.FindFirstObjectByType<DedicatedWebSocketHost>().RuntimeListenerReady060);
        }

        /// <summary>Runs room frames until the task ends (the room's main thread is this test's thread).</summary>
        static T Pump<T>(Task<T> task, double seconds = 10)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (!task.IsCompleted && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(2); }
            Assert.True(task.IsCompleted, "room did not answer in time");
            return task.Result;
        }

        async Task<ClientWebSocket> Admit(string ticket)
        {
            var socket = new ClientWebSocket();
            await socket.ConnectAsync(new Uri("ws://127.0.0.1:" + roomPort + "/room"), CancellationToken.None);
            await socket.SendAsync(Encoding.UTF8.GetBytes("{\"ticket\":\"" + ticket + "\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
            return socket;
        }

        static async Task<byte[]> Receive(ClientWebSocket socket)
        {
            var buffer = new byte[1 << 20]; int used = 0;
            WebSocketReceiveResult result;
            do { result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, used, buffer.Length - used), CancellationToken.None); used += result.Count; }
            while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);
            return result.MessageType == WebSocketMessageType.Close ? null : buffer.Take(used).ToArray();
        }

        async Task<string> Ticket()
        {
            var flowRequest = new HttpRequestMessage(HttpMethod.Get, Api("/api/auth/flow"));
            flowRequest.Headers.Add("X-Syvotix-Client", "1");
            var flow = JsonNode.Parse(await (await http.SendAsync(flowRequest)).Content.ReadAsStringAsync());
            var guest = new HttpRequestMessage(HttpMethod.Post, Api("/api/auth/guest")) { Content = new StringContent("{\"nickname\":null}", Encoding.UTF8, "application/json") };
            guest.Headers.Add("X-Syvotix-CSRF", (string)flow["csrfToken"]);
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
            var socket = Pump(Task.Run(async () => await Admit(await Ticket())));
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

        // A departed seat is no lost controller: the level plays on when another client joins.
        [Fact]
        public void Room_KeepsPlaying_WhenASecondClientJoinsAfterTheFirstLeft()
        {
            StartRoom();
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            var first = Pump(Task.Run(async () => await Admit(await Ticket())));
            Assert.Equal((byte)NetworkProtocol.Packet.Welcome, Pump(Receive(first))[0]);
            PlayerLoopHost.RunFrames(3);
            Pump(first.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ContinueWith(_ => true));
            Pump(Task.Run(() => { while (session.OnlineRoster.ConnectedSeats > 0) Thread.Sleep(5); return true; }));
            var second = Pump(Task.Run(async () => await Admit(await Ticket())));
            var snapshots = new SnapshotReceiver();
            for (int seen = 0; seen < 5;)
            {
                byte[] packet = Pump(Receive(second));
                Assert.NotNull(packet);
                if (packet[0] == (byte)OnlineBarrierKind.Current && snapshots.Add(packet, 0, out byte[] frame))
                { seen++; Assert.True(OnlineSnapshotWireCodec.Decode(frame, true).playing, "the level stopped playing after the first client left"); }
            }
        }

        [Fact]
        public void Room_RefusesATicketTheBackendDidNotIssue()
        {
            StartRoom();
            var socket = Pump(Admit("never-issued-ticket"));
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
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            var identity = Syvotix.Online.Client.OnlineClientIdentity.EnsureStarted();
            Assert.NotNull(identity);
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!identity.HasProfile && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(5); }
            Assert.True(identity.HasProfile, identity.Status);
            Assert.True(identity.IsGuest);
            Assert.True(Guid.TryParse(identity.ProfileId, out Guid id) && id != Guid.Empty);
        }

        // J11. UploadExplicit and RestoreExplicit stand behind the normal-save capability, which the
        // game grants only through a reviewed registry that ReviewedOrdinarySaveRegistryFactory060
        // leaves null; the exchanges are driven here as the attachment builds them.
        [Fact]
        public void AccountCampaignSave_UploadsAndRestores_AndAStaleUploadIsAConflict()
        {
            Environment.SetEnvironmentVariable("SYVOTIX_ONLINE_ORIGIN", Api(""));
            NativeEnvironment("SYVOTIX_DPAPI_DIR", Directory.CreateDirectory(Path.Combine(dataPath, "dpapi")).FullName, 1);
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            _ = typeof(PrototypeGameSession).Assembly;
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var identity = Syvotix.Online.Client.OnlineClientIdentity.EnsureStarted();
            void Until(Func<bool> done, string what)
            {
                var until = DateTime.UtcNow.AddSeconds(20);
                while (!done() && DateTime.UtcNow < until) { PlayerLoopHost.RunFrame(); Thread.Sleep(5); }
                Assert.True(done(), what + ": " + identity.Status);
            }
            Until(() => identity.HasProfile && !identity.Busy, "guest profile");
            // E-mail sign-in: the stand-in "mails" the code on its standard output.
            Assert.True(identity.RequestEmail("player@example.test"));
            Until(() => identity.AwaitingEmailCode, "code request");
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("SYVOTIX_EMAIL_CODE player@example.test ")) { }
            Assert.True(identity.VerifyEmail(line.Split(' ')[2]));
            Until(() => identity.HasProfile && !identity.IsGuest, "registered sign-in");
            var saves = identity.GetComponent<OnlineCampaignSaveUi060>();
            Until(() => saves.IsAuthenticatedNonGuest && saves.Saves != null, "account saves configured");

            // A campaign saved mid-level on this machine, as the pause menu saves it.
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
            session.OpenPlayerLobby(0);
            Assert.True(session.TryJoinLobbyKeyboard());
            typeof(PrototypeGameSession).GetMethod("ToggleLobbyReady", Any, null, new[] { typeof(int) }, null).Invoke(session, new object[] { 0 });
            Assert.True(session.ConfirmPlayerLobby());
            session.DeploySelectedMission(0);
            PlayerLoopHost.RunFrames(3);
            typeof(PrototypeGameSession).GetMethod("SaveCampaign", Any, null, Type.EmptyTypes, null).Invoke(session, null);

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
    }
}
