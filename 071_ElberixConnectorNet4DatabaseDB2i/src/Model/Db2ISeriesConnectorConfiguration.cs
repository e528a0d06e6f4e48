using Elberix.Connector.Database.Shared;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Model
{
    /// <summary>A DB2 for i connection configuration as the connector service keeps it and hands it to the runtime.</summary>
    public class Db2ISeriesConnectorConfiguration : DatabaseConnectorConfiguration
    {
        public override string ServerType { get; set; } = "DB2iSeries";

        public override DatabaseLanguage DatabaseLanguage => DatabaseLanguage.DB2iSeries;

        public string HostName { get; set; }

        public string DatabaseName { get; set; }

        public string Username { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public override string InitializationCommand { get; set; } = string.Empty;

        public override string CleanupCommand { get; set; } = string.Empty;

        public override int CommandTimeout { get; set; } = 90;
    }
}
