/*
 * GET route whose two path segments bind by name to JobIdentity and SubTaskIdentity on this DTO.
 */
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/checkListSubTask/{JobIdentity}/{SubTaskIdentity}", "GET")]
    public class CheckListSubTaskRequest
    {
        public String SubTaskIdentity { get; set; }
        public String JobIdentity { get; set; }
    }
}
