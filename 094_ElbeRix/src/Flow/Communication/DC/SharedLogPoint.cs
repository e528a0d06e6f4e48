/*
 * A named log entry with a time stamp, a workflow name and an array of string key-value data.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedLogPoint {
        public string Name { get; set; }
        public DateTime TimeStamp { get; set; }
        public string WorkflowName { get; set; }
        public KeyValuePair<string, string>[] Data { get; set; }
    }
}
