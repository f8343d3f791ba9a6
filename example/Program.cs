// The start: plays Unity's part for the first scene. It creates the scene's object with the real
// Initialize component on the stand-in engine and runs a few seconds of frames; no scene content is built.
using UnityEngine;

var go = new GameObject("Initialize");
go.AddComponent<Initialize>();
Host.Run(3f);
foreach (var c in go.GetComponents<MonoBehaviour>())
	Debug.Log("On the first scene's object: " + c.GetType().Name);
foreach (var s in Host.LoadedScenes)
	Debug.Log("Scene asked for: " + s.name + (s.additive ? " (additive)" : ""));
Debug.Log("Frames run: " + Time.frameCount + ", game time " + Time.time.ToString("0.0") + " s");
