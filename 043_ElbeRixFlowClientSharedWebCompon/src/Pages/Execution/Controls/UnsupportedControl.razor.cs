/*
 * Renders a single body1 text line for a control that has no dedicated component: an injected
 * label, a colon, and the ControlName in bold.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ElbeRix.Flow.Client.SharedWebComponents.Composition;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class UnsupportedControl : ComponentBase
{
    [Parameter, EditorRequired] public string ControlName { get; set; }

    [Inject] private IViewInjector Injector { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudText>(0);
        __builder.AddComponentParameter(1, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(Typo.body1));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((rb) =>
        {
            // The label comes from a fresh CreateUnsupportedStrings call each time the child
            // content renders.
            rb.AddContent(3, Injector.CreateUnsupportedStrings().UnsupportedControl);
            rb.AddContent(4, ": ");
            rb.OpenElement(5, "b");
            rb.AddContent(6, ControlName);
            rb.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
