using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class SubTaskInlineErrandControl : BaseControl<SubTaskInlineErrandViewModel>
{
    /// <summary>
    /// Inline SVG markup passed as the Icon of the completed mark.
    /// </summary>
    private const string CompletedIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L5.53 12.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41l4.18 4.18c.39.39 1.02.39 1.41 0L20.29 7.71c.39-.39.39-1.02 0-1.41-.39-.39-1.02-.39-1.41 0L9 16.17z\"/>";

    private const string RemoveIcon =
        "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M16 9v10H8V9h8m-1.5-6h-5l-1 1H5v2h14V4h-3.5l-1-1zM18 7H6v12c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7z\"/>";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "Class", "subtaskItemButton");
            builder.AddComponentParameter(2, "Variant", Variant.Outlined);
            builder.AddComponentParameter(3, "Style", SubTaskItemContainerStyle(model.Errand.IsCompleted()));
            // The handler captures the model from this render, so a click acts on the errand that
            // was drawn.
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick(model)));
            builder.AddComponentParameter(5, "Disabled", model.Errand.IsCompleted());
            builder.AddComponentParameter(6, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => RenderButtonContent(content, model)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds a flex row with two columns: the left holds the bold title and the blurb chips, and
    /// the right holds the icons. The closing calls at the end pair with the opens in that order,
    /// so adding an element means keeping that nesting balanced.
    /// </summary>
    private void RenderButtonContent(RenderTreeBuilder builder, SubTaskInlineErrandViewModel model)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "style", "display: flex");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", SubTaskItemContentStyle(model.Errand.IsCompleted()));

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "style", "display: flex; align-items: center;");
        builder.AddAttribute(6, "class", "subtaskTextContainer");
        builder.OpenComponent<MudText>(7);
        builder.AddComponentParameter(8, "Typo", Typo.body1);
        builder.AddComponentParameter(9, "Style", "text-align: left; font-weight: bold; width: 100%");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => content.AddContent(11, model.Errand.Title())));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        // Sequence numbers 13 to 26 repeat for every blurb, which Blazor's diffing allows inside
        // loops. No key is set, so chips are matched by position when the list changes.
        foreach (var blurb in model.Errand.Blurbs())
        {
            builder.OpenComponent<MudChip<string>>(13);
            builder.AddComponentParameter(14, "Variant", Variant.Outlined);
            builder.AddComponentParameter(15, "Style", "background-color: #FFFFFF !important; float: left;");
            builder.AddComponentParameter(16, "Class", "subTaskChipContentOverflow");
            builder.AddComponentParameter(17, "Disabled", model.Errand.IsCompleted());
            builder.AddComponentParameter(18, "tabindex", "-1");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(chip =>
            {
                chip.OpenComponent<MudText>(20);
                chip.AddComponentParameter(21, "Typo", Typo.body2);
                chip.AddComponentParameter(22, "Class", "textOverflowStyle");
                chip.AddAttribute(23, "ChildContent", (RenderFragment)(text =>
                {
                    // Each blurb is a pair shown as "Item1: Item2", so ("Room", "12") shows "Room:
                    // 12".
                    text.AddContent(24, blurb.Item1);
                    text.AddContent(25, ": ");
                    text.AddContent(26, blurb.Item2);
                }));
                chip.CloseComponent();
            }));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "style", "display: flex; margin-left: auto; align-items: center;");
        // Completed and removable are checked separately, so both icons can appear together, or
        // neither.
        if (model.Errand.IsCompleted())
        {
            builder.OpenComponent<MudIcon>(29);
            builder.AddComponentParameter(30, "Icon", CompletedIcon);
            builder.AddComponentParameter(31, "Style", "margin-left: auto");
            builder.CloseComponent();
        }
        if (model.Errand.IsRemovable())
        {
            builder.OpenComponent<MudIconButton>(32);
            builder.AddComponentParameter(33, "Icon", RemoveIcon);
            builder.AddComponentParameter(34, "Edge", Edge.Start);
            builder.AddComponentParameter(35, "Style", "z-index: 3; margin-left: 4px");
            builder.AddComponentParameter(36, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => model.OnRemove.Execute(null)));
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    private void OnClick(SubTaskInlineErrandViewModel model)
    {
        // Focus is reported to the base control before the OnOpen command executes.
        ControlFocused();
        model.OnOpen.Execute(null);
    }
    
    private string SubTaskItemContainerStyle(bool isCompleted) => 
        $"display: block; background-color: {(isCompleted ? "#f5f5f5" : "none")};";
    
    /// <summary>
    /// Content is 90% wide exactly when the errand is completed, which is also the case in which
    /// the right column adds the completed icon.
    /// </summary>
    private string SubTaskItemContentStyle(bool isCompleted) => 
        $"display: block; width: {(isCompleted ? "90%" : "100%")}";
}
