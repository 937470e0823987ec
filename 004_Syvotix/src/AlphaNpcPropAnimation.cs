/*
 * Shows an NPC's held prop by cycling six 16-pixel frames cut from a sprite strip for each
 * resource, animating only during working or attacking poses. Decoded strips are cached statically
 * and freed when a play session starts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
[DefaultExecutionOrder(30)]
public sealed class AlphaNpcPropAnimation : MonoBehaviour
{
 static readonly Dictionary<string,Pack> packs=new();
 sealed class Pack { public Texture2D Texture; public Sprite[] Frames; }
 CivilianPilot owner; SpriteRenderer tool; AlphaNpcActions actions; Pack pack;
 public void Initialize(CivilianPilot npc,SpriteRenderer renderer){owner=npc;tool=renderer;actions=npc.GetComponent<AlphaNpcActions>();pack=Load(npc.AlphaDefinition.ArtResource);}
 static Pack Load(string resource)
 {
  if(packs.TryGetValue(resource,out var loaded))return loaded;
  var asset=Resources.Load<TextAsset>(resource+"-prop-sequence.png");if(!asset)return null;
  var tx=new Texture2D(2,2,TextureFormat.RGBA32,false);
  // The bytes must decode to a strip of exactly 96 by 16 pixels; any failure returns null without
  // caching, so the load is tried again on the next request.
  if(!tx.LoadImage(asset.bytes)||tx.width!=96||tx.height!=16){Object.Destroy(tx);return null;}
  tx.filterMode=FilterMode.Point;tx.wrapMode=TextureWrapMode.Clamp;
  loaded=new Pack{Texture=tx,Frames=new Sprite[6]};
  for(int i=0;i<6;i++)loaded.Frames[i]=Sprite.Create(tx,new Rect(i*16,0,16,16),new Vector2(.25f,5f/16),16);
  packs.Add(resource,loaded);return loaded;
 }
 void LateUpdate()
 {
  if(pack==null||!owner||!tool)return; if(!owner.Alive||owner.MountedEquipment){tool.enabled=false;return;}
  // Frames advance every 0.12 seconds and wrap after six: an AnimationTime of 0.5 gives frame 4,
  // and 0.8 gives frame 0. Other poses hold frame 0.
  int i=actions && (actions.Pose=="interact"||actions.Pose=="build"||actions.Pose=="construct"||actions.Pose=="attack_anticipation"||actions.Pose=="attack_active")?Mathf.FloorToInt(actions.AnimationTime/.12f)%6:0;
  tool.sprite=pack.Frames[i];
 }
 public static Sprite ProjectileSprite(AlphaActorDefinition definition)
 {
  var loaded=definition==null?null:Load(definition.ArtResource);return loaded==null?null:loaded.Frames[0];
 }
 [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]static void Reset()
 {
  foreach(var loaded in packs.Values){foreach(var sprite in loaded.Frames)if(sprite)Object.Destroy(sprite);if(loaded.Texture)Object.Destroy(loaded.Texture);}
  packs.Clear();
 }
}
}
