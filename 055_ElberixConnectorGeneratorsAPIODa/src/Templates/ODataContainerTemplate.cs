/*
 * Generates the C# source of an ASP.NET Core hosting startup for one OData container. The caller
 * fills an ODataContainerInitParameters and passes it to Initialize, then calls TransformText.
 * TransformText writes fixed text and the parameter values into the inherited
 * GenerationEnvironment and returns it. Calling TransformText before Initialize throws
 * NullReferenceException. The generated Configure method registers OData controllers with the
 * container's route and model, and an IEndpointInformation carrying the same base URL.
 */
namespace Elberix.Connector.Generators.API.OData.Templates
{
    using System.Collections.Generic;

    /// <summary>
    /// Values the container template needs to render the hosting startup of one OData container.
    /// </summary>
    public class ODataContainerInitParameters
    {
        public string Namespace { get; set; }

        /// <summary>
        /// Becomes part of the generated namespace, the class name and the route, so it must be a
        /// valid identifier; for example Orders gives class ODataEndpointHostingStartupOrders and
        /// BaseApiUrl api/Orders.svc/.
        /// </summary>
        public string ContainerName { get; set; }

        /// <summary>
        /// Written inside a string literal as the namespace of the EDM model.
        /// </summary>
        public string ODataNamespace { get; set; }

        /// <summary>
        /// Each name becomes one line Name.AddToModelBuilder(builder); in list order, and an empty
        /// list gives a model with no added actions.
        /// </summary>
        public List<string> ActionNames { get; set; } = new();
    }

    /// <summary>
    /// Emits the hosting startup of one container: it serves the container's actions under
    /// api/{ContainerName}.svc/ and builds their EDM model from each action's AddToModelBuilder.
    /// </summary>
    public class ODataContainerTemplate : ODataActionTemplateBase
    {
        private ODataContainerInitParameters initParameters;

        public void Initialize(ODataContainerInitParameters initParameters)
        {
            this.initParameters = initParameters;
        }

        public virtual string TransformText()
        {
            this.Write("using Microsoft.AspNetCore.Hosting;\r\nusing Microsoft.AspNetCore.OData;\r\nusing Microsoft.Extensions.DependencyInjection;\r\n" +
                       "using Microsoft.OData.Edm;\r\nusing Microsoft.OData.ModelBuilder;\r\nusing Elberix.Connector.Generators.API.OData.Services;\r\n\r\nnamespace ");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.Namespace));
            this.Write(".Areas.Execution.API.OData.");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ContainerName));
            this.Write("\r\n{\r\n    public class ODataEndpointHostingStartup");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ContainerName));
            this.Write(" : IHostingStartup\r\n    {\r\n        public const string BaseApiUrl = \"api/");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ContainerName));
            this.Write(".svc/\";\r\n\r\n        public void Configure(IWebHostBuilder builder)\r\n        {\r\n" +
                       "            builder.ConfigureServices((context, services) =>\r\n            {\r\n" +
                       "                services.AddControllers().AddOData(opt => opt.EnableQueryFeatures().AddRouteComponents(BaseApiUrl, GetEdmModel()));\r\n" +
                       "                services.AddSingleton<IEndpointInformation>(p => new EndpointInformation(BaseApiUrl));\r\n" +
                       "            });\r\n        }\r\n\r\n        private IEdmModel GetEdmModel()\r\n        {\r\n" +
                       "            var builder = new ODataConventionModelBuilder { Namespace = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ODataNamespace));
            this.Write("\" };\r\n");
            foreach (var actionName in initParameters.ActionNames)
            {
                this.Write("            ");
                this.Write(this.ToStringHelper.ToStringWithCulture(actionName));
                this.Write(".AddToModelBuilder(builder);\r\n");
            }
            this.Write("            return builder.GetEdmModel();\r\n        }\r\n    }\r\n}");
            // Returns everything appended so far, so a second call on the same instance returns
            // the text twice.
            return this.GenerationEnvironment.ToString();
        }
    }
}
