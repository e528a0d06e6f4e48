/*
 * Keeps the operation designer's test URL, parameter list and body models in step with the user's
 * edits. Path, matrix and query test values, plus API keys placed in the query, are assembled into
 * the URL shown in textBoxUrl. Edits to the path or URL feed back into the operation's parameters
 * and the parameters control. Project models are generated as C# source, compiled on a background
 * task and loaded as an assembly. That assembly is later used to build and serialize a sample
 * request body. New models are inferred from the JSON or XML in the body editor, matched against
 * existing project models, attached to the first body parameter and trigger a recompile.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using ElbeRix.Controls;
    using ElbeRix.Flow.Connector.Rest.Configuration;
    using ElbeRix.Controls.PropertyGrid;
    using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
    using Newtonsoft.Json;
    using System.Web;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using System.Xml.Linq;
    using System.Xml;
    using ElbeRix.Flow.Connector.Rest.CodeGen.Template;
    using ElbeRix.Flow.ApiConnector.Compiler;
    using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
    using ElbeRix.Flow.Engine.Configuration;
    using ElbeRix.Flow.ApiConnector.AssemblyApi;
    using System.Reflection.Emit;
    using Aga.Controls.Tree;
    using ScintillaNET;
    using System.Windows.Forms.VisualStyles;
    using ElbeRix.Framework.Json;

    internal partial class OperationDesigner : Form
    {
        /// <summary>
        /// Rebuilds textBoxUrl from the base URL, the operation path and the current test values.
        /// For example, base "B", path "/items/{id}", id = "7", matrix v = "2" and query tag given
        /// twice as "a" and "b" produce "B/items/7;v=2?tag=a&amp;tag=b".
        /// </summary>
        private void RefreshActualUrl()
        {
            IEnumerable<ParameterWithValue> pathParameterData = parametersWithValues.Where(p => p.Parameter is PathParameter);
            IEnumerable<ParameterWithValue> matrixParameterData = parametersWithValues.Where(p => p.Parameter is MatrixParameter);
            IEnumerable<ParameterWithValue> queryParameterData = parametersWithValues.Where(p => p.Parameter is QueryParameter);

            // Path and matrix values are inserted as typed; only query keys and values are
            // percent-encoded further down.
            var url = textBoxBaseUrl.Text + operation.GetCompletePath();

            foreach (var parameter in pathParameterData)
            {
                // Only the exact "{Name}" placeholder is replaced, so a path parameter without a
                // matching placeholder leaves the URL unchanged.
                url = url.Replace("{" + parameter.Parameter.Name + "}", parameter.TestValue);
            }

            foreach (var matrixParameter in matrixParameterData)
            {
                // Matrix parameters are appended after the whole path, not after their own
                // segment, each as ";name=value".
                url += ";" + matrixParameter.Parameter.Name + "=" + matrixParameter.TestValue;
            }

            // An empty collection is used as an ordered multi-map, so adding the same key twice
            // keeps both values under that key.
            var queryStrings = HttpUtility.ParseQueryString("", Encoding.UTF8);

            foreach (var queryParameter in queryParameterData)
            {
                queryStrings.Add(queryParameter.Parameter.Name, queryParameter.TestValue);
            }

            // API key rows take part only when their third column reads exactly "Query"; the first
            // and second columns supply the key name and value.
            foreach (DataGridViewRow row in dataGridViewApiKeys.Rows)
            {
                if (row.Cells[2].Value.ToString() == "Query")
                {
                    queryStrings.Add(row.Cells[0].Value.ToString(), row.Cells[1].Value.ToString());
                }
            }


            // The "?" is added only when at least one query entry exists, so a URL without query
            // parameters gets no trailing separator.
            if (queryStrings.Count > 0)
            {
                url += "?";
            }

            var sb = new StringBuilder();
            for (var i = 0; i < queryStrings.Count; i++)
            {
                // Keys are escaped once and reused for each of their values.
                var v = Uri.EscapeDataString(queryStrings.GetKey(i)) + "=";

                var values = queryStrings.GetValues(i);
                if (sb.Length > 0)
                    sb.Append('&');

                // A key added with a null value has no stored values, so it is written as "key="
                // with nothing after it.
                if (values == null || values.Length == 0)
                {
                    sb.Append(v);
                }
                else
                {
                    if (values.Length == 1)
                    {
                        sb.Append(v);
                        sb.Append(Uri.EscapeDataString(values[0]));
                    }
                    else
                    {
                        // A repeated key is written once per value, as in "tag=a&tag=b", rather
                        // than joined with commas.
                        for (int j = 0; j < values.Length; j++)
                        {
                            if (j > 0)
                                sb.Append('&');
                            sb.Append(v);
                            sb.Append(Uri.EscapeDataString(values[j]));

                        }
                    }
                }
            }

            textBoxUrl.Text = url + sb?.ToString();
        }

        /// <summary>
        /// Rebuilds the operation's query parameters from the query string of the URL typed in
        /// textBoxUrl. The text must parse as a Uri. Every existing query parameter and its test
        /// value is dropped first, so values entered earlier that are missing from the URL are
        /// lost.
        /// </summary>
        private void RefreshQueryParameters()
        {
            var uri = new Uri(textBoxUrl.Text);
            operation.Input.AllParameters.RemoveAll(p => p is QueryParameter);
            parametersWithValues.RemoveAll(p => p.Parameter.ParameterKind == ParameterKind.Query);
            // For a repeated key such as "?a=1&a=2", the indexer used below returns the values
            // joined with commas, so the new parameter's test value becomes "1,2".
            var queryStrings = HttpUtility.ParseQueryString(uri.Query);
            foreach (var queryParameterKey in queryStrings.AllKeys)
            {
                var parameter = operation.Input.QueryParameters.FirstOrDefault(p => p.Name == queryParameterKey);
                if (parameter == null)
                {
                    parameter = new QueryParameter
                    {
                        Name = queryParameterKey,
                        DisplayName = queryParameterKey,
                    };
                    operation.Input.AllParameters.Add(parameter);
                    parametersWithValues.Add(new ParameterWithValue() { Parameter = parameter, TestValue = queryStrings[queryParameterKey] });
                }
                else
                {
                    // Try to guess if this should be an array
                    parameter.IsArray = true;
                    parameter.CollectionFormat = ParameterCollectionFormat.Multi;
                }
            }
            // Redraws the parameter editor so it shows the rebuilt query list.
            LoadParametersControl();
        }

        /// <summary>
        /// Copies the path text into the operation and re-derives its path parameters. Test values
        /// are rebuilt only when the parameter sequence differs, compared with the parameters' own
        /// equality. When that happens, every path test value is reset to "", including values for
        /// parameters that did not change.
        /// </summary>
        private void RefreshUrlParameters()
        {
            operation.Resource = textBoxOperationPath.Text;

            // The old parameters are copied into a new list, which keeps a fixed snapshot to
            // compare against after the refresh.
            var oldPathParameters = new List<PathParameter>(operation.Input.PathParameters);
            operation.RefreshPathParameters();
            if (!operation.Input.PathParameters.SequenceEqual(oldPathParameters))
            {

                parametersWithValues.RemoveAll(p => p.Parameter.ParameterKind == ParameterKind.Path);
                foreach (var pathParameter in operation.Input.PathParameters)
                {
                    parametersWithValues.Add(new ParameterWithValue() { Parameter = pathParameter, TestValue = "" });
                }
                LoadParametersControl();
            }
        }

        /// <summary>
        /// Parameters are refreshed before the URL is rebuilt, so the preview substitutes
        /// placeholders for the new parameter set.
        /// </summary>
        private void textBoxOperationPath_TextChanged(object sender, EventArgs e)
        {
            RefreshUrlParameters();
            RefreshActualUrl();
        }

        /// <summary>
        /// Opens a property-grid dialog limited to the operation's identifier, display name,
        /// resource, method and description. After the dialog is accepted, the path parameters, the
        /// URL preview and the body tab are brought in line with the edited values.
        /// </summary>
        private void buttonEditOperation_Click(object sender, EventArgs e)
        {
            // Provide a PropertyGrid where only a few operation properties can be edited
            var propertyGrid = new AmazingPropertyGrid();
            propertyGrid.CategoryComparer = UISupport.CategorySortOrder;
            var propertyGridAdapter = new SortedReflectingPropertyGridAdapter(operation, null);

            // Ignore all public properties, then allow the editable ones again
            var operationProps = typeof(Operation).GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // All public instance properties are hidden first. Only the five removed below stay
            // visible, so properties added to Operation later remain hidden by default.
            foreach (var prop in operationProps)
            {
                propertyGridAdapter.IgnoreProperties.Add(prop);
            }

            var props = propertyGridAdapter;
            propertyGridAdapter.IgnoreProperties.Remove(typeof(Operation).GetProperty("Id"));
            propertyGridAdapter.IgnoreProperties.Remove(typeof(Operation).GetProperty("DisplayName"));
            propertyGridAdapter.IgnoreProperties.Remove(typeof(Operation).GetProperty("Resource"));
            propertyGridAdapter.IgnoreProperties.Remove(typeof(Operation).GetProperty("Method"));
            propertyGridAdapter.IgnoreProperties.Remove(typeof(Operation).GetProperty("Description"));

            // These entries are matched against the names shown in the grid, not against property
            // names, and set their display order.
            var sortComparer = new SortOrderComparer();
            sortComparer.SortOrder.Add("Identifier");
            sortComparer.SortOrder.Add("Resource");
            sortComparer.SortOrder.Add("Path");
            sortComparer.SortOrder.Add("Display name");
            sortComparer.SortOrder.Add("Description");
            sortComparer.SortOrder.Add("Http method");
            propertyGridAdapter.NameComparer = sortComparer;

            propertyGrid.PropertyGridAdapter = props;
            if (UISupport.ShowEditItemForm(operation, new List<Operation>(), "Edit operation", propertyGrid, null, false))
            {
                RefreshUrlParameters();
                RefreshActualUrl();
                AdjustUIBasedOnHttpMethod();
            }
        }

        /// <summary>
        /// Shows the Body tab only for methods other than GET, HEAD and DELETE. The comparison is
        /// case-sensitive, so a lowercase "get" still shows the tab. Re-inserting the tab at index
        /// 3 requires the tab control to hold at least three other pages.
        /// </summary>
        private void AdjustUIBasedOnHttpMethod()
        {
            buttonSendRequest.Text = $"Send {operation.HttpMethod} request";
            if (operation.HttpMethod == "GET" || operation.HttpMethod == "HEAD" || operation.HttpMethod == "DELETE")
            {
                if (tabControl1.Contains(tabPageBody))
                {
                    tabControl1.TabPages.Remove(tabPageBody);
                }
            }
            else
            {
                if (!tabControl1.Contains(tabPageBody))
                {
                    tabControl1.TabPages.Insert(3, tabPageBody);
                }
            }
        }

        /// <summary>
        /// Runs on a background task, so every UI change is marshalled through Invoke. With no
        /// models it only enables sending and leaves projectModels untouched. Otherwise sending
        /// stays disabled until the models compile. A compile error shows the errors and closes the
        /// designer. A successful compile loads the assembly into projectModels, which the example
        /// button uses to look up model types by name.
        /// </summary>
        private void CompileProjectModels()
        {
            try
            {
                if (!project.Models.Any())
                {
                    this.Invoke(new MethodInvoker(() => buttonSendRequest.Enabled = true));
                    return;
                }
                // This will disable send button if there's an exception in models
                this.Invoke(new MethodInvoker(() => buttonSendRequest.Enabled = false));
                var connectorProject = new ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject();
                foreach (var model in project.Models)
                {
                    var modelTemplate = new ModelTemplate();
                    modelTemplate.LoadParameters(model);
                    var modelSource = modelTemplate.TransformText();
                    // A GUID is appended to each file name so that models sharing a TypeName still
                    // get distinct source file names.
                    connectorProject.AddSourceFile(model.TypeName + Guid.NewGuid().ToString("N") + "_.cs", modelSource);
                }

                // Must define generic version of "Op_ + connectorGuidd" so that "Execute" can be called with correct responsetype even though actual TResponseType
                // type is not known at compile time
                // This Op-class will later be replaced by the actual one for MyWebService
                string opSource =
                @"
using ElbeRix.Connector.Generated.Rest.Model;
using System.Net.Http;
using ElbeRix.Flow.Connector.Rest;
namespace ElbeRix.Connector.Generated.Rest 
{
    public class Op_230636DE98D9495199C272EB775081C1<T> where T : class
    {
        private IRestApi restApi;
        public Op_230636DE98D9495199C272EB775081C1(IRestApi restApi)
        {
            this.restApi = restApi;
        }

        public T Execute(RestRequest rr, HttpResponseMessage msg)
        {
            return restApi.ParseResponse<T>(rr, msg);
        }
    }
}";
                // The generic class above is compiled along with the models, so its namespace and
                // "Model" using must match the namespace the model template emits.
                connectorProject.AddSourceFile("Op_230636DE98D9495199C272EB775081C1.cs", opSource);
                connectorProject.References = RestConnectorTemplate.ReferencedAssemblies.Select(AssemblyReference.FromAssemblyName).ToList();
                var results = CSharpCompiler.CompileProject(connectorProject, null, null);
                if (results.HasErrors)
                {
                    // A new topmost form is used as the owner so the message appears above other
                    // windows even though it is raised from the background task.
                    this.Invoke(new MethodInvoker(() => MessageBox.Show(new Form() { TopMost = true }, "There are issues in the project regarding models\r\n" + string.Join("\r\n", results.Errors), "Error")));
                    this.Invoke(new MethodInvoker(() => Close()));
                }
                else
                {
                    // The assembly is loaded from its raw bytes, and each recompile loads a new
                    // assembly that replaces the reference held in projectModels.
                    projectModels = Assembly.Load(results.CompiledAssembly.BinaryImage);
                    this.Invoke(new MethodInvoker(() => buttonSendRequest.Enabled = true));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a sample instance of the first body parameter's model and writes it to the body
        /// editor as JSON or XML, chosen by the content type. This requires a body parameter with a
        /// model and a successful compile of projectModels.
        /// </summary>
        private void textOnlyButtonExample_Click(object sender, EventArgs e)
        {
            // Creates an example object and populates the request with it
            void PopulateRuntime(Flow.ApiConnector.Contracts.InputParameterDescription description)
            {
                foreach (var childDescription in description.InputParameterDescriptions)
                {
                    if (childDescription.Type == ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.None)
                    {
                        if (childDescription.DotNetType == typeof(string))
                        {
                            childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed, Value = "" };
                        }
                        else if (childDescription.DotNetType == typeof(int) || childDescription.DotNetType == typeof(int?) || childDescription.DotNetType == typeof(long) || childDescription.DotNetType == typeof(long?) || childDescription.DotNetType == typeof(float) || childDescription.DotNetType == typeof(float?) || childDescription.DotNetType == typeof(double) || childDescription.DotNetType == typeof(double?))
                        {
                            // The enclosing branch has already matched a numeric type. Each case
                            // stores a zero of the exact CLR type, so the boxed value matches the
                            // property: a long? property receives (long)0 rather than an int.
                            if (childDescription.DotNetType == typeof(long) || childDescription.DotNetType == typeof(long?))
                            {
                                childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed, Value = (long)0 };
                            }
                            else if (childDescription.DotNetType == typeof(float) || childDescription.DotNetType == typeof(float?))
                            {
                                childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed, Value = (float)0 };
                            }
                            else if (childDescription.DotNetType == typeof(double) || childDescription.DotNetType == typeof(double?))
                            {
                                childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed, Value = (double)0 };
                            }
                            else
                            {
                                childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed, Value = (int)0 };
                            }
                        }
                        else
                        {
                            childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Fixed };
                        }
                    }
                    if (childDescription.Type == ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.List)
                    {
                        childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Variable };
                    }
                    if (childDescription.Type == ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable.VariableType.Dictionary)
                    {
                        childDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Dictionary };
                    }
                    // Recursion reaches every child, whatever its type, so nested objects are
                    // populated to any depth.
                    PopulateRuntime(childDescription);
                }
            }

            var model = operation.Input.BodyParameters[0].Model;
            // The type is resolved by full name in the compiled assembly, so the model namespace
            // here must match the one produced by the model template.
            var modelType = projectModels.GetType("ElbeRix.Connector.Generated.Rest.Model." + model.TypeName);
            var exampleInputDescription = DLLConverter.GetInputParameterDescription("id", "", true, modelType, null, BindingFlags.Instance | BindingFlags.Public, null, null);
            // The root object itself uses Variable mode, while its members receive the fixed
            // defaults assigned by PopulateRuntime.
            exampleInputDescription.RuntimeValue = new Flow.ApiConnector.Contracts.RuntimeConfiguration() { Mode = Flow.ApiConnector.Contracts.RuntimeMode.Variable };
            PopulateRuntime(exampleInputDescription);
            var runtimeObject = AssemblyCaller.GetRuntimeObject(exampleInputDescription, modelType, new Flow.Engine.Runtime.TrinketDictionary(), null);
            // "json" is tested before "xml", so a content type containing both is treated as JSON.
            // One containing neither leaves the editor unchanged.
            if (comboBoxContentType.Text.IndexOf("json", StringComparison.OrdinalIgnoreCase) > -1)
            {
                var sb = new StringBuilder();
                var output = new StringWriter(sb);
                var serializer = new Newtonsoft.Json.JsonSerializer() { Formatting = Newtonsoft.Json.Formatting.Indented };
                serializer.Serialize(output, runtimeObject);
                scintilla.Text = sb.ToString();
            }
            else if (comboBoxContentType.Text.IndexOf("xml", StringComparison.OrdinalIgnoreCase) > -1)
            {
                // The project's XML option chooses between DataContractSerializer and
                // XmlSerializer, because the two produce different element naming and ordering for
                // the same type.
                if (project.XmlOptions.Serializer == ElbeRix.Flow.Connector.Rest.Configuration.XmlSerializer.DataContractSerializer)
                {
                    var serializer = new DataContractSerializer(modelType);
                    var sb = new StringBuilder();
                    var stringWriter = new StringWriter(sb);
                    var xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Encoding = Encoding.UTF8;
                    xmlWriterSettings.Indent = true;
                    // The XML declaration is omitted in both branches, so the editor receives only
                    // the root element.
                    xmlWriterSettings.OmitXmlDeclaration = true;
                    using (var writer = XmlWriter.Create(stringWriter, xmlWriterSettings))
                    {
                        serializer.WriteObject(writer, runtimeObject);
                    }
                    scintilla.Text = sb.ToString();
                }
                else
                {
                    var serializer = new System.Xml.Serialization.XmlSerializer(modelType);
                    var sb = new StringBuilder();
                    var stringWriter = new StringWriter(sb);
                    var xmlWriterSettings = new XmlWriterSettings();
                    xmlWriterSettings.Indent = true;
                    xmlWriterSettings.OmitXmlDeclaration = true;
                    using (var writer = XmlWriter.Create(stringWriter, xmlWriterSettings))
                    {
                        serializer.Serialize(writer, runtimeObject);
                    }
                    scintilla.Text = sb.ToString();
                }
            }
        }

        /// <summary>
        /// Asks for a new model's name and description, then infers its structure from the body
        /// editor's JSON sample or XML. The model is attached to the first body parameter, creating
        /// a parameter named "body" when none exists. Validation against project.Models happens
        /// inside the edit dialog.
        /// </summary>
        private void textOnlyButtonCreateModel_Click(object sender, EventArgs e)
        {
            Model newModel = new Model();

            var props = new AmazingPropertyGrid() { CategoryComparer = UISupport.CategorySortOrder, Dock = DockStyle.Fill };
            var propertyGridAdapter = new SortedReflectingPropertyGridAdapter(newModel, null);
            // Members, base model, categories and XML naming are hidden because they come from
            // parsing the editor text, not from the dialog.
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("ExtensionData"));
            var sortComparer = new SortOrderComparer() { SortOrder = new List<string>() { "Name", "Description" } };
            propertyGridAdapter.NameComparer = sortComparer;
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("Members"));
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("BaseModel"));
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("Categories"));
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("XmlNamespace"));
            propertyGridAdapter.IgnoreProperties.Add(newModel.GetType().GetProperty("XmlTypeName"));
            props.PropertyGridAdapter = propertyGridAdapter;

            if (!UISupport.ShowEditItemForm(newModel, project.Models, "New Model", props, Model.ValidateNewModel, null, true))
                return;

            // The body parameter is added before parsing, so it remains on the operation even if
            // parsing fails below.
            if (!operation.Input.HasBodyParameters)
            {
                operation.Input.AllParameters.Add(new BodyParameter { Name = "body" });
            }

            var isJson = comboBoxContentType.Text.IndexOf("json", StringComparison.OrdinalIgnoreCase) > -1;
            var isXml = comboBoxContentType.Text.IndexOf("xml", StringComparison.OrdinalIgnoreCase) > -1;
            string message;
            List<Model> newModels;
            List<EnumModel> newEnums;
            if (isJson)
            {
                if (!Model.TryParseFromJson(scintilla.Text, Model.JsonKind.Sample, newModel.Name, out message, out newModels, out newEnums, true, true, true))
                {
                    MessageBox.Show(this, message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else if (isXml)
            {
                if (!Model.TryParseFromXml(scintilla.Text, out message, out newModels, true))
                {
                    MessageBox.Show(this, message, "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }
            else
            {
                MessageBox.Show(this, "You can only create models when content type is based on json or xml", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The first parsed model is treated as the root and takes the name and description
            // typed in the dialog.
            newModels[0].Description = newModel.Description;
            newModels[0].Name = newModel.Name;
            // Identity through == is checked first, and only then structural equality. The isJson
            // flag lets the structural comparison differ for JSON and XML models.
            var existingModel = project.Models.FirstOrDefault(m => m == newModels[0]) ??
                                project.Models.FirstOrDefault(m => m.StructureEquals(newModels[0], isJson));
            if (existingModel != null)
            {
                if (MessageBox.Show(this, "Project already contains a model, '" + existingModel.Name + "' that is logically equal to this new model.\r\nDo you want to use  '" + existingModel.Name + "' instead of creating a new model?", "Use existing model?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // When the user answers Yes, the existing model replaces the parsed root, so
                    // the Contains check below skips adding and recompiling.
                    newModels[0] = existingModel;
                }
            }
            if (!project.Models.Contains(newModels[0]))
            {
                project.Models.Add(newModels[0]);
                // The compile runs off the UI thread. The example button relies on projectModels,
                // which is only refreshed once that compile succeeds.
                Task.Run(() => CompileProjectModels());
            }
            operation.Input.BodyParameters[0].Model = newModels[0];
            // The model tree is cleared and rebuilt with one root node for the attached model,
            // expanded so its members are visible at once.
            treeViewModel.Nodes.Clear();
            treeViewModel.Nodes.Add(new ModelTreeNode(newModels[0], false, true));
            treeViewModel.Nodes[0].Expand();
            textOnlyButtonCreateModel.Enabled = true;
            textOnlyButtonExample.Enabled = true;
        }
    }
}
