/*
 * Holds the options that the create-fixed-connector dialog edits, and its initializers supply the
 * values shown when the dialog first opens. The Category and DisplayName attributes give the
 * reflecting property grid its groups and labels.
 */
using System.ComponentModel;
using System.Text;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	public class FixedConnectorCreationConfig
	{
		[Category("Assembly")]
		[DisplayName("Name")]
		public string AssemblyName { get; set; }

		[Category("Connector configuration")]
		[DisplayName("Base address")]
		public string BaseUrl { get; set; }

		[Category("Assembly")]
		public string Version { get; set; } = "1.0.0.0";


		/// <summary>
		/// Has no attributes because the dialog removes its grid row and edits it through the
		/// checkbox beside BaseUrl.
		/// </summary>
		public bool IncludeBaseUrlInConnectorConfig { get; set; } = true;


		[Category("Connector configuration")]
		[DisplayName("Encoding for url parameters")]
		public Encoding Encoding { get; set; } = Encoding.UTF8;


		[Category("Connector configuration")]
		[DisplayName("Include logging section")]
		public bool IncludeLoggingInConnectorConfig { get; set; } = true;


		[Category("Connector configuration")]
		[DisplayName("Include auth section")]
		public bool IncludeAuthInConnectorConfig { get; set; } = true;
	}
}
