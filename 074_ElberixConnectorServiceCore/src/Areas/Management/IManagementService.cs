/*
 * Exposes the worker managers, either all as a list or one by name.
 */
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Management;

public interface IManagementService
{
	IWorkerManager GetServiceByName(string name);
	List<IWorkerManager> AllServices { get; }
}
