/*
 * Builds a HeroSpritePack from two textures per hero: a 256x320 body sheet and a 32x32 weapon. If
 * either is missing or the wrong size, the AlphaHeroSpriteFactory result is used instead;
 * otherwise eleven clips are cut from fixed rows of the body sheet. Fallback packs and built packs
 * are cached by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Art
{
    public static class NativeHeroSpriteFactory
    {
        private static readonly Dictionary<string, HeroSpritePack> Cache = new Dictionary<string, HeroSpritePack>();

        public static HeroSpritePack Load(string id)
        {
            if (Cache.TryGetValue(id, out var cached)) return cached;
            var body = Resources.Load<Texture2D>("SyvotixArt/" + id + "-body");
            var weapon = Resources.Load<Texture2D>("SyvotixArt/" + id + "-weapon");
            if (body == null || weapon == null || body.width != 256 || body.height != 320 || weapon.width != 32 || weapon.height != 32)
            {
                var alpha = AlphaHeroSpriteFactory.Load(id);
                // A null fallback is not cached, so later calls try loading again.
                if (alpha != null) Cache.Add(id, alpha);
                return alpha;
            }
            body.filterMode = weapon.filterMode = FilterMode.Point;
            body.wrapMode = weapon.wrapMode = TextureWrapMode.Clamp;
            var pack = ScriptableObject.CreateInstance<HeroSpritePack>();
            pack.HeroID = id;
            pack.NativePixelValidated = true;
            pack.PixelArtAccepted = false;
            pack.Weapon = Sprite.Create(weapon, new Rect(0, 0, 32, 32), new Vector2(0.09375f, 0.5f), 16);
            var superWeapon = Resources.Load<Texture2D>("SyvotixArt/" + id + "-superweapon");
            if (superWeapon != null)
            {
                superWeapon.filterMode = FilterMode.Point;
                superWeapon.wrapMode = TextureWrapMode.Clamp;
                pack.SecondaryWeapon = Sprite.Create(superWeapon, new Rect(0, 0, 32, 32), new Vector2(0.09375f, 0.5f), 16);
            }
            // Grip socket in sprite pixels; pack H22 uses its own coordinates.
            pack.WeaponSocketPixels = new Vector2(id == "H22" ? 21 : 22, id == "H22" ? 13 : 15);
            var states = new[] { HeroSpriteState.Idle, HeroSpriteState.Run, HeroSpriteState.Jump, HeroSpriteState.Fall, HeroSpriteState.Fire, HeroSpriteState.Melee, HeroSpriteState.Death,
                HeroSpriteState.Super, HeroSpriteState.WallSlide, HeroSpriteState.LedgeClimb, HeroSpriteState.Land };
            // Sheet row for each state; Jump and Fall share row 2.
            var rows = new[] { 0, 1, 2, 2, 3, 4, 5, 6, 7, 8, 9 };
            var counts = new[] { 4, 8, 3, 2, 4, 6, 6, 6, 3, 4, 2 };
            var seconds = new[] { .14f, .025f, .06f, .06f, .033f, .045f, .06f, .06f, .07f, .07f, .045f };
            pack.Clips = new HeroSpriteClip[states.Length];
            for (int c = 0; c < states.Length; c++)
            {
                // Idle, Run and WallSlide loop, and every other clip plays once.
                var clip = new HeroSpriteClip { State = states[c], FrameSeconds = seconds[c], Loop = c < 2 || c == 8, Frames = new Sprite[counts[c]] };
                for (int f = 0; f < counts[c]; f++)
                    clip.Frames[f] = Sprite.Create(body, new Rect((f + (c == 3 ? 3 : 0)) * 32, 320 - (rows[c] + 1) * 32, 32, 32), new Vector2(.5f, .0625f), 16);
                pack.Clips[c] = clip;
            }
            // A pack that fails Validate returns null and is not cached.
            if (!pack.Validate(out _)) return null;
            Cache.Add(id, pack);
            return pack;
        }
    }
}
