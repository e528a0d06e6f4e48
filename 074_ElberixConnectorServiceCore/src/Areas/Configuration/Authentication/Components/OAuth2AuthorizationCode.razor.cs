/*
 * Renders the settings form for an OAuth2 authorization-code model as six labelled text inputs,
 * built by hand on the render tree. Each input is two-way bound: Value shows the current property,
 * ValueChanged writes edits straight into the model object the parent passed, and ValueExpression
 * lets InputText find the field for validation. Blocks are emitted in a fixed order with literal
 * sequence numbers, so the renderer can match frames between renders.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Components;

public class OAuth2AuthorizationCode : ComponentBase
{
    /// <summary>
    /// The model this form edits; it is changed in place, so the parent sees edits without any
    /// callback of its own.
    /// </summary>
    [Parameter]
    public Elberix.Connector.Shared.Configuration.Model.Authentication.AuthorizationCode? AuthorizationCode { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no model there is no output rather than an exception.
        if (AuthorizationCode == null)
        {
            return;
        }

        // Each block is an outer p holding a label and an inner p that wraps the input; one
        // CloseComponent and two CloseElement calls unwind it in that order.
        builder.OpenElement(0, "p");
        builder.AddMarkupContent(1, "<label>Auth URL:</label>\r\n        ");
        builder.OpenElement(2, "p");
        builder.OpenComponent<InputText>(3);
        builder.AddComponentParameter(4, "class", "form-control");
        builder.AddComponentParameter(5, "Value", AuthorizationCode.AuthUrl);
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.AuthUrl = value));
        // InputText reads this expression to build the field identifier its EditContext uses, and
        // it needs an enclosing EditForm to supply that context.
        builder.AddComponentParameter(7, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.AuthUrl));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Sequence numbers keep climbing across blocks: Auth URL uses 0 to 7, this separator 8 and
        // the next block 9 to 16, so a new block must take numbers not already used here.
        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenElement(9, "p");
        builder.AddMarkupContent(10, "<label>Access Token URL:</label>\r\n        ");
        builder.OpenElement(11, "p");
        builder.OpenComponent<InputText>(12);
        builder.AddComponentParameter(13, "class", "form-control");
        builder.AddComponentParameter(14, "Value", AuthorizationCode.AccessTokenUrl);
        builder.AddComponentParameter(15, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.AccessTokenUrl = value));
        builder.AddComponentParameter(16, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.AccessTokenUrl));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(17, "\r\n    ");

        builder.OpenElement(18, "p");
        builder.AddMarkupContent(19, "<label>Client ID:</label>\r\n        ");
        builder.OpenElement(20, "p");
        builder.OpenComponent<InputText>(21);
        builder.AddComponentParameter(22, "class", "form-control");
        builder.AddComponentParameter(23, "Value", AuthorizationCode.ClientId);
        builder.AddComponentParameter(24, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.ClientId = value));
        builder.AddComponentParameter(25, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.ClientId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(26, "\r\n    ");

        builder.OpenElement(27, "p");
        builder.AddMarkupContent(28, "<label>Client Secret:</label>\r\n        ");
        builder.OpenElement(29, "p");
        builder.OpenComponent<InputText>(30);
        // The type parameter is passed through to the rendered input, masking the client secret
        // the way the password field is masked.
        builder.AddComponentParameter(31, "type", "password");
        builder.AddComponentParameter(32, "class", "form-control");
        builder.AddComponentParameter(33, "Value", AuthorizationCode.ClientSecret);
        builder.AddComponentParameter(34, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.ClientSecret = value));
        builder.AddComponentParameter(35, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.ClientSecret));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(36, "\r\n    ");

        builder.OpenElement(37, "p");
        // Scope is edited as a single free-text string, with no splitting or checking here.
        builder.AddMarkupContent(38, "<label>Scope(s):</label>\r\n        ");
        builder.OpenElement(39, "p");
        builder.OpenComponent<InputText>(40);
        builder.AddComponentParameter(41, "class", "form-control");
        builder.AddComponentParameter(42, "Value", AuthorizationCode.Scope);
        builder.AddComponentParameter(43, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.Scope = value));
        builder.AddComponentParameter(44, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.Scope));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(45, "\r\n    ");

        builder.OpenElement(46, "p");
        // Extra query parameters are likewise stored exactly as typed, with no parsing here.
        builder.AddMarkupContent(47, "<label>Additional query parameter(s):</label>\r\n        ");
        builder.OpenElement(48, "p");
        builder.OpenComponent<InputText>(49);
        builder.AddComponentParameter(50, "class", "form-control");
        builder.AddComponentParameter(51, "Value", AuthorizationCode.ExtraQueryParams);
        builder.AddComponentParameter(52, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => AuthorizationCode.ExtraQueryParams = value));
        builder.AddComponentParameter(53, "ValueExpression",
            (Expression<Func<string>>)(() => AuthorizationCode.ExtraQueryParams));
        // Closing the component and both p elements ends the last block; the final sequence number
        // used is 53.
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
