using System.Collections.Generic;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents the structure of a <see cref="DerivedComplexContents"/> object, by describing its members along with their types
    /// and function definitions.
    /// </summary>
    /// <remarks>At the moment functions of the type are not included in the definition because there are no functions</remarks>
    public class TypeComplexContents : IComplexContents
    {
        /// <summary>
        /// Holds a member variable together with its optional default value expression.
        /// </summary>
        internal class Part
        {
            public WorkflowVariable Variable { get; set; }
            public ICanBeEvaluated DefaultValueEvaluatorOrNull { get; set; }
        }
        private readonly TypeComplexContentMembers _memberMap;
        /// <summary>
        /// Keyed by the variable's name; adding a second member with the same name throws.
        /// </summary>
        private readonly Dictionary<string, Part> _parts = new Dictionary<string, Part>();

        public TypeComplexContents()
        {
            // The member view is created once and reads this object's parts live.
            _memberMap = new TypeComplexContentMembers(this);
        }

        /// <summary>
        /// Adds a member to this type.
        /// </summary>
        public void Add(WorkflowVariable variable, ICanBeEvaluated defaultValueEvaluatorOrNull)
        {
            Add(new Part { Variable = variable, DefaultValueEvaluatorOrNull = defaultValueEvaluatorOrNull });
        }

        internal IDictionary<string, Part> Parts { get { return _parts; } }

        void Add(Part member)
        {
            // The key is taken from the variable's name at insertion time.
            _parts.Add(member.Variable.Name, member);
        }

        /// <summary>
        /// Gets the members defined in this type contents.
        /// </summary>
        public IMemberMap Members { get { return _memberMap; } }

        /// <summary>
        /// Gets the functions defined in this type contents. This always returns <see cref="EmptyFunctionMap.Instance"/> because functions are not supported.
        /// </summary>
        public IFunctionMap Functions { get { return EmptyFunctionMap.Instance; } }

        public IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
        {
            // Callers must first check HasDefaultValue; for a member with no default, the
            // evaluator is null.
            return _parts[member].DefaultValueEvaluatorOrNull.Evaluate(scope, adapter);
        }

        public bool HasDefaultValue(string member)
        {
            // Throws KeyNotFoundException for an unknown member rather than returning false.
            return _parts[member].DefaultValueEvaluatorOrNull != null;
        }
    }
}
