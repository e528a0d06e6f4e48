/*
 * Shows the login state through AuthorizeView. Signed-in users see a link to account management
 * labelled with their user name, and everyone else sees a link to the login page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

namespace Elberix.Connector.Service.Core.Shared
{
    public class LoginDisplay : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            // Each fragment receives the current AuthenticationState as context and returns a
            // nested RenderFragment that writes into the view's builder.
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.OpenElement(2, "a");
                content.AddAttribute(3, "href", "Identity/Account/Manage");
                content.AddContent(4, "Logged in as ");
                content.AddContent(5, context.User.Identity.Name);
                content.CloseElement();
            }));
            builder.AddAttribute(6, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => content =>
            {
                content.AddMarkupContent(7, "<a href=\"Identity/Account/Login\">Log in</a>");
            }));
            builder.CloseComponent();
        }
    }
}
