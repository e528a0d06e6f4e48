/*
 * Client authentication settings for a connector instance: client id, authority URL, scopes and
 * extra query parameters.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedClientAuthenticationDefinition
	{
		public SharedClientAuthDefinitionType AuthenticationDefinitionType { get; set; }
		
		public string ConnectorInstanceName { get; set; }

		public Guid? ConnectorInstanceId { get; set; }

		public string ClientId { get; set; }
		
		public string AuthorityUrl { get; set; }
		
		public string Scopes { get; set; }

		/// <summary>
		/// Defaults to empty rather than null.
		/// </summary>
		public string ExtraQueryParams { get; set; } = string.Empty;

		/// <summary>
		/// On by default and must be set to false explicitly.
		/// </summary>
		public bool PerformCodeChallenge { get; set; } = true;
	}
}
