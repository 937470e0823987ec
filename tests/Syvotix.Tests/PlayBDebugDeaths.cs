using System;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
namespace Syvotix.Tests
{
    [Collection("MvpSaveStore")]
    public sealed class PlayBDebugDeaths
    {
        [Fact]
        public void Deaths()
        {
            string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-dbg-" + Guid.NewGuid().ToString("N"));
            PlayerLoopHost.Reset(); PlayerLoopHost.Initialize(new[] { "Syvotix" }, dataPath, false); MvpSaveStore.Backend = null;
            PlayerLoopHost.RunStartup(); PlayerLoopHost.RunFrames(2);
            var session = UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
            void Click(string text){ string line = GUIHost.Describe().Split('\n').First(l => l.StartsWith("Button [") && l.Contains(text)); float[] r = line.Substring(8, line.IndexOf(']') - 8).Split(',').Select(float.Parse).ToArray(); Action<int> a = _ => GUIHost.Click(r[0] + r[2]/2, r[1] + 6); PlayerLoopHost.FrameInput += a; PlayerLoopHost.RunFrame(); PlayerLoopHost.FrameInput -= a; PlayerLoopHost.RunFrames(2); }
            foreach (var b in new[] { "Играть", "Мультиплеер", "Арена: герои против AI", "Подключить клавиатуру 1", "P1 · Готов?", "Начать" }) Click(b);
            Console.Error.WriteLine("DBG " + GUIHost.Describe().Split('\n').Where(l => l.Contains("Начать")).FirstOrDefault());
            for (int f = 0; f < 1200; f++)
            {
                var before = PrototypeActor.All.OfType<PrototypeHeroController>().Where(h => h.Alive).Select(h => (h, h.transform.position)).ToArray();
                PlayerLoopHost.RunFrame();
                foreach (var (h, p) in before) if (!h || !h.Alive) Console.Error.WriteLine("DBG t=" + Time.time + " died at " + p + " src=" + (h ? (h.LastDamageSource ? h.LastDamageSource.name : "none") : "destroyed"));
                if (f == 0) Console.Error.WriteLine("DBG active=" + session.IsLocalMatchActive + " " + string.Join(",", PrototypeActor.All.Select(a => a.name + a.transform.position)));
            }
        }
    }
}
