/*
 * Builds the property-grid adapters that decide which members of an operation, an operation
 * security definition or the connector project appear in the form's grid, and in what order. Each
 * setup method hands a new adapter to amazingPropertyGrid1, replacing what was shown, and links
 * name edits back to the matching tree node's text. Static helpers keep an operation's
 * path-parameter nodes in step with its path parameters and copy header sets from a basis down a
 * nested container hierarchy. The export handler turns the current project into a Base64 string,
 * rebuilds a project from it for the export dialog, and writes the dialog's result to a file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ElbeRix.Flow.Connector.TaskAuthorization;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
  public partial class DefineOperations : Form
  {
    /// <summary>
    /// Every public instance property of Operation is first ignored and then a fixed list is
    /// removed from the ignore set, so only listed properties show. Any property added to Operation
    /// later stays hidden until it is listed here. As a side effect the operation becomes
    /// selectedOperation.
    /// </summary>
    private SortedReflectingPropertyGridAdapter GetAdapterForOperation(Operation operation)
    {
      SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(operation);
      Type t = typeof (Operation);
      foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
      {
        gridAdapter.IgnoreProperties.Add(p);
      }
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("Id"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("DisplayName"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("Resource"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("Method"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("ContentType"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("GeneralHeaders"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("RequestHeaders"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("EntityHeaders"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("ResponseHeaders"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("ContentEncodingCodepage"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("CanBeRepeated"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("Description"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("IsInternal"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("RequiredOperations"));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty("AuthorizationConfigurations"));


      gridAdapter.BeforeDisplayProperty += AdapterOnBeforeDisplayPropertyOperation;


      // Callers that only want the adapter still change the selected operation here.
      selectedOperation = operation;

      // The sort order uses display captions such as "Http method", not property names, so a
      // renamed caption drops out of this ordering.
      SortOrderComparer nameComparer = new SortOrderComparer();
      nameComparer.SortOrder.Add("Identifier");
      nameComparer.SortOrder.Add("Resource");
      nameComparer.SortOrder.Add("Path");
      nameComparer.SortOrder.Add("Display name");
      nameComparer.SortOrder.Add("Description");
      nameComparer.SortOrder.Add("Http method");
      nameComparer.SortOrder.Add("Type");
      nameComparer.SortOrder.Add("Type format");
      gridAdapter.NameComparer = nameComparer;

      return gridAdapter;
    }

    /// <summary>
    /// Replaces the grid's adapter and registers for DisplayName changes so the tree node label
    /// follows the edited value.
    /// </summary>
    private void SetupAdapterForSelectedOperation(OperationTreeNode opTreeNode)
    {
      SortedReflectingPropertyGridAdapter adapter = GetAdapterForOperation(opTreeNode.Operation);
      amazingPropertyGrid1.PropertyGridAdapter = adapter;

      adapter.SelectedPropertyChanged += Adapter_SelectedPropertyChanged;
      adapter.RegisterForPropertyChangeNotification("DisplayName", o => opTreeNode.Text = o.ToString());
    }

    /// <summary>
    /// Static and driven only by the node passed in, so it can run before an operation is selected;
    /// the null guard covers that case.
    /// </summary>
    private static void RefreshUrlParameters(OperationTreeNode opTreeNode)
    {
      if (opTreeNode == null)
      {
        // the CurrentOperation was not yet selected, hence we cannot update the url parameters
        return;
      }

      opTreeNode.Operation.RefreshPathParameters();

      // First() throws if the node has no ParameterTreeNodeRoot child, so every operation node is
      // expected to carry one.
      ParameterTreeNodeRoot ptrn = opTreeNode.Nodes.OfType<ParameterTreeNodeRoot>().First();
      // Drops path-parameter nodes whose parameter is no longer in Input.PathParameters; other
      // kinds of parameter nodes are never touched. ToList takes a snapshot so Nodes is not
      // changed while it is being enumerated. Example: parameters {a, b} with nodes {a, c} removes
      // c here and adds b below.
      foreach (ParameterTreeNode toRemove in ptrn.Nodes.OfType<ParameterTreeNode>().Where(pn => pn.Parameter.ParameterKind == ParameterKind.Path && !opTreeNode.Operation.Input.PathParameters.Contains(pn.Parameter)).ToList())
      {
        ptrn.Nodes.Remove(toRemove);
      }

      // Adds a node only for path parameters that no existing path node refers to, so repeated
      // calls create no duplicates.
      foreach (PathParameter pp in opTreeNode.Operation.Input.PathParameters.Where(p => !ptrn.Nodes.OfType<ParameterTreeNode>().Any(pn=>pn.Parameter.ParameterKind == ParameterKind.Path && pn.Parameter == p)))
      {
        ptrn.Nodes.Add(new ParameterTreeNode(pp));
      }
    }

    /// <summary>
    /// For OAuth2 definitions, the URL the flow does not use is hidden: Implicit hides TokenUrl,
    /// Application and Password hide AuthorizationUrl, and Access code hides nothing. Any other
    /// flow string, or a definition that is not OAuth2, hides neither URL. ExtensionData is hidden
    /// in every case.
    /// </summary>
    private void SetupAdapterForSelectedSecurityOperation(OperationSecurityTreeNode opSecNode)
    {
      SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(opSecNode.OperationSecurity);
      gridAdapter.NameComparer = new SortOrderComparer { SortOrder = new List<string> { "Name", "Description" } };

      OAuth2AuthorizationDefinition authorizationDefinition = opSecNode.OperationSecurity as OAuth2AuthorizationDefinition;
      if (authorizationDefinition != null)
      {
        switch (authorizationDefinition.Flow)
        {
          case "Access code":
            // no property to exclude
            break;
          case "Implicit":
            gridAdapter.IgnoreProperties.Add(authorizationDefinition.GetType().GetProperty("TokenUrl"));
            break;
          case "Application":
          case "Password":
            gridAdapter.IgnoreProperties.Add(authorizationDefinition.GetType().GetProperty("AuthorizationUrl"));
            break;
        }
      }

      gridAdapter.IgnoreProperties.Add(opSecNode.OperationSecurity.GetType().GetProperty("ExtensionData"));

      // A List<OAuth2Scope> property is drawn as a row of ADD and DELETE buttons, with a
      // sub-adapter listing the scopes by name and editable description. The Flow property is
      // drawn as a read-only label. The hidden URLs chosen above are set once, so they only change
      // when this setup runs again.
      gridAdapter.BeforeDisplayProperty+= (sender, args) =>
      {
        if (args.PropertyInfo.PropertyType == typeof(List<OAuth2Scope>))
        {
          OAuth2AuthorizationDefinition sec = opSecNode.OperationSecurity as OAuth2AuthorizationDefinition;
          KeyValuePropertyGridAdapter<OAuth2Scope> sgfp = new KeyValuePropertyGridAdapter<OAuth2Scope>(sec.Scopes, scope => scope.Name, scope => scope.Description, (scope, s) => scope.Description = s);

          Panel rowPanel = ReusableControls.GetRowPanel();

          TextOnlyButton addButton = ReusableControls.GetEditButton();
          addButton.Text = "ADD";
          addButton.Click += (o, eventArgs) =>
          {
            OAuth2Scope newScope = new OAuth2Scope();
            AmazingPropertyGrid newGrid = new AmazingPropertyGrid { CategoryComparer = UISupport.CategorySortOrder };
            SortedReflectingPropertyGridAdapter newGridAdapter = new SortedReflectingPropertyGridAdapter(newScope);
            newGridAdapter.NameComparer = new SortOrderComparer { SortOrder = new List<string> { "Name", "Description" } };
            newGrid.PropertyGridAdapter = newGridAdapter;

            // The new scope is appended only if the edit form returns true after ValidateScope;
            // assigning the same adapter again makes the grid redraw with the new entry.
            if (UISupport.ShowEditItemForm(newScope, sec.Scopes, "New scope", newGrid, ValidateScope, null, true))
            {
              sec.Scopes.Add(newScope);
              amazingPropertyGrid1.PropertyGridAdapter = gridAdapter; // re-set the grid, so that it refreshes
            }
          };
          rowPanel.Controls.Add(addButton);

          TextOnlyButton deleteButton = ReusableControls.GetEditButton();
          deleteButton.Text = "DELETE";
          deleteButton.Click += (o, eventArgs) =>
          {
            // A null result means nothing was chosen, and then the list is left as it is.
            OAuth2Scope scopeToRemove = UISupport.ShowSelectItemForm(sec.Scopes.ToArray(), "Select which Scope to remove");
            if (scopeToRemove != null)
            {
              sec.Scopes.Remove(scopeToRemove);
            }
            
            // The grid is redrawn even when nothing was removed.
            amazingPropertyGrid1.PropertyGridAdapter = gridAdapter; // re-set the grid, so that it refreshes
          };
          rowPanel.Controls.Add(deleteButton);

          args.Control = rowPanel;

          args.SubAdapter = sgfp;
        }
        if (args.PropertyInfo.Name == "Flow")
        {
          args.Control = new Label { Text = (opSecNode.OperationSecurity as OAuth2AuthorizationDefinition).Flow.ToString(), TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        }
      };

      gridAdapter.SelectedPropertyChanged += Adapter_SelectedPropertyChanged;
      gridAdapter.RegisterForPropertyChangeNotification("Name", o => opSecNode.Text = o.ToString());

      // set the adapter
      amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
    }

    /// <summary>
    /// Walks the container tree depth-first, copying general headers from basis into every
    /// container and its children. With overwriteChildValues the whole set becomes a clone of the
    /// basis set. Without it, headers a container has marked for input or output keep their own
    /// values and only the rest are replaced. Each container gets its own clone, so later edits do
    /// not spread between containers.
    /// </summary>
    private static void PropogateGeneralHeaders(IEnumerable<IHttpHeaders> containers, IHttpHeaders basis, bool overwriteChildValues)
    {
      if (containers == null)
      {
        throw new ArgumentNullException("containers");
      }

      foreach (IHttpHeaders httpHeaders in containers)
      {
        if (overwriteChildValues)
        {
          httpHeaders.GeneralHeaders = basis.GeneralHeaders.Clone();
        }
        else
        {
          // ToList snapshots the header set before the indexer writes to it. Example: AllHeaders
          // {A, B, C}, input {A}, output {C}, so only B is copied from basis.
          foreach (GeneralHeader header in httpHeaders.GeneralHeaders.AllHeaders.Except(httpHeaders.GeneralHeaders.RequestedToBeIncludedInInput.Union(httpHeaders.GeneralHeaders.RequestedToBeIncludedInOutput)).ToList())
          {
            httpHeaders.GeneralHeaders[header] = basis.GeneralHeaders[header].Clone();
          }
        }

        PropogateGeneralHeaders(httpHeaders.Children, basis, overwriteChildValues);
      }
    }

    /// <summary>
    /// Same rule as PropogateGeneralHeaders, applied to request headers.
    /// </summary>
    private static void PropogateRequestHeaders(IEnumerable<IHttpHeaders> containers, IHttpHeaders basis, bool overwriteChildValues)
    {
      foreach (var httpHeaders in containers)
      {
        if (overwriteChildValues)
        {
          httpHeaders.RequestHeaders = basis.RequestHeaders.Clone();
        }
        else
        {
          foreach (var header in httpHeaders.RequestHeaders.AllHeaders.Except(httpHeaders.RequestHeaders.RequestedToBeIncludedInInput.Union(httpHeaders.RequestHeaders.RequestedToBeIncludedInOutput)).ToList())
          {
            httpHeaders.RequestHeaders[header] = basis.RequestHeaders[header].Clone();
          }
        }

        PropogateRequestHeaders(httpHeaders.Children, basis, overwriteChildValues);
      }
    }
    /// <summary>
    /// Same rule as PropogateGeneralHeaders, applied to entity headers.
    /// </summary>
    private static void PropogateEntityHeaders(IEnumerable<IHttpHeaders> containers, IHttpHeaders basis, bool overwriteChildValues)
    {
      foreach (var httpHeaders in containers)
      {
        if (overwriteChildValues)
        {
          httpHeaders.EntityHeaders = basis.EntityHeaders.Clone();
        }
        else
        {
          foreach (var header in httpHeaders.EntityHeaders.AllHeaders.Except(httpHeaders.EntityHeaders.RequestedToBeIncludedInInput.Union(httpHeaders.EntityHeaders.RequestedToBeIncludedInOutput)).ToList())
          {
            httpHeaders.EntityHeaders[header] = basis.EntityHeaders[header].Clone();
          }
        }

        PropogateEntityHeaders(httpHeaders.Children, basis, overwriteChildValues);
      }
    }
    /// <summary>
    /// Same rule as PropogateGeneralHeaders, applied to response headers.
    /// </summary>
    private static void PropogateResponseHeaders(IEnumerable<IHttpHeaders> containers, IHttpHeaders basis, bool overwriteChildValues)
    {
      foreach (var httpHeaders in containers)
      {
        if (overwriteChildValues)
        {
          httpHeaders.ResponseHeaders = basis.ResponseHeaders.Clone();
        }
        else
        {
          foreach (var header in httpHeaders.ResponseHeaders.AllHeaders.Except(httpHeaders.ResponseHeaders.RequestedToBeIncludedInInput.Union(httpHeaders.ResponseHeaders.RequestedToBeIncludedInOutput)).ToList())
          {
            httpHeaders.ResponseHeaders[header] = basis.ResponseHeaders[header].Clone();
          }
        }

        PropogateResponseHeaders(httpHeaders.Children, basis, overwriteChildValues);
      }
    }

    /// <summary>
    /// Edits the current project directly rather than the node's own data; the node is used only to
    /// update its label when ConnectorName changes.
    /// </summary>
    private void SetupAdapterForSelectedConnector(ConnectorTreeNode node)
    {
      SortedReflectingPropertyGridAdapter gridAdapter = new SortedReflectingPropertyGridAdapter(ConnectorProject.CurrentProject);

      Type t = typeof (ConnectorProject);
      SortOrderComparer sortComparer = new SortOrderComparer();
      // Reads the DisplayName attribute so the sort order follows the captions the grid shows, and
      // a caption change needs no edit here.
      sortComparer.SortOrder.Add(t.GetProperty(nameof(ConnectorProject.ConnectorName))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
      sortComparer.SortOrder.Add(t.GetProperty(nameof(ConnectorProject.ConnectorDescription))?.GetCustomAttribute<DisplayNameAttribute>().DisplayName);
      gridAdapter.NameComparer = sortComparer;

      foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public))
      {
        gridAdapter.IgnoreProperties.Add(p);
      }
      // Public static properties are ignored as well, so the project's static members never show
      // in the grid.
      foreach (PropertyInfo p in t.GetProperties(BindingFlags.Static | BindingFlags.Public))
      {
        gridAdapter.IgnoreProperties.Add(p);
      }

      // Only the properties removed from the ignore set below stay visible.
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.Version)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.ConnectorName)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.ConnectorDescription)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.BasePath)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.GeneralHeaders)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.RequestHeaders)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.EntityHeaders)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.ResponseHeaders)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.Operations)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.Containers)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.XmlOptions)));
      gridAdapter.IgnoreProperties.Remove(t.GetProperty(nameof(ConnectorProject.ErrorHandlingSettings)));

      gridAdapter.BeforeDisplayProperty += (sender, args) =>
      {
      };

      // The notification key is the property name, while the sort order above uses captions.
      gridAdapter.RegisterForPropertyChangeNotification("ConnectorName", o => node.Text = o.ToString());

      amazingPropertyGrid1.PropertyGridAdapter = gridAdapter;
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void exportToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // produce a clone to export:
      string clone = ConnectorProject.CurrentProject.ToBase64String();
      // The generator service is passed so the project can be rebuilt from the Base64 string; the
      // export dialog then works on that rebuilt project, not on the current project object.
      IWcfClient<IConnectorGeneratorService> generatorService = serviceFactory.GetCompilerService();
      ImportExport ionE = new ImportExport(ConnectorProject.FromBase64String(clone, generatorService), true)
      {
        Icon = this.Icon
      };
      ionE.Text = "Export";

      // Cancelling the export dialog stops here, before any file dialog opens.
      if (ionE.ShowDialog(this) == DialogResult.Cancel)
        return;

      // output
      SaveFileDialog sfd = new SaveFileDialog
      { 
        AddExtension = true,
        Filter = "Rest connector project files (*.ncrcp)|*.ncrcp",
        DefaultExt = "ncrcp"
      };

      if (sfd.ShowDialog(this) == DialogResult.OK)
      {
        // Saves the dialog's project, so changes made in the export dialog reach the file but not
        // the current project; an existing file is overwritten.
        string output = ionE.ProjectToImportOrExport.ToBase64String();
        File.WriteAllText(sfd.FileName, output);
      }
    }
  }
}
