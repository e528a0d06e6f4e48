/*
 * Pairs a server object with a data string stored next to it.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectWithData
    {
        public SharedFlowServerObject SharedFlowServerObject { get; set; }

        public String Data { get; set; }
    }
}
