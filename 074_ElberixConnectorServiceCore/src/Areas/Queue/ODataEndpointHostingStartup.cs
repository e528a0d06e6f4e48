/*
 * Registers an OData route under api/queue/odata whose model exposes the Queue type as one entity
 * set, with select, filter, count and expand enabled and $top capped at 100; it runs as a hosting
 * startup while the web host configures its services.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData.Edm;
using Elberix.Connector.Service.Core.Areas.Queue.API.Model;

namespace Elberix.Connector.Service.Core.Areas.Queue
{
    public class ODataEndpointHostingStartup : IHostingStartup
    {
        public void Configure(IWebHostBuilder builder)
        {
            builder.ConfigureServices((context, services) =>
            {
                services.AddControllers().AddOData(opt =>
                {
                    opt.Select().Filter().SetMaxTop(100).Count().Expand().AddRouteComponents("api/queue/odata", GetEdmModel());
                });
            });
        }

        private IEdmModel GetEdmModel()
        {
            var builder = new Microsoft.OData.ModelBuilder.ODataConventionModelBuilder();

            // The name given here becomes the URL segment, so clients address this set as
            // api/queue/odata/QueueSet.
            builder.EntitySet<Elberix.Connector.Service.Core.Areas.Queue.API.Model.Queue>("QueueSet");

            return builder.GetEdmModel();
        }
    }
}
