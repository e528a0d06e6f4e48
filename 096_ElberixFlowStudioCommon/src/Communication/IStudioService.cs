using System;
using System.ServiceModel;

namespace Elberix.Flow.Studio.Common.Communication
{
    /// <summary>
    /// The service a running studio offers its launcher.
    /// </summary>
    [ServiceContract]
    public interface IStudioService
    {
        [OperationContract]
        void BringToFront();

        [OperationContract]
        void OpenWorkflow(Guid workflowId, bool forceRefresh);

        [OperationContract]
        void HeartBeat();
    }
}
