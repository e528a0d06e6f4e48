/*
 * Declares the menu-configuration admin contract over a token type TToken. Each of its calls takes
 * that token first and wraps its result in a FlowServerResponse.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Communication.DC.MenuConfiguration;

namespace Elberix.Flow.Communication.Interfaces
{
    public interface IMenuConfigurationAdminServer<TToken> : IFlowServerGateway
    {
        FlowServerResponse<SharedFlowMenuConfiguration> GetMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier);

        FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>> GetMenuConfigurations(TToken sitting);

        /// <summary>
        /// Returns a nullable bool, so a response can carry true, false or no value.
        /// </summary>
        FlowServerResponse<bool?> SaveMenuConfiguration(TToken sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration);

        FlowServerResponse<bool?> RemoveMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier);
    }
}
