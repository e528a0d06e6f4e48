/*
 * Shows the login logo from the injected helper as an SVG MudIcon inside a div, using the helper's
 * view box, paths and style.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages
{
    public class LogoComponent : ComponentBase
    {
        [Inject]
        private ILoginLogoHelper LoginLogoHelper { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no logo the component renders nothing, not even the wrapping div.
            if (!LoginLogoHelper.HasLogo()) return;

            builder.OpenElement(0, "div");
            builder.OpenComponent<MudIcon>(1);
            // GetLogo is called once per icon parameter, so twice per render.
            builder.AddComponentParameter(2, "ViewBox", LoginLogoHelper.GetLogo().IconSvgData.ViewBox);
            builder.AddComponentParameter(3, "Icon", LoginLogoHelper.GetLogo().IconSvgData.Paths);
            builder.AddComponentParameter(4, "Style", LoginLogoHelper.GetStyle().Style);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
