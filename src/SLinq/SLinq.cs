/*
 * Provides a hand-written set of LINQ-style extension methods, plus uniform and weighted random
 * selection. Lazy operators such as Select, Where, Take and Concat use iterator blocks and run
 * only when enumerated, while Count, Sum, Best and the conversions walk the source at once. The
 * weighted pickers first sum the weights and draw a value in [0, sum) from one shared Random. They
 * then subtract each weight in order until the value falls inside one. Several methods enumerate
 * the source twice, so the source must give the same items each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SLinq
{
	public static class SLinq
	{
		static System.Random _rnd;
		/// <summary>
		/// Created on first use and shared by every random method.
		/// </summary>
		static System.Random rnd { get { return _rnd = _rnd ?? new System.Random(); } }

		/// <summary>
		/// A null or empty source gives default(T). Example: 4 items give max 3, and Next(4) gives
		/// each index from 0 to 3 as often.
		/// </summary>
		public static T Random<T>(this IEnumerable<T> that)
		{
			int max = Count(that) - 1;
			if (max < 0)
				return default(T);
			return Index(that, rnd.Next(max + 1));
		}

		public static T WeightedRandomNotSame<T>(this IEnumerable<T> that, Func<T, float> weightSelector)
		{
			if (!Any(that))
				return default(T);
			var sumOfWeight = Sum(that, item => weightSelector(item));
			var rndWeightValue = (float)rnd.NextDouble() * sumOfWeight;
			foreach (var item in that)
			{
				float weight = weightSelector(item);
				if (rndWeightValue < weight)
					return item;
				rndWeightValue -= weight;
			}
			throw new Exception("Something horrible happend in the weighted random implementation");
		}

		public static T WeightedRandom<T>(this IEnumerable<T> that, Func<T, float> weightSelector)
		{
			if (!Any(that))
				return default(T);
			var sumOfWeight = Sum(that, item => weightSelector(item));
			var rndWeightValue = (float)rnd.NextDouble() * sumOfWeight;
			foreach (var item in that)
			{
				float weight = weightSelector(item);
				// Example: weights 1 and 3 sum to 4. A draw of 2.5 is not below 1, so it drops to
				// 1.5, which is below 3, and the second item is returned.
				if (rndWeightValue < weight)
					return item;
				rndWeightValue -= weight;
			}
			throw new Exception("Something horrible happend in the weighted random implementation");
		}

		public static T WeightedRandomNotSame<T>(this IEnumerable<T> that, T item) where T : IWeighted
		{
			if (!Any(that))
				return default(T);
			// The excluded item adds 0 to the total and is skipped below, so it can never be
			// picked; Equals decides which items count as excluded.
			var sumOfWeight = Sum(that, i => i.Equals(item) ? 0 : i.weight);
			var rndWeightValue = (float)rnd.NextDouble() * sumOfWeight;
			foreach (var it in that)
			{
				if (it.Equals(item))
					continue;
				float weight = it.weight;
				if (rndWeightValue < weight)
					return it;
				rndWeightValue -= weight;
			}
			throw new Exception("Something horrible happend in the weighted random implementation");
		}

		public static T WeightedRandom<T>(this IEnumerable<T> that)
			where T : IWeighted
		{
			if (!Any(that))
				return default(T);
			var sumOfWeight = Sum(that, item => item.weight);
			var rndWeightValue = (float)rnd.NextDouble() * sumOfWeight;
			foreach (var item in that)
			{
				if (rndWeightValue < item.weight)
					return item;
				rndWeightValue -= item.weight;
			}
			throw new Exception("Something horrible happend in the weighted random implementation");
		}

		public static IEnumerable<TResult> SelectMany<TSource, TResult>(this IEnumerable<TSource> that, Func<TSource, IEnumerable<TResult>> select)
		{
			foreach (var s in that)
				foreach (var u in select(s))
					yield return u;
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> that, Func<TSource, bool> predicate, Func<TSource, TResult> select)
		{
			foreach (var s in that)
				if (predicate(s))
					yield return select(s);
		}

		public static IEnumerable<TResult> Select<TSource, TResult>(this IEnumerable<TSource> that, Func<TSource, TResult> select)
		{
			foreach (var s in that)
				yield return select(s);
		}

		public static IEnumerable<T> Where<T>(this IEnumerable<T> that, Func<T, bool> predicate)
		{
			foreach (var item in that)
				if (predicate(item))
					yield return item;
		}

		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> that)
		{
			// Items seen so far are kept in a list, so each new item is checked against all
			// earlier ones with List.Contains.
			var seen = new List<T>();
			foreach (var item in that)
			{
				if (!seen.Contains(item))
				{
					seen.Add(item);
					yield return item;
				}
			}
		}

		public static IEnumerable<T> Take<T>(this IEnumerable<T> that, int amount)
		{
			foreach (var item in that)
			{
				// The count is checked before each item, so the source is advanced once more after
				// the last wanted item before the loop stops. An amount of zero or less yields
				// nothing.
				if (amount <= 0)
					yield break;
				amount--;
				yield return item;
			}
		}

		public static IEnumerable<T> TakeWhile<T>(this IEnumerable<T> that, Func<T, bool> condition)
		{
			foreach (var item in that)
			{
				if (!condition(item))
					yield break;
				yield return item;
			}
		}

		public static bool Contains<T>(this IEnumerable<T> that, T elem)
		{
			// A null item matches only a null elem; otherwise the item's own Equals decides.
			foreach (var item in that)
				if (item == null ? elem == null : item.Equals(elem))
					return true;
			return false;
		}

		public static int Count<T>(this IEnumerable<T> that)
		{
			// A null source counts as zero items rather than throwing.
			if (that == null)
				return 0;
			int c = 0;
			var iter = that.GetEnumerator();
			while (iter.MoveNext())
			{
				c++;
			}
			return c;
		}

		public static bool All<T>(this IEnumerable<T> that, Func<T, bool> condition)
		{
			bool res = true;
			foreach (var item in that)
			{
				// Once res is false, short-circuiting stops calling condition, but the remaining
				// items are still enumerated.
				res = res && condition(item);
			}
			return res;
		}

		public static bool Any<T>(this IEnumerable<T> that)
		{
			if (that == null)
				return false;
			// Only the first MoveNext is made, so at most one item is produced.
			return that.GetEnumerator().MoveNext();
		}

		public static bool Any<T>(this IEnumerable<T> that, Func<T, bool> condition)
		{
			foreach (var item in that)
			{
				if (condition(item))
					return true;
			}
			return false;
		}

		public static int Sum(this IEnumerable<int> that)
		{
			int c = 0;
			foreach (var item in that)
				c += item;
			return c;
		}

		public static float Sum(this IEnumerable<float> that)
		{
			float c = 0;
			foreach (var item in that)
				c += item;
			return c;
		}

		public static int Sum<T>(this IEnumerable<T> that, Func<T, int> selector)
		{
			int c = 0;
			foreach (var item in that)
				c += selector(item);
			return c;
		}

		public static float Sum<T>(this IEnumerable<T> that, Func<T, float> selector)
		{
			float c = 0;
			foreach (var item in that)
				c += selector(item);
			return c;
		}

		public static int IndexOf<T>(this IEnumerable<T> that, T item)
		{
			var count = 0;
			foreach (var i in that)
			{
				// This returns the zero-based position of the first item whose Equals matches; if
				// nothing matches, it throws.
				if (i.Equals(item))
					return count;
				count++;
			}
			throw new Exception("Entry not found");
		}

		public static T Index<T>(this IEnumerable<T> that, int index)
		{
			if (index < 0)
				throw new IndexOutOfRangeException();
			var enu = that.GetEnumerator();
			// i starts at -1 and is raised before each comparison, so index 2 over a, b, c returns
			// c. An index past the end throws.
			var i = -1;
			while (enu.MoveNext())
				if (++i == index)
					return enu.Current;
			throw new IndexOutOfRangeException();
		}

		public static void Foreach<T>(this IEnumerable<T> that, Action<T> action)
		{
			foreach (var item in that)
				action(item);
		}

		public static IEnumerable<T> Concat<T>(this IEnumerable<T> that, params IEnumerable<T>[] others)
		{
			foreach (var item in that)
				yield return item;
			foreach (var other in others)
				foreach (var item in other)
					yield return item;
		}

		public static IEnumerable<TResult> Cast<TResult>(this System.Collections.IEnumerable that)
		{
			// Values already of type TResult are cast directly. Others go through
			// Convert.ChangeType, so an int can come out as a double, for example.
			foreach (var item in that)
				yield return item is TResult ? (TResult)item : (TResult)Convert.ChangeType(item, typeof(TResult));
		}

		public static Dictionary<TKey, TValue> ToDictionary<TSource, TKey, TValue>(this IEnumerable<TSource> that, Func<TSource, TKey> keySelector, Func<TSource, TValue> valueSelector)
		{
			var d = new Dictionary<TKey, TValue>();
			foreach (var item in that)
			{
				// Dictionary.Add throws when two items map to the same key.
				d.Add(keySelector(item), valueSelector(item));
			}
			return d;
		}

		public static Dictionary<TKey, TSource> ToDictionary<TSource, TKey>(this IEnumerable<TSource> that, Func<TSource, TKey> keySelector)
		{
			var d = new Dictionary<TKey, TSource>();
			foreach (var item in that)
			{
				d.Add(keySelector(item), item);
			}
			return d;
		}

		public static T[] ToArray<T>(this IEnumerable<T> that)
		{
			// The source is enumerated once to count it and again to fill the array.
			var count = Count(that);
			var array = new T[count];
			var i = 0;
			foreach (var item in that)
			{
				array[i] = item;
				i++;
			}
			return array;
		}

		public static List<T> ToList<T>(this IEnumerable<T> that)
		{
			return new List<T>(that);
		}

		public static T FirstOrDefault<T>(this IEnumerable<T> that)
		{
			var enu = that.GetEnumerator();
			if (enu.MoveNext())
			{
				return enu.Current;
			}
			else
			{
				return default(T);
			}
		}

		public static T First<T>(this IEnumerable<T> that)
		{
			var enu = that.GetEnumerator();
			enu.MoveNext();
			return enu.Current;
		}

		public static T Last<T>(this IEnumerable<T> that)
		{
			var enu = that.GetEnumerator();
			// An empty source returns default(T).
			T last = default(T);
			while (enu.MoveNext())
				last = enu.Current;
			return last;
		}

		public static T Best<T>(this IEnumerable<T> that) where T : IComparable
		{
			return that.Best((t1, t2) => t1.CompareTo(t2));
		}

		public static T Best<T>(this IEnumerable<T> that, Comparison<T> selector)
		{
			bool set = false;
			T t = default(T);
			foreach (var item in that)
			{
				// A comparison result above 0 means the current best ranks after item, so the
				// smallest item wins and ties keep the earlier one. Example: 3, 1, 2 gives 1.
				if (!set || selector(t, item) > 0)
				{
					t = item;
					set = true;
				}
			}
			return set ? t : default(T);
		}

		public static TSource Best<TSource, TKey>(this IEnumerable<TSource> that, Func<TSource, TKey> selector)
		where TKey : IComparable<TKey>
		{
			bool set = false;
			TSource tsource = default(TSource);
			TKey tkey = default(TKey);
			foreach (var item in that)
			{
				TKey key = selector(item);
				// Same rule applied to the selected keys: the item with the smallest key wins, and
				// the first such item wins on ties.
				if (!set || tkey.CompareTo(key) > 0)
				{
					tsource = item;
					tkey = key;
					set = true;
				}
			}
			return set ? tsource : default(TSource);
		}

		public static T BestUnique<T>(this IEnumerable<T> that) where T : IComparable
		{
			return that.BestUnique((t1, t2) => t1.CompareTo(t2));
		}

		public static T BestUnique<T>(this IEnumerable<T> that, Comparison<T> selector)
		{
			// t tracks the best item and t2 the runner-up, so the method can tell whether the best
			// is tied.
			bool set = false;
			bool set2 = false;
			T t = default(T);
			T t2 = default(T);
			foreach (var item in that)
			{
				if (!set)
				{
					t = item;
					set = true;
				}
				else if (selector(t, item) > 0)
				{
					t2 = t;
					t = item;
					set2 = true;
				}
				else if (!set2 || selector(t2, item) > 0)
				{
					t2 = item;
					set2 = true;
				}
			}
			// Returns default(T) when the source is empty or when the best and the runner-up are
			// Equal. Example: 1, 1 puts the second 1 into t2 and returns default. With one item,
			// t2 is still default(T).
			if (!set || t.Equals(t2))
				return default(T);
			else
				return t;
		}

		public static TSource BestUnique<TSource, TKey>(this IEnumerable<TSource> that, Func<TSource, TKey> selector)
		where TKey : IComparable<TKey>
		{
			bool set = false;
			bool set2 = false;
			TSource t = default(TSource);
			TKey k = default(TKey);
			TKey k2 = default(TKey);
			foreach (var item in that)
			{
				TKey key = selector(item);
				if (!set)
				{
					t = item;
					k = key;
					set = true;
				}
				else if (k.CompareTo(key) > 0)
				{
					k2 = k;
					t = item;
					k = key;
					set2 = true;
				}
				else if (!set2 || k2.CompareTo(key) > 0)
				{
					k2 = key;
					set2 = true;
				}
			}
			// Example: keys 2, 1, 1 move 2 into k2 on the first 1. The second 1 then replaces k2,
			// so k equals k2 and default is returned.
			if (!set || set2 && k.Equals(k2))
				return default(TSource);
			else
				return t;

		}

		public static IEnumerable<T> BestMulti<T>(this IEnumerable<T> that) where T : IComparable
		{
			return that.BestMulti((t1, t2) => t1.CompareTo(t2));
		}

		public static IEnumerable<T> BestMulti<T>(this IEnumerable<T> that, Comparison<T> selector)
		{
			var best = that.Best(selector);
			// Keeps every item that compares no greater than the best, which under a consistent
			// comparison means all items tied with it. The source is enumerated twice.
			return that.Where(t => selector(t, best) <= 0);
		}
		public static IEnumerable<TSource> BestMulti<TSource, TKey>(this IEnumerable<TSource> that, Func<TSource, TKey> selector)
		where TKey : IComparable<TKey>
		{
			// The key selector runs on both items at every comparison.
			return that.BestMulti((t1, t2) => selector(t1).CompareTo(selector(t2)));
		}
	}
}
