/*
 * Records a handover event as plain data: workflow name, time stamp, handing user, recipient list
 * and name-value variables. None of these is initialized.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedHandoverEvent
    {
        public string WorkflowName { get; set; }
        
        public System.DateTime TimeStamp { get; set; }

        public string HandoverUser { get; set; }
        public List<string> Recipients { get; set; }
        public IEnumerable<KeyValuePair<string, string> > Variables { get; set; } 
    }
}
