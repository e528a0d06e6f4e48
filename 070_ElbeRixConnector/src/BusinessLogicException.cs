/*
 * Derives from ConnectorException and forwards the message, optional inner exception and optional
 * Trinket data to it unchanged.
 */
using System;

namespace ElbeRix.Connector
{
	public class BusinessLogicException : ElbeRix.Connector.ConnectorException
	{
		public BusinessLogicException(string message, Exception innerException = null, ElbeRix.Connector.Data.Trinket data = null)
			: base(message, innerException, data)
		{
		}
	}
}
