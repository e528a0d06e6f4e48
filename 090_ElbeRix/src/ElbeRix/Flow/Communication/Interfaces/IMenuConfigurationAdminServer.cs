/*
 * Declares asynchronous get, list, save and remove operations on menu configurations, each taking
 * a contravariant TToken first. A single configuration is fetched and removed by Guid identifier.
 * Save takes the whole SharedFlowMenuConfiguration, and save and remove both wrap a bool?.
 */
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IMenuConfigurationAdminServer<in TToken> : IFlowServerGateway 
    {
        Task<FlowServerResponse<SharedFlowMenuConfiguration>> GetMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier);
        Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> GetMenuConfigurations(TToken sitting);
        Task<FlowServerResponse<bool?>> SaveMenuConfiguration(TToken sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration);
        Task<FlowServerResponse<bool?>> RemoveMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier);
    }
}
