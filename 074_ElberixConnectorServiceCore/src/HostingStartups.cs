using Microsoft.AspNetCore.Hosting;

// The OData endpoints (api/queue/odata, api/configuration/odata) come in as hosting startups of this
// assembly, which Infrastructure.CreateHostBuilder adds to hostingStartupAssemblies.
[assembly: HostingStartup(typeof(Elberix.Connector.Service.Core.Areas.Queue.ODataEndpointHostingStartup))]
[assembly: HostingStartup(typeof(Elberix.Connector.Service.Core.Areas.Configuration.ODataEndpointHostingStartup))]
