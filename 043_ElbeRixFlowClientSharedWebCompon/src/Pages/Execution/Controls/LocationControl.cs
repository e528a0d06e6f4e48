/*
 * Shows a GPS location control: a prompt, then a clickable card with the view model's text and
 * current location. A spinner overlay covers the card while the view model is busy. Clicking the
 * card reports focus to the base control and then asks the view model to update the location.
 * While busy, the cursor changes from pointer to default.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.Shared.Gps;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class LocationControl : BaseControl<GpsViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Without a view model nothing renders, including the prompt.
        if (this.TryGetViewModel(out GpsViewModel model))
        {
            __builder.OpenComponent<ControlPrompt>(0);
            __builder.AddAttribute(1, "Prompt", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(model.Prompt));
            __builder.CloseComponent();
            __builder.AddMarkupContent(2, "\r\n    ");
            __builder.OpenComponent<MudPaper>(3);
            __builder.AddAttribute(4, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudCard>(5);
                __builder2.AddAttribute(6, "Style", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.CardStyle(model)));
                // The handler has no busy check; only the cursor and the overlay reflect the Busy
                // state.
                __builder2.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(this.LocationClicked)));
                // tabindex 0 puts the card in the keyboard tab order.
                __builder2.AddAttribute(8, "tabindex", "0");
                __builder2.AddAttribute(9, "Class", "locationContainer");
                __builder2.AddAttribute(10, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudCardContent>(11);
                    __builder3.AddAttribute(12, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenElement(13, "p");
                        __builder4.AddContent(14, model.Text);
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(15, "\r\n                ");
                        __builder4.OpenElement(16, "p");
                        __builder4.AddContent(17, this.LocationText(model));
                        __builder4.CloseElement();
                        return;
                    }

                    )));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(18, "\r\n            ");
                    __builder3.OpenComponent<MudOverlay>(19);
                    // Overlay visibility follows model.Busy on each render. Absolute confines the
                    // overlay to the card, which CardStyle makes position: relative.
                    __builder3.AddAttribute(20, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(model.Busy));
                    __builder3.AddAttribute(21, "DarkBackground", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddAttribute(22, "Absolute", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddAttribute(23, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudProgressCircular>(24);
                        __builder4.AddAttribute(25, "Color", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Color>(Color.Primary));
                        __builder4.AddAttribute(26, "Indeterminate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.CloseComponent();
                        return;
                    }

                    )));
                    __builder3.CloseComponent();
                    return;
                }

                )));
                __builder2.CloseComponent();
                return;
            }

            )));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Example: with Busy true this yields "position: relative; cursor: default;"; with Busy false
    /// the cursor is pointer.
    /// </summary>
    private string CardStyle(GpsViewModel model) => "position: relative; cursor: " + this.MousePointer(model) + ";";

    private string MousePointer(GpsViewModel model)
    {
        if (model.Busy)
        {
            return "default";
        }

        return "pointer";
    }

    /// <summary>
    /// The view model is looked up again at click time rather than captured from the render, so the
    /// command runs on whatever model is current. If there is none, only ControlFocused runs.
    /// </summary>
    private void LocationClicked()
    {
        ControlFocused();
        TryGetViewModel().IfSome((model =>
        {
            model.UpdateLocationCommand.Execute(null);
            return;
        }

        ));
    }

    /// <summary>
    /// Location is optional. When it is set, its ToString is shown; otherwise a placeholder with
    /// dashes for latitude and longitude appears.
    /// </summary>
    private string LocationText(GpsViewModel model) => model.Location.Select((loc => loc.ToString())).Otherwise((() => "Lat: --.--, Long: --.--"));
}
