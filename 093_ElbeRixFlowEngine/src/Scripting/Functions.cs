/*
 * Declares the script engine's built-in function set and turns a call by name into a call of the
 * matching abstract method. A static registry of BuiltInFunctionValue entries, keyed by
 * upper-cased name with a case-insensitive comparer, answers lookup and listing questions.
 * ExecuteFunction upper-cases the name, picks a case in its switch, checks the parameter count and
 * the kind of each FunctionParameter through the Expect helpers, and awaits the methods that
 * return tasks. Names with no case go to an overridable hook and otherwise raise
 * UnknownFunctionException. Extension methods at the end render and enumerate an
 * IFunctionSignature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Subclasses supply the abstract members, while the base class owns name lookup, argument
    /// checking and dispatch, so an implementation receives its arguments already unwrapped from
    /// their FunctionParameter wrappers.
    /// </summary>
    public abstract class Functions : IFunctionLibrary
    {
        /// <summary>
        /// Each abstract member below is reached from one case of ExecuteFunction, which passes
        /// ValueParameter contents as IValue and ExpressionParameter contents as
        /// CompiledExpression; an optional argument the script left out arrives as null.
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

        public abstract IValue RegexMatches(IValue input, IValue pattern);

        public abstract IValue RegexReplace(IValue input, IValue pattern, IValue replacement);

        public abstract IValue Split(IValue input, IValue delimiter);

        public abstract IValue EncodeText(IValue text, IValue encoding);

        /// <summary>
        /// DecodeText and Base64Encode return ValueTask, so ExecuteFunction awaits them, while
        /// EncodeText and Base64DecodeText run synchronously.
        /// </summary>
        public abstract ValueTask<IValue> DecodeText(IValue data, IValue encoding);

        /// <summary>
        /// The encoding argument is optional in ExecuteFunction, so an implementation gets null for
        /// it when a script passes only the data.
        /// </summary>
        public abstract ValueTask<IValue> Base64Encode(IValue data, IValue encoding);

        /// <summary>
        /// Like Base64Encode, this gets a null encoding when the call has a single argument.
        /// </summary>
        public abstract IValue Base64DecodeText(IValue data, IValue encoding);

        public abstract IValue UrlEncode(IValue input);

        public abstract IValue UrlDecode(IValue input);




        public abstract IValue Now();

        public abstract IValue Date(IValue value);

        public abstract IValue ToDate(IValue value, IValue formatString);

        public abstract IValue ToUTC(IValue value);

        public abstract IValue ToLocal(IValue value);

        public abstract IValue Ceil(IValue value);

        public abstract IValue Floor(IValue value);

        public abstract IValue Round(IValue value);

        /// <summary>
        /// cultureString defaults to null here, and ExecuteFunction passes null explicitly when a
        /// script gives two arguments instead of three.
        /// </summary>
        public abstract IValue Format(IValue value, IValue formatString, IValue cultureString = null);

        public abstract IValue Str(IValue value);

        public abstract IValue Min(IValue a, IValue b);

        public abstract IValue Max(IValue a, IValue b);

        public abstract IValue Pow(IValue a, IValue b);

        public abstract IValue IsNumber(IValue value);

        public abstract IValue IsNaN(IValue value);

        public abstract IValue Random(IValue min, IValue max);




        /// <summary>
        /// The expression is required, so ExecuteFunction rejects a Filter call that has only the
        /// table; All is treated the same way.
        /// </summary>
        public abstract ValueTask<IValue> Filter(IValue value, CompiledExpression expression);

        /// <summary>
        /// expression is null when First is called with the table alone; a second argument must be
        /// an ExpressionParameter or the call fails with FunctionSignatureException.
        /// </summary>
        public abstract ValueTask<IValue> First(IValue value, CompiledExpression expression = null);

        /// <summary>
        /// FirstOrEmpty, Last and LastOrEmpty take only the table, and ExecuteFunction checks them
        /// with a one-to-one count range.
        /// </summary>
        public abstract ValueTask<IValue> FirstOrEmpty(IValue table);

        public abstract ValueTask<IValue> FirstOrDefault(IValue table, IValue defaultValue);

        public abstract ValueTask<IValue> Last(IValue value);

        public abstract ValueTask<IValue> LastOrEmpty(IValue table);

        public abstract ValueTask<IValue> LastOrDefault(IValue table, IValue defaultValue);

        /// <summary>
        /// Any and Count follow the same optional-expression rule as First: omitted gives null, a
        /// plain value in that position is a signature error.
        /// </summary>
        public abstract ValueTask<IValue> Any(IValue value, CompiledExpression expression = null);

        public abstract ValueTask<IValue> Count(IValue value, CompiledExpression expression = null);

        public abstract ValueTask<IValue> All(IValue value, CompiledExpression expression);

        public abstract ValueTask<IValue> Sum(IValue value);

        public abstract ValueTask<IValue> Join(IValue value, IValue separatorString);

        /// <summary>
        /// The two Remove overloads are chosen at run time by the kind of the second parameter: an
        /// ExpressionParameter selects the CompiledExpression overload, any other kind goes to this
        /// one.
        /// </summary>
        public abstract ValueTask<IValue> Remove(IValue dataSet, IValue record);

        public abstract ValueTask<IValue> Remove(IValue dataSet, CompiledExpression expression);

        /// <summary>
        /// Skip and Take run synchronously and receive the count as a plain value rather than an
        /// expression.
        /// </summary>
        public abstract IValue Skip(IValue dataSet, IValue count);

        public abstract IValue Take(IValue dataSet, IValue count);

        public abstract ValueTask<IValue> Eval(IValue dataSet);




        /// <summary>
        /// Each Fill member takes a prototype table as its first argument, and ExecuteFunction
        /// requires exactly three arguments for every one of them, all as values.
        /// </summary>
        public abstract IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath);

        public abstract IValue JsonGet(IValue jsonData, IValue jsonPath);

        public abstract IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath);

        public abstract IValue XmlGet(IValue xmlData, IValue xpath);

        public abstract IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator);




        /// <summary>
        /// Receives the expressions of a DECIDE call in their written order; ExecuteFunction has
        /// already checked that there is an odd number of them, at least three, and that none is a
        /// plain value.
        /// </summary>
        public abstract ValueTask<IValue> Decide(IEnumerable<CompiledExpression> expressions);

        public abstract IValue IsNull(IValue a, IValue b);

        public abstract IValue Range(IValue from, IValue count);

        public abstract IValue Rgb(IValue red, IValue green, IValue blue);

        /// <summary>
        /// Returns Task rather than ValueTask like the other asynchronous members; ExecuteFunction
        /// awaits it the same way.
        /// </summary>
        public abstract System.Threading.Tasks.Task<IValue> Sleep(IValue min, IValue max);

        public abstract IValue Empty(IValue typeOrTable);

        public abstract ValueTask<IValue> Default(IValue type);




        /// <summary>
        /// Names offered through the Ufcsable mechanism for table values. The getter is an
        /// iterator, so every enumeration re-runs it and yields the same fixed order; nothing is
        /// cached between enumerations.
        /// </summary>
        public static IEnumerable<string> UfcsableFunctionsForTables
        {
            get
            {
                yield return "Count";
                yield return "Any";

                yield return "Skip";
                yield return "Take";

                yield return "First";
                yield return "FirstOrEmpty";
                yield return "FirstOrDefault";
                yield return "Last";
                yield return "LastOrEmpty";
                yield return "LastOrDefault";


                // The name comes from ToUpperInitial applied to the upper-case literal, the same
                // expression used for this entry in functionValues and in
                // TableFunctionsToEnableColumnsView, so the three places produce one spelling.
                yield return "JOIN".ToUpperInitial();
                yield return "Eval";
            }
        }

        /// <summary>
        /// A new HashSet is built on every read, so a caller that adds to or removes from the
        /// returned set changes only its own copy. The set uses the default, case-sensitive string
        /// comparer.
        /// </summary>
        public static HashSet<string> TableFunctionsToEnableColumnsView
        {
            get
            {
                return new HashSet<string>
                {
                    "JOIN".ToUpperInitial(),
                    "SUM".ToUpperInitial()
                };
            }
        }

        /// <summary>
        /// Names offered through the Ufcsable mechanism for simple values; like the table list, it
        /// is an iterator that is re-run on each enumeration.
        /// </summary>
        public static IEnumerable<string> UfcsableFunctionsForSimpleValues
        {
            get
            {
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
                yield return "RegexMatches";
                yield return "RegexReplace";
                yield return "Split";

                yield return "ToUTC";
                yield return "ToLocal";

                yield return "URLEncode";
                yield return "URLDecode";
            }
        }

        /// <summary>
        /// Works on upper-cased names: the argument is converted with ToUpperInvariant and looked
        /// for among the registry keys. A null name throws NullReferenceException from that
        /// conversion, rather than the ArgumentException that HasFunction raises.
        /// </summary>
        public static bool IsBuiltInFunction(string name)
        {
            return UppercaseFunctionNames.Contains(name.ToUpperInvariant());
        }

        /// <summary>
        /// Yields the registry keys, which were formed with ToUpper when the dictionary was built,
        /// so for Upper(value) the key is UPPER. It is the live key collection of functionValues,
        /// not a copy.
        /// </summary>
        public static IEnumerable<string> UppercaseFunctionNames
        {
            get { return functionValues.Keys; }
        }

        /// <summary>
        /// Registry of built-in functions, built once when the type is first used. Most entries
        /// come from Parse on a signature string; SUM, JOIN, Empty and Default are built with the
        /// constructor and WithParameter, so each of their parameter kinds is set explicitly.
        /// ToDictionary throws on a repeated key, and under the case-insensitive comparer names
        /// that differ only in case count as repeats, so a duplicate entry makes the type fail to
        /// initialize.
        /// </summary>
        private static readonly Dictionary<string, BuiltInFunctionValue> functionValues =
            new[]
            {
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
                BuiltInFunctionValue.Parse("RegexMatches(input, pattern)"),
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
                BuiltInFunctionValue.Parse("Random(min, max)"),

                BuiltInFunctionValue.Parse("Filter(*table)"),
                BuiltInFunctionValue.Parse("First(*table)"),
                BuiltInFunctionValue.Parse("FirstOrEmpty(*table)"),
                BuiltInFunctionValue.Parse("FirstOrDefault(*table, defaultValue)"),
                BuiltInFunctionValue.Parse("Last(*table)"),
                BuiltInFunctionValue.Parse("LastOrEmpty(*table)"),
                BuiltInFunctionValue.Parse("LastOrDefault(*table, defaultValue)"),
                BuiltInFunctionValue.Parse("Any(*table)"),
                BuiltInFunctionValue.Parse("All(*table)"),
                BuiltInFunctionValue.Parse("Count(*table)"),
                new BuiltInFunctionValue("SUM".ToUpperInitial()).WithParameter("column", FunctionParameterKind.Anything),
                BuiltInFunctionValue.Parse("Skip(*table, count)"),
                BuiltInFunctionValue.Parse("Take(*table, count)"),
                BuiltInFunctionValue.Parse("Eval(*table)"),
                BuiltInFunctionValue.Parse("Remove(*table)"),
                new BuiltInFunctionValue("JOIN".ToUpperInitial()).WithParameter("column", FunctionParameterKind.Anything).WithParameter("separator", FunctionParameterKind.Simple),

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
                BuiltInFunctionValue.Parse("Base64Encode(data, encoding)"),
                BuiltInFunctionValue.Parse("Base64DecodeText(data, encoding)"),
                BuiltInFunctionValue.Parse("URLEncode(value)"),
                BuiltInFunctionValue.Parse("URLDecode(value)"),
                BuiltInFunctionValue.Parse("Range(start, count)"),
                BuiltInFunctionValue.Parse("RGB(red, green, blue)"),
                new BuiltInFunctionValue("Empty").WithParameter("type", FunctionParameterKind.Anything),
                new BuiltInFunctionValue("Default").WithParameter("type", FunctionParameterKind.Anything),
                BuiltInFunctionValue.Parse("Sleep(milliseconds)"),
                BuiltInFunctionValue.Parse("Decide()")
            }.ToDictionary(f => f.Name.ToUpper(), f => f, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Enumerable.Except also drops any repeated name from the result, and the remaining names
        /// keep the order in which AllFunctions yields them.
        /// </summary>
        public IEnumerable<string> NonDeprecatedFunctions
        {
            // Names are compared exactly as written, so each deprecated entry must match the casing
            // of its listed function.
            get { return AllFunctions.Except(deprecatedFunctions); }
        }

        /// <summary>
        /// Yields the Name of each BuiltInFunctionValue, not the upper-case keys, in dictionary
        /// enumeration order; it is an instance property although it reads only static state.
        /// </summary>
        public IEnumerable<string> AllFunctions
        {
            get { return functionValues.Values.Select(v => v.Name); }
        }

        /// <summary>
        /// Private and read only by NonDeprecatedFunctions; these functions stay in functionValues
        /// and ExecuteFunction still runs them, so editing this list changes only what
        /// NonDeprecatedFunctions reports.
        /// </summary>
        private static readonly string[] deprecatedFunctions = new[] {"Decide", "Filter", "Remove", "Sleep"};

        /// <summary>
        /// Case-insensitive because the dictionary comparer ignores case, so Upper, upper and UPPER
        /// all return true; a null or empty name throws instead of returning false.
        /// </summary>
        public bool HasFunction(string functionName)
        {
            if (String.IsNullOrEmpty(functionName))
            {
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");
            }

            return functionValues.ContainsKey(functionName);
        }

        /// <summary>
        /// Uses the indexer, so an unknown name throws KeyNotFoundException; GetFunctionValue is
        /// the variant that falls back instead. Converting to upper case matches the key form,
        /// though the comparer would accept other casings too.
        /// </summary>
        internal static FunctionValue GetStandardFunctionValue(string name)
        {
            return functionValues[name.ToUpperInvariant()];
        }

        /// <summary>
        /// Never returns null: an unregistered name yields a fresh BuiltInFunctionValue made from
        /// the name alone rather than from a parsed signature. It is not added to the registry, so
        /// each such call creates a new object.
        /// </summary>
        public FunctionValue GetFunctionValue(string name)
        {
            BuiltInFunctionValue result;
            if (functionValues.TryGetValue(name, out result))
            {
                return result;
            }

            return new BuiltInFunctionValue(name);
        }

        /// <summary>
        /// Dispatches a script call. Matching is by upper-cased name, so the casing used in the
        /// script does not matter, and the registry is not consulted here. Most cases check the
        /// count first and then unwrap each parameter by position, so a wrong count is reported
        /// before a wrong kind.
        /// </summary>
        public async ValueTask<IValue> ExecuteFunction(string functionName, IList<FunctionParameter> parameters)
        {
            if (String.IsNullOrEmpty(functionName))
            {
                throw new ArgumentException("'functionName' cannot be null or empty", "functionName");
            }

            // The invariant culture keeps matching independent of the machine's culture. The
            // upper-cased name is also what the exceptions and TryExecuteAdditionalFunction
            // receive, so a call to left with one argument reports LEFT.
            functionName = functionName.ToUpperInvariant();

            // Filled only by TryExecuteAdditionalFunction; each switch case returns or throws on
            // its own.
            IValue result = null;
            switch (functionName)
            {
                // Fixed-arity pattern used by most cases: an exact count check, then each argument
                // unwrapped by position and handed straight to the abstract member.
                case "UPPER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Upper(ExpectValueParameter(functionName, parameters, 0));
                case "LOWER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Lower(ExpectValueParameter(functionName, parameters, 0));
                case "REPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    return Replace(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "RANDOM":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Random(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "CHR":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Chr(ExpectValueParameter(functionName, parameters, 0));
                case "GUID":
                    ExpectParameterCount(functionName, parameters, 0);
                    return Guid();
                case "LEFT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Left(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "RIGHT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Right(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "MID":
                    ExpectParameterCount(functionName, parameters, 3);
                    return Mid(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "LEN":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Len(ExpectValueParameter(functionName, parameters, 0));
                case "INSTR":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Instr(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "TRIM":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Trim(ExpectValueParameter(functionName, parameters, 0));
                case "VAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Val(ExpectValueParameter(functionName, parameters, 0));
                case "REGEXMATCH":
                    ExpectParameterCount(functionName, parameters, 2);
                    return RegexMatch(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "REGEXMATCHES":
                    ExpectParameterCount(functionName, parameters, 2);
                    return RegexMatches(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "REGEXREPLACE":
                    ExpectParameterCount(functionName, parameters, 3);
                    return RegexReplace(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "SPLIT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Split(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "ENCODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    return EncodeText(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "DECODETEXT":
                    ExpectParameterCount(functionName, parameters, 2);
                    // The await unwraps the ValueTask so every path of this async method returns a
                    // plain IValue.
                    return await DecodeText(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "BASE64ENCODE":
                    // One or two arguments are allowed. With one, the encoding passed on is null
                    // because the second position is marked optional; a present second argument
                    // that is an expression still throws FunctionSignatureException.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return await Base64Encode(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1, true));
                case "BASE64DECODETEXT":
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return Base64DecodeText(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1, true));
                case "URLENCODE":
                    ExpectParameterCount(functionName, parameters, 1);
                    return UrlEncode(
                        ExpectValueParameter(functionName, parameters, 0));
                case "URLDECODE":
                    ExpectParameterCount(functionName, parameters, 1);
                    return UrlDecode(
                        ExpectValueParameter(functionName, parameters, 0));
                case "NOW":
                    ExpectParameterCount(functionName, parameters, 0);
                    return Now();
                case "DATE":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Date(
                        ExpectValueParameter(functionName, parameters, 0));
                case "TODATE":
                    ExpectParameterCount(functionName, parameters, 2);
                    return ToDate(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "TOUTC":
                    ExpectParameterCount(functionName, parameters, 1);
                    return ToUTC(
                        ExpectValueParameter(functionName, parameters, 0));
                case "TOLOCAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return ToLocal(
                        ExpectValueParameter(functionName, parameters, 0));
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
                    return Min(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "MAX":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Max(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "POW":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Pow(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "FORMAT":
                    // Two or three arguments: Format(x, p) passes null as cultureString, while
                    // Format(x, p, c) passes c.
                    ExpectParameterCount(functionName, parameters, 2, 3);
                    return Format(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2, true));
                case "ISNUMBER":
                    ExpectParameterCount(functionName, parameters, 1);
                    return IsNumber(ExpectValueParameter(functionName, parameters, 0));
                case "ISNAN":
                    ExpectParameterCount(functionName, parameters, 1);
                    return IsNaN(ExpectValueParameter(functionName, parameters, 0));
                case "FILTER":
                    ExpectParameterCount(functionName, parameters, 2);
                    return await Filter(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectExpressionParameter(functionName, parameters, 1));
                case "FIRST":
                    // The expression is optional: First(t) calls First(t, null), and First(t, x)
                    // passes x only if it arrived as an ExpressionParameter.
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return await First(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectExpressionParameter(functionName, parameters, 1, true));
                case "FIRSTOREMPTY":
                    // A range from 1 to 1 is the same test as an exact count of one.
                    ExpectParameterCount(functionName, parameters, 1, 1);
                    return await FirstOrEmpty(
                        ExpectValueParameter(functionName, parameters, 0));
                case "FIRSTORDEFAULT":
                    ExpectParameterCount(functionName, parameters, 2, 2);
                    return await FirstOrDefault(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "LAST":
                    ExpectParameterCount(functionName, parameters, 1, 1);
                    return await Last(
                        ExpectValueParameter(functionName, parameters, 0));
                case "LASTOREMPTY":
                    ExpectParameterCount(functionName, parameters, 1, 1);
                    return await LastOrEmpty(
                        ExpectValueParameter(functionName, parameters, 0));
                case "LASTORDEFAULT":
                    ExpectParameterCount(functionName, parameters, 2, 2);
                    return await LastOrDefault(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "ANY":
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return await Any(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectExpressionParameter(functionName, parameters, 1, true));
                case "COUNT":
                    ExpectParameterCount(functionName, parameters, 1, 2);
                    return await Count(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectExpressionParameter(functionName, parameters, 1, true));
                case "ALL":
                    // ALL needs both the table and the expression, unlike ANY and COUNT, where the
                    // expression may be left out.
                    ExpectParameterCount(functionName, parameters, 2);
                    return await All(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectExpressionParameter(functionName, parameters, 1));
                case "SUM":
                    // SUM and JOIN take their first argument as a plain ValueParameter, not as an
                    // expression.
                    ExpectParameterCount(functionName, parameters, 1);
                    return await Sum(
                        ExpectValueParameter(functionName, parameters, 0));
                case "JOIN":
                    ExpectParameterCount(functionName, parameters, 2);
                    return await Join(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "REMOVE":
                    // The count check comes first so that parameters[1] below is known to exist
                    // before its kind is tested.
                    ExpectParameterCount(functionName, parameters, 2);


                    // An ExpressionParameter selects the predicate overload; any other kind goes
                    // to the record overload, where ExpectValueParameter throws
                    // FunctionSignatureException if it is not a ValueParameter either.
                    if (parameters[1] is ExpressionParameter)
                    {
                        return await Remove(
                            ExpectValueParameter(functionName, parameters, 0),
                            ExpectExpressionParameter(functionName, parameters, 1));
                    }
                    return await Remove(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "SKIP":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Skip(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "TAKE":
                    ExpectParameterCount(functionName, parameters, 2);
                    return Take(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "EVAL":
                    ExpectParameterCount(functionName, parameters, 1);
                    return await Eval(
                        ExpectValueParameter(functionName, parameters, 0));
                case "JSONFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return JsonFill(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "JSONGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return JsonGet(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "XMLFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return XmlFill(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "XMLGET":
                    ExpectParameterCount(functionName, parameters, 2);
                    return XmlGet(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "CSVFILL":
                    ExpectParameterCount(functionName, parameters, 3);
                    return CsvFill(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                // ISNULL, RGB and RANGE make no separate count check; a call with too few
                // arguments fails inside ExpectValueParameter with
                // FunctionParameterCountException.
                case "ISNULL":
                    return IsNull(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "RGB":
                    return Rgb(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1),
                        ExpectValueParameter(functionName, parameters, 2));
                case "RANGE":
                    return Range(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "SLEEP":
                    ExpectParameterCount(functionName, parameters, 2);
                    return await Sleep(
                        ExpectValueParameter(functionName, parameters, 0),
                        ExpectValueParameter(functionName, parameters, 1));
                case "EMPTY":
                    ExpectParameterCount(functionName, parameters, 1);
                    return Empty(
                        ExpectValueParameter(functionName, parameters, 0));
                case "DEFAULT":
                    ExpectParameterCount(functionName, parameters, 1);
                    return await Default(
                        ExpectValueParameter(functionName, parameters, 0));
                case "DECIDE":
                    // Every DECIDE argument must be an expression. When one is not, the error
                    // names the position of the first non-expression, found with First and
                    // IndexOf; for example, arguments (expr, value, expr) give index 1, reported
                    // as parameter 2.
                    if (!parameters.All(p => p is ExpressionParameter))
                    {

                        throw new FunctionSignatureException(
                            functionName,
                            parameters.IndexOf(
                                parameters.First(p => !(p is ExpressionParameter))));
                    }
                    // An empty list passes the All check vacuously and is rejected here, because
                    // the count must be at least three.
                    if (parameters.Count < 3)
                    {
                        throw new FunctionParameterCountException(functionName);
                    }
                    // The count must also be odd: 3, 5 and 7 pass, while 4 and 6 throw
                    // FunctionParameterCountException.
                    if (parameters.Count%2 != 1)
                    {
                        throw new FunctionParameterCountException(functionName);
                    }
                    // Cast cannot fail here because the All check above admitted only
                    // ExpressionParameter items. Select is lazy, so Decide reads the expressions
                    // in call order as it enumerates them.
                    return await Decide(parameters.Cast<ExpressionParameter>().Select(p => p.Expression));
            }

            // Reached only by names with no case above, already upper-cased; a subclass cannot
            // replace a built-in through this hook, because the switch returns or throws first.
            if (TryExecuteAdditionalFunction(functionName, parameters, out result))
            {
                return result;
            }

            // Reached when the hook returns false, which the base implementation always does.
            throw new UnknownFunctionException(functionName);
        }

        /// <summary>
        /// Extension point for subclasses: return true and set result to handle a name. It is
        /// synchronous with an out parameter, so an added function must produce its IValue without
        /// awaiting. The name arrives upper-cased, so a script call to myFunc is checked as MYFUNC.
        /// </summary>
        protected virtual bool TryExecuteAdditionalFunction(string functionName, IList<FunctionParameter> parameters,
            out IValue result)
        {
            result = null;

            return false;
        }

        /// <summary>
        /// Unwraps the IValue at a position. A missing position returns null only when optional is
        /// set and otherwise throws FunctionParameterCountException. A present parameter that is
        /// not a ValueParameter throws FunctionSignatureException with that index, even when
        /// optional is set.
        /// </summary>
        protected IValue ExpectValueParameter(string functionName, IList<FunctionParameter> parameters, int index,
            bool optional = false)
        {
            if (index >= parameters.Count)
            {
                if (optional)
                {
                    return null;
                }

                throw new FunctionParameterCountException(functionName);
            }

            var parameter = parameters[index] as ValueParameter;
            if (parameter != null)
            {
                return parameter.Value;
            }

            throw new FunctionSignatureException(functionName, index);
        }

        /// <summary>
        /// Same contract as ExpectValueParameter but for ExpressionParameter, returning its
        /// CompiledExpression; a value passed where an expression is wanted is a signature error,
        /// not an omission.
        /// </summary>
        protected CompiledExpression ExpectExpressionParameter(string functionName, IList<FunctionParameter> parameters, int index,
            bool optional = false)
        {
            if (index >= parameters.Count)
            {
                if (optional)
                {
                    return null;
                }

                throw new FunctionParameterCountException(functionName);
            }

            var parameter = parameters[index] as ExpressionParameter;
            if (parameter != null)
            {
                return parameter.Expression;
            }

            throw new FunctionSignatureException(functionName, index);
        }

        /// <summary>
        /// Exact-count check used by fixed-arity cases; the exception carries only the function
        /// name, not the expected or actual count.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int count)
        {
            if (parameters.Count != count)
            {
                throw new FunctionParameterCountException(functionName);
            }
        }

        /// <summary>
        /// Inclusive range: with min 1 and max 2, one or two arguments pass, while zero or three
        /// throw. Passing the same number for min and max behaves like the exact overload.
        /// </summary>
        protected void ExpectParameterCount(string functionName, IList<FunctionParameter> parameters, int min, int max)
        {
            if (parameters.Count > max || parameters.Count < min)
            {
                throw new FunctionParameterCountException(functionName);
            }
        }
    }

    /// <summary>
    /// Raised by ExecuteFunction when neither the switch nor TryExecuteAdditionalFunction handles a
    /// name; the message quotes the upper-cased name.
    /// </summary>
    class UnknownFunctionException : Exception
    {
        public UnknownFunctionException(string functionName)
            : base(string.Format("Unknown function '{0}'", functionName))
        {
        }
    }

    /// <summary>
    /// Reports a parameter whose kind is wrong for the function, for example a value where an
    /// expression is required.
    /// </summary>
    class FunctionSignatureException : Exception
    {
        public string FunctionName { get; set; }

        public int ParameterIndex { get; set; }

        /// <summary>
        /// ParameterIndex stays zero-based while the message adds one, so index 0 appears as
        /// Parameter 1.
        /// </summary>
        public FunctionSignatureException(string functionName, int parameterIndex)
            : base(string.Format("Parameter {0} of function {1} has incorrect type", (parameterIndex + 1).ToString(),
                functionName))
        {
            FunctionName = functionName;
            ParameterIndex = parameterIndex;
        }
    }

    /// <summary>
    /// Raised for too many or too few arguments; it carries only the function name, so the expected
    /// count cannot be read from it.
    /// </summary>
    class FunctionParameterCountException : Exception
    {
        public string FunctionName { get; set; }

        public FunctionParameterCountException(string functionName)
            : base(string.Format("Function {0} has the wrong number of parameters", functionName))
        {
            FunctionName = functionName;
        }
    }

    /// <summary>
    /// Helpers over IFunctionSignature that build a display string and walk the parameter indexes.
    /// </summary>
    public static class FunctionSignatureExtensions
    {
        /// <summary>
        /// Because it takes an extra argument, this extension does not clash with
        /// object.ToString(), which is still what a plain signature.ToString() call runs. Parameter
        /// names are joined with a comma and space: the name Left with parameters value and count
        /// gives Left(value, count), and a signature with no parameters named Guid gives Guid().
        /// </summary>
        public static string ToString(this IFunctionSignature signature, string name)
        {
            var result = new System.Text.StringBuilder();
            result.Append(name);
            result.Append("(");

            foreach (var i in Enumerable.Range(0, signature.ParameterCount))
            {
                // The separator goes before every name except the first, so no trailing comma is
                // left.
                if (i > 0)
                {
                    result.Append(", ");
                }

                result.Append(signature.GetParameterName(i));
            }

            result.Append(")");

            return result.ToString();
        }

        /// <summary>
        /// Indexes run from 0 through ParameterCount minus one, for example 0, 1, 2 for three
        /// parameters; Enumerable.Range throws ArgumentOutOfRangeException if the count is
        /// negative.
        /// </summary>
        public static IEnumerable<int> AllParameterIndexes(this IFunctionSignature signature)
        {
            return Enumerable.Range(0, signature.ParameterCount);
        }

        /// <summary>
        /// Drops indexes whose type name is null, so the result can be shorter than ParameterCount,
        /// and a name's position in it need not equal its parameter index: type names for
        /// parameters 0 and 2, with 1 missing, come out at positions 0 and 1.
        /// </summary>
        public static IEnumerable<string> AllParameterTypeNames(this IFunctionSignature signature)
        {
            return signature.AllParameterIndexes().Select(i => signature.GetParameterTypeNameOrNull(i)).Where(n => n != null);
        }
    }
}
