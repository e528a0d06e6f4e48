/*
 * An empty component that adds no markup, parameters or logic beyond ComponentBase.
 */
using Microsoft.AspNetCore.Components;

namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution
{
    public class DocumentAnnotation : ComponentBase
    {
    }
}
