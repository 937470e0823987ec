/*
 * Draws pixel-art sprites for catalog equipment in code and caches them under a key built from
 * profile id, style, palette, damage stage and animation frame. Body paints into a row-major
 * Color32 buffer through small local drawing helpers, picks a base shape by kind and a decoration
 * by the id's number, adds style and stage marks, and flattens the image when destroyed. It then
 * uploads the buffer to a point-filtered texture. The sprites dictionary and textures list are
 * shared state that must stay in step: ReleaseUnused destroys entries no active equipment shows,
 * and Reset clears everything.
 */
using System.Collections.Generic;
using UnityEngine;
using Syvotix.Equipment;
namespace Syvotix
{
    public static class CatalogEquipmentPixels
    {
        /// <summary>
        /// The textures list owns every texture Body creates, so Reset can destroy them even when
        /// their sprite is already gone.
        /// </summary>
        private static readonly Dictionary<string,Sprite> sprites=new Dictionary<string,Sprite>();private static readonly List<Texture2D> textures=new List<Texture2D>();
        /// <summary>
        /// SubsystemRegistration runs at play start before scenes load, so objects left in these
        /// static collections by an earlier session are destroyed rather than reused.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset(){foreach(var s in sprites.Values) if(s)Object.Destroy(s);foreach(var texture in textures) if(texture)Object.Destroy(texture);sprites.Clear();textures.Clear();}
        public static void ReleaseUnused()
        {
            // A sprite counts as in use only if an active equipment object currently shows it on
            // its BodyVisual.
            var active=new HashSet<Sprite>();
            foreach(var equipment in RuntimeSharedEquipment.All)
                if(equipment&&equipment.gameObject.activeInHierarchy)
                {
                    var visual=equipment.BodyVisual;
                    if(visual&&visual.sprite) active.Add(visual.sprite);
                }
            var idle=new List<string>();
            // Keys are collected first because removing from a dictionary while enumerating it
            // throws.
            foreach(var entry in sprites) if(!active.Contains(entry.Value)) idle.Add(entry.Key);
            foreach(var key in idle)
            {
                var sprite=sprites[key];
                // The texture is read before the sprite is destroyed, so it can still be reached.
                var texture=sprite?sprite.texture:null;
                sprites.Remove(key);
                if(sprite) Object.Destroy(sprite);
                // Removing the texture from the list stops Reset from destroying it a second time.
                if(texture){textures.Remove(texture);Object.Destroy(texture);}
            }
        }
        public static Sprite Body(CatalogEquipmentProfile p,EquipmentState state,int frame)
        {
            // Frame is clamped to 0..7, so 9 draws frame 7. Destroyed equipment always uses frame
            // 0, so all its frames share one cache entry.
            frame=Mathf.Clamp(frame,0,7);if(state.Destroyed)frame=0;var key=p.Id+"/"+state.StyleID+"/"+state.PaletteID+"/"+state.Stage+"/"+frame;
            Sprite cached; if(sprites.TryGetValue(key,out cached))return cached;
            // Palette supplies main, accent, gold and shade. Outline, glass and ivory are fixed
            // for every palette.
            int w=p.CanvasWidth,h=p.CanvasHeight;var c=new Color32[w*h];var pal=Palette(state.PaletteID);var outline=new Color32(25,25,35,255);var main=pal[0];var accent=pal[1];var gold=pal[2];var shade=pal[3];var glass=new Color32(43,71,86,255);var ivory=new Color32(231,220,177,255);
            // Every helper draws through Dot, which drops out-of-canvas pixels, so shapes may
            // overhang the edges. Row 0 is the bottom of the texture once SetPixels32 uploads it.
            void Dot(int x,int y,Color32 color){if(x>=0&&y>=0&&x<w&&y<h)c[y*w+x]=color;}
            void Rect(int x,int y,int width,int height,Color32 color){for(int py=y;py<y+height;py++)for(int px=x;px<x+width;px++)Dot(px,py,color);}
            // Panel is a one-pixel outline frame with its inner area filled. A width or height
            // under 3 leaves no fill.
            void Panel(int x,int y,int width,int height,Color32 fill){Rect(x,y,width,height,outline);Rect(x+1,y+1,width-2,height-2,fill);}
            // Integer Bresenham line that plots both endpoints.
            void Line(int x0,int y0,int x1,int y1,Color32 color){int dx=Mathf.Abs(x1-x0),sx=x0<x1?1:-1,dy=-Mathf.Abs(y1-y0),sy=y0<y1?1:-1,err=dx+dy;while(true){Dot(x0,y0,color);if(x0==x1&&y0==y1)break;int e2=err*2;if(e2>=dy){err+=dy;x0+=sx;}if(e2<=dx){err+=dx;y0+=sy;}}}
            // A filled disc with a 3x3 hub and one spoke that turns with frame%4: right, up, left,
            // then down. With radius 5 at phase 0 the spoke reaches hubX+4.
            void Wheel(int hubX,int hubY,int radius){for(int oy=-radius;oy<=radius;oy++)for(int ox=-radius;ox<=radius;ox++)if(ox*ox+oy*oy<=radius*radius)Dot(hubX+ox,hubY+oy,outline);Rect(hubX-1,hubY-1,3,3,shade);int phase=frame%4;Line(hubX,hubY,hubX+(phase==0?radius-1:phase==2?-radius+1:0),hubY+(phase==1?radius-1:phase==3?-radius+1:0),ivory);}
            // The id after its first character is parsed as the variant number, so "E05" gives 5.
            // A non-numeric remainder throws.
            int number=int.Parse(p.Id.Substring(1));
            if(p.Kind==SharedEquipmentKind.Car)
            {
                // Car body width is 82 for E05, 67 for E03 and 52 otherwise, centred on the
                // canvas. On frames 1 and 5 the body bobs up one pixel while the wheels stay put.
                int cw=p.Id=="E05"?82:p.Id=="E03"?67:52,x=(w-cw)/2,qx=8,bob=frame==1||frame==5?1:0;
                Panel(x,qx+bob,cw,12,main);Rect(x+2,qx+9+bob,cw-4,1,accent);Panel(x+10,qx+11+bob,cw-23,p.Id=="E05"||p.Id=="E03"?20:12,main);
                // Windows repeat every 9 pixels and stop 15 pixels short of the body's right end.
                int wx=qx+11+bob;for(int px=x+12;px<x+cw-15;px+=9){Panel(px,wx+4,8,8,glass);Dot(px+5,wx+10,ivory);}if(p.Id=="E03"){Panel(x+5,wx+2,10,16,gold);Rect(x+8,wx+4,1,10,accent);} if(p.Id=="E05"){Panel(x+cw-13,wx,9,16,shade);for(int px=wx+2;px<wx+14;px+=3)Rect(x+cw-11,px,5,1,accent);} 
                Wheel(x+10,7,5);Wheel(x+cw-11,7,5);Rect(x+cw-3,12,3,3,ivory);Rect(x,12,3,3,new Color32(166,43,38,255));Rect(x+2,10,cw-4,1,shade);
                if(p.Id=="E01"){Panel(x+22,19,13,6,gold);Rect(x+24,21,9,1,ivory);} if(p.Id=="E02"){Panel(x+cw-12,22,9,4,shade);Rect(x+cw-4,20,3,8,ivory);} if(p.Id=="E04")for(int px=x+20;px<x+40;px+=6){Line(px,15,px+3,19,new Color32(236,99,42,255));Line(px+3,19,px+4,14,new Color32(236,99,42,255));}
            }
            else if(p.Kind==SharedEquipmentKind.Tank)
            {
                // The gold dot under each tread wheel moves between -1 and +1 with frame%3 to
                // suggest moving treads. The barrel starts at w/2+14 and runs toward the right
                // edge.
                int bx=6,bw=w-12;Panel(bx,3,bw,10,shade);for(int px=bx+4;px<bx+bw-4;px+=10){Wheel(px,7,3);Dot(px+frame%3-1,12,gold);}Panel(bx+4,13,bw-8,13,main);Rect(bx+6,23,bw-12,2,accent);Panel(w/2-14,25,29,12,main);Rect(w/2+14,28,w/2-20,4,outline);Rect(w/2+14,29,w/2-19,2,gold);
                if(number==6){Panel(w-19,9,14,19,shade);for(int j=0;j<4;j++)Line(w-18+j*3,10,w-18+j*3,24,accent);} if(number==7){Panel(w/2-8,36,17,16,gold);Rect(w/2-3,50,14,3,outline);Rect(w/2+8,44,4,10,main);Line(w/2+5,42,w/2+12,42,ivory);} if(number==8){Panel(w/2-8,34,17,6,glass);for(int px=-4;px<5;px+=4)Line(w/2+px,35,w/2+px,39,ivory);} if(number==9){Panel(w/2-16,36,33,9,shade);for(int j=0;j<3;j++){Panel(w/2-12+j*10,40,8,14,ivory);Dot(w/2-8+j*10,53,new Color32(171,71,56,255));}}
            }
            else if(p.Kind==SharedEquipmentKind.Exosuit)
            {
                // Two lookup tables shift the pair of lower panels in opposite directions over the
                // 8 frames. At frame 3, z=4 puts the left panel at x=15 and y=-1 puts the right
                // one at x=29.
                int f=frame%8,z=(new[]{0,1,3,4,3,1,0,-1})[f],y=(new[]{3,1,0,-1,0,1,3,4})[f];Panel(11+z,4,10,21,shade);Panel(28-y,4,10,21,shade);Panel(8+z,3,16,6,main);Panel(26-y,3,16,6,main);Panel(13,24,23,25,main);Panel(18,43,14,14,main);Panel(20,47,10,6,glass);Rect(15,44,19,2,accent);Panel(4,28,10,18,gold);Panel(35,28,10,18,gold);Panel(17,28,15,12,shade);
                // For variant 12 the loop draws a tapering stack where d=(36-j)/3: row 20 is 11
                // pixels wide and row 35 is 1 pixel.
                if(number==10){for(int j=30;j<39;j+=3)Rect(20,j,10,1,new Color32(87,192,203,255));Panel(39,35,8,7,accent);} if(number==11){Panel(18,30,13,11,ivory);Line(24,35,24,39,outline);Line(24,35,28,35,outline);Panel(35,22,11,9,main);} if(number==12){for(int j=20;j<36;j++){int d=(36-j)/3;Rect(39-d,j,2*d+1,1,j%3==0?accent:shade);}Panel(15,50,23,6,gold);} if(number==13){Panel(18,48,17,3,gold);Line(43,31,45,53,ivory);Line(44,31,46,53,outline);Line(38,31,47,31,gold);}
            }
            else if(p.Kind==SharedEquipmentKind.Jetpack)
            {
                // A 48-pixel-tall canvas lifts the pack to row 13; any other height uses row 5.
                int top=h==48?13:5;Panel(7,top,9,20,main);Panel(17,top,9,20,main);Rect(9,top+16,5,2,accent);Rect(19,top+16,5,2,accent);Panel(13,top+7,7,8,shade);Panel(9,top-2,5,4,shade);Panel(19,top-2,5,4,shade);
                // Exhaust appears only when frame>0, drawn below the nozzles with length
                // 3+frame%4, so frame 5 gives 4 rows.
                if(frame>0){int fl=3+frame%4;for(int x=10;x<14;x++)Rect(x,top-2-fl,1,fl,x%2==0?new Color32(255,160,52,255):ivory);for(int x=20;x<24;x++)Rect(x,top-2-fl,1,fl,x%2==0?new Color32(255,160,52,255):ivory);}
                if(number==14){Panel(8,top+7,7,7,glass);Rect(10,top+9,3,3,gold);} if(number==15){Panel(8,top+7,7,9,ivory);Line(15,top+9,17,top+9,outline);Line(17,top+9,17,top+14,outline);Line(15,top+14,17,top+14,outline);} if(number==16){Panel(3,top+7,5,20,gold);Panel(26,top+7,5,20,gold);Dot(5,top+27,ivory);Dot(28,top+27,ivory);}
            }
            else
            {
                // Every kind not matched above is drawn with this wing shape. The cur value bends
                // the wing: +1 on frames 2–3, -1 on frames 6–7.
                int cx=w/2,cy=h==48?21:9,cur=frame==2||frame==3?1:frame==6||frame==7?-1:0;
                // Each column is filled from cy+2 down to edge=cy+13-|x-cx|/3+cur*(x-cx)/12. With
                // cx=32, x=8 and cur=1, edge is cy+13-8-2=cy+3.
                for(int x=3;x<w-3;x++){int edge=cy+13-Mathf.Abs(x-cx)/3+cur*(x-cx)/12;Line(x,cy+2,x,edge,main);Dot(x,edge,outline);Dot(x,cy+2,outline);}Line(3,cy+2,cx,cy+13,outline);Line(cx,cy+13,w-4,cy+2,outline);Line(3,cy+2,w-4,cy+2,outline);Line(6,cy+3,cx,cy-3,shade);Line(w-7,cy+3,cx,cy-3,shade);Panel(cx-4,cy-7,9,7,gold);
                if(number==17)foreach(int px in new[]{16,27,40,49}){Rect(px,cy+5,3,3,new Color32(165,59,40,255));Dot(px+1,cy+8,accent);}
                if(number==18){for(int px=8;px<w-8;px+=5)Line(px,cy+3,px,cy+9,shade);Rect(20,cy+6,12,2,accent);}
                if(number==19)for(int px=13;px<w-10;px+=12){Line(px,cy+4,px+4,cy+8,ivory);Line(px+4,cy+4,px,cy+8,ivory);}
                if(number==20)for(int px=cx-14;px<=cx+8;px+=11)Panel(px,cy-17,9,9,gold);
            }
            // A style id not in the list gives -1, which falls to the final else branch along with
            // indexes of 4 and above.
            var st=EquipmentAppearance.Styles.IndexOf(state.StyleID);
            if(st==0)Line(w/3,h/3,w*2/3,h/3,ivory);else if(st==1)for(int x=w/3;x<w*2/3;x+=5){Dot(x,h/3,ivory);Dot(x,h/3+3,outline);}else if(st==2)Panel(w/2-4,h/3,8,5,glass);else if(st==3){Line(w/2-5,h/3,w/2,h/3+4,gold);Line(w/2,h/3+4,w/2+5,h/3,gold);}else{Panel(w/2-5,h/3,11,6,gold);Line(w/2-4,h/3+1,w/2+4,h/3+4,shade);}
            // Stage marks add up: each higher stage keeps the lower marks. Stage 3 and above also
            // cuts a fully transparent hole.
            var stage=state.Stage;if((int)stage>0){Line(w/2+3,h/2,w/2-2,h/2-5,outline);Line(w/2-2,h/2-5,w/2+2,h/2-9,outline);} if((int)stage>1){Rect(w/3,h/3,5,4,shade);Line(w/3,h/3,w/3+3,h/3+4,outline);}if((int)stage>2){Rect(w/2+3,h/3,5,5,new Color32(0,0,0,0));Line(w/2+2,h/3+6,w/2+8,h/3+6,outline);}
            if(state.Destroyed)
            {
                // Each opaque pixel moves to row 3+(y-3)/2, plus one row on the left half, and is
                // darkened. For y=21 on the left this gives row 13. Transparent pixels are
                // skipped, so the hull looks squashed and tilted.
                var out2=new Color32[w*h];for(int y=0;y<h;y++)for(int x=0;x<w;x++){var source=c[y*w+x];if(source.a==0)continue;int ny=3+(y-3)/2+(x<w/2?1:0);if(ny<0||ny>=h)continue;out2[ny*w+x]=new Color32((byte)(source.r*.45f),(byte)(source.g*.42f),(byte)(source.b*.40f),255);}c=out2;
            }
            // Point filtering keeps pixels sharp when scaled. The texture is recorded for later
            // release.
            var texture=new Texture2D(w,h,TextureFormat.RGBA32,false);texture.filterMode=FilterMode.Point;texture.wrapMode=TextureWrapMode.Clamp;texture.SetPixels32(c);texture.Apply(false,false);textures.Add(texture);
            // At 16 pixels per unit, wearables pivot at mid-height. Others pivot at 3+HullSize.y*8
            // pixels: HullSize.y of 1.5 gives 15, which is 0.3125 of a 48-pixel canvas.
            int mount=p.Wearable?h/2:Mathf.RoundToInt(3+p.HullSize.y*8);Sprite result=Sprite.Create(texture,new UnityEngine.Rect(0,0,w,h),new Vector2(.5f,(float)mount/h),16);sprites[key]=result;return result;
        }
        /// <summary>
        /// Any unrecognised id falls back to the default set.
        /// </summary>
        private static Color32[] Palette(string id)
        {
            switch(id){case "olive-cream":return C(102,116,66,229,215,175,140,152,92,48,55,43);case "ice-cyan":return C(56,164,184,188,236,240,99,132,168,41,66,82);case "plum-lime":return C(128,85,129,219,186,219,180,200,91,56,43,66);case "red-ivory":return C(185,74,70,231,221,198,216,136,101,66,43,50);case "rust-teal":return C(167,101,66,223,199,156,69,141,137,52,59,59);default:return C(217,120,40,255,210,138,102,132,146,52,66,75);}
        }
        /// <summary>
        /// Groups 12 bytes into four opaque colours. Fewer than 12 bytes throws.
        /// </summary>
        private static Color32[] C(params byte[] x){return new[]{new Color32(x[0],x[1],x[2],255),new Color32(x[3],x[4],x[5],255),new Color32(x[6],x[7],x[8],255),new Color32(x[9],x[10],x[11],255)};}
    }
}
