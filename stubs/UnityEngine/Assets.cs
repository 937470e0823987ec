// Stand-in for the Unity engine: assets. TextAsset and Resources.Load read the Resources folders copied beside the program;
// Texture2D and Sprite keep real pixels (PNG/JPEG decoded with StbImageSharp); AudioClip keeps its sample data; Font, Shader,
// Material and Mesh keep their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { m_Bytes = new UTF8Encoding(false).GetBytes(text ?? string.Empty); }
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text { get { var s = Encoding.UTF8.GetString(m_Bytes); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
        public byte[] bytes => (byte[])m_Bytes.Clone();
        public override string ToString() => text;
    }

    public static partial class Resources
    {
        /// <summary>The folders searched by Load, in order: &lt;program folder&gt;/Resources by default.</summary>
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };
        static readonly string[] s_ImageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd" };

        // The file for a resource path: <root>/<path>.<any extension>; the first root holding one wins.
        static string Locate(string path, Func<string, bool> accept)
        {
            foreach (string root in Roots)
            {
                string full = Path.Combine(root, path.Replace('\\', '/'));
                string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
                if (dir == null || !Directory.Exists(dir)) continue;
                foreach (string candidate in Directory.GetFiles(dir, file + ".*").OrderBy(f => f, StringComparer.Ordinal))
                    if (Path.GetFileNameWithoutExtension(candidate) == file && !candidate.EndsWith(".meta", StringComparison.Ordinal) && accept(Path.GetExtension(candidate).ToLowerInvariant())) return candidate;
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string name = Path.GetFileName(path);
            bool image(string ext) => s_ImageExtensions.Contains(ext);
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                string file = Locate(path, image); if (file == null) return null;
                var t = new Texture2D(2, 2) { name = name };
                return t.LoadImage(File.ReadAllBytes(file)) ? t : null;
            }
            if (type == typeof(Sprite))
            {
                var t = (Texture2D)Load(path, typeof(Texture2D)); if (t == null) return null;
                Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100f); s.name = name; return s;
            }
            if (type == typeof(AudioClip))
            {
                string file = Locate(path, ext => ext == ".wav"); if (file == null) return null;
                AudioClip clip = AudioClip.FromWav(File.ReadAllBytes(file), name); return clip;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = Locate(path, ext => !image(ext) && ext != ".wav" || type == typeof(TextAsset)); if (file == null) return null;
                return new TextAsset(File.ReadAllBytes(file), name);
            }
            return null; // fonts, shaders, prefabs and scriptable assets are not shipped
        }
        public static void UnloadAsset(Object assetToUnload) { if (assetToUnload) PlayerLoopHost.DestroyNow(assetToUnload); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => PlayerLoopHost.FindAll<T>(true).ToArray();
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, R8 = 63 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public partial class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Reinitialize(width, height, textureFormat, mipChain); }
        /// <summary>
        /// The linear argument is ignored in this stub, so every texture is held alike, whereas
        /// Unity uses it to mark the texture as linear rather than sRGB color data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        public bool Reinitialize(int width, int height) => Reinitialize(width, height, format, false);
        /// <summary>
        /// hasMipMap is ignored and no mip levels are kept here, whereas Unity builds a mip chain
        /// when it is true.
        /// </summary>
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format;
            m_Pixels = new Color32[this.width * this.height];
            return true;
        }
        static Texture2D s_White;
        public static Texture2D whiteTexture { get { if (!s_White) { s_White = new Texture2D(4, 4) { name = "White" }; s_White.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray()); } return s_White; } }

        // Rows run bottom to top, as the game writes them.
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = color; }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length)); }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) m_Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        /// <summary>
        /// The Apply overloads are empty in this stub, so pixels stay only in memory, whereas
        /// Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        // Decodes an image file; the top row of the file becomes the last row here.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            StbImageSharp.ImageResult image;
            try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Reinitialize(image.Width, image.Height, TextureFormat.RGBA32, false);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int s = ((height - 1 - y) * width + x) * 4;
                    m_Pixels[y * width + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            return true;
        }
    }

    public static partial class ImageConversion { public static bool LoadImage(Texture2D texture, byte[] data, bool markNonReadable = false) => texture.LoadImage(data, markNonReadable); }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        /// <summary>
        /// Create and Release do nothing in this stub, whereas Unity allocates and frees the render
        /// texture on the GPU.
        /// </summary>
        public void Create() { }
        public void Release() { }
        public static RenderTexture active { get; set; }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        // pivot is given as a fraction of the rect and kept in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border };
        }
    }

    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
    }

    public partial class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, whereas Unity returns null when no shader of
        /// that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        /// <summary>
        /// This is a fixed false in this stub, whereas Unity reports true for a shader the graphics
        /// hardware can run.
        /// </summary>
        public bool isSupported => false;
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; foreach (var p in source.m_Values) m_Values[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInt(string name, int value) => m_Values[name] = value;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
        public int[] triangles { get; set; } = Array.Empty<int>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Color[] colors { get; set; } = Array.Empty<Color>();
        public Color32[] colors32 { get; set; } = Array.Empty<Color32>();
        public Rendering.IndexFormat indexFormat { get; set; }
        public Bounds bounds { get; set; }
        public int subMeshCount { get; set; } = 1;
        public void Clear() { vertices = Array.Empty<Vector3>(); triangles = Array.Empty<int>(); uv = Array.Empty<Vector2>(); colors = Array.Empty<Color>(); colors32 = Array.Empty<Color32>(); }
        /// <summary>
        /// This is empty in this stub, whereas Unity's MarkDynamic hints that the mesh's buffers
        /// will be updated often.
        /// </summary>
        public void MarkDynamic() { }
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        /// <summary>
        /// The submesh argument is ignored in both SetTriangles overloads, so all triangles go into
        /// one list, whereas Unity keeps a separate triangle list for each submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) => triangles = inTriangles.ToArray();
        public void SetTriangles(int[] inTriangles, int submesh) => triangles = (int[])inTriangles.Clone();
        /// <summary>
        /// The channel argument is ignored, so every call replaces uv, whereas Unity writes each UV
        /// channel separately.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> inUVs) => uv = inUVs.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero); foreach (Vector3 v in vertices) b.Encapsulate(v); bounds = b;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
