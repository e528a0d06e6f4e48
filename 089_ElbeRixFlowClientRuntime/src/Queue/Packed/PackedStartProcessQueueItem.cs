/*
 * Serializable start-process queue item holding the process identity, workflow version and last
 * error as strings.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedStartProcessQueueItem : PackingContainer
	{
		public PackedString ProcessIdentity { get; set; }
		public PackedString WorkflowVersion { get; set; }
		public PackedString LastError { get; set; }
	}
}
