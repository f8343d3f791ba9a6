/*
 * Checks that Initialize gains an InitCoroutine within a second, asks for the UI scene additively,
 * and survives loading another scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void InitializeKeepsItsObjectAndAsksForTheUISceneAdditively()
	{
		World.Reset();
		var go = new GameObject("Initialize");
		go.AddComponent<Initialize>();
		World.Run(1f);
		Assert.NotNull(go.GetComponent<InitCoroutine>());
		Assert.Contains(("UI", true), Host.LoadedScenes);
		Host.RegisterScene("EmptyScene", () => new GameObject("Empty"));
		Application.LoadLevel("EmptyScene");
		// The survival check runs after the level load has had two frames.
		World.Frames(2);
		Assert.True(go != null && go.GetComponent<Initialize>() != null);
	}
}
