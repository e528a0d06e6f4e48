/*
 * A DbParameterCollection backed by a List of FndApCommandParameter. Every member that takes an
 * object or array casts it, so other parameter types throw InvalidCastException. Name-based
 * members go through the private static IndexOf. It scans linearly with a case-sensitive ordinal
 * comparison, returns the first match, or returns -1 when there is none. Duplicate names are
 * allowed, and only the first one can be reached by name. When a name is missing, name-based Get,
 * Set and RemoveAt pass -1 to the list, which throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Weltador.Fnd.Data.ADONetProvider
{
	class FndApCommandParameterCollection : DbParameterCollection
	{
		List<FndApCommandParameter> InnerList;

		internal FndApCommandParameterCollection()
		{
			this.InnerList = new List<FndApCommandParameter>();
		}

		public override int Add(object value)
		{
			// Going through IList.Add returns the index of the added item, as
			// DbParameterCollection.Add requires.
			return ((IList)InnerList).Add((FndApCommandParameter)value);
		}

		public override void AddRange(Array values)
		{
			// The array itself must be typed FndApCommandParameter[]; a DbParameter[] throws
			// InvalidCastException even if every element fits.
			InnerList.AddRange((FndApCommandParameter[])values);
		}

		public override void Clear()
		{
			InnerList.Clear();
		}

		public override bool Contains(string value)
		{
			return (-1 != IndexOf(this, value));
		}

		public override bool Contains(object value)
		{
			return InnerList.Contains((FndApCommandParameter)value);
		}

		public override void CopyTo(Array array, int index)
		{
			InnerList.CopyTo((FndApCommandParameter[])array, index);
		}

		public override int Count
		{
			get
			{
				return InnerList.Count;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return InnerList.GetEnumerator();
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			// A missing name gives -1 here, and the list indexer then throws
			// ArgumentOutOfRangeException.
			int index = IndexOf(this, parameterName);
			return this.InnerList[index];
		}

		protected override DbParameter GetParameter(int index)
		{
			return this.InnerList[index];
		}

		public override int IndexOf(string parameterName)
		{
			return IndexOf(this, parameterName);
		}

		public override int IndexOf(object value)
		{
			return InnerList.IndexOf((FndApCommandParameter)value);
		}

		public override void Insert(int index, object value)
		{
			InnerList.Insert(index, (FndApCommandParameter)value);
		}

		public override bool IsFixedSize
		{
			get
			{
				return ((IList)InnerList).IsFixedSize;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return ((IList)InnerList).IsReadOnly;
			}
		}

		public override bool IsSynchronized
		{
			get
			{
				// The list is not synchronized, so concurrent use needs outside locking on
				// SyncRoot.
				return ((ICollection)InnerList).IsSynchronized;
			}
		}

		public override void Remove(object value)
		{
			InnerList.Remove((FndApCommandParameter)value);
		}

		public override void RemoveAt(string parameterName)
		{
			int index = IndexOf(this, parameterName);
			InnerList.RemoveAt(index);
		}

		public override void RemoveAt(int index)
		{
			InnerList.RemoveAt(index);
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			int index = IndexOf(this, parameterName);
			this.SetParameter(index, value);
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			InnerList[index] = (FndApCommandParameter)value;
		}

		public override object SyncRoot
		{
			get
			{
				return ((ICollection)InnerList).SyncRoot;
			}
		}

		/// <summary>
		/// Returns -1 for a null collection. string.Equals compares ordinally, so "ID" does not
		/// find "id", and a null name matches a parameter whose name is null.
		/// </summary>
		private static int IndexOf(FndApCommandParameterCollection items, string parameterName)
		{
			if (items != null)
			{
				int i = 0;
				foreach (FndApCommandParameter parameter in items)
				{
					if (string.Equals(parameter.ParameterName, parameterName))
					{
						return i;
					}
					i++;
				}
			}
			return -1;
		}
	}
}
