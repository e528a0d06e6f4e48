using System;

namespace ElbeRix.Common.Log
{
    /// <summary>The ids of the session, workflow, task and execution a log line belongs to.</summary>
    public interface IContextLogInfo
    {
        Guid SessionId { get; set; }
        Guid WorkFlowId { get; set; }
        Guid WorkFlowTaskId { get; set; }
        Guid ExecutionId { get; set; }
        string LogInfo { get; }
    }
}
