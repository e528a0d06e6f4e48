/*
 * Data-contract form of the key location for serialized partner requests, numbered from one as in
 * the partner model: query parameter one, header two.
 */
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0")]
public enum ApiKeyLocation
{
	[EnumMember]
	HttpQueryParameter = 1,

	[EnumMember]
	HttpHeader = 2
}
