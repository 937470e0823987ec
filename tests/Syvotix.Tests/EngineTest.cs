using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Syvotix.Tests
{
    /// <summary>
    /// The tests that drive the engine stand-in as the Player does: a fresh player on a temp data folder, started as a new
    /// Player process starts (no save backend, no devices bound to players), and keys and clicks given inside a frame's input step.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "syvotix-play-" + Guid.NewGuid().ToString("N"));

        protected EngineTest() => Restart();

        /// <summary>A fresh player on the same data folder, as after a restart, with these arguments after "Syvotix".</summary>
        protected void Restart(params string[] args)
        {
            PlayerLoopHost.Reset();
            PlayerLoopHost.Initialize(args.Prepend("Syvotix").ToArray(), dataPath, false);
            PlayerLoopHost.RethrowExceptions = true;
            MvpSaveStore.Backend = null;
            MvpInput.ResetPlayerDevices(); MvpKeyboardBindings.Invalidate(); MvpTouchLayout.Invalidate();
            // The game's assembly is loaded, as the player loads the assemblies beside it.
            _ = typeof(PrototypeGameSession).Assembly;
        }
        public virtual void Dispose() { PlayerLoopHost.Reset(); MvpSaveStore.Backend = null; MvpInput.ResetPlayerDevices(); MvpKeyboardBindings.Invalidate(); MvpTouchLayout.Invalidate(); if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true); }

        /// <summary>Runs the start and two frames; with a seed, Random is seeded after the start.</summary>
        protected static PrototypeGameSession Start(int? seed = null)
        {
            PlayerLoopHost.RunStartup();
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            PlayerLoopHost.RunFrames(2);
            return UnityEngine.Object.FindFirstObjectByType<PrototypeGameSession>();
        }

        /// <summary>Runs frames; the input, if any, is given in the first frame's input step.</summary>
        protected static void Frames(int count, Action input = null)
        {
            Action<int> step = _ => input?.Invoke();
            PlayerLoopHost.FrameInput += step;
            PlayerLoopHost.RunFrame();
            PlayerLoopHost.FrameInput -= step;
            PlayerLoopHost.RunFrames(count - 1);
        }

        /// <summary>Presses the key for the held frames, then releases it for the released frames.</summary>
        protected static void Tap(string key, int held, int released) { Frames(held, () => InputHost.Press(key)); Frames(released, () => InputHost.Release(key)); }

        /// <summary>A frame with the key pressed, then one with it released.</summary>
        protected static void FrameWith(string key) => Tap(key, 1, 1);

        // Clicks the button drawn with this text, as the Player's "click X Y" does: mid-width, near its top edge, so a row
        // cut by the bottom of a scroll view is still hit.
        // A text field (field): the one after the label with this text.
        protected static void Click(string text, bool field = false)
        {
            string line = GUIHost.Describe().Split('\n').SkipWhile(l => !(l.StartsWith(field ? "Label [" : "Button [", StringComparison.Ordinal) && l.Contains(text))).FirstOrDefault(l => !field || l.StartsWith("TextField"));
            Assert.True(line != null, "no button \"" + text + "\" on:\n" + GUIHost.Describe());
            float[] r = line.Split('[', ']')[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Frames(3, () => GUIHost.Click(r[0] + r[2] / 2, r[1] + Math.Min(r[3], 12f) / 2));
        }
    }
}
