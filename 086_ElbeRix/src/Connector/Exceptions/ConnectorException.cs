/*
 * A configuration exception built on ConnectorException with only a message, and a platform
 * exception derived directly from Exception.
 */
using System;

namespace ElbeRix.Connector.Exceptions
{
		public class ConnectorConfigurationException : ConnectorException
		{
				public ConnectorConfigurationException(string text) : base(text, null, null)
				{

				}
		}

		public class PlatformException : Exception
		{
				public PlatformException(string description)
						: base(description)
				{

				}
		}
}
