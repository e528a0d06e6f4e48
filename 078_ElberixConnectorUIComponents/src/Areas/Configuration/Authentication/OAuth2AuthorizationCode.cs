/*
 * Renders an editing form for a client-credentials model passed in as a parameter: three nested
 * div wrappers hold six labelled Syncfusion text boxes, one per model property. AddTextField
 * builds each box from the current property value and writes edits straight back onto the same
 * model object through a setter lambda, so the caller's model changes as the user types. The
 * client secret box is a password input.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication
{
    public class OAuth2AuthorizationCode : ComponentBase
    {
        /// <summary>
        /// Added to each wrapper div and embedded in each label's markup, so every element rendered
        /// here carries the same marker.
        /// </summary>
        private const string ScopeAttribute = "b-51oiibk4fk";

        [Parameter] public Elberix.Connector.Shared.Configuration.Model.Authentication.AuthorizationCode AuthorizationCode { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no model bound nothing is emitted, not even the wrappers.
            if (AuthorizationCode is null)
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

            // Outer sequence numbers run 10, 12 … 20 with the whitespace markup on the odd numbers
            // between; each field's own frames sit inside a region, so its inner numbers 0 to 9 do
            // not clash with these.
            AddTextField(builder, 10, "Auth URL", AuthorizationCode.AuthUrl,
                value => AuthorizationCode.AuthUrl = value, () => AuthorizationCode.AuthUrl, false);
            builder.AddMarkupContent(11, "\r\n                ");
            AddTextField(builder, 12, "Access Token URL URL", AuthorizationCode.AccessTokenUrl,
                value => AuthorizationCode.AccessTokenUrl = value, () => AuthorizationCode.AccessTokenUrl, false);
            builder.AddMarkupContent(13, "\r\n                ");
            AddTextField(builder, 14, "Client ID", AuthorizationCode.ClientId,
                value => AuthorizationCode.ClientId = value, () => AuthorizationCode.ClientId, false);
            builder.AddMarkupContent(15, "\r\n                ");
            AddTextField(builder, 16, "Client Secret", AuthorizationCode.ClientSecret,
                value => AuthorizationCode.ClientSecret = value, () => AuthorizationCode.ClientSecret, true);
            builder.AddMarkupContent(17, "\r\n                ");
            AddTextField(builder, 18, "Scope(s)", AuthorizationCode.Scope,
                value => AuthorizationCode.Scope = value, () => AuthorizationCode.Scope, false);
            builder.AddMarkupContent(19, "\r\n                ");
            AddTextField(builder, 20, "Additional query parameter(s)", AuthorizationCode.ExtraQueryParams,
                value => AuthorizationCode.ExtraQueryParams = value, () => AuthorizationCode.ExtraQueryParams, false);

            // Closes card-body, card and outer-control, matching the three OpenElement calls
            // above.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddTextField(RenderTreeBuilder builder, int sequence, string label, string value,
            Action<string> setValue, Expression<Func<string>> valueExpression, bool isSecret)
        {
            // The region gives each field its own sequence space, so the same inner numbers are
            // reused per field while the diff tells fields apart by the outer number.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "config-content");
            builder.AddAttribute(2, ScopeAttribute);
            builder.AddMarkupContent(3, $"<label class=\"config-label\" {ScopeAttribute}>{label}</label>\r\n                    ");
            builder.OpenComponent<SfTextBox>(4);
            builder.AddComponentParameter(5, "CssClass", "e-outline");
            // Sequence 6 is emitted only for secret fields; the other parameters keep fixed
            // numbers whether or not it is present.
            if (isSecret)
            {
                builder.AddComponentParameter(6, "Type", InputType.Password);
            }
            builder.AddComponentParameter(7, "Value", value);
            // The callback's receiver is this component, so after an edit the setter runs and the
            // component re-renders with the new value.
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(9, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
