/*
 * Worker manager states; Running is 0, so it is the enum's default.
 */
namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public enum WorkerManagerStatus
{
    Running = 0,
    ManuallyStopped = 1,
    NetworkDown = 2,
    Stopped = 3,
    Crashed = 4,
    PartiallyStopped = 5,
    Migration = 6
}
