/*
 * Maps a folder between its shared domain form and a row of the DBFlowServerFolder table, copying
 * identifier, name, parent identifier and subscription link in both directions.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DataSource.Sources;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	[Table("DBFlowServerFolder")]
	public class FlowServerFolderRecord
	{
		[PrimaryKey()]
		public Guid Identifier { get; set; }
		public string Name { get; set; }
		public Guid ParentIdentifierOrEmptyGuid { get; set; }
		public string SubscriptionLinkOrNull { get; set; }
		public bool IsApplicationPackage { get; set; }

		public SharedFlowServerFolder ToDomain()
		{
			// Built through the constructor, so the positional order identifier, name, parent,
			// subscription link must match that constructor's parameters.
			return new SharedFlowServerFolder(Identifier, Name, ParentIdentifierOrEmptyGuid, SubscriptionLinkOrNull);
		}

		public static FlowServerFolderRecord FromDomain(SharedFlowServerFolder serverFlowFolder)
		{
			return new FlowServerFolderRecord
			{
				Identifier = serverFlowFolder.Identifier,
				Name = serverFlowFolder.Name,
				ParentIdentifierOrEmptyGuid = serverFlowFolder.ParentIdentifierOrEmptyGuid,
				SubscriptionLinkOrNull = serverFlowFolder.SubscriptionLinkOrNull
			};
		}
	}
}
