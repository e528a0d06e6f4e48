/*
 * Registers OData routing for the user-to-group actions when the web host starts. It mounts one
 * EDM model, built from each action controller's model contribution, under a shared URL prefix,
 * and registers that prefix as endpoint information.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.Generators.API.OData.Services;
using Elberix.Connector.Service.Core;
using ODataError = Microsoft.OData.ODataError;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserToGroupMethods {
	public class ODataEndpointHostingStartupUserToGroupMethods : IHostingStartup 
	{
		/// <summary>
		/// Must agree with the prefix in each controller's HttpPost route.
		/// </summary>
		public const string BaseApiUrl = "api/UserToGroupMethods.svc/";
		
		public void Configure(IWebHostBuilder builder)
		{
			builder.ConfigureServices((context, services) =>
			{
				services.AddControllers().AddOData(opt =>
				{
					opt.EnableQueryFeatures().AddRouteComponents(BaseApiUrl, GetEdmModel());				
				});
				services.AddSingleton<IEndpointInformation, EndpointInformation>(p => new EndpointInformation(BaseApiUrl));
			});
		}
		
		/// <summary>
		/// Each controller adds its own action; the namespace qualifies those action names in the
		/// model.
		/// </summary>
		private IEdmModel GetEdmModel()
		{
			var odataBuilder = new ODataConventionModelBuilder();
			odataBuilder.Namespace = "Elberix.Connector.AD.UserToGroupMethods";
			AddUserAccountToGroup.AddToModelBuilder(odataBuilder);
			RemoveUserAccountFromGroup.AddToModelBuilder(odataBuilder);
			return odataBuilder.GetEdmModel();
		}
	}
}
