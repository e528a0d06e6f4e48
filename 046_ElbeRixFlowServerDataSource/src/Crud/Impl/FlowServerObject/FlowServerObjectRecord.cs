/*
 * Maps a flow server object between its domain form and a row of the DBFlowServerObject table,
 * flattening the nested metadata into columns. The public property list and the application
 * metadata dictionary are stored as text through the passed ICrudStoreSerializer, so reading and
 * writing must use the same serializer format.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.FlowServerObject
{
	[Table("DBFlowServerObject")]
	public class FlowServerObjectRecord
	{
		[PrimaryKey()]
		public Guid Identifier { get; set; }
		public string Name { get; set; }		
		public Guid FolderIdentifier { get; set; }
		public string ApplicationMetaData { get; set; }
		public string PublicProperties { get; set; }
		[Indexed()]
		public bool Deleted { get; set; }
		public ServerObjectType Type { get; set; }
		public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }
		public SharedWorkflowOutputType WorkflowOutputType { get; set; }
		public Guid ApplicationPackageId { get; set; }

		public ServerFlowObject ToDomain(ICrudStoreSerializer serializer)
		{
			return new ServerFlowObject
			{
				Identifier = Identifier,
				Metadata = new SharedFlowServerObjectMetaData
				{
					Name = Name,
					Deleted = Deleted,
					FolderIdentifier = FolderIdentifier,
					PublicProperties = !string.IsNullOrEmpty(PublicProperties) ? serializer.Deserialize<List<SharedPublicPropertyDescription>>(PublicProperties) ?? new List<SharedPublicPropertyDescription>() : new List<SharedPublicPropertyDescription>(),
					Type = Type,
					PredefinedWorkflowInput = PredefinedWorkflowInput,
					WorkflowOutputType = WorkflowOutputType,
					ApplicationMetaData = serializer.Deserialize<Dictionary<string,string>>(ApplicationMetaData)
				},
				ApplicationPackageId = ApplicationPackageId
			};
		}

		/// <summary>
		/// Reads every value but the identifier and package id from Metadata, so a ServerFlowObject
		/// without Metadata cannot be converted.
		/// </summary>
		public static FlowServerObjectRecord FromDomain(ServerFlowObject serverFlowObject, ICrudStoreSerializer serializer)
		{
			return new FlowServerObjectRecord
			{
				Identifier = serverFlowObject.Identifier,
				Name = serverFlowObject.Metadata.Name,
				Deleted = serverFlowObject.Metadata.Deleted,
				Type = serverFlowObject.Metadata.Type,
				PredefinedWorkflowInput = serverFlowObject.Metadata.PredefinedWorkflowInput,
				WorkflowOutputType = serverFlowObject.Metadata.WorkflowOutputType,
				FolderIdentifier = serverFlowObject.Metadata.FolderIdentifier,
				ApplicationMetaData = serializer.Serialize(serverFlowObject.Metadata.ApplicationMetaData),
				PublicProperties = serializer.Serialize(serverFlowObject.Metadata.PublicProperties),
				ApplicationPackageId = serverFlowObject.ApplicationPackageId
			};
		}
	}
}
