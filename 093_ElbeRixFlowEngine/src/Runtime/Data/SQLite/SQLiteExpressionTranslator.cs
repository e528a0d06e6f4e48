/*
 * Builds the text of a SQLite expression from a parsed expression, one callback per node: each
 * method gets operands that are already translated and joins them with SQL syntax, so the caller
 * drives the walk from the leaves up. Row fields are written as symbols with a "_" prefix, the
 * same name that ExpressionScopeType gives to the row scope. No operator adds parentheses, so the
 * output keeps the source grouping only where the caller calls Parenthesized. SupportsFunction and
 * FunctionCall accept the same eleven function names, ignoring case, and FunctionCall maps several
 * of them onto SQLite's substr and ifnull.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Translation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite
{
    public class SQLiteExpressionTranslator : IExpressionTranslator<string>
    {
        /// <summary>
        /// Used both as the name of the row scope variable and as the prefix that Symbol puts
        /// before each field name, so Symbol("Price") gives "_Price".
        /// </summary>
        private const string ROW_CURRENT_EXPRESSION = "_";

        public SQLiteExpressionTranslator(IComplexContents rowType)
        {
            ExpressionScopeType = new TypeValue(ROW_CURRENT_EXPRESSION, rowType);
        }

        public TypeValue ExpressionScopeType { get; private set; }

        /// <summary>
        /// Matches only the exact lowercase words, so "True" is treated as an ordinary field name
        /// and gets prefixed.
        /// </summary>
        private bool IsTrueOrFalseConstant(string symbol)
        {
            return symbol == "true" || symbol == "false";
        }

        public string And(string left, string right)
        {
            return left +" and "+right;
        }

        public string Equals(string left, string right)
        {
            // Only the right operand is checked: Equals("_Active", "true") gives "_Active is
            // true", while Equals("_Active", "_Flag") gives "_Active = _Flag".
            if (IsTrueOrFalseConstant(right)) return left + " is "+right;
            return left+" = "+right;
        }

        public string Number(Decimal value)
        {
            // The invariant culture keeps '.' as the decimal separator, so 1.5m becomes "1.5" on
            // every machine.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public string Parenthesized(string expr)
        {
            return "("+expr+")";
        }

        public string String(string value)
        {
            // Single quotes are doubled inside the literal, so the value it's becomes 'it''s'.
            return "'"+value.Replace("'", "''")+"'";
        }

        public string Symbol(string symbol)
        {
            // Boolean literals pass through without the row prefix so they stay SQL keywords.
            if (IsTrueOrFalseConstant(symbol)) return symbol;
            return ROW_CURRENT_EXPRESSION+symbol;
        }

        public string Or(string left, string right)
        {
            return left+" or "+right;
        }

        public bool SupportsFunction(string functionName)
        {
            // Lowercased so that "Upper" and "UPPER" match the cases below.
            functionName = functionName.ToLower();

            switch (functionName)
            {
                case "upper":
                case "lower":
                case "round":
                case "right":
                case "trim":
                case "left":
                case "min":
                case "max":
                case "mid":
                case "replace":
                case "isnull":
                    return true;
            }

            return false;
        }

        public string FunctionCall(string functionName, IEnumerable<string> arguments)
        {
            functionName = functionName.ToLower();
            // Materialized into a list so that arguments can be indexed, replaced and inserted
            // below.
            var argumentList = arguments.ToList();

            switch (functionName)
            {
                case "upper":
                case "lower":
                case "round":
                case "trim":
                case "min":
                case "max":
                case "replace":
                    // These pass through under the lowercased name with their arguments unchanged,
                    // so Upper(_Name) becomes upper(_Name).
                    return CreateFunctionCall(functionName, argumentList);

                case "isnull":
                    // Keeps the same arguments and only renames the function to SQLite's ifnull.
                    return CreateFunctionCall("ifnull", argumentList);

                case "right":
                    // right(s, n) becomes substr(s, -n), because a negative start counts from the
                    // end of the string. A digits-only literal is negated directly, so
                    // right(_Code, 3) gives substr(_Code, -3). Any other argument is wrapped
                    // instead, giving substr(_Code, -1 * (_Len)). At least two arguments are
                    // required, or indexing throws.
                    if (argumentList[1].Cast<char>().All(c => char.IsDigit(c)))
                    {
                        argumentList[1] = (-1 * int.Parse(argumentList[1])).ToString();
                    }
                    else
                    {
                        argumentList[1] = "-1 * (" + argumentList[1] + ")";
                    }
                    return CreateFunctionCall("substr", argumentList);

                case "left":
                    // left(s, n) becomes substr(s, 1, n) by inserting start position 1, so
                    // left(_Code, 2) gives substr(_Code, 1, 2).
                    argumentList.Insert(1, "1");
                    return CreateFunctionCall("substr", argumentList);

                case "mid":
                    // The mid start position is shifted up by one for substr, so mid(_Code, 2, 3)
                    // gives substr(_Code, 3, 3).
                    MakeOneBased(argumentList, 1);
                    return CreateFunctionCall("substr", argumentList);
            }

            // Reached for any name outside the lists above, and the message carries the lowercased
            // name.
            throw new ExpressionTranslatorException("The '"+functionName+"' function");
        }

        /// <summary>
        /// Adds one to the argument at the given index in place. A digits-only literal is
        /// incremented as a number ("2" becomes "3"), and any other expression becomes "(expr) +
        /// 1".
        /// </summary>
        private void MakeOneBased(List<string> argumentList, int index)
        {
            var oneBasedPath = argumentList[index];
            if (oneBasedPath.Cast<char>().All(c => char.IsDigit(c)))
            {
                argumentList[index] = (int.Parse(oneBasedPath) + 1).ToString();
            }
            else
            {
                argumentList[index] = "(" + oneBasedPath + ") + 1";
            }
        }

        private string CreateFunctionCall(string functionName, IEnumerable<string> arguments)
        {
            // The arguments are joined with ", " in the order they are given, so upper and
            // ["_Name"] give upper(_Name).
            return functionName + "(" + string.Join(", ", arguments.ToArray()) + ")";
        }

        public string NotEquals(string left, string right)
        {
            return left+" <> "+right;
        }

        public string GreaterThan(string left, string right)
        {
            return left+" > "+right;
        }

        public string GreaterThanOrEquals(string left, string right)
        {
            return left+" >= "+right;
        }

        public string LessThan(string left, string right)
        {
            return left+" < "+right;
        }

        public string LessThanOrEquals(string left, string right)
        {
            return left+" <= "+right;
        }

        public string Plus(string left, string right)
        {
            return left+" + " + right;
        }

        public string Times(string left, string right)
        {
            return left + " * " + right;
        }

        public string Through(string left, string right)
        {
            // SQLite truncates when both operands are integers, so 7 / 2 yields 3 unless one side
            // is a real.
            return left + " / " + right;
        }

        public string Minus(string left, string right)
        {
            return left + " - " + right;
        }

        public string Like(string left, string right)
        {
            // SQLite's LIKE ignores ASCII case by default, and the pattern text comes from the
            // right operand as it stands.
            return left + " like " + right;
        }

        public string Not(string expr)
        {
            // The operand isn't wrapped, so "not" applies to the whole expression only if the
            // caller has already parenthesized it.
            return "not " + expr;
        }
    }
}
