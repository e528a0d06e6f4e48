/*
 * Serializable handover queue item. It holds the packed execution, last error, taken flag, group
 * key, process, execution and handover identities as strings, and multilanguage title and task
 * name.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed
{
	public class PackedHandoverQueueItem : PackingContainer
	{
		public PackingContainer Execution { get; set; }
		public PackedString LastError { get; set; }
		public PackedBoolean AlreadyTaken { get; set; }
		public PackedString ExecutionGroupKey { get; set; }
		public PackedString ProcessIdentity { get; set; }
		public PackedString ExecutionIdentity { get; set; }
		public PackedString HandoverIdentity { get; set; }
		public PackedObject<SharedMultilanguageString> Title { get; set; }
		public PackedObject<SharedMultilanguageString> MultilanguageTaskName { get; set; }
	}
}
