using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Management
{
    /// <summary>
    /// The background service that is responsible for starting the worker services that have been registered to the service container.
    /// </summary>
    public class ManagementService : BackgroundService, IManagementService
    {
        
        /// <summary>
        /// The worker managers that are managed by this service.
        /// </summary>
        public List<IWorkerManager> AllServices { get; set; } = new List<IWorkerManager>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="workerManagers"></param>
        public ManagementService(IEnumerable<IWorkerManager> workerManagers)
        {
            // The injected sequence is copied once here, so the list holds every registered worker
            // manager from construction on.
            foreach (var workerManager in workerManagers)
            {
                AllServices.Add(workerManager);
            }

            // NetworkChange is a static event, so this handler keeps the service reachable until
            // Dispose unsubscribes it.
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

        }
        
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            // Only request consumers react to network changes; other worker managers keep running
            // when the network drops.
            var requestConsumerWorkerManagers = AllServices.OfType<IRequestConsumerWorkerManager>();
            if(e.IsAvailable)
            {
                foreach (var requestConsumerWorkerManager in requestConsumerWorkerManagers)
                {
                    requestConsumerWorkerManager.Start();
                }
            }
            else
            {
                foreach (var requestConsumerWorkerManager in requestConsumerWorkerManagers)
                {
                    // The NetworkDown status records why these consumers stopped, apart from a
                    // manual stop.
                    requestConsumerWorkerManager.Stop(WorkerManagerStatus.NetworkDown);
                }
            }
        }

        /// <summary>
        /// Method to return the worker by its name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IWorkerManager GetServiceByName(string name)
        {
            // First throws InvalidOperationException when no manager has this name; with duplicate
            // names the earliest registered one wins.
            return AllServices.First(wms => wms.Name == name);
        }

        /// <summary>
        /// <see href="https://docs.microsoft.com/en-us/dotnet/core/extensions/workers">docs</see>
        /// </summary>
        /// <param name="stoppingToken"></param>
        /// <returns></returns>
        protected override Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Nothing runs here: worker managers are started through their own Start calls, and
            // this service only owns the list and the network handler.
            return Task.CompletedTask;
        }
        
        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
        }
    }
}
