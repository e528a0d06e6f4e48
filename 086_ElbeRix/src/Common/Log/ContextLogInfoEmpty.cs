/*
 * Stands in for real context log information: its four identifiers default to Guid.Empty, and
 * LogInfo returns only a notice instead of context details.
 */
using System;

using ElbeRix.Common.DependencyInjection;

namespace ElbeRix.Common.Log
{
    public class ContextLogInfoEmpty : IContextLogInfo
    {
        public Guid SessionId { get; set; }
        public Guid WorkFlowId { get; set; }
        public Guid WorkFlowTaskId { get; set; }
        public Guid ExecutionId { get; set; }
        public string LogInfo
        {
            get 
            {
                // The logger's debug state is read on every access, so the returned text can
                // change between reads.
                if (!NcResolver.Logger.IsDebugEnabled)
                    return "only in DebugEnabled log mode";
                return "IContextLogInfo not registered";
            }
        }
    }
}
