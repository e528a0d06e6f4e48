/*
 * Shapes a script function parameter can take: simple, table, record, typed record, typed table,
 * or anything.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
	public enum FunctionParameterKind
	{
		Simple,
		Table,
		Record,

		TypedRecord,
		TypedTable,
        Anything
	}
}
