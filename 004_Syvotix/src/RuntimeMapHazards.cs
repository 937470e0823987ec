/*
 * Defines serializable hazard layouts and their saved runtime state, builds a hazard GameObject
 * from a definition, and draws small pixel sprites for hazard kinds. HazardPixels keeps one sprite
 * per kind in a static cache, along with the textures behind them.
 */
using System;
using System.Collections.Generic;
using Syvotix.World;
using UnityEngine;
namespace Syvotix{
[Serializable]public sealed class MapHazardDefinition{public MapHazardKind Kind;public Vector2 Position,Size=new Vector2(1.2f,2.2f),Travel;public float Period=4,Phase;}[Serializable]public sealed class MapHazardState{public float Clock,Warning,Puddle;public bool Collapsed,StorySuppressed;public DebrisState Debris;public bool HasDamageState,HasSourceSupport;public float SourceHealth,EmissionAngle,SupportHealth,AuthoredMaximum;public Vector2Int SourceSupportCell;public Vector2 PuddlePosition;}
/// <summary>
/// The object is parented without keeping its world position and is then placed at the definition's
/// Position before Initialize receives the world and the definition.
/// </summary>
public static class RuntimeMapHazards{public static RuntimeMapHazard Create(BlockWorld world,Transform parent,MapHazardDefinition definition){var gameObject=new GameObject("Map hazard "+definition.Kind);gameObject.transform.SetParent(parent,false);gameObject.transform.position=definition.Position;var hazard=gameObject.AddComponent<RuntimeMapHazard>();hazard.Initialize(world,definition);return hazard;}}
/// <summary>
/// Runs at SubsystemRegistration, before the first scene loads, so any sprites and textures still
/// held in the static caches are destroyed and the caches emptied instead of reused.
/// </summary>
static class HazardPixels{static readonly Dictionary<int,Sprite>sprites=new Dictionary<int,Sprite>();static readonly List<Texture2D>textures=new List<Texture2D>();[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]static void Reset(){foreach(var sprite in sprites.Values)if(sprite)UnityEngine.Object.Destroy(sprite);foreach(var texture in textures)if(texture)UnityEngine.Object.Destroy(texture);sprites.Clear();textures.Clear();}
/// <summary>
/// Row strings run top to bottom, so row y goes to texture row height-y-1. For the 8-row face of
/// kind 2, row 0 fills indices 56 to 63. A '0' is the dark outline, any other non-dot is the fill,
/// and a dot stays transparent. Kinds other than 1, 2 and 3 share the last face. At 16 pixels per
/// unit, a 10-pixel face is 0.625 units wide.
/// </summary>
public static Sprite Sprite(int kind){if(sprites.TryGetValue(kind,out var existing))return existing;string[]face;switch(kind){case 2:face=new[]{"..x..x..",".xx..xx.","xx.xx.xx",".xxxxxx.","xx.xx.xx",".xxxxxx.","..xxxx..","...xx..."};break;case 3:face=new[]{"..x..","..x..",".xxx.","xxxxx",".xxx.","..x.."};break;default:face=kind==1?new[]{"..000000..",".0..xx..0.","0x..xx..x0","0xx.xx.xx0","0xxxxxxxx0","0xxxxxxxx0","0xx.xx.xx0","0x..xx..x0",".0..xx..0.","..000000.."}:new[]{"..000000..","..0xxxx0..","000xxxx000","0xxxxxxxx0","00xxxxxx00","..0xxxx0..","..000000.."};break;}var width=face[0].Length;var height=face.Length;var colors=new Color32[width*height];for(int y=0;y<height;y++)for(int x=0;x<width;x++)if(face[y][x]!='.')colors[(height-y-1)*width+x]=face[y][x]=='0'?new Color32(32,39,44,255):new Color32(151,168,166,255);var texture=new Texture2D(width,height,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};texture.SetPixels32(colors);texture.Apply(false,false);textures.Add(texture);var sprite=UnityEngine.Sprite.Create(texture,new Rect(0,0,width,height),Vector2.one*.5f,16);sprites[kind]=sprite;return sprite;}}
}
