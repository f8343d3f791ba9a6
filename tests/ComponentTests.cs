/*
 * Checks single components inside the shared World. It covers platform filtering and the
 * reflection helpers in Utils, UIProgress fill looping, and the TweenLong and TweenProgress value
 * tweens. It also covers SimpleCenterOnChild snapping inside a clipped scroll view,
 * SkinnedMeshCombiner merging, AutoConvert2Model copying materials and SmoothLookAt turning. Each
 * test starts with World.Reset, builds its objects in code, advances by frames or simulated
 * seconds, and then asserts on the resulting state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// n is the only public field, so GetModelFeildsValue must yield exactly { 5 } below.
	/// </summary>
	public class Model { public int n; }

	[Fact]
	public void PlatformsKeepUnknownAndUtilsWork()
	{
		World.Reset();
		// Builds a Platforms component with the given list. auto sets autoDestory, so a
		// non-matching object is destroyed rather than deactivated.
		Platforms P(bool auto, params Platform[] ps) => World.Add<Platforms>(null, p => { p.platforms = new List<Platform>(ps); p.autoDestory = auto; });
		// The running platform counts as Unknown here. A list that includes Unknown stays active,
		// Android alone is deactivated, and the auto-destroy Google object is destroyed, while Is
		// answers true if any listed platform matches.
		var keep = P(false, Platform.Android, Platform.Unknown).gameObject;
		var hide = P(false, Platform.Android).gameObject;
		var drop = P(true, Platform.Google).gameObject;
		World.Frames(1);
		Assert.True(keep.activeSelf);
		Assert.False(hide.activeSelf);
		Assert.True(!drop);
		Assert.False(Platforms.Is(Platform.Android));
		Assert.True(Platforms.Is(Platform.Google, Platform.Unknown));

		var m = new Model();
		// SetModelValue converts the string to the field's type. It reports false when the
		// conversion fails ("five") or the field does not exist.
		Assert.True(Utils.SetModelValue("n", "5", m));
		Assert.Equal(5, Utils.GetModelValue("n", m));
		Assert.False(Utils.SetModelValue("n", "five", m));
		Assert.False(Utils.SetModelValue("none", 1, m));
		Assert.Null(Utils.GetModelValue("none", m));
		Assert.Equal(new object[] { 5 }, Utils.GetModelFeildsValue(m));
		// Depth 0 names the calling test method, while the parameterless call must not name this
		// test class at all.
		Assert.EndsWith(":" + nameof(PlatformsKeepUnknownAndUtilsWork), Utils.GetErrorLocation(0));
		Assert.DoesNotContain("ComponentTests:", Utils.GetErrorLocation());
		Assert.Equal("jar:file:///data/a", Utils.PlatformWWWPath("/data/a"));
		// The number is read from the text ignoring the thousands comma. Text without digits
		// throws FormatException.
		Assert.Equal(1234, Utils.GetNumbricInString("Gold: 1,234"));
		Assert.Throws<FormatException>(() => Utils.GetNumbricInString("none"));
	}

	// Fill per frame; a drop is a full bar going back to 0.
	static (List<float>, int) Watch(UISprite s, int frames)
	{
		var l = new List<float>();
		int drops = 0;
		// A drop counts when the fill falls by more than half in one frame, which tells a wrap
		// from 1 to 0 apart from ordinary steps.
		for (float b; frames-- > 0; l.Add(s.fillAmount)) { b = s.fillAmount; World.Frames(1); if (s.fillAmount < b - 0.5f) drops++; }
		return (l, drops);
	}

	[Fact]
	public void UIProgressFillsInWholeRunsAndLoops()
	{
		World.Reset();
		var p = World.Add<UIProgress>();
		// With timeScale 0, the fill only moves if the progress animation runs on real time.
		Time.timeScale = 0f;
		p.Value = 0;
		// DynamicValue(2.5) runs two and a half fills. The first 45 frames see one wrap with the
		// bar near 0.5, and the next 60 see the second wrap. The fill ends at exactly 0.5, with
		// the iTween removed.
		p.DynamicValue(2.5f);
		var (f, drops) = Watch(p.sprite, 45);
		Assert.Equal(1, drops);
		Assert.InRange(f[44], 0.45f, 0.55f);
		(f, drops) = Watch(p.sprite, 60);
		Assert.Equal(1, drops);
		Assert.Equal(0.5f, f[^1], 3);
		Assert.Null(p.GetComponent<iTween>());

		// StartDynamic keeps looping, giving three wraps in 105 frames. After StopDynamic the fill
		// stays where it stopped.
		p.StartDynamic();
		(f, drops) = Watch(p.sprite, 105);
		Assert.Equal(3, drops);
		p.StopDynamic();
		(f, drops) = Watch(p.sprite, 60);
		Assert.Equal(f[0], f[^1]);
	}

	[Fact]
	public void TweenLongAndTweenProgressMoveTheirValues()
	{
		World.Reset();
		var label = World.Add<UILabel>();
		var t = TweenLong.Begin(label.gameObject, 10, 25);
		World.Run(1f);
		Assert.InRange(long.Parse(label.text), 11, 13);
		World.Run(1.1f);
		Assert.Equal("25", label.text);
		// Beginning a new TweenLong on the same label sets the text to the new target at once and
		// disables the earlier tween. The duration stays 2 s even for a range of 100000.
		TweenLong.Begin(label.gameObject, 100, 30);
		Assert.Equal("30", label.text);
		Assert.False(t.enabled);
		Assert.Equal(2f, TweenLong.Begin(label.gameObject, 1, 100000).duration);

		var bar = World.Obj("bar");
		var slider = World.Obj("slider", bar).AddComponent<UISlider>();
		slider.value = 0.8f;
		// TweenProgress finds the UISlider on a child of bar and moves it from 0.8 to 0.2 over 1
		// s, passing near 0.5 at the halfway point.
		TweenProgress.Begin(bar, 1f, 0.2f);
		World.Run(0.5f);
		Assert.InRange(slider.value, 0.45f, 0.55f);
		World.Run(0.6f);
		Assert.Equal(0.2f, slider.value, 3);
	}

	[Fact]
	public void SimpleCenterOnChildSpringsToNearestActiveChild()
	{
		World.Reset();
		var sv = World.Obj("sv");
		// The clip region is centred at x = 90 with width 100, so centring a child moves the panel
		// until that child sits at world x 90.
		sv.AddComponent<UIPanel>().baseClipRegion = new Vector4(90, 0, 100, 100);
		var scroll = sv.AddComponent<UIScrollView>();
		var grid = World.Obj("grid", sv, false);
		GameObject C(float x, float y, bool on = true) { var c = World.Obj("c" + x, grid, on); c.transform.localPosition = new Vector3(x, y, 0); return c; }
		var c0 = C(0, 0); C(100, 0, false); var c2 = C(170, 30); // 100 is nearest but inactive
		var sc = grid.AddComponent<SimpleCenterOnChild>();
		grid.SetActive(true);
		// Enabling the grid centres on c2 at x 170, because c1 is inactive and c2 is nearer to 90
		// than c0 (80 against 90). The spring then moves the view by 90 - 170 = -80 along x only,
		// ignoring c2's y of 30.
		Assert.Same(c2, sc.centeredObject);
		World.Run(2f);
		Assert.Equal(new Vector3(-80, 0, 0), sv.transform.localPosition);

		// With rightward momentum at drag end, the pick becomes c0 and the momentum is consumed.
		// onFinished fires once the spring settles with c0 at world x 90.
		scroll.currentMomentum = new Vector3(40, 0, 0);
		bool done = false;
		sc.onFinished = () => done = true;
		scroll.onDragFinished();
		Assert.Same(c0, sc.centeredObject);
		Assert.Equal(Vector3.zero, scroll.currentMomentum);
		World.Run(2f);
		Assert.True(done);
		Assert.Equal(90f, c0.transform.position.x, 2);
	}

	[Fact]
	public void SkinnedMeshCombinerMergesChildren()
	{
		World.Reset();
		var root = World.Obj("body", null, false);
		var bones = Array.ConvertAll(new[] { "b0", "b1", "b2" }, n => World.Obj(n, root).transform);
		// Part2 builds a SkinnedMeshRenderer whose every vertex is weighted to the last bone it is
		// given and has uv x 1, with an optional 64x64 texture.
		SkinnedMeshRenderer Part(int verts, params Transform[] bs) => Part2(root, verts, true, bs);
		SkinnedMeshRenderer Part2(GameObject root, int verts, bool tex, params Transform[] bs)
		{
			var r = World.Obj("part" + verts, root).AddComponent<SkinnedMeshRenderer>();
			var m = new Mesh { vertices = new Vector3[verts], uv = new Vector2[verts], boneWeights = new BoneWeight[verts] };
			for (int i = 0; i < verts; i++) { m.uv[i] = Vector2.one; m.boneWeights[i].boneIndex0 = bs.Length - 1; }
			r.sharedMesh = m;
			r.bones = bs;
			r.sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = tex ? new Texture2D(64, 64) : null };
			return r;
		}
		var a = Part(3, bones[0], bones[1]);
		var b = Part(2, bones[2]);
		// Merging 3 + 2 vertices must remap bone indices into the combined bone list (b1 becomes
		// 1, b2 becomes 2) and place the two textures in one 128-wide texture. It must map the
		// first part's uv x to 0.5 and the second's to 1, and destroy the source parts.
		root.AddComponent<SkinnedMeshCombiner>();
		root.SetActive(true);
		World.Frames(1);
		Assert.True(a == null && b == null);
		var s = root.GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(bones, s.bones);
		Assert.Equal(5, s.sharedMesh.vertexCount);
		Assert.Equal(new[] { 1, 1, 1, 2, 2 }, Array.ConvertAll(s.sharedMesh.boneWeights, w => w.boneIndex0));
		Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 1f, 1f }, Array.ConvertAll(s.sharedMesh.uv, u => u.x));
		Assert.Equal(128, s.sharedMaterial.mainTexture.width);

		var body = World.Obj("body2", null, false);
		var bone = World.Obj("b", body).transform;
		// With one untextured and one textured part, the textured vertex keeps uv x 1. The bind
		// pose must carry the combined vertex through its bone back to the body's world position
		// (5, 0, 0).
		Part2(body, 1, false, bone);
		Part2(body, 1, true, bone);
		body.transform.position = new Vector3(5, 0, 0);
		body.AddComponent<SkinnedMeshCombiner>();
		body.SetActive(true);
		World.Frames(1);
		var mesh = body.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Assert.Equal(1f, mesh.uv[1].x);
		Assert.True(new Vector3(5, 0, 0) == (bone.localToWorldMatrix * mesh.bindposes[0]).MultiplyPoint3x4(mesh.vertices[0]));
	}

	[Fact]
	public void AutoConvert2ModelCopiesAndSmoothLookAtTurns()
	{
		World.Reset();
		var ac = World.Add<AutoConvert2Model>();
		var mat = new Material(Shader.Find("Diffuse"));
		// Matching children named Arm sit under orgin and target. Materials are copied only once
		// excuteNow is set, and the flag clears itself after the copy.
		World.Obj("Arm", ac.orgin.gameObject).AddComponent<MeshRenderer>().sharedMaterial = mat;
		var arm = World.Obj("Arm", ac.target.gameObject).AddComponent<MeshRenderer>();
		World.Frames(1);
		Assert.Empty(arm.sharedMaterials);
		ac.excuteNow = true;
		World.Frames(1);
		Assert.Equal(new[] { mat }, arm.sharedMaterials);
		Assert.False(ac.excuteNow);

		var look = World.Add<SmoothLookAt>(null, l => l.target = World.Obj("t").transform);
		look.target.position = new Vector3(10, 0, 0);
		// D gives the cosine between the looker's forward and a direction, so 1 means facing that
		// direction.
		float D(Vector3 d) => Vector3.Dot(look.transform.forward, d);
		// With smoothing on, one frame turns only part of the way (cosine 0.1 to 0.5), and 2 s
		// complete the turn.
		World.Frames(1);
		Assert.InRange(D(Vector3.right), 0.1f, 0.5f);
		World.Run(2f);
		Assert.True(D(Vector3.right) > 0.999f);
		look.smooth = false;
		World.Frames(1);
		Assert.True(D(Vector3.left) > 0.999f);
	}
}
