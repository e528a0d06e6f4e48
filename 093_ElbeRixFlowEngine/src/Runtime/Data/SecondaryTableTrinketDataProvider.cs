/*
 * Base for table providers that wrap another provider, where every member forwards to Inner unless
 * a subclass overrides it. Subclasses add behaviour, such as filtering, and report through
 * GetDepth how many wrappers are stacked.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	abstract class SecondaryTableTrinketDataProvider : ITableTrinketDataProvider
	{
		/// <summary>
		/// Number of wrapper layers, where each subclass decides how it counts.
		/// </summary>
		public abstract int GetDepth();

		public SecondaryTableTrinketDataProvider(ITableTrinketDataProvider inner)
		{
			this.Inner = inner;
		}

		/// <summary>
		/// Set once in the constructor, and every default member delegates to it.
		/// </summary>
		protected ITableTrinketDataProvider Inner
		{
			get;
			private set;
		}

		public virtual IEnumerable<string> FieldNames
		{
			get { return Inner.FieldNames; }
		}

		public virtual IAsyncEnumerable<Treasure> FindTreasures()
		{
			return Inner.FindTreasures();
		}

		public virtual ValueTask<int> GetCardinality()
		{
			return Inner.GetCardinality();
		}

		public virtual ValueTask<ITableTrinketReader> GetReader()
		{
			return Inner.GetReader();
		}

		public virtual bool SupportsRandomAccess()
		{
			return Inner.SupportsRandomAccess();
		}

		public virtual ValueTask<IEnumerable<Trinket>> TrinketsAt(int index)
		{
			return Inner.TrinketsAt(index);
		}
	}
}
