/*
 * Persists scaling settings per service: fetch by service name, or update or add a settings
 * object, all asynchronous with cancellation, and the two write calls return an int.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Repositories;

public interface IScalingSettingsRepository : Management.ICanCacheData
{
    Task<Model.ServiceScalingSettings> GetScalingSettingsByServiceName(string serviceName,
                                                                       CancellationToken cancellationToken);

    Task<int> UpdateMonitoringSettingsAsync(Model.ServiceScalingSettings settings, CancellationToken cancellationToken);
    Task<int> AddMonitoringSettingsAsync(Model.ServiceScalingSettings settings, CancellationToken cancellationToken);
}
