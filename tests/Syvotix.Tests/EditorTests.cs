using System;
using System.IO;
using System.Linq;
using Syvotix.World;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class EditorTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-editor-" + Guid.NewGuid().ToString("N"));

        public EditorTests() { StartPlayer(); }
        // A fresh player on the same data folder, as after a restart.
        void StartPlayer()
        {
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            PlayerLoopHost.RethrowExceptions = true;
            _ = typeof(PrototypeGameSession).Assembly;
            MvpKeyboardBindings.Invalidate(); MvpGamepadBindings.Invalidate();
        }
        public void Dispose() { PlayerLoopHost.Reset(); MvpKeyboardBindings.Invalidate(); if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true); }

        string MapFolder => Path.Combine(dataPath, "SyvotixCustomMaps");

        // J4: a copy of an original is edited, undone and redone, validated, saved under persistentDataPath/SyvotixCustomMaps
        // and reloaded; the store lists only maps, refuses a stale revision and never saves an original.
        [Fact]
        public void MapCopyIsEditedUndoneRedoneValidatedSavedAndReloaded()
        {
            var copy = MapEditorDocuments.CreateCopy(MapEditorDocuments.OpenOriginal("R01.01"), "Workshop test");
            var l = copy.Layout;
            int x = 2, y = l.Height - 3;
            while (l.At(x, y) != BlockMaterial.Empty) x++;
            var history = new MapEditorHistory(copy, true);
            Assert.True(history.Paint(x, y, BlockMaterial.Stone, false)); history.EndStroke();
            Assert.True(history.Undo()); Assert.Equal(BlockMaterial.Empty, l.At(x, y));
            Assert.True(history.Redo()); Assert.Equal(BlockMaterial.Stone, l.At(x, y));
            Assert.DoesNotContain(MapEditorValidation.Validate(copy, true), issue => issue.Error);

            var store = new MapEditorStore(null);
            Assert.True(store.TrySave(copy), store.LastError);
            Assert.Equal(1, copy.Revision);
            Assert.True(File.Exists(Path.Combine(MapFolder, copy.MapId + ".json")));
            // The building module library lives in the same folder and is not a map.
            var module = MapEditorModules.Clone(MapEditorModuleCatalog.Builtins.First(m => m.ModuleId == "builtin.shed"));
            module.ModuleId = Guid.NewGuid().ToString("N"); module.Origin = "user";
            Assert.True(new MapEditorModuleStore(null).TrySaveNew(module));
            Assert.True(store.TryList(out var maps), store.LastError);
            Assert.Equal(copy.MapId, Assert.Single(maps).MapId);

            Assert.True(new MapEditorStore(null).TryLoad(copy.MapId, out var loaded), store.LastError);
            Assert.Equal(BlockMaterial.Stone, loaded.Layout.At(x, y));
            Assert.Equal("Workshop test", loaded.Name);
            loaded.Revision = 0;
            Assert.False(store.TrySave(loaded));
            Assert.False(store.TrySave(MapEditorDocuments.OpenOriginal("R01.01")));
        }

        // Module JSON import: damaged JSON is refused and writes nothing; a built-in module imports once as a user module.
        [Fact]
        public void ModuleImportRefusesBadJsonAndImportsABuiltInOnce()
        {
            var modules = new MapEditorModuleStore(null);
            Assert.False(modules.TryImportJson("{\"SchemaVersion\":1,\"Name\":\"x\"}", out _));
            Assert.NotNull(modules.LastError);
            Assert.False(File.Exists(Path.Combine(MapFolder, MapEditorModuleStore.LibraryKey)));
            string builtIn = JsonUtility.ToJson(MapEditorModuleCatalog.Builtins.First(m => m.ModuleId == "campaign.guardpost"));
            Assert.True(modules.TryImportJson(builtIn, out var id), modules.LastError);
            Assert.True(modules.TryImportJson(builtIn, out var again));
            Assert.Equal(id, again);
            Assert.True(modules.TryList(out var list));
            Assert.Equal("user", Assert.Single(list).Origin);
        }

        // The built-in tower: under each floor's gap stands the top step of a flight, and the cell above the gap is open.
        [Fact]
        public void TowerStairsEndUnderEachFloorGap()
        {
            var cells = MapEditorModuleCatalog.Builtins.First(m => m.ModuleId == "builtin.tower").Cells.Select(c => new Vector2Int(c.X, c.Y)).ToList();
            foreach (int y in new[] { 4, 8, 12 })
            {
                int gap = Enumerable.Range(1, 7).Single(x => !cells.Contains(new Vector2Int(x, y)));
                Assert.Contains(new Vector2Int(gap, y - 1), cells);
                Assert.DoesNotContain(new Vector2Int(gap, y + 1), cells);
            }
        }

        // The eraser: an erased cell has no palette, so the overview draws it clear instead of refusing its tint; painted cells keep their colour.
        [Fact]
        public void ErasedCellsDrawClearAndPaintedCellsKeepTheirTint()
        {
            var copy = MapEditorDocuments.CreateCopy(MapEditorDocuments.OpenOriginal("R01.01"), "Eraser");
            var history = new MapEditorHistory(copy, true);
            Assert.True(history.PaintProperties(6, 3, BlockMaterial.Empty, false, 0, 0));
            Assert.True(history.PaintProperties(7, 3, BlockMaterial.Stone, false, 2, 0));
            Assert.Equal(Color.clear, MapEditorPalettes.CellColor(copy, 6, 3));
            Assert.NotEqual(Color.clear, MapEditorPalettes.CellColor(copy, 7, 3));
        }

        // J8: a key rebinding survives a restart; a key already bound to another action is refused.
        [Fact]
        public void KeyRebindingPersistsAcrossARestart()
        {
            Assert.True(MvpKeyboardBindings.TryRebind(MvpInputAction.Jump, Key.K, out var error), error);
            Assert.False(MvpKeyboardBindings.TryRebind(MvpInputAction.Fire, Key.K, out _));
            StartPlayer();
            Assert.Equal(Key.K, MvpKeyboardBindings.GetKey(MvpInputAction.Jump));
        }

        // J8: settings exported on one machine and imported on a fresh one give the same settings; a bad payload writes nothing.
        [Fact]
        public void SettingsExportThenImportGivesTheSameSettings()
        {
            Assert.True(MvpKeyboardBindings.TryRebind(MvpInputAction.Melee, Key.M, out _));
            PlayerPrefs.SetFloat(Syvotix.Audio.AudioBusSettings.VolumeKey(Syvotix.Audio.MvpAudioBus.Music), .25f);
            string exported = JsonUtility.ToJson(SyvotixSettingsSnapshot.Capture());

            PlayerLoopHost.Reset(); Directory.Delete(dataPath, true); StartPlayer();
            string fresh = JsonUtility.ToJson(SyvotixSettingsSnapshot.Capture());
            Assert.NotEqual(exported, fresh);
            var bad = JsonUtility.FromJson<SyvotixSettingsPayload>(exported); bad.language = "xx";
            Assert.False(SyvotixSettingsSnapshot.TryApply(bad, out _));
            Assert.Equal(fresh, JsonUtility.ToJson(SyvotixSettingsSnapshot.Capture()));
            Assert.True(SyvotixSettingsSnapshot.TryApply(JsonUtility.FromJson<SyvotixSettingsPayload>(exported), out var error), error);
            Assert.Equal(exported, JsonUtility.ToJson(SyvotixSettingsSnapshot.Capture()));
            Assert.Equal(Key.M, MvpKeyboardBindings.GetKey(MvpInputAction.Melee));
        }

        // J5: a castle run starts, a kill pays its coins, and climbing past the rebase height shifts the world down a window.
        [Fact]
        public void CastleRunPaysCoinsAndShiftsAFloor()
        {
            PlayerLoopHost.RunStartup();
            PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            Assert.True(session.StartCastleRun(PrototypeHero.Broomguy, companions: 1, seed: 7, randomTestHeroes: true, humanCount: 0));
            PlayerLoopHost.RunFrames(2);
            Assert.True(session.CastleActive);
            Assert.Equal(1, session.CastleFloor);

            var enemy = UnityEngine.Object.FindObjectsByType<PrototypeEnemy>(FindObjectsSortMode.None).First(e => e.Alive && e.GetComponent<EndlessCastleWorldReward>());
            enemy.TakeDamage(100000f);
            PlayerLoopHost.RunFrame();
            Assert.Equal(2, session.CastleCoinsThisRun);

            var heroes = UnityEngine.Object.FindObjectsByType<PrototypeHeroController>(FindObjectsSortMode.None).Where(h => h.Alive).ToArray();
            Assert.NotEmpty(heroes);
            // An enemy on a floor that stays loaded moves down with the world, once.
            var kept = UnityEngine.Object.FindObjectsByType<PrototypeEnemy>(FindObjectsSortMode.None).First(e => e.Alive && e.GetComponent<EndlessCastleWorldReward>().Segment >= 2);
            float keptY = kept.Body.position.y;
            foreach (var hero in heroes) { hero.Body.position = new Vector2(16f, 80f); hero.transform.position = hero.Body.position; }
            PlayerLoopHost.RunFrame();
            Assert.True(session.CastleFloor >= 5);
            Assert.All(heroes, hero => Assert.InRange(hero.Body.position.y, 44f, 50f));
            Assert.InRange(kept.Body.position.y, keptY - 34f, keptY - 30f);
        }
    }
}
