/*
 * Lets the launcher's service host build each LauncherService around one shared launcher context.
 * Attached as a contract behavior, it installs itself as the dispatcher's instance provider.
 * Whenever the runtime then asks for a service object, GetInstance constructs a new
 * LauncherService on the same context.
 */
namespace Elberix.Flow.Studio.Launcher.Communication
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;

    /// <summary>
    /// Makes each service instance on the launcher context.
    /// </summary>
    internal class InstanceProvider : IInstanceProvider, IContractBehavior
    {
        private readonly LauncherContext context;

        public InstanceProvider(LauncherContext context)
        {
            this.context = context;
        }

        public object GetInstance(InstanceContext instanceContext) => new LauncherService(context);

        public object GetInstance(InstanceContext instanceContext, Message message) => GetInstance(instanceContext);

        /// <summary>
        /// Nothing is disposed here; the shared context stays with the provider.
        /// </summary>
        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
            dispatchRuntime.InstanceProvider = this;
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }
    }
}
