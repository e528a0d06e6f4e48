using System;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Specifies exceptions thrown by a connector.
    /// </summary>
    public class ConnectorException : Exception
    {
        /// <summary>
        /// Information about the connector in which the exception originated, e.g. name, id, etc.
        /// </summary>
        public string ConnectorInfo { get; set; }

        /// <summary>
        /// Constructor without any inner exception. Use ConnectorInfo to store connector name and id.
        /// </summary>
        /// <param name="message">Details about the exception.</param>
        public ConnectorException(string message) : base(message) { }

        /// <summary>
        /// Constructor with inner exception. Use ConnectorInfo to store connector name and id.
        /// </summary>
        /// <param name="message">Details about the exception.</param>
        public ConnectorException(string message, Exception inner) : base(message, inner) { }
    }
}
