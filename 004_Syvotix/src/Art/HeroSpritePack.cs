/*
 * Holds serialized hero animation data: clips of frames with optional per-frame socket data, named
 * weapon layers, and pack-level canvas, pivot and PPU settings. Validate checks a pack for an
 * acceptance flag, a 32 or 48 pixel canvas, unique clip states with positive finite timing, and
 * frames matching the pack's size, pivot, PPU and texture modes. It also requires seven states and
 * a weapon sprite. Find, FindNamed and FindWeaponLayer are linear scans, and the last falls back
 * to the pack's own weapon sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>
    /// One animation clip. Its arrays default to empty rather than null.
    /// </summary>
    [Serializable] public sealed class HeroSpriteClip
    {
        public string Name; public HeroSpriteState State; public bool Loop;
        public Sprite[] Frames = Array.Empty<Sprite>(); public Sprite[] LeftFrames = Array.Empty<Sprite>();
        public HeroFrameSockets[] Sockets = Array.Empty<HeroFrameSockets>();
        public float FrameSeconds = 0.07f; public float[] FrameDurations = Array.Empty<float>();
    }
    /// <summary>
    /// Per-frame attachment points and weapon display settings for one clip frame.
    /// </summary>
    [Serializable] public sealed class HeroFrameSockets
    {
        public Vector2 Grip, Support, Muzzle, Effect;
        public float FootOffsetPixels;
        public string WeaponLayer; public bool WeaponVisible = true;
        public float WeaponAngle; public int WeaponCount = -1;
    }
    [Serializable] public sealed class HeroWeaponSpriteLayer
    {
        public string Name; public Sprite Sprite;
        public Vector2 Grip, Muzzle;
    }
    /// <summary>Combat frames, data-only sockets, and weapon layers for one hero.</summary>
    [CreateAssetMenu(menuName = "Syvotix/Validated hero sprite pack")]
    public sealed class HeroSpritePack : ScriptableObject
    {
        public string HeroID; public bool PixelArtAccepted;
        /// <summary>Set only for the native project pack after runtime pixel validation; imported art still needs <see cref="PixelArtAccepted"/>.</summary>
        public bool NativePixelValidated;
        /// <summary>
        /// Every clip frame must match CanvasPixels and PixelsPerUnit, and its pixel-space pivot
        /// must match PivotPixels.
        /// </summary>
        public int CanvasPixels = 32, PixelsPerUnit = 16; public Vector2 PivotPixels = new Vector2(16,2);
        public Sprite Weapon; public int NativeWeaponCount = 1;
        public HeroSpriteClip[] Clips = Array.Empty<HeroSpriteClip>();
        /// <summary>Contact-sheet clips that must be reachable even when the renderer lacks a dedicated state slot.</summary>
        public HeroSpriteClip[] NamedClips = Array.Empty<HeroSpriteClip>();
        public HeroWeaponSpriteLayer[] WeaponLayers = Array.Empty<HeroWeaponSpriteLayer>();
        public Sprite SecondaryWeapon;
        public Vector2 WeaponSocketPixels = new Vector2(22,16);

        /// <summary>Strictly checks acceptance, sizing, filtering, required states, finite timing and sprite sizes.</summary>
        public bool Validate(out string error)
        {
            // Either flag passes this first gate.
            if (!PixelArtAccepted && !NativePixelValidated)
            { error="Artist/source QA has not accepted this pack."; return false; }
            if ((CanvasPixels!=32 && CanvasPixels!=48) || PixelsPerUnit<=0)
            { error="Invalid logical canvas or PPU."; return false; }
            // HashSet.Add returns false for a repeated state, which is how duplicate clips are
            // caught.
            HashSet<HeroSpriteState> seen=new HashSet<HeroSpriteState>();
            foreach (var c in Clips)
            {
                // The IsNaN test is needed because NaN <= 0 is false, so NaN would otherwise pass
                // the positivity check.
                if (c==null || !seen.Add(c.State) || c.Frames==null || c.Frames.Length==0 ||
                    float.IsNaN(c.FrameSeconds) || float.IsInfinity(c.FrameSeconds) || c.FrameSeconds<=0)
                { error="Missing/duplicate clip or invalid timing."; return false; }
                // Comparisons allow 0.01 of float error. Sprite.pivot is in pixels, so the default
                // expects (16,2).
                foreach (var frame in c.Frames) if (frame==null || frame.rect.width!=CanvasPixels ||
                    frame.rect.height!=CanvasPixels || Vector2.Distance(frame.pivot,PivotPixels)>0.01f ||
                    Mathf.Abs(frame.pixelsPerUnit-PixelsPerUnit)>0.01f ||
                    frame.texture.filterMode!=FilterMode.Point || frame.texture.wrapMode!=TextureWrapMode.Clamp)
                { error="Frames need a consistent canvas, pivot, PPU, Point filtering and Clamp wrapping."; return false; }
            }
            // These seven states are checked only after every present clip has passed the loop.
            foreach (var s in new[]{HeroSpriteState.Idle,HeroSpriteState.Run,HeroSpriteState.Jump,
                HeroSpriteState.Fall,HeroSpriteState.Fire,HeroSpriteState.Melee,HeroSpriteState.Death})
                if (!seen.Contains(s)) { error="Missing required clip: "+s; return false; }
            if (Weapon==null) { error="Separate weapon sprite is missing."; return false; }
            error=null; return true;
        }
        public HeroSpriteClip Find(HeroSpriteState state)
        {
            // Skips null entries and returns the first clip with the state.
            foreach (var c in Clips) if (c!=null && c.State==state) return c;
            return null;
        }
        public HeroSpriteClip FindNamed(string name)
        {
            // Exact, case-sensitive name match, or null when no clip matches.
            foreach (var c in NamedClips) if (c.Name==name) return c;
            return null;
        }
        public Sprite FindWeaponLayer(string name)
        {
            foreach (var layer in WeaponLayers) if (layer.Name==name) return layer.Sprite;
            // Unmatched names fall back: "super-device.png" gets SecondaryWeapon and any other
            // name gets Weapon.
            return name=="super-device.png" ? SecondaryWeapon : Weapon;
        }
    }
}
