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
            Start();
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "enter", "enter", "k", "escape");
            Assert.Equal(Key.K, MvpKeyboardBindings.GetKey(MvpInputAction.Left));
            Keys("downArrow", "downArrow", "downArrow", "enter", "enter");
            Assert.Contains("Общая громкость: 90%", GUIHost.Describe());

            Restart();
            Start();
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
        // player lobby, with an enemy placed on it under its placement's id and an NPC placed with the editor's NPC tool, and Esc ends
        // the test back in the editor on the same copy.
        [Fact]
        public void WorkshopOpensTheEditorAndTestPlayReturnsToIt()
        {
            var session = Start();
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
            var enemy = AlphaActorRegistry.All.First(d => d.RuntimeReady && d.Kind == AlphaActorKind.Enemy && !AlphaBossFactory.Supports(d.Id) && d.Height <= 1.5f);
            Assert.True(MapEditorAuthoring.AddActor(copy, enemy.Id, new Vector2(7.5f, 4f), out var error), error);
            editor.OpenWorkspaceDocument(copy);
            // The NPC tool (the fourth tool icon), the list's first NPC (the courier), then a click on the map's cell (10, 4).
            foreach (var (x, y) in new[] { (433, 125), (1096, 240), (356, 480) }) Frames(3, () => GUIHost.Click(x, y));
            Assert.True(editor.RequestTest());
            Assert.False(editor.IsOpen);
            Frames(1);
            foreach (string button in new[] { "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(button);
            var world = UnityEngine.Object.FindFirstObjectByType<Syvotix.World.BlockWorld>();
            Assert.Equal(Syvotix.World.BlockMaterial.Stone, world.GetMaterial(1, layout.Height - 2));
            Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<PrototypeHeroController>());
            Assert.Contains(UnityEngine.Object.FindObjectsByType<PrototypeEnemy>(FindObjectsSortMode.None), e => e.EquipmentUserId == "enemy:" + copy.Placements.Last().Id);
            Assert.Contains(UnityEngine.Object.FindObjectsByType<CivilianPilot>(FindObjectsSortMode.None), c => c.AlphaDefinition.Id == "NPC_COURIER" && c.GetComponent<AlphaNpcActions>().Profile != null);

            FrameWith("escape");
            Assert.True(editor.IsOpen);
            Assert.Equal(copy.MapId, editor.CurrentDocument.MapId);
            Assert.Equal(Syvotix.World.BlockMaterial.Stone, editor.CurrentDocument.Layout.At(1, layout.Height - 2));
            Assert.Contains("РЕДАКТОР КАРТ", GUIHost.Describe());
        }

        // As the Windows player (-platform WindowsPlayer), the Graphics screen steps the resolution and the window mode; both
        // come back after a restart.
        [Fact]
        public void GraphicsScreenResolutionAndModeSurviveARestart()
        {
            Restart("-platform", "WindowsPlayer");
            Start();
            Assert.Equal(1920, Screen.width);
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "downArrow", "enter", "enter", "downArrow", "enter");
            Assert.Contains("Разрешение: 1280 × 720", GUIHost.Describe());
            Assert.Contains("Экран: полный экран", GUIHost.Describe());

            Restart("-platform", "WindowsPlayer");
            Start();
            Assert.Equal((1280, 720, FullScreenMode.ExclusiveFullScreen), (Screen.width, Screen.height, Screen.fullScreenMode));
        }

        // Two players share the keyboard on its default keys: Space jumps the first player, not also the second.
        [Fact]
        public void SpaceJumpsOnlyTheFirstOfTwoKeyboardPlayers()
        {
            Start();
            MvpInput.AssignKeyboard(0); MvpInput.AssignKeyboard(1, LocalKeyboardRole.Secondary);
            Frames(1, () => InputHost.Press("space"));
            Assert.True(MvpInput.Read(0).JumpHeld);
            Assert.False(MvpInput.Read(1).JumpHeld);
        }

        // A finger drags the Pause control of the touch layout in the controls menu; the moved control is there after a restart,
        // on a 1920 × 1080 screen in the screen pixels that the finger test uses.
        [Fact]
        public void TouchLayoutDragSurvivesARestart()
        {
            Start();
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "enter");
            Frames(1, () => InputHost.Touch(1203, 43));
            Frames(1, () => InputHost.Touch(700, 43));
            Frames(1, InputHost.Untouch);
            Assert.Contains("Box [649,14,102,58] Pause", GUIHost.Describe());

            Restart("-platform", "WindowsPlayer");
            Start();
            Keys("downArrow", "downArrow", "downArrow", "enter", "downArrow", "enter");
            Frames(2, () => InputHost.Touch(640, 300));
            Assert.Contains("Box [973,21,154,86] Pause", GUIHost.Describe());
        }
    }
}
