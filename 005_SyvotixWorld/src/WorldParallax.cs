/*
 * Draws four repeating background layers that follow the camera at different scroll rates, snapped
 * to 1/16 of a unit. WorldParallaxViewport holds the placement maths. WorldParallax renders one
 * texture per layer through WorldBiomePixels, keeps enough tile copies to cover the view, and
 * places them in LateUpdate and again before each bound camera culls. Initialize must come before
 * SetRegion or SetScene. Artwork is rebuilt only when the scene key changes or the camera needs a
 * taller texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.World
{
    public static class WorldParallaxViewport
    {
        public const int TexelsPerUnit = 16;
        /// <summary>
        /// Rounds to the nearest texel: 3.03 becomes round(48.48)/16 = 3.0.
        /// </summary>
        public static float Snap(float value)=>Mathf.Round(value*TexelsPerUnit)/TexelsPerUnit;
        /// <summary>
        /// Enough tiles to cover the view plus three spares: a half width of 17.8 with a period of
        /// 20 gives ceil(1.78)+3 = 5.
        /// </summary>
        public static int TileCount(float halfWidth,float period)=>Mathf.CeilToInt(2*halfWidth/period)+3;
        public static Vector2 Origin(Vector2 camera,float halfWidth,float halfHeight,float period,float rate,int layer,float pad)
        {
            // stationary is where the pattern is anchored. At rate 0 it moves with the camera, so
            // the layer stays fixed on screen; as the rate rises, the layer scrolls more with the
            // world.
            float left=camera.x-halfWidth,stationary=camera.x*(1-rate);
            // Aligns to the pattern's period and steps one more period left. Camera x=100, half
            // width 17.8, rate .1: left=82.2, stationary=90, floor(-0.39)=-1, so x=50, and five
            // tiles cover up to 150.
            float x=stationary+Mathf.Floor((left-stationary)/period)*period-period;
            // Layer 0 has no vertical lift. For the other layers, camera y=100 at rate .22 gives
            // -0.88, clamped to ±1.5.
            float lift=layer==0?0:Mathf.Clamp(-camera.y*rate*.04f,-1.5f,1.5f);
            return new Vector2(Snap(x),Snap(camera.y-halfHeight-pad+lift));
        }
    }
    public sealed class WorldParallax : MonoBehaviour
    {
        /// <summary>
        /// A Width of 320 pixels at 16 texels per unit is 20 units, which equals Period, so
        /// repeated tiles butt exactly.
        /// </summary>
        private const int LayerCount = 4, Width = 320, GroundPad = 128;
        private const float Period = 20f;
        private int textureHeight = 512;
        private Camera view; private bool initialized;
        private readonly Transform[] layers = new Transform[LayerCount];
        private readonly List<SpriteRenderer>[] tiles = new List<SpriteRenderer>[LayerCount];
        private readonly Texture2D[] textures = new Texture2D[LayerCount];
        private readonly Sprite[] sprites = new Sprite[LayerCount];
        /// <summary>
        /// Layer 0 never changes from 0. SetScene overwrites layers 1 to 3.
        /// </summary>
        private readonly float[] rates = { 0f, .10f, .22f, .34f };
        private readonly HashSet<Camera> viewportCameras = new();
        private string sceneBiome, sceneSeason, sceneWeather, regionalPalette;
        public string EarthBiome { get; private set; }
        public string SourceGroup { get; private set; }
        public EarthBackdropBiome Biome => WorldBiomePixels.ResolveScene(sceneBiome, EarthBiome);
        public string PaletteKey => WorldBiomePixels.PaletteKey(Biome);
        public void BindViewports(IEnumerable<Camera> cameras)
        {
            viewportCameras.Clear();
            foreach(var camera in cameras)if(camera)viewportCameras.Add(camera);
        }
        public void Initialize(Camera camera,float width,float height)
        {
            if(initialized)return;
            initialized=true; view=camera;
            // The pre-cull hook lets every bound camera see the layers placed for itself.
            // OnDestroy removes it.
            viewportCameras.Add(camera); Camera.onPreCull+=PositionForCamera;
            for(int i=0;i<LayerCount;i++)
            {
                var go=new GameObject("Grounded Earth landscape layer "+i);
                go.transform.SetParent(transform,false); layers[i]=go.transform; tiles[i]=new();
            }
            // Sets the default region, which also builds the first artwork.
            SetRegion("Неаполь, жилой квартал","E09");
            if(view)PositionLayers(view);
        }
        public void SetRegion(string earthBiome,string sourceGroup)=>SetScene(earthBiome,sourceGroup,null,null,null,null,null);
        public void SetScene(string earthBiome,string sourceGroup,
            string biome,string season,string weather,string palette,float[] authoredRates)
        {
            if(!initialized)throw new InvalidOperationException("Initialize background first.");
            // Authored rates must be exactly three finite values in [0,1], one for each of layers
            // 1 to 3.
            if(authoredRates!=null&&(authoredRates.Length!=3||Array.Exists(authoredRates,
                v=>!float.IsFinite(v)||v<0||v>1)))throw new ArgumentException(
                    "Three bounded scenery depth rates required.");
            // Rates are written before the unchanged-scene check, so they take effect even when no
            // rebuild follows. The defaults are .10, .22 and .34.
            for(int layer=1;layer<LayerCount;layer++)rates[layer]=authoredRates==null
                ?.10f+(layer-1)*.12f:authoredRates[layer-1];
            // Nulls become empty strings, so they compare equal to stored empty values.
            earthBiome??="";
            sourceGroup??="";
            if(EarthBiome==earthBiome&&SourceGroup==sourceGroup&&
                sceneBiome==biome&&sceneSeason==season&&
                sceneWeather==weather&&regionalPalette==palette)return;
            EarthBiome=earthBiome; SourceGroup=sourceGroup;
            sceneBiome=biome;sceneSeason=season;sceneWeather=weather;
            regionalPalette=palette;
            RebuildArtwork();
        }
        private void RebuildArtwork()
        {
            for(int layer=0;layer<LayerCount;layer++)
            {
                var texture=new Texture2D(Width,textureHeight,TextureFormat.RGBA32,false)
                { filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp,
                    name="Grounded Earth "+EarthBiome+" / "+layer };
                texture.SetPixels32(WorldBiomePixels.RenderGroundedScene(
                    EarthBiome,SourceGroup,sceneBiome,sceneSeason,sceneWeather,
                    regionalPalette,layer,Width,textureHeight,GroundPad));
                texture.Apply(false,false);
                // The pivot is bottom-left, so a tile's local position is its lower-left corner.
                var sprite=Sprite.Create(texture,new Rect(0,0,Width,textureHeight),Vector2.zero,WorldParallaxViewport.TexelsPerUnit);
                sprite.name=texture.name;
                // New sprites are assigned to the existing tiles before the old sprite and texture
                // are destroyed.
                foreach(var tile in tiles[layer])tile.sprite=sprite;
                if(sprites[layer])Destroy(sprites[layer]); if(textures[layer])Destroy(textures[layer]);
                sprites[layer]=sprite;textures[layer]=texture;
            }
        }
        private void LateUpdate()
        { if(view)PositionLayers(view); }
        private void PositionForCamera(Camera camera)
        {
            if(viewportCameras.Contains(camera))PositionLayers(camera);
        }
        private void PositionLayers(Camera camera)
        {
            float halfH=camera.orthographicSize,halfW=halfH*camera.aspect;
            // The view needs halfH*2*16 pixels, plus the ground pad and 64. halfH 10 gives 512,
            // the default; halfH 12 gives 576 and triggers a rebuild. The height only ever grows.
            int needed=Mathf.CeilToInt(halfH*32f)+GroundPad+64;
            if(needed>textureHeight) { textureHeight=needed; RebuildArtwork(); }
            int count=WorldParallaxViewport.TileCount(halfW,Period);
            for(int i=0;i<LayerCount;i++)
            {
                // Tiles are created on demand and never removed; tiles beyond the needed count are
                // disabled below.
                while(tiles[i].Count<count)
                {
                    var go=new GameObject("Grounded horizontal repeat"); go.transform.SetParent(layers[i],false);
                    // Sorting orders run from -44 to -41, so lower-numbered layers draw behind.
                    var renderer=go.AddComponent<SpriteRenderer>(); renderer.sortingOrder=-44+i; renderer.sprite=sprites[i];
                    tiles[i].Add(renderer);
                }
                var p=WorldParallaxViewport.Origin(camera.transform.position,halfW,halfH,Period,
                    rates[i],i,8f);
                layers[i].position=new Vector3(p.x,p.y,0);
                for(int j=0;j<tiles[i].Count;j++)
                {
                    tiles[i][j].enabled=j<count;
                    tiles[i][j].transform.localPosition=new Vector3(j*Period,0,0);
                }
            }
        }
        private void OnDestroy()
        {
            Camera.onPreCull-=PositionForCamera;
            // Frees the sprites and textures this component created.
            for(int i=0;i<LayerCount;i++){ if(sprites[i])Destroy(sprites[i]); if(textures[i])Destroy(textures[i]); }
        }
    }
}
