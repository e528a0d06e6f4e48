/*
 * Type-checks calls to the expression language's built-in functions at design time instead of
 * computing them. Each override checks the kinds of its arguments (simple, record, record set or
 * tuple), throws an Exception with a message when they do not fit, and returns a placeholder
 * variable named "_" of the kind the real function would produce. Lambda-style functions evaluate
 * their compiled expression once, against a scope built from the record set or record, so that
 * field names inside the expression resolve and the kind of its result can be checked.
 * GetLambdaExpressionParameterScope hands the editor that same scope while a lambda argument is
 * being typed. The adapter and the outer scope given to the constructor are passed to every
 * evaluation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Common;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    internal class DesigntimeFunctions : Functions
    {
        private WorkflowVariableLiteralAdapter adapter;
        /// <summary>
        /// Outer scope: the parent of every sub-scope created here, and the scope in which Decide
        /// evaluates its arguments.
        /// </summary>
        private IDesigntimeExpressionScope scope;
        /// <summary>
        /// Shared placeholder returned for every simple result; no value is ever computed, only the
        /// variable kind matters.
        /// </summary>
        private WorkflowVariableValue simpleValue = new WorkflowVariableValue(new Variables.SimpleVariable("_"));

        public DesigntimeFunctions(WorkflowVariableLiteralAdapter adapter, IDesigntimeExpressionScope scope)
        {
            this.adapter = adapter;
            this.scope = scope;
        }      

        #region IFunctionRuntime Members

        /// <summary>
        /// Chooses the scope for typing the parameter at parameterIndex of a call. Matching is
        /// case-insensitive, so "filter" and "FILTER" both hit the list. For a listed function, the
        /// second parameter (index 1) gets a row scope over the record set passed as the first
        /// parameter, which makes its fields usable as names. Every other parameter, and every
        /// other function, uses the outer scope. The first parameter must already be a record set,
        /// or ExpectRecordSet throws.
        /// </summary>
        public IDesigntimeExpressionScope GetLambdaExpressionParameterScope(string functionName, int parameterIndex, IEnumerable<IValue> parameterList)
        {
            var lambdaFunctions = new[] { "FILTER", "FIRST", "COUNT", "ANY", "ALL", "SUM", "MAP" };
            functionName = functionName.ToUpperInvariant();

            if (lambdaFunctions.Contains(functionName) && parameterIndex == 1)
            {
                var recordSet = ExpectRecordSet(parameterList.First());

                return CreateScope(recordSet);                
            }

            return scope;
        }

        /// <summary>
        /// Casts directly to WorkflowVariableValue, so any other IValue throws InvalidCastException
        /// before the type message is reached.
        /// </summary>
        private static RecordSetVariable ExpectRecordSet(IValue value)
        {
            var record = ((WorkflowVariableValue)value);

            if (!(record.Variable is RecordSetVariable))
                throw new Exception("The given parameter is of the wrong type");

            return record.Variable as RecordSetVariable;
        }

        /// <summary>
        /// Expects a WorkflowVariableValue whose variable is a SimpleVariable; any other variable
        /// kind raises the generic wrong-type message.
        /// </summary>
        private void ThrowIfNotSimple(IValue value)
        {
            if (!(((value as WorkflowVariableValue).Variable) is Variables.SimpleVariable))
                throw new Exception("The given parameter is of the wrong type");
        }

        /// <summary>
        /// Both overloads parent the new scope on the outer scope and give it no alias.
        /// </summary>
        private RecordSetVariableRowScope CreateScope(RecordSetVariable variable)
        {
            return new RecordSetVariableRowScope(variable, scope);
        }

        private RecordVariableScope CreateScope(RecordVariable variable)
        {
            return new RecordVariableScope(variable, scope);
        }

        #region Text

        /// <summary>
        /// The text functions only check that every argument is simple and return the shared simple
        /// placeholder.
        /// </summary>
        public override IValue Upper(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Lower(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Replace(IValue value, IValue from, IValue to)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(from);
            ThrowIfNotSimple(to);

            return simpleValue;
        }

        /// <summary>
        /// Takes no arguments, so there is nothing to check.
        /// </summary>
        public override IValue Guid()
        {
            return simpleValue;
        }

        public override IValue Chr(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Left(IValue value, IValue count)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(count);

            return simpleValue;
        }

        public override IValue Right(IValue value, IValue count)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(count);

            return simpleValue;
        }

        public override IValue Mid(IValue value, IValue pos, IValue count)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(pos);
            ThrowIfNotSimple(count);

            return simpleValue;
        }

        public override IValue Instr(IValue value, IValue search)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(search);

            return simpleValue;
        }

        public override IValue Len(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Trim(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Val(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue RegexMatch(IValue input, IValue pattern)
        {
            ThrowIfNotSimple(input);
            ThrowIfNotSimple(pattern);

            return simpleValue;
        }

        public override IValue RegexReplace(IValue input, IValue pattern, IValue replacement)
        {
            ThrowIfNotSimple(input);
            ThrowIfNotSimple(pattern);
            ThrowIfNotSimple(replacement);

            return simpleValue;
        }

        /// <summary>
        /// Unlike the other text functions, Split yields a record set with the single field value,
        /// so a following row expression can refer to value.
        /// </summary>
        public override IValue Split(IValue input, IValue delimiter)
        {
            ThrowIfNotSimple(input);
            ThrowIfNotSimple(delimiter);

            return new WorkflowVariableValue(new Variables.RecordSetVariable("_", new string[] { "value" }));
        }

        #endregion

        #region Dates

        /// <summary>
        /// Takes no arguments and returns the simple placeholder.
        /// </summary>
        public override IValue Now()
        {            
            return simpleValue;
        }

        public override IValue Date(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        #endregion

        #region Numbers

        public override IValue Ceil(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Floor(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Round(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Format(IValue value, IValue formatString)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(formatString);

            return simpleValue;
        }

        public override IValue Str(IValue value)
        {
            ThrowIfNotSimple(value);

            return simpleValue;
        }

        public override IValue Min(IValue a, IValue b)
        {
            ThrowIfNotSimple(a);
            ThrowIfNotSimple(b);

            return simpleValue;
        }

        public override IValue Max(IValue a, IValue b)
        {
            ThrowIfNotSimple(a);
            ThrowIfNotSimple(b);

            return simpleValue;
        }

        public override IValue Pow(IValue a, IValue b)
        {
            ThrowIfNotSimple(a);
            ThrowIfNotSimple(b);

            return simpleValue;
        }

        #endregion

        #region Dataset

        /// <summary>
        /// Evaluates the predicate once in a row scope over the record set and requires a simple
        /// result. The result is the input record set itself, so later calls see the same fields.
        /// </summary>
        public override IValue Filter(IValue value, CompiledExpression expression)
        {
            var subScope = CreateScope(ExpectRecordSet(value));

            var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

            if (!(result.Variable is Variables.SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return new WorkflowVariableValue(ExpectRecordSet(value));
        }

        /// <summary>
        /// Accepts either a record or a record set, each with its own sub-scope, and requires the
        /// expression to yield a record. The result is a new record set whose members are that
        /// record's members. For example, if the expression yields a record with members a and b,
        /// MAP produces a record set with members a and b, whatever the input's fields.
        /// </summary>
        public override IValue Map(IValue value, CompiledExpression expression)
        {            
            var variable = ((WorkflowVariableValue)value).Variable;

            if (!(variable is RecordSetVariable) && !(variable is RecordVariable))
                throw new Exception("The given parameter is of the wrong type");

            IDesigntimeExpressionScope subScope = null;

            if (variable is RecordVariable)
                subScope = CreateScope((RecordVariable)variable);
            else
                subScope = CreateScope((RecordSetVariable)variable);

            var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

            if (!(result.Variable is RecordVariable))
                throw new Exception("The given expression does not return the right value type");

            return new WorkflowVariableValue(new RecordSetVariable("_", (result.Variable as RecordVariable).Members.Values));
        }

        /// <summary>
        /// The optional predicate is checked as in Filter. The result is whatever ToRowVariable
        /// returns for the record set.
        /// </summary>
        public override IValue First(IValue value, CompiledExpression expression = null)
        {
            var rs = ExpectRecordSet(value);
            
            if (expression != null)
            {
                var subScope = CreateScope(ExpectRecordSet(value));

                var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

                if (!(result.Variable is Variables.SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }

            return new WorkflowVariableValue(rs.ToRowVariable());
        }

        /// <summary>
        /// Any and Count check their optional predicate in the same way and return the simple
        /// placeholder.
        /// </summary>
        public override IValue Any(IValue value, CompiledExpression expression = null)
        {
            var rs = ExpectRecordSet(value);

            if (expression != null)
            {
                var subScope = CreateScope(ExpectRecordSet(value));

                var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

                if (!(result.Variable is Variables.SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }

            return simpleValue;
        }

        public override IValue Count(IValue value, CompiledExpression expression = null)
        {
            var rs = ExpectRecordSet(value);

            if (expression != null)
            {
                var subScope = CreateScope(ExpectRecordSet(value));

                var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

                if (!(result.Variable is Variables.SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }

            return simpleValue;
        }

        /// <summary>
        /// Here the predicate is required rather than optional; it must yield a simple value.
        /// </summary>
        public override IValue All(IValue value, CompiledExpression expression)
        {
            var subScope = CreateScope(ExpectRecordSet(value));

            var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

            if (!(result.Variable is Variables.SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return simpleValue;
        }

        /// <summary>
        /// Sum and Join accept only a tuple, such as a table column, as input; Join also requires a
        /// simple separator.
        /// </summary>
        public override IValue Sum(IValue value)
        {
            var variable = (value as WorkflowVariableValue).Variable;
            if (!(variable is Variables.TupleVariable))
                throw new Exception("The input to the Sum function must be a tuple (e.g. a table column)");

            return simpleValue;
        }

        public override IValue Join(IValue value, IValue separatorString)
        {
            var variable = (value as WorkflowVariableValue).Variable;
            if (!(variable is Variables.TupleVariable))
                throw new Exception("The input to the Join function must be a tuple (e.g. a table column)");

            var separatorVariable = (separatorString as WorkflowVariableValue).Variable;
            if (!(separatorVariable is Variables.SimpleVariable))
                throw new Exception("The argument has the wrong type");

            return simpleValue;
        }
        /// <summary>
        /// Removing by predicate keeps the table's shape: the predicate must be simple, and the
        /// input record set is returned.
        /// </summary>
        public override IValue Remove(IValue dataSet, CompiledExpression expression)
        {            
            var subScope = CreateScope(ExpectRecordSet(dataSet));

            var result = expression.Evaluate(subScope, this, adapter) as WorkflowVariableValue;

            if (!(result.Variable is Variables.SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return new WorkflowVariableValue(ExpectRecordSet(dataSet));
        }

        /// <summary>
        /// Removing by record requires at least one field name shared with the table. For example,
        /// with table fields id and name, a record with field id passes, while a record with only
        /// field x throws. A null from the With chain raises the must-be-a-record error.
        /// </summary>
        public override IValue Remove(IValue dataSet, IValue record)
        {
            var destTable = ExpectRecordSet(dataSet);

            var rec = record.With(r => r as WorkflowVariableValue).With(v => v.Variable as RecordVariable);

            if (rec == null)
                throw new Exception("The second parameter to the Remove function must be a record");

            if (!destTable.Members.Keys.Any(f => rec.Members.ContainsKey(f)))
                throw new Exception("The record to remove must have at least one field in common with the table from which to remove");

            return new WorkflowVariableValue(destTable);
        }

        #endregion

        /// <summary>
        /// Arguments alternate as condition, value, condition, value, and so on, ending with a
        /// default value, and all of them are evaluated in the outer scope. Conditions at even
        /// indexes, excluding the last argument, must be simple. The values at odd indexes, plus
        /// the last argument, must share the first value's Type, and complex ones must also have
        /// equal contents. Example with five arguments c0 v1 c2 v3 d4: the loop checks c0 and c2,
        /// the value list becomes v1, v3, d4, and the result is v1.
        /// </summary>
        public override IValue Decide(IEnumerable<CompiledExpression> expressions)
        {
            var expr = expressions.Select(e => e.Evaluate(scope, this, adapter)).Cast<WorkflowVariableValue>().ToList();

            for (int i = 0; i < expr.Count-1; i += 2)
            {
                if (!(expr[i].Variable is Variables.SimpleVariable))
                    throw new Exception(string.Format("Argument {0} is not simple", i.ToString()));
            }

            var exprWorkflowVariables = expr.Select((v, i) => new { Index = i, Variable = v.Variable })
                .Where(x => x.Index % 2 == 1)
                .Select(x => x.Variable)
                .ToList();                                              
            
            var firstReturnValue = exprWorkflowVariables[0];
            exprWorkflowVariables.Add(expr[expr.Count-1].Variable);

            if (!exprWorkflowVariables.All(v => v.Type == firstReturnValue.Type))
                throw new Exception("All odd-numbered parameters must be of same type");

            // Skip(1) leaves out the first value, which is the reference every other value is
            // compared to.
            if (firstReturnValue is ComplexVariable && exprWorkflowVariables.Cast<ComplexVariable>().Skip(1).Any(v => !WorkflowVariable.AreComplexContentsEqual(firstReturnValue as ComplexVariable, v)))
                throw new Exception("All records returned by the Decide() function must have the same fields");            

            return new WorkflowVariableValue(firstReturnValue);
        }

        public override IValue IsNull(IValue a, IValue b)
        {
            ThrowIfNotSimple(a);
            ThrowIfNotSimple(b);

            return simpleValue;
        }

        #region JSON
        
        /// <summary>
        /// JsonFill, XmlFill and CsvFill each take a prototype table and return its CloneVariable
        /// result, so the result has the prototype's fields. The data and the path or separator
        /// must be simple.
        /// </summary>
        public override IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath)
        {
            var records = ExpectRecordSet(prototypeTable);

            ThrowIfNotSimple(jsonData);
            ThrowIfNotSimple(jsonPath);

            return new WorkflowVariableValue(records.CloneVariable());
        }

        public override IValue JsonGet(IValue jsonData, IValue jsonPath)
        {
            ThrowIfNotSimple(jsonData);
            ThrowIfNotSimple(jsonPath);

            return simpleValue;
        }

        #endregion

        #region XML

        public override IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath)
        {
            var records = ExpectRecordSet(prototypeTable);

            ThrowIfNotSimple(xmlData);
            ThrowIfNotSimple(xpath);

            return new WorkflowVariableValue(records.CloneVariable());
        }

        public override IValue XmlGet(IValue xmlData, IValue xpath)
        {
            ThrowIfNotSimple(xmlData);
            ThrowIfNotSimple(xpath);

            return simpleValue;
        }

        #endregion

        #region CSV

        public override IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator)
        {
            var records = ExpectRecordSet(prototypeTable);

            ThrowIfNotSimple(csvData);
            ThrowIfNotSimple(separator);

            return new WorkflowVariableValue(records.CloneVariable());
        }

        #endregion

        #region Encoding

        /// <summary>
        /// The encoding functions check only that the text or data and the encoding name are
        /// simple.
        /// </summary>
        public override IValue EncodeText(IValue text, IValue encoding)
        {
            ThrowIfNotSimple(text);
            ThrowIfNotSimple(encoding);
            return simpleValue;
        }

        public override IValue DecodeText(IValue data, IValue encoding)
        {
            ThrowIfNotSimple(data);
            ThrowIfNotSimple(encoding);
            return simpleValue;
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// The result is a tuple placeholder, which is the kind Sum and Join accept.
        /// </summary>
        public override IValue Range(IValue from, IValue count)
        {
            ThrowIfNotSimple(from);
            ThrowIfNotSimple(count);

            return new WorkflowVariableValue(new Variables.TupleVariable("_"));
        }

        #endregion        
        
        #endregion
    }
}
