/*
 * Numbers the key locations from one, query parameter first, so the zero default has no name.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.Model
{
	public enum ApiKeyLocation
	{
		HttpQueryParameter = 1,
		HttpHeader = 2
	}
}
