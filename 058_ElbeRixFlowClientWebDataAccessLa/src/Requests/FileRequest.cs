/*
 * Body for POST /file. It locates a file by execution identity, template Guid and name.
 */
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Requests
{
    [Route("/file", "POST")]
    public class FileRequest
    {
        public String ExecutionIdentity { get; set; }
        public Guid TemplateId { get; set; }
        public String Name { get; set; }
    }
}
