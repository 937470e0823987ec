/*
 * Turns a hero's metadata, body sheets and weapon textures under Resources into a validated
 * HeroSpritePack, and adds two presentation behaviours for hero weapons and tethers. Load reads
 * the JSON metadata, checks it against the body texture, and builds weapon sprites and weapon
 * layers. Each clip is built through BuildSource and Build, and the fixed state clips are then
 * looked up by name. Any failed check gives null, but a missing weapon layer or a socket array of
 * the wrong length throws FormatException. AlphaNativeCable draws a tether as a line of one-pixel
 * sprites that are positioned again every frame until it expires.
 */
using System;
using System.IO;
using UnityEngine;

namespace Syvotix.Art
{
    /// <summary>
    /// One sheet cell and its sockets; each socket array is an x,y pair in top-down pixels or is
    /// left empty to take a default, and weaponCount keeps -1 when the JSON omits it.
    /// </summary>
    [Serializable] public sealed class AlphaFrameDescriptor {
        public string id; public int durationMs; public int column; public int row; public int[] grip; public int[] supportGrip; public int[] muzzle;
        public int[] effect; public float footOffset; public string weaponLayer; public float weaponAngle; public string leftSource; public bool weaponVisible = true; public int weaponCount = -1; }
    /// <summary>
    /// A named clip; a non-empty texture makes BuildSource load that sheet and its "-left" twin
    /// instead of the hero's body sheets.
    /// </summary>
    [Serializable] public sealed class AlphaClipDescriptor { public string name; public string texture; public AlphaFrameDescriptor[] frames; }
    [Serializable] public sealed class AlphaWeaponLayerDescriptor { public string name; public int[] grip; public int[] muzzle; }
    /// <summary>
    /// Root of the metadata JSON, filled by JsonUtility, so field names must match the JSON keys
    /// exactly.
    /// </summary>
    [Serializable] public sealed class AlphaHeroSourceMetadata {
        public string id; public bool nativePixelValidated; public bool artistAccepted; public int width; public int height; public int ppu; public int[] pivot; public int[] weaponGrip; public AlphaClipDescriptor[] clips; public AlphaWeaponLayerDescriptor[] weaponLayers; public string stage; }
    public static class AlphaHeroSpriteFactory
    {
        /// <summary>
        /// Returns null when the metadata, body or weapon texture is missing or when a check fails;
        /// the body-left texture is optional.
        /// </summary>
        public static HeroSpritePack Load(string id)
        {
            TextAsset raw = Resources.Load<TextAsset>("SyvotixArt/Alpha/" + id + "/metadata");
            Texture2D body = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/body");
            Texture2D left = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/body-left");
            Texture2D weapon = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/weapon");
            if (raw == null || body == null || weapon == null) return null;
            AlphaHeroSourceMetadata data = JsonUtility.FromJson<AlphaHeroSourceMetadata>(raw.text);
            // The metadata must name the same id, be marked validated, use 16 pixels per unit and
            // give the exact size of the body texture.
            if (data == null || data.id != id || !data.nativePixelValidated || data.ppu != 16 || body.width != data.width || body.height != data.height)
                return null;
            body.filterMode = weapon.filterMode = FilterMode.Point;
            body.wrapMode = weapon.wrapMode = TextureWrapMode.Clamp;
            if (left) { left.filterMode = FilterMode.Point; left.wrapMode = TextureWrapMode.Clamp; }
            var pack = ScriptableObject.CreateInstance<HeroSpritePack>();
            pack.HeroID = id; pack.NativePixelValidated = true; pack.PixelArtAccepted = false;
            // The weapon count comes from the id alone: H18 gets 4, H14 and H17 get 2, H10 and H21
            // get 0, and every other id gets 1.
            pack.NativeWeaponCount = id == "H18" ? 4 : (id == "H14" || id == "H17" ? 2 : ((id == "H10" || id == "H21") ? 0 : 1));
            int[] grip = data.weaponGrip ?? new[] { 7, 16 };
            // The pivot flips y because JSON pixels count from the top: the default grip (7,16)
            // gives a pivot of (7/32, 15/32).
            pack.Weapon = Sprite.Create(weapon, new Rect(0, 0, 32, 32), new Vector2(grip[0] / 32f, (31 - grip[1]) / 32f), data.ppu);
            Texture2D super = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/super-device");
            if (super) { super.filterMode = FilterMode.Point; super.wrapMode = TextureWrapMode.Clamp;
                pack.SecondaryWeapon = Sprite.Create(super, new Rect(0, 0, 32, 32), new Vector2(.5f, .5f), data.ppu); }
            if (data.weaponLayers != null)
            {
                pack.WeaponLayers = new HeroWeaponSpriteLayer[data.weaponLayers.Length];
                for (int i = 0; i < data.weaponLayers.Length; i++)
                {
                    AlphaWeaponLayerDescriptor desc = data.weaponLayers[i];
                    // Only the file name of the layer, without its extension, is used to build the
                    // resource path under the hero folder.
                    Texture2D layer = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/" + Path.GetFileNameWithoutExtension(desc.name));
                    if (!layer) throw new FormatException("Missing native weapon layer " + id + "/" + desc.name);
                    layer.filterMode = FilterMode.Point; layer.wrapMode = TextureWrapMode.Clamp;
                    Vector2 g = Pixel(desc.grip, 7, 16);
                    pack.WeaponLayers[i] = new HeroWeaponSpriteLayer {
                        Name = desc.name, Grip = g, Muzzle = Pixel(desc.muzzle, 28, 16),
                        Sprite = Sprite.Create(layer, new Rect(0, 0, 32, 32), g / 32f, data.ppu) };
                }
            }
            // Every clip in the metadata is kept by name here, apart from the state-mapped copies
            // built below.
            pack.NamedClips = new HeroSpriteClip[data.clips.Length];
            for (int i = 0; i < data.clips.Length; i++) pack.NamedClips[i] = BuildSource(data.clips[i], id, body, left);

            HeroSpriteState[] states = { HeroSpriteState.Idle, HeroSpriteState.Run, HeroSpriteState.Jump, HeroSpriteState.Fall,
                HeroSpriteState.Fire, HeroSpriteState.Melee, HeroSpriteState.Hurt, HeroSpriteState.Death,
                HeroSpriteState.Super, HeroSpriteState.Land, HeroSpriteState.WallSlide, HeroSpriteState.LedgeClimb };
            // Parallel to states: Fire and Melee both use the "attack" clip, and a missing or
            // empty clip for any state aborts Load.
            string[] names = { "idle", "run", "jump_up", "fall", "attack", "attack", "hurt", "death", "super_active", "land", "wall_slide", "ledge_climb" };
            pack.Clips = new HeroSpriteClip[states.Length];
            for (int i = 0; i < states.Length; i++)
            {
                AlphaClipDescriptor desc = Find(data, names[i]);
                if (desc == null || desc.frames == null || desc.frames.Length == 0) return null;
                HeroSpriteClip clip = BuildSource(desc, id, body, left);
                // Overrides the state that Build guessed from the clip name.
                clip.State = states[i]; pack.Clips[i] = clip;
            }
            // The loop above already required the idle clip to have frames, so only the grip can
            // fall back, to (24,20), which becomes (24,11).
            int[] socket = Find(data, "idle").frames[0].grip ?? new[] { 24, 20 };
            pack.WeaponSocketPixels = new Vector2(socket[0], 31 - socket[1]);
            // A pack that fails its own Validate is dropped rather than returned.
            return pack.Validate(out _) ? pack : null;
        }
        static HeroSpriteClip BuildSource(AlphaClipDescriptor desc, string id, Texture2D body, Texture2D left)
        {
            if (!string.IsNullOrEmpty(desc.texture)) {
                body = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/" + desc.texture);
                left = Resources.Load<Texture2D>("SyvotixArt/Alpha/" + id + "/" + desc.texture + "-left");
                // Clip sheets get the same point filtering and clamping as the body sheets.
                body.filterMode = left.filterMode = FilterMode.Point; body.wrapMode = left.wrapMode = TextureWrapMode.Clamp;
            }
            return Build(desc, body, left);
        }
        static HeroSpriteClip Build(AlphaClipDescriptor desc, Texture2D body, Texture2D left)
        {
            // The state is guessed from the name ("death", a "super" prefix or "cast", otherwise
            // Fire). FrameSeconds copies the first frame unclamped, and only the four named clips
            // loop.
            var clip = new HeroSpriteClip {
                Name = desc.name,
                State = desc.name == "death" ? HeroSpriteState.Death : (desc.name.StartsWith("super") || desc.name.Contains("cast") ? HeroSpriteState.Super : HeroSpriteState.Fire),
                FrameSeconds = desc.frames[0].durationMs * .001f,
                Loop = desc.name == "idle" || desc.name == "run" || desc.name == "morph_roll" || desc.name == "ball_roll",
                Frames = new Sprite[desc.frames.Length],
                LeftFrames = left ? new Sprite[desc.frames.Length] : Array.Empty<Sprite>(),
                FrameDurations = new float[desc.frames.Length],
                Sockets = new HeroFrameSockets[desc.frames.Length]
            };
            for (int f = 0; f < desc.frames.Length; f++) {
                AlphaFrameDescriptor fr = desc.frames[f];
                // Rows count from the top, so column 2, row 1 on a 256-high sheet gives Rect(64,
                // 192, 32, 32).
                Rect r = new Rect(fr.column * 32, body.height - (fr.row + 1) * 32, 32, 32);
                // The pivot sits 2 pixels above the bottom of the 32-pixel cell, and 16 pixels per
                // unit is fixed here rather than taken from the metadata.
                clip.Frames[f] = Sprite.Create(body, r, new Vector2(.5f, 16f / 256f), 16);
                if (left) clip.LeftFrames[f] = Sprite.Create(left, r, new Vector2(.5f, 16f / 256f), 16);
                // Zero or negative durations are clamped to one millisecond.
                clip.FrameDurations[f] = Mathf.Max(0.001f, fr.durationMs * .001f);
                clip.Sockets[f] = new HeroFrameSockets { Grip = Pixel(fr.grip, 24, 20), Support = Pixel(fr.supportGrip, 9, 23), Muzzle = Pixel(fr.muzzle, 30, 20),
                    Effect = Pixel(fr.effect, 24, 20), FootOffsetPixels = fr.footOffset, WeaponVisible = fr.weaponVisible, WeaponLayer = fr.weaponLayer, WeaponAngle = fr.weaponAngle, WeaponCount = fr.weaponCount };
            }
            return clip;
        }
        /// <summary>
        /// Converts a top-down pixel pair to bottom-up: null or empty gives the default (x, 31-y),
        /// and any length other than 2 throws.
        /// </summary>
        static Vector2 Pixel(int[] p, int x, int y) { if (p == null || p.Length == 0) return new Vector2(x, 31 - y); if (p.Length != 2) throw new FormatException("Native socket must contain exactly two pixel coordinates."); return new Vector2(p[0], 31 - p[1]); }
        /// <summary>
        /// Linear search returning the first clip with that exact name, or null.
        /// </summary>
        public static AlphaClipDescriptor Find(AlphaHeroSourceMetadata data, string name) { foreach (var c in data.clips) if (c.name == name) return c; return null; }
    }
    /// <summary>
    /// Execution order 2100 runs this LateUpdate after scripts with lower order, so it hides the
    /// separate weapon renderer after they have run. The child is looked up only once, in Start.
    /// </summary>
    [DefaultExecutionOrder(2100)]
    public sealed class AlphaNativeWeaponGate : MonoBehaviour { SpriteRenderer weapon; void Start() { var t = transform.Find("Separate pixel weapon"); if (t) weapon = t.GetComponent<SpriteRenderer>(); } void LateUpdate() { if (weapon) weapon.enabled = false; } }
    // Shared physical tether. It is Unity-only presentation.
    public sealed class AlphaNativeCable : MonoBehaviour
    {
        /// <summary>
        /// until is the Time.time at which the cable destroys itself.
        /// </summary>
        Transform source; SpriteRenderer[] pixels; Vector2 endpoint; float until;
        /// <summary>
        /// One shared 1x1 sprite, created lazily on the first Show and reused by every cable.
        /// </summary>
        static Sprite pixel;
        /// <summary>
        /// Only the stored endpoint needs shifting, because the source is a Transform that moves
        /// with the world.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta) => endpoint += delta;
        /// <summary>
        /// Deactivating first hides the cable at once, since Destroy only takes effect at the end
        /// of the frame.
        /// </summary>
        public static void ClearSource(Transform source) { foreach (var c in FindObjectsByType<AlphaNativeCable>(FindObjectsSortMode.None)) if (c.source == source) { c.gameObject.SetActive(false); Destroy(c.gameObject); } }
        /// <summary>
        /// Removes cables whose source has AlphaHeroAbilities bound to the given world; cables with
        /// no source are skipped.
        /// </summary>
        public static void ClearWorld(Syvotix.World.BlockWorld world) {
            foreach (var c in FindObjectsByType<AlphaNativeCable>(FindObjectsSortMode.None))
                if (c.source != null) { var a = c.source.GetComponent<AlphaHeroAbilities>(); if (a != null && a.World == world) { c.gameObject.SetActive(false); Destroy(c.gameObject); } }
        }
        public static void Show(Transform source, Vector2 endpoint, float seconds)
        {
            if (!pixel) { var t = new Texture2D(1,1,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp}; t.SetPixel(0,0,new Color(.55f,.59f,.65f)); t.Apply(); pixel = Sprite.Create(t,new Rect(0,0,1,1),new Vector2(.5f,.5f),16); }
            var go = new GameObject("Native physical tether cable"); var cable = go.AddComponent<AlphaNativeCable>();
            // 160 pixel renderers at 16 pixels per unit cap the drawn length at 10 world units.
            cable.source=source; cable.endpoint=endpoint; cable.until=Time.time+seconds; cable.pixels=new SpriteRenderer[160];
            for (int i=0;i<cable.pixels.Length;i++){var p=new GameObject("Cable pixel");p.transform.SetParent(go.transform);var r=p.AddComponent<SpriteRenderer>();r.sprite=pixel;r.sortingOrder=8;cable.pixels[i]=r;}
        }
        void LateUpdate()
        {
            // The cable is destroyed once its source is gone or its time has run out.
            if (!source || Time.time >= until) { Destroy(gameObject); return; }
            Vector2 start=source.position,delta=endpoint-start;
            // One pixel per 1/16 unit, rounded up: a 3-unit span enables 48 pixels, and longer
            // spans stop at 160.
            int active=Mathf.Min(pixels.Length,Mathf.CeilToInt(delta.magnitude*16));
            // Pixels are spread evenly from the source to the endpoint and snapped to the 1/16
            // grid; the Max guard avoids dividing by zero when only one pixel is active.
            for(int i=0;i<pixels.Length;i++){pixels[i].enabled=i<active;if(i<active){Vector2 p=Vector2.Lerp(start,endpoint,i/(float)Mathf.Max(1,active-1));pixels[i].transform.position=new Vector3(Mathf.Round(p.x*16)/16,Mathf.Round(p.y*16)/16,0);}}
        }
    }
}
