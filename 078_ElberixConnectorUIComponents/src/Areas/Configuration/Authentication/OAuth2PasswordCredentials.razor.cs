/*
 * Renders an editing form for an OAuth2 password-credentials object as a card holding six labelled
 * Syncfusion text boxes, one per credential field. BuildRenderTree emits the wrapper elements and
 * calls RenderField once per field. Each call passes a setter and a value expression aimed at the
 * bound object, so typed input is written straight into it. The password and client secret boxes
 * render as password inputs.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Shared.Configuration.Model.Authentication;
using Syncfusion.Blazor.Inputs;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication
{
    public class OAuth2PasswordCredentials : ComponentBase
    {
        /// <summary>
        /// Added without a value to every HTML element this component emits; the text box
        /// components don't receive it.
        /// </summary>
        private const string ScopeAttribute = "b-3ndw9v1bso";

        [Parameter]
        public PasswordCredentials? PasswordCredentials { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var credentials = PasswordCredentials;
            // With no credentials bound, nothing renders, not even the outer card.
            if (credentials == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "outer-control");
            builder.AddAttribute(2, ScopeAttribute);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card");
            builder.AddAttribute(5, ScopeAttribute);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "card-body");
            builder.AddAttribute(8, ScopeAttribute);

            // Outer sequence numbers are spaced ten apart, and RenderField opens a region, so its
            // inner numbers 0 to 12 restart for each field without colliding.
            RenderField(builder, 10, "Access Token URL", credentials.AccessTokenUrl,
                value => credentials.AccessTokenUrl = value, () => credentials.AccessTokenUrl, false);
            RenderField(builder, 20, "Username", credentials.Username,
                value => credentials.Username = value, () => credentials.Username, false);
            RenderField(builder, 30, "Password", credentials.Password,
                value => credentials.Password = value, () => credentials.Password, true);
            RenderField(builder, 40, "Client ID", credentials.ClientId,
                value => credentials.ClientId = value, () => credentials.ClientId, false);
            RenderField(builder, 50, "Client Secret", credentials.ClientSecret,
                value => credentials.ClientSecret = value, () => credentials.ClientSecret, true);
            RenderField(builder, 60, "Scope(s)", credentials.Scope,
                value => credentials.Scope = value, () => credentials.Scope, false);

            // Closes card-body, card and outer-control, matching the three opens above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderField(RenderTreeBuilder builder, int sequence, string label, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool isSecret)
        {
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "config-content");
            builder.AddAttribute(2, ScopeAttribute);

            builder.OpenElement(3, "label");
            builder.AddAttribute(4, "class", "config-label");
            builder.AddAttribute(5, ScopeAttribute);
            builder.AddContent(6, label);
            builder.CloseElement();

            builder.OpenComponent<SfTextBox>(7);
            builder.AddComponentParameter(8, "CssClass", "e-outline");
            // Non-secret fields omit Type and keep the text box's default.
            if (isSecret)
            {
                builder.AddComponentParameter(9, "Type", InputType.Password);
            }
            builder.AddComponentParameter(10, "Value", value);
            // The callback runs the caller's setter, assigning the typed text to the credentials
            // property that the value expression identifies.
            builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(12, "ValueExpression", valueExpression);
            builder.CloseComponent();

            builder.CloseElement();

            builder.CloseRegion();
        }
    }
}
