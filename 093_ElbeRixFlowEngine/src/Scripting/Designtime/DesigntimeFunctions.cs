/*
 * Checks the argument types of script function calls at design time without computing real
 * results. Most overrides test each argument's variable kind (simple, table, record or tuple) and
 * throw an Exception with a message on a mismatch. They then return a value whose variable kind
 * gives the result type, usually the shared simpleValue. Functions that take a CompiledExpression
 * evaluate it once in a TableVariableRowScope built from the input table and the held scope,
 * passing the adapter, and reject an expression whose result is not simple. The adapter and scope
 * are fixed per instance, and WithScope yields a copy bound to another scope.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	class DesigntimeFunctions : Functions
	{
		/// <summary>
		/// Passed to every CompiledExpression.Evaluate call in this class, together with either a
		/// row scope or the held scope.
		/// </summary>
		private readonly IValueAdapter<WorkflowVariable>	adapter;
		/// <summary>
		/// Outer scope: each TableVariableRowScope wraps it, and Decide evaluates its expressions
		/// directly in it.
		/// </summary>
		private readonly IDesigntimeExpressionScope		scope;
		/// <summary>
		/// Shared result, a simple variable named "_", returned by every function here whose result
		/// is a simple value.
		/// </summary>
		private readonly WorkflowVariableValue			simpleValue = new WorkflowVariableValue(new SimpleVariable("_"));

		public DesigntimeFunctions(IValueAdapter<WorkflowVariable> adapter, IDesigntimeExpressionScope scope)
		{
			this.adapter	= adapter;
			this.scope		= scope;
		}

		/// <summary>
		/// Returns a new instance that shares the adapter but is bound to newScope. This instance
		/// keeps its own scope, as both fields are readonly.
		/// </summary>
		public DesigntimeFunctions	WithScope(IDesigntimeExpressionScope newScope)
		{
			return new DesigntimeFunctions(adapter, newScope);
		}

		/// <summary>
		/// Unwraps a WorkflowVariableValue and returns its TableVariable, and throws "wrong type"
		/// for a simple, record or other variable. Callers use it both to validate an argument and
		/// to obtain the table.
		/// </summary>
		private static TableVariable	ExpectTable(IValue value)
		{
			if(!((value as WorkflowVariableValue).Variable is TableVariable))
				throw new Exception("The given parameter is of the wrong type");

			return (value as WorkflowVariableValue).Variable as TableVariable;
		}

		/// <summary>
		/// Same as ExpectTable but for records; LastOrDefault and FirstOrDefault use it to check
		/// their default argument.
		/// </summary>
		private static RecordVariable	ExpectRecord(IValue value)
		{
			if(!((value as WorkflowVariableValue).Variable is RecordVariable))
				throw new Exception("The given parameter is of the wrong type");
			
			return (value as WorkflowVariableValue).Variable as RecordVariable;
		}

		/// <summary>
		/// Validation only: passes for a SimpleVariable, throws otherwise, and returns nothing.
		/// </summary>
		private void	ThrowIfNotSimple(IValue value)
		{
			if(!((value as WorkflowVariableValue).Variable is SimpleVariable))
				throw new Exception("The given parameter is of the wrong type");
		}

		/// <summary>
		/// The new modifier hides an inherited CreateScope. It builds the scope that a lambda over
		/// the table is evaluated in, from the table and the held scope.
		/// </summary>
		private new TableVariableRowScope CreateScope(TableVariable variable)
		{
			return new TableVariableRowScope(variable, scope);
		}

		/// <summary>
		/// Upper and the text, date and number functions that follow share one pattern: every
		/// argument must be simple and the result is simpleValue. Upper on a table therefore throws
		/// before returning.
		/// </summary>
		public override IValue	Upper(IValue value)
		{
			ThrowIfNotSimple(value);
			
			return simpleValue;
		}

		public override IValue	Lower(IValue value)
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
		/// Takes no arguments, so there is nothing to check; Now does the same.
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

		/// <summary>
		/// The result is a new table named "_" with a single column, value, so it can feed table
		/// functions such as Filter or First; Split builds the same shape.
		/// </summary>
		public override IValue RegexMatches(IValue input, IValue pattern)
		{
			ThrowIfNotSimple(input);
			ThrowIfNotSimple(pattern);
			
			return new WorkflowVariableValue(new TableVariable("_", new string[] { "value" }));
		}

		public override IValue RegexReplace(IValue input, IValue pattern, IValue replacement)
		{
			ThrowIfNotSimple(input);
			ThrowIfNotSimple(pattern);
			ThrowIfNotSimple(replacement);

			return simpleValue;
		}

		public override IValue Split(IValue input, IValue delimiter)
		{
			ThrowIfNotSimple(input);
			ThrowIfNotSimple(delimiter);
			
			return new WorkflowVariableValue(new TableVariable("_", new string[] { "value" }));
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

		/// <summary>
		/// cultureString is optional and defaults to null, and it is checked only when given, so
		/// Format(x, f) passes with two simple arguments.
		/// </summary>
		public override IValue Format(IValue value, IValue formatString, IValue cultureString = null)
		{
			ThrowIfNotSimple(value);
			ThrowIfNotSimple(formatString);

			if(cultureString != null)
				ThrowIfNotSimple(cultureString);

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

		public override IValue Random(IValue min, IValue max)
		{
			ThrowIfNotSimple(min);
			ThrowIfNotSimple(max);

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
		/// Evaluates the filter expression once in the table's row scope to check that it yields a
		/// simple value. It then wraps the same TableVariable in a new value, since filtering keeps
		/// the row type.
		/// </summary>
		public override async ValueTask<IValue> Filter(IValue value, CompiledExpression expression)
		{
			if(!(((await expression.Evaluate(CreateScope(ExpectTable(value)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
				throw new Exception("The given expression does not return the right value type");
			
			return new WorkflowVariableValue(ExpectTable(value));
		}

		/// <summary>
		/// Converts the table to its row variable, so Last yields a record-shaped result with the
		/// table's fields; no expression is involved.
		/// </summary>
		public override ValueTask<IValue> Last(IValue value)
		{
			return ExpectTable(value).ToRowVariable().ToIValue().AsValueTask();
		}

		/// <summary>
		/// Delegates to Last, so both give the same row type at design time.
		/// </summary>
		public override ValueTask<IValue> LastOrEmpty(IValue table)
		{
			return Last(table);
		}

		/// <summary>
		/// The default must be a record whose contents match the table's according to
		/// AreComplexContentsEqual, and that record is then returned as the result.
		/// </summary>
		public override ValueTask<IValue> LastOrDefault(IValue table, IValue defaultValue)
		{
			var contents		= ExpectTable(table);
			var defaultRecord	= ExpectRecord(defaultValue);

			if(!WorkflowVariable.AreComplexContentsEqual(contents, defaultRecord))
				throw new Exception("LastOrDefault(): The default value does not match the row type of the input table");

			return defaultRecord.ToIValue().AsValueTask();
		}

		/// <summary>
		/// Checks the optional predicate the same way Filter does, then returns the table's row
		/// variable as the result type; without an expression only the table check runs.
		/// </summary>
		public override async ValueTask<IValue> First(IValue value, CompiledExpression expression = null)
		{
			var rs	= ExpectTable(value);
			
			if(expression != null)
			{
				if(!(((await expression.Evaluate(CreateScope(ExpectTable(value)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
					throw new Exception("The given expression does not return the right value type");
			}

			return new WorkflowVariableValue(rs.ToRowVariable());
		}

		public override ValueTask<IValue> FirstOrEmpty(IValue table)
		{
			return First(table);
		}

		/// <summary>
		/// Mirrors LastOrDefault: the default record is both checked against the table and
		/// returned.
		/// </summary>
		public override ValueTask<IValue> FirstOrDefault(IValue table, IValue defaultValue)
		{
			var contents		= ExpectTable(table);
			var defaultRecord	= ExpectRecord(defaultValue);
			
			if(!WorkflowVariable.AreComplexContentsEqual(contents, defaultRecord))
				throw new Exception("FirstOrDefault(): The default value does not match the row type of the input table");
			
			return defaultRecord.ToIValue().AsValueTask();
		}

		/// <summary>
		/// Any and Count need a table, check the optional predicate as First does, and return
		/// simpleValue. For a non-table input the first ExpectTable call throws before any
		/// evaluation.
		/// </summary>
		public override async ValueTask<IValue> Any(IValue value, CompiledExpression expression = null)
		{
			ExpectTable(value);

			if(expression != null)
			{
				if(!(((await expression.Evaluate(CreateScope(ExpectTable(value)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
					throw new Exception("The given expression does not return the right value type");
			}
			
			return simpleValue;
		}

		public override async ValueTask<IValue> Count(IValue value, CompiledExpression expression = null)
		{
			ExpectTable(value);

			if(expression != null)
			{
				if(!(((await expression.Evaluate(CreateScope(ExpectTable(value)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
					throw new Exception("The given expression does not return the right value type");
			}
			
			return simpleValue;
		}

		/// <summary>
		/// Unlike Any, the predicate here has no null default and is evaluated unconditionally.
		/// </summary>
		public override async ValueTask<IValue> All(IValue value, CompiledExpression expression)
		{
			if(!(((await expression.Evaluate(CreateScope(ExpectTable(value)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
				throw new Exception("The given expression does not return the right value type");
			
			return simpleValue;
		}

		/// <summary>
		/// Sum and Join accept only a TupleVariable, such as a table column; a table or simple
		/// value throws with a message naming the function.
		/// </summary>
		public override ValueTask<IValue> Sum(IValue value)
		{
			if(!((value as WorkflowVariableValue).Variable is TupleVariable))
				throw new Exception("The input to the Sum function must be a tuple (e.g. a table column)");

			return simpleValue.AsIValue().AsValueTask();
		}

		public override ValueTask<IValue> Join(IValue value, IValue separatorString)
		{
			if(!((value as WorkflowVariableValue).Variable is TupleVariable))
				throw new Exception("The input to the Join function must be a tuple (e.g. a table column)");
			
			// Join additionally needs a simple separator.
			if(!((separatorString as WorkflowVariableValue).Variable is SimpleVariable))
				throw new Exception("The argument has the wrong type");
			
			return simpleValue.AsIValue().AsValueTask();
		}

		/// <summary>
		/// Skip and Take keep the row type: after checking that count is simple, they return the
		/// same TableVariable wrapped in a new value.
		/// </summary>
		public override IValue Skip(IValue dataSet, IValue count)
		{
			var contents = ExpectTable(dataSet);

			ThrowIfNotSimple(count);

			return new WorkflowVariableValue(contents);
		}

		public override IValue Take(IValue dataSet, IValue count)
		{
			var contents = ExpectTable(dataSet);

			ThrowIfNotSimple(count);

			return new WorkflowVariableValue(contents);
		}

		/// <summary>
		/// Requires a table and returns it wrapped again, without any evaluation.
		/// </summary>
		public override ValueTask<IValue> Eval(IValue dataSet)
		{
			return new WorkflowVariableValue(ExpectTable(dataSet)).AsIValue().AsValueTask();
		}

		/// <summary>
		/// Checks the removal predicate in the row scope as Filter does, and returns the table.
		/// </summary>
		public override async ValueTask<IValue> Remove(IValue dataSet, CompiledExpression expression)
		{
			if(!(((await expression.Evaluate(CreateScope(ExpectTable(dataSet)), adapter)) as WorkflowVariableValue).Variable is SimpleVariable))
				throw new Exception("The given expression does not return the right value type");

			return new WorkflowVariableValue(ExpectTable(dataSet));
		}

		/// <summary>
		/// This overload needs a RecordVariable as its second argument, and a null rec throws
		/// before the field check.
		/// </summary>
		public override ValueTask<IValue> Remove(IValue dataSet, IValue record)
		{
			TableVariable		dataset = ExpectTable(dataSet);
			RecordVariable		rec		=
				(record as WorkflowVariableValue)
					.IfNotNull(r => r as WorkflowVariableValue)
					.IfNotNull(v => v.Variable as RecordVariable);

			if(rec == null)
				throw new Exception("The second parameter to the Remove function must be a record");

			// Passes when any table field name is also a record key. For table fields id and name,
			// a record with id passes and a record with only x throws.
			if(!dataset.Members.Keys.Any(f => rec.Members.ContainsKey(f)))
				throw new Exception("The record to remove must have at least one field in common with the table from which to remove");

			return new WorkflowVariableValue(dataset).AsIValue().AsValueTask();
		}

		public override IValue IsNull(IValue a, IValue b)
		{
			ThrowIfNotSimple(a);
			ThrowIfNotSimple(b);
			
			return simpleValue;
		}

		/// <summary>
		/// The Fill functions return a clone of the prototype table, so the result has the
		/// prototype's columns; the data and path arguments are only checked to be simple. XmlFill
		/// and CsvFill do the same.
		/// </summary>
		public override IValue JsonFill(IValue prototypeTable, IValue jsonData, IValue jsonPath)
		{
			TableVariable prototype = ExpectTable(prototypeTable);

			ThrowIfNotSimple(jsonData);
			ThrowIfNotSimple(jsonPath);
			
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
			TableVariable prototype = ExpectTable(prototypeTable);

			ThrowIfNotSimple(xmlData);
			ThrowIfNotSimple(xpath);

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

			return new WorkflowVariableValue(prototype.CloneVariable());
		}

		public override IValue EncodeText(IValue text, IValue encoding)
		{
			ThrowIfNotSimple(text);
			ThrowIfNotSimple(encoding);

			return simpleValue;
		}

		public override ValueTask<IValue> DecodeText(IValue data, IValue encoding)
		{
			ThrowIfNotSimple(data);
			ThrowIfNotSimple(encoding);

			return simpleValue.AsIValue().AsValueTask();
		}

		public override ValueTask<IValue> Base64Encode(IValue data, IValue encoding)
		{
			ThrowIfNotSimple(data);

			if(encoding != null)
				ThrowIfNotSimple(encoding);

			return simpleValue.AsIValue().AsValueTask();
		}

		public override IValue Base64DecodeText(IValue data, IValue encoding)
		{
			ThrowIfNotSimple(data);

			if(encoding != null)
				ThrowIfNotSimple(encoding);

			return simpleValue;
		}

		/// <summary>
		/// Range gives a TupleVariable named "_", the kind that Sum and Join accept.
		/// </summary>
		public override IValue Range(IValue from, IValue count)
		{
			ThrowIfNotSimple(from);
			ThrowIfNotSimple(count);
			
			return new WorkflowVariableValue(new TupleVariable("_"));
		}

		public override IValue Rgb(IValue red, IValue green, IValue blue)
		{
			ThrowIfNotSimple(red);
			ThrowIfNotSimple(green);
			ThrowIfNotSimple(blue);

			return new WorkflowVariableValue(new SimpleVariable("_"));
		}

		/// <summary>
		/// Checks min and max and returns an already completed task, so nothing waits at design
		/// time.
		/// </summary>
		override public Task<IValue> Sleep(IValue min, IValue max)
		{
			ThrowIfNotSimple(min);
			ThrowIfNotSimple(max);
			
			return Task.FromResult(simpleValue as IValue);
		}

		override public IValue ToUTC(IValue value)
		{
			ThrowIfNotSimple(value);
			
			return simpleValue;
		}

		override public IValue ToLocal(IValue value)
		{
			ThrowIfNotSimple(value);

			return simpleValue;
		}

		/// <summary>
		/// Arguments alternate condition, value, condition, value, and the last one is the default.
		/// All of them are evaluated in the held scope, not in a row scope.
		/// </summary>
		override public async ValueTask<IValue> Decide(IEnumerable<CompiledExpression> expressions)
		{
			List<WorkflowVariableValue>		arguments		=
				(await expressions.SelectAsyncValue(expr => expr.Evaluate(scope, adapter)))
					.Cast<WorkflowVariableValue>()
					.ToList();
			List<WorkflowVariable>			valueResults	;
			
			// Checks the conditions at even indices below Count - 1. For [c0, v1, c2, v3, d4] it
			// checks c0 and c2, and leaves the default d4 unchecked here.
			for(int i = 0; i < arguments.Count - 1; i+=2)
			{
				if(!(arguments[i].Variable is SimpleVariable))
					throw new Exception("Argument " + i.ToString() + " is not simple");
			}
			
			// Collects the values at odd indices, which are v1 and v3 in that example.
			valueResults	=
				arguments
					.Select((v, i) => new {Index = i, Variable = v.Variable})
					.Where(x => x.Index % 2 == 1)
					.Select(x => x.Variable)
					.ToList();
			
			// The first value sets the type that every other result must share.
			WorkflowVariable	firstReturnValue = valueResults[0];

			// Adds the default d4. With an even count such as [c0, v1, c2, v3], this adds v3 a
			// second time, and v3 compares equal to itself.
			valueResults.Add(arguments[arguments.Count - 1].Variable);

			// Every value and the default must have the same Type as v1. For complex variables,
			// the fields must also match, checked against v1 one by one.
			if(valueResults.Any(v => v.Type != firstReturnValue.Type))
				throw new Exception("All odd-numbered parameters must be of same type");

			if(firstReturnValue is ComplexVariable &&
				valueResults.Cast<ComplexVariable>().Skip(1).Any(v => !WorkflowVariable.AreComplexContentsEqual(firstReturnValue as ComplexVariable, v)))
			{
				throw new Exception("All records returned by the Decide() function must have the same fields");
			}

			// Returns v1's variable as the result type of the whole call.
			return new WorkflowVariableValue(firstReturnValue);
		}

		/// <summary>
		/// Builds an empty table type in one of three ways: from a TypeValue's member list, by
		/// cloning a table under the name "_", or from a record's fields. Anything else, including
		/// a simple variable, gives UndefinedValue without throwing.
		/// </summary>
		public override IValue Empty(IValue typeOrTable)
		{
			if(typeOrTable is TypeValue)
				return new WorkflowVariableValue(new TableVariable("_", (typeOrTable as TypeValue).ComplexContents.Members.Values));
			
			if(typeOrTable is WorkflowVariableValue)
			{
				WorkflowVariable variable = (typeOrTable as WorkflowVariableValue).Variable;
				
				if(variable.IsTable())
					return new WorkflowVariableValue(variable.CloneAndRename("_"));

				if(variable.IsRecord())
					return new WorkflowVariableValue(new TableVariable("_", variable.AsRecord().Members.Values));
			}
			
			return new UndefinedValue();
		}

		/// <summary>
		/// Only a TypeValue yields a record, named "_", with the type's contents; any other
		/// argument gives UndefinedValue.
		/// </summary>
		public override ValueTask<IValue> Default(IValue type)
		{
			TypeValue	typeValue = (type as TypeValue);

			if(typeValue != null)
				return new WorkflowVariableValue(new RecordVariable("_", typeValue.ComplexContents)).AsIValue().AsValueTask();
			
			return new UndefinedValue().AsIValue().AsValueTask();
		}

		/// <summary>
		/// Like the text functions, both URL helpers check for a simple input and return
		/// simpleValue.
		/// </summary>
		public override IValue UrlEncode(IValue input)
		{
			ThrowIfNotSimple(input);
			return simpleValue.AsIValue();
		}

		public override IValue UrlDecode(IValue input)
		{
			ThrowIfNotSimple(input);
			return simpleValue.AsIValue();
		}
	}
}
