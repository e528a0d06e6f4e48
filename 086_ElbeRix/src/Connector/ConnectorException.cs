/*
 * Defines the connector's exception types. ConnectorException adds a Trinket payload and is the
 * base of the business-logic, environment and session exceptions, with ContractException one level
 * lower under EnvironmentException. Only BusinessLogicException lets callers pass that payload;
 * the others pass null. AuthenticationFailedException derives straight from Exception, so a
 * handler for ConnectorException does not catch it.
 */
using ElbeRix.Connector.Data;
using System;

namespace ElbeRix.Connector
{
    public class AuthenticationFailedException : Exception
    {
        public AuthenticationFailedException()
        {
        }

        public AuthenticationFailedException(string message)
            : base(message)
        {
        }

        public AuthenticationFailedException(Exception innerException)
            : base("Authentication failed", innerException)
        {
        }
    }

    public class BusinessLogicException : ConnectorException
    {
        public BusinessLogicException(string message, Exception innerException = null, Trinket data = null)
            : base(message, innerException, data)
        {
        }
    }

    public class ConnectorException : Exception
    {
        public ConnectorException(string message, Exception innerException, Trinket data)
            : base(message, innerException)
        {
            Data = data;
        }

        /// <summary>
        /// Hides Exception.Data rather than overriding it: code that holds the exception as a plain
        /// Exception still sees the base dictionary, not this Trinket.
        /// </summary>
        public new Trinket Data
        {
            get;
            set;
        }
    }

    public class ContractException : EnvironmentException
    {
        public ContractException(string text) : base(text)
        {
        }
    }

    public class EnvironmentException : ConnectorException
    {
        public EnvironmentException(string message, Exception innerException = null) : base(message, innerException, null)
        {
        }
    }

    public class SessionException : ConnectorException
    {
        public SessionException() : base(null, null, null)
		{
		}

		public SessionException(string message, Exception innerException = null)
			: base(message, innerException, null)
		{
		}
	}
}
