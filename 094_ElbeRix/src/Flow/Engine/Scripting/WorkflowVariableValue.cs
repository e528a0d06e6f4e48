/*
 * Type-checks workflow expressions at design time by wrapping a WorkflowVariable and answering
 * each operator with a new WorkflowVariableValue whose variable is named "_" and whose kind
 * (simple, tuple, record or table) describes what the operation would produce. Most binary
 * operators share one rule through CombineSimples, while Concat, Dot, In, Iterate and the
 * query-like methods (Filter, Map, OrderBy, Update) check operand kinds more closely. The
 * query-like methods evaluate their inner expressions against a RecordVariableScope or
 * TableVariableRowScope built over the wrapped variable, so column and member names resolve there.
 * Every construction bumps the wrapped variable's ReferenceCount, and that includes every result
 * value created here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Collections;
using ElbeRix.Flow.Engine.Scripting.Designtime;

namespace ElbeRix.Flow.Engine.Scripting
{
    namespace Designtime
    {
        /// <summary>
        /// Represents a workflow variable that can be used during expression compilation.
        /// </summary>
        public class WorkflowVariableValue : IValue
        {
            /// <summary>
            /// The variable itself.
            /// </summary>
			private readonly WorkflowVariable variable;
			
            private string alias;

            /// <summary>
            /// Creates a new workflow variable value.
            /// </summary>
            /// <param name="variable">the variable to wrap into a value</param>
            public WorkflowVariableValue(WorkflowVariable variable)
            {
                // The count grows once per wrapper, so wrapping the same variable in two values
                // adds two, and every "_" result variable built by the operators below also gets a
                // count of one.
                this.variable = variable;
                this.variable.ReferenceCount++;
			}
			
			/// <summary>
			/// Gets the variable wrapped by this value.
			/// </summary>
			public ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable Variable
			{
				get { return variable; }
			}

            public string Alias
            {
                get { return alias; }
                set { alias = value; }
            }

            /// <summary>
            /// Simples can be combined without type checks.
            /// </summary>
            /// <param name="first">the first operand</param>
            /// <param name="second">the second operand</param>
            /// <returns>the resulting value</returns>
            static WorkflowVariableValue CombineSimples(WorkflowVariableValue first, WorkflowVariableValue second)
            {
                // Succeeds only when both operands wrap SimpleVariable, and the result is always a
                // fresh simple whatever the operator. A record, table or tuple on either side
                // raises a plain Exception rather than a SyntaxException.
                if (first.variable is SimpleVariable && second.variable is SimpleVariable)
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                else
                    throw new Exception("Illegal operand");
            }

            /// <summary>
            /// Plus and the other arithmetic, comparison, Like, And and Or operators all delegate
            /// to CombineSimples, so each of them accepts only two simples and yields a simple.
            /// </summary>
            public IValue Plus(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Mod(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Concat(IValue other)
            {
                // A complex left side is handled separately from simples: both sides must be
                // complex variables, and the result is a table built from the left side's
                // contents.
                if (Variable.IsComplex())
                {
                    ComplexVariable complexLhs = Variable.AsComplex();
                    IMemberMap currentMembers = complexLhs.Members;

                    if (other.IsVariable())
                    {
                        WorkflowVariable rhsVariable = other.AsVariable().Variable;

                        if (rhsVariable.IsComplex())
                        {
                            ComplexVariable complexOther = rhsVariable.AsComplex();
                            // The field check runs one way only: each left field must exist on the
                            // right with an equal variable, while extra right-hand fields are
                            // ignored. For example, left {a,b} with right {a,b,c} passes, but left
                            // {a,b,c} with right {a,b} fails on c.
                            if (complexLhs.Members.Any(pair => !complexOther.Members.ContainsKey(pair.Key) || !WorkflowVariable.AreVariablesEqual(pair.Value, complexOther.Members[pair.Key])))
                                throw new Exception("Cannot concatenate the two complex values because they do not have the same field names");

                            return new WorkflowVariableValue(new TableVariable("_", complexLhs.ComplexContents));
                        }
                    }

                    // Reached when the left side is complex but the right side is not a variable
                    // or is not complex.
                    throw new Exception("Invalid use of the concat (&) operator");
                }

                // The left side is not complex, so the ordinary simple-with-simple rule applies.
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Minus(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Times(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Through(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue UnaryMinus()
            {
                // Unlike CombineSimples, a non-simple operand gives UndefinedValue instead of
                // throwing, which leaves the error to whoever consumes the result.
                if (variable is SimpleVariable)
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                else
                    return new UndefinedValue();
            }

            public IValue UnaryTimes()
            {
                // Unary * turns a record into a table whose columns are the record's members; any
                // other kind gives UndefinedValue.
                if (variable is RecordVariable)
                    return new WorkflowVariableValue(new TableVariable("_", ((RecordVariable)variable).AsRecord().Members.Values));
                else
                    return new UndefinedValue();
            }

            public IValue GreaterThan(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue GreaterThanOrEquals(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue LessThan(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue LessThanOrEquals(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Equals(IValue other)
            {
                // Comparing a record with nil is the one non-simple case allowed, and it yields a
                // simple truth value; otherwise both sides must be simples.
                if (other is NilComparisonValue && Variable.IsRecord())
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                else
                    return CombineSimples(this, other as WorkflowVariableValue);
            }

            /// <summary>
            /// Follows the same rule as Equals: a record compared with nil yields a simple, and
            /// anything else must pass CombineSimples.
            /// </summary>
            public IValue NotEquals(IValue other)
            {
                if (other is NilComparisonValue && Variable.IsRecord())
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                else
                    return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Like(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue And(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Or(IValue other)
            {
                return CombineSimples(this, other as WorkflowVariableValue);
            }

            public IValue Not()
            {
                if (variable is SimpleVariable)
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                else
                    return new UndefinedValue();
            }

            /// <summary>
            /// Resolution order matters. A record first looks up a member, then one of its own
            /// functions. A table first looks for a simple column, then a table UFCS function. A
            /// simple only looks for a simple-value UFCS function. Names of UFCS functions match
            /// case-insensitively, but member and column lookups use the dictionaries' own key
            /// comparison.
            /// </summary>
            public IValue Dot(string symbol)
            {
                if (variable is RecordVariable)
                {
                    RecordVariable rec = variable as RecordVariable;
                    // A member name that matches a function name resolves to the member, because
                    // the member check comes first.
                    if (rec.Members.ContainsKey(symbol))
                        return new WorkflowVariableValue(rec.Members[symbol]);
                    else if (rec.ComplexContents.Functions.ContainsFunction(symbol))
                        return rec.ComplexContents.Functions.GetFunction(symbol);
                    else 
                        throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Field " + symbol + " is not part of the record");
                }
                else if (variable is TableVariable)
                {
                    TableVariable table = variable as TableVariable;
                    // A simple column yields a tuple, meaning the column's values across rows. A
                    // column that is itself complex falls through to the function check and,
                    // failing that, reports it as not part of the table.
                    if (table.Members.ContainsKey(symbol) && table.Members[symbol] is SimpleVariable)
                        return new WorkflowVariableValue(new TupleVariable("_"));
                    else if (Functions.UfcsableFunctionsForTables.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
                        return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
                    else
                        throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Column " + symbol + " is not part of the table");
                }
                else if (variable is SimpleVariable && Functions.UfcsableFunctionsForSimpleValues.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
                    return new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this);
                else
                    throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Invalid dot operator.");
            }

            public bool IsTruthy
            {
                get { return true; }
            }

            public IValue IsNil
            {
                get 
                {
                    // Only records can be compared with nil; reading IsNil on any other kind
                    // throws at compile time.
                    if (Variable.IsRecord())
                        return new WorkflowVariableValue(new SimpleVariable("_"));
                    else
                        throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Only record variables can be compared with nil.");
                }
            }

            public IValue In(IValue other)
            {
                if (variable is SimpleVariable)
                {
                    // The direct cast throws InvalidCastException if the right operand is not a
                    // WorkflowVariableValue, before the tuple check can report a syntax error.
                    if (((WorkflowVariableValue)other).variable is TupleVariable)
                        return new WorkflowVariableValue(new SimpleVariable("_"));
                    else
                        throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("The right operand of the IN operator must be tuple.");
                }
                else
                    throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("The left operand of the IN operator must be a simple value (string, number, boolean, date).");
            }

            public bool CanBeIterated
            {
                get
                {
                    // Must stay in step with Iterate, which yields one element for exactly these
                    // three kinds.
                    return variable.IsTable() || variable.IsSimple() || variable.IsTuple();
                }
            }

            /// <summary>
            /// Yields one element that describes the element type rather than one per row: a record
            /// of the table's columns, or a simple. Being an iterator, the
            /// InvalidOperationException surfaces only when enumeration begins, not when Iterate is
            /// called.
            /// </summary>
            public IEnumerable<IValue> Iterate()
            {
                if (!CanBeIterated)
                    throw new InvalidOperationException("This variable type cannot be iterated.");

                //Tables yield a single record built from their columns.
                if (variable.IsTable())
                    yield return new WorkflowVariableValue(new RecordVariable("_", variable.AsTable().Members.Values));

                //Simples and tuples simply contain a single simple value.
                else if (variable.IsSimple() || variable.IsTuple())
                    yield return new WorkflowVariableValue(new SimpleVariable("_"));
            }

            public IValue Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
            {
                throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Value cannot be used as a function.");
            }

            /// <summary>
            /// The filter expression is evaluated once against a row scope, so the alias and
            /// columns resolve as they would for one row. The result must be simple, and a filtered
            /// table keeps its shape, so a clone of the table is returned.
            /// </summary>
            public IValue Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
            {
                if (variable.IsTable())
                {
                    WorkflowVariableLiteralAdapter adapter = new WorkflowVariableLiteralAdapter();
                    TableVariableRowScope wrappedScope = new TableVariableRowScope(variable.AsTable(), scope, aliasOrNull);
                    var result = evaluator.Evaluate(wrappedScope, adapter);

                    if (result.Cast<WorkflowVariableValue>().Variable is SimpleVariable)
                        return new WorkflowVariableValue(variable.CloneVariable());
                    else
                        throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Filter expression must return a truth value.");
                }
                else
                    throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Only table variables can be filtered.");
            }

            /// <summary>
            /// Records map member by member, while tables map row by row. In both cases the mapping
            /// expression must produce a record.
            /// </summary>
            public IValue Map(ICanBeEvaluated evaluator, IExpressionScope scope)
            {
                if (!Variable.IsTable() && !Variable.IsRecord())
                    throw new Exception("Only tables and records can be used with the MAP keyword.");

                //We need to create the right scope, first. If this is a record, we can simply map to the members.
                //If this is a table, the values will be counted as rows.
                IDesigntimeExpressionScope selfScope = null;

                if (Variable is RecordVariable)
                    selfScope = new RecordVariableScope((Variable as RecordVariable).AsRecord(), scope);
                else
                    selfScope = new TableVariableRowScope(Variable.AsTable(), scope);

                //Now we can evaluate it.
                WorkflowVariableValue val = evaluator.Evaluate(selfScope, new WorkflowVariableLiteralAdapter()).AsVariable();

                // Without a record result no column set exists for the table case, so any other
                // kind is rejected.
                if (!val.Variable.IsRecord())
                    throw new SyntaxException("The mapping expression does not return a record.");

                //Map the result depending on whether Variable is a record or a table.
                //If it's a record, Variable gets the result. If it's a table, a new table gets the result.
                if (Variable is RecordVariable)
                    return val;
                else
                    return new TableVariable("_", val.Variable.AsRecord().Members.Values).ToIValue();
            }

            /// <summary>
            /// Each clause is checked against a row scope built with no parent scope and no alias.
            /// Ordering does not change the table's shape, so a clone is returned.
            /// </summary>
            public IValue OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
            {
                if (variable is TableVariable)
                {
                    TableVariableRowScope wrappedScope = new TableVariableRowScope(variable as TableVariable, null, null);
                    foreach(var clause in clauses)
                    {
                        //LINQs OrderBy clause can only contain one expression, so we evaluate it here just
                        //to make sure it is a valid expression that can be used for ordering.
                        //No need to store the result.

                        IValue result = clause.Evaluator.Evaluate(wrappedScope, adapter);
                        if(!(result.Cast<WorkflowVariableValue>().Variable is SimpleVariable))
                            throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Order by expression must return a simple value.");
                    }

                    return new WorkflowVariableValue(variable.CloneVariable());
                }
                else
                    throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Only table variables can be ordered.");
            }

            /// <summary>
            /// Builds the resulting column or member set. It starts from a clone of the current
            /// members, adds any fields introduced by the delta records, and rejects any field
            /// whose type would change.
            /// </summary>
            public IValue Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
            {
                IValue result;
                if (Variable.IsTable() || Variable.IsRecord())
                {
                    ComplexVariable var = Variable.AsComplex();
                    IExpressionScope evaluationScope = null;
                    
                    //Because we're doing "best effort" type checking in the designer, this will currently mean that the members of the type
                    //might not match at the end, so we need to check the count MOST IMPORTANTLY because otherwise the code might fail fast.

                    Dictionary<string, WorkflowVariable> members = var.CloneVariable().AsComplex().Members.ToDictionary(p => p.Key, p => p.Value);

                    if (Variable.IsTable())
                        evaluationScope = new TableVariableRowScope(Variable.AsTable(), scope, null);
                    else
                        evaluationScope = new RecordVariableScope(Variable.AsRecord(), scope);

                    // Finds fields that some reassignment introduces but that are not existing
                    // members. Example: members {a}, one reassignment sets {a,b} and another sets
                    // {a}. Here b is new and missing from the second reassignment, so it is
                    // reported, because rows updated only by the second would lack b.
                    var reassignmentMembers = reassignments.SelectMany(r => r.UpdatedFields).Distinct().Except(var.Members.Keys);
                    var union = reassignmentMembers.Where(f => reassignments.Any(r => !r.UpdatedFields.Contains(f)));
                    if (union.Any())
                    {
                        throw new SyntaxException(string.Format("The members '{0}' must be added under all conditions.", String.Join(", ", union.ToArray())));
                    }

                    // Each delta expression must evaluate to a record, and its members are merged
                    // by name into members.
                    foreach (var reassignment in reassignments)
                    {
                        var reassignedRecord = reassignment.DeltaExpression.Evaluate(evaluationScope, adapter).Cast<WorkflowVariableValue>().Variable.AsRecord();
                        foreach (var reassignedKey in reassignedRecord.Members.Keys)
                        {
                            // A newly added field is compared with itself just below, so the type
                            // check only really applies to fields that already existed or were
                            // added by an earlier reassignment.
                            if (!members.ContainsKey(reassignedKey))
                                members.Add(reassignedKey, reassignedRecord.Members[reassignedKey]);

                            if (!WorkflowVariable.AreVariableTypesEqual(reassignedRecord.Members[reassignedKey], members[reassignedKey]))
                                throw new SyntaxException(String.Format("The member {0} is updated with a new type or structure.", reassignedKey));
                        }

                        // A where clause needs rows to select, so it is accepted only for tables.
                        // It must evaluate to a simple against the same row scope.
                        if (reassignment.WhereExpressionOrNull != null && Variable.IsRecord())
                           throw new SyntaxException("Update statements cannot use a where clause when updating records.");

                        if (reassignment.WhereExpressionOrNull != null)
                        {
                            var whereResult = reassignment.WhereExpressionOrNull.Evaluate(evaluationScope, adapter);
                            if (!whereResult.Cast<WorkflowVariableValue>().Variable.IsSimple())
                                throw new SyntaxException("Where expression must return a simple value.");
                        }
                    }

					// The result keeps the original kind but carries the merged member set,
					// including any added fields.
					if (Variable.IsTable())
						result = new WorkflowVariableValue(new TableVariable("_", members.Values));
					else
						result = new WorkflowVariableValue(new RecordVariable("_", members.Values));
                }
                else
                    throw new SyntaxException("Only tables and records and be updated.");

                return result;
            }

            public bool CanCreateScope
            {
                get
                {
                        // Must agree with CreateScope, which accepts exactly these two kinds.
                        return (Variable.IsRecord() || Variable.IsTable());
                }
            }

            public IExpressionScope CreateScope(IExpressionScope parent)
            {
                // A record exposes its members as variables, while a table exposes one row's
                // columns through TableVariableRowScope.
                if (Variable.IsRecord())
                    return new RecordVariableScope(Variable.AsRecord(), parent);
                else if (Variable.IsTable())
                    return new TableVariableRowScope(Variable.AsTable(), parent);
                else
                    throw new ElbeRix.Flow.Engine.Scripting.Compilation.SyntaxException("Only record and table values can be used as scopes.");
            }

            /// <summary>
            /// Variables cannot take type arguments, so specialization always fails with a
            /// SyntaxException.
            /// </summary>
            public IValue Specialize(IEnumerable<TypeValue> typeValues)
            {
                throw new SyntaxException("Cannot specialize a variable.");
            }
        }
    }
}
