/*
 * Hosts a C# editor where one model transform is written, and lets the user test-compile it. The
 * constructor fills the editor from the given transform and then calls UpdateStandardCode, which
 * replaces that text with a prompt or the transform's checked code. Edits go out through the
 * CodeChanged event and are read back through Code. The test compile builds a separate generator
 * project from every project model and a temporary project holding only this transform, then
 * compiles it in the background.
 */
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.Connector.Rest.CodeGen.Template;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class TransformModel : UserControl
    {
        readonly Configuration.ConnectorProject project;
        readonly ModelTransform modelTransform;
        readonly Scintilla scintilla;

        public TransformModel(Configuration.ConnectorProject project, ModelTransform modelTransform)
        {
            this.project = project;
            // A null transform is swapped for a new instance, so the other methods can use the
            // field without null checks.
            this.modelTransform = modelTransform ??  new ModelTransform();
            InitializeComponent();

            scintilla = UISupport.GetCSScintilla();

            scintilla.Text = modelTransform?.Code?.Trim() ?? string.Empty;
            UpdateStandardCode();

            panelScintilla.Controls.Add(scintilla);
            // The handler is attached only after the initial text is set, so filling the editor
            // during construction does not raise CodeChanged.
            scintilla.TextChanged += Scintilla_TextChanged;
        }

        /// <summary>
        /// Offers completion lists: after "Global" it lists project parameters, and after "Model"
        /// it lists project models.
        /// </summary>
        private void ScintillaOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.OemPeriod)
            {
                // Texts of 20 characters or fewer skip the period handling entirely.
                if (scintilla.Text.Length > 20)
                {
                    // Checks the six characters just before the caret, so "Global." opens the list
                    // of parameter names.
                    if (scintilla.Text.Substring(scintilla.CurrentPos - "Global".Length, "Global".Length) == "Global")
                    {
                        // The key press is suppressed, so each list entry carries its own leading
                        // "." to stand in for the swallowed period.
                        scintilla.AutoComplete.StopCharacters = "";
                        scintilla.AutoComplete.DropRestOfWord = true;
                        ((INativeScintilla)scintilla).AutoCSetChooseSingle(false);
                        scintilla.AutoComplete.Show(1, project.Parameters.Keys.Select(k => "." + Configuration.ConnectorProject.GetValidIdentifier(k)));
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    }
                    else
                    {
                        var chr = scintilla.Text[scintilla.CurrentPos];
                        int index = scintilla.CurrentPos;
                        // Walks back from the caret until a space or tab has been read or index
                        // reaches 0. The substring can therefore keep the whitespace and one
                        // character before it, but the unanchored regex below still finds
                        // "Model_".
                        while (index > 0 && chr != ' ' && chr != '\t')
                        {
                            chr = scintilla.Text[index];
                            --index;
                        }

                        var currentWord = scintilla.Text.Substring(index, scintilla.CurrentPos - index);
                        var m = Regex.Match(currentWord, "Model_(?<gr1>.*)");

                        if (m.Success && project.Models.FirstOrDefault(m2 => m2.Name == m.Groups["gr1"].Value) != null)
                        {
                            Console.WriteLine("ab");
                            return;
                        }
                    }
                }
            }
            else if (e.Shift && e.KeyCode == Keys.OemMinus)
            {
                if (scintilla.Text.Substring(scintilla.CurrentPos - nameof(Model).Length, nameof(Model).Length) == nameof(Model))
                {
                    scintilla.AutoComplete.StopCharacters = "";
                    scintilla.AutoComplete.DropRestOfWord = true;
                    ((INativeScintilla)scintilla).AutoCSetChooseSingle(false);
                    // Non-identifier runs become one underscore, so a model named "Sales Order-2"
                    // is offered as "_Sales_Order_2". The leading "_" replaces the suppressed
                    // underscore key.
                    scintilla.AutoComplete.Show(1, project.Models.Select(k => "_" + Regex.Replace(k.Name, "[^0-9a-zA-Z_]+", "_")));
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            else
            {
                Console.WriteLine(e.KeyCode);
                scintilla.AutoComplete.List.Clear();
            }
        }

        /// <summary>
        /// Occurs on text changed
        /// </summary>
        public event EventHandler CodeChanged;
        /// <summary>
        /// Raised for every text change, including text set by UpdateStandardCode after
        /// construction.
        /// </summary>
        private void Scintilla_TextChanged(object sender, EventArgs e)
        {
            CodeChanged?.Invoke(this, EventArgs.Empty);
        }

        internal readonly List<EnumModel> NewEnumModels = new List<EnumModel>();


        /// <summary>
        /// Gets the code
        /// </summary>
        public string Code
        {
            // Returns the raw editor text, which is the prompt string when no source or target
            // model is chosen.
            get
            {
                return scintilla.Text;
            }
        }

        /// <summary>
        /// Updates the standard code
        /// </summary>
        public void UpdateStandardCode()
        {
            // Both models must be set and not Model.None. Otherwise the editor shows a prompt, and
            // any code it held is replaced.
            if (modelTransform.SourceModel == null ||
                modelTransform.SourceModel == Model.None ||
                modelTransform.TargetModel == null ||
                modelTransform.TargetModel == Model.None)
            {
                scintilla.Text = "Select source model and target model";
                return;
            }
            // The transform's code is checked before it is shown, and the result is taken from
            // modelTransform.Code.
            modelTransform.MakeSureCodeIsOk();
            scintilla.Text = modelTransform.Code;
        }

        private void buttonTestCompile_Click(object sender, EventArgs e)
        {
            var project = new ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject();

            foreach (var model in this.project.Models)
            {
                ModelTemplate modelTemplate = new ModelTemplate();
                modelTemplate.LoadParameters(model);
                string sourceCode = modelTemplate.TransformText();
                // The "N" format gives 32 hex digits with no hyphens, so "Order" becomes "Order"
                // plus those digits plus "_.cs". Two models with the same TypeName still get
                // different file names.
                project.AddSourceFile(model.TypeName + Guid.NewGuid().ToString("N") + "_.cs", sourceCode);
            }

            // This temporary project holds only the edited transform, plus the real project's
            // usings and parameters. The generated transformer and global parameters cover just
            // this case.
            var cProject = new Configuration.ConnectorProject();
            cProject.ModelTransforms.Add(modelTransform);
            cProject.TransformUsings = this.project.TransformUsings;
            cProject.Parameters = this.project.Parameters;
            ModelTransformTemplate modelTransformTemplate = new ModelTransformTemplate();
            modelTransformTemplate.LoadParameters(cProject);

            string transform = modelTransformTemplate.TransformText();
            project.AddSourceFile("ModelTransformer.cs", transform);

            GlobalParametersTemplate globalParams = new GlobalParametersTemplate();
            globalParams.LoadParameters(cProject);
            string gParams = globalParams.TransformText();
            project.AddSourceFile("GlobalParams.cs", gParams);

            project.References = RestConnectorTemplate.ReferencedAssemblies.Select(asn => AssemblyReference.FromAssemblyName(asn)).ToList();
            // The status is reset before each run. The background callback only sets
            // HasOperationFailed when compilation reports errors, and it returns null because
            // Run<object> needs a value.
            UISupport.OperationProgressInfo.ResetStatus();
            UISupport.OperationProgressInfo.Run<object>(() =>
            {
                var result = CSharpCompiler.CompileProject(project, "TransformAssembly", UISupport.OperationProgressInfo);
                if (result.HasErrors)
                {
                    UISupport.OperationProgressInfo.HasOperationFailed = true;
                }

                return null;
            });
        }
    }
}
