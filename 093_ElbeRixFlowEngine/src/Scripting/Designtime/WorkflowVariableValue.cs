/*
 * Type-checks workflow script expressions at design time by standing in for a workflow variable
 * and answering each operator with a placeholder variable named "_" that has the shape the real
 * result would have. No row or field values are computed. Operators either return that shape or
 * throw a SyntaxException or Exception when operand kinds do not fit. Query operations (filter,
 * map, order, group, join, update, select) evaluate their sub-expressions against row or record
 * scopes built from the wrapped variable, check the result kinds and then build the output table
 * or record structure. Every new wrapper increments the wrapped variable's ReferenceCount.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    /// <summary>
    /// Implements IValue over a WorkflowVariable; its kind (simple, tuple, record, table) decides
    /// which operations succeed and what shape they return.
    /// </summary>
    public class WorkflowVariableValue : IValue
    {
        /// <summary>
        /// Set only by the constructor; all operations read the kind and members of this variable.
        /// </summary>
        public WorkflowVariable Variable { get; private set; }

        /// <summary>
        /// Shared rule for binary operators on simple values: both sides must wrap a
        /// SimpleVariable, and the result is a fresh simple placeholder. A null operand, including
        /// one that was not a WorkflowVariableValue and so became null through the callers' "as"
        /// cast, falls through to the exception.
        /// </summary>
        private static WorkflowVariableValue CombineSimples(WorkflowVariableValue first, WorkflowVariableValue second)
        {
            if (first?.Variable is SimpleVariable)
            {
                if (second?.Variable is SimpleVariable)
                {
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                }
            }
            throw new Exception("Illegal operand");
        }
        /// <summary>
        /// Counts every wrapper made over the variable, including the ones Dot and Iterate create
        /// over existing members.
        /// </summary>
        public WorkflowVariableValue(WorkflowVariable variable)
        {
            this.Variable = variable;
            variable.ReferenceCount++;
        }
        public string Alias { get; set; }
        public ValueTask<IValue> Plus(IValue other) => new ValueTask<IValue>(CombineSimples(this, other as WorkflowVariableValue));
        public IValue Mod(IValue other) => CombineSimples(this, other as WorkflowVariableValue);
        /// <summary>
        /// Concatenating two complex values gives a table; any other pairing is checked as a simple
        /// binary operation.
        /// </summary>
        public ValueTask<IValue> Concat(IValue other)
        {
            if (Variable.IsComplex() && other.IsVariable())
            {
                var alhsComplex = Variable.AsComplex();
                var arhsComplex = other.AsVariable().Variable;
                if (arhsComplex.IsComplex())
                {
                    // Each field of the left value must appear in the right value and match it
                    // under AreVariablesEqual, otherwise the concat is rejected.
                    var complexOther = arhsComplex.AsComplex();

                    // Verify we can combine them

                    if (alhsComplex.Members.Any(pair => !complexOther.Members.ContainsKey(pair.Key) || !WorkflowVariable.AreVariablesEqual(pair.Value, complexOther.Members[pair.Key])))
                    {
                        throw new Exception("Cannot concatenate the two complex values because they do not have the same field names");
                    }
                    // The result table reuses the left operand's ComplexContents, so its columns
                    // are the left value's fields.
                    return new ValueTask<IValue>(new WorkflowVariableValue(new TableVariable("_", alhsComplex.ComplexContents)));
                }
                else
                {
                    // Reached when the left is complex but the right variable is not.
                    throw new Exception("Invalid use of the concat (&) operator");
                }
            }

            // Also reached when the left is complex but the right operand is not a variable, in
            // which case CombineSimples throws.
            return new ValueTask<IValue>(CombineSimples(this, other as WorkflowVariableValue));
        }

        public IValue Minus(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue Times(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue Through(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        /// <summary>
        /// Non-simple operands give UndefinedValue here instead of throwing.
        /// </summary>
        public IValue UnaryMinus()
        {
            if (this.Variable is SimpleVariable) { return new WorkflowVariableValue(new SimpleVariable("_")); }
            return new UndefinedValue();
        }

        /// <summary>
        /// Turns a record into a table whose columns are the record's members. Any other kind gives
        /// UndefinedValue.
        /// </summary>
        public IValue UnaryTimes()
        {
            if (this.Variable is RecordVariable recordVariable)
            {
                return new WorkflowVariableValue(new TableVariable("_", recordVariable.AsRecord().Members.Values));
            }
            return new UndefinedValue();
        }

        public IValue GreaterThan(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue GreaterThanOrEquals(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue LessThan(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue LessThanOrEquals(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        /// <summary>
        /// A record may be compared with nil and yields a simple truth value. Everything else
        /// follows the simple-operand rule.
        /// </summary>
        public IValue Equals(IValue other)
        {
            if (other is NilComparisonValue && Variable.IsRecord()) { return new WorkflowVariableValue(new SimpleVariable("_")); }
            return CombineSimples(this, other as WorkflowVariableValue);
        }

        public IValue NotEquals(IValue other)
        {
            if (other is NilComparisonValue && Variable.IsRecord()) { return new WorkflowVariableValue(new SimpleVariable("_")); }
            return CombineSimples(this, other as WorkflowVariableValue);
        }

        public IValue Like(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue And(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        public IValue Or(IValue other) => CombineSimples(this, other as WorkflowVariableValue);

        /// <summary>
        /// Same rule as UnaryMinus: simple in, simple out, UndefinedValue otherwise.
        /// </summary>
        public IValue Not() => (this.Variable is SimpleVariable) ? new WorkflowVariableValue(new SimpleVariable("_")) : new UndefinedValue();

        /// <summary>
        /// Resolves member access by kind. Records give a field or a record function. Tables give a
        /// column or a table function bound to this value. Simple values give a bound standard
        /// function. Everything else throws.
        /// </summary>
        public ValueTask<IValue> Dot(string symbol)
        {
            if (this.Variable is RecordVariable rec)
            {
                // Wraps the member variable itself rather than a copy, so its ReferenceCount goes
                // up.
                if (rec.Members.ContainsKey(symbol)) { return new ValueTask<IValue>(new WorkflowVariableValue(rec.Members[symbol])); }
                if (rec.ComplexContents.Functions.ContainsFunction(symbol)) { return new ValueTask<IValue>(rec.ComplexContents.Functions.GetFunction(symbol)); }
                throw new SyntaxException($"Field {symbol} is not part of the record");
            }
            else if (this.Variable is TableVariable tbl)
            {
                // A simple column accessed on a whole table becomes a tuple placeholder, standing
                // for that column's values across rows. A non-simple column falls through to the
                // function lookup.
                if (tbl.Members.ContainsKey(symbol) && tbl.Members[symbol] is SimpleVariable) { return new ValueTask<IValue>(new WorkflowVariableValue(new TupleVariable("_"))); }
                // Function names match case-insensitively. The UfcsedFunctionValue pairs the
                // standard function with this value so it can act as the first argument.
                if (Functions.UfcsableFunctionsForTables.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
                {
                    return new ValueTask<IValue>(new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this));
                }
                throw new SyntaxException($"Column {symbol} is not part of the table");
            }
            else if (this.Variable is SimpleVariable && Functions.UfcsableFunctionsForSimpleValues.Any(f => f.Equals(symbol, StringComparison.OrdinalIgnoreCase)))
            {
                return new ValueTask<IValue>(new UfcsedFunctionValue(Functions.GetStandardFunctionValue(symbol), this));
            }
            throw new SyntaxException("Invalid dot operator.");
        }

        /// <summary>
        /// Design-time values never block control flow.
        /// </summary>
        public bool IsTruthy => true;

        /// <summary>
        /// Only records may be tested against nil. The result is a simple truth placeholder.
        /// </summary>
        public IValue IsNil
        {
            get
            {
                if (this.Variable.IsRecord())
                {
                    return new WorkflowVariableValue(new SimpleVariable("_"));
                }
                throw new SyntaxException("Only record variables can be compared with nil.");
            }
        }

        public ValueTask<IValue> In(IValue other)
        {
            if (this.Variable is SimpleVariable)
            {
                // A direct cast, so a right operand that is not a WorkflowVariableValue fails with
                // an InvalidCastException before the tuple check.
                if (((WorkflowVariableValue)other).Variable is TupleVariable)
                {
                    return new ValueTask<IValue>(new WorkflowVariableValue(new SimpleVariable("_")));
                }
                throw new SyntaxException("The right operand of the IN operator must be tuple.");
            }
            throw new SyntaxException("The left operand of the IN operator must be a simple value (string, number, boolean, date).");
        }

        public bool CanBeIterated => this.Variable.IsTable() || this.Variable.IsSimple() || this.Variable.IsTuple();

        /// <summary>
        /// IterateSync is an iterator, so the InvalidOperationException for non-iterable kinds
        /// surfaces only when the sequence is enumerated, not when Iterate returns.
        /// </summary>
        public ValueTask<IEnumerable<IValue>> Iterate()
        {
            return new ValueTask<IEnumerable<IValue>>(IterateSync());
        }
        private IEnumerable<IValue> IterateSync()
        {
            if (this.CanBeIterated)
            {
                if (this.Variable.IsTable())
                {
                    // Design-time iteration yields exactly one representative element: a record
                    // whose members are the table's columns.
                    yield return new WorkflowVariableValue(new RecordVariable("_", this.Variable.AsTable().Members.Values));
                    yield break;
                }
                else if (this.Variable.IsSimple() || this.Variable.IsTuple())
                {
                    // Simple and tuple values iterate as one simple element.
                    yield return new WorkflowVariableValue(new SimpleVariable("_"));
                    yield break;
                }
            }
            throw new InvalidOperationException("This variable type cannot be iterated.");
        }

        public ValueTask<IValue> Call(IEnumerable<IValue> arguments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            throw new SyntaxException("Value cannot be used as a function.");
        }

        /// <summary>
        /// Checks that the filter predicate, evaluated per row, returns a simple value. The table's
        /// shape is unchanged by filtering.
        /// </summary>
        public async ValueTask<IValue> Filter(ICanBeEvaluated evaluator, string aliasOrNull, IExpressionScope scope, bool exclude)
        {
            if (!this.Variable.IsTable()) { throw new SyntaxException("Only table variables can be filtered."); }

            var adapter = WorkflowVariableLiteralAdapter.Instance;

            var assignable = this.Variable.AsTable();

            // The alias, when given, lets the predicate name the row explicitly as well as using
            // bare column names.
            var localScope = new TableVariableRowScope(assignable, scope, aliasOrNull);

            var eval = (await evaluator.Evaluate(localScope, adapter)).Cast<WorkflowVariableValue>();
            if (!(eval.Variable is SimpleVariable)) { throw new SyntaxException("Filter expression must return a truth value."); }

            // A clone keeps the result's column structure separate from the source table.
            return new WorkflowVariableValue(this.Variable.CloneVariable());
        }

        /// <summary>
        /// The mapping expression is evaluated once against a record scope or a table-row scope and
        /// must produce a record.
        /// </summary>
        public async ValueTask<IValue> Map(ICanBeEvaluated evaluator, IExpressionScope scope)
        {
            if (!this.Variable.IsTable() && !this.Variable.IsRecord()) { throw new Exception("Only tables and records can be used with the MAP keyword."); }

            var adapter = WorkflowVariableLiteralAdapter.Instance;

            IDesigntimeExpressionScope localScope = null;
            if (this.Variable is RecordVariable) { localScope = new RecordVariableScope(this.Variable.AsRecord(), scope); }
            else { localScope = new TableVariableRowScope(this.Variable.AsTable(), scope); }

            var eval = (await evaluator.Evaluate(localScope, adapter)).AsVariable();

            if (!eval.Variable.IsRecord()) { throw new SyntaxException("The mapping expression does not return a record."); }

            // Mapping a record yields the mapped record itself. Mapping a table yields a table
            // whose columns are that record's members.
            if (this.Variable is RecordVariable) { return eval; }
            else { return new TableVariable("_", eval.Variable.AsRecord().Members.Values).ToIValue(); }
        }

        /// <summary>
        /// The order-by clauses are checked for simple results only. The returned clone has the
        /// same columns.
        /// </summary>
        public async ValueTask<IValue> OrderBy(IEnumerable<IOrderByClause> clauses, ILiteralAdapter adapter)
        {
            var assignable = this.Variable;

            if (assignable is TableVariable tableVariable)
            {
                // The scope is built with no parent scope and no alias.
                var localScope = new TableVariableRowScope(tableVariable, null, null);

                // We do this just to do some type checking. We don't structurally change the table at all.
                foreach (var clausePair in clauses)
                {
                    var eval = (await (clausePair.Evaluator).Evaluate(localScope, adapter)).Cast<WorkflowVariableValue>();
                    if (!(eval.Variable is SimpleVariable)) { throw new SyntaxException("Order by expression must return a simple value."); }
                }
                return new WorkflowVariableValue(tableVariable.CloneVariable());
            }
            else
            {
                throw new SyntaxException("Only table variables can be ordered.");
            }
        }

        /// <summary>
        /// Produces a table with one simple column per grouping key, plus one nested table column
        /// for each remaining source column.
        /// </summary>
        public async ValueTask<IValue> GroupBy(IEnumerable<GroupByKey> clauses, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (!this.Variable.IsTable()) { throw new SyntaxException("The group by can only be used with table variables."); }

            var table = this.Variable.AsTable();
            TableVariableRowScope tableScope = new TableVariableRowScope(table, scope);
            // Filled as a side effect while the keys sequence is enumerated.
            HashSet<string> keyNames = new HashSet<string>();

            // e.g. for (BY expression AS alias), the alias becomes a simple value column in the resulting expression.
            IAsyncEnumerable<WorkflowVariable> keys = clauses.ToAsyncEnumerable().SelectAwait(async (s) =>
            {
                // Each key expression is evaluated against a row scope and must give a simple
                // value. The key column is named after its alias.
                var eval = await s.Source.Evaluate(tableScope, adapter);
                if (!(eval.Cast<WorkflowVariableValue>().Variable is SimpleVariable)) { throw new SyntaxException("Only simple values can be grouped on"); }

                keyNames.Add(s.Alias);
                return eval.AsVariable().Variable.CloneAndRename(s.Alias);
            });

            // Then we create a new column for each column originally in the table variable; each column will
            // contain a table with one column "value" that contains all the values for this column in the group.
            IAsyncEnumerable<TableVariable> values = table.Members.Where(x => !keyNames.Contains(x.Key)).ToAsyncEnumerable().SelectAwait(async (x) =>
            {
                // keyNames is read by the Where above when this sequence is enumerated.
                // Concatenating keys before values enumerates all keys first, so columns named
                // like a key alias are dropped. Example: columns Region and Amount grouped by
                // Region AS Region give Region (simple) and Amount (table with one column
                // "value"). Grouped AS R, they give R, Region and Amount.
                string alias = x.Key;
                // Each nested table holds a single column renamed "value", cloned from the source
                // column.
                var tableComplex = await DirectComplexContents.Create(
                        table.Members[x.Key].CloneAndRename("value").Yield().ToAsyncEnumerable());
                return new TableVariable(alias, tableComplex);
            });

            // Then we create the resulting table here with all the column groups.
            var complex = await DirectComplexContents.Create(keys.Concat(values));

            return new TableVariable("_", complex).ToIValue();
        }

        /// <summary>
        /// Checks an inner join of two tables and builds the output column set: all left columns,
        /// then the right columns that are not join keys, renamed where their names clash.
        /// </summary>
        public async ValueTask<IValue> Join(string alias, IValue other, string otherAlias, IEnumerable<JoinOnClause> clauses, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (!this.Variable.IsTable()) { throw new SyntaxException("The inner join can only be used with table variables."); }
            if (!other.IsVariable() || !other.AsVariable().Variable.IsTable()) { throw new SyntaxException("The inner join can only be used with table variables."); }

            var table = this.Variable.AsTable();
            var otherTable = other.AsVariable().Variable.AsTable();


            // Splits each ON clause into its left-table and right-table expression so each can be
            // checked against the correct row scope.
            var (leftClauses, rightClauses) = SortClauses(alias, table, otherTable, otherAlias, clauses);

            var leftScope = new TableVariableRowScope(table, scope, alias);

            foreach (var clause in leftClauses)
            {
                // Each side of every condition must evaluate to a simple value in its own table's
                // scope.
                var eval = (await clause.Evaluate(leftScope, adapter)).Cast<WorkflowVariableValue>().Variable;
                if (!(eval is SimpleVariable)) { throw new SyntaxException($"Only simple values can be used in a join condition"); }
            }

            var rightScope = new TableVariableRowScope(otherTable, scope, otherAlias);

            foreach (var clause in rightClauses)
            {
                var eval = (await clause.Evaluate(rightScope, adapter)).Cast<WorkflowVariableValue>().Variable;
                if (!(eval is SimpleVariable)) { throw new SyntaxException($"Only simple values can be used in a join condition"); }
            }

            // rightNames names the right-side columns used in the conditions. For "b.Id" with
            // otherAlias b it is Id from the accessor; for a bare "Id" it is the first symbol.
            HashSet<string> leftNames = table.FieldNames().ToHashSet();
            // If the first symbol is the non-null otherAlias, the name is taken from the first
            // DotAccessorNode child (alias.column); otherwise the first symbol is the column name.
            // Right-side join columns named here are left out of the output.
            HashSet<string> rightNames = rightClauses.Select(x => otherAlias != null && x.AllSymbols.First() == otherAlias ? x.ChildNodes.OfType<DotAccessorNode>().First().MemberName : x.AllSymbols.First()).ToHashSet();

            // Maps the output name of each kept right column to its source column name.
            Dictionary<string, string> rightColumnNames = new Dictionary<string, string>();
            foreach (var fieldName in otherTable.FieldNames().Where(x => !rightNames.Contains(x)))
            {
                string candidateName = fieldName;
                // Leading underscores are added until the name clashes with neither a left column
                // nor an earlier right column. Example: left has Id and Name, right has Id, Name
                // and Price, joined on a.Id = b.Id: Id is dropped, Name becomes _Name, Price
                // stays.
                while (rightColumnNames.ContainsKey(candidateName) || leftNames.Contains(candidateName))
                {
                    candidateName = "_" + candidateName;
                }
                rightColumnNames.Add(candidateName, fieldName);
            }

            // Only renamed columns are cloned. Unrenamed right columns and all left columns are
            // the source member variables.
            var rightFieldVars = rightColumnNames.Select(x => x.Key == x.Value ? otherTable.Members[x.Value] : otherTable.Members[x.Value].CloneAndRename(x.Key));
            var allVars = table.FieldNames().Select(x => table.Members[x]).Concat(rightFieldVars);

            return new TableVariable("_", new DirectComplexContents(allVars)).ToIValue();
        }

        /// <summary>
        /// Returns the clause sides as (left-table expressions, right-table expressions), in clause
        /// order.
        /// </summary>
        private static (List<ExpressionNode> first, List<ExpressionNode> second) SortClauses(string alias, TableVariable table, TableVariable otherTable, string otherAlias, IEnumerable<JoinOnClause> clauses)
        {
            var first = new List<ExpressionNode>();
            var second = new List<ExpressionNode>();

            var leftFields = table.FieldNames().ToHashSet();
            var rightFields = otherTable.FieldNames().ToHashSet();

            foreach (var clause in clauses)
            {
                // A clause keeps its written order when every symbol of its left node is a left
                // column or the left alias. If the right node also fits the left table and the
                // left node fits the right table, the clause throws as ambiguous. Example with
                // aliases a and b: "Id = b.Id" keeps its order because b is not a left symbol,
                // while "Id = Id" with Id in both tables throws.
                var leftSymbols = clause.Left.AllSymbols;
                var rightSymbols = clause.Right.AllSymbols;

                // the symbols of the left node are in the left table--first definite
                if (leftSymbols.All(x => leftFields.Contains(x) || (alias != null && alias == x)))
                {
                    // if not definite, check the second
                    if (rightSymbols.All(x => leftFields.Contains(x) || (alias != null && alias == x)))
                    {
                        // if both are left, check the right
                        if (leftSymbols.All(x => rightFields.Contains(x) || (otherAlias != null && otherAlias == x)))
                        {
                            // error that both fields exist in both--better disambiguate
                            throw new Exception("The join condition has ambiguous identifiers; use an alias to resolve.");
                        }
                    }

                    // Keep the written order whenever the left node fits the left table; the two
                    // nodes are swapped only when it does not.
                    first.Add(clause.Left);
                    second.Add(clause.Right);
                }
                else
                {
                    // the top node is ambiguous--just go with the one we should and move on
                    first.Add(clause.Right);
                    // Here the right node is taken as the left-table side without checking that
                    // its symbols fit the left table.
                    second.Add(clause.Left);
                }
            }

            return (first, second);
        }

        /// <summary>
        /// Checks UPDATE reassignments on a table or record and returns the same kind with the
        /// merged member set. New members are allowed only when every reassignment adds them.
        /// </summary>
        public async ValueTask<IValue> Update(IEnumerable<IRecordReassignment> reassignments, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (this.Variable.IsTable() || this.Variable.IsRecord())
            {
                var structure = this.Variable.AsComplex();

                // Works on a cloned copy of the members so that added fields do not touch the
                // source structure.
                Dictionary<string, WorkflowVariable> members = structure.CloneVariable().AsComplex().Members.ToDictionary(p => p.Key, p => p.Value);
                IExpressionScope localScope;

                if (this.Variable.IsTable()) { localScope = new TableVariableRowScope(this.Variable.AsTable(), scope, null); }
                else { localScope = new RecordVariableScope(this.Variable.AsRecord(), scope); }

                // VALIDATION:
                // Validate that all fields updated under all conditions are also already in the record

                var difference = reassignments.SelectMany(r => r.UpdatedFields).Distinct().Except(structure.Members.Keys).Where(f => !reassignments.All(r => r.UpdatedFields.Contains(f)));
                // The query gives fields updated somewhere, not already present and not updated by
                // every reassignment. Example: with existing field A, one branch setting B and
                // another setting only A makes B fail.
                if (difference.Any())
                {
                    throw new SyntaxException($"The members '{(string.Join(", ", difference.ToArray()))}' must be added under all conditions.");
                }

                foreach (var ass in reassignments)
                {
                    // Each delta expression is evaluated in the row or record scope and read as a
                    // record of changed members.
                    var evaluated = (await ass.DeltaExpression.Evaluate(localScope, adapter)).Cast<WorkflowVariableValue>();

                    var assignable = evaluated.Variable.AsRecord();

                    foreach (var memberKey in assignable.Members.Keys)
                    {
                        if (!members.ContainsKey(memberKey))
                        {
                            // A newly added member is then compared with itself in the check
                            // below. Only existing members can fail the type check.
                            members.Add(memberKey, assignable.Members[memberKey]);
                        }

                        // otherwise, valid that the types are the same, otherwise, raise an error.
                        if (!WorkflowVariable.AreVariableTypesEqual(assignable.Members[memberKey], members[memberKey])) { throw new SyntaxException($"The member {memberKey} is updated with a new type or structure."); }
                    }

                    // Applies only to records. Checked after the delta has been evaluated and
                    // merged.
                    if (ass.WhereExpressionOrNull != null && this.Variable.IsRecord())
                    {
                        throw new SyntaxException("Update statements cannot use a where clause when updating records.");
                    }

                    // For tables the where clause is only checked for a simple result. It does not
                    // affect the output shape.
                    if (ass.WhereExpressionOrNull != null)
                    {
                        var evaluatedSimple = (await ass.WhereExpressionOrNull.Evaluate(localScope, adapter)).Cast<WorkflowVariableValue>().Variable;
                        if (!evaluatedSimple.IsSimple()) { throw new SyntaxException("Where expression must return a simple value."); }
                    }
                }

                // Output kind follows the input kind. Member order is that of the dictionary.
                if (this.Variable.IsTable()) { return new WorkflowVariableValue(new TableVariable("_", members.Values)); }
                else { return new WorkflowVariableValue(new RecordVariable("_", members.Values)); }
            }
            else
            {
                throw new SyntaxException("Only tables and records and be updated.");
            }
        }

        /// <summary>
        /// Must agree with CreateScope, which accepts exactly records and tables.
        /// </summary>
        public bool CanCreateScope => this.Variable.IsRecord() || this.Variable.IsTable();

        /// <summary>
        /// Records expose their fields directly. Tables expose the columns of a single row.
        /// </summary>
        public IExpressionScope CreateScope(IExpressionScope parent)
        {
            if (this.Variable.IsRecord()) { return new RecordVariableScope(this.Variable.AsRecord(), parent); }
            if (this.Variable.IsTable()) { return new TableVariableRowScope(this.Variable.AsTable(), parent); }
            throw new SyntaxException("Only record and table values can be used as scopes.");
        }

        public IValue Specialize(IEnumerable<TypeValue> typeValues) => throw new SyntaxException("Cannot specialize a variable.");

        /// <summary>
        /// Builds a table from the selections, each evaluated per row and renamed to its alias.
        /// With a wildcard, it then appends the source columns not shadowed by any alias.
        /// </summary>
        public async ValueTask<IValue> Select(IReadOnlyList<Selection> selections, bool distinct, bool wildcard, IExpressionScope scope, ILiteralAdapter adapter)
        {
            if (!this.Variable.IsTable()) { throw new SyntaxException("The select clause can only be used with table variables."); }

            var table = this.Variable.AsTable();
            var tableScope = new TableVariableRowScope(table, scope);

            // Lazy: selections are evaluated only when DirectComplexContents.Create enumerates the
            // sequence.
            IAsyncEnumerable<WorkflowVariable> members = selections.ToAsyncEnumerable().SelectAwait(async (s) => (await s.Source.Evaluate(tableScope, adapter)).AsVariable().Variable.CloneAndRename(s.Alias));

            if (wildcard)
            {
                // Columns are appended uncloned and after all explicit selections. A source column
                // whose name equals a selection alias is left out, so the selected value takes its
                // place.
                members = members.Concat(table.ComplexContents.Members
                    .Where(m => selections.All(s => s.Alias != m.Key))
                    .Select(m => m.Value).ToAsyncEnumerable());
            }

            var complex = await DirectComplexContents.Create(members);

            return new TableVariable("_", complex).ToIValue();
        }
    }
}
