/*
 * Declares storage for flow menu configurations, read as a list or one by Guid, written with
 * insert-or-replace and removed by passing the whole configuration object.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IMenuConfigurationSource
{
	List<SharedFlowMenuConfiguration> GetFlowMenuConfigurations();

	SharedFlowMenuConfiguration GetFlowMenuConfiguration( Guid sharedFlowMenuConfigurationIdentifier );

	void InsertOrReplaceFlowMenuConfiguration( SharedFlowMenuConfiguration sharedFlowMenuConfiguration );

	void DeleteFlowMenuConfiguration( SharedFlowMenuConfiguration sharedFlowMenuConfiguration );
}
