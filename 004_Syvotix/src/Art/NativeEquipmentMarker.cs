/*
 * Replaces an ExplosiveBarrel's sprite with generated pixel art, in an explosive or a
 * non-explosive variant, and flashes a lit version while the barrel is armed. Initialize binds the
 * barrel's SpriteRenderer and builds both sprites. RefreshVisual runs every LateUpdate and
 * switches between the two sprites on a twelve-step-per-second cycle measured from the arming
 * time.
 */
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>Pixel-art TNT/landmine crate with a flashing fuse animation.</summary>
    public sealed class NativeEquipmentMarker : MonoBehaviour
    {
        /// <summary>
        /// A negative value means not yet armed; it is set on the first refresh that sees IsArmed.
        /// </summary>
        private float armedAt = -1f;
        private SpriteRenderer target;
        private ExplosiveBarrel barrel;
        private Sprite normal, lit;
        private bool tnt;
        public bool IsTnt => tnt;

        public void Initialize(ExplosiveBarrel source, bool explosive)
        {
            barrel = source;
            tnt = explosive;
            target = source.GetComponent<SpriteRenderer>();
            normal = Create(explosive, false);
            lit = Create(explosive, true);
        }

        public void RestorePresentation(ExplosiveBarrel source, bool explosive, float armedElapsed)
        {
            Initialize(source, explosive);
            // Moves the arming time back by the elapsed armed seconds so a restored barrel resumes
            // in the same flash phase; a negative input counts as zero.
            armedAt = source.IsArmed ? Time.time - Mathf.Max(0.0f, armedElapsed) : -1.0f;
            RefreshVisual();
        }

        private void LateUpdate()
        {
            RefreshVisual();
        }

        private void RefreshVisual()
        {
            if (target == null || barrel == null) return;
            if (barrel.IsArmed && armedAt < 0f) armedAt = Time.time;
            // Lit on even twelfth-second steps since arming. Example: 0.05 s in is step 0 and lit,
            // while 0.1 s is step 1 and normal.
            bool flash = barrel.IsArmed && Mathf.FloorToInt((Time.time - armedAt) * 12f) % 2 == 0;
            target.sprite = flash ? lit : normal;
            // The color is forced to white every frame, overriding any tint set elsewhere on the
            // renderer.
            target.color = Color.white;
        }

        private static Sprite Create(bool explosive, bool burning)
        {
            string[] rows = explosive ? new[] {
                "........o.......", ".......oyo......", ".......o........", "...oooooooooo...",
                "...orrrrrrrro...", "...orhhhhhhro...", "...owwwwwwwwo...", "...oworrwrowo...",
                "...owowwrowwo...", "...owwwwwwwwo...", "...orrrrrrrro...", "...orssssssro...", "...oooooooooo..."
            } : new[] {
                "................", "................", "...oooooooooo...", "..odddddddddd o..".Replace(" ", ""),
                "..odddddddddd o..".Replace(" ", ""), "..ooohhhhooooo..", "..ododddoddodo..", "..ododdwoddodo..",
                "..ododddoddodo..", "..odooooooo odo..".Replace(" ", ""), "..osssssssssso..", "..oooooooooooo.."
            };
            Texture2D texture = new Texture2D(16, 16, TextureFormat.RGBA32, false) { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            Color32[] pixels = new Color32[256];
            for (int y = 0; y < rows.Length; y++)
                for (int x = 0; x < rows[y].Length && x < 16; x++)
                {
                    char c = rows[y][x];
                    Color32 color = c == 'o' ? new Color32(35, 27, 27, 255) :
                        c == 'r' ? new Color32(179, 51, 39, 255) :
                        c == 'y' ? new Color32(255, 222, 90, 255) :
                        c == 'w' ? new Color32(237, 220, 185, 255) :
                        c == 'h' ? new Color32(239, 115, 70, 255) :
                        c == 's' ? new Color32(109, 71, 42, 255) : new Color32(182, 135, 75, 255);
                    // The burning variant brightens every 'y' pixel and the whole top row.
                    if (burning && (c == 'y' || y == 0)) color = new Color32(255, 240, 145, 255);
                    // Rows fill from the top of the texture down; '.' cells stay transparent.
                    if (c != '.') pixels[(15 - y) * 16 + x] = color;
                }
            texture.SetPixels32(pixels);
            texture.Apply();
            // At 16 pixels per unit the sprite is one world unit square.
            return Sprite.Create(texture, new Rect(0, 0, 16, 16), new Vector2(.5f, .5f), 16);
        }
    }
}
