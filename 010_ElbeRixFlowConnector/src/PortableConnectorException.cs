/*
 * Serializable connector exception, with a message constructor and the constructor used to rebuild
 * it from serialized data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ElbeRix.Flow.Connector
{
	[Serializable]
	public class PortableConnectorException : Exception
	{
		public PortableConnectorException(string message) : base(message)
		{	
		}

		public PortableConnectorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
