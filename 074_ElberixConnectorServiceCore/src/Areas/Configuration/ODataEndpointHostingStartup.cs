/*
 * Registers controllers with OData when the web host's services are configured. It exposes one
 * conventionally built entity set, ConnectorConfigurationSet of API.Model.ConnectorConfiguration,
 * under the api/configuration/odata route prefix.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;

namespace Elberix.Connector.Service.Core.Areas.Configuration
{
    public class ODataEndpointHostingStartup : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) =>
            {
                // EnableQueryFeatures(100) switches on the OData query options and caps $top at
                // 100.
                services.AddControllers().AddOData(opt => opt.EnableQueryFeatures(100).AddRouteComponents("api/configuration/odata", this.GetEdmModel()));
            });
        }

        private IEdmModel GetEdmModel()
        {
            var builder = new ODataConventionModelBuilder();
            builder.EntitySet<API.Model.ConnectorConfiguration>("ConnectorConfigurationSet");
            return builder.GetEdmModel();
        }
    }
}
