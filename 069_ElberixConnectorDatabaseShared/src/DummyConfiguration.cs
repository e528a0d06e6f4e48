/*
 * Configuration with no settings that reports multi-connection support.
 */
namespace Elberix.Connector.Database.Shared
{
    public class DummyConfiguration : DatabaseConnectorConfiguration
    {
        public override bool IsMultiConnection => true;
    }
}
