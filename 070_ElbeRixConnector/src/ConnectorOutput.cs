using ElbeRix.Connector.Data;
using System.Collections.Generic;

namespace ElbeRix.Connector
{
	/// <summary>
    /// Contains the output of a command execution, to be used to make informed decisions
    /// about what to do with the data.
    /// </summary>
    public class ConnectorOutput
    {
        public ConnectorOutput()
        {
            this.MessageHeaders = new Dictionary<string, string>();
        }

        /// <summary>
        /// Headers for affecting propagation after the Command has been 
        /// executed.
        /// Unrecognized headers will be ignored. Recognized headers, such
        /// as those related to workflows or policies will affect behavior.
        /// </summary>
        public IDictionary<string, string> MessageHeaders { get; set; }

        /// <summary>
        /// The data returned by the command execution. The data node tolerates
        /// any type of input.
        /// </summary>
        public Trinket Data { get; set; }
    }
}
