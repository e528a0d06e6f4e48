/*
 * A Roslyn incremental source generator that emits one generated source file for each class
 * carrying the ODataContainer attribute. A cheap syntax check keeps any class with attributes, a
 * semantic step keeps only those whose attribute resolves to the full attribute name, and the
 * survivors are collected and paired with the compilation. Execute then works out each container's
 * name, gathers the names of methods marked with ODataActionAttribute, and fills the container
 * template. The rendered text is added as a file named after the container.
 */
namespace Elberix.Connector.Generators.API.OData
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Text;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Microsoft.CodeAnalysis.CSharp.Syntax;
    using Microsoft.CodeAnalysis.Text;
    using Elberix.Connector.Generators.API.OData.Templates;

    [Generator]
    public class ODataServiceGenerator : IIncrementalGenerator
    {
        /// <summary>
        /// Both the semantic filter and Execute use this name, so they agree on which attribute
        /// marks a container.
        /// </summary>
        private const string ODataContainerAttributeFullName =
            "Elberix.Connector.Generators.API.OData.ODataContainerAttribute";
        
        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            // The predicate runs on every syntax node, so it stays syntax-only; the semantic
            // transform runs only on candidates and returns null for non-matching classes, which
            // Where removes.
            var filter = context.SyntaxProvider
                .CreateSyntaxProvider(
                    (node, _) => IsODataContainerCandidateClass(node),
                    (ctx, _) => GetSemanticTargetForGeneration(ctx))
                .Where(m => m is not null);

            // Collect gathers every candidate into one ImmutableArray, so Execute sees the full
            // set together with the compilation.
            var compilationAndClasses = context.CompilationProvider.Combine(filter.Collect());

            context.RegisterSourceOutput(compilationAndClasses, (spc, source) => Execute(source.Item1, source.Item2, spc));
        }

        /// <summary>
        /// Returns the class if the ODataContainer attribute is found on it.
        /// </summary>
        static ClassDeclarationSyntax GetSemanticTargetForGeneration(GeneratorSyntaxContext context)
        {
            // we know the node is a ClassDeclarationSyntax thanks to IsODataContainerCandidateClass
            var currentClass = (ClassDeclarationSyntax) context.Node;

            // Flattens lists such as [A, B][C] into the single sequence A, B, C.
            var containerCandidateAttributes = currentClass.AttributeLists
                .SelectMany(attributeList => attributeList.Attributes);

            foreach (var attributeSyntax in containerCandidateAttributes)
            {
                // Is the attribute the [ODataContainer] attribute?
                if (context.SemanticModel.IsAttributeOfType(attributeSyntax, ODataContainerAttributeFullName))
                {
                    // Returns as soon as one attribute matches; the other attributes are not
                    // checked.
                    return currentClass;
                }
            }
            
            // Null marks a class without the container attribute and is dropped by the Where in
            // Initialize.
            return null;
        }
        
        /// <summary>
        /// Only accept <see cref="ClassDeclarationSyntax"/> with attribute.
        /// </summary>
        static bool IsODataContainerCandidateClass(SyntaxNode node)
        {
            // Records, structs and interfaces are different syntax types, so only class
            // declarations with at least one attribute list pass.
            return node is ClassDeclarationSyntax { AttributeLists.Count: > 0 };
        }
        
        private static void Execute(
            Compilation compilation, 
            ImmutableArray<ClassDeclarationSyntax> classes,
            SourceProductionContext context)
        {
            // Enumerating a default ImmutableArray throws, so both the default and the empty case
            // return before the loop.
            if (classes.IsDefaultOrEmpty)
            {
                return;
            }

            // Distinct keeps the same declaration from being generated twice if it appears more
            // than once in the collected set.
            foreach (var classDeclarationSyntax in classes.Distinct())
            {
                // Each class may sit in a different syntax tree, so a semantic model is fetched
                // per declaration.
                var semanticModel = compilation.GetSemanticModel(classDeclarationSyntax.SyntaxTree, ignoreAccessibility: false);
                var symbol = semanticModel.GetDeclaredSymbol(classDeclarationSyntax);
                
                // The name comes from the first attribute argument's constant string value, else the
                // class name. Single throws if no attribute, or more than one, resolves to the
                // ODataContainer attribute type.
                var containerName =
                    classDeclarationSyntax
                        .AttributeLists
                        .SelectMany(sm => sm.Attributes)
                        .Single(x => semanticModel.IsAttributeOfType(x, ODataContainerAttributeFullName))
                        .ArgumentList?.Arguments
                        .Select(argument => semanticModel.GetConstantValue(argument.Expression).Value as string)
                        .FirstOrDefault() ?? symbol.Name;
                
                var sourceCode = 
                    GetSourceCodeFor(
                        semanticModel,
                        classDeclarationSyntax, 
                        symbol, 
                        containerName);

                // Hint names must be unique within one generator run; for example, container name
                // Orders gives ODataEndpointHostingStartupOrders.g.cs.
                context.AddSource($"ODataEndpointHostingStartup{containerName}.g.cs", SourceText.From(sourceCode, Encoding.UTF8));
            }
        }

        private static string GetSourceCodeFor(
            SemanticModel semanticModel, 
            ClassDeclarationSyntax classDeclarationSyntax, 
            ISymbol symbol, 
            string containerName)
        {
            // Only methods declared directly in this class declaration count, matched by the
            // attribute type the name resolves to, so a qualified name or an alias is picked up.
            var actionNames =
                classDeclarationSyntax.Members
                    .OfType<MethodDeclarationSyntax>()
                    .Where(method => method.AttributeLists.Any(a => a.Attributes.Any(attr => semanticModel.IsAttributeOfType(attr, typeof(ODataActionAttribute).FullName))))
                    .Select(method => method.Identifier.ToString())
                    .ToList();

            var containerTemplate = new ODataContainerTemplate();
            // Namespace is the assembly metadata name, not the class's own namespace; for example,
            // assembly MyConnector with container Orders gives ODataNamespace MyConnector.Orders.
            var containerInitParameters = new ODataContainerInitParameters
            {
                Namespace = symbol.ContainingModule.ContainingAssembly.MetadataName,
                ActionNames = actionNames,
                ContainerName  = containerName,
                ODataNamespace = $"{symbol.ContainingModule.ContainingAssembly.MetadataName}.{containerName}"
            };
            
            // The parameters are handed to the template before TransformText renders the final
            // source string.
            containerTemplate.Initialize(containerInitParameters);

            return containerTemplate.TransformText();
        }
    }
}
