using System.Text;
using ClassBuilder;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.CodeGen.Template
{
    /// <summary>
    /// The class Global: the project's global parameters as properties (their connector settings
    /// values, which the generated API class hands in, else the parameter's default value), as model
    /// transforms and operations read them ("Global." and the parameter's name).
    /// </summary>
    public class GlobalParametersTemplate
    {
        private ConnectorProject project;

        public void LoadParameters(ConnectorProject project) => this.project = project;

        public string TransformText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("namespace " + ConnectorProject.BaseNamespace);
            sb.AppendLine("{");
            sb.AppendLine("    public static class Global");
            sb.AppendLine("    {");
            sb.AppendLine("        public static System.Collections.Generic.Dictionary<string, string> Values = new System.Collections.Generic.Dictionary<string, string>();");
            sb.AppendLine("        private static string Get(string name, string defaultValue) => Values != null && Values.TryGetValue(name, out var value) ? value : defaultValue;");
            foreach (var parameter in project.Parameters)
            {
                sb.AppendLine($"        public static string {ConnectorProject.GetValidIdentifier(parameter.Key)} => Get({CSharpCode.Literal(parameter.Key)}, {CSharpCode.Literal(parameter.Value.DefaultValue)});");
            }
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
