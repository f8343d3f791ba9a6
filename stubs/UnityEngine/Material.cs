// Stand-in for Unity's Material and Shader (UnityEngine): named property holders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name yields a shader here, while Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// The shader is not copied and stays null, while Unity's copy keeps the source's shader.
		/// </summary>
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }
		public void CopyPropertiesFromMaterial(Material m)
		{
			colors = new Dictionary<string, Color>(m.colors); textures = new Dictionary<string, Texture>(m.textures);
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetColor(string p, Color c) => colors[p] = c;
		public Color GetColor(string p) => colors.TryGetValue(p, out var c) ? c : p == "_Color" ? Color.white : Color.clear;
		public void SetTexture(string p, Texture t) => textures[p] = t;
		public Texture GetTexture(string p) => textures.TryGetValue(p, out var t) ? t : null;
	}
}
