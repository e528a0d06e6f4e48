/*
 * Plain handover event record: workflow name, time stamp, user, recipients and key-value
 * variables, with no defaults set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedHandoverEvent {
        public string WorkflowName { get; set; }
        public DateTime TimeStamp { get; set; }
        public string HandoverUser { get; set; }
        public List<string> Recipients { get; set; }
        public IEnumerable<KeyValuePair<string, string>> Variables { get; set; }
    }
}
