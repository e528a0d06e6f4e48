/*
 * Layout for the misc area pages. It renders a header with a link back to the main page, then a
 * scrollable content area whose page body is shown only to authorized users, then the shared
 * footer. The footer sits outside the main div, so it renders whatever the authorization state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.UI.Pages
{
    public class Layout : LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "main");
            __builder.AddMarkupContent(2, "<div class=\"header rz-header top-row\" style=\"text-align: right; vertical-align: middle; background: transparent\"><a href=\"/\">Main page</a></div>\r\n\r\n    ");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "content px-4");
            __builder.AddAttribute(5, "id", "scrollContainer");
            __builder.OpenComponent<AuthorizeView>(6);
            // Body, the page using this layout, is rendered only in the authorized branch.
            __builder.AddAttribute(7, "Authorized", new RenderFragment<AuthenticationState>((context) => (__builder2) =>
            {
                __builder2.AddContent(8, Body);
            }));
            // Users who are not authorized see only a log-in link in place of the page content.
            __builder.AddAttribute(9, "NotAuthorized", new RenderFragment<AuthenticationState>((context) => (__builder2) =>
            {
                __builder2.AddMarkupContent(10, "<a href=\"Identity/Account/Login\">Log in</a>");
            }));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n\r\n");
            __builder.OpenComponent<Shared.Footer>(12);
            __builder.CloseComponent();
        }
    }
}
