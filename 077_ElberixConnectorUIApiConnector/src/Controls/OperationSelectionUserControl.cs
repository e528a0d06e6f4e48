/*
 * Shows a connector's operation metadata as a lazily loaded tree and lets the user pick an
 * operation. Bind must run before BuildTree, because it stores the metadata service, progress
 * runner and connector id that every loader uses. BuildTree adds the root containers. Expanding a
 * container fetches its operations and child containers through the same service and replaces its
 * DummyNode children with them. Selecting an operation node sets SelectedOperation,
 * double-clicking one raises OperationSelected, and SetSelectedIdentifiers restores a selection by
 * expanding node texts in order, kept in step with expansion through a semaphore. A debounced
 * filter copies the loaded tree into a second, pruned view that is shown in place of the first.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.UI.ApiConnector.Controls.TreeNodes;
using Elberix.Connector.UI.ApiConnector.Events;
using Elberix.Connector.UI.TaskConfiguration;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace Elberix.Connector.UI.ApiConnector.Controls
{
	public partial class OperationSelectionUserControl : UserControl
	{
		/// <summary>
		/// Segments still to be matched by SetSelectedIdentifiers, with the root-level segment
		/// first; each call clears it before filling it.
		/// </summary>
		readonly Queue<string> selectedNodePath = new Queue<string>();

		IOperationMetadataService metadataService;
		IIconService iconService;
		Guid connectorId;
		InitializeSettings initializeSettings;
		Timer typingTimer;
		IEnumerable<Type> knownTypes;
		IOperationProgressInfo operationProgressInfo;
		/// <summary>
		/// Starts at zero and gains one count at the end of every AfterExpand run, whether or not
		/// that run loaded anything; only SetSelectedIdentifiers waits on it.
		/// </summary>
		SemaphoreSlim semaphoreSlim = new SemaphoreSlim(0);

		public bool SendContainerNodeWhenRequestingOperations { get; set; } = true;

		public event EventHandler<OperationSelectedEventArgs> OperationSelected;

		public OperationMetadata SelectedOperation { get; private set; }

		public OperationSelectionUserControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Stores the collaborators used by every later metadata request and reads three flags from
		/// the editor settings, so SendContainerNodeWhenRequestingOperations takes the setting's
		/// value instead of keeping its initializer. The refresh subscription asks for delivery on
		/// the UI thread.
		/// </summary>
		public void Bind(IOperationMetadataService connectorMetadataService, IOperationProgressInfo operationProgressInfo, InitializeSettings initializeSettings, IEnumerable<Type> knownTypes, IIconService iconService = null)
		{
			this.metadataService = connectorMetadataService;
			this.iconService = iconService;
			this.operationProgressInfo = operationProgressInfo;
			this.connectorId = initializeSettings.ConnectorId;
			this.initializeSettings = initializeSettings;
			this.knownTypes = knownTypes;

			var editorSettings = initializeSettings.EditorSettings;
			this.ShowFilterPanel = editorSettings.GetEditSettingValue("ShowFilterPanel", true, bool.Parse);
			this.ShowFilterOnLoadedNodesPanel = editorSettings.GetEditSettingValue("ShowFilterOnLoadedNodesPanel", false, bool.Parse);
			this.SendContainerNodeWhenRequestingOperations = editorSettings.GetEditSettingValue("SendContainerNodeWhenRequestingOperations", false, bool.Parse);

			initializeSettings.EventAggregator.GetEvent<MetadataRefreshNeededEvent>().Subscribe(MetadataNeedsToBeRefreshed, Elberix.EventAggregator.ThreadOption.UiThread);
		}

		/// <summary>
		/// Runs on the control's thread: it clears the filter box first, then takes the same path
		/// as the Refresh button, so the tree is rebuilt with non-cached data.
		/// </summary>
		private void MetadataNeedsToBeRefreshed()
		{
			this.Invoke(new MethodInvoker(()=>
			{
				this.textBoxFilter.Text = string.Empty;
				this.buttonRefresh_Click(this.buttonRefresh, EventArgs.Empty);
			}));
		}

		public bool ShowFilterPanel
		{
			get { return this.panelFilterNodes.Visible; }
			set { this.panelFilterNodes.Visible = value; }
		}

		public bool ShowFilterOnLoadedNodesPanel
		{
			get { return this.panelFilterNodesOnlyLoaded.Visible; }
			set { this.panelFilterNodesOnlyLoaded.Visible = value; }
		}

		/// <summary>
		/// Restores a selection from a path of node texts. For example, ["Sales", "Orders",
		/// "Create"] expands Sales, then Orders inside it, then selects Create. Matching is exact
		/// and takes the first node with that text. A segment with no match is skipped, and the
		/// next segment is looked for at the same level. The loop ends when the path is used up or
		/// the current level has no nodes.
		/// </summary>
		public void SetSelectedIdentifiers(string[] identifiers)
		{
			selectedNodePath.Clear();

			identifiers.ToList().ForEach(selectedNodePath.Enqueue);

			TreeNodeCollection treeNodes = treeViewOperations.Nodes;

			while (selectedNodePath.Any() && treeNodes.Count > 0)
			{
				string toLookFor = selectedNodePath.Dequeue();

				// The last segment is selected, not expanded; setting SelectedNode raises
				// AfterSelect, which updates SelectedOperation when the node is an operation.
				if (selectedNodePath.Count == 0)
				{
					for (int i = 0; i < treeNodes.Count; i++)
					{
						if (treeNodes[i].Text == toLookFor)
						{
							treeViewOperations.SelectedNode = treeNodes[i];
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < treeNodes.Count; i++)
					{
						if (treeNodes[i].Text == toLookFor)
						{
							// Captured before Expand so that a folder which was already open is
							// not waited for.
							var wasExpanded = treeNodes[i].IsExpanded;
							treeNodes[i].Expand();
							// Unless the folder was already expanded, waits for the release at the
							// end of AfterExpand, which follows the lazy load of this folder. After
							// 70 seconds without it the restore stops, leaving the remaining
							// segments in the queue and nothing selected.
							var signaled = wasExpanded || semaphoreSlim.Wait(TimeSpan.FromSeconds(70));
							if (!signaled)
							{
								return;
							}
							// Descends into the expanded node's children, which the lazy load has
							// filled in by this point.
							treeNodes = treeNodes[i].Nodes;
							break;
						}
					}
				}
			}

			// Scrolls to the final selection and opens its parents; does nothing when no node is
			// selected.
			treeViewOperations.SelectedNode?.EnsureVisible();
		}

		/// <summary>
		/// Set only by the Refresh path and never reset in this class, so after the first refresh
		/// every lazy load and every OperationSelected event carries true.
		/// </summary>
		public bool RequestNonCachedDataFromMetadataService { get; set; }

		/// <summary>
		/// Loads the root containers and appends them to treeViewOperations without clearing
		/// existing nodes; the Refresh handler clears them first. The request blocks on the task
		/// result inside operationProgressInfo.Run, and a HasFailed response becomes an exception
		/// carrying ErrorMessage.
		/// </summary>
		public void BuildTree(bool requestNonCachedData = false)
		{
			MetadataResponseMessage metadataResponseMessage = null;

			// Hidden at the start so that a fresh load shows the notice only when this response
			// reports cached data or failures.
			this.panelMethodCacheStatus.Visible = false;

			this.operationProgressInfo.Run(() =>
			{
				var metadataRequestMessage = new MetadataRequestMessage
				{
					Request = new GetRootNodesRequest(),
					NonCachedDataRequired = requestNonCachedData,
					ConnectorId = this.connectorId,
					CorrelationId = Guid.NewGuid()
				};

				var responseTask = this.metadataService.GetMetadata(metadataRequestMessage);

				metadataResponseMessage = responseTask.Result;

				if (metadataResponseMessage.HasFailed)
				{
					throw new Exception(metadataResponseMessage.ErrorMessage);
				}

				if (metadataResponseMessage.AnyDataCached)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						this.panelMethodCacheStatus.Show();
					}));
				}

				// Failures show the panel and replace the label text. Otherwise the label is
				// reset, because an earlier load may have left the failure text in it.
				if (metadataResponseMessage.AnyFailures)
				{
					this.Invoke(new MethodInvoker(() =>
					{
						this.panelMethodCacheStatus.Show();
						this.labelCacheStatus.Text = "At least one member failed to load. Use Refresh button to retry.";
					}));
				}
				else
				{
					this.Invoke(new MethodInvoker(() =>
					{
						this.labelCacheStatus.Text = "Using cached information. Use Refresh button to reload.";
					}));
				}

				return null;
			}, null, null, clearLog: true, closeWhenDone: true);

			// Reads the response that the closure captured, after Run has returned.
			foreach (var container in (metadataResponseMessage.Response as GetRootNodesResponse).Containers)
			{
				var containerTreeNode = new OperationContainerTreeNode(container);
				this.treeViewOperations.Nodes.Add(containerTreeNode);
			}
		}
		/// <summary>
		/// Shared by both tree views. Loading happens only for a container node that still holds
		/// DummyNode children, so each node loads once. Fetched Operations and ChildNodes are
		/// stored on the container object, and each request is skipped when its list is already
		/// set.
		/// </summary>
		private void treeViewOperations_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if (e.Node.ImageIndex == (int)ImageListIcons.FolderClose)
			{
				e.Node.ImageIndex = (int)ImageListIcons.FolderOpen;
				e.Node.SelectedImageIndex = (int)ImageListIcons.FolderOpen;
			}

			var opcTreeNode = e.Node as OperationContainerTreeNode;
			if (opcTreeNode != null && e.Node.Nodes.OfType<DummyNode>().Any())
			{
				this.operationProgressInfo.Run(() =>
				{
					var container = opcTreeNode.Container;

					if (container.Operations == null)
					{
						this.operationProgressInfo.AddLog(SourceLevels.Information, "Requesting operations of " + container.DisplayName);
						this.operationProgressInfo.AutoIncreaseProgress(90, 210, 1);
						// When SendContainerNodeWhenRequestingOperations is on, a copy of the
						// container without its operations and child nodes travels with the
						// request.
						var metadataRequestMessage = new MetadataRequestMessage
						{
							Request = new GetOperationsRequest
							{
								ContainerIdentifier = container.Identifier,
								OperationContainer = SendContainerNodeWhenRequestingOperations ? opcTreeNode.ContainerWithoutOperationsAndChildNodes(this.knownTypes) : null
							},
							NonCachedDataRequired = this.RequestNonCachedDataFromMetadataService,
							ConnectorId = this.connectorId,
							CorrelationId = Guid.NewGuid()
						};

						var metadataResponseMessage = this.metadataService.GetMetadata(metadataRequestMessage).Result;

						if (metadataResponseMessage.AnyDataCached)
						{
							this.Invoke(new MethodInvoker(() =>
							{
								this.panelMethodCacheStatus.Show();
							}));
						}

						container.Operations = (metadataResponseMessage.Response as GetOperationsResponse).Operations;
					}

					if (container.ChildNodes == null)
					{
						this.operationProgressInfo.AddLog(SourceLevels.Information, "Requesting children of " + container.DisplayName);
						this.operationProgressInfo.AutoIncreaseProgress(85, 250, 1);
						var metadataRequestMessage = new MetadataRequestMessage
						{
							Request = new GetChildContainersRequest
							{
								ContainerIdentifier = container.Identifier,
								ContainerDisplayName = container.DisplayName,
								OperationContainer = SendContainerNodeWhenRequestingOperations ? opcTreeNode.ContainerWithoutOperationsAndChildNodes(this.knownTypes) : null
							},
							NonCachedDataRequired = this.RequestNonCachedDataFromMetadataService,
							ConnectorId = this.connectorId,
							CorrelationId = Guid.NewGuid()
						};

						var metadataResponseMessage = this.metadataService.GetMetadata(metadataRequestMessage).Result;
						
						if (metadataResponseMessage.HasFailed)
						{
							throw new Exception(metadataResponseMessage.ErrorMessage);
						}

						if (metadataResponseMessage.AnyDataCached)
						{
							this.Invoke(new MethodInvoker(() =>
							{
								this.panelMethodCacheStatus.Show();
							}));
						}

						this.operationProgressInfo.AddLog(SourceLevels.Information, "Children of " + container.DisplayName + " loaded");
						container.ChildNodes = (metadataResponseMessage.Response as GetChildContainersResponse).Containers;
					}

					return null;
				}, null, _ => false, clearLog: true, closeWhenDone: true);

				// Child containers are added before operations, so folders are listed ahead of
				// methods under each node.
				foreach (var childContainer in opcTreeNode.Container.ChildNodes)
				{
					opcTreeNode.Nodes.Add(new OperationContainerTreeNode(childContainer));
				}

				foreach (var operationMetadata in opcTreeNode.Container.Operations)
				{
					opcTreeNode.Nodes.Add(new OperationTreeNode(operationMetadata));
				}

				// remove dummy node
				foreach (var dummyNode in opcTreeNode.Nodes.OfType<DummyNode>().ToList())
				{
					opcTreeNode.Nodes.Remove(dummyNode);
				}

				// if we found no operations in this container, set the folder icon to the closed non-expandable icon
				if (opcTreeNode.Nodes.Count == 0)
				{
					opcTreeNode.ImageIndex = (int)ImageListIcons.FolderClose;
					opcTreeNode.SelectedImageIndex = (int)ImageListIcons.FolderClose;
				}
			}
			// Runs for every expansion, including ones that load nothing, and releases the waiter
			// in SetSelectedIdentifiers.
			semaphoreSlim.Release();
		}

		private void treeViewOperations_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if (e.Node.ImageIndex == (int)ImageListIcons.FolderOpen)
			{
				e.Node.ImageIndex = (int)ImageListIcons.FolderClose;
				e.Node.SelectedImageIndex = (int)ImageListIcons.FolderClose;
			}
		}

		/// <summary>
		/// Forces non-cached data for this rebuild and every later request, then clears the tree
		/// and rebuilds it from the roots.
		/// </summary>
		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			this.RequestNonCachedDataFromMetadataService = true;

			this.treeViewOperations.Nodes.Clear();
			BuildTree(this.RequestNonCachedDataFromMetadataService);
		}

		/// <summary>
		/// Only operation nodes raise OperationSelected; container nodes raise nothing.
		/// </summary>
		private void treeViewOperations_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Node is OperationTreeNode operationTreeNode)
			{
				OperationSelected?.Invoke(this, new OperationSelectedEventArgs(operationTreeNode.OperationMetadata, this.RequestNonCachedDataFromMetadataService));
			}
		}
		/// <summary>
		/// Selecting a container leaves SelectedOperation at the last operation chosen.
		/// </summary>
		private void treeViewOperations_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (e.Node is OperationTreeNode operationTreeNode)
			{
				this.SelectedOperation = operationTreeNode.OperationMetadata;
			}
		}

		/// <summary>
		/// Debounces typing: the timer is created once and restarted on each change, so filtering
		/// runs 750 ms after the last keystroke.
		/// </summary>
		private void textBoxFilterOnLoaded_TextChanged(object sender, EventArgs e)
		{
			if (this.typingTimer == null)
			{
				this.typingTimer = new Timer();
				this.typingTimer.Interval = 750;
				this.typingTimer.Tick += this.HandleTypingTimerTimeout;
			}

			this.typingTimer.Stop();
			this.typingTimer.Start();
		}

		/// <summary>
		/// Builds the filtered view from clones of the loaded roots, copied with their subtrees, so
		/// pruning never touches treeViewOperations. Only loaded nodes can match, since unexpanded
		/// containers hold just their DummyNode. A blank filter switches back to the full tree.
		/// EnsureVisible runs after the clones are in treeViewFiltered, and everything sits inside
		/// BeginUpdate/EndUpdate so the view repaints once.
		/// </summary>
		private void HandleTypingTimerTimeout(object sender, EventArgs e)
		{
			var timer = sender as Timer;
			if (timer == null) return;

			var filter = textBoxFilterOnLoaded.Text;

			timer.Stop();

			if (string.IsNullOrWhiteSpace(filter))
			{
				this.treeViewOperations.Visible = true;
				this.treeViewFiltered.Visible = false;
				return;
			}

			treeViewFiltered.Visible = true;
			treeViewOperations.Visible = false;

			treeViewFiltered.BeginUpdate();
			treeViewFiltered.Nodes.Clear();
			var nodesToEnsureVisible = new HashSet<TreeNode>();
			foreach (TreeNode node in treeViewOperations.Nodes)
			{
				var clone = node.Clone() as TreeNode;
				if (FilterNode(filter, clone, nodesToEnsureVisible))
				{
					treeViewFiltered.Nodes.Add(clone);
				}
			}
			nodesToEnsureVisible.ToList().ForEach(n => n.EnsureVisible());
			treeViewFiltered.EndUpdate();

			timer.Stop();
		}

		/// <summary>
		/// Returns whether the node stays in the filtered view, and prunes non-matching descendants
		/// in place. A case-insensitive text match keeps the node with its whole subtree. Otherwise
		/// each child is tested and removed when it returns false; the i-- keeps the index on the
		/// child that moved into the removed slot. Example with filter get: Api &gt; Users &gt;
		/// [GetUser, DeleteUser] keeps GetUser, removes DeleteUser, and keeps Users and Api as its
		/// ancestors.
		/// </summary>
		private static bool FilterNode(string filter, TreeNode node, HashSet<TreeNode> nodesToEnsureVisible)
		{
			if (node.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) > -1)
			{
				nodesToEnsureVisible.Add(node);
				return true;
			}
			if (node.Nodes.Count == 0)
			{
				return false;
			}
			bool nodeAdded = false;
			for (var i = 0; i < node.Nodes.Count; i++)
			{
				var childNode = node.Nodes[i];
				var childAdded = FilterNode(filter, childNode, nodesToEnsureVisible);
				nodeAdded |= childAdded;
				if (!childAdded)
				{
					node.Nodes.RemoveAt(i--);
				}
			}
			// For a kept container whose HasLoadedChildren is true, the surviving children are
			// also marked, so the matching branch opens fully.
			if (nodeAdded)
			{
				var containerNode = node as OperationContainerTreeNode;
				if (containerNode != null && containerNode.HasLoadedChildren)
				{
					foreach (TreeNode childNode in containerNode.Nodes)
					{
						nodesToEnsureVisible.Add(childNode);
					}
				}
				nodesToEnsureVisible.Add(node);
			}
			return nodeAdded;
		}
	}
}
