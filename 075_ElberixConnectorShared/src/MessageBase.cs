/*
 * Abstract base for every payload the envelope carries. It holds the correlation id, creation time
 * and flow user, and keeps unknown XML elements through ExtensionData.
 */
using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public abstract class MessageBase : IExtensibleDataObject
	{
		[DataMember]
		public Guid CorrelationId { get; set; }

		[DataMember]
		public DateTime CreationTime { get; set; }

		[DataMember]
		public string FlowUser { get; set; }

		public ExtensionDataObject ExtensionData { get; set; }

		/// <summary>
		/// Only CorrelationId is checked here; overrides can add their own errors to the list. A
		/// default Guid yields exactly one error, and IsValid becomes false.
		/// </summary>
		public virtual MessageValidationResults Validate()
		{
			MessageValidationResults results = new MessageValidationResults();
			if (CorrelationId == default(Guid))
			{
				results.ErrorMessages.Add("CorrelationId cannot be an empty guid");
			}
			return results;
		}
	}
}
