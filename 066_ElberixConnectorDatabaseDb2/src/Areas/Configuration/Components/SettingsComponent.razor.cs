/*
 * Builds, by hand, the Blazor render tree of a settings form that edits the AdvancedConfiguration
 * passed in as a parameter. BuildRenderTree lays out an outer row and column, then six titled
 * sections, each opened by OpenSection and closed by CloseSection. Each section holds a Radzen
 * text box, numeric input or select bar. The input helpers share AddBinding, which wires Value,
 * ValueChanged and ValueExpression, so an edit is written back into the configuration object
 * through its setter lambda. Sequence numbers are fixed literals that each helper offsets, so
 * every call site must reserve a block wide enough for what its helper emits.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Database.Db2.Areas.Configuration.Model;
using Radzen.Blazor;
using System;
using System.Linq.Expressions;

namespace Elberix.Connector.Database.Db2.Areas.Configuration.Components;

public class SettingsComponent : ComponentBase
{
    /// <summary>
    /// Whitespace-only markup emitted between sections; it adds text nodes only and no elements.
    /// </summary>
    private const string SectionSpacer = "\r\n\r\n        ";

    #region Parameters

    /// <summary>
    /// Read on every render and changed in place by the input bindings; BuildRenderTree
    /// dereferences it without a check, so it must be set before the first render.
    /// </summary>
    [Parameter]
    public AdvancedConfiguration ConnectorConfiguration { get; set; }

    [Parameter]
    public bool IsNew { get; set; }

    #endregion Parameters

    public void OnChange(bool args)
    {

    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row px-2");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col p-3");

        // The section takes sequences 4 to 8 (five numbers), so the text box starts at 9 and uses
        // 9 to 17, which is why the next spacer is 18.
        OpenSection(builder, 4, "Initialization Command");
        AddTextBox(builder, 9, "InitializationCommand",
            ConnectorConfiguration.InitializationCommand,
            value => ConnectorConfiguration.InitializationCommand = value,
            () => ConnectorConfiguration.InitializationCommand);
        CloseSection(builder);

        builder.AddMarkupContent(18, SectionSpacer);
        OpenSection(builder, 19, "Cleanup Command");
        AddTextBox(builder, 24, "InitializationCommand",
            ConnectorConfiguration.CleanupCommand,
            value => ConnectorConfiguration.CleanupCommand = value,
            () => ConnectorConfiguration.CleanupCommand);
        CloseSection(builder);

        builder.AddMarkupContent(33, SectionSpacer);
        OpenSection(builder, 34, "Command Timeout");
        // A numeric block uses six numbers of its own plus three for the binding: 39 to 47 minus
        // one, i.e. 39 to 46, leaving 47 for the spacer.
        AddNumeric(builder, 39, "CommandTimeout",
            ConnectorConfiguration.CommandTimeout,
            value => ConnectorConfiguration.CommandTimeout = value,
            () => ConnectorConfiguration.CommandTimeout);
        CloseSection(builder);

        builder.AddMarkupContent(47, SectionSpacer);
        OpenSection(builder, 48, "Connection Timeout");
        AddNumeric(builder, 53, "CommandTimeout",
            ConnectorConfiguration.ConnectionTimeout,
            value => ConnectorConfiguration.ConnectionTimeout = value,
            () => ConnectorConfiguration.ConnectionTimeout);
        CloseSection(builder);

        builder.AddMarkupContent(61, SectionSpacer);
        OpenSection(builder, 62, "Connection Pooling");
        // Built inline rather than through a helper, so its sequences 67 to 76 and the item
        // numbers 77 to 83 are laid out here by hand, ending before the spacer at 84.
        builder.OpenComponent<RadzenSelectBar<bool>>(67);
        builder.AddComponentParameter(68, "Type", true);
        builder.AddComponentParameter(69, "Name", "ConnectionPoolingAsBool");
        builder.AddComponentParameter(70, "Placeholder", "");
        builder.AddComponentParameter(71, "Class", "w-100");
        // Called with the selected bool on change; the stored value itself comes from the
        // ValueChanged binding added just after.
        builder.AddComponentParameter(72, "Change", EventCallback.Factory.Create<bool>(this, args => OnChange(args)));
        AddBinding(builder, 73,
            ConnectorConfiguration.ConnectionPoolingAsBool,
            value => ConnectorConfiguration.ConnectionPoolingAsBool = value,
            () => ConnectorConfiguration.ConnectionPoolingAsBool);
        // The Items fragment runs with its own builder, but its sequence numbers still continue
        // from this component's block so they stay unique within the method.
        builder.AddAttribute(76, "Items", (RenderFragment)(items =>
        {
            items.OpenComponent<RadzenSelectBarItem>(77);
            items.AddComponentParameter(78, "Text", "Yes");
            items.AddComponentParameter(79, "Value", true);
            items.CloseComponent();
            items.AddMarkupContent(80, "\r\n                        ");
            items.OpenComponent<RadzenSelectBarItem>(81);
            items.AddComponentParameter(82, "Text", "No");
            items.AddComponentParameter(83, "Value", false);
            items.CloseComponent();
        }));
        builder.CloseComponent();
        CloseSection(builder);

        builder.AddMarkupContent(84, SectionSpacer);
        OpenSection(builder, 85, "Override Connection String");
        AddTextBox(builder, 90, "OverrideConnectionString",
            ConnectorConfiguration.OverrideConnectionString,
            value => ConnectorConfiguration.OverrideConnectionString = value,
            () => ConnectorConfiguration.OverrideConnectionString);
        CloseSection(builder);

        // Close the column and row opened at the start; the open and close counts must match or
        // the render tree is malformed.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Leaves two elements open and uses five sequence numbers; every call must be followed by
    /// CloseSection once the section's content is added.
    /// </summary>
    private static void OpenSection(RenderTreeBuilder builder, int sequence, string title)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "row px-2");
        builder.OpenElement(sequence + 2, "div");
        builder.AddAttribute(sequence + 3, "class", "col p-3");
        builder.AddMarkupContent(sequence + 4, $"<h4 class=\"mb-4\">{title}</h4>\r\n                ");
    }

    private static void CloseSection(RenderTreeBuilder builder)
    {
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Emits six parameters of its own plus three for the binding, so it uses nine sequence numbers
    /// starting at sequence.
    /// </summary>
    private void AddTextBox(RenderTreeBuilder builder, int sequence, string name, string value, Action<string> setter, Expression<Func<string>> expression)
    {
        builder.OpenComponent<RadzenTextBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Type", true);
        builder.AddComponentParameter(sequence + 2, "Name", name);
        builder.AddComponentParameter(sequence + 3, "TValue", "string");
        builder.AddComponentParameter(sequence + 4, "Placeholder", "");
        builder.AddComponentParameter(sequence + 5, "Class", "w-100");
        AddBinding(builder, sequence + 6, value, setter, expression);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses eight sequence numbers starting at sequence: five of its own parameters plus three for
    /// the binding.
    /// </summary>
    private void AddNumeric(RenderTreeBuilder builder, int sequence, string name, int value, Action<int> setter, Expression<Func<int>> expression)
    {
        builder.OpenComponent<RadzenNumeric<int>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Type", true);
        builder.AddComponentParameter(sequence + 2, "Name", name);
        builder.AddComponentParameter(sequence + 3, "Placeholder", "");
        builder.AddComponentParameter(sequence + 4, "Class", "w-100");
        AddBinding(builder, sequence + 5, value, setter, expression);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses three consecutive sequence numbers. Creating the callback with this as receiver makes
    /// the component re-render after the setter runs. ValueExpression tells the input which field
    /// it is bound to.
    /// </summary>
    private void AddBinding<T>(RenderTreeBuilder builder, int sequence, T value, Action<T> setter, Expression<Func<T>> expression)
    {
        builder.AddComponentParameter(sequence, "Value", value);
        builder.AddComponentParameter(sequence + 1, "ValueChanged", EventCallback.Factory.Create<T>(this, setter));
        builder.AddComponentParameter(sequence + 2, "ValueExpression", expression);
    }
}
