using System.Linq;
using System.Text;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.CodeGen.Template
{
    /// <summary>
    /// The class ModelTransformer: each model transform's code (a private method under the
    /// transform's signature) in a class of its own, entered through a static method, under the
    /// project's transform usings.
    /// </summary>
    public class ModelTransformTemplate
    {
        private ConnectorProject project;

        public void LoadParameters(ConnectorProject project) => this.project = project;

        public string TransformText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("namespace " + ConnectorProject.BaseNamespace);
            sb.AppendLine("{");
            sb.AppendLine(project.TransformUsings);
            sb.AppendLine("    using " + ConnectorProject.ModelNamespace + ";");
            sb.AppendLine("    public static partial class ModelTransformer");
            sb.AppendLine("    {");
            foreach (var transform in project.ModelTransforms.Where(t => t != ModelTransform.None && t.SourceModel != null && t.TargetModel != null))
            {
                transform.MakeSureCodeIsOk();
                sb.AppendLine($"        {transform.GetStaticSignature()} => new {transform.ClassName}().{transform.MethodName}(input);");
                sb.AppendLine($"        private class {transform.ClassName}");
                sb.AppendLine("        {");
                sb.AppendLine(transform.Code);
                sb.AppendLine("        }");
            }
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
