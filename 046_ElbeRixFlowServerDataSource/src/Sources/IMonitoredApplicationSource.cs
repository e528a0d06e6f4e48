/*
 * Declares storage for monitored application instances and their property metadata, keyed by
 * application identifier. Instances are registered or updated, queried through an extended query
 * request together with property descriptions, and removed one at a time or cleared per
 * application.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IMonitoredApplicationSource
{
	void RegisterOrUpdateInstance( Guid applicationIdentifier, SharedMonitoringApplicationInstance instance );

	void RegisterOrUpdateInstance( string applicationIdentifier, SharedMonitoringApplicationInstance instance );

	void CreateOrUpdateMetadata( Guid applicationIdentifier, IEnumerable<SharedPublicPropertyDescription> properties );

	/// <summary>
	/// The property descriptions are supplied by the caller on each query, alongside the request.
	/// </summary>
	SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetInstances(
		SharedMonitoredApplicationInstancesRequest request, IEnumerable<SharedPublicPropertyDescription> properties );

	void RemoveInstance( Guid applicationIdentifier, string instanceIdentifier );

	void Clear( Guid applicationIdentifier );
}
