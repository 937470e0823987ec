/*
 * Bakes a bounded lightmap around one camera and points terrain and prop sprites at a shared
 * material that samples it. Initialize loads the shader, builds the material, hooks world and
 * camera events and does a first RefreshNow. CreateViewportLighting adds sibling components that
 * reuse that material for other cameras. RefreshNow runs every 0.1 s: it sizes the grid around the
 * camera, gathers up to twelve lights and computes per-cell visibility for each. It then sums
 * ambient and falloff per texel, quantizes and uploads the result. Before each camera culls,
 * BindCameraLight writes that camera's texture and rect into the shared material, and Disconnect
 * undoes bindings, events and allocations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Syvotix.World;
using Syvotix.Campaign;

namespace Syvotix
{
    // Scene terrain and props receive one bounded authored light field rendered four texels
    // per logical pixel. Fine four-texel reconstruction feathers posterized one-logical-pixel
    // steps, crosses at most twelve active lights, and adds no full-screen overlay pass.
    public sealed class WorldPixelLighting : MonoBehaviour
    {
        private struct Source { public Vector2 Position; public float Radius; public float Intensity; public Color Color; }
        /// <summary>
        /// Start and Until are Time.time stamps; CollectSources fades a flash linearly between
        /// them.
        /// </summary>
        private struct Flash { public Vector2 Position; public float Radius; public float Start; public float Until; }
        public const int TexelsPerTile = 4;
        public const int MaxLights = 12;
        /// <summary>
        /// These equal the RefreshNow caps of 64 by 48 cells times TexelsPerTile, which gives 256
        /// by 192 texels.
        /// </summary>
        public const int MaxWidth = 256, MaxHeight = 192;
        private BlockWorld world; private Camera view; private LevelLayout layout; private Transform props;
        private Func<bool> portalActive; private Material material; private Texture2D texture;
        private Color32[] pixels; private Rect rect; private float nextUpdate, nextScan;
        private int cellsWide, cellsHigh; private bool[] visibility; private Func<int, int, bool> solid;
        private readonly List<SpriteRenderer> scan = new List<SpriteRenderer>();
        private readonly List<SpriteRenderer> dead = new List<SpriteRenderer>();
        private readonly Dictionary<SpriteRenderer, Material> previous = new Dictionary<SpriteRenderer, Material>();
        private readonly List<Flash> flashes = new List<Flash>(); private readonly List<Source> sources = new List<Source>();
        private RuntimeMapHazard[] hazards = Array.Empty<RuntimeMapHazard>();
        private bool dirtyViews = true, ownsMaterial = true;

        /// <summary>
        /// Flash positions are the only world coordinates this component stores between refreshes,
        /// so they are the only ones shifted. Zeroing nextScan and nextUpdate makes the next Update
        /// both rebind surfaces and rebuild the map.
        /// </summary>
        public void OnFloatingOriginShift(Vector2 delta)
        {
            for (int index = 0; index < flashes.Count; index++)
            {
                // List indexing returns a struct copy, so the flash is modified and written back.
                Flash flash = flashes[index];
                flash.Position += delta;
                flashes[index] = flash;
            }
            dirtyViews = true;
            nextScan = nextUpdate = 0f;
        }

        public Texture2D LightTexture { get { return texture; } }
        public Rect WorldRect { get { return rect; } }

        public void Initialize(BlockWorld terrain, Camera camera, LevelLayout data, Transform propRoot,
            Func<bool> activePortal = null)
        {
            // IsSolid is captured once as the occlusion test passed to PixelLightField.Occluded.
            world = terrain; view = camera; layout = data; props = propRoot; portalActive = activePortal; solid = world.IsSolid;
            Shader shader = Resources.Load<Shader>("SyvotixWorldPixelLit");
            if (shader == null || !shader.isSupported)
            {
                Debug.LogWarning("LIGHT-01 shader unavailable; preserving original sprite materials.");
                // With the component disabled and material left null, RefreshNow and
                // CreateViewportLighting both return early.
                enabled = false; return;
            }
            material = new Material(shader) { name = "Syvotix shared surface light" };
            world.CellChanged += CellChanged; world.ExplosionOccurred += Explosion;
            Camera.onPreCull += BindCameraLight;
            // Hazards are gathered once, including inactive children, and reused by every viewport
            // child.
            if (props) hazards = props.GetComponentsInChildren<RuntimeMapHazard>(true);
            RefreshNow();
        }

        public WorldPixelLighting CreateViewportLighting(Camera camera)
        {
            // Returns null if Initialize never produced a material, for example when the shader
            // was unsupported.
            if (!material || !world) return null;
            GameObject child = new GameObject("Viewport surface lighting " + camera.name);
            child.transform.SetParent(transform.parent, false);
            WorldPixelLighting lighting = child.AddComponent<WorldPixelLighting>();
            lighting.world = world; lighting.view = camera; lighting.layout = layout;
            lighting.props = props; lighting.portalActive = portalActive; lighting.solid = solid;
            // A child that does not own the material never binds sprites, never writes material
            // properties in RefreshNow and never destroys the material. Its texture reaches the
            // material only through BindCameraLight.
            lighting.material = material; lighting.ownsMaterial = false; lighting.hazards = hazards;
            world.CellChanged += lighting.CellChanged; world.ExplosionOccurred += lighting.Explosion;
            Camera.onPreCull += lighting.BindCameraLight;
            // Viewports share the owner's material and sprite bindings. Rebinding every
            // sprite to every split camera would duplicate the sorting/material mutation
            // for each extra local participant with no additional illumination payload.
            lighting.RefreshNow();
            return lighting;
        }

        private void BindCameraLight(Camera camera)
        {
            // onPreCull fires for every camera, so each component acts only for its own view. That
            // lets several viewports share one material while each shows its own texture.
            if (camera != view || !material || !texture) return;
            material.SetTexture("_LightTex", texture);
            material.SetVector("_WorldLightRect", new Vector4(rect.x, rect.y, rect.width, rect.height));
        }

        private void CellChanged(int x, int y, BlockMaterial m) { dirtyViews = true; }
        /// <summary>
        /// The flash radius is double the blast radius clamped to 3..9: radius 1 gives 3, radius 3
        /// gives 6 and radius 6 gives 9, each lasting 0.4 s.
        /// </summary>
        private void Explosion(Vector2 point, float radius) { FlashAt(point, Mathf.Clamp(radius * 2f, 3f, 9f), 0.4f); }
        public void FlashAt(Vector2 position, float radius = 4f, float duration = 0.18f)
        {
            // At most four flashes are kept; the oldest is dropped first.
            if (flashes.Count >= 4) flashes.RemoveAt(0);
            flashes.Add(new Flash { Position = position, Radius = radius, Start = Time.time, Until = Time.time + duration });
        }

        public void RefreshSurfaces()
        {
            dirtyViews = true;
            nextScan = 0f;
            RefreshNow();
        }

        private void Update() { if (Time.time >= nextUpdate) RefreshNow(); }
        public void RefreshNow()
        {
            if (!world || !view || !material) return;
            nextUpdate = Time.time + 0.1f;
            // Surface rebinding is throttled to once per 0.5 s and only happens after a cell
            // change or an explicit refresh request.
            if (dirtyViews && Time.time >= nextScan)
            {
                if (ownsMaterial) BindSurfaces();
                dirtyViews = false; nextScan = Time.time + 0.5f;
            }
            // Example: orthographicSize 10 and aspect 16/9 give halfHeight 14 and halfWidth about
            // 21.78. That yields 44 by 28 cells and a 176 by 112 texture.
            float halfHeight = Mathf.Min(20f, view.orthographicSize + 4f), halfWidth = Mathf.Min(30f, view.orthographicSize * view.aspect + 4f);
            // Flooring aligns the rect to whole cells, so texel rows line up with terrain tiles.
            int left = Mathf.FloorToInt(view.transform.position.x - halfWidth), bottom = Mathf.FloorToInt(view.transform.position.y - halfHeight);
            cellsWide = Mathf.Min(64, Mathf.CeilToInt(halfWidth * 2f)); cellsHigh = Mathf.Min(48, Mathf.CeilToInt(halfHeight * 2f));
            rect = new Rect(left, bottom, cellsWide, cellsHigh);
            int width = cellsWide * TexelsPerTile, height = cellsHigh * TexelsPerTile;
            // The texture and buffers are reallocated only when the size changes. visibility
            // always reserves MaxLights fields of cellsWide*cellsHigh entries.
            if (texture == null || texture.width != width || texture.height != height)
            {
                if (texture) Destroy(texture);
                // The texture uses linear color space, no mipmaps and point filtering, so each
                // texel stays a hard step.
                texture = new Texture2D(width, height, TextureFormat.RGBA32, false, true) { name = "Syvotix bounded point lightmap" };
                texture.filterMode = FilterMode.Point; texture.wrapMode = TextureWrapMode.Clamp;
                pixels = new Color32[width * height]; visibility = new bool[cellsWide * cellsHigh * MaxLights];
                if (ownsMaterial) material.SetTexture("_LightTex", texture);
            }
            if (ownsMaterial) material.SetVector("_WorldLightRect", new Vector4(left, bottom, cellsWide, cellsHigh));
            CollectSources();
            // Occlusion is tested once per cell centre per light rather than per texel. All
            // sixteen texels of a cell share that result, which caps ray tests at cells times
            // twelve.
            for (int source = 0; source < sources.Count; source++)
            {
                Source light = sources[source]; int field = source * cellsWide * cellsHigh;
                for (int y = 0; y < cellsHigh; y++)
                    for (int x = 0; x < cellsWide; x++)
                    {
                        Vector2 center = new Vector2(left + x + 0.5f, bottom + y + 0.5f);
                        visibility[field + y * cellsWide + x] = (center - light.Position).sqrMagnitude < light.Radius * light.Radius &&
                            !PixelLightField.Occluded(light.Position, center, solid);
                    }
            }
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
            {
                // The sample sits at the texel centre in cell units: texel x = 5 lies 5.5 / 4 =
                // 1.375 cells right of left.
                Vector2 sample = new Vector2(left + (x + .5f) / TexelsPerTile, bottom + (y + .5f) / TexelsPerTile);
                float ambient = Ambient(sample); Color color = new Color(ambient, ambient, ambient, 1f);
                int tile = (y / TexelsPerTile) * cellsWide + x / TexelsPerTile;
                for (int source = 0; source < sources.Count; source++)
                {
                    if (!visibility[source * cellsWide * cellsHigh + tile]) continue;
                    Source light = sources[source];
                    // Falloff is evaluated at each texel, so brightness varies smoothly inside a
                    // cell while visibility stays per cell.
                    float amount = PixelLightField.Falloff(light.Position, sample, light.Radius, light.Intensity, false);
                    color.r += light.Color.r * amount; color.g += light.Color.g * amount; color.b += light.Color.b * amount;
                }
                // Quantization is applied after ambient and every light are summed.
                pixels[y * width + x] = (Color32)new Color(PixelLightField.Quantize(color.r),
                    PixelLightField.Quantize(color.g), PixelLightField.Quantize(color.b), 1f);
            }
            texture.SetPixels32(pixels); texture.Apply(false, false);
        }

        private float Ambient(Vector2 point)
        {
            // Ambient defaults to 0.76, and any zone containing the point can only lower it. Zone
            // bounds are half-open, and overlapping zones take the darkest value.
            float ambient = 0.76f;
            foreach (LevelLightingZone zone in layout.LightingZones)
                if (point.x >= zone.Position.x && point.y >= zone.Position.y && point.x < zone.Position.x + zone.Size.x &&
                    point.y < zone.Position.y + zone.Size.y) ambient = Mathf.Min(ambient, zone.Ambient);
            return ambient;
        }
        private void CollectSources()
        {
            sources.Clear(); flashes.RemoveAll(f => Time.time >= f.Until);
            // Flash intensity is 0.8 times the remaining fraction: a 0.4 s flash 0.1 s in gives
            // 0.8 * 0.75 = 0.6. Flashes are added first, then hazards, then layout lights, so once
            // twelve are accepted the later categories are the ones that get dropped.
            foreach (Flash flash in flashes) Add(new Source { Position = flash.Position, Radius = flash.Radius, Intensity = .8f * Mathf.Clamp01((flash.Until - Time.time) / (flash.Until - flash.Start)), Color = new Color(1f, .8f, .5f) });
            foreach (RuntimeMapHazard hazard in hazards)
                if (hazard && hazard.SourceOperational && !hazard.StorySuppressed && (hazard.ActiveJet || hazard.Kind == MapHazardKind.ChemicalDrip))
                    Add(new Source { Position = hazard.ActiveJet ? hazard.EmissionAreaCenter : hazard.EmissionOrigin,
                        Radius = 3f, Intensity = .3f, Color = hazard.ActiveJet ? new Color(.65f,.85f,1f) : new Color(.7f,1f,.3f) });
            foreach (LevelLight light in layout.Lights)
                if (!light.Portal || portalActive == null || portalActive())
                    Add(new Source { Position = light.Position, Radius = light.Radius,
                        Intensity = light.Intensity * (.97f + .03f * Mathf.Sin(Time.time * 1.7f + light.Position.x)), Color = new Color(light.R, light.G, light.B) });
        }
        private void Add(Source light)
        {
            // The bounding square around the light is tested against the rect set earlier in the
            // same RefreshNow. Lights entirely outside the texture are dropped before they can use
            // up any of the twelve slots.
            if (sources.Count >= MaxLights || light.Position.x + light.Radius < rect.xMin || light.Position.x - light.Radius > rect.xMax ||
                light.Position.y + light.Radius < rect.yMin || light.Position.y - light.Radius > rect.yMax) return;
            sources.Add(light);
        }
        private void BindSurfaces()
        {
            // Destroyed renderers are removed from previous so the dictionary does not keep dead
            // keys.
            dead.Clear(); foreach (var entry in previous) if (!entry.Key) dead.Add(entry.Key);
            foreach (SpriteRenderer renderer in dead) previous.Remove(renderer);
            // Only active renderers under the world and the prop root are scanned.
            scan.Clear(); world.GetComponentsInChildren(false, scan); BindScan(); if (props) { scan.Clear(); props.GetComponentsInChildren(false, scan); BindScan(); }
        }
        private void BindScan()
        {
            foreach (SpriteRenderer renderer in scan)
            {
                // Sprites with sortingOrder of 10 or more, and anything under a hazard, hero
                // portal or actor, keep their own materials.
                if (!renderer || renderer.sortingOrder >= 10 || renderer.GetComponentInParent<RuntimeMapHazard>() != null ||
                    renderer.GetComponentInParent<RuntimeHeroPortal>() != null || renderer.GetComponentInParent<PrototypeActor>() != null) continue;
                // Only the first material seen is recorded, so later rescans never store the
                // shared material as the original.
                if (!previous.ContainsKey(renderer)) previous.Add(renderer, renderer.sharedMaterial);
                renderer.sharedMaterial = material;
            }
        }

        public void Disconnect()
        {
            if (world) { world.CellChanged -= CellChanged; world.ExplosionOccurred -= Explosion; }
            Camera.onPreCull -= BindCameraLight;
            // Only renderers still using this material are restored, which leaves any later
            // reassignment alone.
            foreach (var item in previous) if (item.Key && item.Key.sharedMaterial == material) item.Key.sharedMaterial = item.Value;
            if (texture) Destroy(texture);
            if (ownsMaterial && material) Destroy(material);
            previous.Clear(); texture = null; material = null; world = null; enabled = false;
        }
        /// <summary>
        /// Destroying the component runs the same teardown, so event and onPreCull handlers don't
        /// outlive it.
        /// </summary>
        private void OnDestroy() { Disconnect(); }
    }
}
