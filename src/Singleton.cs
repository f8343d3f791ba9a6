using UnityEngine;

/// <summary>
/// The one component of type T: found in the world, or made on a new GameObject named after T.
/// </summary>
public static class Singleton<T> where T : Component
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) {
				instance = Object.FindObjectOfType(typeof(T)) as T;
				if (instance == null) {
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
