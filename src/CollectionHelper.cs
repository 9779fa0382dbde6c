/*
 * Extension helpers for collections: a null-or-empty test, seeded or unseeded shuffling and random
 * picks, and search by predicate over arrays and dictionaries.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;

public static class CollectionHelper
{
	public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
	{
		if (collection == null)
		{
			return true;
		}
		return collection.Count == 0;
	}
	public static void Shuffle<T>(this IList<T> list, int? seed = null)
	{
		Shuffle<T>(list, 0, seed);
	}
	public static void Shuffle<T>(this IList<T> list, int start, int? seed = null)
	{
		// Passing the same seed repeats the same order; a null seed uses the system default
		// seeding.
		System.Random rng = seed.HasValue ? new System.Random(seed.Value) : new System.Random();

		int n = list.Count;
		// Fisher–Yates shuffle over the tail from start; elements before start never move.
		// Example: with Count 5 and start 2, k is picked from 2..4, then 2..3, then 2.
		while (n > start)
		{
			n--;
			int k = start + rng.Next(n + 1 - start);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
	public static T GetRandomItem<T>(this IList<T> list, int? seed = null)
	{
		System.Random rng = seed.HasValue ? new System.Random(seed.Value) : new System.Random();

		// On an empty list Next(0) returns 0, and indexing position 0 then fails.
		int randIndex = rng.Next(list.Count);
		return list[randIndex];
	}

	public static T GetRandomValue<K, T>(this IDictionary<K, T> dict, int? seed = null)
	{
		// The values are copied into a list so they can be indexed.
		var tmpList = new List<T>();
		tmpList.AddRange(dict.Values);
		return tmpList.GetRandomItem(seed);
	}

	public static bool Exists<T>(this T[] array, Predicate<T> match)
	{
		return array.FindIndex(match) != -1;
	}

	/// <summary>
	/// Returns default(T) when nothing matches, which looks the same as a matching default element.
	/// </summary>
	public static T Find<T>(this T[] array, Predicate<T> match)
	{
		if (match == null)
			throw new ArgumentNullException("match");

		for (var i = 0; i < array.Length; i++)
		{
			if(match(array[i]))
				return array[i];
		}
		return default(T);
	}

	public static List<T> FindAll<T>(this T[] array, Predicate<T> match)
	{
		if (match == null)
			throw new ArgumentNullException("match");

		var l = new List<T>();

		for (var i = 0; i < array.Length; i++)
		{
			if(match(array[i]))
				l.Add(array[i]);
		}

		return l;
	}

	public static int FindIndex<T>(this T[] array, Predicate<T> match)
	{
		return array.FindIndex(0, array.Length, match);
	}

	public static int FindIndex<T>(this T[] array, int startIndex, int count, Predicate<T> match)
	{
		int size = array.Length;
		// Not checking for startIndex < 0 since unsigned will wrap around making startIndex too high
		if ((uint)startIndex > (uint)size)
			throw new ArgumentOutOfRangeException();

		// Keeps the range inside the array: size 5, start 3 and count 3 give 3 > 2, so it throws.
		if (count < 0 || startIndex > size - count)
			throw new ArgumentOutOfRangeException();

		if (match == null)
			throw new ArgumentNullException("match");

		for (var i = startIndex; i < startIndex + count; i++) {
			if(match (array[i]))
				return i;
		}

		return -1;
	}
	/// <summary>
	/// Matching tests values only; the keys are copied along with them.
	/// </summary>
	public static Dictionary<KType, EType> FindAll<KType, EType>(this IDictionary<KType, EType> dictionary, Predicate<EType> match)
	{
		if (match == null)
			throw new ArgumentNullException("match");

		var l = new Dictionary<KType, EType>();
		foreach (var item in dictionary)
		{
			if (match(item.Value))
				l.Add(item.Key, item.Value);
		}

		return l;
	}

	/// <summary>
	/// Returns the first matching pair in the dictionary's enumeration order, or null when none
	/// matches.
	/// </summary>
	public static KeyValuePair<KType, EType>? Find<KType, EType>(this IDictionary<KType, EType> dictionary, Predicate<EType> match)
	{
		if (match == null)
			throw new ArgumentNullException("match");

		foreach (var item in dictionary)
		{
			if (match(item.Value))
				return item;
		}

		return null;
	}

	public static T MaxElement<T>(this ICollection<T> source, Func<T, T, int> comparer)
	{
		// ElementAt(0) throws on an empty collection. comparer(a, b) < 0 means b is larger, and
		// only a strictly larger element replaces max, so the first of equal maxima wins.
		var max = source.ElementAt(0);
		var count = source.Count;
		for (int i = 1; i < count; ++i)
		{
			if(comparer(max, source.ElementAt(i)) < 0)
			{
				max = source.ElementAt(i);
			}
		}
		return max;
	}

	/// <summary>
	/// Mirrors MaxElement: the first of equal minima is kept.
	/// </summary>
	public static T MinElement<T>(this ICollection<T> source, Func<T, T, int> comparer)
	{
		var min = source.ElementAt(0);
		var count = source.Count;
		for (int i = 1; i < count; ++i)
		{
			if (comparer(min, source.ElementAt(i)) > 0)
			{
				min = source.ElementAt(i);
			}
		}
		return min;
	}
}
