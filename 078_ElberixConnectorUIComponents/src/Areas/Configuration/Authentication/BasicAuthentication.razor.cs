/*
 * Renders labelled username and password text boxes for a basic-authentication model, binding each
 * to the model's properties so typing writes into the object the parent supplied. Every element
 * carries a shared scope attribute, also written literally into the label markup, so styles scoped
 * to this component match both the wrappers and the labels.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Shared.Configuration.Model.Authentication;
using Syncfusion.Blazor.Inputs;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication;

public class BasicAuthentication : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element; if it changes, the literal copies inside
    /// both label markups must change with it.
    /// </summary>
    private const string ScopeAttribute = "b-jnh99urt4u";

    /// <summary>
    /// HttpAuthConfig passes its own basicAuthentication field here, so edits land in that object
    /// directly; null renders nothing.
    /// </summary>
    [Parameter]
    public Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication BasicAuth { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (BasicAuth == null)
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

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "config-content");
        builder.AddAttribute(11, ScopeAttribute);
        builder.AddMarkupContent(12, "<label class=\"config-label\" b-jnh99urt4u>Username</label>\r\n                    ");
        builder.OpenComponent<SfTextBox>(13);
        builder.AddComponentParameter(14, "CssClass", "e-outline");
        builder.AddComponentParameter(15, "Value", BasicAuth.Username);
        // The callback only assigns the property, so an empty string is stored as typed.
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BasicAuth.Username = value));
        Expression<Func<string>> usernameExpression = () => BasicAuth.Username;
        builder.AddComponentParameter(17, "ValueExpression", usernameExpression);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\r\n                ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "config-content");
        builder.AddAttribute(21, ScopeAttribute);
        builder.AddMarkupContent(22, "<label class=\"config-label\" b-jnh99urt4u>Password</label>\r\n                    ");
        builder.OpenComponent<SfTextBox>(23);
        builder.AddComponentParameter(24, "CssClass", "e-outline");
        // InputType.Password masks the entered text in the box.
        builder.AddComponentParameter(25, "Type", InputType.Password);
        builder.AddComponentParameter(26, "Value", BasicAuth.Password);
        builder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BasicAuth.Password = value));
        Expression<Func<string>> passwordExpression = () => BasicAuth.Password;
        builder.AddComponentParameter(28, "ValueExpression", passwordExpression);
        builder.CloseComponent();
        builder.CloseElement();

        // Closes card-body, card, then outer-control, the reverse of their opening order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
