/*
 * Lets the operation designer preview and pretty-print the latest captured response. Selecting an
 * output parameter in the expected-model tree enables the preview button. Preview then uses
 * reflection on the generated project models to run a generated operation, typed by that
 * parameter's model, against the stored latest response, and shows the converted result in the
 * variable view. A separate button reindents the output body as JSON or XML. Switching output tabs
 * shows only the matching panel.
 */
using Aga.Controls.Tree;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.Editor;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Parsing;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal partial class OperationDesigner : Form
    {
        private void buttonPreview_Click(object sender, EventArgs e)
        {
            try
            {
                var selected = this.treeViewExpectedModel.SelectedNode as OutputParameterTreeNode;
                if (selected == null) return;
                var typeName = string.Empty;
                // A model parameter maps straight to its generated class. An array maps to its
                // item's type name plus "[]", so an item named Pet gives
                // "ElbeRix.Connector.Generated.Rest.Model.Pet[]".
                if (selected.OutputParameter.Model != null) typeName = "ElbeRix.Connector.Generated.Rest.Model." + selected.OutputParameter.Model.TypeName;
                else if (selected.OutputParameter.IsArray)
                {
                    typeName = "ElbeRix.Connector.Generated.Rest.Model." + selected.OutputParameter.Item.GetDotNetTypeName() + "[]";
                }
                var requestModelType = this.projectModels.GetType(typeName);
                // Closes the generated generic operation type over the chosen response model type,
                // so Execute returns that shape.
                var opType = this.projectModels.GetType("ElbeRix.Connector.Generated.Rest.Op_230636DE98D9495199C272EB775081C1`1").MakeGenericType(new[] { requestModelType });

                // The operation gets a RestApi with default configuration, a Json.NET serializer
                // and no task authorizations.
                var impl = new RestApi(new RestConnectorConfiguration(), new JsonDotNetSerializer(), Array.Empty<ElbeRix.Flow.Connector.TaskAuthorization.ITaskAuthorization>() );

                var value = Activator.CreateInstance(opType, new object[] { impl });
                var exec = opType.GetMethod("Execute");
                var req = new RestRequest();
                // Carries the parameter's content-type override into the request used for the
                // preview.
                req.OverrideResponseContentType = selected.OutputParameter.OverrideContentType;
                // Passes the stored latest response alongside the request, instead of building a
                // new one.
                var result = exec.Invoke(value, new object[] { req, this.latestResponse });
                // Converts the result into an in-memory trinket so the variable view can display
                // it under the name "Result".
                var trinket = result.ConvertToTrinket(new InMemoryTreasurer(null), TableTrinketFactory.StoreInMemoryFactory());
                viewmodel.UpdateTrinkets(new List<NamedTrinket>() { new NamedTrinket("Result", trinket) });
                if (variableView.Root.Children.Count > 0) variableView.Root.Children[0].Expand();
            }
            catch(Exception ex)
            {
                // MethodInfo.Invoke wraps exceptions thrown by Execute in a
                // TargetInvocationException, so this message may show that wrapper's text rather
                // than the inner cause.
                MessageBox.Show(this, "Failed\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void treeViewExpectedModel_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var selected = this.treeViewExpectedModel.SelectedNode as OutputParameterTreeNode;
            // Enables preview only for the cases buttonPreview_Click can turn into a type name: a
            // model, or an array whose innermost item type is a model.
            if(selected !=null && (selected.OutputParameter.Model != null || ( selected.OutputParameter.IsArray && selected.OutputParameter.Item != null && selected.OutputParameter.Item.InnerMostTypeIsModel)))
            {
                this.buttonPreview.Enabled = true;
                this.buttonPreview.Text = "Preview latest response with " + selected.Text;
            }
            else
            {
                this.buttonPreview.Enabled = false;
            }
        }

        private void tabControl2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each panel is visible only with its own tab, so any other tab hides both.
            this.panelOutputHeaders.Visible = tabControl2.SelectedTab == tabPageOutputHeaders;
            this.panelBodyFormat.Visible = tabControl2.SelectedTab == tabPageOutputBody;
        }

        private void OperationDesigner_KeyUp(object sender, KeyEventArgs e)
        {
            _ = e.KeyCode;
        }

        private void textOnlyButtonFormat_Click(object sender, EventArgs e)
        {
            try
            {
                // Because && binds tighter than ||, JSON is chosen when the text starts with "{"
                // or the response media type contains "json". A body starting with "[" is treated
                // as JSON only through the media type.
                if(this.outputBodyScintilla.Text.TrimStart().StartsWith("{") || this.latestResponse?.Content.Headers.ContentType != null && this.latestResponse.Content.Headers.ContentType.MediaType.Contains("json"))
                {
                    var token = JToken.Parse(this.outputBodyScintilla.Text);
                    this.outputBodyScintilla.Text = token.ToString(Newtonsoft.Json.Formatting.Indented);
                }
                else if (this.outputBodyScintilla.Text.TrimStart().StartsWith("<") || this.latestResponse?.Content.Headers.ContentType != null && this.latestResponse.Content.Headers.ContentType.MediaType.Contains("xml"))
                {
                    // XML is chosen the same way, by a leading "<" or an "xml" media type.
                    this.outputBodyScintilla.Text = FormatXml(this.outputBodyScintilla.Text);
                }
            }catch(Exception)
            {

            }
        }

        private static string FormatXml(string xml)
        {
            // Parse errors propagate to the caller, whose empty catch leaves the editor text
            // unchanged.
            XDocument doc = XDocument.Parse(xml);
            Encoding enc = Encoding.UTF8;
            if (doc.Declaration != null && !string.IsNullOrEmpty(doc.Declaration.Encoding)) 
                enc = Encoding.GetEncoding(doc.Declaration.Encoding);

            // Keeps a declaration only if the input had one, and writes with its declared
            // encoding, or UTF-8 when none is given.
            XmlWriterSettings ws = new XmlWriterSettings
            {
                OmitXmlDeclaration = (doc.Declaration == null),
                Indent = true,
                Encoding = enc
            };

            MemoryStream ms = new MemoryStream();
            using (XmlWriter xw = XmlWriter.Create(ms, ws))
                doc.Save(xw);

            // Rewinds the stream after writing so the reader starts at the beginning of the
            // formatted output.
            ms.Position = 0;
            using (StreamReader sr = new StreamReader(ms, Encoding.UTF8))
                return sr.ReadToEnd();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components only on explicit disposal, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
