/*
 * Concrete where clause that leaves the base exclude flag at its default of false.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public class WhereNode : WhereNodeBase
	{
	}
}
