/*
 * Reads a typed runtime configuration out of an execution request message; out variance lets it
 * serve as a base-type parser.
 */
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public interface IRuntimeConfigurationParser<out TRuntimeConfiguration> where TRuntimeConfiguration : IRuntimeConfiguration
{
	TRuntimeConfiguration GetRuntimeConfiguration(ExecutionRequestMessage requestMessage);
}
