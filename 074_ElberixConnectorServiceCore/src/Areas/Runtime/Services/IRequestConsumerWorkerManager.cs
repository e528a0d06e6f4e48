/*
 * Adds partner- and endpoint-scoped control to a worker manager: stopping a partner's workers,
 * stopping obsolete ones, keeping an endpoint busy.
 */
namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public interface IRequestConsumerWorkerManager : IWorkerManager
{
    void StopObsoleteWorkers(Partner.Model.IPartner    serverEndpoint, Partner.Model.HttpEndpoint endpoint);
    void StopWorkers(Partner.Model.IPartner            serverEndpoint);
    void EnsureNotIdle(Partner.Model.HttpEndpoint      endpoint);

    int NumberOfPartners { get; }
}
