using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Management;

/// <summary>
/// Common interface for all services that can cache data.
/// </summary>
public interface ICanCacheData
{
	/// <summary>
	/// Clears the data cached by this instance.
	/// </summary>
	/// <param name="cancellationToken">Cancellation token to use for operation</param>
	/// <returns>A completed task</returns>
	Task ClearCache(CancellationToken cancellationToken);
}
