/*
 * Razor page served at two routes under the misc area, rendered inside Layout. It shows a heading,
 * then a QueueMonitor component bound to the injected misc execution service and misc queue
 * service. While ExecutionService is null a loading placeholder is shown instead.
 */
using Elberix.Connector.Service.Core.Areas.Monitor.UI.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.UI.Pages

{
	[Layout(typeof(Layout))]
	[Route("/areas/misc/queuemonitor")]
	[Route("/areas/misc/monitor")]
	public class ExecutionQueueMonitor : ComponentBase
	{
		[Inject]
		private Services.IMiscExecutionService ExecutionService { get; set; } = default!;

		[Inject]
		private Services.IMiscQueueService ExecutionQueueService { get; set; } = default!;

		protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
		{
			__builder.AddMarkupContent(0, "<h3>Miscellaneous calls monitor</h3>");
			if (ExecutionService is null)
			{
				__builder.AddMarkupContent(1, "<em>loading...</em>");
			}
			else
			{
				__builder.OpenComponent<QueueMonitor<Services.IMiscExecutionService, Services.IMiscQueueService>>(2);
				// Parameters are matched to the component by name, so "WorkerManager" and
				// "QueueService" must equal the QueueMonitor parameter names; TypeCheck only pins
				// the static type.
				__builder.AddComponentParameter(3, "WorkerManager", RuntimeHelpers.TypeCheck<Services.IMiscExecutionService>(ExecutionService));
				__builder.AddComponentParameter(4, "QueueService", RuntimeHelpers.TypeCheck<Services.IMiscQueueService>(ExecutionQueueService));
				__builder.CloseComponent();
			}
		}
	}
}
