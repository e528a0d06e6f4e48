using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Flow.Client.SharedWebComponents.Services;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class SubTaskInlineHeaderControl : BaseControl<SubTaskInlineHeaderViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            // The outer container holds the icon-and-title row and then the pills row; it closes
            // at the end of this block.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "subTaskInlineHeaderContainer");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "subTaskInlineHeaderInnerContainer");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "subTaskIconContainer");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", GetListItemStyle(model.ThemeColorCode.ToWebColor()));
            builder.AddAttribute(8, "class", "workflowListItemIcon");
            builder.OpenComponent<IconComponent>(9);
            builder.AddComponentParameter(10, "Icon", model.Icon);
            builder.AddComponentParameter(11, "Color", model.ThemeColorCode.ToWebColor());
            builder.AddComponentParameter(12, "Size", 38);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "subtaskTextContainer");
            builder.OpenComponent<MudText>(15);
            builder.AddComponentParameter(16, "Typo", Typo.body1);
            builder.AddComponentParameter(17, "Style", "text-align: left; width: 100%");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(content => content.AddContent(19, model.Title)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            // When there are no pills, the pills wrapper is left out entirely rather than rendered
            // empty.
            if (model.Pills.Any())
            {
                builder.OpenElement(20, "div");
                // Fixes the wrapper's flex basis at the full width, with no growing or shrinking.
                builder.AddAttribute(21, "style", "flex: 0 0 100%;");
                // Pills are plain strings, and each becomes a small outlined chip with a white
                // background. Sequence numbers 22 to 32 repeat for each pill, and chips are
                // matched by position because no key is set.
                foreach (var pill in model.Pills)
                {
                    builder.OpenComponent<MudChip<string>>(22);
                    builder.AddComponentParameter(23, "Variant", Variant.Outlined);
                    builder.AddComponentParameter(24, "Size", Size.Small);
                    builder.AddComponentParameter(25, "Style", "background-color: #FFFFFF");
                    builder.AddComponentParameter(26, "Class", "subTaskChipContentOverflow");
                    // Passes tabindex -1 so the chips are left out of the keyboard tab order.
                    builder.AddComponentParameter(27, "tabindex", "-1");
                    builder.AddAttribute(28, "ChildContent", (RenderFragment)(chip =>
                    {
                        chip.OpenComponent<MudText>(29);
                        chip.AddComponentParameter(30, "Typo", Typo.body2);
                        chip.AddAttribute(31, "ChildContent", (RenderFragment)(text => text.AddContent(32, pill)));
                        chip.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
    
    [Inject] private IColorHelper ColorHelper { get; set; } = default!;

    /// <summary>
    /// Builds an inline style from the converted color; for example, "#1E88E5" gives
    /// "background-color: #1E88E5".
    /// </summary>
    private string GetListItemStyle(string color) => $"background-color: {color}";
}
