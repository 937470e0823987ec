/*
 * Gives an actor a single ten-second shield shown as a cyan ring. The shield is active only while
 * the actor is alive and the time has not run out.
 */
using UnityEngine;
namespace Syvotix{public sealed class RuntimePersonalPauseShield:MonoBehaviour{float until;bool used;SpriteRenderer ring;Texture2D pixels;Sprite sprite;public bool Active=>Time.time<until&&GetComponent<PrototypeActor>()?.Alive==true;public float Remaining=>Active?Mathf.Max(0,until-Time.time):0;
/// <summary>
/// The ring keeps pixels whose centers lie 18 to 20 pixels from the middle of a 40-pixel square,
/// which is 2.5 units wide. The used flag blocks any second grant, even after Cancel.
/// </summary>
public void GrantOnce(){if(used)return;used=true;until=Time.time+10;var colors=new Color32[40*40];for(int y=0;y<40;y++)for(int x=0;x<40;x++){float d=Vector2.Distance(new Vector2(x+.5f,y+.5f),new Vector2(20,20));if(d>=18&&d<20)colors[y*40+x]=new Color32(93,214,255,210);}pixels=new Texture2D(40,40,TextureFormat.RGBA32,false){filterMode=FilterMode.Point};pixels.SetPixels32(colors);pixels.Apply(false,true);sprite=Sprite.Create(pixels,new Rect(0,0,40,40),Vector2.one*.5f,16);var child=new GameObject("Personal menu ten-second shield");child.transform.SetParent(transform,false);ring=child.AddComponent<SpriteRenderer>();ring.sprite=sprite;ring.sortingOrder=24;}public void Cancel(){until=0;if(ring)ring.enabled=false;}void LateUpdate(){if(ring)ring.enabled=Active;}void OnDestroy(){if(sprite)Destroy(sprite);if(pixels)Destroy(pixels);}}}
