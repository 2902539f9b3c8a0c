/*
 * Collection helpers: a random in-place shuffle, a deterministic shuffle that turns a number into
 * an ordering of items by ID, and array element removal, plus a recursive factorial and a lazily
 * found main Canvas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class Extensions
{
	public static void Shuffle<T>(this IList<T> list)
	{
		int n = list.Count;

		while (n > 1)
		{
			n--;
			// Fisher–Yates: k ranges over 0..n inclusive, so every ordering is equally likely.
			int k = rng.Next(n + 1);
			T value = list[n];
			list[n] = list[k];
			list[k] = value;
		}
	}

	public static void Shuffle<T>(this IList<T> list, ulong shuffleID)
		where T : IIdentifiable
	{
		List<T> tmp = new List<T>(list);
		list.Clear();
		List<int> order = new List<int>();
		// shuffleID is read as a factorial-base index over IDs 1..Count. For example, with 3 items
		// and shuffleID 3: 3/2 = 1 picks ID 2 with remainder 1; 1/1 = 1 picks ID 3; then ID 1 is
		// left, giving 2, 3, 1.
		for (int i = 1; i <= tmp.Count; ++i)
			order.Add(i);
		while (order.Count > 0)
		{
			ulong factorial = MathExtensions.Factorial((ulong)order.Count - 1);
			int index = (int)(shuffleID / factorial);
			int boardID = order[index];
			list.Add(tmp.Find(item => item.ID == boardID));
			order.RemoveAt(index);
			shuffleID %= factorial;
		}
	}

	public static T[] RemoveAt<T>(this T[] source, int index)
	{
		T[] dest = new T[source.Length - 1];
		if (index > 0) Array.Copy(source, 0, dest, 0, index);
		if (index < source.Length - 1) Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

		return dest;
	}

	static System.Random rng = new System.Random();
}

internal static class MathExtensions
{
	public static ulong Factorial(ulong n)
	{
		if (n <= 1)
			return 1;
		return n * Factorial(n - 1);
	}
}

internal static class CanvasExtensions
{
    private static Canvas _main;
    public static Canvas Main { get { return _main ?? (_main = GameObject.Find("Canvas").GetComponent<Canvas>()); } }
}
