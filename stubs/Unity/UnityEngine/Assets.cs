// Stand-in for Unity's asset types: text assets carry their text; art (textures, sprites, audio, fonts, materials)
// is a blank placeholder that keeps its name and sizes.
using System;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.CallMethod(o, "Awake");
			Engine.CallMethod(o, "OnEnable");
			return o;
		}
		public static ScriptableObject CreateInstance(string className) { return CreateInstance(Engine.FindType(className)); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public TextureFormat format { get; } = TextureFormat.RGBA32;
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4) { name = "black" }; } }
		/// <summary>Keeps the image bytes; the size stays as it is (nothing is decoded).</summary>
		public bool LoadImage(byte[] data) { encoded = data; return data != null && data.Length > 0; }
		byte[] encoded;
		public byte[] EncodeToPNG() { return encoded ?? new byte[0]; }
		public void SetPixel(int x, int y, Color c) { Pixels()[y * width + x] = c; }
		public Color GetPixel(int x, int y) { return Pixels()[Math.Max(0, Math.Min(height - 1, y)) * width + Math.Max(0, Math.Min(width - 1, x))]; }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public Color[] GetPixels() { return (Color[])Pixels().Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = null; return true; }
		Color[] Pixels() { if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height]; return pixels; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; } = 2000;
		public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
		public void SetFloat(string property, float f) { }
		public void SetTexture(string property, Texture t) { if (property == "_MainTex") mainTexture = t; }
	}

	public class Font : Object
	{
		public Material material { get; set; }
		public bool dynamic { get { return true; } }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; uv = new Vector2[0]; }
		public void RecalculateBounds() { }
	}
}
