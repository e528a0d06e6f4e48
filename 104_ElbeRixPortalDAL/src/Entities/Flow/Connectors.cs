/*
 * A named connector entity whose TypeConnector links it to one ConnectorTypes row.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class Connectors : Entity<int>
    {
        public virtual string Name { get; set; }
        public virtual ConnectorTypes TypeConnector { get; set; }
    }
}
