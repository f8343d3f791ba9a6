// Stand-in for Unity's Resources (UnityEngine): serves the assets the host registered under a path.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static Object Pick(Object o, Type type) =>
			type.IsInstanceOfType(o) ? o : o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		static Object Load(string path, Type systemTypeInstance) =>
			Host.resources.Where(r => r.path == path).Select(r => Pick(r.asset, systemTypeInstance)).LastOrDefault(o => o != null);

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var prefix = path.TrimEnd('/') + "/";
			return Host.resources.Where(r => r.path == path || path == "" || r.path.StartsWith(prefix))
				.Select(r => Pick(r.asset, systemTypeInstance)).Where(o => o != null).ToArray();
		}

		/// <summary>
		/// Unloads nothing and reports itself done at once, whereas Unity frees unused assets in
		/// the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}
}
