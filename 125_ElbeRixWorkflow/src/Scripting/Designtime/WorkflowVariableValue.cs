using System.Collections.Generic;
using System.Linq;
using ElbeRix.Workflow.Variables;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    /// <summary>
    /// The design-time value of an expression: a variable that stands for the kind of value the
    /// expression yields at run time. Operators follow the rules of TrinketValueObject on kinds
    /// instead of values; a combination that has no result at run time gives UndefinedValue.
    /// </summary>
    internal class WorkflowVariableValue : IValue
    {
        public WorkflowVariableValue(WorkflowVariable variable)
        {
            this.Variable = variable;
        }

        public WorkflowVariable Variable { get; private set; }

        public string Alias { get; set; }

        private static IValue Simple()
        {
            return new WorkflowVariableValue(new SimpleVariable("_"));
        }

        /// <summary>
        /// Operators on two simple values give a simple value.
        /// </summary>
        private IValue CombineSimples(IValue other)
        {
            var o = other as WorkflowVariableValue;
            if (Variable is SimpleVariable && o != null && o.Variable is SimpleVariable)
                return Simple();
            return new UndefinedValue();
        }

        public IValue Plus(IValue other) { return CombineSimples(other); }

        public IValue Minus(IValue other) { return CombineSimples(other); }

        public IValue Times(IValue other) { return CombineSimples(other); }

        public IValue Mod(IValue other) { return CombineSimples(other); }

        public IValue Through(IValue other) { return CombineSimples(other); }

        public IValue GreaterThan(IValue other) { return CombineSimples(other); }

        public IValue GreaterThanOrEquals(IValue other) { return CombineSimples(other); }

        public IValue LessThan(IValue other) { return CombineSimples(other); }

        public IValue LessThanOrEquals(IValue other) { return CombineSimples(other); }

        public IValue Equals(IValue other) { return CombineSimples(other); }

        public IValue NotEquals(IValue other) { return CombineSimples(other); }

        public IValue And(IValue other) { return CombineSimples(other); }

        public IValue Or(IValue other) { return CombineSimples(other); }

        /// <summary>
        /// Records and record sets concatenate to a record set with the left operand's fields;
        /// simple values concatenate to text.
        /// </summary>
        public IValue Concat(IValue other)
        {
            var o = other as WorkflowVariableValue;
            if (Variable is ComplexVariable && o != null && o.Variable is ComplexVariable)
                return new WorkflowVariableValue(new RecordSetVariable("_", ((ComplexVariable)Variable).Members.Values.Select(m => m.CloneVariable())));
            return CombineSimples(other);
        }

        public IValue UnaryMinus()
        {
            return Variable is SimpleVariable ? Simple() : new UndefinedValue();
        }

        public IValue Not()
        {
            return Variable is SimpleVariable ? Simple() : new UndefinedValue();
        }

        /// <summary>
        /// A record's field gives that field's variable; a record set's field gives a tuple of the
        /// column's values.
        /// </summary>
        public IValue Dot(string symbol)
        {
            if (Variable is RecordVariable && ((RecordVariable)Variable).Members.ContainsKey(symbol))
                return new WorkflowVariableValue(((RecordVariable)Variable).Members[symbol]);
            if (Variable is RecordSetVariable && ((RecordSetVariable)Variable).Members.ContainsKey(symbol))
                return new WorkflowVariableValue(new TupleVariable("_"));
            return new UndefinedValue();
        }

        public IValue In(IValue other)
        {
            var o = other as WorkflowVariableValue;
            if (Variable is SimpleVariable && o != null && o.Variable is TupleVariable)
                return Simple();
            return new UndefinedValue();
        }

        /// <summary>
        /// Always true, so a condition checked at design time takes its first branch.
        /// </summary>
        public bool IsTruthy
        {
            get { return true; }
        }

        public bool CanBeIterated
        {
            get { return Variable is RecordSetVariable || Variable is SimpleVariable || Variable is TupleVariable; }
        }

        /// <summary>
        /// One element stands for all: a row record for a record set, a simple value otherwise.
        /// </summary>
        public IEnumerable<IValue> Iterate()
        {
            if (Variable is RecordSetVariable)
                yield return new WorkflowVariableValue(((RecordSetVariable)Variable).ToRowVariable());
            else if (CanBeIterated)
                yield return Simple();
        }

        public IValue Call(IEnumerable<IValue> arguments, IFunctionLibrary library, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return new UndefinedValue();
        }
    }
}
