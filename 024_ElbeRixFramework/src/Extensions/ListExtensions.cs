/*
 * List helpers for swapping two items, replacing a run of items and removing by predicate.
 */
using System.Collections.Generic;

namespace ElbeRix.Framework.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Returns false without changing anything for a null list, an index out of range or equal
		/// indices.
		/// </summary>
		public static bool Swap<T>(this List<T> list, int firstIndex, int secondIndex)
		{
			if (list == null)
			{
				return false;
			}

			if (firstIndex < 0 || firstIndex >= list.Count)
			{
				return false;
			}

			if (secondIndex < 0 || secondIndex >= list.Count)
			{
				return false;
			}

			if (firstIndex == secondIndex)
			{
				return false;
			}

			(list[firstIndex], list[secondIndex]) = (list[secondIndex], list[firstIndex]);

			return true;
		}

		public static void ReplaceRange<T>(this List<T> list, int start, int count, IEnumerable<T> newItems)
		{
			for (int i = 0; i < count; i++)
			{
				// Removing at the same index count times deletes a run: [a,b,c,d] with start 1,
				// count 2 and [x] becomes [a,x,d].
				list.RemoveAt(start);
			}

			list.InsertRange(start, newItems);
		}
		public static IReadOnlyList<T> ReplacingRange<T>(this IReadOnlyList<T> list, int start, int count, IEnumerable<T> newItems)
		{
			// Copies first, leaving the source untouched.
			var temp = new List<T>(list);

			temp.ReplaceRange(start, count, newItems);
			return temp;
		}

		public static int RemoveAll<T>(this IList<T> list, System.Predicate<T> match)
		{
			int countOfRemoves = 0;

			// Going backwards keeps unvisited indices valid after a removal. For a List<T>
			// variable, C# picks the instance RemoveAll over this extension.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (match(list[i]))
				{
					countOfRemoves++;

					list.RemoveAt(i);
				}
			}

			return countOfRemoves;
		}
	}
}
