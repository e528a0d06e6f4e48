using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	/// <summary>ITableTrinketDataProvider that provides lazy evaluation of the rows it returns.</summary>
	public class LazyTableTrinketDataProvider : ITableTrinketDataProvider
	{
		private readonly Func<ITableTrinketReader> _readerFunc;

		/// <summary>
		/// Creates a new Lazy Table Trinket Data Provider.
		/// </summary>
		/// <param name="readerFunc">Function creating a new reader over the rows.</param>
		/// <param name="fieldNames">The field names of the rows.</param>
		public LazyTableTrinketDataProvider(Func<ITableTrinketReader> readerFunc, IEnumerable<string> fieldNames)
		{
			// The reader factory is called again on every access, so each member below reads the
			// rows from the start.
			_readerFunc = readerFunc;
			// The field names are copied once so later changes to the source sequence are not
			// seen.
			_fieldNames = fieldNames.ToList();
		}

		private readonly List<string> _fieldNames;
		/// <summary>The data provider's field names.</summary>
		public IEnumerable<string> FieldNames { get { return _fieldNames; } }

		/// <summary>Find the treasures in a data provider.</summary>
		/// <returns>The treasures found.</returns>
		public async IAsyncEnumerable<Treasure> FindTreasures()
		{
			using (var reader = _readerFunc())
				await foreach (var treasure in reader.FindTreasures())
					yield return treasure;
		}

		/// <summary>The cardinality of this data provider.</summary>
		/// <returns>The cardinality</returns>
		public async ValueTask<int> GetCardinality()
		{
			using (var reader = _readerFunc())
				return await reader.ToRowEnumerable().CountAsync();
		}

		/// <summary>Get a reader for this data provider.</summary>
		/// <returns>The reader</returns>
		public ValueTask<ITableTrinketReader> GetReader()
		{ return new ValueTask<ITableTrinketReader>(_readerFunc()); }

		/// <summary>
		/// Does this table Trinket data provider support random access via index?
		/// </summary>
		/// <returns>Always false.</returns>
		public bool SupportsRandomAccess()
		{ return false; }

		/// <summary>Find the trinkets at an index in this data provider.</summary>
		/// <param name="index">The index</param>
		/// <returns>The trinkets</returns>
		public async ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
		{
			using (var reader = _readerFunc())
				return await reader.ToRowEnumerable().ElementAtAsync(index);
		}
	}
}
