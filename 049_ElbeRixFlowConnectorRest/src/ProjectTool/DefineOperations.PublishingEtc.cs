/*
 * Publishes the connector: the project is saved, serialized with a DocumentWriter, written to
 * CurrentPath and, optionally, registered with a backend at the configured base address. In export
 * mode it stops after writing and closes the form. Otherwise, when registering, it PUTs each
 * base-document setting and then POSTs the whole project. It then reports progress and wires up
 * the progress form's links and exit. When operations exist, it builds the final API connector
 * document. Inspect must succeed before anything is saved.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using NodeModel;
	using ElbeRix.Flow.Connector.Rest.Configuration;
	using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
	using System.Text;
	using System.Windows.Forms;
	using System.Xml;
	using System.Xml.Linq;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using ElbeRix.Controls.PropertyGrid;
	using ElbeRix.Flow.ApiConnector;
	using ElbeRix.Flow.Engine.Framework.Serialization;

	partial class DefineOperations
	{
		/// <summary>
		/// With exportAndCloseFormAfter true, the settings editor, the register prompt and the
		/// no-operations prompt are all skipped, and the method returns after writing the file.
		/// </summary>
		private void Publish(bool exportAndCloseFormAfter = false)
		{
			bool registerAlsoInDatabase = false;
			// The settings are shown as indented JSON in a text editor, and the returned text is
			// deserialized back to replace ConnectorSettings. This happens only when not exporting
			// and a BaseAddress is set.
			if (!exportAndCloseFormAfter && !string.IsNullOrWhiteSpace(ConnectorProject.CurrentProject.ServiceConnection.BaseAddress))
			{
				var connectorJson = UISupport.ShowEditTextForm(JsonConvert.SerializeObject(this.RootTreeNode.ConnectorProject.ConnectorSettings, Newtonsoft.Json.Formatting.Indented), new (string Title, Func<string, string> Highlighter, Action<string> Checker)[] { ("json", null, null) });
				var connectorSettings = JsonConvert.DeserializeObject<RestConnectorSettings>(connectorJson);
				this.RootTreeNode.ConnectorProject.ConnectorSettings = connectorSettings;

				// Only Yes turns on registration; No and Cancel both leave it off.
				registerAlsoInDatabase = MessageBox.Show(this, "Do you also want to publish the connector against the specified baseurl?", "Publish?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes;
			}
			
			// The conditions short-circuit, so the no-operations question appears only when not
			// exporting, not registering and with an empty operations list. Only Yes there
			// continues.
			if (exportAndCloseFormAfter ||
				registerAlsoInDatabase ||
				ConnectorProject.CurrentProject.Operations.Any() ||
				MessageBox.Show(this, "This is probably an accumulator connector (it has no operations), do you still want to publish?", "Publish?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// do the inspection anyway
				if (!this.Inspect())
				{
					MessageBox.Show(this, "Validating not successful, connector cannot be published (errors appeared)", "publishingstatus",
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				var progressForm = UISupport.ShowProgressForm();
				progressForm.Text = "Publishing connector";
				progressForm.IsIndeterminate = false;
				progressForm.StatusMessage = "Initializing publishing of connector...";

				this.SaveProject();

				progressForm.CurrentProgress = 1;
				progressForm.CurrentOperation = "Publishing connector...";

				var startTime = DateTime.Now;
				
				var filename = this.CurrentPath;
				var sb = new StringBuilder();
				using var textWriter = new StringWriter(sb);
				var documentWriter = new DocumentWriter(textWriter);

				progressForm.CurrentOperation = "Publishing connector exporting settings...";
				progressForm.CurrentProgress = 2;
				// A false result from Serialize ends the publish before anything is written to
				// disk.
				if (ConnectorProject.CurrentProject.Serialize(documentWriter, "rest") == false)
				{
					// canceled
					return;
				}

				// Both writers are flushed so the StringBuilder holds the complete output before
				// it is written to CurrentPath.
				documentWriter.Flush();
				textWriter.Flush();

				progressForm.CurrentOperation = "Publishing connector - saving ";
				progressForm.CurrentProgress = 3;
				File.WriteAllText(this.CurrentPath, sb.ToString());

				progressForm.CurrentOperation = "Try to load the saved connector to verify it";
				progressForm.CurrentProgress = 5;
				try
				{
					var connectorProject2 = ConnectorProject.LoadProject(null, filename);
				}
				catch(Exception ee)
				{
				}

				// In export mode the form closes with OK only when the root node is no longer
				// dirty; otherwise it stays open.
				if (exportAndCloseFormAfter)
				{
					progressForm.Close();
					if (this.RootTreeNode.IsDirty == false)
					{
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
					return;
				}

				try
				{
					if (registerAlsoInDatabase)
					{
						try
						{
							progressForm.CurrentOperation = "Registering connector on basepath";
							progressForm.CurrentProgress = 4;
							var baseDoc = this.RootTreeNode.ConnectorProject.ValidateAndReturnFirstBaseDocument(out _);
							if (baseDoc != null)
							{
								// first PUT all settings and then the actual connector descriptor
								var settingsPath = ((ApiCall)baseDoc.PutOperations.ResourceCalls.First(o => o is ApiCall call && call.RecordType == RecordType.Setting)).Path;
								var connectorPath = ((ApiCall)baseDoc.PutOperations.ResourceCalls.First(o => o is ApiCall call && call.RecordType == RecordType.Descriptor)).Path;

								var client = this.RootTreeNode.ConnectorProject.GetHttpClient();
								foreach (var setting in baseDoc.ConnectorSettings)
								{
									// The UUID header is removed before each setting, so one
									// setting's UUID never carries over to the next. Settings with
									// an empty Guid are sent without it.
									if (client.DefaultRequestHeaders.Contains(connectorSettingUUIDHeader))
									{
										client.DefaultRequestHeaders.Remove(connectorSettingUUIDHeader);
									}

									if (setting.UUID != Guid.Empty)
									{
										client.DefaultRequestHeaders.Add(connectorSettingUUIDHeader, setting.UUID.ToString());
									}

									// Each setting is PUT to "{settingsPath}/{Name}". A failed
									// status throws, which skips the remaining settings and the
									// POST.
									var result = client.PutAsJsonAsync($"{settingsPath}/{setting.Name}", setting).Result;
									result.EnsureSuccessStatusCode();
								}

								// Reduces each operation's settings to those whose names are not
								// already base settings. For example, base [A] with operation [A,
								// B] leaves the operation with [B]. If every operation setting
								// matches a base name, the list stays null and the operation keeps
								// its original settings.
								foreach (var op in this.RootTreeNode.ConnectorProject.Operations)
								{
									List<ConnectorSetting> copiedConnectorSettings = null;
									if (op.ConnectorSettings != null)
									{
										foreach (var operationConnectorSetting in op.ConnectorSettings ?? new List<ConnectorSetting>())
											if (baseDoc.ConnectorSettings.All(baseSetting => baseSetting.Name != operationConnectorSetting.Name))
											{
												if (copiedConnectorSettings == null)
													copiedConnectorSettings = new List<ConnectorSetting>();

												copiedConnectorSettings.Add(operationConnectorSetting);
											}

										if (copiedConnectorSettings != null)
											op.ConnectorSettings = copiedConnectorSettings;
									}
								}

								// .Result blocks the UI thread until the backend answers; a
								// non-success status code raises an error.
								var result2 = client.PostAsJsonAsync<ConnectorProject>(connectorPath, this.RootTreeNode.ConnectorProject).Result;
								result2.EnsureSuccessStatusCode();
							}
						}
						catch (Exception exp)
						{
							// Registration errors are only shown; the method continues and still
							// reports "Done".
							UISupport.ShowError("There was an error when publishing connector to backend baseurl: " + exp.Message);
						}
					}

					progressForm.CurrentOperation = "Done";
					progressForm.CurrentProgress = 5;
					progressForm.AddInformationMessageWithTimestamp($"Connector exported in {(DateTime.Now - startTime).TotalSeconds} seconds", "exportedMessage");
					progressForm.LogMessage($"Export done.");
					// Reads the embedded vstemplate resource and replaces "projectfilefile",
					// ignoring case, with the file's name plus the project extension. It writes
					// the result next to the saved file with a .vstemplate extension.
					Action openInVisualStudio = () =>
					{
						using (var stream = this.GetType().Assembly.GetManifestResourceStream(this.GetType().Namespace + ".visualstudio.text.vstemplate"))
						{
							using (var reader = new StreamReader(stream))
							{
								var vstemplate = reader.ReadToEnd().Replace("projectfilefile", Path.GetFileNameWithoutExtension(filename) + $".{ConnectorProject.CurrentProject.ProjectFileExtension}", StringComparison.OrdinalIgnoreCase);
								File.WriteAllText(Path.ChangeExtension(filename, ".vstemplate"), vstemplate);
							}
						}
					};

					// The Visual Studio option is offered only when the connector has no
					// operations.
					if (ConnectorProject.CurrentProject.Operations.Any())
					{
						progressForm.AddInformationMessageWithTimestamp($"Generating connector response classes", "exportedMessageClasses");
					}
					else
					{
						progressForm.AddInformationMessageWithTimestamp($"Connector file published successfully, nothing more to do", "exportedMessageClasses", new ResolvingOption("Open in Visual Studio as connector project", openInVisualStudio));
					}

					progressForm.LinkClicked += (sender, args) =>
						Process.Start(new ProcessStartInfo(args.LinkText) { UseShellExecute = true });

					// Closing the progress form closes this form with OK only if nothing is dirty.
					progressForm.ExitForm += (o, eventArgs) =>
					{
						if (this.RootTreeNode.IsDirty == false)
						{
							this.DialogResult = DialogResult.OK;
							this.Close();
						}
					};

					// A connector without operations stops here, so no API document is built.
					if (ConnectorProject.CurrentProject.Operations.Any() == false)
					{
						return;
					}

					// Builds the final document with S7 mapping initialisation, passing the
					// progress form for reporting. Here only its ExchangeTypes are checked.
					var document =
						ConnectorProject.CurrentProject.CreateFinalAPIConnectorDocument(false, c => ConnectorMapping.InitializeS7Mapping(c), false, null, progressForm);

					if (document.ExchangeTypes.Any() == false)
					{
						progressForm.AddInformationMessageWithTimestamp($"There were no result data to create classes for (there were no intermediate or final output available in any operations defined in connector)", "emptyOperations");
					}

					progressForm.CurrentProgress = 100;
					progressForm.CurrentOperation = "Done";
					
				}
				catch (Exception ex)
				{
					// Catches failures outside the registration block and shows the message
					// through Invoke on the progress form, which owns the dialog.
					progressForm.LogMessage($"Error: {ex.Message}");

					progressForm.Invoke(new Action(() => MessageBox.Show(progressForm, ex.Message, "Error during publication")));
					progressForm.CurrentOperation = "Error";
				}
			}
		}
	}
}
