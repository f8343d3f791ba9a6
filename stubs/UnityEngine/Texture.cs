// Stand-in for Unity's Texture and Texture2D (UnityEngine): sizes only (no pixels); PackTextures lays textures out in one row.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool Resize(int width, int height) { this.width = width; this.height = height; return true; }
		/// <summary>
		/// makeNoLongerReadable is ignored here; in Unity it drops the texture's readable copy, so
		/// its pixels can no longer be read.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
		{
			int w = 0, h = 0;
			var x = new int[textures.Length];
			for (int i = 0; i < textures.Length; i++)
			{
				x[i] = w;
				w += (textures[i] != null ? textures[i].width : 0) + (i + 1 < textures.Length ? padding : 0);
				if (textures[i] != null) h = Mathf.Max(h, textures[i].height);
			}
			var rects = new Rect[textures.Length];
			for (int i = 0; i < textures.Length; i++)
				if (textures[i] != null && w > 0 && h > 0) rects[i] = new Rect((float)x[i] / w, 0f, (float)textures[i].width / w, (float)textures[i].height / h);
			Resize(Mathf.Min(Mathf.Max(w, 1), maximumAtlasSize), Mathf.Min(Mathf.Max(h, 1), maximumAtlasSize));
			return rects;
		}
	}
}
