/*
 * Generates the castle's pixel art (room backdrop, torch flames, crests and ghost frames) into
 * point-filtered textures at 16 pixels per unit, caching each sprite in a static array on first
 * request. BuildRoom places the backdrop, two crests and two torches under a parent, and each
 * torch gets an EndlessCastleWorldFlame that swaps in cached flame frames over time. The caches
 * are destroyed and emptied on subsystem registration.
 */
using System;
using UnityEngine;
namespace Syvotix {
public static class EndlessCastleWorldPixels {
 private static readonly Sprite[] rooms=new Sprite[4]; private static readonly Sprite[] ghosts=new Sprite[12]; private static readonly Sprite[] torches=new Sprite[4]; private static readonly Sprite[] banners=new Sprite[4];
 private static readonly Color32 Stone=new Color32(34,37,49,255), Mortar=new Color32(16,18,29,255);
 /// <summary>
 /// Apply(false, true) uploads without mipmaps and drops the CPU-side pixel copy, so these textures
 /// cannot be read back or edited later.
 /// </summary>
 private static Sprite Make(int width,int height,Color32[] pixels,string name,Vector2 pivot){var t=new Texture2D(width,height,TextureFormat.RGBA32,false){name=name};t.filterMode=FilterMode.Point;t.wrapMode=TextureWrapMode.Clamp;t.SetPixels32(pixels);t.Apply(false,true);return Sprite.Create(t,new Rect(0,0,width,height),pivot,16);}
 /// <summary>
 /// Out-of-bounds writes are ignored, so shapes may extend past the edges and are simply clipped.
 /// </summary>
 private static void Put(Color32[] p,int w,int h,int x,int y,Color32 color){if(x>=0&&x<w&&y>=0&&y<h)p[y*w+x]=color;}
 private static void Box(Color32[] p,int w,int h,int x,int y,int width,int height,Color32 color){for(int yy=0;yy<height;yy++)for(int xx=0;xx<width;xx++)Put(p,w,h,x+xx,y+yy,color);}
 // 512×256 logical pixels. Reusable background only; no collider and no pickup.
 public static Sprite Room(int variant){variant&=3;if(rooms[variant])return rooms[variant];var p=new Color32[512*256];for(int y=0;y<256;y++)for(int x=0;x<512;x++){int edge=((y/8)&1)*8;bool m=y%8==0||((x+edge)%16==0);int shade=((x*23+y*17+variant*11)&7)-3;p[y*512+x]=m?Mortar:new Color32((byte)(Stone.r+shade),(byte)(Stone.g+shade),(byte)(Stone.b+shade),255);}
  // Four lancet windows are centred at x = 48, 160, 272 and 384. Each pointed top follows 222 −
  // 2|x|, and each window is followed 50 px to the right by a pillar with ledges every 28 rows.
  Color32 dark=new Color32(48,49,64,255),blue=new Color32(9,12,22,255),stone=new Color32(59,61,77,255);
  for(int i=0;i<4;i++){int cx=48+i*112;for(int y=108;y<222;y++)for(int x=-25;x<=25;x++){int top=222-Math.Abs(x)*2;if(y>top)continue;bool frame=Math.Abs(x)>21||y<112||y>=top-3;Color32 c=frame?dark:blue;if(!frame&&y>130&&x%11==0)c=new Color32(34,48,69,255);if(!frame&&(y==146||y==178))c=new Color32(37,45,60,255);Put(p,512,256,cx+x,y,c);}Box(p,512,256,cx-30,104,60,4,stone);Box(p,512,256,cx-30,99,60,5,dark);int px=cx+50;Box(p,512,256,px,0,12,256,dark);Box(p,512,256,px+2,0,3,256,stone);for(int y=0;y<256;y+=28){Box(p,512,256,px-3,y,18,3,stone);Box(p,512,256,px-2,y+3,16,2,Mortar);}}
  // Side wall details sit at x = 55 and 453. Variant 1 draws four rows of coloured vertical
  // strips, variant 2 a column of chain links every 6 px, and variants 0 and 3 staggered short
  // bars.
  for(int side=0;side<2;side++){int x=side==0?55:453;if(variant==1)for(int i=0;i<4;i++){int top=18+i*21;Box(p,512,256,x-14,top,29,3,new Color32(61,39,40,255));for(int j=0;j<8;j++){int cx=x-12+j*3;Color32 c=new Color32((byte)(44+j*5),(byte)(40+(j%3)*7),(byte)(57+(j%2)*16),255);Box(p,512,256,cx,top+3,2,10+(j%3),c);}}else if(variant==2)for(int y=4;y<224;y+=6){Box(p,512,256,x,y,3,4,dark);Put(p,512,256,x+1,y+1,stone);}else for(int i=20;i<100;i+=13){int o=(i/13%3)*4;Box(p,512,256,x+o,i,7,2,new Color32(52,53,66,255));Box(p,512,256,x+o+6,i-5,2,6,Mortar);}}
  // The pivot is the bottom-left corner, so the 512×256 image spans 32×16 units up and right from
  // the parent.
  rooms[variant]=Make(512,256,p,"Castle native Gothic room "+variant,Vector2.zero);return rooms[variant];}
 public static Sprite Torch(int frame){frame&=3;if(torches[frame])return torches[frame];var p=new Color32[12*20];Box(p,12,20,4,1,4,9,new Color32(72,50,46,255));Box(p,12,20,2,6,8,3,new Color32(101,91,86,255));
  // Flame half-width is min(3, 19 − y), so it narrows toward the top. Rows where (y + frame) % 4
  // == 0 shift one pixel right, giving the four frames their flicker. Rows below 13 are the pale
  // core.
  for(int y=8;y<19;y++)for(int x=2;x<10;x++){int dy=19-y,sway=((y+frame)%4==0)?1:0;if(Math.Abs(x-6-sway)>Math.Min(3,dy))continue;Color32 c=y<13?new Color32(255,222,117,255):(x%3==0?new Color32(246,108,54,255):new Color32(255,165,70,255));Put(p,12,20,x,y,c);}torches[frame]=Make(12,20,p,"Castle native flame "+frame,new Vector2(0.5f,0));return torches[frame];}
 /// <summary>
 /// Even variants use the first cloth colour and odd variants the second. Below y 11 the cloth
 /// tapers to a point, and the top-centre pivot hangs it from its rod.
 /// </summary>
 public static Sprite Banner(int variant){variant&=3;if(banners[variant])return banners[variant];var p=new Color32[24*56];Color32 red=variant%2==0?new Color32(69,35,52,255):new Color32(35,52,72,255),dark=new Color32(30,26,39,255);for(int y=2;y<51;y++)for(int x=3;x<21;x++)if(y>10||Math.Abs(x-12)<(y/2+2))Put(p,24,56,x,y,x%6==3?dark:red);Box(p,24,56,0,50,24,3,new Color32(94,83,65,255));Color32 bone=new Color32(125,120,101,255);Box(p,24,56,8,27,8,9,bone);Box(p,24,56,6,29,12,5,bone);Box(p,24,56,8,28,2,3,dark);Box(p,24,56,14,28,2,3,dark);Box(p,24,56,10,25,4,3,bone);banners[variant]=Make(24,56,p,"Castle native tattered crest "+variant,new Vector2(0.5f,1));return banners[variant];}
 // 8 calm frames then 4 warning frames. Each is 32×32.
 public static Sprite Ghost(int frame,bool warning){int i=(frame&7)+(warning?8:0);if(i>=12)i=8|(frame&3);if(ghosts[i])return ghosts[i];var p=new Color32[1024];Color32 outline=new Color32(34,64,90,255),body=new Color32(104,154,181,220),glow=warning?new Color32(233,247,255,245):new Color32(164,208,226,235),bone=new Color32(229,242,249,250),blue=new Color32(25,33,62,255),highlight=new Color32(111,236,245,255);
  // Any frame and flag map into the 12 cache slots. For example, frame 13 with warning gives
  // (13&7)+8 = 13, which folds to 8|(13&3) = 9. A slot is drawn once from whichever frame first
  // requests it.
  for(int y=4;y<29;y++)for(int x=4;x<28;x++){int width=(y<=19)?10:11-Math.Abs(y-21)/2;if(y<10)width=8+(frame&1);if(Math.Abs(x-16)>width)continue; if(y<10&&(x+frame/2)%7<3&&y<8+(x%3))continue;bool edge=Math.Abs(x-16)==width||y==28;Put(p,32,32,x,y,edge?outline:(x<10||y<12?body:glow));}
  for(int side=-1;side<=1;side+=2)for(int y=9;y<20;y++)for(int d=0;d<4;d++)Put(p,32,32,16+side*(11+d),y+(frame%3-1),d==3?outline:body);Box(p,32,32,11,20,3,4,blue);Box(p,32,32,19,20,3,4,blue);Put(p,32,32,12,21,highlight);Put(p,32,32,20,21,highlight);Box(p,32,32,15,13,3,warning?7:4,blue);
  Box(p,32,32,10,25,10,2,bone);if(warning){Box(p,32,32,15,14,3,4,highlight);Put(p,32,32,4+(frame&3),26,highlight);Put(p,32,32,27-(frame&3),25,highlight);}ghosts[i]=Make(32,32,p,"Castle native spirit "+i,new Vector2(.5f,.5f));return ghosts[i];}
 public static void BuildRoom(Transform parent,int variant){var g=new GameObject("Lancet windows brickwork ribs and chains");g.transform.SetParent(parent,false);var r=g.AddComponent<SpriteRenderer>();r.sprite=Room(variant);r.sortingOrder=-20;
  // Two simple animated readable torches on bracket-height side wall.
  for(int side=0;side<2;side++){var banner=new GameObject("Tattered castle crest");banner.transform.SetParent(parent,false);banner.transform.localPosition=new Vector2(side==0?5:27,15);var b=banner.AddComponent<SpriteRenderer>();b.sprite=Banner(variant);b.sortingOrder=-15;var o=new GameObject("Readable animated castle torch");o.transform.SetParent(parent,false);o.transform.localPosition=new Vector2(side==0?4.4f:27.4f,side==0?4.4f:11.4f);var t=o.AddComponent<SpriteRenderer>();t.sprite=Torch(0);t.sortingOrder=12;if(side==1)t.color=new Color(.55f,.8f,1);o.AddComponent<EndlessCastleWorldFlame>().Initialize(t,side+variant);}}
 /// <summary>
 /// Sprites and textures made here are never released elsewhere, so this clears them at subsystem
 /// registration.
 /// </summary>
 [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] private static void Reset(){Clear(rooms);Clear(ghosts);Clear(torches);Clear(banners);}
 private static void Clear(Sprite[] sprites){for(int i=0;i<sprites.Length;i++)if(sprites[i]){var t=sprites[i].texture;UnityEngine.Object.Destroy(sprites[i]);if(t)UnityEngine.Object.Destroy(t);sprites[i]=null;}}
}
/// <summary>
/// Cycles the torch sprite at ten frames per second. The phase offset passed by BuildRoom (side +
/// variant) keeps the two torches in a room one frame apart.
/// </summary>
public sealed class EndlessCastleWorldFlame:MonoBehaviour{
 SpriteRenderer image;int phase;
 public void Initialize(SpriteRenderer renderer,int offset){image=renderer;phase=offset;}
 void Update(){ if(image)image.sprite=EndlessCastleWorldPixels.Torch((int)(Time.time*10)+phase);}
}
}
