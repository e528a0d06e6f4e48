/*
 * Provides the shared dispatch for the scripting language's built-in functions, so that a runtime
 * or design-time subclass only has to implement each function. A static list of names backs
 * HasFunction and the name lists, and ExecuteFunction maps a name to one case of its switch. Each
 * case checks the argument count, then checks that each argument is a value or an unevaluated
 * expression, and only then calls the matching abstract method. Name matching ignores case
 * throughout, and every failure is reported as an exception rather than a return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Workflow.Scripting
{
    /// <summary>
    /// Base for the built-in function libraries. Lookup ignores case, and each case checks the
    /// number and kind of arguments before calling the abstract method that the runtime or
    /// design-time subclass provides.
    /// </summary>
    internal abstract class Functions : IFunctionLibrary
    {
        /// <summary>
        /// Runs once, before the first use of the class, so all three arrays are filled before
        /// HasFunction or ExecuteFunction can read them, and every instance of every subclass
        /// shares them.
        /// </summary>
        static Functions()
        {
            // These are the names that HasFunction reports. A name added here also needs a case in
            // ExecuteFunction, or calling it throws UnknownFunctionException.
            functions = new[] { "Upper", "Lower", "Left", "Right", "Mid", "Len", "Trim", "Val", "InStr", "Replace", "Guid", "RegexMatch", "RegexReplace", "Split", "Chr", "Now", "Date", "Ceil", "Floor", "Round", "Format", "Min", "Max", "Str", "Pow", "Filter", "Map", "First", "Any", "All", "Count", "Sum", "Join", "Remove", "JSONFill", "JSONGet", "XMLFill", "XMLGet", "CSVFill", "Decide", "IsNull", "DecodeText", "EncodeText", "Range" };
            // These names are still callable and listed in AllFunctions; they are only left out of
            // NonDeprecatedFunctions.
            deprecatedFunctions = new[] { "Filter", "Map", "Remove", "Decide" };
            // Kept in upper case so HasFunction can compare with the upper-cased input.
            uppercaseFunctions = functions.Select(f => f.ToUpperInvariant()).ToArray();
        }

        /// <summary>
        /// Holds names in their display casing, for example "RegexMatch", and is the array that
        /// AllFunctions hands out.
        /// </summary>
        private static string[] functions;
        /// <summary>
        /// Parallel to functions, entry for entry, but used only for the case-insensitive
        /// membership test in HasFunction.
        /// </summary>
        private static string[] uppercaseFunctions;

        /// <summary>
        /// Computed again on each read, so it always reflects the current contents of the two
        /// static arrays.
        /// </summary>
        public IEnumerable<string> NonDeprecatedFunctions
        {
            get
            {
                // Except compares names exactly and keeps the order of AllFunctions, so the result
                // is the 44 listed names minus the 4 deprecated ones, giving 40.
                return AllFunctions.Except(deprecatedFunctions);
            }
        }

        /// <summary>
        /// Returns the static array itself typed as IEnumerable, so every caller sees the same
        /// instance.
        /// </summary>
        public IEnumerable<string> AllFunctions
        {
            get
            {
                // Names come back in display casing; a caller that compares them with user input
                // has to ignore case, as HasFunction does.
                return functions;
            }
        }

        /// <summary>
        /// Throws on null or empty input instead of returning false.
        /// </summary>
        public bool HasFunction(string functionName)
        {
            if(string.IsNullOrEmpty(functionName))
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");

            // For example "regexmatch" becomes "REGEXMATCH", which matches the entry built from
            // "RegexMatch"; names outside the list, such as "foo", give false.
            functionName = functionName.ToUpperInvariant();
            // After both sides are upper-cased, Contains does an exact comparison against the 44
            // entries.
            return uppercaseFunctions.Contains(functionName);
        }

        private static string[] deprecatedFunctions;

        /// <summary>
        /// Resolves a call for the expression engine. The order of checks decides which error the
        /// caller sees: the count is checked first, then each argument's kind from left to right.
        /// For example, Left with one argument throws FunctionParameterCountException before any
        /// kind is looked at.
        /// </summary>
        public IValue ExecuteFunction(string functionName, IList<FunctionParameter> parameters)
        {
            // Guards the same way as HasFunction, so an empty name never reaches the switch or the
            // default case.
            if (string.IsNullOrEmpty(functionName))
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");

            // Upper-casing uses the invariant culture, so names match the upper-case labels under
            // any current culture.
            functionName = functionName.ToUpperInvariant();
            // The case labels are the upper-cased forms of the names in the static list, and each
            // listed name has a case here.
            switch(functionName)
            {
                case "UPPER":
                    // In each case the exact-count check comes before any argument is read, so the
                    // index lookups that follow cannot run past the end of the list.
                    ExpectParameterCount(functionName, parameters, 1);
                    return Upper(ExpectValueParameter(functionName, parameters, 0));
                case "LOWER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Lower(ExpectValueParameter(functionName, parameters, 0));
                case "REPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    // Arguments are fetched left to right, so if the first and third arguments are
                    // both expressions, FunctionSignatureException reports index 0.
                    return Replace(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));
                case "CHR":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Chr(ExpectValueParameter(functionName, parameters, 0));
                case "GUID":
                    ExpectParameterCount(functionName, parameters, 0);
                    // Guid and Now take no arguments; passing even one throws
                    // FunctionParameterCountException.
                    return Guid();
                case "LEFT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Left(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "RIGHT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Right(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "MID":
                    ExpectParameterCount(functionName, parameters, 3);
                    return Mid(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));
                case "LEN":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Len(ExpectValueParameter(functionName, parameters, 0));
                case "INSTR":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Instr(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "TRIM":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Trim(ExpectValueParameter(functionName, parameters, 0));
                case "VAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Val(ExpectValueParameter(functionName, parameters, 0));
                case "REGEXMATCH":
                    ExpectParameterCount(functionName, parameters, 2);
                    return RegexMatch(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "REGEXREPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    return RegexReplace(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));
                case "SPLIT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Split(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "ENCODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return EncodeText(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "DECODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return DecodeText(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "NOW":
                    ExpectParameterCount(functionName, parameters, 0);
                    return Now();
                case "DATE":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Date(ExpectValueParameter(functionName, parameters, 0));
                case "CEIL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Ceil(ExpectValueParameter(functionName, parameters, 0));
                case "ROUND":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Round(ExpectValueParameter(functionName, parameters, 0));
                case "FLOOR":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Floor(ExpectValueParameter(functionName, parameters, 0));
                case "STR":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Str(ExpectValueParameter(functionName, parameters, 0));
                case "MIN":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Min(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "MAX":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Max(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "POW":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Pow(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "FORMAT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Format(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                // The second argument is an unevaluated expression, so the function can run it
                // once for each item.
                case "FILTER":
                    ExpectParameterCount(functionName, parameters, 2);
                    // If a plain value is given where the expression belongs,
                    // FunctionSignatureException is thrown with index 1, even though the count was
                    // correct.
                    return Filter(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1));
                case "MAP":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Map(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1));
                case "FIRST":
                    // The filter expression is optional; if it is left out, null is passed and the
                    // function works on the whole list.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    // With one argument, index 1 equals the count, so the optional lookup returns
                    // null and First receives no expression. A value given as the second argument
                    // still throws FunctionSignatureException with index 1.
                    return First(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1, true));
                case "ANY":
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return Any(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1, true));
                case "COUNT":
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return Count(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1, true));
                // Unlike First, Any and Count, All requires its predicate.
                case "ALL":
                    // Calling All with one argument fails the exact-count check, while the same
                    // call to Any succeeds.
                    ExpectParameterCount(functionName, parameters, 2);
                    return All(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1));
                case "SUM":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Sum(ExpectValueParameter(functionName, parameters, 0));
                case "JOIN":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Join(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "REMOVE":
                    ExpectParameterCount(functionName, parameters, 2);
                    // Picks the overload by the kind of the second argument: an expression removes
                    // the rows that match, a value removes that record.
                    if (parameters[1] is ExpressionParameter)
                    {
                        // Binds to the Remove overload that takes a CompiledExpression.
                        return Remove(ExpectValueParameter(functionName, parameters, 0), ExpectExpressionParameter(functionName, parameters, 1));
                    }
                    else
                    {
                        // Binds to the Remove overload that takes two values.
                        return Remove(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                    }
                case "JSONFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return JsonFill(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));
                case "JSONGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return JsonGet(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                case "XMLFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return XmlFill(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));
                case "XMLGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return XmlGet(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));

                case "CSVFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return CsvFill(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1), ExpectValueParameter(functionName, parameters, 2));

                case "DECIDE":
                    // Every argument must be an expression. The error gives the index of the first
                    // argument that is not.
                    if (!parameters.All(p => p is ExpressionParameter))
                    {
                        // First cannot fail here, because All returned false only if some argument
                        // is not an expression. With no arguments, All is true, so the call falls
                        // through to the count check.
                        throw new FunctionSignatureException(functionName, parameters.IndexOf(parameters.First(p => !(p is ExpressionParameter))));
                    }

                    // Two arguments, a condition and a value with no default, are rejected here;
                    // three or five pass this check.
                    if (parameters.Count < 3)
                    {
                        throw new FunctionParameterCountException(functionName);
                    }


                    // The count must be odd and at least 3, for example condition, value,
                    // condition, value, default. A count of 4 or 6 is rejected.
                    if ((parameters.Count % 2) != 1)
                    {
                        // With at least three arguments, this rejects the even counts, for example
                        // 4 or 6.
                        throw new FunctionParameterCountException(functionName);
                    }

                    // The Cast cannot fail because every argument has already been checked, and
                    // the expressions reach Decide in argument order.
                    return Decide(parameters.Cast<ExpressionParameter>().Select(p => p.Expression));

                // IsNull and Range do not check the count. Too few arguments throws
                // FunctionParameterCountException, and extra ones are ignored.
                case "ISNULL":
                    // No count check is made here. With one argument, the lookup at index 1 throws
                    // FunctionParameterCountException; a third argument is never read.
                    return IsNull(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));

                case "RANGE":
                    // As with IsNull, the two lookups alone enforce the minimum of two arguments.
                    return Range(ExpectValueParameter(functionName, parameters, 0), ExpectValueParameter(functionName, parameters, 1));
                default:
                    // The message shows the upper-cased name, so a call to "foo" reports "Unknown
                    // function 'FOO'".
                    throw new UnknownFunctionException(functionName);
            }
        }

        /// <summary>
        /// Returns null only when the argument is optional and missing; an argument of the wrong
        /// kind always throws FunctionSignatureException with its index.
        /// </summary>
        protected IValue ExpectValueParameter(string functionName, IList<FunctionParameter> parameters, int index, bool optional = false)
        {
            // An index equal to or past the count means the argument was not supplied; only the
            // optional flag decides between null and an exception.
            if (index >= parameters.Count)
            {
                if (optional)
                {
                    return null;
                }

                throw new FunctionParameterCountException(functionName);
            }

            var p = parameters[index];
            // Checks the kind with "is", so an argument of any other parameter type gives
            // FunctionSignatureException at this index.
            if (p is ValueParameter)
            {
                return (p as ValueParameter).Value;
            }

            throw new FunctionSignatureException(functionName, index);
        }

        /// <summary>
        /// Mirrors ExpectValueParameter but requires an ExpressionParameter and returns its
        /// compiled expression without evaluating it, so the callee decides when and how often to
        /// run it.
        /// </summary>
        protected CompiledExpression ExpectExpressionParameter(string functionName, IList<FunctionParameter> parameters, int index, bool optional = false)
        {
            if (index >= parameters.Count)
            {
                if (optional)
                {
                    return null;
                }

                throw new FunctionParameterCountException(functionName);
            }

            var p = parameters[index];
            // A ValueParameter at this index fails this test and gives FunctionSignatureException
            // with the same index.
            if (p is ExpressionParameter)
            {
                return (p as ExpressionParameter).Expression;
            }

            throw new FunctionSignatureException(functionName, index);
        }

        /// <summary>
        /// Checks for an exact count. A case that must accept a range of counts uses the min and
        /// max overload instead.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int count)
        {
            if (parameters.Count != count)
            {
                throw new FunctionParameterCountException(functionName);
            }
        }

        /// <summary>
        /// Both limits are included, so (1, 2) accepts one or two arguments.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int min, int max)
        {
            // For example, with min 1 and max 2, three arguments or none both throw.
            if (parameters.Count > max || parameters.Count < min)
            {
                throw new FunctionParameterCountException(functionName);
            }
        }

        /// <summary>
        /// Each implementation receives arguments whose count and parameter kind have already been
        /// checked by ExecuteFunction. This base class does not check what kind of data each value
        /// holds.
        /// </summary>
        public abstract IValue Upper(IValue value);
        public abstract IValue Lower(IValue value);
        public abstract IValue Replace(IValue value, IValue from, IValue to);
        public abstract IValue Guid();
        public abstract IValue Chr(IValue value);
        public abstract IValue Left(IValue value, IValue count);
        public abstract IValue Right(IValue value, IValue count);
        public abstract IValue Mid(IValue value, IValue pos, IValue count);
        public abstract IValue Len(IValue value);
        public abstract IValue Instr(IValue value, IValue search);
        public abstract IValue Trim(IValue value);
        public abstract IValue Val(IValue value);
        public abstract IValue RegexMatch(IValue input, IValue pattern);
        public abstract IValue RegexReplace(IValue input, IValue pattern, IValue replacement);
        public abstract IValue Split(IValue input, IValue delimiter);
        public abstract IValue EncodeText(IValue text, IValue encoding);
        public abstract IValue DecodeText(IValue data, IValue encoding);
        public abstract IValue Now();
        public abstract IValue Date(IValue value);
        public abstract IValue Ceil(IValue value);
        public abstract IValue Floor(IValue value);
        public abstract IValue Round(IValue value);
        public abstract IValue Format(IValue value, IValue formatString);
        public abstract IValue Str(IValue value);
        public abstract IValue Min(IValue a, IValue b);
        public abstract IValue Max(IValue a, IValue b);
        public abstract IValue Pow(IValue a, IValue b);
        public abstract IValue Filter(IValue value, CompiledExpression expression);
        public abstract IValue Map(IValue value, CompiledExpression expression);
        /// <summary>
        /// The default null matches what ExpectExpressionParameter returns for a missing optional
        /// argument, so null means that no predicate was given.
        /// </summary>
        public abstract IValue First(IValue value, CompiledExpression expression = null);
        public abstract IValue Any(IValue value, CompiledExpression expression = null);
        public abstract IValue Count(IValue value, CompiledExpression expression = null);
        /// <summary>
        /// This has no default, unlike First, Any and Count, because ExecuteFunction always passes
        /// a predicate for All.
        /// </summary>
        public abstract IValue All(IValue value, CompiledExpression expression);
        public abstract IValue Sum(IValue value);
        public abstract IValue Join(IValue value, IValue separatorString);
        /// <summary>
        /// This overload and the next are chosen in ExecuteFunction by the kind of the second
        /// argument.
        /// </summary>
        public abstract IValue Remove(IValue dataSet, IValue record);
        public abstract IValue Remove(IValue dataSet, CompiledExpression expression);
        public abstract IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath);
        public abstract IValue JsonGet(IValue jsonData, IValue jsonPath);
        public abstract IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath);
        public abstract IValue XmlGet(IValue xmlData, IValue xpath);
        public abstract IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator);

        /// <summary>
        /// Receives an odd number of at least three expressions, all still unevaluated.
        /// </summary>
        public abstract IValue Decide(IEnumerable<CompiledExpression> expressions);

        public abstract IValue IsNull(IValue a, IValue b);
        /// <summary>
        /// Called with the first two arguments only; the count is not checked beforehand.
        /// </summary>
        public abstract IValue Range(IValue from, IValue count);
    }

    /// <summary>
    /// Thrown only from the default case of ExecuteFunction, when the upper-cased name matches no
    /// case.
    /// </summary>
    internal class UnknownFunctionException : Exception
    {
        public UnknownFunctionException(string functionName) : base(string.Format("Unknown function '{0}'", functionName))
        {
        }
    }
}
