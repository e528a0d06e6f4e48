/*
 * Shows a full-screen completion message: an outer flex div sized to the viewport centers an inner
 * div that holds a MudBlazor icon above a body text line saying the workflow is completed. It
 * takes no parameters and keeps no state, so it renders the same way every time.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public class ExecutionDoneView : Microsoft.AspNetCore.Components.ComponentBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "style", "display: flex; justify-content: center; align-items: center; width: 100vw; height: 100vh;");
		__builder.OpenElement(2, "div");
		__builder.AddAttribute(3, "class", "workflowCompletedText");
		__builder.OpenComponent<MudBlazor.MudIcon>(4);
		// The Icon parameter is raw SVG path markup drawn inside the MudIcon, and the 4rem font
		// size in the next parameter scales it.
		__builder.AddComponentParameter(5, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm-2 15-5-5 1.41-1.41L10 14.17l7.59-7.59L19 8l-9 9z\"/>");
		__builder.AddComponentParameter(6, "Style", "font-size: 4rem;");
		__builder.CloseComponent();
		__builder.AddMarkupContent(7, "\r\n        ");
		__builder.OpenComponent<MudBlazor.MudText>(8);
		__builder.AddComponentParameter(9, "Typo", MudBlazor.Typo.body1);
		__builder.AddComponentParameter(10, "Style", "margin-top: 8px;");
		__builder.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(textBuilder =>
		{
			textBuilder.AddContent(12, "Workflow completed");
		}));
		__builder.CloseComponent();
		__builder.CloseElement();
		__builder.CloseElement();
	}
	public ExecutionDoneView()
	{
	}
}
