/*
 * Abstract configuration each database connector supplies. It holds the server type as a
 * user-configurable field and the DatabaseLanguage that drives parameter handling. It also holds
 * the initialization command, cleanup command and command timeout, each with a display name.
 */
using System.ComponentModel;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;

namespace Elberix.Connector.Database.Shared
{
	public abstract class DatabaseConnectorConfiguration : ConnectorConfigurationBase
	{
		[UserConfigurable("F32143A5-C27D-4C1A-9483-9F777537A872", 0, "Database Type", false)]
		public abstract string ServerType { get; set; }

	    public abstract DatabaseLanguage DatabaseLanguage { get; }

		[DisplayName("Initialization Command")]
		public abstract string InitializationCommand { get; set; }

		[DisplayName("Cleanup Command")]
		public abstract string CleanupCommand { get; set; }

        [DisplayName("Command Timeout")]
        public abstract int CommandTimeout { get; set; }
	}
}
