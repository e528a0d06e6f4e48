/*
 * Event handlers for the operation designer form. The main handler imports one request from a
 * Postman v2.1 collection file. It lets the user walk the collection's folders by name, then
 * resets the current operation and fills it from the chosen request's method, URL, headers, auth
 * and body before refreshing the form. The other handlers save the test session on exit and attach
 * or detach response headers as custom headers of the output parameter selected in the
 * expected-model tree. They also swap the model of the first body parameter and open an editor for
 * a model parameter on double-click.
 */
using ElbeRix.Controls.PropertyGrid;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.TaskAuthorization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    partial class OperationDesigner : Form
    {
        /// <summary>
        /// Every failure after the file is chosen, including a missing JSON property dereferenced
        /// below, is caught by the single catch at the end and shown as a message box.
        /// </summary>
        private void fromPostmanCollectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog()
            {
                Multiselect = false,
                CheckFileExists = true,
                AddExtension = true,
                Title = "Open Postman collection",
                Filter = "Postman collection v2.1 (*.json)|*.json",
                DefaultExt = "json"
            };

            if (DialogResult.OK == ofd.ShowDialog())
            {
                try
                {
                    var postmanRoot = JToken.Parse(File.ReadAllText(ofd.FileName));
                    // The schema URL must match this exact string, so collections declaring any
                    // other schema are rejected before anything is changed. A file without
                    // info.schema throws here and reaches the catch.
                    if (postmanRoot["info"]["schema"].Value<string>() != "https://schema.getpostman.com/json/collection/v2.1.0/collection.json")
                    {
                        MessageBox.Show(this, "Unsupported version, only v2.1 supported.", "Failed to import", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                        return;
                    }

                    // selectedRequest ends as the chosen request's name and currentItem as the
                    // folder (or collection root) that contains it. Both are used again after the
                    // loop.
                    string selectedRequest = null;
                    JToken currentItem = postmanRoot;
                    // Each pass lists the names of the current level's children and asks the user
                    // to pick one. An entry that has its own "item" array is a folder, so the loop
                    // descends into it and asks again. An entry without one is a request and ends
                    // the loop.
                    while (true)
                    {                      
                        List<string> itemNames = currentItem["item"].Select(s => s.SelectToken("name")).Select(s => s.Value<string>()).ToList();
                        selectedRequest = UISupport.ShowSelectItemForm(itemNames, "Select request to import");
                        // Cancelling at any level returns before the reset below, so the designer
                        // keeps its current operation untouched.
                        if (selectedRequest == null)
                            return;

                        // Lookup is by name, so with duplicate sibling names the first match wins.
                        var foundItem = currentItem["item"].FirstOrDefault(s => s.SelectToken("name").Value<string>() == selectedRequest);
                        if (foundItem["item"] == null)
                        {
                            break;
                        }
                        else
                        {
                            currentItem = foundItem;
                        }
                    }

                    // Clearing happens only once a request has been chosen. From here on, an
                    // exception leaves the operation reset and only partly filled from the import.
                    this.operation.Reset();
                    this.parametersWithValues.Clear();
                    this.dataGridViewApiKeys.Rows.Clear();
                    this.dataGridViewOutgoingHeaders.Rows.Clear();

                    // The request is looked up again in its containing level because the loop
                    // keeps the parent, not the request itself. The same first-match-by-name rule
                    // applies.
                    var selectedItem = currentItem["item"].FirstOrDefault(s => s.SelectToken("name").Value<string>() == selectedRequest);
                  
                    this.operation.HttpMethod = selectedItem["request"]["method"].Value<string>();
                    this.operation.DisplayName = selectedRequest;

                    string url = selectedItem["request"]["url"]["raw"].Value<string>();
                    this.textBoxUrl.Text = url;
                    // The raw address is parsed before the parameter refresh; an address that is
                    // not absolute leaves selectedUri null, and the base URL and path are not set.
                    Uri.TryCreate(this.textBoxUrl.Text, UriKind.Absolute, out Uri selectedUri);

                    // Both refreshes run after the URL text box already holds the imported
                    // address.
                    RefreshUrlParameters();
                    RefreshQueryParameters();

                    // Each Postman header becomes a Header parameter of the operation, with the
                    // Postman value kept only as its test value.
                    foreach (var header in selectedItem["request"]["header"])
                    {
                        var hdr = new Header()
                        {
                            Name = header["key"].Value<string>()
                        };
                        this.operation.Input.AllParameters.Add(hdr);
                        this.parametersWithValues.Add(new ParameterWithValue()
                        {
                            Parameter = hdr,
                            TestValue = header["value"].Value<string>()
                        });
                    }

                    // Only the "basic", "apikey" and "bearer" auth types are handled; any other
                    // type is left unimported. The three checks are independent ifs on the same
                    // type string.
                    var auth = selectedItem["request"]["auth"];
                    if (auth != null)
                    {
                        if (auth["type"].Value<string>() == "basic")
                        {
                            // An existing basic scheme in the project is reused, the first one
                            // found. A new one named "basicAuthorization" is created and added
                            // only when the project has none.
                            IAuthorizationDefinition authDef = this.project.AuthorizationSchemes.FirstOrDefault(s => s is BasicAuthorizationDefinition);
                            if (authDef == null)
                            {
                                authDef = new BasicAuthorizationDefinition()
                                {
                                    Name = "basicAuthorization"
                                };
                                this.project.AuthorizationSchemes.Add(authDef);                            
                            }

                            this.operation.AuthorizationConfigurations.Add(new OperationSecurityConfiguration()
                            {
                                OperationSecurityDefinition = authDef
                            });

                            // Postman stores basic auth as key/value pairs. Only the "username"
                            // and "password" keys are read, and they fill the form's text boxes
                            // rather than the scheme definition.
                            foreach (var basicAuth in auth["basic"])
                            {
                                if (basicAuth["key"].Value<string>() == "password")
                                {
                                    this.textBoxBasicAuthPassword.Text = basicAuth["value"].Value<string>();
                                }

                                if (basicAuth["key"].Value<string>() == "username")
                                {
                                    this.textBoxBasicAuthUser.Text = basicAuth["value"].Value<string>();
                                }
                            }
                        }

                        // The API key definition is built from Postman's key/value pairs before it
                        // is compared with the project's existing schemes.
                        if (auth["type"].Value<string>() == "apikey")
                        {
                            var apiKeyAuthDef = new RestApiKeyAuthorizationDefinition();
                            // The key's value is not stored on the definition. It only ends up in
                            // the API key grid row added below.
                            string keyValue = "";

                            foreach (var apiKeyData in auth["apikey"])
                            {
                                // An "in" value of "header" selects Header, and any other value
                                // selects Query. Without an "in" entry, Location keeps whatever
                                // the new definition starts with.
                                if (apiKeyData["key"].Value<string>() == "in")
                                {                                  
                                    if (apiKeyData["value"].Value<string>() == "header")
                                    {
                                        apiKeyAuthDef.Location = ApiKeyLocation.Header;
                                    }
                                    else
                                    {                                       
                                        apiKeyAuthDef.Location = ApiKeyLocation.Query;
                                    }
                                }

                                if (apiKeyData["key"].Value<string>() == "value")
                                {
                                    keyValue = apiKeyData["value"].Value<string>();
                                }

                                if (apiKeyData["key"].Value<string>() == "key")
                                {
                                    apiKeyAuthDef.ApiKeyName = apiKeyData["value"].Value<string>();
                                }
                            }

                            // The new scheme is added to the project only when no existing scheme
                            // equals it; otherwise the operation is given the existing instance.
                            IAuthorizationDefinition apiKeyScheme = this.project.AuthorizationSchemes.FirstOrDefault(s => s.Equals(apiKeyAuthDef));
                            if (apiKeyScheme == null)
                            {
                                apiKeyScheme = apiKeyAuthDef;
                                this.project.AuthorizationSchemes.Add(apiKeyAuthDef);
                            }
                            
                            this.operation.AuthorizationConfigurations.Add(new OperationSecurityConfiguration()
                            {
                                OperationSecurityDefinition = apiKeyScheme
                            });

                            // The grid row is built from the freshly parsed name, value and
                            // location, even when an existing equal scheme was attached to the
                            // operation instead.
                            this.dataGridViewApiKeys.Rows.Add(apiKeyAuthDef.ApiKeyName, keyValue, apiKeyAuthDef.Location);
                        }

                        // For bearer auth only the "value" pair is read, into the token text box.
                        // No scheme is added to the project or to the operation here.
                        if (auth["type"].Value<string>() == "bearer")
                        {
                            foreach (var bearerKeyData in auth["bearer"])
                            {                              
                                if (bearerKeyData["key"].Value<string>() == "value")
                                {                                   
                                    this.textBoxToken.Text = bearerKeyData["value"].Value<string>();
                                }
                            }
                        }
                    }

                    // The body modes "raw", "urlencoded" and "formdata" are handled; any other
                    // mode is left unimported.
                    var body = selectedItem["request"]["body"];
                    if (body != null)
                    {
                        if (body["mode"].Value<string>() == "raw")
                        {
                            // The raw body goes into the editor whatever its language. The
                            // language is read with null-conditionals, so a body without options
                            // still imports, just without a content type being chosen.
                            this.scintilla.Text = body["raw"].Value<string>();

                            var language = body["options"]?["raw"]?["language"]?.Value<string>();
                            if (language == "xml")
                            {                               
                                // IndexOf returns -1 when the combo box lacks this entry, and a
                                // SelectedIndex of -1 leaves nothing selected. The same holds for
                                // every content type set below.
                                this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("application/xml");
                                // Only the XML and JSON languages also switch the editor's
                                // highlighting; text, HTML and JavaScript change the content type
                                // only.
                                ElbeRix.Flow.Connector.Rest.ProjectTool.UISupport.SetupScintillaForXml(scintilla);
                            }                          
                            else if (language == "json")
                            {
                                this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("application/json");
                                ElbeRix.Flow.Connector.Rest.ProjectTool.UISupport.SetupScintillaForJson(scintilla);
                            }
                            else if (language == "text")
                            {
                                this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("text/plain");
                            }
                            else if (language == "html")
                            {
                                this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("text/html");
                            }
                            else if (language == "javascript")
                            {
                                this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("application/javascript");
                            }
                        }

                        // Each URL-encoded pair becomes a FormParameter with the Postman value as
                        // its test value.
                        if (body["mode"].Value<string>() == "urlencoded")
                        {
                            this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("application/x-www-form-urlencoded");
                            foreach (var urlEncoded in body["urlencoded"])
                            {
                                var param = new FormParameter()
                                {
                                    Name = urlEncoded["key"].Value<string>()
                                };
                                this.operation.Input.AllParameters.Add(param);
                                this.parametersWithValues.Add(new ParameterWithValue()
                                {
                                    Parameter = param,
                                    TestValue = urlEncoded["value"].Value<string>()
                                });
                            }
                        }

                        // Multipart entries are imported the same way as URL-encoded ones, as
                        // FormParameters with their value read as a string, under the
                        // multipart/form-data content type.
                        if (body["mode"].Value<string>() == "formdata")
                        {
                            this.comboBoxContentType.SelectedIndex = this.comboBoxContentType.Items.IndexOf("multipart/form-data");
                            foreach (var formData in body["formdata"])
                            {
                                var param = new FormParameter()
                                {
                                    Name = formData["key"].Value<string>()
                                };
                                this.operation.Input.AllParameters.Add(param);
                                this.parametersWithValues.Add(new ParameterWithValue()
                                {
                                    Parameter = param,
                                    TestValue = formData["value"].Value<string>()
                                });
                            }
                        }
                    }

                    // A request without a description keeps the description already on the
                    // operation.
                    this.operation.Description = (selectedItem["request"]["description"]?.Value<string>()) ?? this.operation.Description;
                    
                    // These UI refreshes run after all parameters and auth configurations have
                    // been added, so they see the imported state.
                    AdjustUIBasedOnHttpMethod();
                    LoadParametersControl();                   
                    SetupAuthorizationSection();
                    RefreshActualUrl();

                    if (selectedUri != null)
                    {
                        this.textBoxBaseUrl.Text = selectedUri.Scheme + "://" + selectedUri.Host + (selectedUri.IsDefaultPort ? "" : ":" + selectedUri.Port);
                        this.textBoxOperationPath.Text = selectedUri.LocalPath;
                    }
                }
                catch(Exception ex)
                {
                    // Only the exception message is shown; nothing already changed by the import
                    // is rolled back.
                    MessageBox.Show(this, ex.Message, "Failed to import", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The current test session is copied onto the operation before the form closes.
            this.operation.TestSession = GetTestSession();
            Close();
        }

        /// <summary>
        /// The response header comes from the row of the first selected cell in the response
        /// headers grid. Column 0 holds the header name, column 1 its value and column 2 a
        /// comma-separated list of output names mapped to it.
        /// </summary>
        private void textOnlyButtonAddHeaderToOutput_Click(object sender, EventArgs e)
        {
            if (this.dataGridViewResponseHeaders.SelectedCells.Count < 1)
            {
                MessageBox.Show(this, "Select a header to add as output", "Select header", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The header can only be attached when the selected node in the expected-model tree is
            // an output parameter node.
            if (this.treeViewExpectedModel.SelectedNode is OutputParameterTreeNode oth)
            {
                // A header name already present on this output is rejected, so each output holds a
                // given header name at most once.
                if (oth.OutputParameter.CustomHeaders.Any(ch => ch.Name == this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[0].Value.ToString()))
                {
                    MessageBox.Show(this, oth.OutputParameter.Name + " already has that header as an output", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var newHeader = new Header()
                {
                    Name = this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[0].Value.ToString(),
                    HeaderParameterType = HeaderParameterType.String
                };

                // A comma in the observed header value is taken to mean a list. For example "a, b"
                // makes the header an array of string items instead of a plain string.
                if (this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[1].Value.ToString().Contains(","))
                {
                    newHeader.IsArray = true;
                    newHeader.HeaderParameterType = HeaderParameterType.Array;
                    newHeader.Item = new ParameterItem()
                    {
                        ParameterType = ParameterItemType.String
                    };
                }

                oth.OutputParameter.CustomHeaders.Add(newHeader);

                // When the cell is null, the lifted comparison is false and the else branch sets
                // the name alone. Otherwise the name is appended, so mapping "out1" then "out2"
                // gives "out1,out2".
                if (this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[2].Value?.ToString().Length > 0)
                {
                    var mappedTo = this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[2];
                    mappedTo.Value = mappedTo.Value?.ToString() + "," + oth.OutputParameter.Name;
                }
                else
                {
                    this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[2].Value = oth.OutputParameter.Name;
                }
            }
            else
            {
                MessageBox.Show(this, "Select an output to add header as output", "Select output", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void textOnlyButtonSelectOtherModel_Click(object sender, EventArgs e)
        {
            // Only an operation with at least one body parameter can have its model swapped.
            if (!operation.Input.HasBodyParameters)
            {
                MessageBox.Show(this, "Operation has no body parameter", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var item = UISupport.ShowSelectItemForm(project.Models, "Select new model");
            if (item != null)
            {
                // Only the first body parameter's model is replaced. The model tree is then
                // rebuilt with that model as its single, expanded root.
                operation.Input.BodyParameters[0].Model = item;
                this.treeViewModel.Nodes.Clear();
                this.treeViewModel.Nodes.Add(new ModelTreeNode(item, false, true));
                this.treeViewModel.Nodes[0].Expand();
            }
        }

        /// <summary>
        /// This mirrors the add handler: it needs a selected response header cell and a selected
        /// output parameter node.
        /// </summary>
        private void textOnlyButtonRemoveHeaderFromOutput_Click(object sender, EventArgs e)
        {
            if (this.dataGridViewResponseHeaders.SelectedCells.Count < 1)
            {
                MessageBox.Show(this, "Select a header to remove from output", "Select header", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (this.treeViewExpectedModel.SelectedNode is OutputParameterTreeNode oth)
            {                
                // The header is found by the name in column 0 of the selected row; a name not
                // attached to this output is reported and nothing changes.
                var header = oth.OutputParameter.CustomHeaders.FirstOrDefault(ch => ch.Name == this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[0].Value.ToString());
                if (header == null)
                {
                    MessageBox.Show(this, oth.OutputParameter.Name + " does not have that header as an output", "Invalid", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                oth.OutputParameter.CustomHeaders.Remove(header);
                // The output's name text is removed from the mapped-to column with a plain string
                // replace, which removes every occurrence of that text.
                this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[2].Value = this.dataGridViewResponseHeaders.SelectedCells[0].OwningRow.Cells[2].Value.ToString().Replace(oth.OutputParameter.Name, "");
            }
            else
            {
                MessageBox.Show(this, "Select an output to remove the header as output from", "Select output", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Only double-clicks on model parameter nodes open an editor; other node types are
        /// ignored.
        /// </summary>
        private void treeViewExpectedModel_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode itemSelected = e.Node;

            if (itemSelected is ModelParameterTreeNode mpt)
            {
                var grid = new AmazingPropertyGrid()
                {
                    CategoryComparer = UISupport.CategorySortOrder,
                    Dock = DockStyle.Fill
                };

                mpt.ModelParameter.SetupForPropertyGrid(grid, this.project, mpt);
                // The parameter's siblings, from its parent model or parent parameter, are passed
                // to the edit form alongside it. A node with neither kind of parent gets an empty
                // list.
                List<ModelParameter> otherParameters = new List<ModelParameter>();
                if (mpt.Parent is ModelTreeNode mt)
                {
                    otherParameters = mt.Model.Members.Where(m => m != mpt.ModelParameter).ToList();
                }
                else if (mpt.Parent is ModelParameterTreeNode mt2)
                {
                    otherParameters = mt2.ModelParameter.Members.Where(m => m != mpt.ModelParameter).ToList();
                }

                // The parameter is edited in a property grid with the basic validation rule.
                if (UISupport.ShowEditItemForm(mpt.ModelParameter, otherParameters, "Edit", grid, ModelParameter.BasicValidation))
                {
                    // When the edit is confirmed, the project's models are recompiled on a
                    // thread-pool task. The task is not awaited, so the handler returns right
                    // away.
                    Task.Run(CompileProjectModels);
                }
            }
        }
    }
}
