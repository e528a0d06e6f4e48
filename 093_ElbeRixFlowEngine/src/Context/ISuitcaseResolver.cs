using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	/// <summary>
	/// Resolves suitcases by identity through a treasurer.
	/// </summary>
	public interface ISuitcaseResolver
	{
		ValueTask<Trinket> ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer);

		/// <summary>
		/// Checks whether a suitcase identity can be resolved.
		/// </summary>
		bool CanResolve(Guid suitcaseIdentity);
	}
}
