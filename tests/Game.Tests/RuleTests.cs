using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules the coming jobs rest on, run in-process on the stand-in engine (one collection: the engine is static).
[Collection("Engine")]
public class RuleTests {
	[Fact]
	public void RealTimeTimerRunsOutUnderATinyTimeScaleWhileAGameTimeTimerStands() {
		float scale = Time.timeScale;
		Time.timeScale = 1e-6f;
		try {
			Timer real = new Timer(0.5f, true), game = new Timer(0.5f);
			for (int i = 0; i < 20; i++) EngineHost.Frame();
			Assert.False(real);
			Assert.True(game);
			Assert.Equal(1f, real.progress);
			Assert.False(default(Timer));
		} finally {
			Time.timeScale = scale;
		}
	}

	[Fact]
	public void EventInfoDeliversInOrderAndASubscriberAddedDuringInvokeWaitsForTheNext() {
		var calls = new List<string>();
		var e = new EventInfo<int>();
		System.Action<int> late = n => calls.Add("late" + n);
		e.Subscribe(n => calls.Add("a" + n));
		e.Subscribe(n => { calls.Add("b" + n); if (n == 1) e.Subscribe(late); });
		e.Subscribe(n => calls.Add("c" + n));
		e.Invoke(1);
		e.Invoke(2);
		Assert.Equal(new[] { "a1", "b1", "c1", "a2", "b2", "c2", "late2" }, calls);
	}
}
