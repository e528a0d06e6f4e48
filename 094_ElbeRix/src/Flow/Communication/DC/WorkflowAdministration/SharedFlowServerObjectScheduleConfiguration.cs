/*
 * Schedule settings for one server object: a machine user, a repeat interval kept as text, a start
 * time, an end time paired with a HasEnd flag, an enable flag and a status string.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectScheduleConfiguration
    {
        public Guid ServerObjectIdentifier
        { get; set; }

        public string MachineUser
        { get; set; }

        public string RepeatInterval
        { get; set; }

        public DateTime Start
        { get; set; }

        public bool HasEnd
        { get; set; }

        public DateTime End
        { get; set; }

        public bool Enable
        { get; set; }

        public String Status { get; set; }
    }
}
