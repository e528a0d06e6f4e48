/*
 * A response that carries a RelayMessage, together with ResponseMessageBase's failure flags and
 * error text.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public class RelayMessageResponse : ResponseMessageBase
	{
		[DataMember]
		public RelayMessage Message { get; set; }
	}
}
