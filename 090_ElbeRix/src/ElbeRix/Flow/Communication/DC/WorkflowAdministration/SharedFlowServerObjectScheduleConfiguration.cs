/*
 * Schedule of a server object with a machine user, repeat interval, start, an end that HasEnd
 * switches on, an enable flag and status text. The plain DateTime fields are obsolete in favour of
 * the nullable offset fields StartTz and EndTz.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerObjectScheduleConfiguration
  {
    public Guid ServerObjectIdentifier { get; set; }
    public string MachineUser { get; set; }

    public string RepeatInterval { get; set; }

    [Obsolete("Use StartTz instead")]
    public DateTime Start { get; set; }
    public DateTimeOffset? StartTz { get; set; }

    public bool HasEnd { get; set; }    
    [Obsolete("Use EndTz instead")]
    public DateTime End { get; set; }

    public DateTimeOffset? EndTz { get; set; }

    public bool Enable { get; set; }

    public string Status { get; set; }
  }
}
