/*
 * Plays a fixed sequence of sprites on a renderer, each with its own duration, and holds the last
 * frame once it is reached. Initialize must run before the first Update, or the component removes
 * itself.
 */
using System;
using UnityEngine;

namespace Syvotix
{
    public sealed class AlphaDeathPlayback : MonoBehaviour
    {
        private SpriteRenderer target;
        private Sprite[] frames;
        private float[] durations;
        private float elapsed;
        private int index;
        public int FrameCount { get { return frames != null ? frames.Length : 0; } }
        public int CurrentFrame { get { return index; } }
        public bool Finished { get { return frames != null && index == frames.Length - 1 && elapsed >= durations[index]; } }
        public void Initialize(SpriteRenderer renderer, Sprite[] nativeFrames, float[] frameDurations, bool flipX, bool flipY)
        {
            if (renderer == null || nativeFrames == null || nativeFrames.Length == 0 || frameDurations == null || frameDurations.Length != nativeFrames.Length) throw new ArgumentException("Incomplete native corpse clip");
            for (var i = 0; i < nativeFrames.Length; i++) if (nativeFrames[i] == null || !float.IsFinite(frameDurations[i]) || frameDurations[i] <= 0) throw new ArgumentException("Invalid native corpse frame");
            // The arrays are cloned, so later changes by the caller do not alter playback.
            target = renderer; frames = (Sprite[])nativeFrames.Clone(); durations = (float[])frameDurations.Clone(); elapsed = 0; index = 0; target.flipX = flipX; target.flipY = flipY; target.sprite = frames[0]; target.enabled = true;
        }
        private void Update()
        {
            if (target == null || frames == null) { Destroy(this); return; }
            elapsed += Time.deltaTime;
            // Leftover time carries into the next frame; with durations 0.1 and 0.2, a 0.25 s step
            // moves to frame 1 with 0.15 elapsed, and Finished becomes true once 0.2 is reached.
            while (index < frames.Length - 1 && elapsed >= durations[index]) { elapsed -= durations[index]; index++; }
            target.sprite = frames[index];
        }
    }
}
