using System;

namespace ElbeRix.Flow.Server.DC
{
    /// <summary>
    /// Workflow publication
    /// </summary>
    public class ServerWorkflowPublication
    {
        /// <summary>
        /// Identity
        /// </summary>
        public Guid Identity { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public Guid Version { get; set; }
    }
}
