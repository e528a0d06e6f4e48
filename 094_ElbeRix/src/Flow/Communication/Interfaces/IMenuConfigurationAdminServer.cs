/*
 * Declares administration of menu configurations for a token type TToken. A caller can fetch one
 * by Guid, fetch all of them, save one, or remove one by Guid.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IMenuConfigurationAdminServer<TToken> : IFlowServerGateway
	{
		FlowServerResponse<SharedFlowMenuConfiguration> GetMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>> GetMenuConfigurations(TToken sitting, TimeMeasurement timeMeasurement);
		
		/// <summary>
		/// Save takes the whole SharedFlowMenuConfiguration, while get and remove key only on its
		/// Guid.
		/// </summary>
		FlowServerResponse<bool?> SaveMenuConfiguration(TToken sitting, SharedFlowMenuConfiguration sharedFlowMenuConfiguration, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> RemoveMenuConfiguration(TToken sitting, Guid menuConfigurationIdentifier, TimeMeasurement timeMeasurement);
	}
}
