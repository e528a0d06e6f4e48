/*
 * Body that starts a workflow by identity, with table parameters passed as one serialized string
 * in TableParametersData.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.WorkflowExecution;
using NServiceKit.FluentValidation;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/workflows/user/tableParameters", "POST")]
    public class StartWorkflowWithTableParametersRequest
    {
        public String TableParametersData { get; set; }
        public String WorkflowIdentity { get; set; }
    }
}
