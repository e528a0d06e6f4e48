/*
 * Places an API key in a header or a query parameter; here HttpHeader is zero.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.API.Model
{
	public enum ApiKeyLocation
	{
		HttpHeader,
		HttpQueryParameter
	}
}
