/*
 * An error reply carrying an ErrorCode and a text message, together with MessageBase's correlation
 * fields.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public class ErrorResponseMessage : MessageBase
	{
		[DataMember]
		public ErrorCode Code { get; set; }
		[DataMember]
		public string Message { get; set; }
	}
}
