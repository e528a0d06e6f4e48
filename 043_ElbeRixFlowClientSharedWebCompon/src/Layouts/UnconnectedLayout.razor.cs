/*
 * Builds the same centred arrangement as the login-style layout: a MudLayout holding a
 * medium-width MudContainer, with the page body in a full-height flex row. Each RenderFragment
 * lambda fills the ChildContent of the component opened just before it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Layouts;

public class UnconnectedLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudLayout>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutContent =>
        {
            layoutContent.OpenComponent<MudContainer>(2);
            layoutContent.AddComponentParameter(3, "Class", "loginPageContainer");
            layoutContent.AddComponentParameter(4, "MaxWidth", MaxWidth.Medium);
            // Builds the container's content: an outer div, then a flex row holding two empty
            // spacer divs with the Body div between them.
            layoutContent.AddAttribute(5, "ChildContent", (RenderFragment)(containerContent =>
            {
                containerContent.OpenElement(6, "div");
                containerContent.AddAttribute(7, "class", "loginPageContainer");
                containerContent.AddAttribute(8, "xs", "12");
                containerContent.AddAttribute(9, "md", "6");
                containerContent.OpenElement(10, "div");
                containerContent.AddAttribute(11, "class", "loginPageContainer d-flex py-2 px-1");
                // With height:100vh the row spans the viewport, so align-self-center on the middle
                // div places the body halfway down the screen.
                containerContent.AddAttribute(12, "style", "height:100vh");
                containerContent.AddMarkupContent(13, "<div class=\"pa-2 ml-auto\"></div>\r\n                ");
                containerContent.OpenElement(14, "div");
                containerContent.AddAttribute(15, "class", "pa-2 mx-2 align-self-center");
                // Body is the only dynamic content. Everything around it is static markup and
                // attributes.
                containerContent.AddContent(16, Body);
                containerContent.CloseElement();
                containerContent.AddMarkupContent(17, "\r\n                <div class=\"pa-2 mr-auto\"></div>");
                containerContent.CloseElement();
                // Closes the row div and then the outer div, in the reverse order of their
                // OpenElement calls.
                containerContent.CloseElement();
            }));
            layoutContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
