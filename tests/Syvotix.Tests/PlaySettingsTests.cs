using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    public sealed class PlaySettingsTests : IDisposable
    {
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-play-" + Guid.NewGuid().ToString("N"));

        public PlaySettingsTests()
        {
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false);
            PlayerLoopHost.RethrowExceptions = true;
            _ = typeof(PrototypeGameSession).Assembly;
        }
        public void Dispose() { PlayerLoopHost.Reset(); if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true); }

        static void Click(float x, float y) { GUIHost.Click(x, y); PlayerLoopHost.RunFrames(2); }

        [Fact]
        public void Diag()
        {
            var copy = JsonUtility.FromJson<MapEditorDocument>(File.ReadAllText("/tmp/playC/painted.json"));
            var shed = MapEditorModuleCatalog.Builtins.First(m => m.ModuleId == "builtin.shed");
            var sb = new System.Text.StringBuilder("anchor " + shed.Anchor + "\n");
            for (int y = 3; y < 10; y++) for (int x = 0; x < 41; x++)
                { bool ok = MapEditorModuleInsertion.Preview(copy, shed, new Vector2Int(x, y), out var error); sb.Append(x + "," + y + " " + ok + " " + error + "\n"); }
            File.WriteAllText("/tmp/playC/diag.txt", sb.ToString());
        }
    }
}
