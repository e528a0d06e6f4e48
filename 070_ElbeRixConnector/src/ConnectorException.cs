using ElbeRix.Connector.Data;
using System;

namespace ElbeRix.Connector
{
    /// <summary>
    /// Represents an error raised by a Connector, optionally carrying data about the failure.
    /// </summary>
    public class ConnectorException : Exception
    {
        public ConnectorException(string message, Exception innerException, Trinket data) : base(message, innerException)
        {
            // Hides Exception.Data with a trinket; code that sees the object as Exception gets the
            // base dictionary instead.
            this.Data = data;
        }

        /// <summary>
        /// Data describing the failure.
        /// </summary>
        public new Trinket Data { get; set; }
    }
}
