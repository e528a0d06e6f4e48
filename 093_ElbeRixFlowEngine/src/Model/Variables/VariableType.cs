/*
 * Six variable kinds, Simple through Null, numbered 0 to 5 by default order.
 */
namespace ElbeRix.Flow.Engine.Model.Variables;

public enum VariableType
{
	Simple,
	Record
	,
	Table,
	Tuple,
	Sequence,
	Null
}
