#if !WINRT
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Runtime
{
	/// <summary>
	/// A trinket space consisting of a series of chained trinket spaces,
	/// which are visited by order of creation in the chain.
	/// 
	/// This allows chained trinket spaces to be adressed as ordinary trinket spaces.
	/// </summary>
	public class ChainedTrinketSpace : ITrinketSpace
	{
		/// <param name="inner">The inner (first) trinket space in the chain</param>
		/// <param name="outer">The outer (lastly visited) trinket space in the chain</param>
		public ChainedTrinketSpace(ITrinketSpace inner, ITrinketSpace outer)
		{
			Arg.ThrowIfNull(inner, "inner");
			Arg.ThrowIfNull(outer, "outer");

			this.inner = inner;
			this.outer = outer;
		}

		readonly ITrinketSpace inner;
		readonly ITrinketSpace outer;
	
		public ITrinketSpace Inner { get { return inner; } }
		public ITrinketSpace Outer { get { return outer; } }

		#region ITrinketSpace implementation

		public IEnumerable<string> Names
		{
			get { return inner.Names.Concat(outer.Names).Distinct();  }
		}

		public bool Contains(string name)
		{
			return
				inner.Contains(name) ||
				outer.Contains(name);
		}

		public Trinket Read(string name)
		{
			return inner.Contains(name) ? inner.Read(name) : outer.Read(name);
		}

		#endregion
	}
}
#endif
