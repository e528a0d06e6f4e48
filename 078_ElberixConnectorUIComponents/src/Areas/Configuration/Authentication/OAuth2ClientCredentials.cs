/*
 * Renders an editing form for a client-credentials model passed in as a parameter: three nested
 * divs wrap four labelled Syncfusion text boxes for token URL, client ID, secret and scopes.
 * AddTextField builds each box and wires its edits straight back onto the model's property through
 * a setter lambda, so no separate save step exists here.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication
{
    public class OAuth2ClientCredentials : ComponentBase
    {
        /// <summary>
        /// Stamped on each wrapper div and inside each label's markup so all rendered elements
        /// share one marker.
        /// </summary>
        private const string ScopeAttribute = "b-oq0bt8wr5w";

        [Parameter] public Elberix.Connector.Shared.Configuration.Model.Authentication.ClientCredentials ClientCredentials { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing until a model is supplied.
            if (ClientCredentials is null)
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

            // Fields use outer sequences 10, 12, 14 and 16, with separating whitespace on 11, 13
            // and 15.
            AddTextField(builder, 10, "Access Token URL", ClientCredentials.AccessTokenUrl,
                value => ClientCredentials.AccessTokenUrl = value, () => ClientCredentials.AccessTokenUrl, false);
            builder.AddMarkupContent(11, "\r\n                ");
            AddTextField(builder, 12, "Client ID", ClientCredentials.ClientId,
                value => ClientCredentials.ClientId = value, () => ClientCredentials.ClientId, false);
            builder.AddMarkupContent(13, "\r\n                ");
            AddTextField(builder, 14, "Client Secret", ClientCredentials.ClientSecret,
                value => ClientCredentials.ClientSecret = value, () => ClientCredentials.ClientSecret, true);
            builder.AddMarkupContent(15, "\r\n                ");
            AddTextField(builder, 16, "Scope(s)", ClientCredentials.Scope,
                value => ClientCredentials.Scope = value, () => ClientCredentials.Scope, false);

            // Three closes for the three divs opened above, innermost first.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool isSecret)
        {
            // Each field's frames start numbering at 0 inside its own region, so the outer
            // sequence alone distinguishes fields.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "config-content");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, $"<label class=\"config-label\" {ScopeAttribute}>{label}</label>\r\n                    ");
            builder.OpenComponent<SfTextBox>(4);
            builder.AddComponentParameter(5, "CssClass", "e-outline");
            if (isSecret)
            {
                // Only the secret field switches the input to password type; the others keep the
                // text box default.
                builder.AddComponentParameter(6, "Type", InputType.Password);
            }
            builder.AddComponentParameter(7, "Value", value);
            // Edits run the setter on the model and, because this component is the receiver,
            // trigger a re-render; ValueExpression identifies the bound property.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
