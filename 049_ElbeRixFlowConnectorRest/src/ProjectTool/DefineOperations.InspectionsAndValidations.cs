/*
 * Checks the connector before publishing and lets the user jump to each problem in the tree. If
 * the root node is not in the Error state, it passes straight away. Otherwise it gathers error
 * messages from the invalid nodes, then adds messages from per-operation checks on parameter types
 * and on content type versus body or form parameters. Every message is paired with a "Jump" option
 * that selects and expands the matching tree node. These go to an information form, after which
 * validity is re-read and combined with the form's result.
 */
namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ElbeRix.Controls.MetroStyle.Controls;
	using ElbeRix.Flow.Connector.Rest.Configuration;
	using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
	using System.Windows.Forms;

	partial class DefineOperations
	{
		/// <summary>
		/// Returns true when the root is not in Error, or when it is in Error but
		/// GetAllInvalidNodes yields nothing. Otherwise it returns the form result ANDed with a
		/// fresh validity check.
		/// </summary>
		private bool Inspect()
		{
			this.treeViewConnectorOverview.SelectedNode = null;
			var isValid = this.RootTreeNode.ValidState != ContainerValidState.Error;
			if (!isValid)
			{
				var invalidNodes = GetAllInvalidNodes(this.RootTreeNode).ToArray();
				if(invalidNodes.Any())
				{
					var resolvingOptions = new List<Tuple<string, List<ResolvingOption>>>();
					foreach(var node in invalidNodes)
					{
						// ErrorMessage can be a sequence of strings or a single string. A string
						// is not an IEnumerable<string>, so it falls through to the second branch.
						// Each message gets its own jump option that captures that node.
						if(node.ErrorMessage is IEnumerable<string> enumerable)
						{
							foreach(var s in enumerable)
							{
								resolvingOptions.Add(
									new Tuple<string, List<ResolvingOption>>(
										s, new List<ResolvingOption>() { new ResolvingOption("Jump to this node", () => this.treeViewConnectorOverview.SelectedNode = node) }));
							}
						}
						else if(node.ErrorMessage is string s)
						{
							resolvingOptions.Add(new Tuple<string, List<ResolvingOption>>(s, new List<ResolvingOption>() { new ResolvingOption("Jump to this node", () => this.treeViewConnectorOverview.SelectedNode = node) }));
						}
					}

					foreach(var operation in ConnectorProject.CurrentProject.Operations)
					{
						// Only the first parameter per operation with an unspecified DataFormat or
						// DataType is reported.
						var parameterWithUnspecifiedDataFormatAndType = operation.Parameters.FirstOrDefault(p => p.DataFormat == DataFormat.Unspecified || p.DataType == DataType.Unspecified);
						if(parameterWithUnspecifiedDataFormatAndType != null)
						{
							resolvingOptions.Add(
								new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has a parameter with a DataFormat or DataType unspecified", new List<ResolvingOption>()
								{
									new ResolvingOption(
										"Jump to parameter", () =>
										{
											// The jump expects the operation's tree node to
											// contain a ParameterTreeNodeRoot with a
											// ParameterTreeNode for that parameter. First throws
											// if either is missing.
											this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNode)this.FindOperationTreeNode(operation)
												.Nodes.OfType<ParameterTreeNodeRoot>().First()
												.Nodes.OfType<ParameterTreeNode>()
												.First(n => n.Parameter == parameterWithUnspecifiedDataFormatAndType);
											this.treeViewConnectorOverview.SelectedNode.Expand();
										})
								}));
						}

						// The media-type checks below run only when ContentType is non-null and
						// parses as a media type with parameters.
						if(operation.EntityHeaders.ContentType.Value != null && SetupEditEntityHeadersForm.TryParseMediaTypeWithParameters(operation.EntityHeaders.ContentType.Value, out _, out var charset))
						{
							// This is an exact comparison. "application/json; charset=utf-8" fails
							// it, while the XML check below uses StartsWith and does match
							// "application/xml; charset=utf-8".
							if(operation.EntityHeaders.ContentType.Value == "application/json")
							{
								resolvingOptions.Add(
									new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has has additional parameter(s) (based on media type {operation.EntityHeaders.ContentType.Value})", new List<ResolvingOption>()
									{
										new ResolvingOption(
											"Jump to parameter root", () =>
											{
												this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNodeRoot)this.FindOperationTreeNode(operation)
													.Nodes.OfType<ParameterTreeNodeRoot>().First();
												this.treeViewConnectorOverview.SelectedNode.Expand();
											})
									}));
							}

							if (operation.EntityHeaders.ContentType.Value != null && operation.EntityHeaders.ContentType.Value.StartsWith("application/xml"))
							{
								resolvingOptions.Add(
									new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has has additional parameter(s) (based on media type {operation.EntityHeaders.ContentType.Value})", new List<ResolvingOption>()
									{
										new ResolvingOption(
											"Jump to parameter root", () =>
											{
												this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNodeRoot)this.FindOperationTreeNode(operation)
													.Nodes.OfType<ParameterTreeNodeRoot>().First();
												this.treeViewConnectorOverview.SelectedNode.Expand();
											})
									}));
							}

							// Flags a Text body parameter whenever the content type is anything
							// other than exactly "text/plain".
							if (operation.Parameters.Any(p => p is BodyParameter && ((BodyParameter)p).BodyParameterType == BodyParameterType.Text) &&
							    operation.EntityHeaders.ContentType.Value != "text/plain")
							{
								resolvingOptions.Add(
									new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has has additional parameter(s) (based on media type {operation.EntityHeaders.ContentType.Value})", new List<ResolvingOption>()
									{
										new ResolvingOption(
											"Jump to parameter root", () =>
											{
												this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNodeRoot)this.FindOperationTreeNode(operation)
													.Nodes.OfType<ParameterTreeNodeRoot>().First();
												this.treeViewConnectorOverview.SelectedNode.Expand();
											})
									}));
							}

							// Flags a Stream body parameter whenever the content type is anything
							// other than exactly "application/octet-stream".
							if (operation.Parameters.Any(p => p is BodyParameter && ((BodyParameter)p).BodyParameterType == BodyParameterType.Stream) &&
							    operation.EntityHeaders.ContentType.Value != "application/octet-stream")
							{
								resolvingOptions.Add(
									new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has has additional parameter(s) (based on media type {operation.EntityHeaders.ContentType.Value})", new List<ResolvingOption>()
									{
										new ResolvingOption(
											"Jump to parameter root", () =>
											{
												this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNodeRoot)this.FindOperationTreeNode(operation)
													.Nodes.OfType<ParameterTreeNodeRoot>().First();
												this.treeViewConnectorOverview.SelectedNode.Expand();
											})
									}));
							}
						}

						// This check sits outside the parse gate. With a FormData parameter and a
						// null ContentType, null differs from both allowed values, so the message
						// is still added.
						if(operation.Parameters.Any(p => p.ParameterKind == ParameterKind.FormData) &&
						   operation.EntityHeaders.ContentType.Value != "multipart/form-data" && operation.EntityHeaders.ContentType.Value != "application/x-www-form-urlencoded")
						{
							resolvingOptions.Add(
								new Tuple<string, List<ResolvingOption>>($"Operation \"{operation.Title}\" has has additional parameter(s) (based on media type {operation.EntityHeaders.ContentType.Value})", new List<ResolvingOption>()
								{
									new ResolvingOption(
										"Jump to parameter root", () =>
										{
											this.treeViewConnectorOverview.SelectedNode = (ParameterTreeNodeRoot)this.FindOperationTreeNode(operation)
												.Nodes.OfType<ParameterTreeNodeRoot>().First();
											this.treeViewConnectorOverview.SelectedNode.Expand();
										})
								}));
						}
					}

					// The form gets every collected message, including operation checks added to
					// the node errors.
					var settingsInvalid = UISupport.ShowInformationForm("This connector has settings/vaules that potentially will cause problems if not resolved", "resolvingConnectorNode", resolvingOptions.ToArray());

					// Clears the selection again and re-reads ValidState, since the jump options
					// may have led the user to change nodes while the form was open.
					this.treeViewConnectorOverview.SelectedNode = null;
					isValid = this.RootTreeNode.ValidState != ContainerValidState.Error;
					return settingsInvalid && isValid;
				}
			}

			return true;
		}
	}
}
