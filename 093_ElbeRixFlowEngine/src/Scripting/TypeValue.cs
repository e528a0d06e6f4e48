/*
 * Represents a script type as a value: a name plus IComplexContents, optionally with generic
 * parameter names that Specialize binds to concrete TypeValues. Specializing builds a new,
 * non-generic TypeValue whose contents are specialized with the name-to-type map and which keeps
 * that map as its substitution scope. CreateSubstitutionScope then layers the map over an
 * expression scope so those parameter names resolve to the bound types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting
{
    public class TypeValue : ValueBase, ISpecializableValue
    {
        private readonly List<string> _genericTypeArgumentNames;
        private readonly Dictionary<string, IValue> _substitutionScope;

        public TypeValue(string name, IComplexContents contents) : this(name, contents, Enumerable.Empty<string>())
        {
        }

        public TypeValue(string name, IComplexContents contents, IEnumerable<string> genericTypeArgumentNames) : this(name, contents, genericTypeArgumentNames, null)
        {
        }

        private TypeValue(string name, IComplexContents contents, IEnumerable<string> genericTypeArgumentNames, IReadOnlyDictionary<string, TypeValue> substitutionScope)
        {
            ComplexContents = contents;
            TypeName = name;
            // Copied into a list, so later changes to the caller's sequence do not affect this
            // type.
            _genericTypeArgumentNames = genericTypeArgumentNames.ToList();

            if (substitutionScope != null)
            {
                // Stored with IValue entries so the map can be handed to
                // DictionaryExpressionScope.
                this._substitutionScope = substitutionScope.ToDictionary(p => p.Key, p=>(IValue)p.Value);
            }
            else
            {
                // An unspecialized type gets an empty map, so CreateSubstitutionScope still wraps
                // the scope but adds no names.
                this._substitutionScope = new Dictionary<string, IValue>();
            }
        }

        internal IExpressionScope CreateSubstitutionScope(IExpressionScope scope)
        {
            if (_substitutionScope == null)
                return scope;

            return new DictionaryExpressionScope(_substitutionScope, scope);
        }

        public bool IsGeneric
        {
            get { return GenericTypeArgumentNames.Any(); }
        }

        public IEnumerable<string> GenericTypeArgumentNames 
        {
            get { return _genericTypeArgumentNames; }
        }

        public IValue Specialize(IEnumerable<TypeValue> typeValues)
        {
            if (!IsGeneric)
            {
                throw new SyntaxException("Cannot specialize a non-generic type.");
            }

            // Zip stops at the shorter sequence, so the argument count is checked first.
            var typeValueList = typeValues.ToList();
            if (typeValueList.Count != _genericTypeArgumentNames.Count)
            {
                throw new SyntaxException("Wrong number of type arguments for a generic type.");
            }
            // Duplicate parameter names make ToDictionary throw. For a type Pair with parameters K
            // and V given Text and Number, K maps to Text and V to Number.
            var argumentNamesAndValues = GenericTypeArgumentNames.Zip(typeValueList, (name, type) => new { name, type }).ToDictionary(x => x.name, x => x.type);

            // The result has no parameters of its own, so specializing it again throws. For a type
            // List with parameter T given Number, the new name is List<Number>.
            return new TypeValue(TypeName + "<" + string.Join(", ", argumentNamesAndValues.Values.Select(v => v.TypeName).ToArray()) + ">", 
                this.ComplexContents.Specialize(argumentNamesAndValues),
                Enumerable.Empty<string>(),
                argumentNamesAndValues
            );
        }

        public static string CreateInferredTypeName(ComplexVariable variable)
        {
            // For a table variable named orders this gives $orders_rowtype, otherwise
            // $orders_type.
            return variable.IsTable()
                       ? "$" + variable.Name + "_rowtype"
                       : "$" + variable.Name + "_type";
        }

        public string TypeName { get; private set; }
        public IComplexContents ComplexContents { get; private set; }        

        protected override Exception GetNonSupportedOperationException(string name)
        {
            // The operation name is ignored, so every unsupported operation on a type reports the
            // same message.
            return new SyntaxException("Invalid operation on a type.");
        }
    }
}
