/*
 * Stands for contents defined by a named type. It keeps only the type space and the name, and
 * resolves the type again on every member, function or default-value request, so nothing is
 * cached.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class DerivedComplexContents : IComplexContents
    {
        private readonly ITypeSpace _typeSpace;
        private readonly string _name;

        public DerivedComplexContents(ITypeSpace typeSpace, string name)
        {
            _typeSpace = typeSpace;
            _name = name;
        }

        public string Name => _name;

        public IComplexContents GetTypeDefinition() => GetTypeDefinition(_typeSpace);

        /// <summary>
        /// Lets callers resolve the same name against a type space other than the one given at
        /// construction.
        /// </summary>
        public IComplexContents GetTypeDefinition(ITypeSpace typeSpace)
        {
            return typeSpace.ResolveType(_name);
        }

        public bool HasDefaultValue(string member) =>
            GetTypeDefinition().HasDefaultValue(member);

        public ValueTask<IValue?> GetDefaultValue(string member, IExpressionScope scope, ILiteralAdapter adapter) =>
            GetTypeDefinition().GetDefaultValue(member, scope, adapter);


        public IMemberMap Members => GetTypeDefinition().Members;
        public IFunctionMap Functions => GetTypeDefinition().Functions;
    }
}
