/*
 * Checks script function calls at design time without computing any real result. The overrides
 * check that each argument is a workflow variable of the expected kind (simple, table, tuple or
 * record) and throw an Exception with a message when it is not. They then return a placeholder
 * whose variable kind stands for the result type: the shared simple placeholder, the input table,
 * a prototype's clone or a newly built table or tuple. Functions taking a compiled expression
 * evaluate it once against a row scope built from the table and the current scope. WithScope
 * yields a copy bound to another scope that shares the same adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    internal class DesigntimeFunctions : Functions
    {
        /// <summary>
        /// Passed to every CompiledExpression.Evaluate call made here.
        /// </summary>
        private readonly WorkflowVariableLiteralAdapter adapter;
        /// <summary>
        /// Base scope: Decide evaluates against it directly, and the row scopes built for
        /// expression arguments wrap it.
        /// </summary>
        private readonly IDesigntimeExpressionScope scope;

        public DesigntimeFunctions(WorkflowVariableLiteralAdapter adapter, IDesigntimeExpressionScope scope)
        {
            this.adapter = adapter;
            this.scope = scope;
        }

        /// <summary>
        /// Returns a new instance instead of changing this one, so holders of the old instance keep
        /// the old scope.
        /// </summary>
        public DesigntimeFunctions WithScope(IDesigntimeExpressionScope newScope)
        {
            return new DesigntimeFunctions(adapter, newScope);
        }

        /// <summary>
        /// The hard cast throws InvalidCastException for other IValue kinds such as TypeValue, and
        /// a null value throws NullReferenceException when Variable is read, so the message below
        /// is reached only for a WorkflowVariableValue holding a non-table.
        /// </summary>
        private static TableVariable ExpectTable(IValue value)
        {
            var inputValue = (WorkflowVariableValue)value;
            if (!(inputValue.Variable is TableVariable))
                throw new Exception("The given parameter is of the wrong type");

            return inputValue.Variable as TableVariable;
        }

        /// <summary>
        /// Binds the table to the current scope, so a per-row expression is checked against both.
        /// </summary>
        private TableVariableRowScope CreateScope(TableVariable variable)
        {
            return new TableVariableRowScope(variable, scope);
        }

        private RecordVariableScope CreateScope(RecordVariable variable)
        {
            return new RecordVariableScope(variable, scope);
        }

        /// <summary>
        /// One shared instance returned by most scalar functions; callers receive the same object
        /// each time, so it carries only the simple kind, under the name "_".
        /// </summary>
        private readonly WorkflowVariableValue simpleValue = new WorkflowVariableValue(new SimpleVariable("_"));

        /// <summary>
        /// Uses an as-cast, so an argument that is not a WorkflowVariableValue becomes null and
        /// reading Variable throws NullReferenceException rather than the message exception.
        /// </summary>
        private void ThrowIfNotSimple(IValue value)
        {
            var inputValue = value as WorkflowVariableValue;
            if (!(inputValue.Variable is SimpleVariable))
                throw new Exception("The given parameter is of the wrong type");
        }

        /// <summary>
        /// The scalar functions from here on only check the kinds of their arguments; nothing is
        /// computed, so for example Len of "abc" gives the placeholder, not 3.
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
        /// Has no arguments, so there is nothing to check.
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
        /// Unlike the scalar functions, it returns a new table built with the single column
        /// "value", so later field access on the result is checked against that column.
        /// </summary>
        public override IValue Split(IValue input, IValue delimiter)
        {
            ThrowIfNotSimple(input);
            ThrowIfNotSimple(delimiter);
            return new WorkflowVariableValue(new TableVariable("_", new[] { "value" }));
        }

        public override IValue Now()
        {
            return simpleValue;
        }

        public override IValue Date(IValue value)
        {
            ThrowIfNotSimple(value);
            return simpleValue;
        }

        public override IValue ToDate(IValue value, IValue formatString)
        {
            ThrowIfNotSimple(value);
            ThrowIfNotSimple(formatString);
            return simpleValue;
        }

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

        public override IValue IsNumber(IValue value)
        {
            ThrowIfNotSimple(value);
            return simpleValue;
        }

        public override IValue IsNaN(IValue value)
        {
            ThrowIfNotSimple(value);
            return simpleValue;
        }

        /// <summary>
        /// The predicate is evaluated once against the row scope instead of per row, and it must
        /// yield a simple value. The result wraps the same table variable, so the output keeps the
        /// input's columns.
        /// </summary>
        public override IValue Filter(IValue value, CompiledExpression expression)
        {
            var inputValue = expression.Evaluate(CreateScope(ExpectTable(value)), adapter) as WorkflowVariableValue;
            if (!(inputValue.Variable is SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return new WorkflowVariableValue(ExpectTable(value));
        }

        /// <summary>
        /// A null expression skips the predicate check. The result is the table turned into a row
        /// by ToRowVariable, so field access on it is checked against the table's columns.
        /// </summary>
        public override IValue First(IValue value, CompiledExpression expression)
        {
            var table = ExpectTable(value);
            if (expression != null)
            {
                var inputValue = expression.Evaluate(CreateScope(ExpectTable(value)), adapter) as WorkflowVariableValue;
                if (!(inputValue.Variable is SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }
            return new WorkflowVariableValue(table.ToRowVariable());
        }

        /// <summary>
        /// ExpectTable runs first, so a non-table input fails even when no expression is given.
        /// </summary>
        public override IValue Any(IValue value, CompiledExpression expression)
        {
            ExpectTable(value);
            if (expression != null)
            {
                var inputValue = expression.Evaluate(CreateScope(ExpectTable(value)), adapter) as WorkflowVariableValue;
                if (!(inputValue.Variable is SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }
            return simpleValue;
        }

        public override IValue Count(IValue value, CompiledExpression expression)
        {
            ExpectTable(value);
            if (expression != null)
            {
                var inputValue = expression.Evaluate(CreateScope(ExpectTable(value)), adapter) as WorkflowVariableValue;
                if (!(inputValue.Variable is SimpleVariable))
                    throw new Exception("The given expression does not return the right value type");
            }
            return simpleValue;
        }

        /// <summary>
        /// Unlike Any and Count, the expression is evaluated without a null check.
        /// </summary>
        public override IValue All(IValue value, CompiledExpression expression)
        {
            var inputValue = expression.Evaluate(CreateScope(ExpectTable(value)), adapter) as WorkflowVariableValue;
            if (!(inputValue.Variable is SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return simpleValue;
        }

        /// <summary>
        /// The argument must be a TupleVariable, such as a table column, not a table or a simple
        /// value.
        /// </summary>
        public override IValue Sum(IValue value)
        {
            var rawvalue = (value as WorkflowVariableValue).Variable;
            if (!(rawvalue is TupleVariable))
                throw new Exception("The input to the Sum function must be a tuple (e.g. a table column)");

            return simpleValue;
        }

        /// <summary>
        /// Needs a tuple input and a simple separator; the result is the simple placeholder.
        /// </summary>
        public override IValue Join(IValue value, IValue separatorString)
        {
            var rawvalue = (value as WorkflowVariableValue).Variable;
            if (!(rawvalue is TupleVariable))
                throw new Exception("The input to the Join function must be a tuple (e.g. a table column)");

            var separator = (separatorString as WorkflowVariableValue).Variable;
            if (!(separator is SimpleVariable))
                throw new Exception("The argument has the wrong type");

            return simpleValue;
        }

        /// <summary>
        /// Skip and Take leave the table's shape unchanged, so the result wraps the input table
        /// again.
        /// </summary>
        public override IValue Skip(IValue dataSet, IValue count)
        {
            var table = ExpectTable(dataSet);
            ThrowIfNotSimple(count);

            return new WorkflowVariableValue(table);
        }

        public override IValue Take(IValue dataSet, IValue count)
        {
            var table = ExpectTable(dataSet);
            ThrowIfNotSimple(count);

            return new WorkflowVariableValue(table);
        }

        public override IValue Eval(IValue dataSet)
        {
            var table = ExpectTable(dataSet);

            return new WorkflowVariableValue(table);
        }

        /// <summary>
        /// Same check as Filter: the predicate runs once against the row scope and must yield a
        /// simple value.
        /// </summary>
        public override IValue Remove(IValue dataSet, CompiledExpression expression)
        {
            var inputValue = expression.Evaluate(CreateScope(ExpectTable(dataSet)), adapter) as WorkflowVariableValue;
            if (!(inputValue.Variable is SimpleVariable))
                throw new Exception("The given expression does not return the right value type");

            return new WorkflowVariableValue(ExpectTable(dataSet));
        }

        public override IValue Remove(IValue dataSet, IValue record)
        {
            var table = ExpectTable(dataSet);
            // The IfNotNull chain turns a null argument, a non-WorkflowVariableValue or a
            // non-record into null, so all of these reach the message below.
            var rec = record.IfNotNull(
                r => r as WorkflowVariableValue
            ).IfNotNull(
                v => v.Variable as RecordVariable
            );

            if (rec == null)
                throw new Exception("The second parameter to the Remove function must be a record");

            // Requires at least one shared field name: for table columns {Id, Name}, a record with
            // {Id} passes, while one with only {Code} throws.
            if (!table.Members.Keys.Any(f => rec.Members.ContainsKey(f)))
                throw new Exception("The record to remove must have at least one field in common with the table from which to remove");

            return new WorkflowVariableValue(table);
        }

        public override IValue IsNull(IValue a, IValue b)
        {
            ThrowIfNotSimple(a);
            ThrowIfNotSimple(b);
            return simpleValue;
        }

        public override IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath)
        {
            var prototype = ExpectTable(prototypeTable);
            ThrowIfNotSimple(jsonData);
            ThrowIfNotSimple(jsonPath);

            // The result is whatever CloneVariable gives for the prototype, so its shape follows
            // the prototype table rather than the JSON data.
            return new WorkflowVariableValue(prototype.CloneVariable());
        }

        public override IValue JsonGet(IValue jsonData, IValue jsonPath)
        {
            ThrowIfNotSimple(jsonData);
            ThrowIfNotSimple(jsonPath);
            return simpleValue;
        }

        public override IValue XmlFill(IValue prototypeTable, IValue xmlData, IValue xpath)
        {
            var prototype = ExpectTable(prototypeTable);
            ThrowIfNotSimple(xmlData);
            ThrowIfNotSimple(xpath);

            // As with JsonFill, the shape comes from the prototype, not from the XML.
            return new WorkflowVariableValue(prototype.CloneVariable());
        }

        public override IValue XmlGet(IValue xmlData, IValue xpath)
        {
            ThrowIfNotSimple(xmlData);
            ThrowIfNotSimple(xpath);
            return simpleValue;
        }

        public override IValue CsvFill(IValue prototypeTable, IValue csvData, IValue separator)
        {
            var prototype = ExpectTable(prototypeTable);
            ThrowIfNotSimple(csvData);
            ThrowIfNotSimple(separator);

            // As with JsonFill, the shape comes from the prototype, not from the CSV.
            return new WorkflowVariableValue(prototype.CloneVariable());
        }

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

        public override IValue Range(IValue from, IValue count)
        {
            ThrowIfNotSimple(from);
            ThrowIfNotSimple(count);

            // Returns a tuple, so the result can feed Sum or Join, which require one.
            return new WorkflowVariableValue(new TupleVariable("_"));
        }

        public override IValue Sleep(IValue min, IValue max)
        {
            ThrowIfNotSimple(min);
            ThrowIfNotSimple(max);

            return simpleValue;
        }

        public override IValue ToUTC(IValue value)
        {
            ThrowIfNotSimple(value);
            return simpleValue;
        }

        public override IValue ToLocal(IValue value)
        {
            ThrowIfNotSimple(value);
            return simpleValue;
        }

        /// <summary>
        /// Arguments alternate condition, value, condition, value and end with a default. With five
        /// expressions, indexes 0 and 2 are checked as conditions, 1 and 3 are values, and 4 is the
        /// default.
        /// </summary>
        public override IValue Decide(IEnumerable<CompiledExpression> expressions)
        {
            var values = expressions.Select(expr => expr.Evaluate(scope, adapter)).Cast<WorkflowVariableValue>().ToList();
            // Stops before the last element, so the default is never checked as a condition.
            for (var i = 0; i < values.Count - 1; i += 2)
            {
                if (!(values[i].Variable is SimpleVariable))
                    throw new Exception($"Argument {i.ToString()} is not simple");
            }

            var returnValues = values.Select((v, i) => new { Index = i, Variable = v.Variable }).Where(x => x.Index % 2 == 1).Select(x => x.Variable).ToList();
            // Fewer than two expressions leave this list empty, so indexing it throws.
            var firstReturnValue = returnValues[0];

            // The default joins the value list so that it takes part in the type and field checks
            // below.
            returnValues.Add(values[values.Count - 1].Variable);

            if (!returnValues.All(v => v.Type == firstReturnValue.Type))
                throw new Exception("All odd-numbered parameters must be of same type");

            // Records or tables must also match field by field, not only by Type.
            if (firstReturnValue is ComplexVariable)
            {
                if (returnValues.Skip(1).Cast<ComplexVariable>().Any(v => !WorkflowVariable.AreComplexContentsEqual(firstReturnValue as ComplexVariable, v)))
                    throw new Exception("All records returned by the Decide() function must have the same fields");
            }

            // The first value stands for the result type; the checks above make every branch match
            // it.
            return new WorkflowVariableValue(firstReturnValue);
        }

        /// <summary>
        /// A TypeValue gives a table with the type's members as columns, a table gives its copy
        /// renamed "_", and a record gives a table with the record's members as columns. Anything
        /// else, simple variables included, gives UndefinedValue.
        /// </summary>
        public override IValue Empty(IValue typeOrTable)
        {
            if (typeOrTable is TypeValue)
            {
                return new WorkflowVariableValue(new TableVariable("_", (typeOrTable as TypeValue).ComplexContents.Members.Values));
            }
            else if (typeOrTable is WorkflowVariableValue)
            {
                var var = ((WorkflowVariableValue)typeOrTable).Variable;
                if (var.IsTable()) return new WorkflowVariableValue(var.CloneAndRename("_"));
                else if (var.IsRecord()) return new WorkflowVariableValue(new TableVariable("_", var.AsRecord().Members.Values));
            }
            return new UndefinedValue();
        }

        /// <summary>
        /// Only a TypeValue yields a record, built from its complex contents; every other input
        /// gives UndefinedValue.
        /// </summary>
        public override IValue Default(IValue type)
        {
            if (type is TypeValue)
            {
                return new WorkflowVariableValue(new RecordVariable("_", (type as TypeValue).ComplexContents));
            }
            else return new UndefinedValue();
        }
    }
}
