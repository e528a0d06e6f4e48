/*
 * Wraps a MudDatePicker for a date view model: the prompt is shown above it, and the date is
 * two-way bound to model.Value. The picker opens as a dialog with week numbers and no toolbar, and
 * it can also be typed into. The component keeps a reference to the rendered picker so that
 * keyboard shortcuts on the surrounding div can open or close it. A clear button inside the
 * picker, shown only when the model allows an empty value, clears the picker and then runs the
 * model's clear command.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class DatePickerControl : BaseControl<DatePickerViewModel>
{
    /// <summary>
    /// Filled in by the reference capture while rendering, so it stays null until the first render
    /// completes; OnKeyDown and ClearAsync both return early while it is null.
    /// </summary>
    private MudDatePicker? _picker;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
 // Without a view model neither the prompt nor the picker is rendered.
 if(TryGetViewModel(out var model))
{
        __builder.OpenComponent<ControlPrompt>(0);
        __builder.AddComponentParameter(1, "Prompt", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(model.Prompt));
        __builder.CloseComponent();
        __builder.AddMarkupContent(2, "\r\n    ");
        __builder.OpenElement(3, "div");
        // The key handler sits on the wrapping div rather than on the picker, so key presses
        // inside the picker's input bubble up to OnKeyDown.
        __builder.AddAttribute(4, "onkeydown", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, OnKeyDown));
        __builder.OpenComponent<MudDatePicker>(5);
        // Focusing the text field and opening the picker dialog both report focus through
        // ControlFocused.
        __builder.AddComponentParameter(6, "onfocus", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, 
                      ControlFocused
        ));
        __builder.AddComponentParameter(7, "PickerOpened", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
                                                                                 ControlFocused
        )));
        __builder.AddComponentParameter(8, "ShowWeekNumbers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(9, "ShowToolbar", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
        __builder.AddComponentParameter(10, "Editable", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(11, "PickerVariant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.PickerVariant>(PickerVariant.Dialog));
        __builder.AddComponentParameter(12, "AutoClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(13, "Margin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Margin>(Margin.Dense));
        __builder.AddComponentParameter(14, "Variant", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Variant>(Variant.Outlined));
        // Date and DateChanged form a two-way binding: a picked, typed or cleared date is written
        // straight to model.Value, and the next render shows model.Value again.
        __builder.AddComponentParameter(15, "Date", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(model.Value));
        __builder.AddComponentParameter(16, "DateChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => model.Value = __value, model.Value))));
        __builder.AddAttribute(17, "PickerActions", (Microsoft.AspNetCore.Components.RenderFragment<MudPicker<System.Nullable<System.DateTime>>>)((context) => (__builder2) => {
                 // The clear action appears only when the model permits an empty date; otherwise
                 // the picker shows no extra actions.
                 if (model.AllowEmpty)
                {
            __builder2.OpenComponent<MudButton>(18);
            __builder2.AddComponentParameter(19, "Class", "mr-auto align-self-start");
            __builder2.AddComponentParameter(20, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ClearAsync)));
            __builder2.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(22, 
                                 model.Strings.Clear
                );
            }
            ));
            __builder2.CloseComponent();
                }
        }
        ));
        // Stores the rendered picker so the keyboard and clear handlers can call it directly.
        __builder.AddComponentReferenceCapture(23, (__value) => {
         _picker = (MudDatePicker)__value;
        }
        );
        __builder.CloseComponent();
        __builder.CloseElement();
}
    }

    /// <summary>
    /// Handles the keyboard shortcuts for the picker; keys not matched below are ignored here and
    /// left to the picker.
    /// </summary>
    public async Task OnKeyDown(KeyboardEventArgs args)
    {
        // Auto-repeated keydowns are ignored, so holding a key down acts only once.
        if (_picker == null || args.Repeat)
            return;

        switch (args.Key)
        {
            case "ArrowDown":
                // Only Alt+ArrowDown opens the picker; a plain ArrowDown does nothing here.
                if(args.AltKey) await _picker.OpenAsync();
                break;
            case "Escape":
                await _picker.CloseAsync(true);
                break;
        }
    }

    /// <summary>
    /// Clears the picker first and then notifies the model.
    /// </summary>
    private async Task ClearAsync()
    {
        if (_picker == null)
            return;

        await _picker.ClearAsync(true);
        // If the view model has gone by now, only the picker is cleared and the clear command does
        // not run.
        TryGetViewModel().IfSome(model => model.ClearCommand.Execute(null));
    }
}
