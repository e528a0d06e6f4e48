/*
 * Shows an optional prompt above a control as body2 MudText with the controlPrompt class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution.Controls;

public class ControlPrompt : ComponentBase
{
    [Parameter]
    public string? Prompt { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
 // A null, empty or whitespace-only prompt renders nothing, so a control can always pass its
 // prompt without leaving an empty text element behind.
 if (!string.IsNullOrWhiteSpace(Prompt))
{
        __builder.OpenComponent<MudText>(0);
        __builder.AddComponentParameter(1, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Typo>((Typo.body2)));
        __builder.AddComponentParameter(2, "Class", "controlPrompt");
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(4, 
             Prompt
            );
        }
        ));
        __builder.CloseComponent();
}
    }
}
