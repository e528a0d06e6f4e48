/*
 * Lets a user check the project's REST models against sample JSON or XML held in two editor tabs,
 * with a third tab showing the parsed result as a tree. When the form is shown, all models are
 * compiled on a background thread into an in-memory assembly, together with a small generic caller
 * class that hands an HttpResponseMessage to RestApi.ParseResponse. The test button wraps the
 * editor text in a synthetic response, calls that class by reflection and shows the converted
 * result in the preview tab. Other actions search the project for a model whose structure matches
 * the input, fill the editor with an example instance of a model, reformat the text, or import
 * content from a log file. The compiled assembly in projectModels is shared state: testing and
 * example generation depend on it, and adding or editing a model starts a new compile.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Connector.Rest.CodeGen.Template;
using ElbeRix.Flow.Connector.Rest.Configuration;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.Engine.Runtime;
using System.IO;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class ModelParsingTester : Form
    {
        /// <summary>
        /// Two editors hosted in the JSON and XML tab panels: scintilla holds JSON text and
        /// scintillaXml holds XML text, and each action reads the one for the tab that is selected.
        /// </summary>
        readonly ScintillaNET.Scintilla scintilla = new ScintillaNET.Scintilla();
        readonly ScintillaNET.Scintilla scintillaXml = new ScintillaNET.Scintilla();

        /// <summary>
        /// Source of all models. Finding a matching model can add a new model to this project.
        /// </summary>
        private readonly Configuration.ConnectorProject project;
        /// <summary>
        /// Tree owned by the caller. A model created here is also added under its first
        /// ModelTreeNodeRoot so both trees stay in step.
        /// </summary>
        private readonly TreeView treeViewConnectorOverview;
        /// <summary>
        /// Backing model for variableView. Each test replaces its contents with a single "Result"
        /// entry.
        /// </summary>
        private VariableValueTreeModel viewmodel = new VariableValueTreeModel();
        /// <summary>
        /// Null until the first background compile succeeds, then replaced by each later successful
        /// compile. It is written on a pool thread and read on the UI thread.
        /// </summary>
        private Assembly projectModels;

        /// <summary>
        /// Builds both editors and the preview tree, then fills the model tree with one root node
        /// that has a ModelTreeNode per project model.
        /// </summary>
        public ModelParsingTester(Configuration.ConnectorProject project, TreeView treeViewConnectorOverview)
        {
            InitializeComponent();
            this.project = project;
            this.treeViewConnectorOverview = treeViewConnectorOverview;

            // Margin 2 is a 20-pixel symbol margin and margin 0 shows line numbers in 23 pixels.
            // The XML editor below is set up the same way.
            scintilla.Margins[2].Type = ScintillaNET.MarginType.Symbol;
            scintilla.Margins[2].Width = 20;
            scintilla.Margins[0].Type = ScintillaNET.MarginType.Number;    //line margin
            scintilla.Margins[0].Width = 23;

            scintilla.Dock = DockStyle.Fill;
            scintilla.BorderStyle = BorderStyle.None;

            scintilla.Indentation.SmartIndentType = ScintillaNET.SmartIndent.CPP;
            scintilla.Indentation.ShowGuides = true;

            this.panelScintilla.Controls.Add(scintilla);

            // The JSON settings are applied after the editor is added to its panel.
            UISupport.SetupScintillaForJson(scintilla);

            scintillaXml.Margins[2].Type = ScintillaNET.MarginType.Symbol;
            scintillaXml.Margins[2].Width = 20;
            scintillaXml.Margins[0].Type = ScintillaNET.MarginType.Number;    //line margin
            scintillaXml.Margins[0].Width = 23;

            scintillaXml.Dock = DockStyle.Fill;
            scintillaXml.BorderStyle = BorderStyle.None;

            scintillaXml.Indentation.SmartIndentType = ScintillaNET.SmartIndent.CPP;
            scintillaXml.Indentation.ShowGuides = true;

            this.panelScintillaXml.Controls.Add(scintillaXml);

            UISupport.SetupScintillaForXml(scintillaXml);

            SetupVariableView();

            UISupport.SetupTreeView(this.treeViewModels);
            // This root becomes treeViewModels.Nodes[0], and the model search later adds new model
            // nodes under Nodes[0].
            var root = new TreeNodes.ModelTreeNodeRoot(project, null)
            {
                ShowCategories = true
            };

            project.Models.ForEach(m => root.Nodes.Add(new TreeNodes.ModelTreeNode(m, false, true)));
            this.treeViewModels.Nodes.Add(root);

            // add basic structur
            root.RefreshChildren(true);
            root.Expand();
        }

        /// <summary>
        /// Binds viewmodel to variableView and adds read-only controls: an icon and the Name
        /// property in the name column, and the Trinket.Value property in the value column.
        /// </summary>
        private void SetupVariableView()
        {
            variableView.Model = this.viewmodel;

            variableView.NodeControls.Add(new VariableNodeIcon { ParentColumn = variableColumn });
            variableView.NodeControls.Add(new NodeTextBox { DataPropertyName = "Name", EditEnabled = false, ParentColumn = variableColumn, UseCompatibleTextRendering = true });
            variableView.NodeControls.Add(new NodeTextBox { DataPropertyName = "Trinket.Value", EditEnabled = false, ParentColumn = valueColumn, UseCompatibleTextRendering = true });

            // Odd rows (1, 3, 5, …) get an AliceBlue band. The band is as wide as the form, not
            // the row rectangle, so it runs across both columns.
            variableView.RowDraw += (s, e) =>
            {
                if (e.Row % 2 == 1)
                {
                    e.Graphics.FillRectangle(Brushes.AliceBlue, new RectangleF(e.RowRect.Location, new SizeF(this.Width, e.RowRect.Height)));
                }
            };
        }

        /// <summary>
        /// imports sample json or xml content from log file.
        /// Finds something like "Content: { }" (or "Content: &lt;...&gt;" for xml), taking everything from the first { after "Content:" up to the last } in the file.
        /// </summary>
        private void buttonImportFromLogFile_Click(object sender, EventArgs ea)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Multiselect = false;

                if (DialogResult.OK == ofd.ShowDialog())
                {
                    if (tabControl1.SelectedTab == tabPageJson)
                    {
                        // RegexOptions.Singleline lets . match line breaks, so content that spans
                        // several log lines is still captured. The match is parsed and reindented,
                        // so text that is not valid JSON throws and reaches the catch below.
                        Match m = Regex.Match(File.ReadAllText(ofd.FileName), @"(?<=Content:[\s]*)\{.*\}", RegexOptions.Singleline);

                        if (!m.Success)
                        {
                            MessageBox.Show("Could not find json content in file", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        JToken token = JToken.Parse(m.Value);
                        scintilla.Text = token.ToString(Newtonsoft.Json.Formatting.Indented);
                    }
                    else if (tabControl1.SelectedTab == tabPageXml)
                    {
                        // XML counterpart of the JSON search. The text between the first < after
                        // "Content:" and the last > in the file is passed to FormatXml, which
                        // throws if it is not well-formed.
                        Match m = Regex.Match(File.ReadAllText(ofd.FileName), @"(?<=Content:[\s]*)\<.*\>", RegexOptions.Singleline);

                        if (!m.Success)
                        {
                            MessageBox.Show("Could not find xml content in file", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        scintillaXml.Text = FormatXml(m.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Builds the error text from the outer exception and each inner exception in turn,
                // one message per line.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ex.Message);
                ex = ex.InnerException;
                while (ex != null)
                {
                    sb.AppendLine(ex.Message);
                    ex = ex.InnerException;
                }

                MessageBox.Show("Failed.\r\n" + sb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reindents an XML string. The encoding comes from the declaration if it names one,
        /// otherwise UTF-8, and the declaration is written only if the input had one. For example,
        /// a declaration with encoding="utf-16" makes the writer emit UTF-16 bytes, and the same
        /// encoding decodes them below. An unknown encoding name makes Encoding.GetEncoding throw.
        /// </summary>
        private static string FormatXml(string xml)
        {
            var doc = XDocument.Parse(xml);
            var encoding = Encoding.UTF8;
            if (doc.Declaration != null && !string.IsNullOrEmpty(doc.Declaration.Encoding))
            {
                encoding = Encoding.GetEncoding(doc.Declaration.Encoding);
            }
            var xws = new XmlWriterSettings
            {
                OmitXmlDeclaration = (doc.Declaration == null),
                Indent = true,
                Encoding = encoding
            };

            using (var ms = new MemoryStream())
            {
                // The writer is disposed before reading so that its buffered output reaches the
                // stream. CloseOutput keeps its default of false, so the MemoryStream stays open.
                using (var xw = XmlWriter.Create(ms, xws))
                {
                    doc.Save(xw);
                }

                // Rewinds to the start after writing so that ReadToEnd returns the whole document.
                ms.Position = 0;

                using (var sr = new StreamReader(ms, encoding))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Runs through Task.Run, so every control access is marshalled with Invoke. With no models
        /// it returns at once and leaves the button and projectModels as they were.
        /// </summary>
        private void CompileProjectModels()
        {
            try
            {
                if (!project.Models.Any())
                {
                    return;
                }

                this.Invoke(new MethodInvoker(() =>
                {
                    // The test button stays disabled until the compile has finished.
                    buttonTestParseWith.Enabled = false;
                }));

                var connectorProject = new ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject();
                foreach (var m in project.Models)
                {
                    // Each model is rendered to C# source by ModelTemplate. The file name joins
                    // TypeName, a 32-character GUID in "N" format and "_.cs", so two models can
                    // never give the same file name.
                    var modelTemplate = new ModelTemplate();
                    modelTemplate.LoadParameters(m);

                    var code = modelTemplate.TransformText();
                    connectorProject.AddSourceFile(m.TypeName + Guid.NewGuid().ToString("N") + "_.cs", code);
                }

                // A generic wrapper whose Execute passes the response to IRestApi.ParseResponse<T>
                // with a new RestRequest. Closing it over a model type at run time lets the test
                // call the generic parse through reflection. Its full name is also looked up as a
                // string in buttonTestParseWith_Click, so both places must change together.
                var callerClassSource = @"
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

        public T Execute(HttpResponseMessage msg)
        {
            return restApi.ParseResponse<T>(new RestRequest(), msg);
        }
    }
}";
                connectorProject.AddSourceFile("Op_230636DE98D9495199C272EB775081C1.cs", callerClassSource);

                // The compile references the same assemblies as RestConnectorTemplate.
                connectorProject.References = RestConnectorTemplate.ReferencedAssemblies.Select(AssemblyReference.FromAssemblyName).ToList();

                var results = CSharpCompiler.CompileProject(connectorProject, null, null);

                // On compile errors the message is shown with a new TopMost form as owner so it
                // stays above other windows, and then this form closes.
                if (results.HasErrors)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(new Form { TopMost = true },
                            "There are issues in the project regarding models\r\n" +
                            String.Join("\r\n", results.Errors), "Error", MessageBoxButtons.OK);
                        this.Close();
                    }));
                }
                else
                {
                    // Each successful compile loads a new assembly from the compiled bytes, and
                    // projectModels points to the newest one.
                    projectModels = Assembly.Load(results.CompiledAssembly.BinaryImage);
                    this.Invoke(new MethodInvoker(() =>
                    {
                        // The button is enabled again only if a model node, not a category or
                        // parameter, is selected.
                        buttonTestParseWith.Enabled = (treeViewModels.SelectedNode is TreeNodes.ModelTreeNode);
                    }));
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Puts the selected model's name on the test button. Any other node kind disables the
        /// button.
        /// </summary>
        private void treeViewModels_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node is TreeNodes.ModelTreeNode tn)
            {
                buttonTestParseWith.Text = "TEST WITH " + tn.Model.Name;
                buttonTestParseWith.Enabled = true;
                buttonTestParseWith.Refresh();
            }
            else
            {
                buttonTestParseWith.Enabled = false;
            }
        }

        /// <summary>
        /// Feeds the active editor's text to the selected model's parser and shows the result in
        /// the preview tab. Any exception is reported together with its inner messages.
        /// </summary>
        private void buttonTestParseWith_Click(object sender, EventArgs e)
        {
            if (treeViewModels.SelectedNode is TreeNodes.ModelTreeNode tn)
            {
                try
                {
                    var model = tn.Model;

                    // A synthetic 200 OK response, so the parsing runs as it would for a real HTTP
                    // reply.
                    HttpResponseMessage rm = new HttpResponseMessage(System.Net.HttpStatusCode.OK);

                    // On the XML tab the body is a UTF-8 stream typed application/xml. On any
                    // other tab the JSON text is sent as StringContent typed application/json.
                    if (tabControl1.SelectedTab == tabPageXml)
                    {
                        if (scintillaXml.Text.Trim().Length == 0)
                        {
                            MessageBox.Show("No xml to test with", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        var streamContent = new StreamContent(new MemoryStream(Encoding.UTF8.GetBytes(this.scintillaXml.Text)) { Position = 0 });
                        streamContent.Headers.ContentType = new MediaTypeHeaderValue("application/xml");
                        rm.Content = streamContent;
                    }
                    else
                    {
                        if (scintilla.Text.Trim().Length == 0)
                        {
                            MessageBox.Show("No json to test with", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        rm.Content = new StringContent(this.scintilla.Text, Encoding.UTF8, "application/json");
                    }
                    // "`1" is the CLR name suffix of a generic type with one type parameter,
                    // needed to find the open generic caller class.
                    var callerType = projectModels.GetType("ElbeRix.Connector.Generated.Rest.Op_230636DE98D9495199C272EB775081C1`1");

                    // Generated model types live in the Model namespace that the caller source
                    // imports.
                    string typeName = "ElbeRix.Connector.Generated.Rest.Model." + model.TypeName;

                    Type modelType = projectModels.GetType(typeName);
                    var callerTypeWithModelType = callerType.MakeGenericType(modelType);

                    // RestApi with a default configuration, the JSON serializer and an empty array
                    // of task authorizations.
                    RestApi restApi = new RestApi(new RestConnectorConfiguration(),
                        new JsonDotNetSerializer(),
                        new TaskAuthorization.ITaskAuthorization[0]);

                    var instance = Activator.CreateInstance(callerTypeWithModelType, restApi);

                    var mi = callerTypeWithModelType.GetMethod("Execute");
                    // The parsed object is converted to a trinket, using in-memory storage for the
                    // treasurer and table factory, so the preview tree can show it.
                    var trinket = DLLConverter.ConvertToTrinket(mi.Invoke(instance, new object[] { rm }),
                        new InMemoryTreasurer(null), TableTrinketFactory.StoreInMemoryFactory());

                    this.viewmodel.UpdateTrinkets(
                        new List<NamedTrinket> {
                            new NamedTrinket("Result", trinket)
                        });

                    // Expands the top-level "Result" node so its first level is visible.
                    if (variableView.Root.Children.Count > 0)
                    {
                        variableView.Root.Children[0].Expand();
                    }

                    tabControl1.SelectedTab = tabPagePreview;
                }
                catch (Exception ex)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(ex.Message);
                    ex = ex.InnerException;
                    while (ex != null)
                    {
                        sb.AppendLine(ex.Message);
                        ex = ex.InnerException;
                    }

                    MessageBox.Show("Failed.\r\n" + sb.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Compiling starts only after the form is on screen and runs off the UI thread, so the
        /// window stays responsive.
        /// </summary>
        private void ModelParsingTester_Shown(object sender, EventArgs e)
        {
            Task.Run(CompileProjectModels);
        }

        /// <summary>
        /// Double-clicking a parameter node opens it for editing in a property grid. Names used by
        /// the parameter's siblings, under a parent model or a parent parameter, are blocked. If
        /// the edit is saved, the models are compiled again.
        /// </summary>
        private void treeViewModels_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node;
            if (node is TreeNodes.ModelParameterTreeNode mpt)
            {
                var pg = new AmazingPropertyGrid
                {
                    CategoryComparer = ElbeRix.Flow.Connector.Rest.ProjectTool.UISupport.CategorySortOrder,
                    Dock = DockStyle.Fill
                };
                mpt.ModelParameter.SetupForPropertyGrid(pg, project, mpt);

                // what are the current model names
                List<ModelParameter> moreBlockedNames = new List<ModelParameter>();
                if (mpt.Parent is TreeNodes.ModelTreeNode mtn)
                {
                    moreBlockedNames = mtn.Model.Members.Where(m => m != mpt.ModelParameter).ToList();
                }
                else if (mpt.Parent is TreeNodes.ModelParameterTreeNode mpt2)
                {
                    moreBlockedNames = mpt2.ModelParameter.Members.Where(m => m != mpt.ModelParameter).ToList();
                }

                if (UISupport.ShowEditItemForm(mpt.ModelParameter, moreBlockedNames, "Edit", pg, ModelParameter.BasicValidation, null, false))
                {
                    Task.Run(CompileProjectModels);
                }
            }
        }

        private void buttonFindMatchingModel_Click(object sender, EventArgs e)
        {
            string error = "";
            bool success = false;
            List<Model> models = new List<Model>();
            if (tabControl1.SelectedTab == tabPageJson)
            {
                // Parses the sample into candidate models, and models[0] is taken as the top-level
                // model. The XML branch below does the same, and on the preview tab success stays
                // false.
                success = Model.TryParseFromJson(scintilla.Text, Model.JsonKind.Sample, "newModel", out error, out models, out _, true, true, true);
            }
            else if (tabControl1.SelectedTab == tabPageXml)
            {
                success = Model.TryParseFromXml(scintillaXml.Text, out error, out models, true);
            }

            if (success)
            {
                // StructureEquals with true compares shape only, so a model with different names
                // still matches.
                var model = models[0];
                // find matching model
                var matchingModel = this.project.Models.FirstOrDefault(
                    m => m.StructureEquals(model, true)); // ignore names

                if (matchingModel == null)
                {
                    // Only Yes continues. No and Cancel both return without changes.
                    if (DialogResult.Yes == MessageBox.Show(
                            "No model matches this input.\r\n" +
                            "Do you want to create a new model based on this input?", "No match",
                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        // create a new definition based on this
                        if (UISupport.ShowEditItemForm(
                            model, project.Models, "New model", model.GetAmazingPropertyGridForNewModel(
                                this.treeViewConnectorOverview), Model.ValidateNewModel, null, true))
                        {
                            // add model
                            project.Models.Add(model);

                            // rebuild proxy
                            Task.Run(CompileProjectModels);

                            // The new node goes under Nodes[0], the root built in the constructor,
                            // and is scrolled into view.
                            var mmodel = new TreeNodes.ModelTreeNode(model, false, true);
                            this.treeViewModels.Nodes[0].Nodes.Add(mmodel);
                            mmodel.EnsureVisible();

                            // update left tree: just add the new model
                            var child = this.treeViewConnectorOverview.Nodes.OfType<TreeNodes.ModelTreeNodeRoot>().First();
                            // First() throws if the overview tree has no ModelTreeNodeRoot.
                            child.Nodes.Add(new TreeNodes.ModelTreeNode(model, false, true));
                            child.RefreshChildren(true);
                        }
                    }
                    return;
                }
                else
                {
                    // Looks for the matching model only among the root's direct children. If none
                    // is found, mmodel is null and the selection is cleared.
                    var mmodel = this.treeViewModels.Nodes[0].Nodes.OfType<TreeNodes.ModelTreeNode>()
                        .FirstOrDefault(m => m.Model == matchingModel);

                    this.treeViewModels.SelectedNode = mmodel;

                    // select model
                    MessageBox.Show("Model '" + matchingModel.Name + "' matches this input");
                }
            }
            else
            {
                MessageBox.Show("Failed, \r\n" + error, "Error parsing model", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reindents the active editor's text. Parse errors are swallowed, so invalid text is left
        /// as it was.
        /// </summary>
        private void buttonBeautify_Click(object sender, EventArgs e)
        {
            try
            {
                if (tabControl1.SelectedTab == tabPageJson)
                {
                    var jt = JToken.Parse(scintilla.Text);
                    scintilla.Text = jt.ToString(Newtonsoft.Json.Formatting.Indented);
                }
                else if (tabControl1.SelectedTab == tabPageXml)
                {
                    scintillaXml.Text = FormatXml(scintillaXml.Text);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The preview tab disables formatting and testing. Switching to any other tab enables both
        /// again, whatever node is selected.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.buttonBeautify.Enabled =
                !(this.tabControl1.SelectedTab == this.tabPagePreview);
            this.buttonTestParseWith.Enabled =
                !(this.tabControl1.SelectedTab == this.tabPagePreview);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fills the active editor with a serialized example of the selected model. It works only
        /// when a model node is selected, the preview tab is not active and a compiled assembly
        /// exists.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (treeViewModels.SelectedNode is TreeNodes.ModelTreeNode tn)
            {
                if (tabControl1.SelectedTab != tabPagePreview)
                {
                    var model = tn.Model;
                    if (projectModels == null)
                    {
                        MessageBox.Show("The models are not compiled yet", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    var type = projectModels.GetType("ElbeRix.Connector.Generated.Rest.Model." + model.TypeName);

                    // create some proper data
                    InputParameterDescription id = DLLConverter.GetInputParameterDescription("id",
                        "", true, type, null, BindingFlags.Public | BindingFlags.Instance, null,
                        null);
                    // The root description is set to List mode before its children are filled with
                    // default values.
                    id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.List };
                    PopulateRuntime(id);

                    // AssemblyCaller builds an instance of the generated type from the filled
                    // descriptions.
                    var instance = AssemblyCaller.GetRuntimeObject(id, type, new TrinketDictionary(), null);

                    if (tabControl1.SelectedTab == tabPageJson)
                    {
                        var stringwriter = new StringBuilder();
                        var serializer = new JsonSerializer();
                        using (JsonTextWriter writer = new JsonTextWriter(new StringWriter(stringwriter)))
                        {
                            serializer.Formatting = Newtonsoft.Json.Formatting.Indented;
                            serializer.Serialize(writer, instance);
                        }

                        scintilla.Text = stringwriter.ToString();
                    }
                    if (tabControl1.SelectedTab == tabPageXml)
                    {
                        // XML is written with the serializer that the project's XmlOptions
                        // selects. No XML declaration is written, and the writer writes into a
                        // StringBuilder.
                        if (project.XmlOptions.Serializer == XmlSerializer.DataContractSerializer)
                        {
                            System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(type);

                            var builder = new StringBuilder();
                            var strWriter = new StringWriter(builder);

                            var xws = new XmlWriterSettings();
                            xws.Encoding = Encoding.UTF8;
                            xws.Indent = true;
                            xws.OmitXmlDeclaration = true;
                            using (var xw = XmlWriter.Create(strWriter, xws))
                            {
                                serializer.WriteObject(xw, instance);
                            }

                            scintillaXml.Text = builder.ToString();
                        }
                        else
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer(type);

                            var builder = new StringBuilder();
                            var strWriter = new StringWriter(builder);

                            var xws = new XmlWriterSettings();
                            xws.Indent = true;
                            xws.OmitXmlDeclaration = true;
                            using (var xw = XmlWriter.Create(strWriter, xws))
                            {
                                serializer.Serialize(xw, instance);
                            }

                            scintillaXml.Text = builder.ToString();
                        }
                    }
                }
            }

            // Walks the description tree recursively and gives each node a default value. Strings
            // get "", numeric types get a zero of the matching CLR type (long 0L, float 0.0f,
            // double 0.0, otherwise int 0), other single values get Value mode with no value, and
            // lists and dictionaries get empty List or Dictionary mode. For example, a nested
            // object whose child is a double property ends with that child set to 0.0.
            void PopulateRuntime(InputParameterDescription description)
            {
                foreach (var id in description.InputParameterDescriptions)
                {
                    if (id.Type == WorkflowVariable.VariableType.Single)
                    {
                        if (id.DotNetType == typeof(string))
                        {
                            id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value, Value = "" };
                        }
                        else
                        if (id.DotNetType == typeof(int) ||
                            id.DotNetType == typeof(int?) ||
                            id.DotNetType == typeof(long) ||
                            id.DotNetType == typeof(long?) ||
                            id.DotNetType == typeof(float) ||
                            id.DotNetType == typeof(float?) ||
                            id.DotNetType == typeof(double) ||
                            id.DotNetType == typeof(double?))
                        {
                            if (id.DotNetType == typeof(long) ||
                            id.DotNetType == typeof(long?))
                            {
                                id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value, Value = 0L };
                            }
                            else
                            if (id.DotNetType == typeof(float) ||
                                id.DotNetType == typeof(float?))
                            {
                                id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value, Value = 0.0f };
                            }
                            else
                            if (id.DotNetType == typeof(double) ||
                                id.DotNetType == typeof(double?))
                            {
                                id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value, Value = 0.0 };
                            }
                            else
                            {
                                id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value, Value = 0 };
                            }
                        }
                        else
                        {
                            id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Value };
                        }
                    }
                    if (id.Type == WorkflowVariable.VariableType.List)
                    {
                        id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.List };
                    }
                    if (id.Type == WorkflowVariable.VariableType.Dictionary)
                    {
                        id.RuntimeValue = new RuntimeConfiguration { Mode = RuntimeMode.Dictionary };
                    }

                    PopulateRuntime(id);
                }
            }
        }

        /// <summary>
        /// A right-click selects the node under the cursor, so "Generate example" in the context
        /// menu acts on that node. Clicking empty space sets the selection to null.
        /// </summary>
        private void treeViewModels_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                treeViewModels.SelectedNode = treeViewModels.GetNodeAt(e.X, e.Y);
            }
        }
    }
}
