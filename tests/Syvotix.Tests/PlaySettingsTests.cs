using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class PlaySettingsTests : EngineTest
    {
        static void Keys(params string[] keys) { foreach (string key in keys) FrameWith(key); }

        // J4: a key rebound in the controls menu and a bus volume stepped on the audio screen survive a restart.
        [Fact]
        public void SettingsScreensRebindAndVolumeSurviveARestart()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "enter", "enter", "k", "escape");
            Assert.Equal(Key.K, MvpKeyboardBindings.GetKey(MvpInputAction.Left));
            Keys("downArrow", "downArrow", "downArrow", "enter", "enter");
            Assert.Contains("Общая громкость: 90%", GUIHost.Describe());

            PlayerLoopHost.Reset(); MvpKeyboardBindings.Invalidate();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "downArrow", "downArrow", "enter");
            Assert.Contains("Общая громкость: 90%", GUIHost.Describe());
            Keys("escape", "downArrow", "enter");
            Assert.Contains("Влево: K", GUIHost.Describe());
        }

        // A saved copy stays savable after an undo: undoing a whole-document edit keeps the revision the store gave it.
        [Fact]
        public void AnUndoneResizeAfterASaveSavesAgain()
        {
            var copy = MapEditorDocuments.CreateCopy(MapEditorDocuments.OpenOriginal("R01.01"), "Undo test");
            var history = new MapEditorHistory(copy, true);
            var store = new MapEditorStore(null);
            Assert.True(history.TryAtomic(d => MapEditorAuthoring.Resize(d, d.Layout.Width + 1, d.Layout.Height, false, out _), out var error), error);
            Assert.True(store.TrySave(copy), store.LastError);
            Assert.True(history.Undo());
            Assert.True(store.TrySave(copy), store.LastError);
            Assert.Equal(2, copy.Revision);
        }

        // J8: the Workshop screen opens the map editor; its test play of an edited copy builds that copy through the
        // player lobby, and Esc ends the test back in the editor on the same copy.
        [Fact]
        public void WorkshopOpensTheEditorAndTestPlayReturnsToIt()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            FrameWith("enter");
            for (int i = 0; i < 4; i++) FrameWith("downArrow");
            FrameWith("enter");
            Assert.Contains("МАСТЕРСКАЯ", GUIHost.Describe());
            FrameWith("enter");
            var editor = UnityEngine.Object.FindFirstObjectByType<MapEditorController>();
            Assert.True(editor.IsOpen);
            Assert.Contains("ВЫБОР КАРТЫ ДЛЯ РЕДАКТОРА", GUIHost.Describe());

            var copy = MapEditorDocuments.CreateCopy(MapEditorDocuments.OpenOriginal("R01.01"), "Workshop test");
            var layout = copy.Layout;
            layout.Blocks[(layout.Height - 2) * layout.Width + 1] = Syvotix.World.BlockMaterial.Stone;
            editor.OpenWorkspaceDocument(copy);
            Assert.True(editor.RequestTest());
            Assert.False(editor.IsOpen);
            Assert.True(session.TryJoinLobbyKeyboard());
            session.GetType().GetMethod("ToggleLobbyReady", Any).Invoke(session, new object[] { 0 });
            Assert.True(session.ConfirmPlayerLobby());
            PlayerLoopHost.RunFrames(3);
            var world = UnityEngine.Object.FindFirstObjectByType<Syvotix.World.BlockWorld>();
            Assert.Equal(Syvotix.World.BlockMaterial.Stone, world.GetMaterial(1, layout.Height - 2));
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>());

            FrameWith("escape");
            Assert.True(editor.IsOpen);
            Assert.Equal(copy.MapId, editor.CurrentDocument.MapId);
            Assert.Equal(Syvotix.World.BlockMaterial.Stone, editor.CurrentDocument.Layout.At(1, layout.Height - 2));
            Assert.Contains("РЕДАКТОР КАРТ", GUIHost.Describe());
        }
    }
}
