/*
 * LINQ-style extensions that build short sequences, remove duplicates by a projected key and pick
 * an unused numbered name. Others skip items whose projection throws, find items common to several
 * lists, and compare two sequences element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Common
{
	public static class EnumerableEx
	{
		public static IEnumerable<T> One<T>(T element)
		{
			return Enumerable.Repeat(element, 1);
		}

		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> items, Func<T, object> getCompareValue)
		{
			return items.Distinct(new GenericEqualityComparer<T>(getCompareValue));
		}

		/// <summary>
		/// Compares items by the projected value's Equals and GetHashCode; a null projection throws
		/// when compared.
		/// </summary>
		private class GenericEqualityComparer<T> : IEqualityComparer<T>
		{
			private readonly Func<T, object> getComparerValue;
			public GenericEqualityComparer(Func<T, object> getComparerValue)
			{
				this.getComparerValue = getComparerValue;
			}

			public bool Equals(T x, T y)
			{
				return getComparerValue(x).Equals(getComparerValue(y));
			}

			public int GetHashCode(T obj)
			{
				return getComparerValue(obj).GetHashCode();
			}
		}

		public static string UniqueName<T>(this IEnumerable<T> existing, string prefix, Func<T, string> getName)
		{
			// Counts up from 1 until prefix plus number matches no existing name, e.g. names item1
			// and item2 with prefix item give item3; each step rescans existing.
			int junk = 1;

			while (existing.Any(x => (getName(x) == (prefix + junk))))
				junk++;
			return prefix + junk;
		}

		public static IEnumerable<TResult> TrySelect<TResult, T>(this IEnumerable<T> seq, Func<T, TResult> selector)
		{
			foreach (T item in seq)
			{
				TResult transformed;
				try
				{
					transformed = selector(item);
				}
				catch
				{
					// Items whose selector throws are dropped silently; exceptions from
					// enumerating seq itself still propagate.
					continue;
				}
				yield return transformed;
			}
		}

		public static IEnumerable<T> Intersections<T>(this IEnumerable<IEnumerable<T>> enumerableList)
		{
			IList<IEnumerable<T>> enumerables = enumerableList as IList<IEnumerable<T>> ?? enumerableList.ToList();
			// An item is kept when every other list contains it, so a shared value appears once
			// per list: {1,2} and {2,3} give 2, 2.
			return enumerables.Select(enumerable => enumerable as IList<T> ?? enumerable.ToList())
				.SelectMany(item => item.Where(x => enumerables.ExceptElement(item)
					.All(e => e.Contains(x))));
		}

		public static IEnumerable<T> ExceptElement<T>(this IEnumerable<T> enumerable, T element)
		{
			return enumerable.Where(e => !e.Equals(element));
		}

		public static IEnumerable<T> And<T>(this IEnumerable<T> enumerable, T element)
		{
			foreach (var item in enumerable)
				yield return item;
			yield return element;
		}

		public static void Each<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach(var item in items)
				action(item);
		}

		public static int CompareTo<T>(this IEnumerable<T> lhs, IEnumerable<T> rhs, Func<T,T,int> pred = null)
			where T : IComparable
		{
			var lhse = lhs.GetEnumerator();
			var rhse = rhs.GetEnumerator();
			bool lok, rok;
			int result;

			do
			{
				lok = lhse.MoveNext();
				rok = rhse.MoveNext();
				// A sequence that runs out first compares lower, because false sorts before true:
				// {1,2} against {1,2,3} gives -1, and equal length and elements give 0.
				result = lok.CompareTo(rok);
				if (result != 0)
					return result;
				if (!lok || !rok)
					return result;

				result = pred == null 
					? lhse.Current.CompareTo(rhse.Current)
					: pred(lhse.Current, rhse.Current);
			} while (result == 0);

			return result;
		}
	}
}
