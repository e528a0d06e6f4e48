using ElbeRix.Connector.Data;
using System;

namespace ElbeRix.Connector
{
	/// <summary>
    /// Represents an cannot continue due to some environmental configuration problem.
    /// </summary>
    public class EnvironmentException : ConnectorException
    {
        /// <summary>
        /// Failure data is always null; only the message and an optional cause are kept.
        /// </summary>
        public EnvironmentException(string message, Exception innerException = null) : base(
                                message,
                                innerException,
                                null)
        {
        }
    }
}
