/*
 * Renders an edit block for a basic-authentication model by building the Blazor render tree by
 * hand. It draws a labelled text input for the username and a masked one for the password. Each
 * input is two-way bound, so typing writes straight back into the model object the parent passed
 * in.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Shared.Configuration.Model.Authentication;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Authentication.Components;

public class BasicAuthentication : ComponentBase
{
    /// <summary>
    /// Fully qualified because inside this class the bare name BasicAuthentication would mean the
    /// component itself, not the model type.
    /// </summary>
    [Parameter]
    public Elberix.Connector.Shared.Configuration.Model.Authentication.BasicAuthentication? BasicAuth { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no model supplied nothing is rendered, so the parent sees an empty area rather than
        // an exception.
        if (BasicAuth == null)
        {
            return;
        }

        builder.OpenElement(0, "p");
        builder.AddMarkupContent(1, "<label>Username:</label>\r\n    ");
        builder.OpenElement(2, "p");
        builder.OpenComponent<InputText>(3);
        builder.AddComponentParameter(4, "class", "form-control");
        builder.AddComponentParameter(5, "Value", BasicAuth.Username);
        // Value, ValueChanged and ValueExpression together form the bind pattern; ValueExpression
        // tells InputText which model field to report validation against.
        builder.AddComponentParameter(6, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => BasicAuth.Username = value));
        builder.AddComponentParameter(7, "ValueExpression",
            (Expression<Func<string>>)(() => BasicAuth.Username));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenElement(9, "p");
        builder.AddMarkupContent(10, "<label>Password:</label>\r\n    ");
        builder.OpenElement(11, "p");
        builder.OpenComponent<InputText>(12);
        // InputText passes unmatched parameters such as type and class onto the rendered input, so
        // this masks the password in the browser.
        builder.AddComponentParameter(13, "type", "password");
        builder.AddComponentParameter(14, "class", "form-control");
        builder.AddComponentParameter(15, "Value", BasicAuth.Password);
        builder.AddComponentParameter(16, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => BasicAuth.Password = value));
        builder.AddComponentParameter(17, "ValueExpression",
            (Expression<Func<string>>)(() => BasicAuth.Password));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
