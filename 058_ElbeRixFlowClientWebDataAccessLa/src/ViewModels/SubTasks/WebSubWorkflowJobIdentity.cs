/*
 * Holds the job id of a sub-workflow as a string.
 */
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks
{
    public class WebSubWorkflowJobIdentity
    {
        public String JobId { get; set; }
    }
}
