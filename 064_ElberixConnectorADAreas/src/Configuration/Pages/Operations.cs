/*
 * Routable page that takes a configuration id from the URL and renders the shared
 * OperationAvailability component for Active Directory configurations with that id; the Index
 * page's Operations button links here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Configuration.Components;
using Elberix.Connector.Shared;
using System;

namespace Elberix.Connector.AD.Areas.Configuration.Pages
{
    /// <summary>
    /// The guid constraint means a path whose last segment is not a GUID does not match this page.
    /// </summary>
    [Route("/areas/configuration/localOperationAvailability/{ConfigurationId:guid}")]
    public class Operations : ComponentBase
    {
        [Parameter]
        public Guid ConfigurationId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<OperationAvailability<Model.ADConnectorConfiguration>>(0);
            builder.AddComponentParameter(1, "ConfigurationId", ConfigurationId);
            builder.CloseComponent();
        }
    }
}
