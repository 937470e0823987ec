using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class SessionTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-session-" + Guid.NewGuid().ToString("N"));

        public SessionTests()
        {
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            PlayerLoopHost.RethrowExceptions = true;
            // The game's assembly is loaded, as the player loads the assemblies beside it.
            _ = typeof(PrototypeGameSession).Assembly;
        }
        public void Dispose() { PlayerLoopHost.Reset(); Directory.Delete(dataPath, true); }

        static void FrameWith(string key)
        {
            Action<int> press = _ => InputHost.Press(key);
            PlayerLoopHost.FrameInput += press;
            PlayerLoopHost.RunFrame();
            PlayerLoopHost.FrameInput -= press;
            InputHost.Release(key);
            PlayerLoopHost.RunFrame();
        }

        // J1: the player's start creates the session (no scene holds it), the session builds itself and draws the main menu;
        // Enter opens the focused screen and Esc comes back.
        [Fact]
        public void StartDrawsTheMainMenuAndKeysMoveIntoAScreenAndBack()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);

            Assert.Single(UnityEngine.Object.FindObjectsByType<PrototypeGameSession>(FindObjectsSortMode.None));
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<Syvotix.World.BlockWorld>());
            string main = GUIHost.Describe();
            Assert.Contains("SYVOTIX", main);
            Assert.Contains("Играть", main);
            Assert.Contains("Настройки", main);

            FrameWith("enter");
            string game = GUIHost.Describe();
            Assert.Contains("ИГРАТЬ", game);
            Assert.Contains("Кампания", game);
            Assert.DoesNotContain("Настройки", game);

            FrameWith("escape");
            Assert.Contains("Настройки", GUIHost.Describe());
        }
    }
}
