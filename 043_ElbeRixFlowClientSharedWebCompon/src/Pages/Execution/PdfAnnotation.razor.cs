/*
 * Renders nothing: its render tree is empty and it declares no parameters or state.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Pages.Execution;

public class PdfAnnotation : Microsoft.AspNetCore.Components.ComponentBase
{
	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
	}
	public PdfAnnotation()
	{
	}
}
