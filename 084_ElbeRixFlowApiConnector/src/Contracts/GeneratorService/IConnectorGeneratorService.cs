using System.ServiceModel;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;

namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    /// <summary>
    /// Represents a service for generating and installing connectors
    /// </summary>
    [ServiceContract(Namespace = "http://elberix.se/connector/apiconnector/compiler/service/1.0")]
    public interface IConnectorGeneratorService
    {
        #region IConnectorGeneratorService Members

        /// <summary>
        /// Compiles a project
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The project compilation response</returns>
        [OperationContract]
        [UseNetDataContractSerializer]
        ProjectCompilationResponse CompileProject(ProjectCompilationRequest request);

        /// <summary>
        /// Generates and installs a WCF connector
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The WCF connector generation response</returns>
        [OperationContract]
        [UseNetDataContractSerializer]
        WebServiceConnectorGenerationResponse GenerateAndInstallWebServiceConnector(
            WebServiceConnectorGeneratorRequest request);

        /// <summary>
        /// Generates and installs a REST connector
        /// </summary>
        /// <param name="request">The request</param>
        /// <returns>The REST connector generation response</returns>
        [OperationContract]
        [UseNetDataContractSerializer]
        RestServiceConnectorGenerationResponse GenerateAndInstallRestConnector(
            RestServiceConnectorGeneratorRequest request);

        #endregion
    }
}
