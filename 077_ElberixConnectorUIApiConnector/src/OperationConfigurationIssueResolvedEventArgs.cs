/*
 * Event arguments carrying a single operation configuration issue, set once in the constructor and
 * exposed read-only to handlers.
 */
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using System;

namespace Elberix.Connector.UI.ApiConnector
{
	public class OperationConfigurationIssueResolvedEventArgs : EventArgs
	{
		public OperationConfigurationIssue ResolvedIssue { get; }

		public OperationConfigurationIssueResolvedEventArgs(OperationConfigurationIssue resolvedIssue)
		{
			this.ResolvedIssue = resolvedIssue;
		}
	}
}
