/*
 * Builds a small off-screen 3D scene and draws it into IMGUI as a 4:3 pixel image. The scene holds
 * a faceted Earth disc with a baked, shaded map texture, layered rim slices, two flags per
 * campaign region and a bobbing helicopter with a spinning rotor. Every object sits on one layer
 * under a root far from the world origin, and a disabled camera renders only that layer into a
 * render texture. Keyboard, gamepad and touch input arrive through TickInput and mouse input
 * through Draw; both change the shared View state and yaw, and ApplyView then moves the camera.
 * SetInputViewport must run before input takes effect, because the input area starts empty and a
 * zero-width area turns off picking and OnMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Syvotix
{
    /// <summary>
    /// Pixel-faceted Earth disc and one rigid helicopter, rendered off-screen into a
    /// fixed-proportion viewport.
    /// </summary>
    public sealed class HelicopterEarthScene : IDisposable
    {
        /// <summary>
        /// Every scene object and the camera's culling mask use this layer, so the camera draws
        /// only these objects.
        /// </summary>
        const int SceneLayer = 30;
        /// <summary>
        /// The map centre and zoom are shared by the input handlers, focusing, projection and
        /// ApplyView.
        /// </summary>
        public readonly EarthViewportState View = new EarthViewportState();
        readonly GameObject root;
        readonly Camera camera;
        readonly RenderTexture target;
        readonly Texture2D continentTexture;
        readonly List<Mesh> meshes = new List<Mesh>();
        readonly Dictionary<Color, Material> materials = new Dictionary<Color, Material>();
        /// <summary>
        /// Materials this scene created and must destroy on disposal, including the textured disc
        /// material that is not in the colour cache.
        /// </summary>
        readonly List<Material> ownedMaterials = new List<Material>();
        readonly Mesh box;
        readonly Transform helicopter;
        readonly Transform rotor;
        /// <summary>
        /// Indexed [region, side]. Side 0 shows whether a region's maps are all freed and side 1
        /// whether it is conquered; Draw recolours both every frame.
        /// </summary>
        readonly Renderer[,] flags = new Renderer[23, 2];
        /// <summary>
        /// The root sits here, so a child's world position is offset plus its local position;
        /// picking, Project and LookAt add or remove this vector.
        /// </summary>
        readonly Vector3 offset = new Vector3(10000f, 10000f, 10000f);
        /// <summary>
        /// The fitted 4:3 map rectangle in GUI units. It stays zero-sized until SetInputViewport
        /// runs.
        /// </summary>
        Rect inputArea;
        float logicalWidth, logicalHeight;
        Vector2 mouseStart, mouseLast, touchLast, pinchLastMid;
        float pinchLastDistance, pinchLastAngle;
        /// <summary>
        /// Camera orbit around the vertical axis in degrees, kept in [0, 360).
        /// </summary>
        float yaw;
        bool rotatingMouse, mousePending, mouseDragging, touchDragging, pinching;
        bool disposed;

        public HelicopterEarthScene()
        {
            root = new GameObject("Earth disc / four elephants / turtle selector")
            { hideFlags = HideFlags.DontSave, layer = SceneLayer };
            // Children keep local positions, so moving the root shifts the whole scene together.
            root.transform.position = offset;
            box = BoxMesh(); meshes.Add(box);
            foreach (var part in EarthSelectorModel.BuildParts()) ModelPart(part);
            // Point filtering and no mipmaps keep each texel a hard-edged block.
            continentTexture = new Texture2D(512, 512, TextureFormat.RGBA32, false)
            { filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp,
              name = "Original pixel Earth geography / shared Plate Carree" };
            var pixels = EarthDiscPixels.Render(512);
            for (var y = 0; y < 512; y++)
                for (var x = 0; x < 512; x++)
                {
                    // Samples at the texel centre and flips v, because pixel row 0 is the top of
                    // the image while uv.y grows upward.
                    var p = EarthSelectorModel.GeographicSurface(new Vector2((x + .5f) / 512f,
                        1f - (y + .5f) / 512f));
                    // The value called elevation is the squared horizontal distance from the disc
                    // centre divided by 64. Above .72 the colour is dimmed to 90% and above .35 to
                    // 96%. For example, a texel that maps to x = 6, z = 3 gives 45/64 ≈ .70, so a
                    // red of 200 becomes 192.
                    var elevation = (p.x * p.x + p.z * p.z) / 64f;
                    var relief = elevation > .72f ? .9f : elevation > .35f ? .96f : 1f;
                    var c = pixels[y * 512 + x];
                    c.r = (byte)(c.r * relief); c.g = (byte)(c.g * relief);
                    c.b = (byte)(c.b * relief);
                    pixels[y * 512 + x] = c;
                }
            continentTexture.SetPixels32(pixels);
            // Skips mipmaps and drops the CPU copy of the pixels, so the texture can't be read
            // back after this.
            continentTexture.Apply(false, true);
            Disc();
            // Two boxes per region. The pole is .6 tall and centred .3 up, so it stands on the
            // surface. The flag hangs .13 to the side near its top, and the pair stand .15 to each
            // side of the region point.
            for (var region = 0; region < 23; region++)
            {
                var p = Surface(CampaignEarthAtlas.Regions[region].UV);
                for (var side = 0; side < 2; side++)
                {
                    var d = p + Vector3.right * (side == 0 ? -.15f : .15f);
                    Part("Faction flag pole " + region + " / " + side,
                        d + Vector3.up * .3f, new Vector3(.045f, .6f, .045f),
                        new Color(.76f, .72f, .57f), root.transform);
                    flags[region, side] = Part("Faction flag " + region + " / " + side,
                        d + new Vector3(.13f, .5f, 0f), new Vector3(.28f, .17f, .045f),
                        new Color(.4f, .44f, .47f), root.transform);
                }
            }
            // Helicopter parts sit in its local space, so Draw only has to move the helicopter
            // transform.
            helicopter = new GameObject("Original selector helicopter").transform;
            helicopter.SetParent(root.transform, false);
            helicopter.gameObject.layer = SceneLayer;
            Part("Cabin", Vector3.zero, new Vector3(.65f, .32f, .35f),
                new Color(.24f, .43f, .33f), helicopter);
            Part("Windshield", new Vector3(.22f, .07f, 0f), new Vector3(.2f, .18f, .37f),
                new Color(.35f, .74f, .79f), helicopter);
            Part("Tail boom", new Vector3(-.49f, .05f, 0f), new Vector3(.55f, .09f, .09f),
                new Color(.32f, .4f, .43f), helicopter);
            Part("Tail fin", new Vector3(-.76f, .17f, 0f), new Vector3(.09f, .28f, .2f),
                new Color(.68f, .57f, .28f), helicopter);
            for (var side = -1; side <= 1; side += 2)
                Part("Landing skid", new Vector3(0f, -.24f, side * .17f),
                    new Vector3(.72f, .035f, .04f), new Color(.7f, .74f, .72f), helicopter);
            // Both blades are children of this transform, so one rotation set in Draw spins them
            // together.
            rotor = new GameObject("Animated rotor").transform;
            rotor.SetParent(helicopter, false);
            rotor.localPosition = Vector3.up * .28f;
            rotor.gameObject.layer = SceneLayer;
            Part("Rotor blade", Vector3.zero, new Vector3(1.05f, .025f, .06f),
                new Color(.72f, .76f, .73f), rotor);
            Part("Rotor blade", Vector3.zero, new Vector3(.06f, .025f, 1.05f),
                new Color(.72f, .76f, .73f), rotor);
            var cameraObject = new GameObject("Dedicated Earth selector camera")
            { layer = SceneLayer };
            cameraObject.transform.SetParent(root.transform, false);
            camera = cameraObject.AddComponent<Camera>();
            // Disabled so it renders only when Draw calls Render. At zoom 1 an orthographic size
            // of 8.8 shows 17.6 units of height.
            camera.enabled = false; camera.orthographic = true; camera.orthographicSize = 8.8f;
            camera.cullingMask = 1 << SceneLayer;
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(.06f, .1f, .16f);
            camera.nearClipPlane = .1f; camera.farClipPlane = 80f;
            // Placeholder pose; ApplyView at the end of the constructor replaces it.
            cameraObject.transform.localPosition = new Vector3(12f, 14f, -24f);
            cameraObject.transform.LookAt(offset + new Vector3(0f, .7f, 0f));
            // 512×384 is 4:3, the same ratio FitArea keeps, so the image is not stretched on
            // screen.
            target = new RenderTexture(512, 384, 16, RenderTextureFormat.ARGB32)
            { filterMode = FilterMode.Point, antiAliasing = 1,
              name = "Native pixel Earth selector viewport" };
            target.Create();
            camera.targetTexture = target;
            ApplyView();
        }

        /// <summary>
        /// The index must be valid for CampaignEarthAtlas.Regions. Without zoom this returns to the
        /// overview but, unlike Overview, keeps the current yaw.
        /// </summary>
        public void FocusRegion(int index, bool zoom)
        {
            if (zoom) View.Focus(CampaignEarthAtlas.Regions[index].UV);
            else View.Overview();
            ApplyView();
        }
        public void Overview()
        {
            View.Overview();
            yaw = 0;
            ApplyView();
        }
        public void RotateBy(float degrees)
        {
            if (!float.IsFinite(degrees)) return;
            // Wraps the angle. For example, 350 + 20 gives 10 and 10 − 30 gives 340. NaN and
            // infinities are rejected above, so they can never enter yaw.
            yaw = Mathf.Repeat(yaw + degrees, 360f);
            ApplyView();
        }
        public void ZoomBy(float factor)
        {
            // Anchors the zoom at the current centre; pointer zooms go through ZoomAbout instead.
            View.ZoomAt(factor, View.Center);
            ApplyView();
        }

        void ApplyView()
        {
            // The view narrows in proportion to zoom, so zoom 2 gives size 4.4.
            camera.orthographicSize = 8.8f / View.Zoom;
            var p = Surface(View.Center);
            // The look-at height is replaced by a value that follows zoom: .7 at zoom 1, 2.05 at
            // zoom 2.5 and 3.4 at zoom 4 or above, since Lerp clamps.
            p.y = Mathf.Lerp(.7f, 3.4f, (View.Zoom - 1f) / 3f);
            // The camera keeps the fixed (12, 14, −24) offset, rotated by yaw around the target.
            // It is a child of the unrotated root, so local p matches the world point offset + p
            // used by LookAt.
            camera.transform.localPosition = p +
                Quaternion.Euler(0f, yaw, 0f) * new Vector3(12f, 14f, -24f);
            camera.transform.LookAt(offset + p);
        }

        public static Vector3 Surface(Vector2 uv)
            => EarthSelectorModel.GeographicSurface(uv) + Vector3.up * .025f;
        /// <summary>The fixed-proportion pixel Earth viewport inside a caller's available area.</summary>
        public static Rect FitArea(Rect area)
        {
            // Negative sizes become zero. The result is the largest centred 4:3 rectangle. For
            // example, 800×400 becomes 533.3×400 at x + 133.3.
            var width = Math.Max(0f, area.width);
            var height = Math.Max(0f, area.height);
            if (!float.IsFinite(width) || !float.IsFinite(height))
                return new Rect(area.x, area.y, 0f, 0f);
            if (width > height * 4f / 3f) width = height * 4f / 3f; else height = width * 3f / 4f;
            return new Rect(area.x + (area.width - width) * .5f,
                area.y + (area.height - height) * .5f, width, height);
        }

        public Vector2 Project(Rect area, Vector2 uv)
        {
            area = FitArea(area);
            // Uses the camera pose from the most recent ApplyView. Viewport y points up, so it is
            // flipped for GUI coordinates, where y points down.
            var p = camera.WorldToViewportPoint(offset + Surface(uv));
            return new Vector2(area.x + p.x * area.width, area.y + (1f - p.y) * area.height);
        }
        public Vector2 SurfaceControls(Vector2 screenControls)
        {
            // Finite differences with a .001 UV step give the surface's world-space change per
            // unit of u and per unit of v.
            var center = Surface(View.Center);
            var uRight = (Surface(View.Center + Vector2.right * .001f) - center) / .001f;
            var uUp = (Surface(View.Center + Vector2.up * .001f) - center) / .001f;
            var right = camera.transform.right;
            var up = camera.transform.up;
            // The matrix [[a, b], [c, d]] maps a UV change to a screen change, with screen y
            // pointing down (hence the negated camera up). Inverting it turns a screen direction
            // into a UV direction.
            var a = Vector3.Dot(right, uRight); var b = Vector3.Dot(right, uUp);
            var c = -Vector3.Dot(up, uRight); var d = -Vector3.Dot(up, uUp);
            var determinant = a * d - b * c;
            // A nearly flat projection has no usable inverse, so no movement is returned.
            if (Mathf.Abs(determinant) < .001f) return Vector2.zero;
            // The ×16 gain and the clamp to length 1 bound the result. For example, with a = d = 1
            // and b = c = 0, an input of (.5, 0) becomes (8, 0) and then (1, 0).
            return Vector2.ClampMagnitude(new Vector2(
                (d * screenControls.x - b * screenControls.y) / determinant,
                (-c * screenControls.x + a * screenControls.y) / determinant) * 16f, 1f);
        }

        public void SetInputViewport(Rect area, float width, float height)
        { inputArea = FitArea(area); logicalWidth = width; logicalHeight = height; }
        /// <summary>
        /// Points in the top 42 GUI units of the fitted map never count as on the map.
        /// </summary>
        bool OnMap(Vector2 point) => inputArea.width > 0f && inputArea.Contains(point) &&
            point.y > inputArea.y + 42f;
        /// <summary>
        /// Converts from screen pixels, origin bottom-left, to logical GUI units, origin top-left.
        /// For example, with a 1920×1080 screen and a 960×540 GUI, (100, 1000) becomes (50, 40).
        /// The Max(1) guards a zero-sized screen.
        /// </summary>
        Vector2 GuiPoint(Vector2 screen) => new Vector2(screen.x * logicalWidth /
            Mathf.Max(1, Screen.width), (Screen.height - screen.y) * logicalHeight / Mathf.Max(1, Screen.height));
        bool PickSurface(Vector2 gui, out Vector2 uv)
        {
            // On any failure uv keeps the current centre, so callers must check the return value.
            uv = View.Center;
            if (inputArea.width <= 0f || inputArea.height <= 0f) return false;
            var ray = camera.ViewportPointToRay(new Vector3(
                (gui.x - inputArea.x) / inputArea.width,
                1f - (gui.y - inputArea.y) / inputArea.height, 0f));
            // The ray is moved into the root's local space.
            var origin = ray.origin - offset;
            var direction = ray.direction;
            // The surface is modelled as y = 3.7 − .0046875·(x² + z²). Substituting origin +
            // t·direction gives a·t² + b·t + c = 0. At radius 8 this height is 3.4, the top of the
            // rim slices.
            const float scale = .0046875f;
            var a = scale * (direction.x * direction.x + direction.z * direction.z);
            var b = direction.y + 2f * scale * (origin.x * direction.x + origin.z * direction.z);
            var c = origin.y - 3.4f - .3f + scale * (origin.x * origin.x + origin.z * origin.z);
            var discriminant = b * b - 4f * a * c;
            if (discriminant < 0f) return false;
            // When the ray is almost vertical the quadratic term vanishes and the linear solution
            // is used. Otherwise the smaller root, the first crossing, is taken.
            var distance = Mathf.Abs(a) < .000001f ? -c / b
                : (-b - Mathf.Sqrt(discriminant)) / (2f * a);
            if (distance < 0f) return false;
            var hit = origin + direction * distance;
            // Hits beyond radius 8 fall off the disc and count as misses.
            if (hit.x * hit.x + hit.z * hit.z > 64f) return false;
            uv = EarthSelectorModel.GeographicUV(hit);
            return true;
        }

        void ZoomAbout(float factor, Vector2 point)
        {
            // Off the disc, the zoom falls back to the view centre.
            if (!PickSurface(point, out var anchor)) { ZoomBy(factor); return; }
            View.ZoomAt(factor, View.Center);
            ApplyView();
            // Picks the same pointer again after the zoom and pans by anchor minus moved, the UV
            // shift the zoom caused at that point.
            if (PickSurface(point, out var moved)) { View.Pan(anchor - moved); ApplyView(); }
        }

        void Drag(Vector2 previous, Vector2 current)
        {
            // Both ends must hit the disc, otherwise the drag step is dropped.
            if (PickSurface(previous, out var before) && PickSurface(current, out var after))
            {
                View.Pan(before - after);
                ApplyView();
            }
        }

        /// <summary>
        /// Call once per frame with the frame time. Rates are per second: E/Q and the shoulders
        /// turn 60°/s, and a full trigger zooms by e^1.5 ≈ 4.5 times per second. Every menu gamepad
        /// adds its own input.
        /// </summary>
        public void TickInput(float seconds)
        {
            if (disposed || inputArea.width <= 0f) return;
            var keyboard = MvpInput.MenuKeyboard;
            if (keyboard != null)
                RotateBy(((keyboard.eKey.isPressed ? 1f : 0f) -
                    (keyboard.qKey.isPressed ? 1f : 0f)) * seconds * 60f);
            foreach (var pad in Gamepad.all)
            {
                if (!MvpInput.IsMenuGamepad(pad)) continue;
                RotateBy(((pad.rightShoulder.isPressed ? 1f : 0f) -
                    (pad.leftShoulder.isPressed ? 1f : 0f)) * seconds * 60f);
                var zoom = pad.rightTrigger.ReadValue() - pad.leftTrigger.ReadValue();
                if (Mathf.Abs(zoom) > .1f) ZoomBy(Mathf.Exp(zoom * seconds * 1.5f));
                var right = pad.rightStick.ReadValue();
                // .04 is the squared stick length, a dead zone of .2. The pan shrinks as zoom
                // grows, so the screen speed stays similar.
                if (right.sqrMagnitude > .04f)
                {
                    // A stick's +Y means stick-up, while a screen +Y means screen-down.
                    var pan = SurfaceControls(new Vector2(right.x, -right.y));
                    View.Pan(pan * (seconds * .18f / View.Zoom));
                    ApplyView();
                }
                if (pad.rightStickButton.wasPressedThisFrame) Overview();
            }
            var touchscreen = Touchscreen.current;
            if (touchscreen == null) return;
            var points = new List<Vector2>(2);
            // Only the first two pressed touches are used for a pinch.
            foreach (var finger in touchscreen.touches)
                if (finger.press.isPressed) points.Add(GuiPoint(finger.position.ReadValue()));
            if (points.Count >= 2)
            {
                var mid = (points[0] + points[1]) * .5f;
                var distance = Vector2.Distance(points[0], points[1]);
                var angle = Mathf.Atan2(points[1].y - points[0].y, points[1].x - points[0].x) * Mathf.Rad2Deg;
                // A pinch counts only if its first midpoint is on the map. Off the map, pinching
                // stays false, so this branch tests again on each frame until the midpoint moves
                // onto the map.
                if (!pinching)
                {
                    pinching = OnMap(mid);
                    pinchLastDistance = distance; pinchLastMid = mid; pinchLastAngle = angle;
                    touchDragging = false;
                }
                else
                {
                    // The 2-unit minimum stops the distance ratio from blowing up when the fingers
                    // almost touch.
                    if (distance > 2f && pinchLastDistance > 2f)
                        ZoomAbout(distance / pinchLastDistance, mid);
                    if (pinching)
                    {
                        // DeltaAngle gives the shortest signed turn. For example, from 170° to
                        // −170° it gives +20°, not −340°.
                        RotateBy(Mathf.DeltaAngle(pinchLastAngle, angle));
                        Drag(pinchLastMid, mid);
                    }
                    pinchLastDistance = distance; pinchLastMid = mid; pinchLastAngle = angle;
                }
                // Returning here keeps the single-finger drag from also acting during a pinch.
                return;
            }
            if (points.Count == 1)
            {
                pinching = false;
                // The first frame only records a baseline. Pinch start clears touchDragging, so
                // lifting one finger from a pinch starts a fresh drag from that finger.
                if (!touchDragging)
                {
                    touchDragging = OnMap(points[0]);
                    touchLast = points[0];
                }
                else
                {
                    Drag(touchLast, points[0]);
                    touchLast = points[0];
                }
                return;
            }
            // With no touches all touch state is cleared, so the next contact starts fresh.
            pinching = false; touchDragging = false;
        }

        void HandleMouse()
        {
            // IMGUI event state, so this only does anything when called during a GUI pass.
            var ev = Event.current;
            if (ev == null) return;
            if (ev.type == EventType.MouseDown && ev.button == 1 && OnMap(ev.mousePosition))
            { rotatingMouse = true; mouseLast = ev.mousePosition; ev.Use(); }
            if (ev.type == EventType.MouseDrag && rotatingMouse)
            { RotateBy((ev.mousePosition.x - mouseLast.x) * .5f); mouseLast = ev.mousePosition; ev.Use(); }
            // Release ends rotation even when it happens off the map.
            if (ev.type == EventType.MouseUp && ev.button == 1) { rotatingMouse = false; ev.Use(); }
            if (ev.type == EventType.ScrollWheel && OnMap(ev.mousePosition))
            { ZoomAbout(Mathf.Pow(1.15f, -ev.delta.y), ev.mousePosition); ev.Use(); }
            if (ev.type == EventType.MouseDown && ev.button == 0 && OnMap(ev.mousePosition))
            { mousePending = true; mouseDragging = false; mouseStart = mouseLast = ev.mousePosition; }
            if (ev.type == EventType.MouseDrag && mousePending)
            {
                // Movement within 5 units of the press is not a drag. mouseLast still updates
                // before that, so the first pan starts from the latest position and does not jump.
                mouseDragging |= Vector2.Distance(mouseStart, ev.mousePosition) > 5f;
                if (mouseDragging) { Drag(mouseLast, ev.mousePosition); ev.Use(); }
                mouseLast = ev.mousePosition;
            }
            if (ev.type == EventType.MouseUp && ev.button == 0) { mousePending = false; mouseDragging = false; }
        }

        /// <summary>
        /// Must run inside OnGUI: it reads Event.current and calls GUI.DrawTexture. Mouse input is
        /// handled first, so this frame's view changes appear in this render.
        /// </summary>
        public void Draw(Rect area, Vector2 flight, IEnumerable<int> freedMaps,
            IEnumerable<int> conqueredRegions = null)
        {
            if (disposed) return;
            HandleMouse();
            var freed = new HashSet<int>(freedMaps ?? Array.Empty<int>());
            var conquered = new HashSet<int>(conqueredRegions ?? Array.Empty<int>());
            for (var i = 0; i < 23; i++)
            {
                // Region i counts as freed only when maps 3i, 3i+1 and 3i+2 are all freed. For
                // example, region 2 needs maps 6, 7 and 8.
                var fullyFreed = Enumerable.Range(i * 3, 3).All(freed.Contains);
                // ColorMaterial returns cached materials, so reassigning every frame creates no
                // new materials.
                flags[i, 0].sharedMaterial = ColorMaterial(fullyFreed
                    ? new Color(.28f, .72f, .44f) : new Color(.37f, .44f, .41f));
                flags[i, 1].sharedMaterial = ColorMaterial(conquered.Contains(i)
                    ? new Color(.77f, .29f, .31f) : new Color(.45f, .39f, .39f));
            }
            // Unscaled time keeps the bob of ±.06 around .9 and the 1100°/s rotor moving while the
            // game is paused.
            helicopter.localPosition = Surface(flight) +
                Vector3.up * (.9f + Mathf.Sin(Time.unscaledTime * 3f) * .06f);
            rotor.localRotation = Quaternion.Euler(0f, Time.unscaledTime * 1100f, 0f);
            // Rendering only on Repaint gives one render per GUI frame and none for input events.
            if (Event.current.type == EventType.Repaint)
            {
                camera.aspect = target.width / (float)target.height;
                camera.Render();
            }
            // Drawn into the same fitted rectangle that SetInputViewport uses for picking, if both
            // get the same area.
            GUI.DrawTexture(FitArea(area), target, ScaleMode.StretchToFill);
        }

        void ModelPart(EarthModelPart definition)
        {
            var surface = EarthSelectorModel.BuildSurface(definition);
            var mesh = new Mesh { name = definition.Name + " / original faceted surface" };
            mesh.vertices = surface.Vertices;
            // Each triangle list becomes its own submesh, and palette colours are matched to
            // submeshes by position.
            mesh.subMeshCount = surface.Triangles.Length;
            for (var submesh = 0; submesh < surface.Triangles.Length; submesh++)
                mesh.SetTriangles(surface.Triangles[submesh], submesh);
            mesh.RecalculateBounds(); meshes.Add(mesh);
            var go = new GameObject(definition.Name) { layer = SceneLayer };
            go.transform.SetParent(root.transform, false);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterials = Array.ConvertAll(surface.Palette,
                new Converter<Color, Material>(ColorMaterial));
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
        }

        /// <summary>
        /// The unit box is centred, so position is the part's centre and size its full extents. All
        /// parts share one box mesh.
        /// </summary>
        Renderer Part(string name, Vector3 position, Vector3 size, Color color, Transform parent)
        {
            var go = new GameObject(name) { layer = SceneLayer };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.transform.localScale = size;
            go.AddComponent<MeshFilter>().sharedMesh = box;
            var renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = ColorMaterial(color);
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
            return renderer;
        }

        /// <summary>
        /// The cache key is the exact colour value. Every material created here is recorded for
        /// disposal.
        /// </summary>
        Material ColorMaterial(Color color)
        {
            if (materials.TryGetValue(color, out var material)) return material;
            material = new Material(Shader.Find("Unlit/Color")) { color = color };
            materials.Add(color, material); ownedMaterials.Add(material);
            return material;
        }

        void Disc()
        {
            // The grid has 24×48 cells and 25×49 vertices. It covers u from .0625 to .9375 and v
            // from .28125 to .71875 of the map.
            const int rows = 24, columns = 48;
            var vertices = new List<Vector3>();
            var uvs = new List<Vector2>();
            var triangles = new List<int>();
            for (var row = 0; row <= rows; row++)
                for (var column = 0; column <= columns; column++)
                {
                    var uv = new Vector2(.0625f + .875f * column / columns,
                        .28125f + .4375f * row / rows);
                    vertices.Add(EarthSelectorModel.GeographicSurface(uv));
                    // v is flipped to match the flipped rows written into the texture in the
                    // constructor.
                    uvs.Add(new Vector2(uv.x, 1f - uv.y));
                }
            // Row-major index into the vertex grid.
            int V(int row, int column) => row * (columns + 1) + column;
            for (var row = 0; row < rows; row++)
                for (var column = 0; column < columns; column++)
                {
                    var a = V(row, column); var b = V(row, column + 1);
                    var c = V(row + 1, column + 1); var d = V(row + 1, column);
                    triangles.AddRange(new[] { a, b, c, a, c, d });
                }
            var mesh = new Mesh { name = "Original shallow faceted Earth relief" };
            mesh.SetVertices(vertices); mesh.SetUVs(0, uvs); mesh.SetTriangles(triangles, 0);
            mesh.RecalculateBounds(); meshes.Add(mesh);
            var go = new GameObject("Recognizable continent surface") { layer = SceneLayer };
            go.transform.SetParent(root.transform, false);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var material = new Material(Shader.Find("Unlit/Texture")) { mainTexture = continentTexture };
            ownedMaterials.Add(material);
            go.AddComponent<MeshRenderer>().sharedMaterial = material;
            // Three rings of radius 8 and .27 each stack down from 3.4, so their bottoms are at
            // 3.13, 2.86 and 2.59. Each ring has 64 quads with their own four vertices.
            for (var layer = 0; layer < 3; layer++)
            {
                const float radius = 8f;
                var top = 3.4f - layer * .27f; var bottom = top - .27f;
                var slice = new List<Vector3>();
                var sliceTriangles = new List<int>();
                for (var i = 0; i < 64; i++)
                {
                    var a = i * Math.PI * 2d / 64d; var b = (i + 1) * Math.PI * 2d / 64d;
                    var start = slice.Count;
                    slice.Add(new Vector3((float)Math.Cos(a) * radius, bottom, (float)Math.Sin(a) * radius));
                    slice.Add(new Vector3((float)Math.Cos(b) * radius, bottom, (float)Math.Sin(b) * radius));
                    slice.Add(new Vector3((float)Math.Cos(b) * radius, top, (float)Math.Sin(b) * radius));
                    slice.Add(new Vector3((float)Math.Cos(a) * radius, top, (float)Math.Sin(a) * radius));
                    sliceTriangles.AddRange(new[] { start, start + 2, start + 1, start, start + 3, start + 2 });
                }
                var sliceMesh = new Mesh { name = "Earth geological slice " + layer };
                sliceMesh.SetVertices(slice); sliceMesh.SetTriangles(sliceTriangles, 0);
                sliceMesh.RecalculateBounds(); meshes.Add(sliceMesh);
                var side = new GameObject("Visible Earth thickness " + layer)
                { layer = SceneLayer };
                side.transform.SetParent(root.transform, false);
                side.AddComponent<MeshFilter>().sharedMesh = sliceMesh;
                var renderer = side.AddComponent<MeshRenderer>();
                renderer.sharedMaterial = ColorMaterial(layer == 0
                    ? new Color(.53f, .41f, .25f) : layer == 1
                    ? new Color(.43f, .39f, .33f) : new Color(.32f, .31f, .32f));
            }
        }

        /// <summary>
        /// A unit cube centred at the origin with 24 vertices, four per face, and 12 triangles.
        /// Each face spans its normal's two perpendicular axes.
        /// </summary>
        static Mesh BoxMesh()
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var n in new[] { Vector3.right, Vector3.left, Vector3.up,
                Vector3.down, Vector3.forward, Vector3.back })
            {
                // Up and down faces use x as their first axis, because up crossed with itself
                // would be zero.
                var u = n.y != 0 ? Vector3.right : Vector3.up;
                var v = Vector3.Cross(n, u);
                var start = vertices.Count;
                vertices.Add((n - u - v) * .5f); vertices.Add((n + u - v) * .5f);
                vertices.Add((n + u + v) * .5f); vertices.Add((n - u + v) * .5f);
                triangles.AddRange(new[] { start, start + 1, start + 2, start, start + 2, start + 3 });
            }
            var mesh = new Mesh { name = "Original selector voxel" };
            mesh.SetVertices(vertices); mesh.SetTriangles(triangles, 0); mesh.RecalculateBounds();
            return mesh;
        }

        public void Dispose()
        {
            // Repeated calls do nothing. Afterwards Draw and TickInput return at once.
            if (disposed) return;
            disposed = true;
            // The texture is detached from the camera before it is released.
            camera.targetTexture = null; target.Release();
            UnityEngine.Object.Destroy(target);
            // Destroying the root also removes the camera and every scene object. Meshes and
            // materials are separate objects and are destroyed on their own below.
            UnityEngine.Object.Destroy(root);
            UnityEngine.Object.Destroy(continentTexture);
            foreach (var mesh in meshes) UnityEngine.Object.Destroy(mesh);
            foreach (var material in ownedMaterials) UnityEngine.Object.Destroy(material);
        }
    }
}
