// Stand-in for Unity's AssetBundle (UnityEngine): a bundle file's assets are what the host registered under the file's name.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal string file;
		public Object mainAsset => destroyed ? null : Resources.Load(file);
		public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
	}
}
