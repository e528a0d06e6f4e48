namespace Elberix.Connector.Generators.API.OData
{
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp.Syntax;

    internal static class SemanticModelExtensions
    {
        /// <summary>
        /// Whether the attribute resolves to the type of the given full name, however it is
        /// written (with or without the Attribute suffix, qualified or through an alias). The
        /// resolved symbol of an attribute is its constructor, so the attribute type is the
        /// constructor's containing type; an attribute whose symbol cannot be resolved matches
        /// nothing.
        /// </summary>
        public static bool IsAttributeOfType(this SemanticModel semanticModel, AttributeSyntax attribute, string attributeFullName)
        {
            return semanticModel.GetSymbolInfo(attribute).Symbol is IMethodSymbol attributeSymbol
                && attributeSymbol.ContainingType.ToDisplayString() == attributeFullName;
        }
    }
}
