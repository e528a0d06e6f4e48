/*
 * Batch of push event models. The constructor creates the list, so a new command starts empty, not
 * null.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Notification
{
    public class PushEventCommand
    {
        public List<PushEventModel> PushEventModels { get; set; }

        public PushEventCommand()
        {
            PushEventModels = new List<PushEventModel>();
        }
    }
}
