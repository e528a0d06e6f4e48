using System.ServiceModel;

namespace Elberix.Flow.Studio.Common.Communication
{
    /// <summary>
    /// The launcher's service: a second start hands its parameters to the launcher already running.
    /// </summary>
    [ServiceContract]
    public interface ILauncherService
    {
        [OperationContract]
        void LauncherOpened(StartParameters parameters);
    }
}
