/*
 * Payload for POST /moveForward. MoveForwardRequestDeserializer reads it from the "model" form
 * field, and MoveForwardRequestFileManager then fills in the files for its controls.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/moveForward", "POST")]
    public class MoveForwardRequest
    {
        public String JobIdentity { get; set; }
        public int ExitIndex { get; set; }
        public WebCompletedUserStep WebCompletedExecution { get; set; }
    }
}
