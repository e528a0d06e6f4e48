using System.Linq;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.Connector.Rest.CodeGen.Template;

namespace ElbeRix.Flow.Connector.Rest.CodeGen
{
    /// <summary>
    /// Turns a REST connector project into the C# project that the connector generator service
    /// compiles: one file per model, the model transforms, the global parameters and the API class,
    /// with the references the templates name.
    /// </summary>
    public static class RestConnectorGenerator
    {
        public static ConnectorProject GetCompilationProject(Configuration.ConnectorProject project)
        {
            var compilationProject = new ConnectorProject();
            foreach (var model in project.Models.Where(m => m != Configuration.Model.None && m != Configuration.Model.Undefined))
            {
                var modelTemplate = new ModelTemplate();
                modelTemplate.LoadParameters(model);
                compilationProject.AddSourceFile(model.TypeName + ".cs", modelTemplate.TransformText());
            }

            var transformTemplate = new ModelTransformTemplate();
            transformTemplate.LoadParameters(project);
            compilationProject.AddSourceFile("ModelTransformer.cs", transformTemplate.TransformText());

            var globalParameters = new GlobalParametersTemplate();
            globalParameters.LoadParameters(project);
            compilationProject.AddSourceFile("GlobalParams.cs", globalParameters.TransformText());

            var connectorTemplate = new RestConnectorTemplate();
            connectorTemplate.LoadParameters(project);
            compilationProject.AddSourceFile(RestConnectorTemplate.ApiClassName + ".cs", connectorTemplate.TransformText());

            compilationProject.References = RestConnectorTemplate.ReferencedAssemblies.Select(AssemblyReference.FromAssemblyName).ToList();
            return compilationProject;
        }
    }
}
