/*
 * Produces a TTarget asynchronously from an ITrinketSpace and reports which symbol names it needs
 * from that space.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Engine.Text
{
	public interface IResolver<TTarget>
	{
		ValueTask<TTarget> Resolve(ITrinketSpace trinketSpace);
		IEnumerable<string> RequiredSymbols(ITrinketSpace space);
	}
}
