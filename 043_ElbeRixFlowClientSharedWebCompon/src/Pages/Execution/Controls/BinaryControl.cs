/*
 * Renders a two-choice radio group for a binary option view model, or nothing when no model is
 * available. The group's value is two-way bound to SelectedOption: the shown choice comes from it,
 * and a click writes Options.One or Options.Two back into it. Each radio shows OptionOne or
 * OptionTwo as its text, and focusing either radio reports the focus to the model through
 * ControlFocused.
 */
using MudBlazor;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class BinaryControl : BaseControl<BinaryOptionViewModel>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (TryGetViewModel(out BinaryOptionViewModel model))
        {
            // Sequence numbers stay fixed for each source position so the renderer can diff this
            // tree against the previous render.
            __builder.OpenComponent<MudRadioGroup<Options>>(0);
            __builder.AddComponentParameter(1, "Value", model.SelectedOption);
            // This is two-way binding: the callback assigns the picked value to
            // model.SelectedOption, and the current SelectedOption is passed as the starting
            // value.
            __builder.AddComponentParameter(2, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Options>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<Options>(this, new System.Action<Options>((Options __value) => model.SelectedOption = __value), model.SelectedOption)));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                {
                    __builder2.OpenComponent<MudRadio<Options>>(4);
                    __builder2.AddComponentParameter(5, "Color", Color.Primary);
                    __builder2.AddComponentParameter(6, "UncheckedColor", (Color?) Color.Default);
                    __builder2.AddComponentParameter(7, "Value", Options.One);
                    __builder2.AddComponentParameter(8, "Class", "binaryControlRadioButton");
                    // Both radios wire onfocus the same way, so focusing either one runs the
                    // model's ControlFocusedCommand.
                    __builder2.AddComponentParameter(9, "onfocus",
                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, new System.Action(this.ControlFocused)));
                    __builder2.AddComponentParameter(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                            __builder3.AddContent(11, model.OptionOne);
                        }));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(12, "\r\n        ");
                    __builder2.OpenComponent<MudRadio<Options>>(13);
                    __builder2.AddComponentParameter(14, "Color", Color.Primary);
                    __builder2.AddComponentParameter(15, "UncheckedColor", (Color?) Color.Default);
                    __builder2.AddComponentParameter(16, "Value", Options.Two);
                    __builder2.AddComponentParameter(17, "Class", "binaryControlRadioButton");
                    __builder2.AddComponentParameter(18, "onfocus",
                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, new System.Action(this.ControlFocused)));
                    // The second radio mirrors the first except for its value, Options.Two, and
                    // its text, OptionTwo.
                    __builder2.AddComponentParameter(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                            __builder3.AddContent(20, model.OptionTwo);
                        }));
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
        }
    }
}
