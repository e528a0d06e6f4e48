/*
 * Builds the source of the API class by hand with a StringBuilder. The class holds an IRestApi,
 * and its second constructor hands the global parameter values to Global.Values. For each
 * operation that is not internal, AppendOperation writes an output class, two header override
 * classes and the [ApiMethod] itself, whose body is itself generated code that builds a
 * RestRequest and calls IRestApi. After the class come the enums of enum parameters. Value,
 * OutputName, OutputType and Parse decide the generated expressions that each step writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ClassBuilder;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.CodeGen.Template
{
    /// <summary>
    /// The API class of a REST connector project (RestConnectorApi): one [ApiMethod] per operation
    /// that is not internal, taking the operation input's parameters (OperationInput.ParameterString),
    /// building the request (path, query, matrix and header values, body or form) and handing it to
    /// IRestApi by its HTTP method. The method returns the operation's output class: the status code,
    /// reason phrase, each output parameter whose status code answered (-1: any other) and the
    /// response headers the operation asks for. With the project's "throw on error" a status outside
    /// 2xx throws with the response text.
    /// </summary>
    public class RestConnectorTemplate
    {
        /// <summary>
        /// Also the file name RestConnectorGenerator gives this source.
        /// </summary>
        public const string ApiClassName = "RestConnectorApi";

        /// <summary>The assemblies the generated code is compiled against.</summary>
        public static IEnumerable<AssemblyName> ReferencedAssemblies => new[]
        {
            typeof(object), typeof(Uri), typeof(Enumerable), typeof(System.Net.Http.HttpClient), typeof(System.Xml.XmlDocument),
            typeof(System.Runtime.Serialization.DataContractAttribute), typeof(System.ComponentModel.DataAnnotations.RequiredAttribute),
            typeof(System.Web.HttpUtility), typeof(Newtonsoft.Json.JsonPropertyAttribute), typeof(ApiMethodAttribute), typeof(IRestApi)
        }.Select(t => t.Assembly.GetName()).Distinct().ToList();

        private ConnectorProject project;

        public void LoadParameters(ConnectorProject project) => this.project = project;

        public string TransformText()
        {
            var sb = new StringBuilder();
            sb.AppendLine("namespace " + ConnectorProject.BaseNamespace);
            sb.AppendLine("{");
            sb.AppendLine("    using System; using System.Collections.Generic; using System.ComponentModel; using System.Globalization; using System.Linq; using System.Net.Http; using System.Text;");
            sb.AppendLine("    using ElbeRix.Flow.ApiConnector; using ElbeRix.Flow.Connector.Rest; using ElbeRix.Flow.Connector.Rest.Request; using " + ConnectorProject.ModelNamespace + ";");
            sb.AppendLine($"    [DisplayName({CSharpCode.Literal(project.ConnectorName)})]");
            sb.AppendLine($"    public partial class {ApiClassName}");
            sb.AppendLine("    {");
            sb.AppendLine("        private readonly IRestApi restApi;");
            sb.AppendLine($"        public {ApiClassName}(IRestApi restApi) {{ this.restApi = restApi; }}");
            sb.AppendLine($"        public {ApiClassName}(IRestApi restApi, Dictionary<string, string> globalParameters) : this(restApi) {{ Global.Values = globalParameters; }}");
            // The generated Text helper turns values into request text: true gives "true", an enum
            // gives its EnumMember value, a list [1, 2] gives "1,2" (each item through Text), and
            // 1.5 gives "1.5" in the invariant culture whatever the machine's culture.
            sb.AppendLine("        private static string Text(object value) => value is bool b ? (b ? \"true\" : \"false\") : value is Enum ? ((System.Runtime.Serialization.EnumMemberAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(System.Runtime.Serialization.EnumMemberAttribute))).Value : value is System.Collections.IEnumerable e && !(value is string) ? string.Join(\",\", e.Cast<object>().Select(Text)) : Convert.ToString(value, CultureInfo.InvariantCulture);");
            foreach (var operation in project.GetAllOperations().Where(o => !o.IsInternal))
            {
                AppendOperation(sb, operation);
            }
            sb.AppendLine("    }");
            // the enum types of parameters with members (Parameter.ClassName); the request sends each member's own text
            foreach (var parameter in project.GetAllOperations().SelectMany(o => o.Input.AllParameters).Where(p => p.IsEnum).GroupBy(p => p.ClassName).Select(g => g.First()))
            {
                // A member "in-stock" becomes [EnumMember(Value = @"in-stock")] in_stock, and
                // "2xx" becomes _2xx, so the enum name is a valid identifier while Text still
                // sends the original string.
                var members = parameter.GetEnumMembers().Select(m => $"[System.Runtime.Serialization.EnumMember(Value = {CSharpCode.Literal(m)})] {CSharpCode.Identifier(m)}");
                sb.AppendLine($"    public enum {parameter.ClassName} {{ {string.Join(", ", members)} }}");
            }
            sb.AppendLine("}");
            return sb.ToString();
        }

        private void AppendOperation(StringBuilder sb, Operation operation)
        {
            var input = operation.Input;
            // With no output parameters the output class holds only the status code, the reason
            // phrase and the returned headers.
            var outputs = operation.Output.OutputParameters ?? new List<OutputParameter>();
            var headersToReturn = operation.Output.HeadersToReturn;
            var outputClass = operation.CodeOutputName;

            sb.AppendLine($"        public class {outputClass}");
            sb.AppendLine("        {");
            sb.AppendLine("            public int HttpStatusCode { get; set; }");
            sb.AppendLine("            public string ReasonPhrase { get; set; }");
            foreach (var output in outputs)
                sb.AppendLine($"            public {OutputType(output)} {OutputName(output, outputs)} {{ get; set; }}");
            foreach (var header in headersToReturn)
                sb.AppendLine($"            public string {header.OutputVariableName} {{ get; set; }}");
            sb.AppendLine("        }");
            // Union drops duplicate headers, so a header in both the general and the request lists
            // gets one property.
            AppendHeadersClass(sb, operation.HeadersTypeName, operation.GeneralHeaders.AllHeaders.Cast<Header>().Union(operation.RequestHeaders.AllHeaders));
            AppendHeadersClass(sb, operation.ContentHeadersTypeName, operation.EntityHeaders.AllHeaders);

            sb.AppendLine("        [ApiMethod]");
            // An operation with a blank display name shows its Id.
            sb.AppendLine($"        [DisplayName({CSharpCode.Literal(string.IsNullOrWhiteSpace(operation.DisplayName) ? operation.Id : operation.DisplayName)})]");
            sb.AppendLine($"        [Description({CSharpCode.Literal(operation.Description)})]");
            sb.AppendLine($"        public {outputClass} {operation.CodeName}({input.ParameterString})");
            sb.AppendLine("        {");
            // The content type falls back from the operation to the project's entity header to
            // application/json.
            sb.AppendLine($"            var request = new RestRequest {{ ContentType = {CSharpCode.Literal(operation.ContentType ?? project.EntityHeaders.ContentType.Value ?? "application/json")}, ContentEncoding = Encoding.GetEncoding({operation.ContentEncodingCodepage}), OverrideResponseContentType = {CSharpCode.Literal(operation.Output.OverrideContentType)} }};");
            // relative to the connector's base address (a leading "/" would also read as a file path under Mono)
            sb.AppendLine($"            var url = {CSharpCode.Literal(operation.GetCompletePath().TrimStart('/'))};");
            foreach (var p in input.PathParameters)
                sb.AppendLine($"            url = url.Replace({CSharpCode.Literal("{" + p.Name + "}")}, Uri.EscapeDataString(Text({Value(p)})));");
            foreach (var p in input.MatrixParameters)
                sb.AppendLine($"            if ({Value(p)} != null) url += \";\" + {CSharpCode.Literal(p.Name)} + \"=\" + Uri.EscapeDataString(Text({Value(p)}));");
            sb.AppendLine("            var query = restApi.GetQueryStringCollection();");
            foreach (var p in input.QueryParameters)
                sb.AppendLine($"            if ({Value(p)} != null) query.Add({CSharpCode.Literal(p.Name)}, Text({Value(p)}));");
            // "&" is used when the path already has a query, so items?x=1 with a query parameter
            // gets "&" instead of a second "?".
            sb.AppendLine("            if (query.Count > 0) url += (url.Contains(\"?\") ? \"&\" : \"?\") + query;");
            sb.AppendLine("            request.Url = url;");
            foreach (var header in operation.GeneralHeaders.AllHeaders.Cast<Header>().Union(operation.RequestHeaders.AllHeaders))
                AppendHeader(sb, "Headers", header, "headers0508E54615D24A39B4150566747A9AE6");
            foreach (var header in operation.EntityHeaders.AllHeaders.Where(h => h.Name != "Content-Type"))
                AppendHeader(sb, "ContentHeaders", header, "contentheaders0508E54615D2");
            foreach (var header in input.CustomHeaders)
                sb.AppendLine($"            if ({Value(header)} != null) request.CustomHeaders.Add(Tuple.Create({CSharpCode.Literal(header.Name)}, Text({Value(header)})));");

            // A typed null, so the generated call still has an object argument when there is no
            // body.
            var body = "(object)null";
            if (input.HasFormParameters)
            {
                sb.AppendLine("            var form = new List<KeyValuePair<string, string>>();");
                foreach (var p in input.FormParameters)
                    sb.AppendLine($"            if ({Value(p)} != null) form.Add(new KeyValuePair<string, string>({CSharpCode.Literal(p.Name)}, Text({Value(p)})));");
                body = "form";
            }
            else
            {
                var bp = input.BodyParameters.FirstOrDefault();
                if (bp != null && bp.BodyParameterType != BodyParameterType.None)
                    body = bp.ParameterType == ParameterType.Computed || bp.IsConstant ? CSharpCode.Literal(bp.DefaultValue) : input.SingleParamName;
            }
            var method = operation.Method.ToString();
            // POST gives Post(request, body) and GET gives Get(request); only POST, PUT and PATCH
            // send a body.
            var call = method == "POST" || method == "PUT" || method == "PATCH"
                ? $"{method.Substring(0, 1)}{method.Substring(1).ToLowerInvariant()}(request, {body})"
                : $"{method.Substring(0, 1)}{method.Substring(1).ToLowerInvariant()}(request)";
            sb.AppendLine($"            var response = restApi.{call};");
            sb.AppendLine($"            var output = new {outputClass} {{ HttpStatusCode = (int)response.StatusCode, ReasonPhrase = response.ReasonPhrase }};");
            // A missing settings object also counts as throwing, since null != false is true.
            if (project.ErrorHandlingSettings?.ThrowExceptions != false)
                sb.AppendLine("            if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + \" \" + response.ReasonPhrase + \": \" + response.Content?.ReadAsStringAsync().Result);");
            // Outputs for 200 and 404 give "output.HttpStatusCode == 200 || output.HttpStatusCode
            // == 404"; with none the text is "false", so a -1 output, guarded by !(false), always
            // applies.
            var answered = string.Join(" || ", outputs.Where(o => o.HttpStatusCode != -1).Select(o => "output.HttpStatusCode == " + o.HttpStatusCode).DefaultIfEmpty("false"));
            // Outputs of type None are skipped but still count in answered; in priority order each
            // output whose status matches is filled.
            foreach (var output in outputs.Where(o => o.OutputParameterType != OutputParameterType.None).OrderBy(o => o.Priority))
            {
                var when = output.HttpStatusCode == -1 ? $"!({answered})" : "output.HttpStatusCode == " + output.HttpStatusCode;
                sb.AppendLine($"            if ({when}) output.{OutputName(output, outputs)} = {Parse(output)};");
            }
            foreach (var header in headersToReturn)
                sb.AppendLine($"            output.{header.OutputVariableName} = response.Headers.Concat(response.Content.Headers).Where(h => string.Equals(h.Key, {CSharpCode.Literal(header.Name)}, StringComparison.OrdinalIgnoreCase)).SelectMany(h => h.Value).FirstOrDefault();");
            sb.AppendLine("            return output;");
            sb.AppendLine("        }");
        }

        /// <summary>A request header takes the caller's override, else its configured value.</summary>
        private static void AppendHeader(StringBuilder sb, string list, Header header, string overrides)
        {
            // An overridable header uses the caller's value and then the configured one; a fixed
            // header with a blank value is not added at all.
            var value = CSharpCode.Literal(header.Value);
            if (header.AllowOverride)
                value = $"{overrides}?.{header.OutputVariableName} ?? {value}";
            else if (string.IsNullOrWhiteSpace(header.Value))
                return;
            sb.AppendLine($"            if ({value} != null) request.{list}.Add(Tuple.Create({CSharpCode.Literal(header.Name)}, {value}));");
        }

        private static void AppendHeadersClass(StringBuilder sb, string className, IEnumerable<Header> headers)
        {
            sb.AppendLine($"        public class {className}");
            sb.AppendLine("        {");
            // Only overridable headers get a property, so the class is empty when none allow an
            // override.
            foreach (var header in headers.Where(h => h.AllowOverride))
                sb.AppendLine($"            public string {header.OutputVariableName} {{ get; set; }}");
            sb.AppendLine("        }");
        }

        /// <summary>The value an input parameter sends: a constant (or computed) one its default value, else the method's argument.</summary>
        private static string Value(Parameter p) =>
            p.IsConstant || p.ParameterType == ParameterType.Computed ? CSharpCode.Literal(p.DefaultValue) : p.VariableName;

        /// <summary>The output parameter's name; where several share it, with its status code ("Default" for -1).</summary>
        private static string OutputName(OutputParameter output, List<OutputParameter> outputs) =>
            CSharpCode.Identifier(output.Name) + (outputs.Count(o => o.Name == output.Name) < 2 ? "" : output.HttpStatusCode == -1 ? "_Default" : "_" + output.HttpStatusCode);

        private static string OutputType(OutputParameter output) =>
            output.OutputParameterType == OutputParameterType.File ? "System.IO.Stream" : output.GetDotNetTypeName() + (output.IsArray && output.OutputParameterType == OutputParameterType.Object ? "[]" : "");

        /// <summary>Reference types are parsed by IRestApi; numbers and booleans are read from the response text.</summary>
        private static string Parse(OutputParameter output)
        {
            var type = OutputType(output);
            switch (output.OutputParameterType)
            {
                case OutputParameterType.Integer:
                case OutputParameterType.Number:
                case OutputParameterType.Boolean:
                    // These are read as a string first and converted in the invariant culture, so
                    // a response "42" for an int output gives 42.
                    return $"({type})Convert.ChangeType(restApi.ParseResponse<string>(request, response), typeof({type}), CultureInfo.InvariantCulture)";
                default:
                    return $"restApi.ParseResponse<{type}>(request, response)";
            }
        }
    }
}
