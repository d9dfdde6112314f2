// Stand-in for Unity's asset types: text assets carry their text; art (textures, sprites, audio, materials)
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
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>The size stays as it is (nothing is decoded).</summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Sprite : Object
	{
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { }
		public int renderQueue { get; set; } = 2000;
		public void SetColor(string property, Color c) { }
	}

	public class AudioClip : Object
	{
	}
}
