/*
 * Renders an editor for an API key's name, value and location as two text inputs and a dropdown,
 * writing each change straight back into the ApiKey object the parent passes in. Each text input
 * pairs Value, ValueChanged and ValueExpression so edits update the bound property in place, while
 * the dropdown lists the Location names and converts the chosen name back to the enum.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace Elberix.Connector.UI.Components.Areas.Configuration.Authentication;

public class ApiKeyAuthentication : ComponentBase
{
    /// <summary>
    /// Null renders nothing; the object itself is edited, so the parent sees changes without any
    /// callback.
    /// </summary>
    [Parameter]
    public ApiKey ApiKeySettings { get; set; }

    public class ApiKey
    {
        public string KeyName { get; set; }
        public string KeyValue { get; set; }
        public Location Location { get; set; }
    }

    /// <summary>
    /// No member has the value 0, so an unset Location formats as "0" and matches none of the
    /// dropdown's option names.
    /// </summary>
    public enum Location
    {
        Query = 1,
        Header = 2
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ApiKeySettings == null)
        {
            return;
        }

        builder.OpenElement(0, "p");
        builder.AddMarkupContent(1, "<label>Key name:</label>\r\n    ");
        builder.OpenElement(2, "p");
        // InputText reads ValueExpression to identify the field and, as an InputBase, expects a
        // cascading EditContext, so this component belongs inside an EditForm.
        builder.OpenComponent<InputText>(3);
        builder.AddComponentParameter(4, "class", "form-control");
        builder.AddComponentParameter(5, "Value", ApiKeySettings.KeyName);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ApiKeySettings.KeyName = value));
        Expression<Func<string>> keyNameExpression = () => ApiKeySettings.KeyName;
        builder.AddComponentParameter(7, "ValueExpression", keyNameExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenElement(9, "p");
        builder.AddMarkupContent(10, "<label>Key value:</label>\r\n        ");
        builder.OpenElement(11, "p");
        builder.OpenComponent<InputText>(12);
        // "type" is not an InputText parameter; it passes through as an extra attribute onto the
        // rendered input, masking the key.
        builder.AddComponentParameter(13, "type", "password");
        builder.AddComponentParameter(14, "class", "form-control");
        builder.AddComponentParameter(15, "Value", ApiKeySettings.KeyValue);
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ApiKeySettings.KeyValue = value));
        Expression<Func<string>> keyValueExpression = () => ApiKeySettings.KeyValue;
        builder.AddComponentParameter(17, "ValueExpression", keyValueExpression);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "p");
        builder.AddMarkupContent(19, "<label>Location:</label>\r\n        ");
        builder.OpenElement(20, "p");
        builder.OpenElement(21, "select");
        builder.AddAttribute(22, "class", "form-control selectpicker");
        // FormatValue turns the enum into its name, e.g. Header becomes "Header", matching the
        // option values written below so the current choice is preselected.
        builder.AddAttribute(23, "value", BindConverter.FormatValue(ApiKeySettings.Location));
        builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder<Location>(this, value => ApiKeySettings.Location = value, ApiKeySettings.Location));
        // Tells the renderer that the onchange handler updates the value attribute, keeping the
        // DOM value and the render tree in step.
        builder.SetUpdatesAttributeName("value");

        // Options follow the enum's declaration order, Query then Header, so a new member adds an
        // option automatically.
        foreach (string locationName in Enum.GetNames(typeof(Location)))
        {
            builder.OpenElement(25, "option");
            builder.AddAttribute(26, "value", locationName);
            builder.AddContent(27, locationName);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
