/*
 * Checks that LoadingManager.LoadLevel passes through the "Loading" scene to its target and then
 * holds there. The callbacks must run in order and one tip must show. The LoadingHelper must only
 * be torn down after shouLoadNext is set. Each test resets World, registers scenes with Host and
 * steps frames so the loads can run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LoadingTests
{
	/// <summary>
	/// The helper's two tips start inactive, and the first test expects exactly one of them
	/// switched on.
	/// </summary>
	static void LoadingScene() => Host.RegisterScene("Loading", () => World.Add<LoadingHelper>(null, h => h.trips = new[] { World.Obj("Tip1", h.gameObject, false), World.Obj("Tip2", h.gameObject, false) }));

	[Fact]
	public void LoadLevelShowsLoadingThenTheMapAndWaitsForShouLoadNext()
	{
		World.Reset();
		LoadingScene();
		GameObject map = null;
		Host.RegisterScene("Map1", () => map = World.Obj("Map"));
		var calls = new List<string>();
		LoadingManager.LoadLevel("Map1", false, () => calls.Add("loading"), () => calls.Add("loaded"), () => calls.Add("after"));
		World.Frames(10);
		var helper = Object.FindObjectOfType<LoadingHelper>();
		Assert.Equal("Map1", Application.loadedLevelName);
		Assert.Equal(new[] { "loading", "loaded" }, calls);
		Assert.Single(helper.trips, t => t.activeSelf);
		// Setting shouLoadNext releases the third callback and destroys the helper, while the
		// target map stays.
		LoadingManager.shouLoadNext = true;
		World.Frames(2);
		Assert.Equal(new[] { "loading", "loaded", "after" }, calls);
		Assert.True(helper == null && map != null);
		Assert.Null(LoadingManager.loadingSceneName);
	}

	[Fact]
	public void AnEmptyNameChangesNothingAndLoadingAloneOpensRealStartScene()
	{
		World.Reset();
		LoadingScene();
		Host.RegisterScene("RealStartScene", () => World.Obj("Start"));
		LoadingManager.loadingSceneName = null;
		// An empty name loads nothing and leaves loadingSceneName null.
		LoadingManager.LoadLevel("", true);
		World.Frames(2);
		Assert.Empty(Host.LoadedScenes);
		Assert.Null(LoadingManager.loadingSceneName);
		Application.LoadLevel("Loading");
		World.Frames(5);
		Assert.Equal("RealStartScene", Application.loadedLevelName);
		Assert.False(LoadingManager.shouLoadNext);
		Assert.NotNull(Object.FindObjectOfType<LoadingHelper>());
		LoadingManager.shouLoadNext = true;
		World.Frames(2);
		Assert.Null(Object.FindObjectOfType<LoadingHelper>());
		Assert.Null(LoadingManager.loadingSceneName);
	}
}
