using Syvotix.Audio;
using Syvotix.Progression;
using Syvotix.World;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Scenes are not shipped, so the client creates the session the scene would have held.
        /// Batch-mode processes are dedicated rooms and get theirs from DedicatedRoomBootstrap.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Bootstrap()
        {
            if (Application.isBatchMode || FindFirstObjectByType<PrototypeGameSession>()) return;
            new GameObject("Prototype game session").AddComponent<PrototypeGameSession>();
        }

        void Start()
        {
            EnsureInitialized();
        }

        /// <summary>
        /// Builds what every mode shares: the block world, the game camera with its pixel output
        /// and backdrop, audio, the local profile and settings. Runs once; later calls return at
        /// once, so public entry points may call it before Start.
        /// </summary>
        private void EnsureInitialized()
        {
            if (initialized) return;
            initialized = true;
            // The project's 2D gravity (a project setting in the editor): heroes (jump 16.25, a
            // 3-row navigator reach), debris, barrels and failing cabins all fall at 62.5 units/s².
            Physics2D.gravity = new Vector2(0f, -62.5f);
            Russian = PlayerPrefs.GetString("ui.language", "ru") == "ru";
            profile = MvpSaveStore.LoadProfile();
            gameplayRules = MvpGameplayRules.Load();

            var worldObject = new GameObject("Block world");
            worldObject.transform.SetParent(transform, false);
            World = worldObject.AddComponent<BlockWorld>();

            var cameraObject = new GameObject("Game camera");
            cameraObject.transform.SetParent(transform, false);
            gameCamera = cameraObject.AddComponent<Camera>();
            gameCamera.orthographic = true;
            gameCamera.orthographicSize = InitialCameraHalfHeight;
            gameCamera.backgroundColor = new Color(.075f, .105f, .17f);
            cameraCenter = new Vector3(0f, 0f, -10f);
            gameCamera.transform.position = cameraCenter;
            pixelCamera = cameraObject.AddComponent<MvpPixelCamera>();

            var backdropObject = new GameObject("World backdrop");
            backdropObject.transform.SetParent(transform, false);
            worldBackdrop = backdropObject.AddComponent<WorldParallax>();
            worldBackdrop.Initialize(gameCamera, 0f, 0f);

            audio = MvpAudio.Create(gameObject);
            RefreshImportedSettings();
            RefreshShellSlots();

            Playing = false;
            menu = true;
            shellScreen = ShellScreen.Main;
            menuFocus = 0;
            SetGameplayTimeScale(0f);
        }

        /// <summary>
        /// The cameras follow the party after everything has moved: the bot spectator's focus,
        /// or the shared or split party cameras.
        /// </summary>
        void LateUpdate()
        {
            if (audio) audio.ConfigureSubtitleDisplay(GameplayRules.Subtitles, LocalViewportCount);
            if (!initialized || Run == null || Layout == null || menu || IsPlayerLobby || deployment != null || MapEditorOpen) return;
            TickBotSpectatorSelection();
            if (TickBotSpectatorCamera()) return;
            UpdateSplitCameras();
        }

        void OnDestroy()
        {
            CancelServerResultBoundary();
            deployment?.Dispose();
            deployment = null;
            castleWorld?.Dispose();
            castleWorld = null;
        }
    }
}
