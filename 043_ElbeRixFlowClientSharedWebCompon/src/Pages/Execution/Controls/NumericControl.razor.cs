/*
 * Renders a prompt and an immediate text field for a NumericViewModel, writes each edit straight
 * into model.Value, and shows the model's error text as validation. Rendering is gated by
 * _shouldRender, which is cleared after every render. It is set again only when a new view model
 * arrives or the Value property changes, so other model notifications do not redraw the field. A
 * new view model also sets _modelChanged, which lets the next render scroll to and focus the field
 * if ShouldTakeFocus is set. Pressing Enter runs the model's CompleteCommand.
 */
using System.ComponentModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class NumericInputControl : BaseControl<NumericViewModel>
{
    private bool _shouldRender = true;
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (TryGetViewModel(out var model))
        {
            builder.OpenComponent<ControlPrompt>(0);
            builder.AddComponentParameter(1, "Prompt", model.Prompt);
            builder.CloseComponent();

            builder.OpenComponent<MudTextField<string>>(2);
            builder.AddComponentParameter(3, "id", model.ControlId.ToString());
            builder.AddComponentParameter(4, "Immediate", true);
            builder.AddComponentParameter(5, "Variant", Variant.Outlined);
            builder.AddComponentParameter(6, "Margin", Margin.Dense);
            builder.AddComponentParameter(7, "Validation", new Func<string, string>(Error));
            builder.AddComponentParameter(8, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUp));
            builder.AddComponentParameter(9, "onfocusin", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
            builder.AddComponentParameter(10, "Value", model.Value);
            builder.AddComponentParameter(11, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => { model.Value = value; }));
            builder.CloseComponent();
        }
    }

    private string? Error(string value)
    {
        // The value passed in is ignored; the message comes from the current view model, and the
        // result is null when HasError is false.
        return GetViewModel().HasError == false ? null : GetViewModel().ErrorText;
    }

    protected override bool ShouldRender() => _shouldRender;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_modelChanged && TryGetViewModel(out var m) && m.ShouldTakeFocus)
        {
            // The flag is cleared only when focus is taken, so while ShouldTakeFocus is false it
            // stays set and a later render can still move focus.
            _modelChanged = false;
            await TakeFocus();
        }

        // Cleared after every render, including the first, so further renders wait for a Value
        // change or a new view model.
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void OnPropertyChanged(object s, PropertyChangedEventArgs e)
    {
        if (TryGetViewModel(out var m))
        {
            if (e.PropertyName == nameof(NumericViewModel.Value))
            {
                _shouldRender = true;
            }
        }
        
        base.OnPropertyChanged(s, e);
    }

    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        await FocusControlAsync();
    }

    private bool _modelChanged = false;

    protected override void ViewModelChanged(NumericViewModel model)
    {
        _modelChanged = true;
        _shouldRender = true;
    }

    private void OnKeyUp(KeyboardEventArgs eventArgs)
    {
        // Null arguments or an empty Key are ignored, and the Enter check ignores case.
        if (string.IsNullOrEmpty(eventArgs?.Key))
            return;
        if (eventArgs.Key.Equals("Enter", StringComparison.OrdinalIgnoreCase) &&
            TryGetViewModel(out var viewModel))
        {
            viewModel.CompleteCommand.Execute(null);
        }
    }
}
