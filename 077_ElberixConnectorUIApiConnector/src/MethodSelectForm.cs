using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.UI.TaskConfiguration;

namespace Elberix.Connector.UI.ApiConnector
{
	/// <summary>
	/// The older operation picker (the "Select operation..." button): a tree of the connector's operations over
	/// MethodTreeModel, whose folders load when opened. OK (or a double click on an operation) takes the selected
	/// operation; an operation with a file input requirement asks for its file, kept GZip-compressed.
	/// </summary>
	public class MethodSelectForm : Form
	{
		private readonly TreeViewAdv tree = new TreeViewAdv { Dock = DockStyle.Fill, HideSelection = false };
		private readonly TextBox filterBox = new TextBox { Dock = DockStyle.Top };
		private readonly Panel filterPanel = new Panel { Dock = DockStyle.Top, Height = 24 };
		private IOperationMetadataService metadataService;
		private IOperationProgressInfo progressInfo;
		private InitializeSettings initializeSettings;
		private List<OperationContainer> roots = new List<OperationContainer>();
		private string[] selectedIdentifiers;

		public MethodSelectForm()
		{
			Text = "Select operation";
			Width = 500;
			Height = 600;
			StartPosition = FormStartPosition.CenterParent;
			var ok = new Button { Text = "OK", Dock = DockStyle.Right, DialogResult = DialogResult.None };
			var cancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);
			filterPanel.Controls.Add(filterBox);
			Controls.Add(tree);
			Controls.Add(filterPanel);
			Controls.Add(buttons);
			CancelButton = cancel;
			ok.Click += (s, e) => Accept();
			tree.NodeMouseDoubleClick += (s, e) => Accept();
			filterBox.TextChanged += (s, e) => ShowRoots();
		}

		public bool ShowFilterPanel { get => filterPanel.Visible; set => filterPanel.Visible = value; }
		/// <summary>Kept; the filter box filters the loaded root folders either way.</summary>
		public bool ShowFilterOnLoadedNodesPanel { get; set; }
		/// <summary>Kept; folders load when opened, on the UI thread, either way.</summary>
		public bool AsyncExpanding { get; set; }
		/// <summary>Kept; folders load when opened, either way.</summary>
		public bool LoadNodesOnDemand { get; set; } = true;
		public bool SendContainerNodeWhenRequestingOperations { get; set; }
		/// <summary>Asks the metadata service for fresh data (no cache) when set.</summary>
		public bool MetadataRefreshed { get; set; }
		public char PathSeparator { get; set; } = '.';
		/// <summary>The operation to select, as a path of node texts joined by PathSeparator.</summary>
		public string SelectedFullPath { get; set; }
		public OperationMetadata ResultMethod { get; private set; }
		public byte[] FileInputRequirementsFileData { get; private set; }

		public void Bind(IOperationMetadataService metadataService, IOperationProgressInfo progressInfo, InitializeSettings initializeSettings)
		{
			this.metadataService = metadataService;
			this.progressInfo = progressInfo;
			this.initializeSettings = initializeSettings;
		}

		/// <summary>The display names from a root folder down to the operation to select.</summary>
		public void SetSelectedIdentifiers(string[] identifiers)
		{
			selectedIdentifiers = identifiers;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			var response = metadataService.GetMetadata(new MetadataRequestMessage
			{
				Request = new GetRootNodesRequest(),
				NonCachedDataRequired = MetadataRefreshed,
				ConnectorId = initializeSettings.ConnectorId,
				CorrelationId = Guid.NewGuid()
			}).Result;
			if (response.HasFailed)
			{
				MessageBox.Show(this, response.ErrorMessage, "Failed to load operations", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			roots = (response.Response as GetRootNodesResponse)?.Containers ?? new List<OperationContainer>();
			ShowRoots();
			Select(selectedIdentifiers ?? SelectedFullPath?.Split(PathSeparator));
		}

		/// <summary>Shows the root folders whose name holds the filter text.</summary>
		private void ShowRoots()
		{
			var filter = filterBox.Text.Trim();
			tree.Model = new MethodTreeModel(roots.Where(r => filter.Length == 0 || (r.DisplayName ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0),
				null, metadataService, progressInfo, initializeSettings.ConnectorId)
			{
				RequestNonCachedDataFromMetadataService = MetadataRefreshed,
				SendContainerNodeWhenRequestingOperations = SendContainerNodeWhenRequestingOperations
			};
		}

		private void Select(string[] path)
		{
			var nodes = tree.Nodes;
			foreach (var text in path ?? new string[0])
			{
				var node = nodes.OfType<TreeNodeAdv>().FirstOrDefault(n => n.Text == text);
				if (node == null)
				{
					return;
				}
				tree.SelectedNode = node;
				node.Expand();
				nodes = node.Nodes;
			}
		}

		private void Accept()
		{
			if (!((tree.SelectedNode?.Tag as MethodTreeModel.TagNode)?.Tag is OperationMetadata operation))
			{
				return;
			}
			if (operation.FileInputRequirement != null)
			{
				using (var dialog = new OpenFileDialog { Filter = operation.FileInputRequirement.Filter, DefaultExt = operation.FileInputRequirement.Extension })
				{
					if (dialog.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}
					using (var compressed = new MemoryStream())
					{
						using (var gzip = new GZipStream(compressed, CompressionMode.Compress))
						using (var file = File.OpenRead(dialog.FileName))
						{
							file.CopyTo(gzip);
						}
						FileInputRequirementsFileData = compressed.ToArray();
					}
				}
			}
			ResultMethod = operation;
			DialogResult = DialogResult.OK;
		}
	}
}
