/*
 * Times one operation by start time and elapsed milliseconds, with a description and identity. It
 * nests inner operations of the same type, forming a tree.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedTimeReport
    {
        public DateTime StartTime { get; set; }
        public long ElapsedMilliseconds { get; set; }
        public string OperationDescription { get; set; }
        public Guid OperationIdentity { get; set; }
        public List<SharedTimeReport> InnerOperations { get; set; }
    }
}
