/*
 * Builds complex type contents in which generic type names are replaced by concrete types. The
 * constructor rewrites complex members recursively and wraps generic functions in
 * SpecializedFunctionValue. Non-complex members and non-generic functions are carried over as they
 * are, and default values still come from the original contents.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    using System.Collections.Generic;
    using System.Linq;
    using ElbeRix.Flow.Engine.Model.Variables;

    internal class SubstitutedComplexContents : IComplexContents
    {
        private readonly IComplexContents _original;
        private readonly IDictionary<string, TypeValue> _substitutions;

        private readonly MutableMemberMap _members;
        private readonly IFunctionMap _functions;

        public SubstitutedComplexContents(IComplexContents original, IDictionary<string, TypeValue> substitutions)
        {
            _original = original;
            _substitutions = substitutions;

            // Starts from the original members. The loop below replaces only complex members, so
            // plain members keep their original definitions.
            _members = new MutableMemberMap(_original.Members);

            foreach (ComplexVariable child in _original.Members.Values.OfType<ComplexVariable>())
            {
                // A member derived from a named type is swapped for that substitution's contents
                // when the name is mapped, keeping the member's name and table flag. A derived
                // member with an unmapped name is left alone. Any other complex member is rebuilt
                // recursively with the same substitutions.
                if (child.ComplexContents.IsDerived())
                {
                    string derivedFrom = child.AsComplex().ComplexContents.AsDerived().Name;
                    if (substitutions.ContainsKey(derivedFrom))
                        _members.Replace(child.Name, substitutions[derivedFrom].ComplexContents.ToVariable(child.Name, child.IsTable()));
                }
                else
                {
                    _members.Replace(child.Name, new SubstitutedComplexContents(child.ComplexContents, substitutions).ToVariable(child.Name, child.IsTable()));
                }
            }

             _functions = SpecializeFunctions(original.Functions, substitutions);
        }

        private static IFunctionMap SpecializeFunctions(IFunctionMap originalFunctions, IDictionary<string, TypeValue> substitutions)
        {
            MutableFunctionMap result = new MutableFunctionMap();
            foreach (string functionName in originalFunctions.AllFunctionNames)
            {
                FunctionValue functionValue = originalFunctions.GetFunction(functionName);

                // Only generic functions are wrapped, each one with the full substitution map.
                if (functionValue.IsGeneric)
                    result.Add(functionName, new SpecializedFunctionValue(functionValue, substitutions));
                else
                    result.Add(functionName, functionValue);
            }
            return result;
        }

        public IMemberMap Members
        {
            get { return _members; }
        }

        public IFunctionMap Functions
        {
            get { return _functions; }
        }

        /// <summary>
        /// Default values are not specialized. They are delegated to the original contents.
        /// </summary>
        public IValue GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter)
        {
            return _original.GetDefaultValue(member, scope, adapter);
        }

        public bool HasDefaultValue(string member)
        {
            return _original.HasDefaultValue(member);
        }
    }
}
