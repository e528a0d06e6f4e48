/*
 * Abstract domain configuration base that adds one fixed Guid, TagsId, to the shared configuration
 * base.
 */
using System;
using Elberix.Connector.Shared.Configuration.Model;
namespace Elberix.Connector.Service.Core.Areas.Configuration.Model
{
    public abstract class CoreConnectorConfigurationBase : ConnectorConfigurationBase
    {
        public static Guid TagsId = Guid.Parse("5D6ED8E0-E3DA-4D42-93BD-2DB1AD6123CE");
    }
}
