/*
 * Registers, at host startup, the OData route for the user operations and a singleton describing
 * its base URL. Configure adds controllers with OData query features and binds the route prefix to
 * the model built by GetEdmModel, into which each listed controller adds its own action
 * declaration.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Generators.API.OData.Services;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.Configuration;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods {

    public class ODataEndpointHostingStartupUserMethods : IHostingStartup {
        /// <summary>
        /// This is the route prefix for the model. Each controller's attribute route, such as
        /// "api/UserMethods.svc/MoveUser", starts with this same text, so the two must change
        /// together.
        /// </summary>
        public const string BaseApiUrl = "api/UserMethods.svc/";

        public void Configure(IWebHostBuilder builder) {
            builder.ConfigureServices((context, services) => {
                services.AddControllers().AddOData((opt) => {
                    opt.EnableQueryFeatures().AddRouteComponents(BaseApiUrl, GetEdmModel());
                });
                // The factory creates an EndpointInformation from the prefix the first time the
                // singleton is resolved.
                services.AddSingleton<IEndpointInformation>(p => new EndpointInformation(BaseApiUrl));
            });
        }

        /// <summary>
        /// Every AddToModelBuilder call writes into one shared builder under the namespace set
        /// first. A user controller's action is part of the model only if its call is made here
        /// before GetEdmModel.
        /// </summary>
        private IEdmModel GetEdmModel() {
            ODataConventionModelBuilder builder = new ODataConventionModelBuilder();
            builder.Namespace = "Elberix.Connector.AD.UserMethods";
            ActivateUserAccount.AddToModelBuilder(builder);
            ChangeUserPassword.AddToModelBuilder(builder);
            CheckIfUserExistsByCommonName.AddToModelBuilder(builder);
            CheckUserCredentials.AddToModelBuilder(builder);
            CreateUserAccount.AddToModelBuilder(builder);
            GetListOfUsersBasedOnCriteria.AddToModelBuilder(builder);
            GetPasswordExpirationDate.AddToModelBuilder(builder);
            GetUserProperty.AddToModelBuilder(builder);
            SetUserProperty.AddToModelBuilder(builder);
            GetPropertyForUsersInGroup.AddToModelBuilder(builder);
            GetPropertyForUsersInGroupExt.AddToModelBuilder(builder);
            GetUsers.AddToModelBuilder(builder);
            GetUsersForGroup.AddToModelBuilder(builder);
            GetUsersWithPasswordAboutToExpire.AddToModelBuilder(builder);
            ObjectExists.AddToModelBuilder(builder);
            RemoveUser.AddToModelBuilder(builder);
            ResetUserPassword.AddToModelBuilder(builder);
            RetrieveGroupsForUserAccount.AddToModelBuilder(builder);
            UpdateUserAccount.AddToModelBuilder(builder);
            UserExists.AddToModelBuilder(builder);
            UserExistsExt.AddToModelBuilder(builder);
            UserRename.AddToModelBuilder(builder);
            MoveUser.AddToModelBuilder(builder);
            return builder.GetEdmModel();
        }
    }
}
