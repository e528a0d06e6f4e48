using Microsoft.AspNetCore.Hosting;

// The OData actions (api/UserMethods.svc, api/GroupMethods.svc, api/UserToGroupMethods.svc) come in as
// hosting startups of this assembly, which Infrastructure.CreateHostBuilder adds to hostingStartupAssemblies.
[assembly: HostingStartup(typeof(Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods.ODataEndpointHostingStartupUserMethods))]
[assembly: HostingStartup(typeof(Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods.ODataEndpointHostingStartupGroupMethods))]
[assembly: HostingStartup(typeof(Elberix.Connector.AD.Areas.Execution.API.OData.UserToGroupMethods.ODataEndpointHostingStartupUserToGroupMethods))]
