/*
 * Serializable queue bucket for one process. It holds title, icon and last-modified strings,
 * packed lists of pending and completed tasks, and the state of a help request.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedQueueBucket : PackingContainer
	{
		public PackedString ProcessIdentity { get; set; }
		public PackedString Title { get; set; }
		public PackedString Icon { get; set; }
		public PackedList Tasks { get; set; }
		public PackedList CompletedTasks { get; set; }
		public PackedString LastModified { get; set; }
		public PackedString HelpRequestStatus { get; set; }
		public PackedBoolean HasHelpRequest { get; set; }
		public PackedString HelpRequestResponseComment { get; set; }
	}
}
