/*
 * Pairs a workflow id with named string parameters; the dictionary is kept by reference, not
 * copied.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class WebLinkInfo
    {
        public WebLinkInfo(Guid workflowId, IDictionary<string, string> parameters)
        {
            WorkflowId = workflowId;
            Parameters = parameters;
        }
        public Guid WorkflowId { get; }
        public IDictionary<string, string> Parameters { get; }
    }

}
