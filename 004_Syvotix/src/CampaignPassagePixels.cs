/*
 * Lazily builds one 16x16 arrow sprite and caches it in a static field. Every Attach call then
 * adds a new child object that shows the arrow 1.6 units above the parent.
 */
using Syvotix.Campaign;
using UnityEngine;
namespace Syvotix
{
    internal static class CampaignPassagePixels
    {
        private static Sprite arrow;
        public static void Attach(Transform parent)
        {
            if (!arrow)
            {
                var t = new Texture2D(16, 16, TextureFormat.RGBA32, false)
                {
                    filterMode = FilterMode.Point,
                    wrapMode = TextureWrapMode.Clamp,
                    name = "Regional passage arrow"
                };
                // Index is y*16+x with row 0 at the bottom, and unset entries stay fully
                // transparent.
                var pixels = new Color32[256];
                var c = new Color32(249, 214, 124, 255);
                // The shaft is a 10x3 band covering columns 2 to 11 and rows 7 to 9.
                for (var x = 2; x <= 11; x++)
                    for (var y = 7; y <= 9; y++) pixels[y * 16 + x] = c;
                // Two five-pixel diagonals run from (9,4) and (9,12) and meet at (13,8), forming a
                // right-pointing head.
                for (var i = 0; i < 5; i++)
                {
                    pixels[(4 + i) * 16 + 9 + i] = c;
                    pixels[(12 - i) * 16 + 9 + i] = c;
                }
                t.SetPixels32(pixels);
                t.Apply(false, false);
                // The pivot sits at bottom centre, and 16 pixels per unit makes the sprite one
                // unit square.
                arrow = Sprite.Create(t, new Rect(0, 0, 16, 16), new Vector2(.5f, 0), 16);
            }
            var ob = new GameObject("Next sector sign");
            ob.transform.SetParent(parent, false);
            ob.transform.localPosition = (Vector2.up * 1.6f);
            var r = ob.AddComponent<SpriteRenderer>();
            r.sprite = arrow;
            r.sortingOrder = 8;
        }
    }
}
