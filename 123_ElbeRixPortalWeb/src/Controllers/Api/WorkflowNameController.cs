/*
 * Resolves the full name of a workflow. Only Name from the posted WorkflowViewModel is passed to
 * IWorkflowService.GetWorkflowFullName, and the returned string is the response body. The class
 * derives from ApiController, so no user or environment context is used.
 */
using System;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
	[PortalSessionActionFilter]
	public class WorkflowNameController : ApiController
	{
		private readonly IWorkflowService _workflowService;

		public WorkflowNameController(IWorkflowService workflowService) 
		{
			if (workflowService == null)
			{
				throw new ArgumentNullException(nameof(workflowService));
			}

			_workflowService = workflowService;
		}

		public string Post([FromBody] WorkflowViewModel workflowViewModel)
		{
			return _workflowService.GetWorkflowFullName(workflowViewModel.Name);
		}
	}
}
