/*
 * Serves the OData queue set: each injected IQueueService becomes one Queue entry with its name,
 * request queue length and AcceptsMessages flag, and EnableQuery then applies any OData query
 * options to that in-memory list. With no services registered, the list is empty.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Elberix.Connector.Service.Core.Areas.Queue.Services;

namespace Elberix.Connector.Service.Core.Areas.Queue.API.Controllers;

[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class ODataController(IEnumerable<IQueueService> services) : Microsoft.AspNetCore.OData.Routing.Controllers.ODataController
{
    [HttpGet("api/queue/odata/QueueSet")]
    [EnableQuery]
    public async Task<IEnumerable<Model.Queue>> Get(CancellationToken cancellationToken)
    {
        // Completes at once, but an already cancelled token makes the await throw before any
        // service is read.
        await Task.Delay(0, cancellationToken);

        var ret = new List<Model.Queue>();
        
        foreach (var service in services)
        {
            var q = new Model.Queue();
            
            q.Name = service.Name;
            q.Length = service.GetRequestQueueLength();
            q.AcceptsMessages = service.GetQueueStatus().AcceptsMessages;
            
            ret.Add(q);
        }
        
        return ret;
    }
}
