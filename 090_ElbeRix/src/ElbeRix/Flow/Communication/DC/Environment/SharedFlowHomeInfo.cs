/*
 * Reports where the flow server lives: its home address, server path, current server time and
 * server assembly version.
 */
using System;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Communication.DC.Environment
{
    public class SharedFlowHomeInfo
    {
        public String FlowHomeAddress { get; set; }

        public String FlowServerPath { get; set; }

        public DateTime ServerTime { get; set; }

        public SharedAssemblyVersion FlowServerVersion { get; set; }
    }
}
