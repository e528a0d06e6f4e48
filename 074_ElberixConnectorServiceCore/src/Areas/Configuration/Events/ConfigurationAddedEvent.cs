/*
 * Logged event whose payload is the slim form of an added configuration.
 */
using Elberix.Connector.Service.Core.Areas.Events;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Events
{
    public class ConfigurationAddedEvent : LoggedEvent<Elberix.Connector.Service.Core.Areas.Configuration.Model.ConnectorConfigurationSlim>
    {
    }
}
