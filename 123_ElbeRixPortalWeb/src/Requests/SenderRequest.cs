/*
 * Request for POST /sender with CommandViewModel items whose CommandIds SenderStackService reads;
 * the constructor keeps Commands non-null when they are omitted.
 */
using System.Collections.Generic;
using ElbeRix.Portal.Web.Models.Commanding;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/sender", "POST")]
    public class SenderRequest
    {
        public List<CommandViewModel> Commands { get; set; }
        
        public SenderRequest()
        {
            Commands = new List<CommandViewModel>(); 
        }
    }
}
