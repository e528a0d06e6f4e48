/*
 * Kinds of function parameter: simple, table or record values, typed or untyped, plus anything,
 * standard and repeated.
 */
using ElbeRix.Framework;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    public enum FunctionParameterKind
    {
        Simple,

        Table,

        Record,

        TypedRecord,

        TypedTable,

        Anything,

        Standard,

        Repeated
    }
}
