/*
 * Draws a small civilian figure from a character blueprint into a 32x32 texture, once for each
 * cache key, and returns a cached 16-pixels-per-unit sprite.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Syvotix.Art
{
    /// <summary>32-pixel runtime civilian bodies.</summary>
    public static class CivilianSpriteVisuals {
        static readonly Dictionary<int, Sprite> sprites = new Dictionary<int, Sprite>();
        public static Sprite Body(int variant = 0, int pose = 0, int frame = 0) {
            // The key packs variant&1, a pose code (1, 2 or 8, with any other pose counted as 0)
            // and frame mod 8, so frame -1 maps to 7 and 102 is variant 1, pose 0, frame 2.
            int key=(variant&1)*100+(pose==1?1:(pose==2?2:(pose==8?8:0)))*10+((frame%8)+8)%8;
            if(sprites.TryGetValue(key,out Sprite cached))return cached;
            Color32[] px=new Color32[32*32];
            string[] blueprint={
                "..hhhhhh..",".hffffffh.",".hfovvfoh.","..ffffff..","...ffff...","..bbbbbb..",".bbbbbbbb.",
                "fbbbbbbbbf","fbbwwwwbbf",".bbbbbbbb.","..pppppp..","..pp..pp..","..pp..pp..","..pp..pp..","..oo..oo.."};
            // Only pose 1 shifts the pixels, by a stride of 0 to ±2 that follows the eight frames.
            int stride=pose==1?new[]{0,1,2,1,0,-1,-2,-1}[(frame%8+8)%8]:0;
            for(int row=0;row<blueprint.Length;row++)for(int col=0;col<blueprint[row].Length;col++){char c=blueprint[row][col];if(c=='.')continue;
                // Columns start at x=11, and rows below index 10 shift by +stride on the left half
                // and -stride on the right. Row r lands at texture row 31-(7+r), because textures
                // count upward.
                int x=11+col+(row>10?stride*(col<5?1:-1):0);Color32 color=c=='h'?new Color32(74,48,39,255):c=='v'?new Color32(48,56,61,255):
                    c=='f'?new Color32(222,174,128,255):c=='w'?new Color32(227,225,208,255):c=='b'?(variant==0?new Color32(111,166,199,255):new Color32(191,137,76,255)):
                    c=='p'?new Color32(79,87,110,255):new Color32(32,35,40,255);px[(31-(7+row))*32+x]=color;}
            Texture2D t=new Texture2D(32,32,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};t.SetPixels32(px);t.Apply();
            return sprites[key]=Sprite.Create(t,new Rect(0,0,32,32),new Vector2(.5f,.5f),16);
        }
    }
}
