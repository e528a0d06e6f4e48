using System;
using System.ComponentModel;
using System.ServiceModel.Description;
using System.Text;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi
{
	/// <summary>
	/// The CONFIG_*_TAG values are configuration keys. CONFIG_HTTPCREDENTIALS_TAG is instead the
	/// assembly-qualified name of HttpAuthSection, and it must follow that class if the class is
	/// renamed or moved.
	/// </summary>
	public class WebServiceConnectorConfiguration
	{
		/// <summary>
		/// Configuration tag for config.
		/// </summary>
		public const string CONFIG_CONFIG_TAG = "Binding";
		/// <summary>
		/// Configuration tag for wsdl version.
		/// </summary>
		public const string CONFIG_VERSION_TAG = "Version";
		/// <summary>
		/// Configuration tag for generate.
		/// </summary>
		public const string CONFIG_GENERATE_TAG = "Generate";
		/// <summary>
		/// Configuration tag for generateSucess.
		/// </summary>
		public const string CONFIG_GENERATE_SUCCESS_TAG = "GenerateSuccess";
		/// <summary>
		/// Configuration tag for the client credentials.
		/// </summary>
		public const string CONFIG_CLIENTCREDENTIALS_TAG = "ClientCredentials";
		/// <summary>
		/// Id of HTTP credential set.
		/// </summary>
		public const string CONFIG_HTTPCREDENTIALS_TAG = "ElbeRix.Flow.ApiConnector.WebServiceApi.HttpAuthSection, ElbeRix.Flow.ApiConnector";
		/// <summary>
		/// Configuration tag for the mex HTTP credential user.
		/// </summary>
		public const string CONFIG_GENERATE_MEXHTTPCREDENTIALUSER_TAG = "MexHttpCredentialUser";
		/// <summary>
		/// Configuration tag for the mex HTTP credential password.
		/// </summary>
		public const string CONFIG_GENERATE_MEXHTTPCREDENTIALPASSWORD_TAG = "MexHttpCredentialPassword";
		/// <summary>
		/// Configuration tag for the mex HTTP credential domain.
		/// </summary>
		public const string CONFIG_GENERATE_MEXHTTPCREDENTIALDOMAIN_TAG = "MexHttpCredentialDomain";
		#region Properties
		/// <summary>
		/// Gets or sets the config.
		/// </summary>
		/// <value>
		/// The config.
		/// </value>
		public string Config { get; set; }
		/// <summary>
		/// Gets or sets the Contract.
		/// </summary>
		/// <value>
		/// The Contract.
		/// </value>
		public string Contract { get; set; }
		/// <summary>
		/// Gets or sets the Endpoint.
		/// </summary>
		/// <value>
		/// The Endpoint.
		/// </value>
		public string Endpoint { get; set; } = string.Empty;
		/// <summary>
		/// Gets or sets the MexHttpCredentialUser used to generate the Web Service Connector.
		/// </summary>
		/// <value>
		/// The MexHttpCredentialUser.
		/// </value>
		public string MexHttpCredentialUser { get; set; }
		/// <summary>
		/// Gets or sets the MexHttpCredentialPassword used to generate the Web Service Connector.
		/// </summary>
		/// <value>
		/// The MexHttpCredentialPassword.
		/// </value>
		public string MexHttpCredentialPassword { get; set; }
		/// <summary>
		/// Gets or sets the MexHttpCredentialDomain used to generate the Web Service Connector.
		/// </summary>
		/// <value>
		/// The MexHttpCredentialDomain.
		/// </value>
		public string MexHttpCredentialDomain { get; set; }
		/// <summary>
		/// Gets or sets the Version.
		/// </summary>
		/// <value>
		/// The Version.
		/// </value>
		public string Version { get; set; }
		/// <summary>
		/// Gets or sets the HTTP Authentication secion.
		/// </summary>
		/// <value>
		/// The HTTPCredentials.
		/// </value>
		public HttpAuthSection HttpAuthSection { get; set; }

		/// <summary>
		/// Gets or sets the client credentials. This is the properties of the class
		/// System.ServiceModel.ClientCredentials not all which will have effect.
		/// </summary>
		public ClientCredentials ClientCredentials { get; set; }

		#endregion
	}

	public class HttpAuthSection : ConnectorConfigurationSubSection
	{
		/// <summary>
		/// The editor is named by a type and assembly string. It must match the form's full name,
		/// and renaming the form does not fail the build.
		/// </summary>
		[DisplayName("Setup http auth")]
		[CustomEditor("ElbeRix.Flow.ApiConnector.UI.AuthenticationEditorForm, ElbeRix.Flow.ApiConnector.UI", "", "HttpAuthSettings")]
		public HttpAuthSettings HttpAuthSettings { get; set; }
	}

	public class HttpAuthSettings
	{
		public bool Enabled { get; set; }
		public string SettingToUse { get; set; }
		/// <summary>
		/// Both settings objects start non-null, so either can be filled in without a null check.
		/// </summary>
		public BasicSettings BasicSettings { get; set; } = new BasicSettings();
		public OAuthPasswordGrantSettings OAuthSettings { get; set; } = new OAuthPasswordGrantSettings();
	}

	public class BasicSettings
	{
		public string Username { get; set; }
		/// <summary>
		/// PasswordPropertyText makes a property grid mask the value.
		/// </summary>
		[PasswordPropertyText(true)]
		public string Password { get; set; }
		public string Encoding { get; set; }
	}

	public class OAuthPasswordGrantSettings
	{
		public string TokenEndpoint { get; set; }
		public string Username { get; set; }
		[PasswordPropertyText(true)]
		public string Password { get; set; }
		public string ClientID { get; set; }
		[PasswordPropertyText(true)]
		public string ClientSecret { get; set; }
		public string[] Scopes { get; set; }

		/// <summary>
		/// Builds the OAuth 2.0 password-grant form fields. An override wins only when not blank,
		/// e.g. overrideUsername " " falls back to Username. Scopes ["read","write"] become "read
		/// write", and null Scopes give an empty scope.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, string> ToDictionaryForPasswordGrant(string overrideUsername, string overridePassword)
		{
			// client_id and client_secret are passed as stored, null included.
			return new System.Collections.Generic.Dictionary<string, string>()
			{
				{ "grant_type", "password" },
				{ "username", string.IsNullOrWhiteSpace(overrideUsername) == false ? overrideUsername : this.Username },
				{ "password", string.IsNullOrWhiteSpace(overridePassword) == false ? overridePassword : this.Password },
				{ "scope", Scopes != null ? string.Join(" ", Scopes) : string.Empty },
				{ "client_id", this.ClientID },
				{ "client_secret", this.ClientSecret }
			};
		}
	}
}
