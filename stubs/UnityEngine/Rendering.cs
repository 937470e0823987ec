// Stand-in for the Unity engine: cameras and renderers. Nothing is drawn; they keep their values, and Camera answers the
// point conversions of an orthographic camera and raises onPreCull once a frame for each enabled camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cameras add themselves to a static list when constructed, and main and RenderAll read that
    /// list. RenderAll first drops destroyed cameras, then visits the enabled ones by ascending
    /// depth and sets current for each. Renderers only store what they are given.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public partial struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public partial class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        public Camera() { s_Cameras.Add(this); }
        public static event Action<Camera> onPreCull;
        /// <summary>
        /// Falls back to any active, enabled camera when none is tagged MainCamera, where Unity
        /// gives null.
        /// </summary>
        public static Camera main => s_Cameras.FirstOrDefault(c => c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) ?? s_Cameras.FirstOrDefault(c => c && c.isActiveAndEnabled);
        public static Camera current { get; private set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public Rect pixelRect { get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        public int pixelWidth => (int)(rect.width * TargetWidth);
        public int pixelHeight => (int)(rect.height * TargetHeight);
        float m_Aspect = -1f;
        public float aspect { get => m_Aspect > 0f ? m_Aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set => m_Aspect = value; }
        float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        // Orthographic view: viewport (0..1) spans orthographicSize*2 vertically around the camera's position.
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            // Always uses orthographic math, whatever orthographic holds, while Unity projects
            // with perspective when it is false.
            Vector3 local = transform.InverseTransformPoint(p); float h = orthographicSize * 2f, w = h * aspect;
            return new Vector3(local.x / w + 0.5f, local.y / h + 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float h = orthographicSize * 2f, w = h * aspect;
            return transform.TransformPoint(new Vector3((v.x - 0.5f) * w, (v.y - 0.5f) * h, v.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { Rect r = pixelRect; return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z)); }
        public Ray ViewportPointToRay(Vector3 v) => new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        /// <summary>
        /// Draws nothing, where Unity renders the camera immediately.
        /// </summary>
        public void Render() { }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect; targetTexture = other.targetTexture;
            allowHDR = other.allowHDR; allowMSAA = other.allowMSAA; m_Aspect = other.m_Aspect;
            transform.SetPositionAndRotation(other.transform.position, other.transform.rotation);
        }

        // Once a frame, after LateUpdate: each enabled camera in depth order gets onPreCull and OnPreCull.
        internal static void RenderAll()
        {
            s_Cameras.RemoveAll(c => !c);
            foreach (Camera camera in s_Cameras.Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray())
            {
                current = camera;
                onPreCull?.Invoke(camera);
                PlayerLoopHost.SendToCamera(camera, "OnPreCull");
            }
            current = null;
        }
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get; set; }
        /// <summary>
        /// Gives the shared material itself, where Unity makes the renderer its own copy on first
        /// use.
        /// </summary>
        public Material material { get => sharedMaterial ??= new Material((Shader)null); set => sharedMaterial = value; }
        public Material[] sharedMaterials { get => sharedMaterial == null ? Array.Empty<Material>() : new[] { sharedMaterial }; set => sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        public Material[] materials { get => new[] { material }; set => sharedMaterials = value; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        /// <summary>
        /// A zero-size box at the position, where Unity bounds the drawn geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null || !sprite) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds; Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(local.center), new Vector3(Math.Abs(local.size.x * s.x), Math.Abs(local.size.y * s.y), 0f));
            }
        }
    }

    public partial class MeshRenderer : Renderer { }
    public partial class MeshFilter : Component
    {
        /// <summary>
        /// Gives sharedMesh itself, where Unity copies a shared mesh for this filter on first use.
        /// </summary>
        public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
        public Mesh sharedMesh { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public partial struct Scene
    {
        public string name => "Main";
        public bool IsValid() => true;
        public GameObject[] GetRootGameObjects() => PlayerLoopHost.RootGameObjects();
        public void GetRootGameObjects(System.Collections.Generic.List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(PlayerLoopHost.RootGameObjects()); }
    }
    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => default;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded() => sceneLoaded?.Invoke(default, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
