/*
 * Wraps a List<T> as an IList<T> and tells its watcher after each mutation: indexer set, Add,
 * Clear, Insert, Remove, RemoveAt and RemoveAll. Reads pass straight to the inner list. The
 * sequence constructor fills the inner list directly, so building from existing items raises no
 * notification.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Runtime.Watchable
{
	public class WatchableList<T> : WatchableBase, IList<T>
	{
		private readonly List<T> inner = new List<T>();

		public WatchableList( IWatcher watcher ) : base( watcher )
		{
		}

		public WatchableList( IEnumerable<T> seq, IWatcher watcher ) : this( watcher )
		{
			inner.AddRange( seq );
		}

		public T this[int index]
		{
			get => inner[index];
			set
			{
				inner[index] = value;
				BecomeDirty();
			}
		}

		public int Count => inner.Count;

		public bool IsReadOnly => false;

		public void Add( T item )
		{
			inner.Add( item );
			BecomeDirty();
		}

		public void Clear()
		{
			inner.Clear();
			BecomeDirty();
		}

		public bool Contains( T item )
		{
			return inner.Contains( item );
		}

		public void CopyTo( T[] array, int arrayIndex )
		{
			inner.CopyTo( array, arrayIndex );
		}

		public IEnumerator<T> GetEnumerator()
		{
			return inner.GetEnumerator();
		}

		public int IndexOf( T item )
		{
			return inner.IndexOf( item );
		}

		public void Insert( int index, T item )
		{
			inner.Insert( index, item );
			BecomeDirty();
		}

		public bool Remove( T item )
		{
			var b = inner.Remove( item );
			// The watcher is told even when the item was absent and nothing changed.
			BecomeDirty();
			return b;
		}

		public void RemoveAt( int index )
		{
			inner.RemoveAt( index );
			BecomeDirty();
		}

		public void RemoveAll( System.Predicate<T> pred )
		{
			// Matches are removed one at a time through Remove, so the watcher is told once per
			// removed item and not at all when nothing matches. For example, [1, 2, 2] with x == 2
			// gives two notifications.
			while( inner.Any( x => pred( x ) ) )
			{
				var first = inner.First( x => pred( x ) );

				Remove( first );
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return inner.GetEnumerator();
		}
	}
}
