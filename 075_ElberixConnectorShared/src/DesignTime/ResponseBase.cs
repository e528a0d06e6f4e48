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

		/// <summary>
		/// Set when the editor could not do what was asked; ErrorMessage tells why.
		/// </summary>
		[DataMember]
		public bool HasFailed { get; set; }

		[DataMember]
		public string ErrorMessage { get; set; }
	}
}
