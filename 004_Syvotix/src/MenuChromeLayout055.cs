/*
 * Lays out and draws a menu's four corner panels and central content area, paints small animated
 * pixel-art mission markers, and maps gamepads to persistent alias keys. Marker drawing runs
 * through Frames, which paints a Pixels buffer, uploads it to a point-filtered texture, wraps it
 * as a sprite and caches it per frame. Attach then places the sprites under a parent, and
 * MissionPixelAnimation cycles them. Device profiles load lazily from PlayerPrefs JSON in Ensure,
 * assign keys in KeyFor, write back through Save, and Invalidate drops both caches so the next
 * call reloads.
 */
using System;
using System.Text;
using UnityEngine;

namespace Syvotix {
    /// <summary>
    /// Example for 1000x800: gap = min(8, 8) = 8, top = 58, bottom = 82, half = (1000-24)/2 = 488.
    /// Panels are (8,8,488,58), (504,8,488,58), (8,710,488,82) and (504,710,488,82), and Content is
    /// (8,74,984,628).
    /// </summary>
    public readonly struct MenuChromeLayout055 {
        public readonly Rect[] Panels;
        public readonly Rect Content;
        public MenuChromeLayout055(float width, float height) {
            // Clamping to 1 keeps the gap, bar heights and panel widths positive even for a zero
            // or negative size.
            width = Mathf.Max(1f, width); height = Mathf.Max(1f, height);
            float gap = Mathf.Min(8f, Mathf.Min(width, height) * .010f);
            // Widths under 600 get taller bars, capped at 18% (top) and 24% (bottom) of the
            // height.
            float top = Mathf.Min(width < 600f ? 76 : 58, height * .18f);
            float bottom = Mathf.Min(width < 600f ? 100 : 82, height * .24f);
            float half = (width - 3f * gap) * .5f;
            // Order is top-left, top-right, bottom-left, bottom-right.
            Panels = new[] { new Rect(gap,gap,half,top), new Rect(2f*gap+half,gap,half,top), new Rect(gap,height-bottom-gap,half,bottom), new Rect(2f*gap+half,height-bottom-gap,half,bottom) };
            // Content fills the band between the bars with one gap of margin on each side, and its
            // height never drops below 1.
            Content = new Rect(gap, top + 2f*gap, width-2f*gap, Mathf.Max(1f, height-top-bottom-4f*gap));
        }
        public static Rect PanelHeading(Rect panel) => new Rect(panel.x+8f, panel.y+3f, Mathf.Max(1f,panel.width-16f), 20f);
        /// <summary>
        /// The value area starts 24 below the panel top, just under the 20-high heading. A
        /// reserveRight of 100 ends the text at xMax-108, clear of the ProfileAction rectangle.
        /// </summary>
        public static Rect PanelValue(Rect panel, float reserveRight = 0f) => new Rect(panel.x+8f, panel.y+24f, Mathf.Max(1f,panel.width-16f-reserveRight), Mathf.Max(1f,panel.height-27f));
        /// <summary>
        /// 92x30 button inset 8 from the right and 7 from the bottom edge.
        /// </summary>
        public static Rect ProfileAction(Rect panel) => new Rect(panel.xMax-100f, panel.yMax-37f, 92f, 30f);
        /// <summary>
        /// Uses GUI calls, so it must run inside an OnGUI pass. Styles are copied from the given
        /// label each call, forcing size 11 and rich text off so markup in the strings shows
        /// literally.
        /// </summary>
        public static void DrawPanel(Rect panel, string heading, string value, GUIStyle label, float reserveRight = 0f) {
            int oldDepth = GUI.depth;
            GUI.depth = -10;
            // The finally restores the caller's depth even if drawing throws.
            try {
                GUI.DrawTexture(panel, Texture2D.whiteTexture, ScaleMode.StretchToFill, false, 0f, new Color(.025f,.045f,.07f,.96f),0,0);
                var h = new GUIStyle(label){fontSize=11,fontStyle=FontStyle.Bold,wordWrap=true,richText=false};
                var v = new GUIStyle(label){fontSize=11,wordWrap=true,richText=false};
                GUI.Label(PanelHeading(panel), heading, h);
                GUI.Label(PanelValue(panel, reserveRight), value, v);
            } finally { GUI.depth = oldDepth; }
        }
    }
}
namespace Syvotix {
    using System.Collections.Generic; using System.Linq; using System.Security.Cryptography; using System.Text;
    using UnityEngine; using UnityEngine.InputSystem; using UnityEngine.SceneManagement;
    public static class MissionPixelVisuals {
        static readonly Dictionary<string,Sprite> Cache=new Dictionary<string,Sprite>();
        static readonly Color32 Ink=new Color32(20,25,39,255), Steel=new Color32(84,106,125,255), Light=new Color32(186,211,217,255), Gold=new Color32(249,196,76,255), Cyan=new Color32(63,224,227,255), White=new Color32(238,246,217,255);
        /// <summary>
        /// Row-major buffer in Texture2D order, so row 0 is the bottom of the sprite and y grows
        /// upward. Writes outside the bounds are silently dropped.
        /// </summary>
        sealed class Pixels { readonly int width,height; public readonly Color32[] Data;
            public Pixels(int w,int h){width=w;height=h;Data=new Color32[w*h];}
            public void Pixel(int x,int y,Color32 color){if(x<0||y<0||x>=width||y>=height)return;Data[y*width+x]=color;}
            public void Rect(int x,int y,int w,int h,Color32 c){for(int yy=y;yy<y+h;yy++)for(int xx=x;xx<x+w;xx++)Pixel(xx,yy,c);}
            /// <summary>
            /// Integer test x²ry² + y²rx² ≤ rx²ry². With rx=2 and ry=1, the point (2,0) passes (4 ≤
            /// 4), but (1,1) fails (5 &gt; 4).
            /// </summary>
            public void Ellipse(int cx,int cy,int rx,int ry,Color32 c){for(int y=-ry;y<=ry;y++)for(int x=-rx;x<=rx;x++)if(x*x*ry*ry+y*y*rx*rx<=rx*rx*ry*ry)Pixel(cx+x,cy+y,c);}
            /// <summary>
            /// Bresenham line with both endpoints drawn. Equal endpoints give a single pixel.
            /// </summary>
            public void Line(int x0,int y0,int x1,int y1,Color32 c){int dx=Math.Abs(x1-x0),sx=x0<x1?1:-1,dy=-Math.Abs(y1-y0),sy=y0<y1?1:-1,err=dx+dy;for(;;){Pixel(x0,y0,c);if(x0==x1&&y0==y1)break;int e2=2*err;if(e2>=dy){err+=dy;x0+=sx;}if(e2<=dx){err+=dx;y0+=sy;}}}}
        /// <summary>
        /// Concentric fills leave rings of ink, steel, energy and ink, then clear the interior to
        /// transparent. Two white sparks move vertically in opposite directions as the frame index
        /// changes.
        /// </summary>
        static void Arch(Pixels p,int cx,int cy,int rx,int ry,Color32 energy,int frame){p.Ellipse(cx,cy,rx,ry,Ink);p.Ellipse(cx,cy,rx-1,ry-1,Steel);p.Ellipse(cx,cy,rx-3,ry-3,energy);p.Ellipse(cx,cy,rx-4,ry-4,Ink);p.Ellipse(cx,cy,rx-5,ry-5,new Color32(0,0,0,0));p.Pixel(cx-rx+3,cy+frame-1,White);p.Pixel(cx+rx-3,cy-frame+1,White);}
        /// <summary>
        /// Each frame is cached as "key:index" and paint runs only on a cache miss, so one key must
        /// always paint identical pixels. At 16 pixels per unit a 32x40 sprite spans 2x2.5 units,
        /// pivoted at bottom-centre or centre.
        /// </summary>
        static Sprite[] Frames(string key,int w,int h,bool bottomPivot,int count,System.Action<Pixels,int> paint){var frames=new Sprite[count];for(int f=0;f<count;f++){string id=key+":"+f;Sprite sprite;if(!Cache.TryGetValue(id,out sprite)){var pixels=new Pixels(w,h);paint(pixels,f);var texture=new Texture2D(w,h,TextureFormat.RGBA32,false){name=id,filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp,hideFlags=HideFlags.DontSave};texture.SetPixels32(pixels.Data);texture.Apply(false,false);sprite=Sprite.Create(texture,new Rect(0,0,w,h),new Vector2(.5f,bottomPivot?0f:.5f),16f);sprite.name=id;sprite.hideFlags=HideFlags.DontSave;Cache[id]=sprite;}frames[f]=sprite;}return frames;}
        /// <summary>
        /// Throws on a null parent, and frames must be non-empty. The animation component is added
        /// only when there is more than one frame.
        /// </summary>
        static SpriteRenderer Attach(Transform parent,string key,Sprite[] frames,float seconds){if(parent==null)throw new System.ArgumentNullException("parent");var go=new GameObject("Mission pixels "+key);go.transform.SetParent(parent,false);var renderer=go.AddComponent<SpriteRenderer>();renderer.sprite=frames[0];renderer.sortingOrder=15;if(frames.Length>1)go.AddComponent<MissionPixelAnimation>().Configure(renderer,frames,seconds);return renderer;}
        /// <summary>
        /// Alpha is forced to 255 and the RGB bytes go into the key, so each distinct suit colour
        /// gets its own cached sprites. Colours differing only in alpha share one entry.
        /// </summary>
        public static void Rescue(Transform parent,Color heroColor){var suit=(Color32)heroColor;suit.a=255;string key="rescue-"+suit.r+"-"+suit.g+"-"+suit.b;Attach(parent,key,Frames(key,32,40,false,4,(p,f)=>{Arch(p,16,18,12,16,Cyan,f);p.Ellipse(16,23,4,5,Ink);p.Ellipse(16,24,3,3,new Color32(234,170,119,255));p.Line(13,26,19,26,Ink);p.Line(14,24,14,24,Ink);p.Line(18,24,18,24,Ink);p.Rect(12,12,9,9,Ink);p.Rect(13,13,7,7,suit);p.Line(13,18,19,15,Light);p.Line(19,18,13,15,Light);p.Rect(12,7,4,5,Ink);p.Rect(17,7,4,5,Ink);for(int x=6;x<=26;x+=5)p.Line(x,5,x,29,Steel);p.Line(5,5,27,5,Light);p.Line(5,29,27,29,Light);p.Rect(23,14,5,6,Ink);p.Rect(24,15,3,4,Gold);p.Pixel(25,16,Ink);p.Pixel(4+f*2,32+(f%2),White);}),.16f);Arrow(parent,1.55f);}
        /// <summary>
        /// The banner wave offset comes from (x/4+f)%4: 0 gives +1, 2 gives -1, otherwise 0. At
        /// f=0, column 11 gives -1, 12–15 give 0 and 16–19 give +1, and the bands shift one step
        /// per frame.
        /// </summary>
        public static void Checkpoint(Transform parent,bool active){string key=active?"checkpoint-active":"checkpoint-idle";Attach(parent,key,Frames(key,32,40,true,4,(p,f)=>{p.Line(9,1,9,35,Ink);p.Line(10,1,10,35,Light);p.Line(5,0,14,0,Ink);p.Line(7,1,12,1,Steel);p.Ellipse(10,36,2,2,Gold);Color32 banner=active?new Color32(63,192,111,255):new Color32(175,81,72,255);for(int x=11;x<=27;x++){int wave=(x/4+f)%4==0?1:((x/4+f)%4==2?-1:0);for(int y=24+wave;y<=33+wave;y++)p.Pixel(x,y,(y==24+wave||y==33+wave||x==27)?Ink:banner);}p.Line(16,29,19,26,White);p.Line(19,26,24,31,White);if(active){p.Pixel(5,31+f,Gold);p.Pixel(29,24+f,Gold);}}),.18f);}
        /// <summary>
        /// A closed portal has one frame, so it gets no animation component. In the live portal,
        /// streak i sits at y = 13 + ((i*9 + f*3) % 28), keeping it within rows 13–40; for i=1 and
        /// f=2 that is y=28.
        /// </summary>
        public static void Portal(Transform parent,bool closed){string key=closed?"portal-closed":"portal-live";Attach(parent,key,Frames(key,48,56,false,closed?1:4,(p,f)=>{Arch(p,24,27,18,24,closed?Steel:Cyan,f);for(int side=-1;side<=1;side+=2){int cx=24+side*19;p.Rect(cx-2,6,5,9,Ink);p.Rect(cx-1,7,3,6,Steel);p.Pixel(cx,11,closed?Gold:Cyan);}p.Line(9,2,39,2,Ink);p.Line(12,3,36,3,Light);if(closed){for(int y=12;y<=43;y++){int reach=y<18||y>37?8:12;p.Line(24-reach,y,23,y,y%4==0?Ink:Steel);p.Line(25,y,24+reach,y,y%4==0?Ink:Steel);}p.Line(21,25,24,22,Gold);p.Line(24,22,30,29,Gold);}else{for(int i=0;i<4;i++){int y=13+((i*9+f*3)%28);p.Line(17+(i%2)*2,y,25,y+3,new Color32(51,99,171,255));p.Line(25,y+3,30-(i%2),y+1,Cyan);}p.Ellipse(24,28,3+f%2,5,new Color32(62,99,184,255));p.Pixel(24,29,White);}}),.13f);}
        /// <summary>
        /// Even and odd frames alternate between two poses.
        /// </summary>
        public static void Extraction(Transform parent){Attach(parent,"extraction",Frames("extraction",64,40,false,4,(p,f)=>{p.Line(13,18,35,16,Ink);p.Line(13,19,35,18,Steel);p.Line(12,18,9,26,Ink);p.Line(10,21,7,24,Gold);p.Ellipse(39,17,14,8,Ink);p.Ellipse(39,18,12,6,new Color32(80,127,103,255));p.Ellipse(46,20,6,4,Cyan);p.Line(43,24,44,17,Ink);p.Line(49,23,51,20,White);p.Rect(32,14,7,9,Ink);p.Rect(33,15,5,7,Steel);p.Pixel(37,18,Gold);p.Line(35,10,33,6,Ink);p.Line(46,10,48,6,Ink);p.Line(28,5,53,5,Ink);p.Line(30,6,52,6,Light);p.Line(38,25,38,30,Ink);p.Line(39,25,39,30,Light);if(f%2==0){p.Line(18,31,59,31,Ink);p.Line(23,32,54,32,Light);}else{p.Line(26,27,50,35,Ink);p.Line(26,28,50,36,Light);}p.Line(5,18+(f%2)*2,17,20-(f%2)*2,Light);p.Pixel(53,16,f%2==0?Gold:White);}),.10f);Arrow(parent,1.65f);}
        /// <summary>
        /// Every arrow shares the "mission-arrow" sprites and is lifted y units above the parent's
        /// origin.
        /// </summary>
        static void Arrow(Transform parent,float y){var frames=Frames("mission-arrow",16,16,false,2,(p,f)=>{for(int i=0;i<6;i++)p.Line(3+i,9-i,12-i,9-i,Ink);p.Rect(6,9,4,5,Ink);p.Rect(7,9,2,4,Gold);p.Line(5,8,10,8,Gold);p.Line(6,7,9,7,Gold);p.Line(7,6,8,6,f==0?White:Gold);});var sr=Attach(parent,"mission-arrow",frames,.25f);sr.transform.localPosition=new Vector3(0,y,0);}
    }
    /// <summary>
    /// The frame index derives from global Time.time, so all instances with the same duration
    /// switch in step. It does nothing until Configure is called.
    /// </summary>
    public sealed class MissionPixelAnimation:MonoBehaviour{SpriteRenderer target;Sprite[] frames;float duration;public void Configure(SpriteRenderer renderer,Sprite[] images,float seconds){target=renderer;frames=images;duration=seconds;}void Update(){if(target!=null&&frames!=null&&frames.Length>0)target.sprite=frames[(int)(Time.time/duration)%frames.Length];}}
    public static class MvpDeviceProfiles {
        /// <summary>
        /// Preference key under which the alias list is stored as JSON.
        /// </summary>
        public const string PreferenceKey="Syvotix.Controls.PadAliases.v1";
        [System.Serializable] public sealed class Alias{public string key,fingerprint,serialHash,label;public int ordinal;}
        [System.Serializable] sealed class Saved{public int version=1;public Alias[] aliases;}
        /// <summary>
        /// A null aliases means not yet loaded. The live dictionary maps input device ids to keys
        /// for this session only.
        /// </summary>
        static List<Alias> aliases; static readonly Dictionary<int,string> live=new Dictionary<int,string>();
        /// <summary>
        /// Keeps stored entries only if the version is 1, there are at most 16 aliases, each
        /// ordinal is 0–15, and the key recomputes from its own fields. Duplicate keys keep the
        /// first. Any alias added before an ArgumentException stays loaded.
        /// </summary>
        static void Ensure(){if(aliases!=null)return;aliases=new List<Alias>();try{var saved=JsonUtility.FromJson<Saved>(PlayerPrefs.GetString(PreferenceKey,""));if(saved!=null&&saved.version==1&&saved.aliases!=null&&saved.aliases.Length<=16)foreach(var a in saved.aliases.Where(a=>a!=null&&a.ordinal>=0&&a.ordinal<16&&a.key==MakeKey(a.fingerprint,a.serialHash,a.ordinal)&&!aliases.Any(x=>x.key==a.key)))aliases.Add(a);}catch(System.ArgumentException){}}
        /// <summary>
        /// Lowercase hex SHA-256, 64 characters.
        /// </summary>
        static string Hash(string value){using(SHA256 sha=SHA256.Create())return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(value)).Select(b=>b.ToString("x2")));}
        /// <summary>
        /// Identifies a device model rather than a unit; a null pad yields an empty string.
        /// </summary>
        public static string Fingerprint(Gamepad pad)=>pad==null?"":pad.layout+"|"+pad.description.interfaceName+"|"+pad.description.manufacturer+"|"+pad.description.product;
        /// <summary>
        /// Only a hash of the serial is kept, or an empty string when the serial is absent.
        /// </summary>
        public static string SerialHash(Gamepad pad)=>string.IsNullOrEmpty(pad==null?null:pad.description.serial)?"":Hash(pad.description.serial);
        /// <summary>
        /// The serial argument must already be in SerialHash form, matching what the stored keys
        /// were built from.
        /// </summary>
        public static bool ValidKey(string key,string fingerprint,string serial,int ordinal)=>key==MakeKey(fingerprint,serial,ordinal);
        /// <summary>
        /// Key form is "pad:&lt;hash&gt;:&lt;ordinal&gt;". The NUL separator keeps fingerprint and
        /// serial from running together.
        /// </summary>
        static string MakeKey(string fingerprint,string serial,int ordinal)=>"pad:"+Hash(fingerprint+"\0"+serial)+":"+ordinal;
        /// <summary>
        /// Pads are resolved in Gamepad.all order, so earlier pads claim lower free ordinals.
        /// </summary>
        public static void ObserveConnected(){foreach(var pad in Gamepad.all)if(pad.added&&pad.enabled)KeyFor(pad);}
        public static Alias[] All{get{Ensure();return aliases.ToArray();}}
        /// <summary>
        /// Reuses the first stored alias with the same fingerprint and serial hash that no other
        /// connected pad holds. Two identical pads without serials therefore get ordinals 0 and 1.
        /// The null-pad "default" result is never stored in live.
        /// </summary>
        public static string KeyFor(Gamepad pad){if(pad==null)return "default";Ensure();if(live.TryGetValue(pad.deviceId,out var key))return key;string fp=Fingerprint(pad),serial=SerialHash(pad);var used=Gamepad.all.Where(p=>p!=pad&&p.added&&live.ContainsKey(p.deviceId)).Select(p=>live[p.deviceId]).ToArray();var alias=aliases.FirstOrDefault(a=>a.fingerprint==fp&&a.serialHash==serial&&!used.Contains(a.key));
            // At 16 aliases, an unmatched pad gets "default" and is retried on its next call.
            // Otherwise it takes the lowest unused ordinal with a 1-based label, so ordinal 0
            // becomes "#1", and the list is saved at once.
            if(alias==null){if(aliases.Count>=16)return "default";int ordinal=0;while(aliases.Any(a=>a.key==MakeKey(fp,serial,ordinal)))ordinal++;alias=new Alias{key=MakeKey(fp,serial,ordinal),fingerprint=fp,serialHash=serial,ordinal=ordinal,label=(pad.displayName??pad.name)+" #"+(++ordinal)};aliases.Add(alias);Save();}
            live[pad.deviceId]=alias.key;return alias.key;}
        /// <summary>
        /// Swaps keys: the pad takes the requested key and any other live pad holding it receives
        /// the pad's previous key. Calling KeyFor first may create and save a new alias for this
        /// pad.
        /// </summary>
        public static bool Associate(Gamepad pad,string key){Ensure();var alias=aliases.FirstOrDefault(a=>a.key==key);if(pad==null||!pad.added||!pad.enabled||alias==null||alias.fingerprint!=Fingerprint(pad)||alias.serialHash!=SerialHash(pad))return false;string original=KeyFor(pad);foreach(var other in Gamepad.all)if(other!=pad&&live.TryGetValue(other.deviceId,out var owner)&&owner==key)live[other.deviceId]=original;live[pad.deviceId]=key;return true;}
        /// <summary>
        /// Accepts only non-blank labels of at most 32 characters.
        /// </summary>
        public static bool Rename(string key,string label){Ensure();var alias=aliases.FirstOrDefault(a=>a.key==key);if(alias==null||string.IsNullOrWhiteSpace(label)||label.Length>32)return false;alias.label=label;Save();return true;}
        /// <summary>
        /// Falls back to "Gamepad" when the key has no alias, as with "default".
        /// </summary>
        public static string Label(Gamepad pad){string k=KeyFor(pad);return All.FirstOrDefault(a=>a.key==k)?.label??"Gamepad";}
        /// <summary>
        /// Rewrites the whole list at version 1 and flushes PlayerPrefs immediately.
        /// </summary>
        static void Save(){PlayerPrefs.SetString(PreferenceKey,JsonUtility.ToJson(new Saved{aliases=aliases.ToArray()}));PlayerPrefs.Save();SyvotixSettingsSnapshot.NotifyLocalCommit();}
        /// <summary>
        /// Live assignments are cleared too, so every pad re-resolves its key on next use.
        /// </summary>
        public static void Invalidate(){aliases=null;live.Clear();MvpGamepadBindings.Invalidate();}
    }
}
