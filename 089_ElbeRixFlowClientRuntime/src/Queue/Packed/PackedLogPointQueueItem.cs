/*
 * Serializable queue item holding a log point together with its workflow and process identities,
 * both stored as strings.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedLogPointQueueItem : PackingContainer
	{
		public PackedString WorkflowIdentity { get; set; }
		public PackedString ProcessIdentity { get; set; }
		public PackedObject<SharedLogPoint> LogPoint { get; set; }
	}
}
