/*
 * Loads a character's sprite pack from Resources once per path and keeps it in a static cache. A
 * pack is JSON metadata, a body sheet and a weapon image. Each Show call picks the body frame for
 * a pose from the elapsed time and places and rotates the weapon sprite at that frame's grip
 * point. Initialize must run first. Show stores the frame, facing and aim that PixelPoint and
 * Muzzle read later. CopyDeathTo hands the death frames to an AlphaDeathPlayback on another
 * renderer, and the cached textures and sprites are destroyed at subsystem registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
    public sealed class AlphaActorVisual : MonoBehaviour
    {
        private sealed class Pack { public AlphaSpriteData Data; public Texture2D BodyTexture, WeaponTexture; public Sprite Weapon; public Sprite[] Frames; }
        private static readonly Dictionary<string, Pack> cache = new Dictionary<string, Pack>();
        private Pack pack; private SpriteRenderer body, weapon; private float height, stateSince; private string state; private int facing;
        private AlphaSpriteFrame frame; private Vector2 aim;

        public static bool HasResource(string resource)
        {
            // The same three assets that Load requires, so a true result here means Load can build
            // the pack.
            return !string.IsNullOrEmpty(resource) && Resources.Load<TextAsset>(resource + "-body") != null && Resources.Load<TextAsset>(resource + "-meta") != null && Resources.Load<TextAsset>(resource + "-weapon") != null;
        }

        public static bool TryGetPreview(string resource, out Sprite bodySprite, out Sprite weaponSprite, out Vector2 grip)
        {
            bodySprite = weaponSprite = null; grip = Vector2.zero;
            Pack d = Load(resource); if (d == null) return false;
            // The preview always uses the first frame tagged "idle"; a pack with no idle frame
            // yields no preview.
            int i = Array.FindIndex(d.Data.frames, f => f.state == "idle"); if (i < 0) return false;
            AlphaSpriteFrame f2 = d.Data.frames[i]; bodySprite = d.Frames[i]; weaponSprite = f2.weaponVisible ? d.Weapon : null;
            // Grip y is stored from the top of the frame and turned into a distance from the
            // bottom: a 32-pixel-high frame with grip y 10 gives 22.
            if (f2.grip != null && f2.grip.Length == 2) grip = new Vector2(f2.grip[0], bodySprite.rect.height - f2.grip[1]);
            return true;
        }

        private static Pack Load(string path)
        {
            // Only successful loads are cached, so a missing resource is looked up again on every
            // call.
            Pack d; if (cache.TryGetValue(path, out d)) return d;
            TextAsset meta = Resources.Load<TextAsset>(path + "-meta"), body = Resources.Load<TextAsset>(path + "-body"), weapon = Resources.Load<TextAsset>(path + "-weapon");
            if (meta == null || body == null || weapon == null) return null;
            // The 2x2 textures are placeholders; LoadImage replaces their size with the encoded
            // image's.
            d = new Pack { Data = JsonUtility.FromJson<AlphaSpriteData>(meta.text), BodyTexture = new Texture2D(2,2,TextureFormat.RGBA32,false), WeaponTexture = new Texture2D(2,2,TextureFormat.RGBA32,false) };
            d.BodyTexture.LoadImage(body.bytes); d.WeaponTexture.LoadImage(weapon.bytes);
            d.BodyTexture.filterMode = d.WeaponTexture.filterMode = FilterMode.Point;
            d.BodyTexture.wrapMode = d.WeaponTexture.wrapMode = TextureWrapMode.Clamp;
            d.Frames = new Sprite[d.Data.frames.Length];
            for (int i=0;i<d.Frames.Length;i++)
            {
                float[] r=d.Data.frames[i].rect;
                // Metadata rects count y down from the top of the sheet while Sprite.Create counts
                // up, so y is flipped: on a 256-high sheet, a rect at y 0 with height 32 starts at
                // 224. Sprites use 16 pixels per unit.
                d.Frames[i]=Sprite.Create(d.BodyTexture,new Rect(r[0],d.BodyTexture.height-r[1]-r[3],r[2],r[3]),new Vector2(d.Data.pivotNormalized[0],d.Data.pivotNormalized[1]),16f);
            }
            // The weapon pivot is its grip point, normalized and flipped to bottom-up, so rotating
            // the weapon turns it about the grip.
            d.Weapon=Sprite.Create(d.WeaponTexture,new Rect(0,0,d.WeaponTexture.width,d.WeaponTexture.height),new Vector2(d.Data.weaponGripLocal[0]/d.WeaponTexture.width,1f-d.Data.weaponGripLocal[1]/d.WeaponTexture.height),16f);
            cache.Add(path,d); return d;
        }

        public void Initialize(AlphaActorDefinition definition, SpriteRenderer bodyRenderer, SpriteRenderer weaponRenderer)
        {
            pack=Load(definition.ArtResource); body=bodyRenderer; weapon=weaponRenderer; height=definition.Height; state=""; Show("idle",1,Vector2.right,false,-1f);
        }

        public void Show(string pose,int direction,Vector2 aimDirection,bool aimWeapon,float actionTime=-1f)
        {
            if(pack==null||!body) return;
            // The animation clock restarts only when the pose changes, so repeated calls with the
            // same pose continue the cycle. A non-negative actionTime replaces Time.time as the
            // clock.
            float now=actionTime<0f?Time.time:actionTime; if(state!=pose){state=pose;stateSince=now;}
            facing=direction<0?-1:1; aim=aimDirection;
            float total=0f;
            // Every frame lasts at least 20 ms, so zero durations cannot make the cycle length
            // zero.
            foreach(AlphaSpriteFrame f in pack.Data.frames) if(f.state==pose) total+=Mathf.Max(.02f,f.durationMs*.001f);
            // A pose with no frames falls back to "idle" with a fixed 0.24 s cycle.
            if(total<=0f){pose="idle";total=.24f;}
            // Walks the pose's frames, subtracting each duration until the remainder goes
            // negative. With two 100 ms frames and 0.15 s elapsed, the first leaves 0.05 and the
            // second leaves -0.05, so the second frame is shown.
            float q=Mathf.Repeat(now-stateSince,total);int index=0;
            for(int i=0;i<pack.Data.frames.Length;i++){AlphaSpriteFrame f=pack.Data.frames[i];if(f.state!=pose)continue;index=i;q-=Mathf.Max(.02f,f.durationMs*.001f);if(q<0f)break;}
            frame=pack.Data.frames[index];body.sprite=pack.Frames[index];body.flipX=facing<0;
            // The actor's origin is its body center, so the sprite is shifted down by half the
            // height to stand on the feet pivot.
            body.transform.localPosition=Vector2.down*(height*.5f);
            if(weapon)
            {
                weapon.sprite=pack.Weapon;weapon.enabled=frame.weaponVisible;weapon.flipX=false;weapon.flipY=facing<0;
                weapon.transform.localPosition=PixelPoint(frame.grip);
                // When aiming, the weapon points along the aim vector. Otherwise it takes the
                // frame's fixed angle, mirrored to 180 plus the angle when facing left, and flipY
                // keeps the art upright in that case.
                weapon.transform.localRotation=Quaternion.Euler(0,0,aimWeapon?Mathf.Atan2(aim.y,aim.x)*Mathf.Rad2Deg:facing>0?-frame.weaponAngleDegrees:180f+frame.weaponAngleDegrees);
            }
        }
        public bool OwnsBody(SpriteRenderer renderer){return body&&renderer==body;}
        public bool OwnsWeapon(SpriteRenderer renderer){return weapon&&renderer==weapon;}
        public bool CopyDeathTo(SpriteRenderer target)
        {
            if(pack==null||!target)return false;
            List<Sprite> sprites=new List<Sprite>();List<float> delays=new List<float>();
            for(int i=0;i<pack.Data.frames.Length;i++)if(pack.Data.frames[i].state=="death"){sprites.Add(pack.Frames[i]);delays.Add(Mathf.Max(.02f,pack.Data.frames[i].durationMs*.001f));}
            if(sprites.Count==0)return false;
            AlphaDeathPlayback p=target.GetComponent<AlphaDeathPlayback>();
            if(!p)p=target.gameObject.AddComponent<AlphaDeathPlayback>();
            p.Initialize(target,sprites.ToArray(),delays.ToArray(),body.flipX,body.flipY);return true;
        }
        private Vector2 PixelPoint(float[] point)
        {
            if(point==null||point.Length<2)return Vector2.zero;
            // Distance in pixels from the top of the cell down to the pivot line.
            float y=pack.Data.cell*(1f-pack.Data.pivotNormalized[1]);
            // Converts a body-pixel point to local units. x is measured from the cell center and
            // mirrored by facing. y is measured from the pivot line and shifted by half the height
            // like the body sprite. With cell 32 and pivot y 0, a point at y 16 gives (32 - 16) /
            // 16 = 1 unit before that shift.
            return new Vector2((point[0]-pack.Data.cell*.5f)*facing/16f,(y-point[1])/16f-height*.5f);
        }
        public Vector2 Muzzle(Vector2 fallback)
        {
            if(frame==null)return fallback;
            // A projectile socket takes priority and is converted to world space through this
            // transform.
            if(frame.projectileSocketBodyPixels!=null&&frame.projectileSocketBodyPixels.Length==2)return transform.TransformPoint(PixelPoint(frame.projectileSocketBodyPixels));
            // Otherwise the muzzle is placed along the aim, at the frame's grip-to-muzzle distance
            // from the weapon's world position, because the weapon may be rotated away from the
            // frame's art.
            if(frame.muzzleBodyPixels!=null&&frame.muzzleBodyPixels.Length==2&&weapon)return (Vector2)weapon.transform.position+aim.normalized*Vector2.Distance(PixelPoint(frame.muzzleBodyPixels),PixelPoint(frame.grip));
            return fallback;
        }
        /// <summary>
        /// The static cache would outlive a play session when domain reload is off, so its Unity
        /// objects are destroyed and it is emptied before the scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Reset()
        {
            foreach(Pack d in cache.Values)
            {
                foreach(Sprite s in d.Frames) if(s)Destroy(s);
                if(d.Weapon)Destroy(d.Weapon);if(d.BodyTexture)Destroy(d.BodyTexture);if(d.WeaponTexture)Destroy(d.WeaponTexture);
            }
            cache.Clear();
        }
    }
}
