/*
 * Body for POST /deletefile. It names a file by execution identity, template Guid and file name,
 * the same three fields that FileRequest uses.
 */
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Web;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/deletefile", "POST")]
    public class FileDeleteRequest
    {
        public String ExecutionIdentity { get; set; }
        public Guid TemplateId { get; set; }
        public String Name { get; set; }
    }
}
