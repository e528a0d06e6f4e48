/*
 * Renders one sub-task entry as an outlined button that holds an icon tile, a bold title, optional
 * pill chips and, when the entry is disabled, a trailing icon. A click moves focus to the control,
 * records the entry's Identity in the injected ISubTaskItemState, runs the view model's open
 * command and then raises the OnOpen callback. After every render, the control checks that same
 * state. If an entry is recorded but not marked visible, it is marked visible and its open command
 * runs again. The disabled flag comes from the view model's IsEnabled and is applied to the
 * button, every chip and the trailing icon column.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.SharedWebComponents.Misc;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class SubTaskListItemControl : BaseControl<SubTaskListItemViewModel>
{
    /// <summary>
    /// Raised after the view model's open command has run. SetParametersAsync copies it by hand
    /// before the base class sees the parameters.
    /// </summary>
    [Parameter]
    public EventCallback OnOpen { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no view model, nothing is emitted, not even the button.
        if (!TryGetViewModel(out SubTaskListItemViewModel? model))
        {
            return;
        }

        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "Class", "subtaskItemButton");
        builder.AddComponentParameter(2, "Variant", Variant.Outlined);
        // IsDisabled is passed as the flag, so a disabled entry gets the filled background and an
        // enabled one gets none.
        builder.AddComponentParameter(3, "Style", IsTaskCompleted(IsDisabled));
        // The lambda captures the model from this render, so a click opens the view model that was
        // current when the tree was built.
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => OnClick(model)));
        builder.AddComponentParameter(5, "Disabled", IsDisabled);
        builder.AddComponentParameter(6, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
        // The child fragments use fixed sequence literals so the renderer can match frames across
        // renders. The pill loop reuses 33–44 for every pill, which Blazor accepts inside a loop.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(8, "div");
            content.AddAttribute(9, "style", "display: flex");

            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "subTaskListItemContainer");

            content.OpenElement(12, "div");
            content.AddAttribute(13, "style", "display: flex; align-items: center;");
            content.AddAttribute(14, "class", "subtaskTextContainer");

            content.OpenElement(15, "div");
            content.AddAttribute(16, "class", "subtaskIconContainer");
            // The tile's background and the icon's colour (parameter 20) both come from
            // ThemeColorCode, converted with ToWebColor.
            content.AddAttribute(17, "style", SubtaskIconContainerStyle(model));
            content.OpenComponent<IconComponent>(18);
            content.AddComponentParameter(19, "Icon", model.Icon);
            content.AddComponentParameter(20, "Color", model.ThemeColorCode.ToWebColor());
            content.AddComponentParameter(21, "Size", 32);
            content.CloseComponent();
            content.CloseElement();

            content.AddMarkupContent(22, "\r\n                    ");

            content.OpenElement(23, "div");
            content.AddAttribute(24, "class", "subtaskTextContainer");
            content.AddAttribute(25, "style", "width: 100%;");
            content.OpenComponent<MudText>(26);
            content.AddComponentParameter(27, "Typo", Typo.body1);
            content.AddComponentParameter(28, "Style", "text-align: left; font-weight: bold; margin-left: 4px;");
            content.AddAttribute(29, "ChildContent", (RenderFragment)(title => title.AddContent(30, model.Title)));
            content.CloseComponent();
            content.CloseElement();

            content.CloseElement();

            // The pill row is left out entirely when there are no pills, instead of rendering an
            // empty wrapping flex container.
            if (model.Pills.Any())
            {
                content.OpenElement(31, "div");
                content.AddAttribute(32, "style", "width: 100%; display: flex; align-items: center; flex-flow: wrap");
                foreach (var pill in model.Pills)
                {
                    content.OpenComponent<MudChip<string>>(33);
                    content.AddComponentParameter(34, "Variant", (Variant?)Variant.Outlined);
                    content.AddComponentParameter(35, "Style", "background-color: #FFFFFF !important; float: left;");
                    content.AddComponentParameter(36, "Class", "chipContentOverflow");
                    content.AddComponentParameter(37, "Disabled", IsDisabled);
                    // A tabindex of -1 keeps the chips out of keyboard tab order, so tabbing moves
                    // from button to button and skips the pills.
                    content.AddComponentParameter(38, "tabindex", "-1");
                    content.AddAttribute(39, "ChildContent", (RenderFragment)(chip =>
                    {
                        chip.OpenComponent<MudText>(40);
                        chip.AddComponentParameter(41, "Typo", Typo.body2);
                        chip.AddComponentParameter(42, "Class", "textOverflowStyle");
                        chip.AddAttribute(43, "ChildContent", (RenderFragment)(text => text.AddContent(44, pill)));
                        chip.CloseComponent();
                    }));
                    content.CloseComponent();
                }

                content.CloseElement();
            }

            content.CloseElement();

            content.AddMarkupContent(45, "\r\n            ");

            content.OpenElement(46, "div");
            content.AddAttribute(47, "style", "display: flex; margin-left: auto; min-width: 22px; align-items: center;");
            // The right-hand column is always rendered with a 22px minimum width, so titles line
            // up whether or not the icon is present. The icon itself appears only when the entry
            // is disabled.
            if (IsDisabled)
            {
                content.OpenComponent<MudIcon>(48);
                content.AddComponentParameter(49, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L5.53 12.7c-.39-.39-1.02-.39-1.41 0-.39.39-.39 1.02 0 1.41l4.18 4.18c.39.39 1.02.39 1.41 0L20.29 7.71c.39-.39.39-1.02 0-1.41-.39-.39-1.02-.39-1.41 0L9 16.17z\"/>");
                content.AddComponentParameter(50, "Style", "margin-left: auto");
                content.CloseComponent();
            }

            content.CloseElement();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }

    public override Task SetParametersAsync(ParameterView parameters)
    {
        // Only OnOpen is picked out here. All parameters, including this one, still go to the base
        // implementation on every path.
        if (parameters.TryGetValue<EventCallback>(nameof(OnOpen), out var onOpen))
        {
            OnOpen = onOpen;
        }

        return base.SetParametersAsync(parameters);
    }

    /// <summary>
    /// Focus is reported before the open work starts.
    /// </summary>
    private void OnClick(SubTaskListItemViewModel model)
    {
        ControlFocused();
        OpenSubTaskList(model);
    }

    private void OpenSubTaskList(SubTaskListItemViewModel model)
    {
        // The entry is stored under its Identity before the command runs, so OnAfterRender can
        // recognise it later.
        SubTaskItemState.Add(model.Identity, true, 0);
        model.OnOpen.Execute(null);
        // The parent is notified last, after the view model has handled the open.
        OnOpen.InvokeAsync();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // Entries with an empty Identity are skipped. Only an entry that the state holds but
        // reports as not visible is reopened.
        if (TryGetViewModel(out SubTaskListItemViewModel? model)
            && model.Identity != Guid.Empty && SubTaskItemState.Contains(model.Identity) && !SubTaskItemState.IsVisible(model.Identity))
        {
            // Marking the entry visible before executing makes this condition false on the next
            // render. The open command therefore runs once for such an entry, not after every
            // render.
            SubTaskItemState.SetVisibility(model.Identity, true);
            model.OnOpen.Execute(null);
        }

        base.OnAfterRender(firstRender);
    }
    
    /// <summary>
    /// A missing view model counts as enabled, so the result is false.
    /// </summary>
    private bool IsDisabled => TryGetViewModel()
        .Select(model => !model.IsEnabled)
        .Otherwise(false);

    [Inject]
    private ISubTaskItemState SubTaskItemState { get; set; } = null!;

    /// <summary>
    /// The flag chooses between the filled background and "none"; display stays block in both
    /// cases.
    /// </summary>
    private string IsTaskCompleted(bool isCompleted)
    {
        return $"display: block; background-color: {(isCompleted ? "#f5f5f5" : "none")};";
    }

    private string SubtaskIconContainerStyle(SubTaskListItemViewModel model)
    {
        return $"background-color: {model.ThemeColorCode.ToWebColor()}; min-width: 48px";
    }
}
