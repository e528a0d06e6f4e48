using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElbeRix.Common;
using ElbeRix.Flow.Common;

namespace ElbeRix.Flow.Connector.Designer
{
	public static class FlowServerUtil
	{
		/// <summary>
		/// Returns the environments of the server at the given address.
		/// </summary>
		/// <exception cref="System.Net.Http.HttpRequestException"></exception>
		public static async Task<IEnumerable<string>> GetEnvironments( string serverAddress, int timeoutSeconds = 30 )
		{
			// The path is appended to the address as given, so the address should carry no
			// trailing slash.
			var uri = serverAddress + "/api/Environments/GetInfo";
			using( HttpClient httpClient = new HttpClient() )
			{
                // The timeout is whole seconds from 0 to int range; 30 gives a 30-second limit on
                // the request.
                httpClient.Timeout = new System.TimeSpan( 0, 0, timeoutSeconds );
				string result = await httpClient.GetStringAsync( uri );
				var environments = XmlSerializerEx.Deserialize<List<EnvironmentInfo>>( result );
				// The environment names are projected from the list, which is already fully
				// deserialized, so disposing the client does not affect enumeration.
				return environments.Select( e => e.Name );
			}
		}

		/// <summary>
		/// Gets the server ID by querying the given server address.
		/// </summary>
		/// <exception cref="System.Net.Http.HttpRequestException"></exception>
		public static async Task<string> GetServerId( string serverAddress, int timeoutSeconds = 30 )
		{
			var uri = serverAddress + "/api/ConnectorConfiguration/GetServerId";
			using( HttpClient httpClient = new HttpClient() )
			{
                httpClient.Timeout = new System.TimeSpan( 0, 0, timeoutSeconds );
				// The response body is returned as is, with no trimming, so the server ID must be
				// compared in exactly the form the server returns.
				return await httpClient.GetStringAsync( uri );
			}
		}
	}
}
