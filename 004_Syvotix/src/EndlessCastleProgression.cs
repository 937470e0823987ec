/*
 * Holds two world objects for the Endless Castle. The first is a one-use revive shrine on odd
 * segments, which draws itself each frame from a cached set of generated pixel-art sprites. The
 * second is a chest reward that records its run, spawn, segment and coin value, and can be claimed
 * once.
 */
using System;
using UnityEngine;

namespace Syvotix
{
// Endless Castle revive shrine, placed on odd segments. It can be used once.
public sealed class EndlessCastleRevivePoint : MonoBehaviour
{
    /// <summary>
    /// Presumably the distance within which the shrine can be used; nothing here reads it.
    /// </summary>
    public const float UseRadius = 2.4f;
    /// <summary>
    /// Cache shared by all shrines: frames 0–3 animate the active shrine, and frame 4 is the used
    /// look.
    /// </summary>
    static readonly Sprite[] sprites = new Sprite[5];
    public long Segment { get; private set; }
    /// <summary>
    /// Because Segment is odd, floors with a shrine are always even.
    /// </summary>
    public long Floor => Segment + 1L;
    public bool Used { get; private set; }
    public Vector2 StandingPosition => (Vector2)transform.position + Vector2.up * .61f;
    /// <summary>
    /// Stays null until Initialize runs, and Render does nothing until then.
    /// </summary>
    SpriteRenderer image;
    public void Initialize(long segment)
    {
        // Negative or even segments are rejected before any state changes.
        if (segment < 0L || (segment & 1L) == 0L) throw new ArgumentOutOfRangeException("segment");
        Segment = segment; Used = false; image = gameObject.AddComponent<SpriteRenderer>(); image.sortingOrder = 7; Render();
    }
    public bool TryConsume()
    {
        // An inactive or disabled shrine cannot be consumed, and consumption happens only once.
        if (Used || !isActiveAndEnabled) return false;
        Used = true; Render(); return true;
    }
    void LateUpdate() { Render(); }
    void Render()
    {
        if (!image) return;
        // Unused shrines animate over time; used ones keep a fixed frame.
        image.sprite = NativeSprite(Used ? 4 : (int)(Time.time * 6f) & 3);
        image.color = Color.white;
    }
    public static Sprite NativeSprite(int frame)
    {
        // Out-of-range frames are clamped, so any index reuses one of five cached sprites.
        frame = Mathf.Clamp(frame, 0, 4);
        if (sprites[frame]) return sprites[frame];
        const int W = 40, H = 48;
        Color32[] pixels = new Color32[W * H];
        // Put silently ignores pixels outside the 40×48 canvas. Row 0 is the bottom row.
        void Put(int x, int y, Color32 color) { if (x >= 0 && x < W && y >= 0 && y < H) pixels[y * W + x] = color; }
        void Box(int x, int y, int w, int z, Color32 color) { for (int a = 0; a < z; a++) for (int b = 0; b < w; b++) Put(x + b, y + a, color); }
        bool used = frame == 4;
        Color32 line = new Color32(20, 27, 42, 255), shadow = new Color32(72, 85, 108, 255), metal = new Color32(40, 50, 71, 255),
            cap = new Color32(129, 148, 166, 255), gold = new Color32(188, 141, 66, 255), dormant = new Color32(69, 81, 105, 255),
            cyan = new Color32(74, 220, 226, 255), cyanHi = new Color32(221, 255, 233, 255);
        // The used frame swaps the glowing cyans for dull colours.
        if (used) { cyan = dormant; cyanHi = cap; }
        Box(3, 0, 34, 3, line); Box(4, 3, 32, 3, shadow); Box(6, 6, 28, 3, cap); Box(8, 9, 24, 4, metal); Box(9, 12, 22, 3, shadow); Box(10, 15, 20, 2, gold);
        for (int side = 0; side < 2; side++)
        {
            int x = side == 0 ? 7 : 29; Box(x, 13, 4, 22, line); Box(x + 1, 14, 2, 21, shadow); Box(x - 1, 13, 6, 2, cap); Box(x - 2, 33, 7, 3, gold);
            for (int y = 18; y < 32; y += 5) Box(x, y, 4, 1, metal);
        }
        // Draws the arch, peaking at the middle column: x=20 gives top 41, and x=11 gives 37.
        for (int x = 11; x < 30; x++) { int top = 37 + (9 - Mathf.Abs(x - 20)) / 2; Box(x, top, 1, 3, line); Put(x, top + 1, gold); }
        for (int y = 20; y <= 34; y++)
        {
            // Draws the diamond crystal, whose half-width is 5 at y=27 and 2 at y=20 or 34, using
            // integer division.
            int width = Mathf.Max(1, 5 - Mathf.Abs(y - 27) / 2);
            for (int x = 20 - width; x <= 20 + width; x++) Put(x, y, x == 20 - width || x == 20 + width ? line : (x < 20 ? cyan : cyanHi));
        }
        Box(18, 23, 4, 2, cyan); Box(19, 22, 2, 5, cyanHi);
        if (!used)
        {
            // Odd and even frames shift the side sparks by one pixel.
            int flicker = frame & 1;
            for (int y = 20; y < 32; y += 6) { Put(13 - flicker, y, cyan); Put(27 + flicker, y + 1, cyan); }
            Box(16, 17, 8, 1, cyan); Put(16, 18, cyanHi); Put(23, 18, cyanHi);
        }
        else { Put(18, 28, line); Put(19, 27, line); Put(20, 26, line); }
        // Point filtering keeps the pixel art sharp.
        Texture2D tex = new(W, H, TextureFormat.RGBA32, false) { name = "Original castle revive shrine " + frame, filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
        // The second argument to Apply makes the texture no longer readable from script once
        // uploaded.
        tex.SetPixels32(pixels); tex.Apply(false, true);
        // The pivot sits at the bottom centre. At 16 pixels per unit, the sprite is 2.5 by 3
        // units.
        sprites[frame] = Sprite.Create(tex, new Rect(0, 0, W, H), new Vector2(.5f, 0f), 16f); return sprites[frame];
    }
}

// Endless Castle chest reward. The run owns the rules;
// this component tracks one reward box and whether it was claimed.
public sealed class EndlessCastleWorldReward : MonoBehaviour
{
    public long SpawnId { get; private set; }
    public long Segment { get; private set; }
    public int Coins { get; private set; }
    public string RunId { get; private set; }
    public bool Claimed { get; private set; }
    public void Initialize(string runId, EndlessCastleWorldSpawn spawn)
    {
        RunId = runId; SpawnId = spawn.SpawnId; Segment = spawn.Segment;
        // A Chest spawn is worth 1 coin, and any other kind is worth 2.
        Coins = spawn.Kind == EndlessCastleEnemyKind.Chest ? 1 : 2;
        Claimed = false;
    }
    /// <summary>
    /// Returns true only on the first claim after Initialize.
    /// </summary>
    public bool TryClaim()
    {
        if (Claimed) return false;
        Claimed = true; return true;
    }
}
}
