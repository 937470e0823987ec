/*
 * Starts a dedicated online room when the process runs in batch mode and a room id environment
 * variable is set. An object created automatically after scene load reads the room id, generation,
 * mode and an optional configuration file from environment variables, then starts the room on a
 * gameplay session it finds in the scene or creates. It then initializes the session's dedicated
 * lifetime, wallet and clock, adds a WebSocket host with a shutdown owner, and can add a readiness
 * probe. Each stage exits the application with its own code on failure: 2 for bad identity, 3 for
 * a room that did not start, 4 for host setup. After startup, fixed updates advance the room tick,
 * and destroying the object stops the room.
 */
using System;
using UnityEngine;

namespace Syvotix
{
    // Must initialize authoritative gameplay before the WebSocket host begins
    // accepting clients. Trusted room configuration is either absent or a
    // complete path/hash pair.
    [DefaultExecutionOrder(-90)]
    public sealed class DedicatedRoomBootstrap : MonoBehaviour
    {
        /// <summary>
        /// Runs once after the first scene loads. The bootstrap object is created only in batch
        /// mode with a non-empty room id, so a normal player build never creates one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Bootstrap()
        {
            if (!Application.isBatchMode ||
                string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SYVOTIX_ROOM_ID"))) return;
            new GameObject("Dedicated room bootstrap").AddComponent<DedicatedRoomBootstrap>();
        }

        void Start()
        {
            // The room id must parse as a GUID and the generation as a non-zero unsigned integer.
            // For example, a generation of "0" or "-1" exits with code 2 before any gameplay
            // object exists.
            if (!Guid.TryParse(Environment.GetEnvironmentVariable("SYVOTIX_ROOM_ID"), out var id) ||
                !uint.TryParse(Environment.GetEnvironmentVariable("SYVOTIX_ROOM_GENERATION"), out var generation) ||
                generation == 0)
            {
                Debug.LogError("Invalid dedicated room configuration");
                Application.Quit(2);
                return;
            }

            // Reuses a session that is already in the scene and creates a new one only when none
            // is found.
            session = FindFirstObjectByType<PrototypeGameSession>();
            if (!session)
            {
                var session = new GameObject("Authoritative gameplay");
                this.session = session.AddComponent<PrototypeGameSession>();
            }
            var started = false;
            try
            {
                var path = Environment.GetEnvironmentVariable(
                    "SYVOTIX_ROOM_CONFIGURATION_PATH");
                var hash = Environment.GetEnvironmentVariable(
                    "SYVOTIX_ROOM_CONFIGURATION_HASH");
                // Leaving both variables unset selects the unconfigured room. Setting only one of
                // them falls into the else branch and throws, which the catch turns into started
                // staying false and exit code 3.
                if (path == null && hash == null)
                {
                    started = session.StartOnlineRoom(
                        id, generation,
                        Environment.GetEnvironmentVariable("SYVOTIX_ROOM_MODE"));
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(hash))
                        throw new InvalidOperationException("Both configuration path/hash required.");
                    const int maxConfigurationBytes = 8192;
                    var configurationFile = new System.IO.FileInfo(path);
                    // FileInfo.Length counts bytes and throws if the file is missing, which the
                    // catch below handles. The strict UTF-8 reader then throws on malformed bytes
                    // instead of replacing them.
                    if (configurationFile.Length > maxConfigurationBytes)
                        throw new InvalidOperationException("Configuration file bound.");
                    string configurationJson;
                    using (var reader = new System.IO.StreamReader(
                        configurationFile.FullName,
                        new System.Text.UTF8Encoding(false, true), false, 1024))
                    {
                        // Enforce the bound against the content actually read, not
                        // only the length snapshot taken above.
                        var chars = new char[maxConfigurationBytes + 1];
                        // The buffer has one slot more than the limit. If the file grows to 9000
                        // characters after the length check, all 8193 slots fill, total exceeds
                        // 8192, and the file is rejected.
                        var total = 0;
                        int read;
                        while (total < chars.Length &&
                            (read = reader.Read(chars, total, chars.Length - total)) > 0)
                        {
                            total += read;
                        }
                        if (total > maxConfigurationBytes)
                            throw new InvalidOperationException("Configuration content bound.");
                        configurationJson = new string(chars, 0, total).Trim();
                    }
                    // The trimmed JSON and the supplied hash are passed to the session as they
                    // are; this method does not compare them itself.
                    started = session.StartOnlineConfiguredRoom(
                        id, generation, configurationJson, hash,
                        Environment.GetEnvironmentVariable("SYVOTIX_ROOM_MODE"));
                }
            }
            catch (Exception exception) when (!(exception is OutOfMemoryException))
            {
                // Any failure other than running out of memory is only logged here and leaves
                // started false, so the next check exits with code 3.
                Debug.LogError("Trusted room configuration rejected: " + exception.Message);
            }
            if (!started)
            {
                Debug.LogError("Dedicated gameplay initialization failed");
                Application.Quit(3);
                return;
            }
            DedicatedCompletionShutdownOwner shutdown = null;
            var completionShutdownRegistered = false;
            try
            {
                // All three initializers and the readiness check run before the host is created,
                // so clients are never accepted for a room whose completion lifetime is not ready.
                session.InitializeDedicatedCompletionLifetime();
                session.InitializeDedicatedFiniteWalletFromEnvironment();
                session.InitializeDedicatedScaledClock();
                if (!session.DedicatedCompletionLifetimeReady)
                    throw new InvalidOperationException("Completion lifetime not ready");
                var host = gameObject.AddComponent<DedicatedWebSocketHost>();
                var shutdownGameObject = new GameObject(
                    "Dedicated completion shutdown owner");
                shutdown = shutdownGameObject.AddComponent<DedicatedCompletionShutdownOwner>();
                // The shutdown owner receives the host's stop delegates before Begin runs, so a
                // failure from here on can stop the host through RequestStop.
                shutdown.Configure(session, host.StopAcceptingAndCancel, host.StopAsync);
                completionShutdownRegistered = true;
                host.Begin(session);
                if (session.OwnedHumanRoom056)
                    gameObject.AddComponent<DedicatedRuntimeReadyProbe060>().Begin(session, host);
                if (session.TrustedRoomConfigurationHash != null)
                    Debug.Log("SYVOTIX_CONFIGURED_RUNTIME_READY room=" + id +
                        " generation=" + generation +
                        " configurationHash=" + session.TrustedRoomConfigurationHash +
                        " protocol=2 contentVersion=" + session.OnlineContentVersion);
            }
            catch (Exception)
            {
                Debug.LogError("Dedicated websocket host initialization failed");
                // The shutdown owner exists only after registration. Failures before that point
                // just quit with code 4.
                if (completionShutdownRegistered) shutdown.RequestStop(4);
                Application.Quit(4);
            }
        }

        void FixedUpdate()
        {
            // This is the native deterministic room-tick phase.
            if (session) session.AdvanceOnlineTick();
        }

        void OnDestroy()
        {
            // Unity's destroyed-object check skips this call if the session was already destroyed.
            if (session) session.StopOnlineRoom();
        }

        PrototypeGameSession session;
    }
}
