/*
 * Hosts a searchable list selection. A ListSelectionListPromptControl (title plus search field)
 * sits above a ListSelectionControl, both bound to the same ListSelectionListViewModel, inside a
 * focusable container that handles keyboard shortcuts. A view-model change clears the search text
 * and sets a flag. The next render consumes that flag to move focus to the search field when the
 * model asks for it. Key handling keeps a running item index, seeded from the browser's active
 * element, which Ctrl+ArrowUp and Ctrl+ArrowDown shift and pass to the list control.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ListSelectionGroupedListControl : BaseControl<ListSelectionListViewModel>
{
    /// <summary>
    /// Set by ViewModelChanged and cleared only in OnAfterRenderAsync when the model also wants
    /// focus. If ShouldTakeFocus is false the flag stays set, so a later render that finds
    /// ShouldTakeFocus true still takes focus.
    /// </summary>
    private bool _modelChanged;

    /// <summary>
    /// Both references are filled by reference capture during rendering and are null before the
    /// first render, hence the null-conditional calls on them.
    /// </summary>
    private ListSelectionControl _listSelectionControl;
    private ListSelectionListPromptControl _listSelectionListPromptControl;

    /// <summary>
    /// Built once per component instance and handed to ListSelectionControl as ListSelectionId, so
    /// two instances on one page get distinct ids.
    /// </summary>
    private string _listSelectionControlIndexId = "list-selection-control-" + Guid.NewGuid().ToShortGuid();

    /// <summary>
    /// Index of the list item to focus. Each handled key press overwrites it with the active
    /// element id unless the script returns -1. Ctrl+Alt+F resets it to 0, and Ctrl+Arrow keys
    /// shift it by one.
    /// </summary>
    private int _focusItemId;

    [Inject] private IJSRuntime Js { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (this.TryGetViewModel(out ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen.ListSelectionListViewModel viewModel))
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "tabindex", "0");
            __builder.AddAttribute(2, "id", "_elementId");
            __builder.AddAttribute(3, "class", "listSelectionContainer");
            __builder.AddAttribute<KeyboardEventArgs>(4, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, new Func<KeyboardEventArgs, Task>(this.OnKeyDown)));
            __builder.OpenElement(5, "div");
            __builder.AddAttribute(6, "style", "padding-bottom: 4px;");
            __builder.OpenComponent<ListSelectionListPromptControl>(7);
            __builder.AddAttribute(8, "ViewModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ListSelectionListViewModel>(viewModel));
            __builder.AddAttribute(9, "IsDialog", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
            __builder.AddComponentReferenceCapture(10, __value =>
            {
                this._listSelectionListPromptControl = (ListSelectionListPromptControl) __value;
                return;
            }
            );
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\r\n        ");
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "style", "max-height: 80vh; overflow-y: hidden; display: flex;");
            __builder.OpenComponent<ListSelectionControl>(14);
            __builder.AddAttribute(15, "ViewModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ControlViewModel>(viewModel));
            __builder.AddAttribute(16, "ListSelectionId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this._listSelectionControlIndexId));
            __builder.AddComponentReferenceCapture(17, __value =>
            {
                this._listSelectionControl = (ListSelectionControl) __value;
                return;
            }
            );
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    protected override void ViewModelChanged(ListSelectionListViewModel model)
    {
        _modelChanged = true;
        _listSelectionListPromptControl?.ClearViewModelSearchText();
    }

    /// <summary>
    /// Focus is moved after rendering because the prompt control reference exists only once the
    /// render tree has been built.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_modelChanged && TryGetViewModel(out ListSelectionListViewModel model) && model.ShouldTakeFocus)
        {
            _modelChanged = false;
            await TakeFocus();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        _listSelectionListPromptControl?.FocusPromptSearchField();
    }

    private async Task OnKeyDown(KeyboardEventArgs args)
    {
        // Auto-repeated key events and events without a key are ignored, so holding Ctrl+ArrowDown
        // moves one item, not many.
        if (args.Repeat == false && !string.IsNullOrEmpty(args.Key))
        {
            // The script result is read as an int. A value of -1 keeps the previous index.
            var activeElementId = await Js.InvokeAsync<int>("getActiveElementId");
            
            if (activeElementId != -1)
            {
                _focusItemId = activeElementId;
            }
            
            // Single-character keys are lowercased, so Ctrl+Alt+F matches with or without Shift.
            // Named keys such as ArrowUp are longer than one character and pass through unchanged.
            switch (args.Key.Length==1 ? args.Key.ToLower() : args.Key)
            {
                case "f" when args.AltKey && args.CtrlKey:
                    _focusItemId = 0;
                    _listSelectionListPromptControl?.FocusPromptSearchField();
                    break;
                case "ArrowUp":
                    if (args.CtrlKey)
                    {
                        SwitchFocusedListItem(-1);
                    }
                    break;
                case "ArrowDown":
                    if (args.CtrlKey)
                    {
                        SwitchFocusedListItem(1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Example: index 0 with value -1 gives -1, which is reset to 1; index 3 with value 1 gives 4.
    /// No upper bound is applied here. The FocusItem task is handed to CatchAndLog instead of being
    /// awaited, so the key handler does not wait for it.
    /// </summary>
    private void SwitchFocusedListItem(int value)
    {
        _focusItemId += value;
        if (_focusItemId < 0)
        {
            _focusItemId = 1;
        }
        _listSelectionControl?.FocusItem(_focusItemId).CatchAndLog();
    }
}
