/*
 * Registers the web-host startup wiring for the group-method OData API: controllers with OData
 * query features, and one route component at BaseApiUrl whose EDM model comes from GetEdmModel. It
 * also registers a singleton IEndpointInformation built from the same BaseApiUrl. GetEdmModel
 * creates a convention model builder with a fixed namespace and has each of the eight group action
 * classes add its own action declaration to it before building the model.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods;
using Elberix.Connector.Generators.API.OData.Services;
using Elberix.Connector.Service.Core;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods
{
    public class ODataEndpointHostingStartupGroupMethods : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) =>
            {
                // The model passed to AddRouteComponents is built here, once per ConfigureServices
                // run, so an action is reachable only if its AddToModelBuilder call is in
                // GetEdmModel.
                services.AddControllers()
                        .AddOData(opt => opt
                                .EnableQueryFeatures()
                                .AddRouteComponents(BaseApiUrl, GetEdmModel()));

                services.AddSingleton<IEndpointInformation, EndpointInformation>(p => new EndpointInformation(BaseApiUrl));

            });
        }

        /// <summary>
        /// Shared by the OData route prefix and EndpointInformation; UpdateGroup's HttpPost route
        /// repeats this prefix literally, so changing it means changing those routes too.
        /// </summary>
        public const string BaseApiUrl = "api/GroupMethods.svc/";
        private IEdmModel GetEdmModel()
        {
            // Every action added below is declared under this namespace in the built model.
            var builder = new ODataConventionModelBuilder { Namespace = "Elberix.Connector.AD.GroupMethods" };

            Areas.Execution.API.OData.GroupMethods.CreateGroup.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.GetGroup.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.GetGroupProperties.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.GetListOfGroupsBasedOnCriteria.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.GetListOfGroupsBasedOnCriteriaByLoginName.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.GroupExists.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.RemoveGroup.AddToModelBuilder(builder);
            Areas.Execution.API.OData.GroupMethods.UpdateGroup.AddToModelBuilder(builder);

            return builder.GetEdmModel();
        }
    }
}
