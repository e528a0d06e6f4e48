/*
 * Names a connector instance, optionally identifies it, and records its species.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{

	public class SharedConnectorInstance
	{
		public string InstanceName { get; set; }

		public Guid? InstanceId { get; set; }

		public string Species { get; set; }
    }
}
