/*
 * Handles the outgoing-request side of the operation designer form: the chosen content type, the
 * authorization and API-key header rows, a file picked as a stream body, importing a URL, and
 * saving or loading test sessions. Several handlers share the outgoing headers grid, keeping rows
 * such as Content-Type and Authorization in step with other controls and marking those rows
 * read-only. The form's operation, parametersWithValues list, streamBody file and editor text are
 * read by GetTestSession and written back when a session is opened. Sessions are stored as a
 * TestSession serialized with DataContractSerializer, gzip-compressed and then Base64-encoded, and
 * loading reverses these steps in the opposite order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using XMR.RestConnector._1._0._0._0;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal partial class OperationDesigner : Form
    {
        /// <summary>
        /// Stores the new content type on the operation, then updates the body editor, syntax
        /// highlighting, the Content-Type header row and stream mode to match it.
        /// </summary>
        private void comboBoxContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            operation.ContentType = comboBoxContentType.Text;

            // For these two exact strings, the body editor and its buttons are disabled; any other
            // value turns them back on.
            if (comboBoxContentType.Text == "application/x-www-form-urlencoded" || comboBoxContentType.Text == "multipart/form-data")
            {
                panelScintilla.Enabled = false;
                panelOutgoingBodyButtons.Enabled = false;
            }
            else
            {
                panelScintilla.Enabled = true;
                panelOutgoingBodyButtons.Enabled = true;
            }

            // This is a case-insensitive substring test, so "text/xml" and "application/soap+xml"
            // both count as XML and enable model creation; every other type gets JSON
            // highlighting.
            if (comboBoxContentType.Text.IndexOf("xml", StringComparison.OrdinalIgnoreCase) > -1)
            {
                textOnlyButtonCreateModel.Enabled = true;
                UISupport.SetupScintillaForXml(scintilla);
            }
            else
            {
                UISupport.SetupScintillaForJson(scintilla);
            }

            // The name match is ordinal and case-sensitive. Every matching row gets the new value,
            // and if no row matches, a read-only Content-Type row is appended.
            var foundContentTypeHeader = false;
            for (var i = 0; i < dataGridViewOutgoingHeaders.Rows.Count; i++)
            {
                if (dataGridViewOutgoingHeaders.Rows[i].Cells[0].Value.ToString() == "Content-Type")
                {
                    dataGridViewOutgoingHeaders.Rows[i].Cells[1].Value = comboBoxContentType.Text;
                    foundContentTypeHeader = true;
                }
            }
            if (!foundContentTypeHeader)
            {
                dataGridViewOutgoingHeaders.Rows.Add("Content-Type", comboBoxContentType.Text);
                dataGridViewOutgoingHeaders.Rows[dataGridViewOutgoingHeaders.Rows.Count - 1].ReadOnly = true;
            }


            // In stream mode the editor shows a description of the chosen file, or a prompt if
            // none has been picked. Leaving stream mode clears that text only if the load button
            // was visible, so an ordinary body typed by the user is kept.
            if (comboBoxContentType.Text == "application/octet-stream")
            {
                buttonLoadStream.Visible = true;
                scintilla.Text = streamBody != null
                    ? "File: " + streamBody.FullName + " selected as outgoing stream.\r\nIt is " + streamBody.Length + " bytes long"
                    : @"Select file to send as stream";
            }
            else
            {
                if (buttonLoadStream.Visible)
                    scintilla.Text = "";
                buttonLoadStream.Visible = false;
            }
        }

        private async void buttonSendRequest_Click(object sender, EventArgs e)
        {
            await CheckAndSendRequest(null);
        }



        /// <summary>
        /// Returns either an existing project model whose structure matches, which is not added
        /// again, or the given model after adding it to the project. Yes is the default button.
        /// Compilation after an add runs on the thread pool without being awaited, so the caller
        /// gets the model before compilation finishes.
        /// </summary>
        private Model AddModelToProjectWithDialogAskingToUseExistingIfApplicable(Model model, bool ignoreXml = true)
        {
            var existing = project.Models.FirstOrDefault(m => m.StructureEquals(model,ignoreXml));
            if ((existing != null) && (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(
                       owner: this, text: $"This project has a model ('{existing.Name}') that looks like received model. Do you want to use existing model? ('No' will create a new model", caption: "Create output?", buttons: MessageBoxButtons.YesNo, icon: MessageBoxIcon.Question, defaultButton: MessageBoxDefaultButton.Button1)))
            {
                return existing;
            }

            project.Models.Add(model);
            System.Threading.Tasks.Task.Run(CompileProjectModels);
            return model;
        }

        private void MakeTestCall_Shown(object sender, EventArgs e)
        {
            // Starts compiling the project's models in the background as soon as the form is first
            // shown.
            Task.Run(CompileProjectModels);
        }

        private void textBoxBasicAuthUser_Leave(object sender, EventArgs e)
        {
            RefreshAuthorizationHeader();
        }

        /// <summary>
        /// Rebuilds the Authorization header from the current credential text boxes, removing any
        /// earlier Authorization rows first.
        /// </summary>
        private void RefreshAuthorizationHeader()
        {
            for (var i = 0; i < dataGridViewOutgoingHeaders.Rows.Count; i++)
            {
                if (dataGridViewOutgoingHeaders.Rows[i].Cells[0].Value.ToString() == "Authorization")
                {
                    // The i-- makes up for the shift that RemoveAt causes, so the row that moves
                    // into slot i is checked as well.
                    dataGridViewOutgoingHeaders.Rows.RemoveAt(i--);
                }
            }

            if(!string.IsNullOrWhiteSpace(textBoxBasicAuthUser.Text))
            {
                var user = textBoxBasicAuthUser.Text;
                var pwd = textBoxBasicAuthPassword.Text;

                // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8. For example, user "a" and
                // password "b" give "a:b", so the header value is "Basic YTpi".
                dataGridViewOutgoingHeaders.Rows.Insert(0, "Authorization", "Basic " + Convert.ToBase64String(ASCIIEncoding.UTF8.GetBytes(user + ":" + pwd)));
                dataGridViewOutgoingHeaders.Rows[0].ReadOnly = true;
            }

            if (!string.IsNullOrWhiteSpace(textBoxToken.Text))
            {
                // Also inserted at index 0. When a user name and a token are both filled in, both
                // rows are present, with Bearer above Basic.
                dataGridViewOutgoingHeaders.Rows.Insert(0, "Authorization", "Bearer " + textBoxToken.Text);
                dataGridViewOutgoingHeaders.Rows[0].ReadOnly = true;
            }
        }

        private void dataGridViewApiKeys_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only keys whose third column reads "Header" are copied into the outgoing headers,
            // matched by name in the first column. An unmatched name is appended as a read-only
            // row. The URL is refreshed after every edit, whatever the key's location.
            if (dataGridViewApiKeys.Rows[e.RowIndex].Cells[2].Value.ToString() == "Header")
            {
                bool found = false;
                for (var i = 0; i < dataGridViewOutgoingHeaders.Rows.Count; i++)
                {
                    if (dataGridViewOutgoingHeaders.Rows[i].Cells[0].Value.ToString() == dataGridViewApiKeys.Rows[e.RowIndex].Cells[0].Value.ToString())
                    {
                        dataGridViewOutgoingHeaders.Rows[i].Cells[1].Value = dataGridViewApiKeys.Rows[e.RowIndex].Cells[1].Value;
                        found = true;
                    }
                }

                if (!found)
                {
                    dataGridViewOutgoingHeaders.Rows.Add(dataGridViewApiKeys.Rows[e.RowIndex].Cells[0].Value, dataGridViewApiKeys.Rows[e.RowIndex].Cells[1].Value);
                    dataGridViewOutgoingHeaders.Rows[dataGridViewOutgoingHeaders.Rows.Count - 1].ReadOnly = true;
                }
            }

            RefreshActualUrl();
        }

        private void textBoxToken_Leave(object sender, EventArgs e)
        {
            RefreshAuthorizationHeader();
        }

        private void textOnlyButtonDeleteOutput_Click(object sender, EventArgs e)
        {
            if (!(treeViewExpectedModel.SelectedNode is OutputParameterTreeNode node))
            {
                return;
            }

            // The confirmation defaults to No. On Yes, the parameter is removed from both the
            // operation's outputs and the tree.
            if (System.Windows.Forms.DialogResult.Yes == MessageBox.Show(
                       owner: this, text: $"Delete output {node.OutputParameter.Name}?", caption: "Delete?", buttons: MessageBoxButtons.YesNo, icon: MessageBoxIcon.Question, defaultButton: MessageBoxDefaultButton.Button2))
            {
                operation.Output.OutputParameters.Remove(node.OutputParameter);
                node.Remove();
            }
        }


        /// <summary>
        /// Takes a snapshot of the form's current test inputs. Because keys are added with
        /// Dictionary.Add, two API-key rows with the same name throw an ArgumentException.
        /// </summary>
        private TestSession GetTestSession()
        {
            var apiKeys = new Dictionary<string, string>();
            for (var i = 0; i < dataGridViewApiKeys.Rows.Count; i++)
            {
                apiKeys.Add(dataGridViewApiKeys.Rows[i].Cells[0].Value.ToString(), dataGridViewApiKeys.Rows[i].Cells[1].Value.ToString());
            }

            return new TestSession
            {
                Operation = operation,
                BaseUrl = textBoxBaseUrl.Text,
                Token = textBoxToken.Text,
                BasicAdminUser = textBoxBasicAuthUser.Text,
                BasicAdminPassword = textBoxBasicAuthPassword.Text,
                ApiKeyValues = apiKeys,
                BodyContent = scintilla.Text,
                ParameterValues = parametersWithValues,
                ContentType = comboBoxContentType.Text
            };
        }

        private void buttonLoadStream_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Multiselect = false,
                CheckFileExists = true
            };
            if (DialogResult.OK == dialog.ShowDialog())
            {
                // The file's length is read when it is selected and shown in the editor. The same
                // text is rebuilt when the content type is later set to application/octet-stream.
                streamBody = new FileInfo(dialog.FileName);
                scintilla.Text = "File: " + dialog.FileName + " selected as outgoing stream.\r\nIt is " + streamBody.Length + " bytes long";
            }
        }

        private void fromUrlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = new ImportFromUrl();
            var propertyGrid = new AmazingPropertyGrid();
            var adapter = new ReflectingPropertyGridAdapter(item);
            propertyGrid.PropertyGridAdapter = adapter;

            if (UISupport.ShowEditItemForm(item, new List<ImportFromUrl>(), "Import from url", propertyGrid, null))
            {
                // On confirmation, the operation, parameter values, API keys and headers are all
                // cleared before the URL is parsed, so they stay cleared even if parsing fails.
                operation.Reset();
                parametersWithValues.Clear();
                dataGridViewApiKeys.Rows.Clear();
                dataGridViewOutgoingHeaders.Rows.Clear();
                textBoxUrl.Text = item.Url;
                try
                {
                    var uri = new Uri(textBoxUrl.Text);
                    // Keeps the port only when it is not the scheme's default. An http URL on port
                    // 8080 keeps ":8080", while one on port 80 gets no port. LocalPath excludes
                    // the query string.
                    textBoxBaseUrl.Text = uri.Scheme + "://" + uri.Host + (uri.IsDefaultPort ? "" : ":" + uri.Port);
                    textBoxOperationPath.Text = uri.LocalPath;
                    RefreshUrlParameters();
                    RefreshQueryParameters();
                }
                catch (Exception exception)
                {
                    // A malformed URL makes the Uri constructor throw, and the exception's message
                    // is shown here.
                    MessageBox.Show(
                        owner: this, text: exception.Message, caption: "Error", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);

                }
            }
        }

        private void toolStripMenuItemOpenSession_Click(object sender, EventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                AddExtension = true,
                Title = "Open session",
                Filter = "Rest connector session files (*.ncrcs)|*.ncrcs",
                DefaultExt = "ncrcs"
            };

            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(this))
            {
                // A file that is not valid Base64, gzip or TestSession XML is reported as an error.
                try
                {
                using (var stream = new MemoryStream(Convert.FromBase64String(File.ReadAllText(dialog.FileName))))
                {
                    using (var gZipStream = new GZipStream(stream, CompressionMode.Decompress))
                    {
                        var serializer = new DataContractSerializer(typeof(TestSession));
                        if (serializer.ReadObject(gZipStream) is TestSession session)
                        {
                            // A session can only be loaded into the operation it was saved from,
                            // compared by Id. Nothing on the form changes when the Ids differ.
                            if (session.Operation.Id != operation.Id)
                            {
                                MessageBox.Show(this, "Stored session does not match this operation.", "Invalid session", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }

                            textBoxBaseUrl.Text = session.BaseUrl;
                            textBoxBasicAuthUser.Text = session.BasicAdminUser;
                            textBoxBasicAuthPassword.Text = session.BasicAdminPassword;
                            scintilla.Text = session.BodyContent;
                            textBoxToken.Text = session.Token;

                            foreach (var testSessionParameterValue in session.ParameterValues)
                            {
                                // Stored values are matched to current parameters by both name and
                                // kind. Stored parameters with no match are skipped.
                                var parameter = parametersWithValues.FirstOrDefault(pv => pv.Parameter.Name == testSessionParameterValue.Parameter.Name && pv.Parameter.ParameterKind == testSessionParameterValue.Parameter.ParameterKind);
                                if (parameter != null)
                                {
                                    parameter.TestValue = testSessionParameterValue.TestValue;
                                }
                            }

                            // Only API-key rows already in the grid get values. Keys in the
                            // session with no matching row are ignored, and a null dictionary
                            // leaves every row unchanged.
                            for (var i = 0; i < dataGridViewApiKeys.Rows.Count; i++)
                            {
                                if (session.ApiKeyValues != null && session.ApiKeyValues.ContainsKey(dataGridViewApiKeys.Rows[i].Cells[0].Value.ToString()))
                                {
                                    dataGridViewApiKeys.Rows[i].Cells[1].Value = session.ApiKeyValues[dataGridViewApiKeys.Rows[i].Cells[0].Value.ToString()];
                                }
                            }

                            // The parameter control is reloaded after the values are copied, so it
                            // shows the restored test values.
                            RefreshActualUrl();
                            LoadParametersControl();
                        }
                        else
                        {
                            MessageBox.Show(this, "Stored session is invalid.", "Invalid session", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
                }
                catch (Exception exception)
                {
                    MessageBox.Show(
                        owner: this, text: exception.Message, caption: "Error", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                }
            }
        }

        private void toolStripMenuItemSaveSession_Click(object sender, EventArgs e)
        {
            var session = GetTestSession();
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                Title = "Save session",
                Filter = "Rest connector session files (*.ncrcs)|*.ncrcs",
                DefaultExt = "ncrcs"
            };
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog(this))
            {
                using (var memory = new MemoryStream())
                {
                    // The GZipStream must be disposed before memory.ToArray() is called, because
                    // disposing it flushes the last compressed block. Reading the buffer inside
                    // the inner using would give truncated data that cannot be decompressed.
                    using (var zip = new GZipStream(memory, CompressionMode.Compress))
                    {
                        var serializer = new DataContractSerializer(typeof(TestSession));
                        serializer.WriteObject(zip, session);
                    }

                    var base64 = Convert.ToBase64String(memory.ToArray());
                    // Written as UTF-8 without a byte order mark, so the file holds only Base64
                    // text, which the open handler reads with File.ReadAllText.
                    File.WriteAllText(dialog.FileName, base64, new UTF8Encoding(false));
                }
            }
        }

    }
}
