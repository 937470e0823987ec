/*
 * Builds and caches a 16 by 16 pickup sprite for each resource kind, plus a separate crate
 * version. Each sprite is drawn from a small character map onto a transparent canvas.
 */
using System.Collections.Generic;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix.Art
{
    public static class ResourcePickupPixels
    {
        static readonly Dictionary<int,Sprite> cache=new Dictionary<int,Sprite>();

        public static Sprite Get(MvpResourceKind kind,bool crate=false)
        {
            // Adding 10 for crates keeps a kind's crate sprite apart from its loose sprite. The
            // crate map is shared, but its 'h' colour still depends on the kind, so each kind
            // needs its own crate entry.
            int key=(int)kind+(crate?10:0);
            Sprite cached;
            if(cache.TryGetValue(key,out cached))return cached;
            // Coins, Parts and Materials have their own maps. Any other kind uses the last map.
            string[] map=crate?new[]{
                "oooooooooooo","owhhhhhhhhwo","ohwwhhhhwwho","ohhwwhhwwhho","ohhhwwwwhhho","ohhhhwwhhhho",
                "ohhhwwwwhhho","ohhwwhhwwhho","ohwwhhhhwwho","owhhhhhhhhwo","oooooooooooo"
            }:kind==MvpResourceKind.Coins?new[]{
                "...oooo...","..oywwyo..",".oywywyyo.","oyywywyyyo","oyywwwwyyo",".oyywyyo..","..oyyyo...","...ooo...."
            }:kind==MvpResourceKind.Parts?new[]{
                "...oooo...","..owhhwo..",".ohh..hho.","owh.oo.hwo","ohh.oo.hho",".ohh..hho.","..ohhhho..","...oooo..."
            }:kind==MvpResourceKind.Materials?new[]{
                "..oooooooo..",".owhhhhhhho.","owhhwshhhho.","ohhhwshhhho.","ohhhwshhhho.",".ohhhwhhho..","..ooooooo..."
            }:new[]{".ooo.ooo.",".owh.owh.",".oyy.oyy.",".oyy.oyy.",".oyy.oyy.",".ooo.ooo."};
            Texture2D source=new Texture2D(16,16,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};
            Texture2D texture=source;
            Color32[] pixels=new Color32[256];
            for(int row=0;row<map.Length;row++)for(int column=0;column<map[row].Length;column++)
            {
                char key2=map[row][column];
                if(key2=='.')continue;
                // Maps are placed two pixels in from the left and flipped vertically, so map row
                // 0, column 0 lands at texture row 14, column 2. The 'h' colour is grey for Parts
                // and brown for every other kind.
                pixels[(14-row)*16+column+2]=key2=='o'?new Color32(30,29,34,255):key2=='y'?new Color32(240,184,43,255):key2=='w'?new Color32(241,224,166,255):key2=='s'?new Color32(67,76,83,255):kind==MvpResourceKind.Parts?new Color32(146,166,174,255):new Color32(154,91,46,255);
            }
            texture.SetPixels32(pixels);texture.Apply();
            // The sprite name carries the cache key, so crate sprites show the offset key.
            Sprite sprite=Sprite.Create(texture,new Rect(0,0,16,16),Vector2.one*.5f,16);sprite.name="Own physical resource "+key;cache.Add(key,sprite);return sprite;
        }
    }
}
