using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Shared.DesignTime.Requests
{
	/// <summary>
	/// Starts a task editor: the task's configuration, the workflow's variables, the editor to load,
	/// the address of the designer's host service and the window handles to parent the editor into.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class InitializeRequest : ManagementInitializeRequest
	{
		[DataMember]
		public string TaskConfig { get; set; }

		[DataMember]
		public WorkflowVariable[] AvailableVariables { get; set; }
	}

	/// <summary>
	/// Starts a connector's management editor (no task, no variables).
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class ManagementInitializeRequest
	{
		[DataMember]
		public Guid ConnectorId { get; set; }

		[DataMember]
		public Dictionary<string, string> EditorSettings { get; set; }

		[DataMember]
		public string UIHostServiceAddress { get; set; }

		[DataMember]
		public Version EditorVersion { get; set; }

		[DataMember]
		public string EditorAssemblyName { get; set; }

		[DataMember]
		public Version EditorAssemblyVersion { get; set; }

		[DataMember]
		public string EditorName { get; set; }

		[DataMember]
		public long HostUIHandle { get; set; }

		[DataMember]
		public long HostFormHandle { get; set; }
	}

	/// <summary>
	/// The hosting panel's new size.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class HostingEnvironmentChangeRequest
	{
		[DataMember]
		public bool HostSizeChanged { get; set; }

		[DataMember]
		public int HostHeight { get; set; }

		[DataMember]
		public int HostWidth { get; set; }
	}

	/// <summary>
	/// The editor's state as it tells the designer: acceptable, help context and output type.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class StateChangeRequest
	{
		[DataMember]
		public bool IsAcceptable { get; set; }

		[DataMember]
		public string HelpContext { get; set; }

		[DataMember]
		public VariableType RootOutputType { get; set; }
	}

	/// <summary>
	/// A name or keyword to check (CheckStringResponse answers).
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class CheckStringRequest
	{
		[DataMember]
		public string StringToCheck { get; set; }

		[DataMember]
		public bool AllowEmpty { get; set; }
	}

	/// <summary>
	/// A relayed metadata request, a RelayMessage as base64 text.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class GetOperationMetadataRequest
	{
		[DataMember]
		public string Request { get; set; }
	}

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class ExportRequest { }

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class PingRequest { }

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class GenericRequest { }

	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public class ManagementCompletedRequest { }
}
