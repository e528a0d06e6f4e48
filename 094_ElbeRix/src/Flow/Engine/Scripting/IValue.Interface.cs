/*
 * Value model of the scripting engine. Arithmetic, comparison and logical operators all return an
 * IValue rather than a .NET bool, and only IsTruthy and the capability flags give plain bools.
 * Table-like operations such as OrderBy, Update, Filter and Map take the scope and adapters they
 * need as arguments.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public interface IValue
	{
		IValue Plus(IValue other);

		IValue Minus(IValue other);

		IValue Times(IValue other);

		IValue Through(IValue other);

		IValue Mod(IValue other);

		IValue Concat(IValue other);

		IValue UnaryMinus();

		IValue UnaryTimes();

		IValue GreaterThan(IValue other);

		IValue GreaterThanOrEquals(IValue other);

		IValue LessThan(IValue other);

		IValue LessThanOrEquals(IValue other);

		/// <summary>
		/// This overload takes an IValue and returns an IValue. When the argument's static type is
		/// IValue, C# overload resolution picks it over object.Equals, so the result must be read
		/// through IsTruthy rather than used as a bool.
		/// </summary>
		IValue Equals(IValue other);

		IValue NotEquals(IValue other);

		IValue Like(IValue other);

		IValue And(IValue other);

		IValue Or(IValue other);

		IValue Not();

		IValue OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter);

		IValue Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter);

		IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude);

        IValue Map(ICanBeEvaluated evaluator, IExpressionScope scope);

		IValue In(IValue other);

		IValue Dot(string symbol);

		/// <summary>
		/// IsNil is itself an IValue, not a bool, in line with the other comparison members.
		/// </summary>
		IValue IsNil { get; }

		IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter);

	    bool IsTruthy { get; }
		bool CanBeIterated { get; }
		IEnumerable<IValue> Iterate();

		string Alias { get; set; }

		bool CanCreateScope { get; }
		IExpressionScope CreateScope(IExpressionScope parent);
	}

    /// <summary>
    /// Reserved literal symbols of the scripting language, held as const strings that are compiled
    /// directly into every place that uses them.
    /// </summary>
    internal static class ScriptingConstants
    {
        public const string NAME_OF_NIL = "nil";
        public const string NAME_OF_TRUE = "true";
        public const string NAME_OF_FALSE = "false";
        public const string NAME_OF_THIS = "this";
        public const string NAME_OF_SIMPLE = "simple";
    }
}
