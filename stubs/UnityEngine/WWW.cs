// Stand-in for Unity's WWW (UnityEngine): file paths and file:// URLs read the file at once (a PNG gives a texture of its size); anything else fails, there is no network.
using System.IO;

namespace UnityEngine
{
	public class WWW
	{
		readonly string path;
		public bool isDone => true;
		public string error { get; }
		readonly byte[] bytes = new byte[0];

		public WWW(string url)
		{
			path = url.StartsWith("jar:") ? url.Substring(4) : url;
			if (path.StartsWith("file://")) path = path.Substring(7);
			else if (path.Contains("://")) { error = "no network"; return; }
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public void Dispose() { }

		static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		public Texture2D texture => bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G'
			? new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) : new Texture2D(8, 8);
		AssetBundle bundle;
		public AssetBundle assetBundle => error != null ? null : bundle ??= new AssetBundle { file = Path.GetFileName(path), name = Path.GetFileName(path) };
	}
}
