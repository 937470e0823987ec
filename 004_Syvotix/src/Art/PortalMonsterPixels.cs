/*
 * Draws monster animation frames procedurally into a 32 by 32 RGBA byte canvas and wraps them as
 * cached Unity sprites. PortalMonsterPixels060.Frame validates kind, pose and frame, then fills
 * rectangles and single pixels from a six-colour palette. It varies their offsets and sizes by
 * pose and frame to animate. PortalMonsterSprite060.Body converts those bytes into a
 * point-filtered texture once per combination, and TetherPiece builds two small bordered squares.
 * A reset hook destroys every cached texture and sprite and clears both caches at subsystem
 * registration.
 */
using System;
using UnityEngine;

namespace Syvotix.Art
{
    public static class PortalMonsterPixels060
    {
        /// <summary>
        /// Sizes are in pixels. PoseCount and FramesPerPose bound the pose and frame arguments, and
        /// 16 pixels per unit makes the 32-pixel canvas two units wide.
        /// </summary>
        public const int Canvas=32,PixelsPerUnit=16,PoseCount=6,FramesPerPose=4;
        /// <summary>
        /// Colour indices 0 to 5 used by Dot. Each entry is an RGB triple, and alpha is always
        /// written as 255.
        /// </summary>
        static readonly byte[][] Palette={new byte[]{25,23,36},new byte[]{221,211,165},new byte[]{88,105,125},new byte[]{221,93,49},new byte[]{156,218,207},new byte[]{76,49,66}};
        public static byte[] Frame(PortalMonsterKind060 kind,int pose,int frame)
        {
            if(!Enum.IsDefined(typeof(PortalMonsterKind060),kind)||pose<0||pose>=PoseCount||frame<0||frame>=FramesPerPose)throw new ArgumentOutOfRangeException();
            // Four bytes per pixel in RGBA order. Pixels that are never touched stay zero and are
            // therefore transparent.
            byte[] pixels=new byte[Canvas*Canvas*4];
            // Dot drops any pixel outside the canvas without error, so shapes may hang over the
            // edges.
            Action<int,int,int> Dot=(px,py,colour)=>{if(px<0||py<0||px>=Canvas||py>=Canvas)return;int i=(py*Canvas+px)*4;var swatch=Palette[colour];pixels[i]=swatch[0];pixels[i+1]=swatch[1];pixels[i+2]=swatch[2];pixels[i+3]=255;};
            // Box fills w columns starting at x and h rows starting at y. A zero or negative size
            // draws nothing.
            Action<int,int,int,int,int> Box=(x,y,w,h,c)=>{for(int xx=x;xx<x+w;xx++)for(int yy=y;yy<y+h;yy++)Dot(xx,yy,c);};
            // Poses 0 and 1 shift one pixel along y on odd frames. Other poses do not bob.
            int bob=pose==0||pose==1?frame%2:0;
            if(kind==PortalMonsterKind060.Orchestrant)
            {
                // Pose 3 alternates the head offset between 0 and 1 each frame. Pose 2 holds it at
                // 1.
                int step=pose==3?frame%2:pose==2?1:0;
                Box(12+step,22+bob,9,7,0);Box(13+step,23+bob,7,5,1);Box(14+step,25+bob,2,2,0);Box(18+step,25+bob,2,2,0);Box(16+step,23+bob,2,1,0);
                Box(13,11+bob,7,10,0);Box(16,12+bob,1,9,1);for(int y=13;y<=19;y+=3)Box(12,y+bob,9,1,1);
                // For poses 1 and 4, lean is frame - 1. Across frames 0 to 3 the two upright bars
                // therefore move from -1 to +2 in opposite directions.
                int lean=pose==1||pose==4?frame-1:0;Box(12+lean,3,2,9+bob,1);Box(19-lean,3,2,9+bob,1);Box(10+lean,2,5,2,0);Box(18-lean,2,5,2,0);
                Box(20,15+bob,8,4,0);Box(21,16+bob,7,2,2);Box(27,14+bob,3,6,3);
                // Grows by one row per frame, from 1 to 4 rows.
                if(pose==2){Box(29,15+bob,1+frame%2,1+frame,4);}
                if(pose==3){Box(29,15+bob,3,4,3);Dot(31,17+bob,1);}
                if(pose==4){Box(12,13,9,2,2);}
                // Pose 5 discards everything drawn above and replaces it with a flat shape. Its
                // height falls from 6 to 3 rows over the frames.
                if(pose==5){Array.Clear(pixels,0,pixels.Length);Box(7,3,16,6-frame,0);for(int x=8;x<23;x+=3)Box(x,4,2,2,1);Box(22,3,6,4,2);}
            }
            else
            {
                // Every defined kind other than Orchestrant is drawn here. In pose 3 the centre
                // moves one pixel right per frame.
                int eye=pose==3?16+frame:16,y0=14+bob;
                // Fills a disc of radius 10 around the centre. Points whose squared distance is
                // above 80 form the outline in colour 0, and the rest use colour 2. For example,
                // offset (10, 0) gives 100 and is outline, while (8, 0) gives 64 and is fill.
                for(int yy=-10;yy<=10;yy++)for(int xx=-10;xx<=10;xx++)if(xx*xx+yy*yy<=100)Dot(eye+xx,y0+yy,xx*xx+yy*yy>80?0:2);
                Box(eye-6,y0+3,3,2,4);Box(eye+2,y0+3,3,2,4);
                // Band height is 2 + frame in pose 2, 5 in pose 3, and 3 otherwise. Integer
                // halving centres the band, so a height of 3 starts one row below y0 and ends one
                // row above it.
                int height=pose==2?2+frame:pose==3?5:3;Box(eye-8,y0-height/2,16,height,0);
                for(int x=eye-7;x<eye+7;x+=3){Dot(x,y0+height/2,1);Dot(x+1,y0-height/2,1);}
                Box(2,1,5,5,0);Box(3,2,3,3,5);
                for(int i=0;i<4;i++){int x=5+i*2,y=5+i*2+frame%2;Dot(x,y,0);Dot(x+1,y,1);}
                if(pose==2)Box(eye-2,y0+10,4,2,3);if(pose==4)Box(eye-6,y0-8,12,1+frame,5);
                // As for the other kind, pose 5 clears the canvas first. Here the shape shrinks
                // from 8 to 5 rows.
                if(pose==5){Array.Clear(pixels,0,pixels.Length);Box(7,2,19,8-frame,0);Box(8,3,17,2,2);for(int x=9;x<25;x+=3)Dot(x,5,1);}
            }
            return pixels;
        }
    }
    public static class PortalMonsterSprite060
    {
        /// <summary>
        /// Indexed by the kind's integer value, then pose, then frame. Each slot is filled on first
        /// request.
        /// </summary>
        static readonly Sprite[,,] Cache=new Sprite[2,PortalMonsterPixels060.PoseCount,PortalMonsterPixels060.FramesPerPose];
        /// <summary>
        /// Slot 0 holds the small tether piece and slot 1 the pedestal.
        /// </summary>
        static readonly Sprite[] Pieces=new Sprite[2];
        public static Sprite TetherPiece(bool pedestal)
        {
            // A destroyed Unity object tests false, so a cached piece that has been destroyed is
            // rebuilt here.
            int key=pedestal?1:0;if(Pieces[key])return Pieces[key];
            // The pedestal is 8 pixels square and the plain piece 3. Both get a one-pixel dark
            // border around a fill colour taken from the palette values.
            int size=pedestal?8:3;Color32[] pixels=new Color32[size*size];
            for(int y=0;y<size;y++)for(int x=0;x<size;x++)
                pixels[y*size+x]=x==0||y==0||x==size-1||y==size-1?new Color32(25,23,36,255):pedestal?new Color32(76,49,66,255):new Color32(221,211,165,255);
            Texture2D texture=new Texture2D(size,size,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};
            texture.SetPixels32(pixels);texture.Apply(false,false);
            return Pieces[key]=Sprite.Create(texture,new Rect(0,0,size,size),Vector2.one*.5f,PortalMonsterPixels060.PixelsPerUnit);
        }
        public static Sprite Body(PortalMonsterKind060 kind,int pose,int frame)
        {
            // Uses the same checks as Frame, so invalid arguments fail before the cache array is
            // indexed.
            if(!Enum.IsDefined(typeof(PortalMonsterKind060),kind)||pose<0||pose>=PortalMonsterPixels060.PoseCount||frame<0||frame>=PortalMonsterPixels060.FramesPerPose)throw new ArgumentOutOfRangeException();
            Sprite cached=Cache[(int)kind,pose,frame];if(cached)return cached;
            byte[] data=PortalMonsterPixels060.Frame(kind,pose,frame);Color32[] pixels=new Color32[PortalMonsterPixels060.Canvas*PortalMonsterPixels060.Canvas];
            // Bytes are copied in order without flipping rows, so canvas row 0 becomes the bottom
            // row of the texture.
            for(int i=0;i<pixels.Length;i++)pixels[i]=new Color32(data[i*4],data[i*4+1],data[i*4+2],data[i*4+3]);
            Texture2D texture=new Texture2D(PortalMonsterPixels060.Canvas,PortalMonsterPixels060.Canvas,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp};
            texture.SetPixels32(pixels);texture.Apply(false,false);
            return Cache[(int)kind,pose,frame]=Sprite.Create(texture,new Rect(0,0,PortalMonsterPixels060.Canvas,PortalMonsterPixels060.Canvas),Vector2.one*.5f,PortalMonsterPixels060.PixelsPerUnit);
        }
        /// <summary>
        /// Runs at subsystem registration, before scenes load. Sprites left from an earlier play
        /// session are destroyed and rebuilt on demand rather than reused.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Reset()
        {
            for(int k=0;k<2;k++)for(int pose=0;pose<PortalMonsterPixels060.PoseCount;pose++)for(int frame=0;frame<PortalMonsterPixels060.FramesPerPose;frame++){var f=Cache[k,pose,frame];if(f){UnityEngine.Object.Destroy(f.texture);UnityEngine.Object.Destroy(f);}Cache[k,pose,frame]=null;}
            for(int i=0;i<Pieces.Length;i++)if(Pieces[i]){UnityEngine.Object.Destroy(Pieces[i].texture);UnityEngine.Object.Destroy(Pieces[i]);}
            for(int i=0;i<Pieces.Length;i++)Pieces[i]=null;
        }
    }
}
