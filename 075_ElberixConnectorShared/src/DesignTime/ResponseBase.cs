using System.Runtime.Serialization;

namespace Elberix.Connector.Shared.DesignTime
{
	/// <summary>
	/// Base of the design-time responses.
	/// </summary>
	[DataContract(Namespace = Constants.Namespaces.DesignTimeNamespace, IsReference = true)]
	public abstract class ResponseBase : IExtensibleDataObject
	{
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
