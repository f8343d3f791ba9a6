using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TimerTests
{
	// TimeEventManager is internal to the game's assembly (nothing in it calls it), so it is reached by reflection.
	static readonly Type TE = typeof(GameController).Assembly.GetType("TimeEventManager");
	static object Call(string name, params object[] a) => TE.GetMethods().First(m => m.Name == name && m.GetParameters().Length == a.Length).Invoke(null, a);
	static object Add(params object[] a) => Call("AddTimeEvent", a.Append(new object[0]).ToArray());
	static Delegate Cb(Action a) { Action<object, object[]> f = (m, p) => a(); return Delegate.CreateDelegate(TE.Assembly.GetType("TimeEventModel+EventTriggeredDelegate"), f.Target, f.Method); }

	static ICT Started(ICT t) { t.Start(); return t; }

	[Fact]
	public void AnIdleTimerFiresOnceAfterItsIntervalOfRealTime()
	{
		World.Reset();
		Host.RegisterScene("UI", () => { });
		World.Obj("Initialize").AddComponent<Initialize>();
		World.Frames(1);
		int n = 0;
		var t = Started(InitCoroutine.Timer(2, () => n++));
		Time.timeScale = 0;
		World.Run(1.9f);
		Assert.Equal(0, n);
		World.Run(0.2f);
		Assert.Equal(1, n);
		World.Run(3);
		Assert.True(n == 1 && !t.Enabled && InitCoroutine.Timers.Contains(t));
	}

	[Fact]
	public void LoopOncePausesAndFuncTimersFollowTheirRules()
	{
		World.Reset();
		World.Obj("Timers").AddComponent<InitCoroutine>();
		int loop = 0, once = 0, paused = 0, tries = 0;
		var o = Started(InitCoroutine.Timer(0.5f, () => once++, ICTType.Once));
		var l = Started(InitCoroutine.Timer(1, () => loop++, ICTType.Loop));
		var p = Started(InitCoroutine.Timer(2, () => paused++));
		var f = Started(InitCoroutine.Timer2(1, () => ++tries >= 2));
		Host.Run(0.6f, 0.3f);
		Assert.True(once == 1 && o.IsClosed && InitCoroutine.Timers.Contains(o));
		Host.Step(0.3f);
		Assert.DoesNotContain(o, InitCoroutine.Timers);
		Host.Step(0.3f);
		Assert.Equal((1, 1), (loop, tries));
		p.Pause();
		Host.Run(0.9f, 0.3f);
		Assert.Equal((1, 1, true), (loop, tries, f.Enabled));
		Host.Step(0.3f);
		Assert.Equal((2, 2, false), (loop, tries, f.Enabled));
		p.Start();
		Host.SendApplicationPause(true);
		Host.Run(3, 0.3f);
		Host.SendApplicationPause(false);
		Assert.Equal(1.2f, p.Elapsed, 3);
		Host.Run(0.6f, 0.3f);
		Assert.Equal(0, paused);
		Host.Step(0.3f);
		Assert.Equal((1, 2), (paused, tries));
		var q = Started(InitCoroutine.Timer(9, () => { }));
		var r = Started(InitCoroutine.Timer(9, () => { }));
		Host.Run(1, 0.5f);
		Host.SendApplicationPause(true);
		q.Pause();
		Host.Run(1, 0.5f);
		r.Restart();
		Host.SendApplicationPause(false);
		q.Start();
		Host.Run(1.5f, 0.5f);
		Assert.Equal(2.5f, q.Elapsed, 3);
		Assert.Equal(1.5f, r.Elapsed, 3);
	}

	[Fact]
	public void TimeEventsRepeatFollowTheirClockAndCanBeStoppedOrRenewed()
	{
		World.Reset();
		var fired = new List<float>();
		int real = 0, game = 0, stopped = 0, renewed = 0;
		Add(1f, true, 2, Cb(() => fired.Add(Time.time)));
		Host.Run(6, 0.25f);
		Assert.Equal(new[] { 1f, 2f, 3f }, fired);
		Add(1f, true, Cb(() => real++));
		Add(1f, Cb(() => game++));
		Time.timeScale = 0;
		Host.Run(1.5f, 0.25f);
		Assert.Equal((1, 0), (real, game));
		Time.timeScale = 1;
		var s = Add(1f, Cb(() => stopped++));
		Call("StopTimeEvent", s);
		var r = Add(1f, Cb(() => renewed++));
		Host.Run(0.75f, 0.25f);
		Call("ReNewTimeEvent", r);
		Host.Run(0.75f, 0.25f);
		Assert.Equal((0, 0, 1), (stopped, renewed, game));
		Host.Run(0.5f, 0.25f);
		Assert.Equal(1, renewed);
		Assert.False(((IList)TE.GetField("eventModels").GetValue(null)).Contains(s));
		object self = null, other = null;
		float t0 = Time.time, next = 0;
		self = Add(1f, Cb(() => { Call("StopTimeEvent", self); Call("StopTimeEvent", other); }));
		Add(1f, Cb(() => next = Time.time));
		other = Add(1f, Cb(() => next = -1));
		Host.Run(1.5f, 0.25f);
		Assert.Equal(t0 + 1, next);
	}

	[Fact]
	public void WaveTimersRunOnGameTimeHoldWhenPausedDropWhenCancelledAndRepeat()
	{
		World.Reset();
		World.Add<GamingManager>();
		World.Add<EnemyWaveManager>(null, w => w.waves = new[] { 1, 2, 3 }.Select(i => new EnemyWaveModel { WaveID = i, Duration = 5 }).ToArray());
		Time.timeScale = 0;
		World.Run(5);
		Time.timeScale = 1;
		World.Run(2.9f);
		Assert.Equal((0, 0), (GamingManager.Waves, GamingManager.PassedTime));
		World.Run(3.2f);
		Assert.Equal((1, 3), (GamingManager.Waves, GamingManager.PassedTime));
		GamingManager.FreezeAll(true);
		World.Run(10);
		GamingManager.FreezeAll(false);
		World.Run(1.8f);
		Assert.Equal((1, 14), (GamingManager.Waves, GamingManager.PassedTime));
		World.Run(0.2f);
		Assert.Equal(2, GamingManager.Waves);
		GamingManager.DoSkipWaves(1);
		World.Run(5.2f);
		Assert.Equal(4, GamingManager.Waves);
		World.Run(0.5f);
		Assert.Equal(5, GamingManager.Waves);
	}
}
