/*
 * Checks, in-process, rules the game scripts rest on. These are real-time against game-time
 * timers, delivery order in EventInfo, and the SLinq helpers' random and LINQ-like reads. The
 * tests share the "Engine" collection, so xUnit never runs them in parallel with other tests in
 * it. The timer test restores the time scale in finally.
 */
using System.Collections;
using System.Collections.Generic;
using SLinq;
using UnityEngine;
using Xunit;

// Rules the scripts rest on, run in-process on the stand-in engine (one collection: the engine is static).
[Collection("Engine")]
public class RuleTests {
	[Fact]
	public void RealTimeTimerRunsOutUnderATinyTimeScaleWhileAGameTimeTimerStands() {
		float scale = Time.timeScale;
		// At 1e-6, twenty frames move game time almost nowhere.
		Time.timeScale = 1e-6f;
		try {
			Timer real = new Timer(0.5f, true), game = new Timer(0.5f);
			for (int i = 0; i < 20; i++) EngineHost.Frame();
			// A Timer converts to true while running: the real-time one ran out, and the game-time
			// one did not.
			Assert.False(real);
			Assert.True(game);
			Assert.Equal(1f, real.progress);
			// A default Timer counts as not running.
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
		// The subscriber added during the first Invoke is only called in the second, after the
		// earlier ones.
		Assert.Equal(new[] { "a1", "b1", "c1", "a2", "b2", "c2", "late2" }, calls);
	}

	class Weighted : IWeighted { public float weight { get; set; } }

	[Fact]
	public void SLinqPicksEvenlyLeavesTheExcludedOutAndReadsLastCastAndBestUniqueAsLinqDoes() {
		var picks = new int[3];
		for (int i = 0; i < 3000; i++) picks[new[] { 0, 1, 2 }.Random()]++;
		// 3000 picks give about 1000 each; 850 to 1150 allows for chance.
		Assert.All(picks, n => Assert.InRange(n, 850, 1150));
		Weighted light = new Weighted { weight = 1 }, heavy = new Weighted { weight = 3 };
		// With heavy excluded, only light can be picked, in every one of 20 tries.
		for (int i = 0; i < 20; i++) Assert.Same(light, new[] { light, heavy }.WeightedRandomNotSame(heavy));
		Assert.Equal((3, 3), (new List<int> { 1, 2, 3 }.Last(), new[] { 1, 2, 3 }.Last()));
		Assert.Same(heavy, new ArrayList { heavy }.Cast<IWeighted>().First());
		// BestUnique on an empty list gives null, with or without a selector.
		Assert.Equal((null, null, "a"), (new List<string>().BestUnique(), new List<string>().BestUnique(s => s), new[] { "a" }.BestUnique(s => 0)));
	}
}
