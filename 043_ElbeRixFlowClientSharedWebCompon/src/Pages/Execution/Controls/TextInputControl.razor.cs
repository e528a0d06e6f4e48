/*
 * Renders a prompt and a MudBlazor text field bound to a TextInputViewModel, and every keystroke
 * is written into the view model. Re-rendering is gated by _shouldRender. It is cleared after each
 * render and set again only by a typed value, an Enter completion, a view-model swap or a Value
 * property change. When the view model is replaced, _modelChanged lets the next after-render pass
 * move focus to the field if the model asks for it. Line counts, input type and validation text
 * are read from the view model at render time.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class TextInputControl : BaseControl<TextInputViewModel>
{
    private bool _modelChanged;
    private bool _shouldRender = true;
    /// <summary>
    /// This captured reference is used to force the field to redraw when the model's value differs
    /// from what the field currently shows.
    /// </summary>
    private MudTextField<string>? textControl;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!TryGetViewModel(out TextInputViewModel? model))
        {
            return;
        }

        builder.OpenComponent<ControlPrompt>(0);
        builder.AddComponentParameter(1, "Prompt", model.Prompt);
        builder.CloseComponent();

        builder.AddMarkupContent(2, "\r\n    ");

        builder.OpenComponent<MudTextField<string>>(3);
        builder.AddComponentParameter(4, "id", model.ControlId);
        builder.AddComponentParameter(5, "Value", model.Value);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
        // Immediate makes ValueChanged fire on each input instead of only on blur.
        builder.AddComponentParameter(7, "Immediate", true);
        builder.AddComponentParameter(8, "Variant", Variant.Outlined);
        builder.AddComponentParameter(9, "Lines", TextLines);
        builder.AddComponentParameter(10, "MaxLines", GetMaxTextLines);
        builder.AddComponentParameter(11, "AutoGrow", IsMultiLine);
        builder.AddComponentParameter(12, "Margin", Margin.Dense);
        builder.AddComponentParameter(13, "InputType", GetInputType());
        // The delegate ignores the typed value and returns the view model's ErrorText whenever
        // HasError is set.
        builder.AddComponentParameter(14, "Validation", new Func<string?, string?>(Error));
        builder.AddComponentParameter(15, "OnKeyUp", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyUp));
        builder.AddComponentParameter(16, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, ControlFocused));
        builder.AddComponentReferenceCapture(17, value => textControl = (MudTextField<string>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// A single-line field shows 1 line. A multi-line field starts at 3 and, with AutoGrow on, can
    /// grow to the 10 given by GetMaxTextLines. Single-line fields pass 0 as the maximum.
    /// </summary>
    private int TextLines
    {
        get
        {
            if (!IsMultiLine)
            {
                return 1;
            }

            return 3;
        }
    }

    private bool IsMultiLine => GetViewModel()?.IsMultiline ?? false;

    private int GetMaxTextLines => !IsMultiLine ? 0 : 10;

    /// <summary>
    /// The flags are checked in a fixed order: email, then password, then numeric, then URL. A
    /// model with both IsEmail and IsPassword set gets Email. Numeric and unflagged models get
    /// plain text.
    /// </summary>
    private InputType GetInputType()
    {
        if (!TryGetViewModel(out TextInputViewModel? model))
        {
            return InputType.Text;
        }
        
        if (model.IsEmail)
        {
            return InputType.Email;
        }

        if (model.IsPassword)
        {
            return InputType.Password;
        }

        if (model.IsNumeric)
        {
            return InputType.Text;
        }

        if (model.IsUrl)
        {
            return InputType.Url;
        }

        return InputType.Text;
    }

    protected override bool ShouldRender()
    {
        return _shouldRender;
    }

    private string? Error(string? value)
    {
        if (!GetViewModel().HasError)
        {
            return null;
        }

        return GetViewModel().ErrorText;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The flag is reset before focusing, so a focus request is honoured once per view-model
        // change.
        if (_modelChanged && TryGetViewModel(out TextInputViewModel? model) && model.ShouldTakeFocus)
        {
            _modelChanged = false;
            await TakeFocus();
        }

        // This is cleared after every render, so later renders need one of the triggers to set it
        // again.
        _shouldRender = false;
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void OnPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (TryGetViewModel(out TextInputViewModel? model) && e.PropertyName == nameof(model.Value))
        {
            // A Value change coming from the view model, not from typing, must redraw both this
            // control and the inner field.
            _shouldRender = true;
            textControl?.ForceRender(true);
        }

        base.OnPropertyChanged(sender, e);
    }

    private void OnValueChanged(string? newValue)
    {
        if (!TryGetViewModel(out TextInputViewModel? model))
        {
            return;
        }

        // With IsUppercase, typing "ab" stores "AB". Because that differs from newValue, the inner
        // field is forced to redraw and shows "AB".
        model.Value = model.IsUppercase ? newValue?.ToUpper() : newValue;
        _shouldRender = true;
        if (newValue != model.Value)
        {
            textControl?.ForceRender(true);
        }
    }

    private void OnKeyUp(KeyboardEventArgs eventArgs)
    {
        if (!TryGetViewModel(out TextInputViewModel? model))
        {
            return;
        }

        // Enter completes only single-line inputs, which leaves Enter free to insert line breaks
        // in multi-line ones. The key name is compared without regard to case.
        if (!model.IsMultiline && !string.IsNullOrEmpty(eventArgs.Key) &&
            eventArgs.Key.Equals("Enter", StringComparison.OrdinalIgnoreCase))
        {
            _shouldRender = true;
            model.CompleteCommand.Execute(null);
        }
    }

    protected override void ViewModelChanged(TextInputViewModel model)
    {
        _modelChanged = true;
        _shouldRender = true;
    }

    /// <summary>
    /// The control is scrolled into view before focus is set.
    /// </summary>
    protected override async ValueTask TakeFocus()
    {
        await ScrollToControlAsync();
        await FocusControlAsync();
    }
}
