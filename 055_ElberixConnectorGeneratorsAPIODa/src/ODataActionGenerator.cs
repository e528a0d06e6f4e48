/*
 * An incremental source generator that finds methods carrying ODataActionAttribute and emits one
 * generated source file for each distinct such method. Initialize first filters syntax to methods
 * with any attribute, then confirms the action attribute semantically, and pairs the surviving
 * methods with the compilation. Execute resolves each method's symbol and calls GetSourceCodeFor,
 * which gathers the operation identifier, parameters, unwrapped return type, container name and
 * connector configuration type into ODataActionInitParameters and renders the template. The
 * rendered text is added under a hint name kept unique within the run.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;
using Microsoft.CodeAnalysis.Text;
using System;
using Microsoft.CodeAnalysis.CSharp;
using System.Collections.Generic;
using System.Text;
using Elberix.Connector.Generators.API.OData.Templates;
using System.Collections.Immutable;

namespace Elberix.Connector.Generators.API.OData;

[Generator]
public class ODataActionGenerator : IIncrementalGenerator
{
    /// <summary>
    /// Full name matched by IsAttributeOfType in GetMethodDeclarations; it names the action
    /// attribute type.
    /// </summary>
    const string ODataContainerAttributeFullName = "Elberix.Connector.Generators.API.OData.ODataActionAttribute";
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        // The cheap syntactic predicate runs on every node, the semantic transform returns null
        // for methods with other attributes, and Where drops those nulls.
        IncrementalValuesProvider<MethodDeclarationSyntax> methodDeclarations = context.SyntaxProvider.CreateSyntaxProvider(
        (node, _) => IsAttributedMethod(node),
        (ctx, _) => GetMethodDeclarations(ctx))
        .Where(m => m is not null);

        // Collect turns the matches into one array, so the output step runs once with the whole
        // set and the compilation.
        IncrementalValueProvider<(Compilation, ImmutableArray<MethodDeclarationSyntax>)> compilationAndEnums =
            context.CompilationProvider.Combine(methodDeclarations.Collect());

        context.RegisterSourceOutput(compilationAndEnums, (spc, source) => Execute(source.Item1, source.Item2, spc));

    }
    private static void Execute(Compilation compilation, ImmutableArray<MethodDeclarationSyntax> classes, SourceProductionContext context)
    {
        // A default array or an empty one produces no output.
        if (classes.IsDefaultOrEmpty)
        {
            return;
        }

        IEnumerable<MethodDeclarationSyntax> distinctClasses = classes.Distinct();
        // Hint names must be unique within one generator run, so those already used are tracked
        // across the loop.
        var usedHintNames = new HashSet<string>();

        foreach (var methodDeclarationSyntax in distinctClasses)
        {
            // Methods may sit in different files, so the semantic model is taken from each
            // method's own syntax tree.
            SemanticModel semanticModel = compilation.GetSemanticModel(methodDeclarationSyntax.SyntaxTree);
            IMethodSymbol symbol = semanticModel.GetDeclaredSymbol(methodDeclarationSyntax);

            string generateActionCode = GetSourceCodeFor(semanticModel, methodDeclarationSyntax, symbol);

            // The hint name is the type name plus the method name; when two overloads, or two
            // same-named types in different namespaces, share it, a numeric suffix is appended.
            var hintName = $"{symbol.ContainingType.Name}.{symbol.Name}";
            var hintSuffix = 1;
            // Two overloads Bar in class Foo give "Foo.Bar" for the first and "Foo.Bar.1" for the
            // second; a third gives "Foo.Bar.2".
            while (!usedHintNames.Add(hintName))
                hintName = $"{symbol.ContainingType.Name}.{symbol.Name}.{hintSuffix++}";
            context.AddSource($"{hintName}.g.cs", SourceText.From(generateActionCode, Encoding.UTF8));
        }
    }
    /// <summary>
    /// Reads the first constructor of the method's directly enclosing class and finds its first
    /// parameter whose text contains "ExecutionContext". If that parameter's type is generic, as in
    /// ExecutionContext&lt;MyConfig&gt;, it returns the resolved display name of MyConfig. Any
    /// missing piece, or any exception, yields an empty string.
    /// </summary>
    static string GetConnectorConfigClassName(MethodDeclarationSyntax methodSyntax, SemanticModel model) 
    {
        try
        {
            var arg = (methodSyntax.Parent as ClassDeclarationSyntax)?.Members
                .OfType<ConstructorDeclarationSyntax>()
                .FirstOrDefault()?
                .ParameterList.Parameters.Where(p => p.ToString().Contains("ExecutionContext"))
                .FirstOrDefault()?.Type as GenericNameSyntax;

            if (arg != null)
            {
                // The loop returns on its first pass, so only the first type argument counts; an
                // empty argument list falls through to the empty string.
                foreach (var arg2 in arg.TypeArgumentList.Arguments)
                {
                    var typeSymbol = model.GetTypeInfo(arg2);

                    return typeSymbol.Type.ToString();
                }
            }
        } catch {}

        return "";
    }

    /// <summary>
    /// Builds the name from the symbol outwards, prepending each containing symbol with '+' between
    /// nested types and '.' otherwise. A type Inner nested in Outer in namespace A.B gives
    /// "A.B.Outer+Inner". Null or the global namespace gives an empty string.
    /// </summary>
    public static string GetFullMetadataName(ISymbol s)
    {
        if (s == null || IsRootNamespace(s))
        {
            return string.Empty;
        }

        var sb = new StringBuilder(s.MetadataName);
        var last = s;

        s = s.ContainingSymbol;

        while (!IsRootNamespace(s))
        {
            if (s is ITypeSymbol && last is ITypeSymbol)
            {
                sb.Insert(0, '+');
            }
            else
            {
                sb.Insert(0, '.');
            }

            sb.Insert(0, s.OriginalDefinition.ToDisplayString(SymbolDisplayFormat.MinimallyQualifiedFormat));
            s = s.ContainingSymbol;
        }

        return sb.ToString();
    }

    private static bool IsRootNamespace(ISymbol symbol)
    {
        return symbol is INamespaceSymbol s && s.IsGlobalNamespace;
    }

    static string GetSourceCodeFor(SemanticModel semanticModel, MethodDeclarationSyntax methodSyntax, IMethodSymbol symbol)
    {
        // First step: Get attribute data
        var methodIdentifierAttribute = methodSyntax.AttributeLists.SelectMany(sm => sm.Attributes).OfType<Microsoft.CodeAnalysis.CSharp.Syntax.AttributeSyntax>().FirstOrDefault(a => (a.Name.ToString()).EndsWith("Operation"));
        // The first attribute whose name ends in "Operation" supplies the identifier, taken from
        // the last token of its first argument: [Operation("getOrders")] gives getOrders. With no
        // such attribute or argument, "noIdentifier" is used.
        var operationIdentifier = methodIdentifierAttribute?.ArgumentList?.Arguments.FirstOrDefault()?.GetLastToken().ValueText ?? "noIdentifier";

        // Second step: Get operation parameter data
        var operationParameters = methodSyntax.ParameterList.Parameters.Select(p =>
        {
            var type = semanticModel.GetTypeInfo(p.Type).Type;

            // Unresolved types and types from a namespace named System keep their source spelling,
            // such as "int". Other types use the resolved display name, so "Foo" becomes
            // "My.Ns.Foo".
            if (type == null || type.ContainingNamespace?.Name == "System")
            {
                return new OperationParameter
                {
                    TypeName = (p.Type).ToString(),
                    Name = p.Identifier.ValueText,
                    Optional = p.Default != null
                };
            }

            return new OperationParameter
            {
                TypeName = type.ToString(),
                Name = p.Identifier.ValueText,
                Optional = p.Default != null
            };
        }).ToList();

        // Third step: return type identifying
        var returnTypeSyntax = methodSyntax.ReturnType;
        var returnType = returnTypeSyntax.ToString();
        string returnTypeGenericArgument = null;

        // Set only when a generic argument is one of the six array types listed below.
        var isArrayOfPrimitiveType = false;
        // If ReturnType is Task<>, this wont be on symbol type
        if (returnTypeSyntax is GenericNameSyntax parrent)
        {
            var returnExpresssion = semanticModel.GetSymbolInfo(returnTypeSyntax);
            
            // For a Task return type the work moves to its argument. Task<List<Foo>> continues
            // with List<Foo>. Task<Foo> leaves parrent null, so no rewrite happens and returnType
            // stays "Foo".
            if(returnExpresssion.Symbol is INamedTypeSymbol {ConstructedFrom: {} } task 
                && task.ConstructedFrom.ToString().StartsWith("System.Threading.Tasks.Task"))
            {
                var x = parrent.TypeArgumentList.Arguments;
                returnTypeSyntax = x.First();
                returnType = returnTypeSyntax.ToString();
                parrent = returnTypeSyntax as GenericNameSyntax;
            }
            
            if(parrent is not null)
            {
                var returnTypeArgSyntaxList = parrent.TypeArgumentList.Arguments;
                var resolvedTypeArguments = new List<string>();

                foreach (var arg in returnTypeArgSyntaxList)
                {
                    // With several type arguments, this value and isArrayOfPrimitiveType end up
                    // holding the results for the last one.
                    returnTypeGenericArgument = semanticModel.GetTypeInfo(arg).Type.ToString();
                    // "int[]" sets the flag and is trimmed to "int" before being used as an
                    // argument.
                    isArrayOfPrimitiveType = returnTypeGenericArgument == "string[]" || returnTypeGenericArgument == "byte[]" || returnTypeGenericArgument == "int[]" || returnTypeGenericArgument == "decimal[]" || returnTypeGenericArgument == "double[]" || returnTypeGenericArgument == "bool[]";
                    if (isArrayOfPrimitiveType)
                        returnTypeGenericArgument = returnTypeGenericArgument.TrimEnd('[', ']');

                    resolvedTypeArguments.Add(returnTypeGenericArgument);
                }

                // The outer name is rebuilt around the resolved arguments, for example
                // "List<Foo>" becomes "List<My.Ns.Foo>" and "List<int[]>" becomes "List<int>".
                // Only the text before the first '<' and after the first '>' is kept.
                returnType = $"{returnType.Split('<')[0]}<{string.Join(", ", resolvedTypeArguments)}>{returnType.Split('>')[1]}";
            }
        }

        // Fourth step: Containername 
        var containerAttribute = (methodSyntax.Parent as ClassDeclarationSyntax)?.AttributeLists.SelectMany(sm => sm.Attributes).Where(x => semanticModel.IsAttributeOfType(x, typeof(ODataContainerAttribute).FullName)).FirstOrDefault();
        // The container attribute is matched on the enclosing class by its type's full name. Only
        // its first argument is read, and only when it is a constant string.
        var odataContainerAttributeData = containerAttribute?.ArgumentList?.Arguments.FirstOrDefault();
        // Without the container attribute or a constant string argument, the container name falls
        // back to the class name, as in the service generator.
        var containerName = (odataContainerAttributeData == null ? null : semanticModel.GetConstantValue(odataContainerAttributeData.Expression).Value as string) ?? symbol.ContainingType.Name;

        // Fifth step: Generate action file content
        ODataActionTemplate template = new ODataActionTemplate();

        // Namespace is filled with the assembly's metadata name. DeclaringType uses the
        // nested-type form from GetFullMetadataName.
        ODataActionInitParameters initParameters = new ODataActionInitParameters
        {
            ConnectorConfigurationTypeName = GetConnectorConfigClassName(methodSyntax, semanticModel),
            Namespace = symbol.ContainingModule.ContainingAssembly.MetadataName,
            DeclaringType = GetFullMetadataName(symbol.ContainingType),
            MethodName = symbol.Name,
            OperationParameters = operationParameters,
            OperationIdentifier = operationIdentifier,
            ReturnType = returnType,
            ReturnTypeGenericArgument = returnTypeGenericArgument,
            IsArrayOfPrimitiveType = isArrayOfPrimitiveType,
            ContainerName = containerName
        };

        template.Initialize(initParameters);

        // The rendered text is what Execute adds as the generated source.
        return template.TransformText();
    }

    static bool IsAttributedMethod(SyntaxNode node) // Predicate, keeps only methods that carry attributes
    {
        return node is MethodDeclarationSyntax m
               && m.AttributeLists.Count > 0;
    }

    static MethodDeclarationSyntax GetMethodDeclarations(GeneratorSyntaxContext context) // Returns the method if it carries the action attribute, otherwise null
    {
        // The cast holds because IsAttributedMethod admits only method declarations.
        var methodDeclarationSyntax = (MethodDeclarationSyntax)context.Node;

        foreach (AttributeListSyntax attributeListSyntax in methodDeclarationSyntax.AttributeLists)
        {
            foreach (AttributeSyntax attributeSyntax in attributeListSyntax.Attributes)
            {
                // Did we find the attribute?
                if (context.SemanticModel.IsAttributeOfType(attributeSyntax, ODataContainerAttributeFullName))
                {
                    return methodDeclarationSyntax;
                }
            }
        }

        return null; // filtered
    }
}
