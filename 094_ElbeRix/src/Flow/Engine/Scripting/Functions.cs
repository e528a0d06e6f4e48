using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting {
    /// <summary>
    /// Generic interface for function libraries. Has no dependency on Table-/IValue-types.
    /// </summary>
    public interface IFunctionLibrary {
        /// <summary>
        /// Uppercase names of all function in this library.
        /// </summary>
        IEnumerable<string> AllFunctions { get; }

        /// <summary>
        /// Determines whether the function represented by the given name exists in this library.
        /// </summary>
        bool HasFunction(string functionName);

        /// <summary>
        /// Gets the <see cref="FunctionValue"/> for the given function.
        /// </summary>
        /// <returns>a meaningfull <see cref="FunctionValue"/> for all built-in functions, and a dummy one for all other functions</returns>
        FunctionValue GetFunctionValue(string name);
    }

    /// <summary>
    /// Base-class that supplies all basic built-in functions for scripts, with no dependency on Table-/IValue-types.
    /// </summary>
    public abstract class Functions : IFunctionLibrary {
        /// <summary>
        /// Creates and initializes the <see cref="Functions"/> base-class.
        /// </summary>
        protected Functions() { }

        /// <summary>
        /// The table is keyed by the uppercased name, so lookups are case-insensitive as long as
        /// callers uppercase too. ToDictionary throws on duplicate keys, so two entries whose names
        /// differ only in case would make the type fail to initialise. Sum, Join, Empty and Default
        /// are built with the constructor so that their parameters get
        /// FunctionParameterKind.Anything.
        /// </summary>
        static Dictionary<string, BuiltInFunctionValue> functionValues = new[] {
            BuiltInFunctionValue.Parse("Upper(value)"),
            BuiltInFunctionValue.Parse("Lower(value)"),
            BuiltInFunctionValue.Parse("Left(value, count)"),
            BuiltInFunctionValue.Parse("Right(value, count)"),
            BuiltInFunctionValue.Parse("Mid(value, start, count)"),
            BuiltInFunctionValue.Parse("Len(value)"),
            BuiltInFunctionValue.Parse("Trim(value)"),
            BuiltInFunctionValue.Parse("Val(value)"),
            BuiltInFunctionValue.Parse("InStr(value, search)"),
            BuiltInFunctionValue.Parse("Replace(value, search, replacement)"),
            BuiltInFunctionValue.Parse("RegexMatch(input, pattern)"),
            BuiltInFunctionValue.Parse("RegexReplace(input, pattern, replacement)"),
            BuiltInFunctionValue.Parse("Split(input, separator)"),
            BuiltInFunctionValue.Parse("Chr(asciiCode)"),
            BuiltInFunctionValue.Parse("Guid()"),
            BuiltInFunctionValue.Parse("Now()"),
            BuiltInFunctionValue.Parse("Date(value)"),
            BuiltInFunctionValue.Parse("ToUTC(value)"),
            BuiltInFunctionValue.Parse("ToLocal(value)"),
            BuiltInFunctionValue.Parse("ToDate(value, format)"),
            BuiltInFunctionValue.Parse("Ceil(value)"),
            BuiltInFunctionValue.Parse("Floor(value)"),
            BuiltInFunctionValue.Parse("Round(value)"),
            BuiltInFunctionValue.Parse("Format(value, pattern)"),
            BuiltInFunctionValue.Parse("Min(a, b)"),
            BuiltInFunctionValue.Parse("Max(a, b)"),
            BuiltInFunctionValue.Parse("Str(value)"),
            BuiltInFunctionValue.Parse("Pow(base, power)"),

            BuiltInFunctionValue.Parse("Filter(*table)"),
            BuiltInFunctionValue.Parse("First(*table)"),
            BuiltInFunctionValue.Parse("Any(*table)"),
            BuiltInFunctionValue.Parse("All(*table)"),
            BuiltInFunctionValue.Parse("Count(*table)"),
            new BuiltInFunctionValue("Sum").WithParameter("column", FunctionParameterKind.Anything),
            BuiltInFunctionValue.Parse("Skip(*table, count)"),
            BuiltInFunctionValue.Parse("Take(*table, count)"),
            BuiltInFunctionValue.Parse("Eval(*table)"),
            BuiltInFunctionValue.Parse("Remove(*table)"),
            new BuiltInFunctionValue("Join").WithParameter("column", FunctionParameterKind.Anything).WithParameter("separator", FunctionParameterKind.Simple),

            BuiltInFunctionValue.Parse("XMLFill(*prototypeTable, data, xpath)"),
            BuiltInFunctionValue.Parse("XMLGet(data, xpath)"),
            BuiltInFunctionValue.Parse("JSONFill(*prototypeTable, data, jsonPath)"),
            BuiltInFunctionValue.Parse("JSONGet(data, jsonPath)"),
            BuiltInFunctionValue.Parse("CSVFill(*prototypeTable, data, separator)"),

            BuiltInFunctionValue.Parse("IsNull(value, thenValue)"),
            BuiltInFunctionValue.Parse("IsNumber(value)"),
            BuiltInFunctionValue.Parse("IsNaN(value)"),
            BuiltInFunctionValue.Parse("EncodeText(text, encoding)"),
            BuiltInFunctionValue.Parse("DecodeText(data, encoding)"),
            BuiltInFunctionValue.Parse("Range(start, count)"),

            new BuiltInFunctionValue("Empty").WithParameter("type", FunctionParameterKind.Anything),
            new BuiltInFunctionValue("Default").WithParameter("type", FunctionParameterKind.Anything),

            BuiltInFunctionValue.Parse("Sleep(milliseconds)"),

            // Deprecated features
            BuiltInFunctionValue.Parse("Decide()"),
        }.ToDictionary(f => f.Name.ToUpper(), f => f);

        /// <summary>
        /// Evaluates whether the specified functionName is a function that can be used in the UFCS-fashion (e.g.
        /// "remove(MyTable)" is allowed whereas "filter(MyTable)" is not. This is because "remove" requires no other parameters
        /// than the MyTable parameter while "filter" expects a lambda expression.
        /// </summary>
        public static bool IsUfcsableFunction(string name) {
            // Both sides are uppercased, so "upper", "UPPER" and "Upper" all match. The two name
            // lists are re-enumerated on every call, so the cost grows with their length.
            return UfcsableFunctionsForTables.Select(n=>n.ToUpper()).Contains(name.ToUpper()) || UfcsableFunctionsForSimpleValues.Select(n=>n.ToUpper()).Contains(name.ToUpper());
        }

        /// <summary>
        /// F u n c t i o n   n a m e s   t h a t   c a n   b e   u s e d   i n   t h e   U F C S - f a s h i o n
        /// </summary>
        public static IEnumerable<string> UfcsableFunctionsForTables {
            get {
                // This list holds the table functions whose only required argument is the table
                // itself, so they can be written in method style.
                yield return "Count";
                yield return "Any";
                yield return "Skip";
                yield return "Take";
                yield return "First";
                // Join takes a column and a separator, so its method-style form is applied to a
                // table column rather than a whole table.
                yield return "Join"; // N.B. This one is actually a table-and-column-version
                yield return "Eval";
            }
        }

        /// <summary>
        /// F u n c t i o n   n a m e s   t h a t   c a n   b e   u s e d   i n   t h e   U F C S - f a s h i o n
        /// </summary>
        public static IEnumerable<string> UfcsableFunctionsForSimpleValues {
            get {
                // These string and date functions take the value as their first argument, so they
                // can be called in method style on a simple value.
                yield return "Upper";
                yield return "Lower";
                yield return "Left";
                yield return "Right";
                yield return "Mid";
                yield return "Len";
                yield return "Trim";
                yield return "Val";
                yield return "InStr";
                yield return "Replace";
                yield return "RegexMatch";
                yield return "RegexReplace";
                yield return "Split";
                yield return "ToUTC";
                yield return "ToLocal";
            }
        }

        /// <summary>
        /// Evaluates whether the given name is the name of a built-in function.
        /// </summary>
        public static bool IsBuiltInFunction(string name) {
            // Matching is case-insensitive because the keys are stored uppercased. A null name
            // throws from ToUpper rather than returning false.
            return UppercaseFunctionNames.Contains(name.ToUpper());
        }

        /// <summary>
        /// Gets the names of all built-ion functions in uppercase.
        /// </summary>
        public static IEnumerable<string> UppercaseFunctionNames {
            // These are the dictionary keys, so they are always uppercase. Use AllFunctions for
            // the names as registered.
            get { return functionValues.Keys; }
        }

        /// <summary>
        /// Entries must match the registered casing exactly, because NonDeprecatedFunctions removes
        /// them with a case-sensitive Except.
        /// </summary>
        static string[] deprecatedFunctions = new[] {
            "Decide",
            "Filter",
            "Remove",
            "Sleep",
        };

        /// <summary>
        /// Names of all functions that are not deprecated
        /// </summary>
        public IEnumerable<string> NonDeprecatedFunctions {
            // Except uses the default string comparer, so "filter" would not remove "Filter". It
            // also collapses any duplicate names into one.
            get { return AllFunctions.Except(deprecatedFunctions); }
        }

        /// <summary>
        /// Names of all functions.
        /// </summary>
        public IEnumerable<string> AllFunctions {
            // Names keep the casing they were registered with, such as "RegexMatch". This differs
            // from UppercaseFunctionNames.
            get { return functionValues.Values.Select(v => v.Name); }
        }

        /// <summary>
        /// Determines whether the function represented by the given name exists in this library.
        /// </summary>
        public bool HasFunction(string functionName) {
            // Null and empty names are rejected up front, so ToUpper below never sees null.
            if (string.IsNullOrEmpty(functionName)) {
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");
            }
            // Uppercasing matches the way the keys were built, which makes the lookup
            // case-insensitive.
            functionName = functionName.ToUpper();

            return functionValues.ContainsKey(functionName);
        }

        /// <summary>
        /// The values are stored as BuiltInFunctionValue, and Cast exposes them as the base
        /// FunctionValue type.
        /// </summary>
        internal IEnumerable<FunctionValue> GetFunctionValues() {
            return functionValues.Values.Cast<FunctionValue>();
        }

        internal static FunctionValue GetStandardFunctionValue(string name) {
            // Unlike GetFunctionValue, this has no fallback: an unknown name throws
            // KeyNotFoundException from the dictionary indexer.
            return functionValues[name.ToUpper()];
        }

        /// <summary>
        /// Gets the <see cref="FunctionValue"/> for the given function.
        /// </summary>
        /// <returns>a meaningfull <see cref="FunctionValue"/> for all built-in functions, and a dummy one for all other functions</returns>
        public FunctionValue GetFunctionValue(string name) {
            // A null name throws here from ToUpper, because this method does not check for null
            // first.
            var functionName = name.ToUpper();
            if (functionValues.ContainsKey(functionName)) {
                return functionValues[functionName];
            } else {
                // The fallback keeps the caller's original casing, not the uppercased key. It is
                // created fresh on each call and is not added to the table.
                return new BuiltInFunctionValue(name); // Wrong, but acceptable for a base-class implementation
            }
        }

        /// <summary>
        /// Calls the function with the specified <paramref name="functionName"/>. 
        /// </summary>
        public IValue ExecuteFunction(string functionName, IList<FunctionParameter> parameters) {
            // Null and empty names are rejected before uppercasing, so the switch below always
            // receives a non-null string.
            if (string.IsNullOrEmpty(functionName)) {
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");
            }
            // All case labels are uppercase, so this makes script calls case-insensitive.
            functionName = functionName.ToUpper();

            switch (functionName) {
                case "UPPER":
                    // The count is validated before any kind check. A call with the wrong number
                    // of arguments therefore reports a count error, never a signature error.
                    ExpectParameterCount(functionName, parameters, 1);
                    return Upper(ExpectValueParameter(functionName, parameters, 0));

                case "LOWER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Lower(ExpectValueParameter(functionName, parameters, 0));

                case "REPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    return Replace(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1),
                                    ExpectValueParameter(functionName, parameters, 2));

                case "CHR":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Chr(ExpectValueParameter(functionName, parameters, 0));

                case "GUID":
                    ExpectParameterCount(functionName, parameters, 0);
                    return Guid();

                case "LEFT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Left(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "RIGHT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Right(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "MID":
                    ExpectParameterCount(functionName, parameters, 3);
                    return Mid(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1),
                                    ExpectValueParameter(functionName, parameters, 2));

                case "LEN":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Len(ExpectValueParameter(functionName, parameters, 0));

                case "INSTR":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Instr(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "TRIM":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Trim(ExpectValueParameter(functionName, parameters, 0));

                case "VAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Val(ExpectValueParameter(functionName, parameters, 0));

                case "REGEXMATCH":
                    ExpectParameterCount(functionName, parameters, 2);
                    return RegexMatch(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "REGEXREPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    return RegexReplace(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1),
                                    ExpectValueParameter(functionName, parameters, 2));

                case "SPLIT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Split(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "ENCODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return EncodeText(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "DECODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return DecodeText(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "NOW":
                    ExpectParameterCount(functionName, parameters, 0);
                    return Now();

                case "DATE":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Date(ExpectValueParameter(functionName, parameters, 0));

                case "TODATE":
                    ExpectParameterCount(functionName, parameters, 2);
                    return ToDate(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "TOUTC":
                    ExpectParameterCount(functionName, parameters, 1);
                    return ToUTC(ExpectValueParameter(functionName, parameters, 0));

                case "TOLOCAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return ToLocal(ExpectValueParameter(functionName, parameters, 0));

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
                    return Min(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "MAX":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Max(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "POW":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Pow(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "FORMAT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Format(ExpectValueParameter(functionName, parameters, 0),
                                    ExpectValueParameter(functionName, parameters, 1));

                case "ISNUMBER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return IsNumber(ExpectValueParameter(functionName, parameters, 0));

                case "ISNAN":
                    ExpectParameterCount(functionName, parameters, 1);
                    return IsNaN(ExpectValueParameter(functionName, parameters, 0));

                case "FILTER":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Filter(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1));

                case "FIRST":
                    // The criteria is optional, so one or two parameters are accepted. When only
                    // the table is given, the expression lookup returns null, and First receives a
                    // null expression.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return First(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1, true));

                case "ANY":
                    // Same optional-criteria rule as First: with a single argument, Any receives a
                    // null expression.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return Any(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1, true));

                case "COUNT":
                    // Same optional-criteria rule as First: with a single argument, Count receives
                    // a null expression.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return Count(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1, true));

                case "ALL":
                    // Unlike First, Any and Count, All requires its criteria. A missing second
                    // parameter is a count error, not a null expression.
                    ExpectParameterCount(functionName, parameters, 2);
                    return All(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1));

                case "SUM":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Sum(ExpectValueParameter(functionName, parameters, 0));

                case "JOIN":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Join(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "REMOVE":
                    ExpectParameterCount(functionName, parameters, 2);
                    // Remove picks its overload from the kind of the second argument. An
                    // expression means removal by criteria, and anything else is read as the
                    // record to remove. The count is checked first, so parameters[1] always exists
                    // here.
                    if (parameters[1] is ExpressionParameter) {
                        return Remove(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectExpressionParameter(functionName, parameters, 1));
                    } else {
                        return Remove(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));
                    }

                case "SKIP":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Skip(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "TAKE":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Take(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "EVAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Eval(ExpectValueParameter(functionName, parameters, 0));

                case "JSONFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return JsonFill(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1),
                                  ExpectValueParameter(functionName, parameters, 2));

                case "JSONGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return JsonGet(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "XMLFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return XmlFill(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1),
                                  ExpectValueParameter(functionName, parameters, 2));

                case "XMLGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return XmlGet(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "CSVFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return CsvFill(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1),
                                  ExpectValueParameter(functionName, parameters, 2));

                case "ISNULL":
                    return IsNull(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "RANGE":
                    return Range(ExpectValueParameter(functionName, parameters, 0),
                                 ExpectValueParameter(functionName, parameters, 1));

                case "SLEEP":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Sleep(ExpectValueParameter(functionName, parameters, 0),
                                  ExpectValueParameter(functionName, parameters, 1));

                case "EMPTY":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Empty(
                        ExpectValueParameter(functionName, parameters, 0));
                case "DEFAULT":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Default(
                        ExpectValueParameter(functionName, parameters, 0));

                // Deprecated features
                case "DECIDE":
                    // Every argument to Decide must be an unevaluated expression. The exception
                    // reports the index of the first argument that is not one, so a value in
                    // position 2 reports index 2.
                    if (!parameters.All(p => p is ExpressionParameter)) {
                        throw new FunctionSignatureException(functionName, parameters.IndexOf(parameters.First(p => !(p is ExpressionParameter))));
                    }
                    // Three is the smallest valid call: one condition-and-value pair plus the
                    // default. Fewer parameters are rejected before the odd-count rule is checked.
                    if (parameters.Count < 3) {
                        throw new FunctionParameterCountException(functionName);
                    }
                    // With n condition-and-value pairs plus one default, the count is 2n + 1. For
                    // example, 5 parameters make 2 pairs and a default, while 4 are rejected even
                    // though they pass the minimum check.
                    if (parameters.Count % 2 != 1) { // The number of parameters must be (an odd number == 2n + 1), so that we have n-times the condition-and-value-pair and a last parameter for the default value
                        throw new FunctionParameterCountException(functionName);
                    }
                    // The cast cannot fail because the check above has already proved every
                    // parameter is an ExpressionParameter. The expressions are handed on in the
                    // order the script wrote them.
                    return Decide(parameters.Cast<ExpressionParameter>().Select(p => p.Expression));

                // Not covered by this base-class, but possibly by libraries that derive from it
                default:
                    IValue value;
                    // Derived libraries see only names that no case above matched, and they
                    // receive them already uppercased. Returning false falls through to the
                    // unknown-function exception.
                    if (TryExecuteAdditionalFunction(functionName, parameters, out value)) {
                        return value;
                    }
                    break;
            }

            // This is reached only from the default branch, because every named case returns.
            throw new UnknownFunctionException(functionName);
        }

        /// <summary>
        /// When overridden in a derived class, executes additional functions that are not covered by the base-class.
        /// </summary>
        protected virtual bool TryExecuteAdditionalFunction(string functionName, IList<FunctionParameter> parameters, out IValue result) {
            // The base library has no extra functions. The out value must still be assigned, and
            // null is used alongside false.
            result = null;
            return false;
        }

        /// <summary>
        /// Validates the parameter at the specified <paramref name="index"/> and returns its value parameter.
        /// </summary>
        protected IValue ExpectValueParameter(string functionName, IList<FunctionParameter> parameters, int index, bool optional) {
            // A missing optional parameter yields null so the callee can apply its own default. A
            // missing required one is reported as a count error, not as a signature error.
            if (index >= parameters.Count) {
                if (optional) { return null; }
                throw new FunctionParameterCountException(functionName);
            }
            
            var fp = parameters[index];
            // A parameter of the wrong kind, such as an expression where a value is expected, is
            // reported with its zero-based index.
            if (fp is ValueParameter) {
                return (fp as ValueParameter).Value;
            } else {
                throw new FunctionSignatureException(functionName, index);
            }
        }

        /// <summary>
        /// Validates the parameter at the specified <paramref name="index"/> and returns its value parameter.
        /// </summary>
        protected IValue ExpectValueParameter(string functionName, IList<FunctionParameter> parameters, int index) {
            // Without the flag, the parameter is treated as required.
            return ExpectValueParameter(functionName, parameters, index, false);
        }

        /// <summary>
        /// Validates the parameter at the specified <paramref name="index"/> and returns its expression parameter.
        /// </summary>
        protected CompiledExpression ExpectExpressionParameter(string functionName, IList<FunctionParameter> parameters, int index, bool optional) {
            // A missing optional expression yields null, which First, Any and Count receive as "no
            // criteria".
            if (index >= parameters.Count) {
                if (optional) { return null; }
                throw new FunctionParameterCountException(functionName);
            }

            var fp = parameters[index];
            // A plain value where an expression is expected is a signature error at this index.
            if (fp is ExpressionParameter) {
                return (fp as ExpressionParameter).Expression;
            } else {
                throw new FunctionSignatureException(functionName, index);
            }
        }

        /// <summary>
        /// Validates the parameter at the specified <paramref name="index"/> and returns its expression parameter.
        /// </summary>
        protected CompiledExpression ExpectExpressionParameter(string functionName, IList<FunctionParameter> parameters, int index) {
            // Without the flag, the expression parameter is treated as required.
            return ExpectExpressionParameter(functionName, parameters, index, false);
        }

        /// <summary>
        /// Validates the number of parameters.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int count) {
            // The count must match exactly. Both too many and too few give the same exception,
            // which carries only the function name.
            if (parameters.Count != count) {
                throw new FunctionParameterCountException(functionName);
            }
        }

        /// <summary>
        /// Validates the number of parameters.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int min, int max) {
            // Both bounds are inclusive. For example, min 1 and max 2 accept one or two parameters
            // and reject zero or three.
            if (parameters.Count > max || parameters.Count < min) {
                throw new FunctionParameterCountException(functionName);
            }
        }

        /// <summary>
        /// Performs an absolute upper on the value.
        /// </summary>
        public abstract IValue Upper(IValue value);


        /// <summary>
        /// Performs an absolute lower on the value.
        /// </summary>
        public abstract IValue Lower(IValue value);


        /// <summary>
        /// Performs an absolute replace on the value, with from and to specified instead of
        /// using regexs.
        /// </summary>
        public abstract IValue Replace(IValue value, IValue from, IValue to);

        /// <summary>
        /// Returns a new guid on every call.
        /// </summary>
        public abstract IValue Guid();

        /// <summary>
        /// Chr() returns a string with one character corresponding to the asciiCode parameter
        /// e.g. Chr(65) will result in "A"
        /// </summary>
        public abstract IValue Chr(IValue value);

        /// <summary>
        /// Performs a substring from the beginning (the left) of the string
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Generated when count is greater than the length of the string
        /// </exception>
        public abstract IValue Left(IValue value, IValue count);

        /// <summary>
        /// Performs a substring starting from the end of the string
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Generated when count is greater than the length of the string
        /// </exception>
        public abstract IValue Right(IValue value, IValue count);

        /// <summary>
        /// Performs a substring from the given start location
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Generated when the start location is larger than the string or there are less 
        /// than count characters left in the string
        /// </exception>
        public abstract IValue Mid(IValue value, IValue pos, IValue count);

        /// <summary>
        /// Calculates the length of the input string value.
        /// </summary>
        public abstract IValue Len(IValue value);

        /// <summary>
        /// Returns the position of a search string value within an inpout string value, or a 0 if it is not found
        /// </summary>
        public abstract IValue Instr(IValue value, IValue search);

        /// <summary>
        /// Trims whitespace from the start and end of the string
        /// </summary>
        public abstract IValue Trim(IValue value);

        /// <summary>
        /// Converts a string to a number, or throws an exception if the string does not contain a valid
        /// number.
        /// </summary>
        public abstract IValue Val(IValue value);

        /// <summary>
        /// Performs a regular expression match against input value
        /// </summary>
        public abstract IValue RegexMatch(IValue input, IValue pattern);

        /// <summary>
        /// Performs a regular expression replacement against input value
        /// </summary>
        public abstract IValue RegexReplace(IValue input, IValue pattern, IValue replacement);

        /// <summary>
        /// Splits an input string using a string as the separator.
        /// </summary>
        public abstract IValue Split(IValue input, IValue delimiter);

        /// <summary>
        /// Encodes an input string using a certain encoding (default UTF8)
        /// and returns a Data value encoded in Base64.
        /// </summary>
        public abstract IValue EncodeText(IValue text, IValue encoding);

        /// <summary>
        /// Decodes an input Data value using a certain encoding (default UTF8)
        /// </summary>
        public abstract IValue DecodeText(IValue data, IValue encoding);

        /// <summary>
        /// Returns the current date and time in local time.
        /// </summary>
        public abstract IValue Now();

        /// <summary>
        /// Converts an input date value to a Date value, stripping off
        /// the time component (sets time to midnight).
        /// </summary>
        public abstract IValue Date(IValue value);

        /// <summary>
        /// Converts from a string to a datetime based upon a format string.
        /// Gets default date format from attributes if not given.
        /// </summary>
        public abstract IValue ToDate(IValue value, IValue formatString);

        /// <summary>
        /// Converts a date from local time to UTC (Universal Coordinated Time).
        /// </summary>
        public abstract IValue ToUTC(IValue value);

        /// <summary>
        /// Converts a date from UTC (Universal Coordinated Time) to local time.
        /// </summary>
        public abstract IValue ToLocal(IValue value);

        /// <summary>
        /// Returns the mathematical ceiling of a value.
        /// </summary>
        public abstract IValue Ceil(IValue value);

        /// <summary>
        /// Returns the mathematical floor of a value.
        /// </summary>
        public abstract IValue Floor(IValue value);

        /// <summary>
        /// Returns the mathematical rounding of a value.
        /// </summary>
        public abstract IValue Round(IValue value);

        /// <summary>
        /// Formats a value using a format code.
        /// </summary>
        public abstract IValue Format(IValue value, IValue formatString);

        /// <summary>
        /// Converts a value to a string.
        /// </summary>
        public abstract IValue Str(IValue value);

        /// <summary>
        /// Returns the lower value of two values.
        /// </summary>
        public abstract IValue Min(IValue a, IValue b);

        /// <summary>
        /// Returns the higher value of two values.
        /// </summary>
        public abstract IValue Max(IValue a, IValue b);



        /// <summary>
        /// Calculates the value of base to the power power.
        /// </summary>
        public abstract IValue Pow(IValue a, IValue b);

        /// <summary>
        /// Determines whether a value is a number.
        /// </summary>
        public abstract IValue IsNumber(IValue value);

        /// <summary>
        /// Determines whether a value is NaN (Not a number).
        /// </summary>
        public abstract IValue IsNaN(IValue value);

        /// <summary>
        /// Filters an input table returning only the records on which
        /// the expression evaluates to true.
        /// </summary>
        public abstract IValue Filter(IValue value, CompiledExpression expression);

        /// <summary>
        /// Gets the first record of a table that meets an optional criteria.
        /// </summary>
        public abstract IValue First(IValue value, CompiledExpression expression);

        /// <summary>
        /// Gets the first record of a table that meets an optional criteria, 
        /// returns true if the record is returned, otherwise false.
        /// </summary>
        public abstract IValue Any(IValue value, CompiledExpression expression);

        /// <summary>
        /// Calculates the number of records for which an optional criteria is true.
        /// </summary>
        public abstract IValue Count(IValue value, CompiledExpression expression);

        /// <summary>
        /// Calculates whether all all records are true given the expression
        /// </summary>
        public abstract IValue All(IValue value, CompiledExpression expression);

        /// <summary>
        /// Calculates the total of an input table returns a Number.
        /// </summary>
        public abstract IValue Sum(IValue value);

        /// <summary>
        /// Joins an input table to return a string separated by a chosen string.
        /// </summary>
        public abstract IValue Join(IValue value, IValue separatorString);

        /// <summary>
        /// Removes a record from a dataset, returning a new set.
        /// </summary>
        public abstract IValue Remove(IValue dataSet, IValue record);

        /// <summary>
        /// Removes records from a dataset using a criteria, returning a new set.
        /// </summary>
        public abstract IValue Remove(IValue dataSet, CompiledExpression expression);

        /// <summary>
        /// Skips a number of records within a dataset, returning a new set.
        /// </summary>
        public abstract IValue Skip(IValue dataSet, IValue count);

        /// <summary>
        /// Takes a number of records within a dataset, returning a new set.
        /// </summary>
        public abstract IValue Take(IValue dataSet, IValue count);

        /// <summary>
        /// Evaluates all expressions within a dataset, returning a new set.
        /// </summary>
        public abstract IValue Eval(IValue dataSet);

        /// <summary>
        /// Fills a specified prototype set with the returned JSON document from a JSONPath string
        /// </summary>
        public abstract IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath);

        /// <summary>
        /// Performs a JSONPath against an input Json string.
        /// </summary>
        public abstract IValue JsonGet(IValue jsonData, IValue jsonPath);

        /// <summary>
        /// Fills a specified prototype set with the returned XML document from an XPath string
        /// </summary>
        public abstract IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath);

        /// <summary>
        /// Performs an XPath against an input XML string.
        /// </summary>
        public abstract IValue XmlGet(IValue xmlData, IValue xpath);

        /// <summary>
        /// Fills a specified prototype set with some data in CSV format.
        /// </summary>
        public abstract IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator);

        /// <summary>
        /// Executes each expression from start to finish and returns the first
        /// expression result that is not an empty or 0 value
        /// </summary>
        public abstract IValue Decide(IEnumerable<CompiledExpression> expressions);

        /// <summary>
        /// Determines whether a value is null, and if so returns the next value
        /// </summary>
        public abstract IValue IsNull(IValue a, IValue b);

        /// <summary>
        /// Creates a range (array) of integer numbers.
        /// </summary>
        public abstract IValue Range(IValue from, IValue count);

        /// <summary>
        /// Sleeps a random number of milliseconds between [min...max].
        /// </summary>
        public abstract IValue Sleep(IValue min, IValue max);

        /// <summary>
        /// Creates an empty or default value for a given TABLE or 
        /// primitive type
        /// </summary>
        public abstract IValue Empty(IValue typeOrTable);

        /// <summary>
        /// Creates an empty or default value for a given TABLE or 
        /// primitive type
        /// </summary>
        public abstract IValue Default(IValue type);
    }
}
