using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Random picks from arrays and lists, and stepping through enum values.
/// </summary>
public static class Arrays {
	static int RandomIndex(int count) {
		return Mathf.Min((int)(UnityEngine.Random.value * count), count - 1);
	}

	public static T PickRandom<T>(T[] items) {
		return items[RandomIndex(items.Length)];
	}

	public static T PickRandom<T>(IList<T> items) {
		return items[RandomIndex(items.Count)];
	}

	public static object PickRandom(Array items) {
		return items.GetValue(RandomIndex(items.Length));
	}

	// Each item is picked with a chance proportional to its weight.
	public static T PickRandom<T>(T[] items, Func<T, float> weight) {
		float total = 0;
		foreach (T item in items) {
			total += weight(item);
		}
		float pick = UnityEngine.Random.value * total;
		foreach (T item in items) {
			pick -= weight(item);
			if (pick < 0) {
				return item;
			}
		}
		return items[items.Length - 1];
	}

	// The enum value step places further on, wrapping past either end.
	public static T CycleEnum<T>(T value, int step) where T : Enum {
		Array values = Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value) + step;
		return (T)values.GetValue((index % values.Length + values.Length) % values.Length);
	}
}
