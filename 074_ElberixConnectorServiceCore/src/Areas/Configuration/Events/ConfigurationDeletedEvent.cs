/*
 * Logged event whose payload is the slim form of a deleted configuration.
 */
using Elberix.Connector.Service.Core.Areas.Events;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Events
{
    public class ConfigurationDeletedEvent : LoggedEvent<Elberix.Connector.Service.Core.Areas.Configuration.Model.ConnectorConfigurationSlim>
    {
    }
}
