/*
 * Records one named log point with its time stamp, workflow name and an array of key-value string
 * pairs.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedLogPoint
    {
        public string Name { get; set; }
        public DateTime TimeStamp { get; set; }
        public KeyValuePair<string, string>[] Data { get; set; }
        public string WorkflowName { get; set; }
    }
}
