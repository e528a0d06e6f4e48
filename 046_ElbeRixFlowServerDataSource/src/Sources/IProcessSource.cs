/*
 * Declares a Guid-keyed store of server processes with lookup, insert-or-replace, listing and
 * removal.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Sources;

public interface IProcessSource
{
	ServerProcess GetOrNull( Guid identity );

	void InsertOrReplace( ServerProcess process );

	List<ServerProcess> GetProcesses();

	void Remove( Guid identity );
}
