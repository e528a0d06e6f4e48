/*
 * Empty abstract base for syntax tree nodes such as type definitions.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation.Nodes
{
	public abstract class SyntaxTreeNode
	{
	}
}
