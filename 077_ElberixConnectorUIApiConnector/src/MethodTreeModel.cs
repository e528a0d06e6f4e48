using Aga.Controls.Tree;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.UI.TaskConfiguration;
using Elberix.Connector.UI.TaskConfiguration.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

namespace Elberix.Connector.UI.ApiConnector
{
	/// <summary>
	/// Goes hand in hand with the tree control. Used for fetching metadata of available operations.
	/// </summary>
	class MethodTreeModel : ITreeModel
	{
		/// <summary>
		/// A convenience wrapper for TreeNode letting us store our
		/// current domain/unit object in the node for later use if needed.
		/// </summary>
		public class TagNode : Node
		{
			private readonly IIconService iconServiceOrNull;
			public object Tag;

			/// <summary>
			/// The tooltip argument is accepted but not stored, so callers passing a description
			/// see no effect on the node.
			/// </summary>
			public TagNode(string text, IIconService iconServiceOrNull, string tooltip = null) : base(text)
			{
				this.iconServiceOrNull = iconServiceOrNull;
			}

			/// <summary>
			/// Icon we want to show for our domain in the tree
			/// </summary>
			public Image Icon
			{
				// Each known tag type falls back to its own built-in icon when the icon name is
				// blank or the icon service is absent or returns null; anything else shows a plain
				// folder.
				get 
				{
					if (Tag is TriggerMetadata trigger)
					{
						return string.IsNullOrWhiteSpace(trigger.Icon) ? Resources.Event_16x : (iconServiceOrNull?.GetIcon(trigger.Icon, 16) ?? Resources.Event_16x);
					}
					if (Tag is ErrorContainer error)
					{
						return String.IsNullOrWhiteSpace(error.Icon) ? Resources.FolderError_16x : (iconServiceOrNull?.GetIcon(error.Icon, 16) ?? Resources.FolderError_16x);
					}
					if (Tag is OperationMetadata operation)
					{
						return String.IsNullOrWhiteSpace(operation.Icon) ? Resources.method : (iconServiceOrNull?.GetIcon(operation.Icon, 16) ?? Resources.method);
					}
					// Containers with no resolvable icon fall through to the folder image below.
					if (Tag is OperationContainer container)
					{
						if (!String.IsNullOrWhiteSpace(container.Icon))
						{
							var icon = iconServiceOrNull?.GetIcon(container.Icon, 16);
							if (icon != null)
							{
								return icon;
							}							
						}
					}
					return Resources.Folder_16x;
				}
			}
		}

		private readonly IEnumerable<OperationContainer> roots;
		private readonly IIconService iconServiceOrNull;
		private readonly IOperationMetadataService connectorMetadataService;
		private IOperationProgressInfo operationProgressInfo;
		private Guid connectorId;

		public MethodTreeModel(IEnumerable<OperationContainer> roots, IIconService iconServiceOrNull, IOperationMetadataService connectorMetadataService, IOperationProgressInfo operationProgressInfo, Guid connectorId)
		{
			this.roots = roots;
			this.iconServiceOrNull = iconServiceOrNull;
			this.connectorMetadataService = connectorMetadataService;
			this.operationProgressInfo = operationProgressInfo;
			this.connectorId = connectorId;
		}

		// components must notify the tree view when their collections are updated
		public event EventHandler<TreeModelEventArgs> NodesChanged;

		public event EventHandler<TreeModelEventArgs> NodesInserted;

		public event EventHandler<TreeModelEventArgs> NodesRemoved;
		public event EventHandler<TreePathEventArgs> StructureChanged;
		public event EventHandler<EventArgs> CachedDataReceived;

		// should data be requested from metadata service that contains information every time without using cache?
		public bool RequestNonCachedDataFromMetadataService { get; set; } = false;

		// should the active container be sent with the request?
		public bool SendContainerNodeWhenRequestingOperations { get; set; } = false;

		/// <summary>
		/// Sends a shallow copy of the container's descriptive fields only, so the request does not
		/// carry already loaded operations or child containers.
		/// </summary>
		private OperationContainer WithoutOperationsAndChildNodes(OperationContainer container)
		{
			return new OperationContainer()
			{
				Name = container.Name,
				Identifier = container.Identifier,
				Version = container.Version,
				Description = container.Description,
				Icon = container.Icon,
				Order = container.Order,
				DisplayName = container.DisplayName,
				ParentContainer = container.ParentContainer,
				ExtensionData = container.ExtensionData
			};
		}

		/// <summary>
		/// Runs lazily as an iterator: nothing is fetched until the tree enumerates the result, and
		/// a folder is fetched again only while its Operations or ChildNodes are still null.
		/// </summary>
		public IEnumerable GetChildren(TreePath treePath)
		{
			// root nodes
			if (null == treePath.LastNode)
			{
				foreach (var c in roots)
					yield return new TagNode(c.DisplayName, iconServiceOrNull, c.Description) { Tag = c };
			}
			// not a root - decide what to send to the parent that received the node
			else
			{
				if (treePath.LastNode is TagNode lastNode
					&& lastNode.Tag is OperationContainer node)
				{
					if (this.connectorMetadataService != null)
					{
						// Loading is skipped once both collections are filled, so later openings
						// reuse what is stored on the container.
						if (node.ChildNodes == null || node.Operations == null)
						{
							// The fetch is run through the progress reporter; its error handler
							// returns false, and whether that rethrows depends on that reporter.
							this.operationProgressInfo.Run(() =>
							{
								if (node.Operations == null)
								{
									this.operationProgressInfo.AddLog(SourceLevels.Information, "Requesting operations of " + node.DisplayName);
									this.operationProgressInfo.AutoIncreaseProgress(90, 210, 1);


									// fetch the operations of this specific container
									var operationsRequest = new MetadataRequestMessage()
									{
										Request = new GetOperationsRequest()
										{
											ContainerIdentifier = node.Identifier,
											OperationContainer = SendContainerNodeWhenRequestingOperations ? WithoutOperationsAndChildNodes(node) : null
										},
										NonCachedDataRequired = RequestNonCachedDataFromMetadataService,
										ConnectorId = this.connectorId,
										CorrelationId = Guid.NewGuid()
									};
									// Blocks on the task, so the calling thread waits for the
									// metadata service.
									var operationsResponse = this.connectorMetadataService.GetMetadata(operationsRequest).Result;
									if(operationsResponse.AnyDataCached)
									{
										this.CachedDataReceived?.Invoke(this, EventArgs.Empty);
									}
									// A response of another type yields a null reference exception
									// here; an operations failure is not checked like the child
									// request below.
									node.Operations = (operationsResponse.Response as GetOperationsResponse).Operations;
								}
								
								if (node.ChildNodes == null)
								{
									this.operationProgressInfo.AddLog(SourceLevels.Information, "Requesting children of " + node.DisplayName);
									this.operationProgressInfo.AutoIncreaseProgress(85, 250, 1);
									// fetch all nodes inside this container
									var childContainersRequest = new MetadataRequestMessage()
									{
										Request = new GetChildContainersRequest()
										{
											ContainerIdentifier = node.Identifier,
											ContainerDisplayName = node.DisplayName,
											OperationContainer = SendContainerNodeWhenRequestingOperations ? WithoutOperationsAndChildNodes(node) : null
										},
										NonCachedDataRequired = RequestNonCachedDataFromMetadataService,
										ConnectorId = this.connectorId,
										CorrelationId = Guid.NewGuid()
									};
									var childContainersResponse = this.connectorMetadataService.GetMetadata(childContainersRequest).Result;
									// A failed child request throws before ChildNodes is set, so
									// the folder stays unloaded and is requested again on the next
									// opening.
									if(childContainersResponse.HasFailed)
									{
										throw new Exception(childContainersResponse.ErrorMessage);
									}
									if (childContainersResponse.AnyDataCached)
									{
										this.CachedDataReceived?.Invoke(this, EventArgs.Empty);
									}
									this.operationProgressInfo.AddLog(SourceLevels.Information, "Children of " + node.DisplayName + " loaded");
									node.ChildNodes = (childContainersResponse.Response as GetChildContainersResponse).Containers;
								}
								return null;
							}, null, (exception) => { return false; }, true, true);
						}

						// Checked again because the load above may have failed and left either
						// collection null.
						if (node.ChildNodes != null)
						{
							// we have sub containers - return them so that they at least can be displayed
							foreach (var c in node.ChildNodes)
								yield return new TagNode(c.DisplayName, iconServiceOrNull, c.Description) { Tag = c };
						}
						// Stops in the debugger when operations are still missing after loading.
						if(node.Operations == null && Debugger.IsAttached)
						{
							Debugger.Break();
						}
						// if there are operations inside this container, return those as well
						if (node.Operations != null)
						{
							foreach (var op in node.Operations)
								yield return new TagNode(op.DisplayName, iconServiceOrNull, op.Description) { Tag = op };
						}

					}
					else
					{
						// all containers/operations are already present in the data we have (this might be the case when using cached data)
						foreach (var c in node.ChildNodes)
							yield return new TagNode(c.DisplayName, iconServiceOrNull, c.Description) { Tag = c };

						foreach (var op in node.Operations)
							yield return new TagNode(op.DisplayName, iconServiceOrNull, op.Description) { Tag = op };
					}				
				}
			}
		}

		public bool IsLeaf(TreePath treePath)
		{
			// Only operations are leaves; containers always show an expander, even when they turn
			// out empty.
			return (treePath.LastNode is TagNode lastNode
				&& lastNode.Tag is OperationMetadata);
		}
	}
}
