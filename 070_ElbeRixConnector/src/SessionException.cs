/*
 * A ConnectorException that always passes null data; built without arguments, its message and
 * inner exception are null too.
 */
using System;

namespace ElbeRix.Connector
{
   public class SessionException :  ConnectorException
	{
		public SessionException() : base(null, null, null)
		{
		}

		public SessionException(string message, Exception innerException = null) : base(message, innerException, null)
		{
		}
   }
}
