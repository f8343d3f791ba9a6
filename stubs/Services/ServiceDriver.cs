// Stand-in helper for the native service plugins (not a vendor API): runs their answers on the next frame, as native callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceDriver : MonoBehaviour
{
	static ServiceDriver instance;
	readonly List<Action> queue = new List<Action>();

	internal static void Later(Action answer)
	{
		if (!instance)
		{
			var go = new GameObject("ServiceDriver");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<ServiceDriver>();
		}
		instance.queue.Add(answer);
	}

	void Update()
	{
		var now = queue.ToArray();
		queue.Clear();
		foreach (var a in now) a();
	}
}
