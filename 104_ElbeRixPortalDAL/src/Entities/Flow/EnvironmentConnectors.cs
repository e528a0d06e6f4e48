/*
 * Links one environment to one connector and exposes both the raw ids and the loaded Environments
 * and Connectors objects.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class EnvironmentConnectors : Entity<int>
    {
        public virtual int EnvironmentId { get; set; }
        public virtual int ConnectorId { get; set; }
        public virtual Environments Environment { get; set; }
        public virtual Connectors Connector { get; set; }
    }
}
