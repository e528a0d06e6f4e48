/*
 * Imports a saved connector project into the editor and builds the current project in one of two
 * ways: generate and install it through the compiler service, or compile a standalone assembly and
 * save it to disk. Import decodes the file and lets the user choose its contents in ImportExport.
 * It then either replaces ConnectorProject.CurrentProject or merges into it, pointing the merged
 * items' RestProject at the current project. Both build paths validate first; if there are errors,
 * a dialog lists them with resolving options and reruns the same build once all are resolved. Each
 * build runs inside operationProgressInfo.Run, and the response captured by the lambda is checked
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.Connector.Rest.Configuration;
using System.IO;
using ElbeRix.Flow.ApiConnector.Compiler;
using System.Xml.Serialization;
using ElbeRix.Flow.ApiConnector;
using System.IO.Compression;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.Rest.CodeGen;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using ElbeRix.Flow.Connector.TaskAuthorization;
using System.Drawing;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Engine.Variables;
using ElbeRix.Flow.Connector.Rest.Configuration.Certificates;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using ConnectorProject = ElbeRix.Flow.Connector.Rest.Configuration.ConnectorProject;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    public partial class DefineOperations : Form
    {
        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Import project";
            dialog.AddExtension = true;
            dialog.Filter = "Rest connector project files (*.ncrcp)|*.ncrcp";
            dialog.DefaultExt = "ncrcp";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                operationProgressInfo.ResetStatus();

                // The whole file is read as text and decoded as base64. The progress info is reset
                // first and passed in, so the decode reports into a clean status.
                var project = ConnectorProject.FromBase64String(File.ReadAllText(dialog.FileName), serviceFactory, operationProgressInfo);

                var importForm = new ImportExport(project, false) { Icon = this.Icon, Text = "Import" };
                if (importForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog hands back the project to import, which may differ from the one
                    // decoded, so the local is replaced before either branch uses it.
                    project = importForm.ProjectToImportOrExport;
                    if (importForm.AddToCurrentProject)
                    {
                        // Nested containers and their operations are pointed at the current
                        // project before the lists are merged, so merged items don't keep a
                        // reference to the discarded imported project.
                        SetProject(ConnectorProject.CurrentProject, project.Containers);
                        project.Operations.ForEach(o => { o.RestProject = ConnectorProject.CurrentProject; });
                        // Each Union keeps the current items first and drops imported items that
                        // the element type's default equality treats as duplicates. Every list is
                        // rebuilt rather than appended to in place.
                        ConnectorProject.CurrentProject.Containers = ConnectorProject.CurrentProject.Containers.Union(project.Containers).ToList();
                        ConnectorProject.CurrentProject.Operations = ConnectorProject.CurrentProject.Operations.Union(project.Operations).ToList();
                        ConnectorProject.CurrentProject.Models = ConnectorProject.CurrentProject.Models.Union(project.Models).ToList();
                        ConnectorProject.CurrentProject.ModelTransforms = ConnectorProject.CurrentProject.ModelTransforms.Union(project.ModelTransforms).ToList();
                        ConnectorProject.CurrentProject.EnumModels = ConnectorProject.CurrentProject.EnumModels.Union(project.EnumModels).ToList();
                        // For parameters and outputs an existing key wins: an imported value whose
                        // key already exists is silently dropped.
                        foreach (var p in project.Parameters)
                        {
                            if (!ConnectorProject.CurrentProject.Parameters.ContainsKey(p.Key))
                            {
                                ConnectorProject.CurrentProject.Parameters.Add(p.Key, p.Value);
                            }
                        }

                        foreach (var op in project.Outputs)
                        {
                            if (!ConnectorProject.CurrentProject.Outputs.ContainsKey(op.Key))
                            {
                                ConnectorProject.CurrentProject.Outputs.Add(op.Key, op.Value);
                            }
                        }
                        // The order is reversed here, so imported authorization schemes come
                        // before the current ones in the merged list.
                        ConnectorProject.CurrentProject.AuthorizationSchemes = project.AuthorizationSchemes.Union(ConnectorProject.CurrentProject.AuthorizationSchemes).ToList();
                    }
                    else
                    {
                        // Replacing the project wholesale reassigns no RestProject references.
                        ConnectorProject.CurrentProject = project;
                    }

                    // The tree is refreshed after both merge and replace.
                    UISupport.PopulateTreeViewWithProject(treeViewConnectorOverview, ConnectorProject.CurrentProject, true);
                }
            }
        }

        /// <summary>
        /// Walks the container tree depth first. Each container gets the project, then its children
        /// are visited, then its own operations. For container A holding child B, each with one
        /// operation, the order is A, B, B's operation, A's operation. A null list ends the
        /// recursion.
        /// </summary>
        private static void SetProject(ConnectorProject project, List<OperationContainer> container)
        {
            if(container == null)
            {
                return;
            }

            foreach (var op in container)
            {
                op.RestProject = project;
                SetProject(project, op.Containers);
            
                foreach(var operation in op.Operations)
                {
                    operation.RestProject = project;
                }
            }
        }

        private void Build()
        {
            // Validation runs before any progress or service work.
            var errors = ValidateProject(ConnectorProject.CurrentProject);
            if (errors.Any())
            {
                // Build itself is passed as the rebuild callback, so resolving every listed
                // problem validates and builds again.
                ShowProjectErrorDialog(errors, Build);
                return;
            }

            try
            {
                operationProgressInfo.ResetStatus();
                RestServiceConnectorGenerationResponse response = null;
                operationProgressInfo.Run(() =>
                {
                    operationProgressInfo.HasOperationFailed = false;
                    operationProgressInfo.AutoIncreaseProgress(95, 500, 5);
                    operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Building...");

                    // The compilation project is derived from GetCurrentProject, and that project
                    // is later snapshotted on success.
                    var connectorProject = RestConnectorGenerator.GetCompilationProject(GetCurrentProject());
                    var service = serviceFactory.GetCompilerService();

                    var request = new RestServiceConnectorGeneratorRequest
                    {
                        Project = connectorProject,
                        ConnectorName = instanceName,
                        ConnectorTypeName = connectorTypeName
                    };
                    // The project is GZip-compressed with NetDataContractSerializer into
                    // CompressedProject, and Project is cleared so the request carries only the
                    // compressed form. The inner using must dispose the GZipStream before ToArray,
                    // or the final compressed block would be missing.
                    using (var stream = new MemoryStream())
                    {
                        using (var c = new GZipStream(stream, CompressionMode.Compress))
                        {
                            new NetDataContractSerializer().WriteObject(c, connectorProject);
                        }

                        request.CompressedProject = stream.ToArray();
                        request.Project = null;
                    }

                    response = service.Call(x => x.GenerateAndInstallRestConnector(request));


                    // Because && binds tighter than ||, this fails when there is no response, when
                    // there are service errors, or when compiler errors were returned.
                    if (response == null || response.Errors != null && response.Errors.Any() || response.CompiledAssembly.CompilationResults.Errors.Any())
                    {
                        // Service errors are logged as Critical and compiler errors as Error, so
                        // the progress log shows both kinds.
                        operationProgressInfo.HasOperationFailed = true;
                        if(response != null)
                        {
                            if(response.Errors != null)
                            {
                                foreach (var error in response.Errors)
                                {
                                    operationProgressInfo.AddLog(OperationProgressSourceLevels.Critical, error);
                                }
                            }

                            if (response.CompiledAssembly != null)
                            {
                                foreach (CompilerError error in response.CompiledAssembly.CompilationResults.Errors)
                                {
                                    operationProgressInfo.AddLog(OperationProgressSourceLevels.Error, error.ErrorText);
                                }
                            }
                        }
                    }

                    // The lambda returns null; the outcome travels through the captured response.
                    return null;
                });

                // Success needs a response, no service errors and no compiler errors. On success
                // the built version is stored, the project is snapshotted as base64 in
                // lastBuiltProject, the success flag is set and the form closes. Otherwise the
                // form stays open with the logged errors.
                if (response != null)
                {
                    if (response.Errors == null || !response.Errors.Any())
                    {
                        if (!response.CompiledAssembly.CompilationResults.Errors.Any())
                        {
                            TargetVersion = response.CompiledAssembly.AssemblyVersion;
                            lastBuiltProject = GetCurrentProject().ToBase64String();
                            ConnectorGeneratedOK = true;
                            MessageBox.Show("Connector successfully created");
                            Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from validation, serialization or the service call end up here as a
                // single message box.
                MessageBox.Show(this, "Failed to build\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonBuild_Click(object sender, EventArgs e)
        {
            // Only when Ctrl, Shift and Alt are all held does a masked prompt ask for an author
            // id. Clicking OK stores it in AuthorId of the current project.
            if ((Control.ModifierKeys == (Keys.Shift | Keys.Control | Keys.Alt)))
            {
                var pwdForm = new Form
                {
                    Width = 450,
                    Height = 68,
                    ShowInTaskbar = false,
                    ShowIcon = true,
                    ControlBox = false,
                    Icon = Icon,
                    Font = Font,
                    BackColor = BackColor,
                    Padding = new Padding(3),
                    Text = "Enter author id",
                    StartPosition = FormStartPosition.CenterParent,
                    FormBorderStyle = FormBorderStyle.FixedToolWindow
                };

                var textBox = new TextBox { Dock = DockStyle.Fill, PasswordChar = '•' };
                var btnOk = new Button { Text = "OK", Dock = DockStyle.Right, Width = 32 };
                btnOk.Click += (o, args) =>
                {
                    GetCurrentProject().AuthorId = textBox.Text;
                    pwdForm.Close();
                };
                pwdForm.Controls.Add(textBox);
                pwdForm.Controls.Add(btnOk);
                pwdForm.ShowDialog(this);
            }

            // The build runs whether or not the prompt was shown.
            Build();
        }

        private void BuildFixedConnector(FixedConnectorCreationConfig config)
        {
            var errors = ValidateProject(ConnectorProject.CurrentProject);
            if (errors.Any())
            {
                // The callback captures config, so a rebuild after the problems are resolved uses
                // the same configuration.
                ShowProjectErrorDialog(errors, () => BuildFixedConnector(config));
                return;
            }

            try
            {
                // The target file is chosen before any build work starts; cancelling returns with
                // nothing compiled.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.AddExtension = true;
                sfd.DefaultExt = ".dll";
                sfd.Filter = "dll files|*.dll";
                sfd.Title = "Select where to store connector";
                sfd.FileName = config.AssemblyName + ".dll";
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                operationProgressInfo.ResetStatus();
                ProjectCompilationResponse response = null;
                operationProgressInfo.Run(() =>
                {
                    operationProgressInfo.HasOperationFailed = false;
                    operationProgressInfo.AutoIncreaseProgress(95, 500, 5);
                    operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Building...");

                    var project = RestConnectorGenerator.GetCustomConnectorCompilationProject(GetCurrentProject(), config);
                    // The chosen file name overrides the configured assembly name: saving as
                    // MyConn.dll yields the assembly name MyConn whatever config.AssemblyName was.
                    project.AssemblyName = Path.GetFileNameWithoutExtension(sfd.FileName);
                    var service = serviceFactory.GetCompilerService();

                    var request = new ProjectCompilationRequest
                    {
                        Project = project,
                        RequestCompiledAssembly = true
                    };

                    response = service.Call(x => x.CompileProject(request));
                    if (response == null || response.Errors != null && response.Errors.Any() || response.CompiledAssembly.CompilationResults.Errors.Any())
                    {
                        operationProgressInfo.HasOperationFailed = true;
                        // These errors are objects rather than strings, so their ErrorText is
                        // logged.
                        if (response?.Errors != null)
                        {
                            foreach (var error in response.Errors)
                            {
                                operationProgressInfo.AddLog(OperationProgressSourceLevels.Critical, error.ErrorText);
                            }
                        }

                        if (response?.CompiledAssembly != null)
                        {
                            foreach (CompilerError error in response.CompiledAssembly.CompilationResults.Errors)
                            {
                                operationProgressInfo.AddLog(OperationProgressSourceLevels.Error, error.ErrorText);
                            }
                        }
                    }

                    return null;
                });

                if(response != null)
                {
                    if(response.Errors == null || !response.Errors.Any())
                    {
                        if(response.CompiledAssembly.CompilationResults.Errors.Any() == false)
                        {
                            // The DLL is written only on full success; neither outcome shows a
                            // message box, so the result is visible only in the progress log.
                            File.WriteAllBytes(sfd.FileName, response.CompiledAssembly.BinaryImage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Failed to build\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a modal dialog with one ProblemNotification per error tuple, holding the
        /// description and the optional resolving options. It wraps each option's action so that
        /// resolving removes the notification and, once none remain, closes the dialog and calls
        /// rebuild.
        /// </summary>
        private void ShowProjectErrorDialog(List<Tuple<string, List<ResolvingOption>>> errors, Action rebuild)
        {
            var errorForm = new Form()
            {
                Height = 600,
                Width = 880
            };

            errorForm.StartPosition = FormStartPosition.CenterParent;
            errorForm.Icon = Icon;
            errorForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // The title is pluralised: one error gives "Error in project", two give "Errors in
            // project".
            errorForm.Text = "Error" + ((errors.Count > 1) ? "s" : "") + " in project";
            errorForm.BackColor = Color.White;
            errorForm.ControlBox = false;

            var flp = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                AutoScroll = true,
                Padding = new Padding(9)
            };

            var buttonPanel = new Panel { BackColor = Color.FromArgb(240, 240, 240), Dock = DockStyle.Bottom, Height = 48, Padding = new Padding(0, 9, 9, 9) };

            var cancelButton = new Button { Text = "Cancel", Size = new Size(150, 50), Dock = DockStyle.Right };

            // Cancel only closes the dialog; rebuild is not called.
            cancelButton.Click += (o, args) => { errorForm.Close(); };

            buttonPanel.Controls.Add(cancelButton);

            foreach (var error in errors)
            {
                var notification = new ProblemNotification();                
                // Each notification is the form width minus 40, so 840 for the 880 form.
                notification.Width = errorForm.Width - 40;
                notification.SetProblemDescription(error.Item1);
                // An error without options still gets a notification, but no wrapper can remove
                // it, so the panel cannot empty and only Cancel closes the dialog.
                if (error.Item2 != null)
                {
                    foreach (var resolvingOption in error.Item2)
                    {
                        // The original action is captured before ResolvingAction is overwritten;
                        // otherwise the wrapper would call itself.
                        var originalAction = resolvingOption.ResolvingAction;
                        resolvingOption.ResolvingAction = () =>
                        {
                            // Locate actions only point at the problem, so their notification
                            // stays listed.
                            if (!resolvingOption.IsLocateProblemAction)
                            {
                                flp.Controls.Remove(notification);
                            }

                            originalAction();

                            // An empty panel means every listed problem was resolved, so the
                            // dialog closes and the build that opened it runs again, which validates
                            // anew and may reopen this dialog with any remaining errors.
                            if (flp.Controls.Count == 0)
                            {
                                errorForm.Close();
                                rebuild();
                            }
                        };
                    }

                    // Options are set up after wrapping, so the notification receives options that
                    // already carry the wrapped actions.
                    notification.SetupOptions(error.Item2);                    
                }

                flp.Controls.Add(notification);
            }

            errorForm.Controls.Add(flp);
            errorForm.Controls.Add(buttonPanel);

            // The dialog is modal, so the build that opened it does not continue until it closes.
            errorForm.ShowDialog(this);
        }
        
    }
}
