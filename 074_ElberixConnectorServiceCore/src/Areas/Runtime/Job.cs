using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public class Job
{
    /// <summary>
    /// Gets or sets the start time of the job.
    /// </summary>
    public DateTime StartTime { get; set; }

    public DateTime? EndTime { get; set; }

    public bool StillRunning => !EndTime.HasValue;

    /// <summary>
    /// Given in milliseconds and null while running. For example, a start of 10:00:00 and an end of
    /// 10:00:02.5 gives 2500.
    /// </summary>
    public double? Duration => EndTime.HasValue ? (EndTime - StartTime).Value.TotalMilliseconds : null;

    public List<JobLogMessage> Logs { get; } = new List<JobLogMessage>();
}
