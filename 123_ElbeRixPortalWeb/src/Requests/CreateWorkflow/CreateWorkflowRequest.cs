/*
 * Binds POST /workflows/create to the shared portal workflow contract, adding no members of its
 * own.
 */
using ElbeRix.Flow.Communication.DC.Portal;
using NServiceKit.ServiceHost;
using System.Runtime.Serialization;

namespace ElbeRix.Portal.Web.Requests.CreateWorkflow
{
    [Route("/workflows/create", "POST")]
    [DataContract]
    public class CreateWorkflowRequest : SharedPortalWorkflow
    {   
    }
}
