/*
 * Renders a fixed splash screen as one static markup block: a logo image, a splashLoadingRing
 * container holding four empty divs for its CSS to style, and a Loading... caption. It has no
 * parameters, services or state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages
{
    public class LoadingPage : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<div class=\"row\"><div class=\"col-lg-4 col-md-8 col-12 mx-auto\"><div class=\"splashScreen\"><img class=\"splashScreenLogo\" src=\"elberixflow-logo.svg\" alt=\"logo\">\r\n            <div class=\"splashLoadingRing\"><div></div><div></div><div></div><div></div></div>\r\n            <div class=\"starting-progress-text\">Loading...</div></div></div></div>");
        }
    }
}
